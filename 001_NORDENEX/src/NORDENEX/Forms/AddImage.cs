using System;
using System.Drawing;
using System.Windows.Forms;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Asks for the size, name, fill colour and place of a new solid colour image.
    /// </summary>
    internal partial class AddImage : Form
    {
        public AddImage(Size maxImageSize)
        {
            InitializeComponent();
            nudWidth.Maximum = maxImageSize.Width;
            nudHeight.Maximum = maxImageSize.Height;
        }

        /// <summary>
        /// Opens with the given size (the largest image in the document) filled in; an empty
        /// document starts at 256 x 256.
        /// </summary>
        public DialogResult DoPrompt(int maxWidth, int maxHeight)
        {
            nudWidth.Value = Clamp(maxWidth > 0 ? maxWidth : 256, nudWidth);
            nudHeight.Value = Clamp(maxHeight > 0 ? maxHeight : 256, nudHeight);
            return ShowDialog();
        }

        static decimal Clamp(int value, NumericUpDown nud)
        {
            return Math.Max(nud.Minimum, Math.Min(nud.Maximum, value));
        }

        private void btnColor_Click(object sender, EventArgs e)
        {
            colorDialog.Color = btnColor.BackColor;
            if (colorDialog.ShowDialog(this) == DialogResult.OK)
                btnColor.BackColor = colorDialog.Color;
        }

        public int AlphaValue
        {
            get { return (int)nudAlpha.Value; }
            set { nudAlpha.Value = value; }
        }

        public int InputWidth
        {
            get { return (int)nudWidth.Value; }
        }

        public int InputHeight
        {
            get { return (int)nudHeight.Value; }
        }

        public bool TopOfList
        {
            get { return cbTopOfList.Checked; }
        }

        public string InputName
        {
            get { return tbName.Text; }
        }

        /// <summary>
        /// The fill pixel, 0xAARRGGBB.
        /// </summary>
        public uint Color
        {
            get { return ((uint)nudAlpha.Value << 24) | ((uint)btnColor.BackColor.ToArgb() & 0x00FFFFFF); }
        }
    }
}
