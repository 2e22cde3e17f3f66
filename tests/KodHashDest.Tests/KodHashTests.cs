/*
 * Each test drives a freshly shown MainForm the way a user would: it finds controls by type or by
 * button text, fills the input box, clicks, and then reads the result boxes and the form's Status.
 * The fields _form and _boxes are shared by the helpers and rebuilt for every test, because xUnit
 * creates a new class instance per test. Modal dialogs are handled by a WinForms timer whose ticks
 * run inside the dialog's own message loop. The screenshot test starts the built executable as a
 * separate mono process and checks the sizes of the images it saves.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObleRio;
using ObleRio.KodHashDest;
using Xunit;

namespace KodHashDest.Tests
{
    /// <summary>
    /// Drives the tool's windows through their own controls, as a user does. Runs under Mono with a
    /// display (Xvfb), one test at a time.
    /// </summary>
    public class KodHashTests : IDisposable
    {
        /// <summary>
        /// A new window per test instance, so one test's text, selection or status cannot leak into
        /// the next; Dispose frees it.
        /// </summary>
        private readonly MainForm _form = new MainForm();
        private readonly List<TextBox> _boxes;

        public KodHashTests()
        {
            // Shown so the buttons are visible and enabled, since PerformClick raises Click only
            // on a control that can be selected.
            _form.Show();
            // Input, encoding result and hash set, in the order the window lays them out.
            _boxes = All(_form).OfType<TextBox>().Where(t => t.Multiline).ToList();
        }

        public void Dispose() => _form.Dispose();

        /// <summary>
        /// Depth-first walk that yields each control and then all of its descendants, so controls
        /// nested inside panels are found too.
        /// </summary>
        private static IEnumerable<Control> All(Control c) =>
            c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        /// <summary>
        /// Single throws when no button or more than one button has this text, so a renamed or
        /// duplicated label fails the test.
        /// </summary>
        private static Button Button(Control c, string text) => All(c).OfType<Button>().Single(b => b.Text == text);

        private string Convert(string operation, string input)
        {
            _boxes[0].Text = input;
            All(_form).OfType<ComboBox>().Single().SelectedItem = operation;
            Button(_form, "Çevir ▸").PerformClick();
            return _boxes[1].Text;
        }

        /// <summary>
        /// Blank lines, such as the one left by a trailing newline, are dropped so that only the
        /// five hash lines are compared.
        /// </summary>
        private string[] Hash(string input)
        {
            _boxes[0].Text = input;
            Button(_form, "Hash hesabla").PerformClick();
            return _boxes[2].Lines.Where(l => l.Length > 0).ToArray();
        }

        /// <summary>
        /// Clicks the header's about button and hands the modal dialog to <paramref name="use"/>
        /// from inside its own message loop; a dialog still open two seconds later fails the test.
        /// </summary>
        private void WithAbout(Action<KyAbout> use)
        {
            // This is the Forms timer, so Tick runs on the UI thread; ShowDialog blocks the
            // PerformClick below, and only these ticks can reach the dialog.
            var timer = new Timer { Interval = 200 };
            Exception failed = null;
            bool seen = false;
            int ticks = 0;
            timer.Tick += (s, e) =>
            {
                var about = Application.OpenForms.OfType<KyAbout>().FirstOrDefault();
                if (about == null) return;
                // The callback runs only on the first tick that finds the dialog, and its
                // exception is kept rather than thrown into the message loop. After that, ten
                // further ticks of 200 ms each make two seconds before the dialog is forced
                // closed.
                if (!seen) { seen = true; try { use(about); } catch (Exception ex) { failed = ex; } }
                else if (++ticks == 10) { failed = failed ?? new TimeoutException("the about dialog stayed open"); about.Close(); }
            };
            timer.Start();
            Button(_form, "ObleRio haqqında").PerformClick();
            timer.Dispose();
            // If seen is still false, the click never opened the dialog.
            Assert.True(seen);
            if (failed != null) throw failed;
        }

        [Fact]
        public void Job1_StartOpensTheMainWindow()
        {
            // A separate form is needed because Ky.Run starts its own message loop; closing the
            // form in Shown ends that loop so Run returns.
            var form = new MainForm();
            string status = null, link = null;
            bool aboutButton = false;
            form.Shown += (s, e) =>
            {
                status = form.Status;
                link = All(form).OfType<LinkLabel>().Single().Text;
                aboutButton = All(form).OfType<Button>().Any(b => b.Text == "ObleRio haqqında");
                form.Close();
            };
            Ky.Run(() => form);
            Assert.Equal("Kodlaşdırma və Hash Dəsti – ObleRio", form.Text);
            Assert.StartsWith("Mətni daxil edin", status);
            Assert.EndsWith("· oblerio.example", link);
            Assert.True(aboutButton);
        }

        [Fact]
        public void Job2_ConvertsWithTheChosenOperation()
        {
            // "Ab" is 0x41 0x62, which splits into the 6-bit groups 010000 010110 0010(00). Those
            // map to Q, W and I, and one '=' pads the output to four characters.
            Assert.Equal("QWI=", Convert("Base64 kodla", "Ab"));
            Assert.Equal("Kodlaşdırma tamamlandı: Base64 kodla", _form.Status);
        }

        [Fact]
        public void Job3_HashSetOfTheInput()
        {
            Assert.Equal(new[]
            {
                "MD5     : 900150983cd24fb0d6963f7d28e17f72",
                "SHA-1   : a9993e364706816aba3e25717850c26c9cd0d89d",
                "SHA-256 : ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad",
                "SHA-512 : ddaf35a193617abacc417349ae20413112e6fa4e89a97ea20a9eeee64b55d39a2192992a274fc1a836ba3c23a3feebbd454d4423643ce80e2a9ac94fa54ca49f",
                "CRC-32  : 352441c2",
            }, Hash("abc"));
            Assert.Equal("Hash dəsti hesablandı (3 bayt UTF-8).", _form.Status);
        }

        [Fact]
        public void Job4_SampleFillsTextBase64AndHashes()
        {
            // A different operation is selected first, which shows that the sample button fills
            // the Base64 result whatever the combo box holds.
            All(_form).OfType<ComboBox>().Single().SelectedItem = "Hex dekod";
            Button(_form, "Nümunə").PerformClick();
            Assert.Equal("ObleRio — 1C avtomatlaşdırma (Акт сверки №142)", _boxes[0].Text);
            Assert.Equal("T2JsZVJpbyDigJQgMUMgYXZ0b21hdGxhxZ9kxLFybWEgKNCQ0LrRgiDRgdCy0LXRgNC60Lgg4oSWMTQyKQ==", _boxes[1].Text);
            Assert.StartsWith("MD5     : d4698d8c93a7c8e83482c0584f827b2a", _boxes[2].Text);
            // The 61 counts UTF-8 bytes, not characters: each Cyrillic letter takes 2 bytes, ş and
            // ı take 2 each, and the em dash and № take 3 each.
            Assert.Equal("Hash dəsti hesablandı (61 bayt UTF-8).", _form.Status);
        }

        [Fact]
        public void Job5_AboutDialogIsModalAndClosesWithEnterEscAndClose()
        {
            bool modal = false, closed = false;
            WithAbout(about =>
            {
                modal = about.Modal;
                var close = Button(about, "Bağla");
                // Enter presses the AcceptButton and Esc presses the CancelButton, so both keys
                // close the dialog through the same button.
                Assert.Same(close, about.AcceptButton);
                Assert.Same(close, about.CancelButton);
                about.FormClosed += (s, e) => closed = true;
                close.PerformClick();
            });
            Assert.True(modal);
            Assert.True(closed);
        }

        [Fact]
        public void Job6_WebsiteButtonOpensTheAddressInTheBrowser()
        {
            // A browser opener of the test's own on PATH, that writes down the address it gets.
            string dir = Path.Combine(Path.GetTempPath(), "kodhash-open-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string opener = Path.Combine(dir, "xdg-open"), opened = Path.Combine(dir, "opened");
            File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" > \"" + opened + "\"\n");
            // The script needs execute permission before a process can run it as xdg-open.
            Process.Start("chmod", "+x " + opener).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // Putting the directory first on PATH makes the script win over any system xdg-open;
            // the finally block restores the old value.
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            try
            {
                WithAbout(about => { Button(about, "oblerio.example saytına keç").PerformClick(); about.Close(); });
                // The opener runs as a separate process, so the test polls for its output file for
                // up to ten seconds.
                var until = DateTime.Now.AddSeconds(10);
                while (!File.Exists(opened) && DateTime.Now < until) System.Threading.Thread.Sleep(100);
                // The file exists as soon as the shell opens it for the redirect, so this pause
                // lets echo finish writing.
                System.Threading.Thread.Sleep(200);
                // Trim removes the newline that echo appends.
                Assert.Equal("https://oblerio.example", File.ReadAllText(opened).Trim());
            }
            finally { Environment.SetEnvironmentVariable("PATH", path); Directory.Delete(dir, true); }
        }

        [Fact]
        public void Job7_ScreenshotModeSavesTheWindowAndExits()
        {
            Size Shot(string extra)
            {
                string png = Path.Combine(Path.GetTempPath(), "kodhash-" + Guid.NewGuid().ToString("N") + ".png");
                var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KodHashDest.exe") + "\" --kyshot=" + png + extra) { UseShellExecute = false };
                using (var p = Process.Start(start))
                {
                    // A process still running after 60 seconds is killed before the assertion
                    // fails.
                    bool exited = p.WaitForExit(60000);
                    if (!exited) p.Kill();
                    Assert.True(exited);
                }
                using (var img = Image.FromFile(png)) { File.Delete(png); return img.Size; }
            }
            // The main window is saved at 1200×780. The about dialog must be smaller than that but
            // at least 640×200.
            Assert.Equal(new Size(1200, 780), Shot(""));
            var about = Shot(" --kyabout");
            Assert.InRange(about.Width, 640, 1199);
            Assert.InRange(about.Height, 200, 779);
        }

        /// <summary>
        /// These rows show that Base64 decoding tolerates surrounding whitespace and that hex
        /// decoding accepts dashes and mixed case.
        /// </summary>
        [Theory]
        [InlineData("Base64 dekod", " QWI=\r\n", "Ab")]
        [InlineData("URL kodla", "a b&ç", "a%20b%26%C3%A7")]
        [InlineData("URL dekod", "a%20b%26%C3%A7", "a b&ç")]
        [InlineData("Hex kodla (UTF-8)", "Aç", "41 C3 A7")]
        [InlineData("Hex dekod", "41-c3-A7", "Aç")]
        [InlineData("Transliterasiya (kiril→latın)", "Щука, Жора и Ёж!", "Şçuka, Jora i Yoj!")]
        public void EachConversion(string operation, string input, string expected)
        {
            Assert.Equal(expected, Convert(operation, input));
        }

        [Fact]
        public void BadBase64ShowsTheErrorInTheResultBox()
        {
            // On failure the result box shows the error text behind this prefix, while the status
            // line shows only a general message.
            Assert.StartsWith("Xəta: ", Convert("Base64 dekod", "not base64!"));
            Assert.Equal("Kodlaşdırma xətası.", _form.Status);
        }
    }
}
