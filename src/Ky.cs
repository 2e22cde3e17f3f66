using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ObleRio
{
    /// <summary>
    /// Shared look and helpers of the ObleRio tools: brand colours, fonts, images, the tool's
    /// button, the website opener and the application start.
    /// </summary>
    public static class Ky
    {
        public const string Version = "1.0";

        public static readonly Color Back = Color.FromArgb(244, 245, 247), Dark = Color.FromArgb(33, 37, 41),
            Gray = Color.FromArgb(108, 117, 125), Red = Color.FromArgb(200, 16, 46),
            Yellow = Color.FromArgb(255, 196, 0), Green = Color.FromArgb(40, 150, 70);

        public static readonly Font UiFont = new Font("Segoe UI", 9.75f), UiBold = new Font(UiFont, FontStyle.Bold),
            TitleFont = new Font("Segoe UI", 15f, FontStyle.Bold), SubFont = new Font("Segoe UI", 9f),
            Mono = new Font(FontFamily.GenericMonospace, 10f);

        // The logo art is missing: both images are blank placeholders of the sizes the forms use.
        public static readonly Image Mark = new Bitmap(48, 48), Logo = new Bitmap(200, 200);
        public static readonly Icon AppIcon = SystemIcons.Application;

        /// <summary>
        /// Flat button; a primary one stands out in the brand red with white text.
        /// </summary>
        public static Button Btn(string text, bool primary, EventHandler click)
        {
            var b = new Button { Text = text, AutoSize = true, FlatStyle = FlatStyle.Flat, Cursor = Cursors.Hand, Height = 30,
                Padding = new Padding(8, 0, 8, 0), Margin = new Padding(8, 6, 0, 0), UseVisualStyleBackColor = false,
                BackColor = primary ? Red : Color.White, ForeColor = primary ? Color.White : Dark };
            b.FlatAppearance.BorderColor = primary ? Red : Gray;
            b.Click += click;
            return b;
        }

        /// <summary>
        /// Opens the address in the desktop's browser; Mono cannot shell-execute an address, so on
        /// Unix it is handed to xdg-open.
        /// </summary>
        public static void OpenUrl(string url)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix) Process.Start("xdg-open", url);
            else Process.Start(url);
        }

        public static void Run(Func<Form> create)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(create());
        }
    }
}
