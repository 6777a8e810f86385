/*
 * Counts the pixels of the document's first selected image whose 32-bit value equals a target
 * color, and shows the count in a label. The target is built from two controls: the color button's
 * back color supplies RGB and the spinner supplies alpha. Both start from the document's first
 * tool color. CountColor runs once at construction and again after every color pick or alpha
 * change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Counts the pixels of the first selected image that have exactly the chosen color and alpha;
    /// the count is shown again after every change.
    /// </summary>
    internal class CountAColor : Form
    {
        private Label lblColor;
        private Button btnColor;
        private Label lblAlpha;
        private NumericUpDown nudAlpha;
        private Label lblCount;
        private Button btnClose;
        private ColorDialog colorDialog;
        private Document m_doc;

        public CountAColor(Document doc)
        {
            InitializeComponent();

            m_doc = doc;
            // The top byte of the tool color becomes the alpha spinner value, and the low 24 bits
            // become the swatch.
            uint clr = doc.ToolColors[0];
            // Alpha is forced to 0xFF so the swatch always shows an opaque RGB; the real alpha is
            // held only in the spinner.
            btnColor.BackColor = Color.FromArgb((int)(clr | 0xFF000000));
            nudAlpha.Value = clr >> 24;
            // Subscribing after the value is set keeps that first assignment from triggering a
            // count; the explicit call below does it once.
            nudAlpha.ValueChanged += new EventHandler(nudAlpha_ValueChanged);
            CountColor();
        }

        private unsafe void CountColor()
        {
            // Alpha sits in the top byte and the swatch's RGB in the low 24 bits; alpha 128 with
            // pure red gives 0x80FF0000.
            uint clr = ((uint)nudAlpha.Value << 24) | ((uint)btnColor.BackColor.ToArgb() & 0x00FFFFFF);
            int w, h;
            uint* bits = m_doc.Images.GetDataPointer(m_doc.FirstSelectedIndex, out w, out h);
            int count = 0;
            // The buffer is read as w*h consecutive pixels, with no gap between rows.
            for (int i = 0; i < w * h; ++i)
            {
                if (bits[i] == clr)
                {
                    ++count;
                }
            }
            lblCount.Text = "Pixels of this color in the image: " + count;
        }

        private void btnColor_Click(object sender, EventArgs e)
        {
            colorDialog.Color = btnColor.BackColor;
            if (colorDialog.ShowDialog(this) == DialogResult.OK)
            {
                btnColor.BackColor = colorDialog.Color;
                CountColor();
            }
        }

        private void nudAlpha_ValueChanged(object sender, EventArgs e)
        {
            CountColor();
        }

        private void InitializeComponent()
        {
            this.lblColor = new Label();
            this.btnColor = new Button();
            this.lblAlpha = new Label();
            this.nudAlpha = new NumericUpDown();
            this.lblCount = new Label();
            this.btnClose = new Button();
            this.colorDialog = new ColorDialog();
            ((System.ComponentModel.ISupportInitialize)(this.nudAlpha)).BeginInit();
            this.SuspendLayout();
            //
            // lblColor
            //
            this.lblColor.AutoSize = true;
            this.lblColor.Location = new Point(12, 17);
            this.lblColor.Name = "lblColor";
            this.lblColor.Text = "Color:";
            //
            // btnColor
            //
            this.btnColor.Location = new Point(100, 12);
            this.btnColor.Name = "btnColor";
            this.btnColor.Size = new Size(80, 23);
            this.btnColor.TabIndex = 0;
            this.btnColor.Click += new EventHandler(this.btnColor_Click);
            //
            // lblAlpha
            //
            this.lblAlpha.AutoSize = true;
            this.lblAlpha.Location = new Point(12, 45);
            this.lblAlpha.Name = "lblAlpha";
            this.lblAlpha.Text = "Alpha (0-255):";
            //
            // nudAlpha
            //
            this.nudAlpha.Location = new Point(100, 43);
            this.nudAlpha.Maximum = 255M;
            this.nudAlpha.Name = "nudAlpha";
            this.nudAlpha.Size = new Size(80, 20);
            this.nudAlpha.TabIndex = 1;
            //
            // lblCount
            //
            this.lblCount.AutoSize = true;
            this.lblCount.Location = new Point(12, 75);
            this.lblCount.Name = "lblCount";
            //
            // btnClose
            //
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(167, 102);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            //
            // colorDialog
            //
            this.colorDialog.FullOpen = true;
            //
            // CountAColor
            //
            this.AcceptButton = this.btnClose;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(254, 137);
            this.Controls.Add(this.lblColor);
            this.Controls.Add(this.btnColor);
            this.Controls.Add(this.lblAlpha);
            this.Controls.Add(this.nudAlpha);
            this.Controls.Add(this.lblCount);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CountAColor";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Count a color";
            ((System.ComponentModel.ISupportInitialize)(this.nudAlpha)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
