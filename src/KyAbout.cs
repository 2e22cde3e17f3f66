/*
 * A modal about dialog that sizes itself to its content. A two-column header holds the logo, plus
 * the app title, version and description wrapped at 424 pixels. Below it, a full-width stack holds
 * a two-colour separator, fixed description labels and a button row. The 200-pixel logo, its
 * 16-pixel margin and the 424-pixel text column add up to 640, the width used for the separator,
 * the lower labels and the button row.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObleRio
{
    /// <summary>
    /// About dialog: the app's own title and text next to the logo, then fixed texts about
    /// ObleRio, a website button and a close button.
    /// </summary>
    public class KyAbout : Form
    {
        public KyAbout(string app, string subtitle, string aboutApp)
        {
            Text = "ObleRio haqqında"; Icon = Ky.AppIcon; Font = Ky.UiFont; BackColor = Color.White;
            FormBorderStyle = FormBorderStyle.FixedDialog; MaximizeBox = false; MinimizeBox = false; ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent; AutoScaleMode = AutoScaleMode.Dpi;
            // Məzmun dəyişdikcə forma öz hündürlüyünü özü tənzimləyir
            AutoSize = true; AutoSizeMode = AutoSizeMode.GrowAndShrink; Padding = new Padding(20);

            // The maximum size sets a width limit with zero height, so each label wraps at w
            // pixels and grows vertically as needed.
            Label L(string t, Font f, Color c, int w, Padding m) =>
                new Label { Text = t, Font = f, ForeColor = c, AutoSize = true, MaximumSize = new Size(w, 0), Margin = m };

            var pane = new TableLayoutPanel
            {
                ColumnCount = 1, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Location = new Point(20, 20)
            };
            var top = new TableLayoutPanel
            {
                ColumnCount = 2, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Margin = new Padding(0)
            };
            var logo = new PictureBox { Image = Ky.Logo, SizeMode = PictureBoxSizeMode.Zoom, Size = new Size(200, 200), Margin = new Padding(0, 0, 16, 0) };
            var txt = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false, Margin = new Padding(0) };
            txt.Controls.Add(L(app, Ky.TitleFont, Ky.Dark, 424, new Padding(0, 4, 0, 2)));
            txt.Controls.Add(L("Versiya " + Ky.Version + " · pulsuz tətbiq", Ky.SubFont, Ky.Gray, 424, new Padding(2, 0, 0, 10)));
            txt.Controls.Add(L(aboutApp, Ky.UiFont, Ky.Dark, 424, new Padding(2, 0, 0, 0)));
            top.Controls.Add(logo, 0, 0); top.Controls.Add(txt, 1, 0);
            pane.Controls.Add(top);

            // Ayırıcı: ObleRio qırmızı–sarı zolağı
            var sep = new Panel { Size = new Size(640, 3), Margin = new Padding(0, 14, 0, 10) };
            // The split point is 62 percent of the width; for the 640-pixel separator that is 640
            // * 62 / 100 = 396, so red covers 0–395 and yellow starts at 396.
            sep.Paint += (s, e) => {
                using (var b = new SolidBrush(Ky.Red)) e.Graphics.FillRectangle(b, 0, 0, sep.Width * 62 / 100, 3);
                using (var b = new SolidBrush(Ky.Yellow)) e.Graphics.FillRectangle(b, sep.Width * 62 / 100, 0, sep.Width, 3);
            };
            pane.Controls.Add(sep);

            pane.Controls.Add(L("ObleRio – 1C proqramlaşdırma və təhsil mərkəzi", Ky.UiBold, Ky.Red, 640, new Padding(0, 0, 0, 6)));
            pane.Controls.Add(L("ObleRio Bakıda fəaliyyət göstərən komandadır: 1C proqramlaşdırma, sistem inteqrasiyası, n8n əsaslı biznes avtomatlaşdırması və 1C təlimləri (fərdi və korporativ kurslar) üzrə xidmət göstərir.", Ky.UiFont, Ky.Dark, 640, new Padding(0, 0, 0, 8)));
            pane.Controls.Add(L("oblerio.example saytında pulsuz 1C emalları, onlayn alətlər (əmək haqqı, kredit, ƏDV kalkulyatorları, QR Studio), 1C xətaları kataloqu, kurs proqramı və məqalələr var. Bu tətbiq ObleRio tərəfindən pulsuz paylanır.", Ky.UiFont, Ky.Dark, 640, new Padding(0, 0, 0, 8)));
            pane.Controls.Add(L("Sayt: oblerio.example   ·   Telefon: +994 00 555 01 00", Ky.UiFont, Ky.Gray, 640, new Padding(0, 0, 0, 12)));
            // With right-to-left flow, the first-added close button sits at the far right and the
            // site button sits to its left.
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Size = new Size(640, 40), Margin = new Padding(0) };
            var close = Ky.Btn("Bağla", false, (s, e) => Close());
            var site = Ky.Btn("oblerio.example saytına keç", true, (s, e) => Ky.OpenUrl("https://oblerio.example"));
            buttons.Controls.Add(close); buttons.Controls.Add(site); pane.Controls.Add(buttons);
            // Both Enter and Escape close the dialog.
            AcceptButton = close; CancelButton = close;
            Controls.Add(pane);
        }
    }
}
