/*
 * A base window for the tools: a white header with a logo, title, subtitle and an about button, a
 * red/yellow stripe, a padded Body panel for subclass content, and a dark footer with a status
 * label and a site link. The logo, the header button and F1 all open the modal about dialog using
 * the texts given to the constructor. With a --kyshot=path argument, the window also runs a
 * screenshot mode when first shown. After delays, it calls the overridable preparation hook,
 * optionally opens the about dialog, captures the chosen window from the screen into a PNG file
 * and exits the application.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ObleRio
{
    public class KyForm : Form
    {
        /// <summary>
        /// The panel subclasses add their content to; it fills the space left between the header,
        /// the stripe and the footer.
        /// </summary>
        protected readonly Panel Body;
        protected readonly FlowLayoutPanel HeaderButtons;
        private readonly Label _status;
        private readonly string _title, _subtitle, _aboutText;
        /// <summary>
        /// Set by ShowCentered; screenshot mode captures this form instead of the main window when
        /// it is set.
        /// </summary>
        protected Form ShotTarget;

        [DllImport("dwmapi.dll")]
        private static extern int DwmGetWindowAttribute(IntPtr hwnd, int attr, out RECT rect, int size);
        private struct RECT { public int L, T, R, B; }

        public KyForm(string title, string subtitle, string aboutText)
        {
            _title = title; _subtitle = subtitle; _aboutText = aboutText;
            Text = title + " – ObleRio"; Icon = Ky.AppIcon; Font = Ky.UiFont; BackColor = Ky.Back;
            AutoScaleMode = AutoScaleMode.Dpi;
            StartPosition = FormStartPosition.CenterScreen; MinimumSize = new Size(900, 600); Size = new Size(1200, 780);

            var header = new Panel { Dock = DockStyle.Top, Height = 68, BackColor = Color.White };
            var logo = new PictureBox { Image = Ky.Mark, SizeMode = PictureBoxSizeMode.Zoom, Size = new Size(48, 48), Location = new Point(14, 10), Cursor = Cursors.Hand };
            logo.Click += (s, e) => ShowAbout();
            var lbl = new Label { Text = title, Font = Ky.TitleFont, ForeColor = Ky.Dark, AutoSize = true, Location = new Point(70, 9) };
            var lblSub = new Label { Text = subtitle, Font = Ky.SubFont, ForeColor = Ky.Gray, AutoSize = true, Location = new Point(72, 40) };
            HeaderButtons = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false, Padding = new Padding(0, 18, 12, 0), BackColor = Color.White };
            HeaderButtons.Controls.Add(Ky.Btn("ObleRio haqqında", false, (s, e) => ShowAbout()));
            header.Controls.AddRange(new Control[] { HeaderButtons, logo, lbl, lblSub });

            var stripe = new Panel { Dock = DockStyle.Top, Height = 4 };
            stripe.Paint += (s, e) => {
                int split = stripe.Width * 62 / 100;
                using (var b = new SolidBrush(Ky.Red)) e.Graphics.FillRectangle(b, 0, 0, split, 4);
                using (var b = new SolidBrush(Ky.Yellow)) e.Graphics.FillRectangle(b, split, 0, stripe.Width - split, 4);
            };
            // Without the invalidate, a resize would repaint only the newly exposed area and keep
            // the old red/yellow split point.
            stripe.Resize += (s, e) => stripe.Invalidate();

            var footer = new Panel { Dock = DockStyle.Bottom, Height = 28, BackColor = Ky.Dark };
            _status = new Label { Dock = DockStyle.Fill, ForeColor = Color.White, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(10, 0, 0, 0), Text = "Hazırdır" };
            const string foot = "ObleRio · 1C proqramlaşdırma və təhsil mərkəzi · oblerio.example";
            var site = new LinkLabel { Dock = DockStyle.Right, AutoSize = true, TextAlign = ContentAlignment.MiddleRight, Padding = new Padding(0, 6, 10, 0), Text = foot, LinkColor = Ky.Yellow, ActiveLinkColor = Color.White, LinkBehavior = LinkBehavior.HoverUnderline };
            // The link area covers only the trailing site name in the footer text, so the rest of
            // the text is not clickable.
            site.LinkArea = new LinkArea(foot.Length - "oblerio.example".Length, "oblerio.example".Length);
            site.LinkClicked += (s, e) => Ky.OpenUrl("https://oblerio.example");
            footer.Controls.Add(_status); footer.Controls.Add(site);

            Body = new Panel { Dock = DockStyle.Fill, Padding = new Padding(12), BackColor = Ky.Back };
            // The last-added control docks first, so the footer takes the bottom, the header the
            // top and the stripe sits below the header, and Body fills the remainder.
            Controls.Add(Body); Controls.Add(stripe); Controls.Add(header); Controls.Add(footer);
            // KeyPreview lets the form see F1 even while a child text box has focus.
            KeyPreview = true;
            KeyDown += (s, e) => { if (e.KeyCode == Keys.F1) { ShowAbout(); e.Handled = true; } };

            // Ekran görüntüsü rejimi: --kyshot=yol (+ --kyabout). Hazırlıqdan sonra 1.5 saniyə
            // gözləyir ki, ağ ekran əvəzinə formanın öz görünüşü tutulsun.
            string shot = Environment.GetCommandLineArgs().FirstOrDefault(a => a.StartsWith("--kyshot="));
            if (shot != null)
            {
                bool about = Environment.GetCommandLineArgs().Contains("--kyabout");
                Shown += async (s, e) =>
                {
                    // The Task.Delay calls run on the UI thread's context, so the form keeps
                    // painting while the handler waits.
                    await Task.Delay(1500);
                    // Errors from the subclass preparation are ignored so that a screenshot is
                    // still taken.
                    try { await PrepareShotAsync(); } catch { }
                    await Task.Delay(1500);
                    Form target = ShotTarget ?? this;
                    if (about)
                    {
                        var a = new KyAbout(_title, _subtitle, _aboutText) { StartPosition = FormStartPosition.CenterParent };
                        a.Show(this); target = a; await Task.Delay(800);
                    }
                    // CopyFromScreen copies whatever pixels are on screen, so the target is
                    // raised, made topmost and repainted before capture.
                    target.TopMost = true; target.Activate(); target.Refresh(); await Task.Delay(600);
                    // Faktiki ölçü (DPI) və kölgəsiz görünən ölçü: iki fərq göstərici enini
                    // əvəzinə şəffaf bant verirdi — DWM kölgə haqqında rəqəmləri ayrıca təhvil verir.
                    var rect = target.Bounds;
                    // A return of 0 means success, and the window manager's rectangle replaces
                    // Bounds; otherwise Bounds is kept.
                    if (DwmGetWindowAttribute(target.Handle, 9, out var r, Marshal.SizeOf(typeof(RECT))) == 0)
                        rect = Rectangle.FromLTRB(r.L, r.T, r.R, r.B);
                    using (var bmp = new Bitmap(rect.Width, rect.Height))
                    {
                        using (var g = Graphics.FromImage(bmp)) g.CopyFromScreen(rect.Location, Point.Empty, rect.Size);
                        // Substring(9) removes the 9-character "--kyshot=" prefix, leaving the
                        // output path.
                        bmp.Save(shot.Substring(9), System.Drawing.Imaging.ImageFormat.Png);
                    }
                    Application.Exit();
                };
            }
        }

        protected virtual void PrepareShot() { }
        /// <summary>
        /// Subclasses override either the synchronous hook or this asynchronous one; the default
        /// just forwards to the synchronous hook.
        /// </summary>
        protected virtual Task PrepareShotAsync() { PrepareShot(); return Task.CompletedTask; }

        /// <summary>
        /// Shows f as a modeless child and then centres it on this form using its size after
        /// showing. For example, with Left 100, Width 1200 and f.Width 400, the x position is 100 +
        /// 400 = 500.
        /// </summary>
        protected void ShowCentered(Form f)
        {
            f.StartPosition = FormStartPosition.Manual;
            f.Show(this);
            f.Location = new Point(Left + (Width - f.Width) / 2, Top + (Height - f.Height) / 2);
            ShotTarget = f;
        }

        /// <summary>
        /// The setter forces an immediate repaint, so the new text appears even if the UI thread
        /// stays busy right afterwards.
        /// </summary>
        public string Status { get => _status.Text; set { _status.Text = value; _status.Refresh(); } }

        /// <summary>
        /// The dialog is modal, and it is disposed once it closes.
        /// </summary>
        public void ShowAbout() { using (var f = new KyAbout(_title, _subtitle, _aboutText)) f.ShowDialog(this); }
    }
}
