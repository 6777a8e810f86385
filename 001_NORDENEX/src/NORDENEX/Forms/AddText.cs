/*
 * Collects a text, font and colour in a dialog and renders them into an image. The Font and Color
 * buttons write straight into the text box, so the box holds the whole chosen style. Bitmap later
 * reads the text, font and colour back from it to measure the text and then draw it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Asks for a text, its font and colour; Bitmap renders it on a transparent background.
    /// </summary>
    internal partial class AddText : Form
    {
        public AddText()
        {
            InitializeComponent();
        }

        private void btnFont_Click(object sender, EventArgs e)
        {
            // Seeding the dialog with the current font means Cancel leaves the box unchanged, and
            // the dialog opens on the present choice.
            fontDialog.Font = tbText.Font;
            if (fontDialog.ShowDialog(this) == DialogResult.OK)
                tbText.Font = fontDialog.Font;
        }

        private void btnColor_Click(object sender, EventArgs e)
        {
            colorDialog.Color = tbText.ForeColor;
            if (colorDialog.ShowDialog(this) == DialogResult.OK)
                tbText.ForeColor = colorDialog.Color;
        }

        /// <summary>
        /// A new bitmap just large enough for the text; the caller disposes it.
        /// </summary>
        public Bitmap Bitmap
        {
            get
            {
                Size size;
                // MeasureString needs a Graphics, so a throwaway 1x1 bitmap supplies one. Ceiling
                // rounds fractional widths up so the last glyph is never clipped.
                using (Bitmap probe = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(probe))
                    size = Size.Ceiling(g.MeasureString(tbText.Text, tbText.Font));

                // Max(1, ...) keeps both sides at least one pixel, since a Bitmap cannot be
                // zero-sized.
                Bitmap bmp = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height), PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(bmp))
                using (Brush brush = new SolidBrush(tbText.ForeColor))
                {
                    g.Clear(System.Drawing.Color.Transparent);
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.TextRenderingHint = TextRenderingHint.AntiAlias;
                    g.DrawString(tbText.Text, tbText.Font, brush, 0, 0);
                }

                return bmp;
            }
        }
    }
}
