/*
 * An offline text tool: one input box feeds two separate actions. The convert action runs the
 * drop-down's chosen conversion on the input and writes the result to the middle box. The choices
 * are Base64, URL escaping and space-separated hex of UTF-8 bytes, each in both directions, plus
 * Cyrillic-to-Latin transliteration. The hash action turns the same input's UTF-8 bytes into MD5,
 * SHA-1, SHA-256, SHA-512 and CRC-32 digests in the bottom box. Both actions report through the
 * base form's status bar, and the sample button and screenshot hook fill in sample text and run
 * both.
 */
using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace ObleRio.KodHashDest
{
    public class MainForm : KyForm
    {
        /// <summary>
        /// Passed to the base form, which hands it to the about dialog as the app-specific
        /// description.
        /// </summary>
        private const string AboutText = "Mətn üçün kodlaşdırma və hash dəsti: Base64, URL, Hex (UTF-8), kiril→latın transliterasiya və MD5, SHA-1, SHA-256, SHA-512, CRC-32.\n\nAPI inteqrasiyaları, imza yoxlaması, fayl bütövlüyü və məlumat ötürülməsi ilə işləyərkən lazım olur. Tam oflayn, şəbəkəsiz işləyir. Bu alət oblerio.example-dakı KodHash emalının masaüstü cütüdür.";

        /// <summary>
        /// The first box is the only editable one; Pane makes the two output boxes read-only.
        /// </summary>
        private readonly TextBox _in = new TextBox(), _encOut = new TextBox(), _hashOut = new TextBox();
        private readonly ComboBox _op = new ComboBox();

        public MainForm() : base("Kodlaşdırma və Hash Dəsti",
            "Base64 · URL · Hex · translit · MD5/SHA/CRC",
            AboutText)
        {
            var top = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 44, WrapContents = false, Padding = new Padding(0, 6, 0, 6) };
            top.Controls.Add(new Label { Text = "Kodlaşdırma:", AutoSize = true, ForeColor = Ky.Gray, Margin = new Padding(0, 11, 6, 0) });
            _op.DropDownStyle = ComboBoxStyle.DropDownList; _op.Width = 210; _op.Margin = new Padding(0, 7, 0, 0);
            // The position of each entry must match the case numbers in Encode: indexes 0 to 5
            // have explicit cases, and index 6 falls through to the default transliteration
            // branch.
            _op.Items.AddRange(new object[] { "Base64 kodla", "Base64 dekod", "URL kodla", "URL dekod", "Hex kodla (UTF-8)", "Hex dekod", "Transliterasiya (kiril→latın)" });
            _op.SelectedIndex = 0; top.Controls.Add(_op);
            top.Controls.Add(Ky.Btn("Çevir ▸", true, (s, e) => Encode()));
            top.Controls.Add(Ky.Btn("Hash hesabla", false, (s, e) => Hash()));
            top.Controls.Add(Ky.Btn("Nümunə", false, (s, e) => Demo()));

            var grid = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 3, BackColor = Ky.Back };
            grid.RowStyles.Add(new RowStyle(SizeType.Percent, 36)); grid.RowStyles.Add(new RowStyle(SizeType.Percent, 32)); grid.RowStyles.Add(new RowStyle(SizeType.Percent, 32));
            grid.Controls.Add(Pane("Giriş mətni", _in, false, Ky.Red), 0, 0);
            grid.Controls.Add(Pane("Kodlaşdırma nəticəsi", _encOut, true, Ky.Yellow), 0, 1);
            grid.Controls.Add(Pane("Hash dəsti (MD5 · SHA-1 · SHA-256 · SHA-512 · CRC-32)", _hashOut, true, Ky.Green), 0, 2);
            // WinForms docks the last-added control first, so adding the grid before the toolbar
            // puts the toolbar at the top and lets the grid fill the rest.
            Body.Controls.Add(grid); Body.Controls.Add(top);
            Status = "Mətni daxil edin, kodlaşdırma seçin və \"Çevir\" / \"Hash hesabla\" basın.";
        }

        /// <summary>
        /// Wraps a text box in a captioned white panel with a coloured stripe, and configures the
        /// box as a multiline, borderless, monospaced editor.
        /// </summary>
        private Control Pane(string cap, TextBox tb, bool ro, Color stripe)
        {
            var p = new Panel { Dock = DockStyle.Fill, BackColor = Color.White, Padding = new Padding(1), Margin = new Padding(0, 0, 0, 6) };
            var lab = new Label { Dock = DockStyle.Top, Height = 22, Text = cap, Font = Ky.UiBold, ForeColor = Ky.Dark, Padding = new Padding(6, 2, 0, 0) };
            tb.Multiline = true; tb.Dock = DockStyle.Fill; tb.ScrollBars = ScrollBars.Both; tb.WordWrap = true;
            tb.ReadOnly = ro; tb.BorderStyle = BorderStyle.None; tb.Font = Ky.Mono; tb.BackColor = Color.White;
            var st = new Panel { Dock = DockStyle.Top, Height = 3, BackColor = stripe };
            // The controls are added in reverse docking order: the caption docks topmost, the
            // stripe sits under it, and the text box fills what remains.
            p.Controls.Add(tb); p.Controls.Add(st); p.Controls.Add(lab);
            return p;
        }

        /// <summary>
        /// Reads the input and the selected index and computes the conversion on the UI thread. Any
        /// exception from malformed input is caught, and its message is shown in the output box
        /// instead of a result.
        /// </summary>
        private void Encode()
        {
            try
            {
                string t = _in.Text; string res;
                switch (_op.SelectedIndex)
                {
                    case 0: res = Convert.ToBase64String(Encoding.UTF8.GetBytes(t)); break;
                    // Surrounding whitespace is trimmed first, so a pasted value with a trailing
                    // newline still decodes; invalid Base64 throws and ends up in the catch.
                    case 1: res = Encoding.UTF8.GetString(Convert.FromBase64String(t.Trim())); break;
                    case 2: res = Uri.EscapeDataString(t); break;
                    case 3: res = Uri.UnescapeDataString(t); break;
                    // For example, "Hi" gives the bytes 0x48 0x69; BitConverter yields "48-69",
                    // and replacing the dashes gives "48 69".
                    case 4: res = BitConverter.ToString(Encoding.UTF8.GetBytes(t)).Replace("-", " "); break;
                    // The reverse of case 4: spaces and dashes are stripped, then each pair of
                    // characters is parsed as base-16. For example, "48 69" becomes "4869", giving
                    // 2 bytes that decode to "Hi"; a non-hex pair throws a FormatException.
                    case 5: { string h = t.Replace(" ", "").Replace("-", ""); var b = new byte[h.Length / 2];
                              for (int i = 0; i < b.Length; i++) b[i] = Convert.ToByte(h.Substring(i * 2, 2), 16);
                              res = Encoding.UTF8.GetString(b); break; }
                    default: res = Translit(t); break;
                }
                _encOut.Text = res; Status = "Kodlaşdırma tamamlandı: " + _op.Text;
            }
            catch (Exception ex) { _encOut.Text = "Xəta: " + ex.Message; Status = "Kodlaşdırma xətası."; }
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of the input. Each digest is printed as lowercase hex without
        /// separators, so the lines are 32, 40, 64 and 128 characters long; the status line shows
        /// the byte count.
        /// </summary>
        private void Hash()
        {
            byte[] d = Encoding.UTF8.GetBytes(_in.Text);
            // The local helper disposes each algorithm instance after computing its single hash.
            string H(HashAlgorithm a) { using (a) return BitConverter.ToString(a.ComputeHash(d)).Replace("-", "").ToLowerInvariant(); }
            var sb = new StringBuilder();
            sb.AppendLine("MD5     : " + H(MD5.Create()));
            sb.AppendLine("SHA-1   : " + H(SHA1.Create()));
            sb.AppendLine("SHA-256 : " + H(SHA256.Create()));
            sb.AppendLine("SHA-512 : " + H(SHA512.Create()));
            // The "x8" format zero-pads to 8 digits; empty input gives "00000000".
            sb.AppendLine("CRC-32  : " + Crc32(d).ToString("x8"));
            _hashOut.Text = sb.ToString();
            Status = "Hash dəsti hesablandı (" + d.Length + " bayt UTF-8).";
        }

        /// <summary>
        /// Lookup table built lazily on the first call and shared by all later calls.
        /// </summary>
        private static uint[] _crcTable;
        private static uint Crc32(byte[] data)
        {
            if (_crcTable == null)
            {
                _crcTable = new uint[256];
                // Each entry is the index byte run through 8 shift steps, XOR-ing in the reflected
                // CRC-32 polynomial whenever the low bit is set.
                for (uint i = 0; i < 256; i++) { uint c = i; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; _crcTable[i] = c; }
            }
            // Standard CRC-32 framing: the register starts at all ones, each byte is folded in
            // through the table, and the result is inverted. With no bytes, this gives 0xFFFFFFFF
            // ^ 0xFFFFFFFF = 0.
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data) crc = _crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        /// <summary>
        /// CyrFrom and CyrTo are parallel arrays matched by index, and both hold lowercase letters
        /// only; the two entries that map to an empty string drop their letter entirely.
        /// </summary>
        private static readonly string[] CyrFrom = { "щ", "ш", "ч", "ц", "ю", "я", "ж", "х", "ё", "э", "а", "б", "в", "г", "д", "е", "з", "и", "й", "к", "л", "м", "н", "о", "п", "р", "с", "т", "у", "ф", "ы", "ь", "ъ" };
        private static readonly string[] CyrTo = { "şç", "ş", "ç", "ts", "yu", "ya", "j", "x", "yo", "e", "a", "b", "v", "q", "d", "e", "z", "i", "y", "k", "l", "m", "n", "o", "p", "r", "s", "t", "u", "f", "ı", "", "" };
        /// <summary>
        /// Looks up each character by its lowercase form and leaves characters not in the table
        /// unchanged. For an uppercase letter, only the first character of the replacement is
        /// capitalised: "Щ" becomes "Şç", and "щ" becomes "şç".
        /// </summary>
        private static string Translit(string t)
        {
            var sb = new StringBuilder();
            foreach (char c in t)
            {
                string ch = c.ToString().ToLowerInvariant();
                int i = Array.IndexOf(CyrFrom, ch);
                if (i >= 0) { var r = CyrTo[i]; sb.Append(char.IsUpper(c) && r.Length > 0 ? char.ToUpperInvariant(r[0]) + r.Substring(1) : r); }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        private void Demo()
        {
            _in.Text = "ObleRio — 1C avtomatlaşdırma (Акт сверки №142)";
            // Resets the drop-down to the first entry (Base64 encode) so the sample always shows
            // the same conversion, then fills both output boxes.
            _op.SelectedIndex = 0; Encode(); Hash();
        }

        /// <summary>
        /// Called by the base form's screenshot mode so the captured window shows filled boxes.
        /// </summary>
        protected override void PrepareShot() { Demo(); }
    }

    internal static class Program
    {
        /// <summary>
        /// Ky.Run receives a factory rather than a form instance.
        /// </summary>
        [STAThread]
        private static void Main() => Ky.Run(() => new MainForm());
    }
}
