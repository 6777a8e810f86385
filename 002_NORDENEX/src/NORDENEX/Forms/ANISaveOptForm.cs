/*
 * Picks an animated cursor's hot spot either in two 0..31 spin boxes or by clicking an enlarged
 * preview of the first frame; clicks write the spin boxes, whose ValueChanged handler repaints the
 * preview so the red marker follows, and the caller reads HotSpot, InfoName and InfoArtist once
 * the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Animated-cursor save options: the hot spot on the 32x32 frame (typed in, or clicked on the
    /// first frame) and the optional name and artist texts.
    /// </summary>
    internal class ANISaveOptForm : Form
    {
        private PictureBox pbFrame;
        private Label lblX;
        private NumericUpDown nudX;
        private Label lblY;
        private NumericUpDown nudY;
        private Label lblName;
        private TextBox tbName;
        private Label lblArtist;
        private TextBox tbArtist;
        private Button btnOK;
        private Button btnCancel;

        public ANISaveOptForm(Document doc)
        {
            InitializeComponent();

            // The first image is scaled to 32x32 and the 128x128 picture box stretches it, giving
            // four screen pixels per cursor pixel.
            pbFrame.Image = doc.Images.GetBitmapResized(0, 32, 32, true);
        }

        public Point HotSpot
        {
            get { return new Point((int)nudX.Value, (int)nudY.Value); }
        }

        /// <summary>Null when left empty.</summary>
        public string InfoName
        {
            get { return tbName.Text.Length == 0 ? null : tbName.Text; }
        }

        /// <summary>Null when left empty.</summary>
        public string InfoArtist
        {
            get { return tbArtist.Text.Length == 0 ? null : tbArtist.Text; }
        }

        private void pbFrame_MouseDown(object sender, MouseEventArgs e)
        {
            // The frame is drawn 4 times larger than the 32x32 cursor.
            nudX.Value = Math.Max(0, Math.Min(31, e.X / 4));
            nudY.Value = Math.Max(0, Math.Min(31, e.Y / 4));
        }

        private void pbFrame_Paint(object sender, PaintEventArgs e)
        {
            // The outline spans the 4x4 screen block of the hot-spot pixel.
            e.Graphics.DrawRectangle(Pens.Red, (int)nudX.Value * 4, (int)nudY.Value * 4, 3, 3);
        }

        private void nudHotSpot_ValueChanged(object sender, EventArgs e)
        {
            pbFrame.Invalidate();
        }

        private void InitializeComponent()
        {
            this.pbFrame = new PictureBox();
            this.lblX = new Label();
            this.nudX = new NumericUpDown();
            this.lblY = new Label();
            this.nudY = new NumericUpDown();
            this.lblName = new Label();
            this.tbName = new TextBox();
            this.lblArtist = new Label();
            this.tbArtist = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.pbFrame)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudY)).BeginInit();
            this.SuspendLayout();
            //
            // pbFrame
            //
            this.pbFrame.BackColor = SystemColors.ControlDark;
            this.pbFrame.Location = new Point(12, 12);
            this.pbFrame.Name = "pbFrame";
            this.pbFrame.Size = new Size(128, 128);
            this.pbFrame.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pbFrame.TabStop = false;
            this.pbFrame.MouseDown += new MouseEventHandler(this.pbFrame_MouseDown);
            this.pbFrame.Paint += new PaintEventHandler(this.pbFrame_Paint);
            //
            // lblX
            //
            this.lblX.AutoSize = true;
            this.lblX.Location = new Point(152, 14);
            this.lblX.Name = "lblX";
            this.lblX.Text = "Hot spot X:";
            //
            // nudX
            //
            this.nudX.Location = new Point(230, 12);
            this.nudX.Maximum = 31M;
            this.nudX.Name = "nudX";
            this.nudX.Size = new Size(50, 20);
            this.nudX.TabIndex = 0;
            this.nudX.ValueChanged += new EventHandler(this.nudHotSpot_ValueChanged);
            //
            // lblY
            //
            this.lblY.AutoSize = true;
            this.lblY.Location = new Point(152, 40);
            this.lblY.Name = "lblY";
            this.lblY.Text = "Hot spot Y:";
            //
            // nudY
            //
            this.nudY.Location = new Point(230, 38);
            this.nudY.Maximum = 31M;
            this.nudY.Name = "nudY";
            this.nudY.Size = new Size(50, 20);
            this.nudY.TabIndex = 1;
            this.nudY.ValueChanged += new EventHandler(this.nudHotSpot_ValueChanged);
            //
            // lblName
            //
            this.lblName.AutoSize = true;
            this.lblName.Location = new Point(12, 155);
            this.lblName.Name = "lblName";
            this.lblName.Text = "Name:";
            //
            // tbName
            //
            this.tbName.Location = new Point(80, 152);
            this.tbName.Name = "tbName";
            this.tbName.Size = new Size(200, 20);
            this.tbName.TabIndex = 2;
            //
            // lblArtist
            //
            this.lblArtist.AutoSize = true;
            this.lblArtist.Location = new Point(12, 181);
            this.lblArtist.Name = "lblArtist";
            this.lblArtist.Text = "Artist:";
            //
            // tbArtist
            //
            this.tbArtist.Location = new Point(80, 178);
            this.tbArtist.Name = "tbArtist";
            this.tbArtist.Size = new Size(200, 20);
            this.tbArtist.TabIndex = 3;
            //
            // btnOK
            //
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(124, 212);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(205, 212);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            //
            // ANISaveOptForm
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(292, 247);
            this.Controls.Add(this.pbFrame);
            this.Controls.Add(this.lblX);
            this.Controls.Add(this.nudX);
            this.Controls.Add(this.lblY);
            this.Controls.Add(this.nudY);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.lblArtist);
            this.Controls.Add(this.tbArtist);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ANISaveOptForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Animated cursor options";
            ((System.ComponentModel.ISupportInitialize)(this.pbFrame)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudY)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
