/*
 * Shows swatch buttons for the start and end colors, a direction pair and a multiply box, and
 * exposes their current state as properties. The Basic callback carries no data, so the receiver
 * must read Color1, Color2, Direction and MultiplyMode back each time it fires. It fires once on
 * load, after each accepted color pick, and on each direction or multiply toggle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NORDENEX.Delegates;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Picks the two fade colors, the fade direction and whether the fade multiplies the image.
    /// Each change calls optionChanged, which reads the values back from this dialog.
    /// </summary>
    internal class Colorfade : Form
    {
        private Label lblColor1;
        private Button btnColor1;
        private Label lblColor2;
        private Button btnColor2;
        private RadioButton rbHorizontal;
        private RadioButton rbVertical;
        private CheckBox cbMultiply;
        private Button btnOK;
        private Button btnCancel;
        private ColorDialog colorDialog;
        private Basic m_optionChanged;

        public Colorfade(uint color1, uint color2, Basic optionChanged)
        {
            InitializeComponent();

            // The top byte is forced to 0xFF so the swatch is opaque; for example, 0x00336699
            // becomes 0xFF336699, so Color1 and Color2 never return the alpha that was passed in.
            btnColor1.BackColor = Color.FromArgb((int)(color1 | 0xFF000000));
            btnColor2.BackColor = Color.FromArgb((int)(color2 | 0xFF000000));
            m_optionChanged = optionChanged;
            // Only rbHorizontal is hooked, because its CheckedChanged fires both when it is
            // checked and when it is unchecked, so one handler covers every direction change.
            rbHorizontal.CheckedChanged += new EventHandler(option_Changed);
            cbMultiply.CheckedChanged += new EventHandler(option_Changed);
        }

        public uint Color1
        {
            get { return (uint)btnColor1.BackColor.ToArgb(); }
        }

        public uint Color2
        {
            get { return (uint)btnColor2.BackColor.ToArgb(); }
        }

        public NORDENEX.Modifiers.Colorfade.Direction Direction
        {
            get { return rbHorizontal.Checked ? NORDENEX.Modifiers.Colorfade.Direction.Horizontal : NORDENEX.Modifiers.Colorfade.Direction.Verticle; }
        }

        public bool MultiplyMode
        {
            get { return cbMultiply.Checked; }
        }

        private void Colorfade_Load(object sender, EventArgs e)
        {
            // The direction and mode are not passed in, so the preview takes the ones shown here.
            m_optionChanged();
        }

        private void btnColor_Click(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            colorDialog.Color = btn.BackColor;
            // Both swatches share this handler; on Cancel the swatch keeps its color and nothing
            // is reported.
            if (colorDialog.ShowDialog(this) == DialogResult.OK)
            {
                btn.BackColor = colorDialog.Color;
                m_optionChanged();
            }
        }

        private void option_Changed(object sender, EventArgs e)
        {
            m_optionChanged();
        }

        private void InitializeComponent()
        {
            this.lblColor1 = new Label();
            this.btnColor1 = new Button();
            this.lblColor2 = new Label();
            this.btnColor2 = new Button();
            this.rbHorizontal = new RadioButton();
            this.rbVertical = new RadioButton();
            this.cbMultiply = new CheckBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.colorDialog = new ColorDialog();
            this.SuspendLayout();
            //
            // lblColor1
            //
            this.lblColor1.AutoSize = true;
            this.lblColor1.Location = new Point(12, 17);
            this.lblColor1.Name = "lblColor1";
            this.lblColor1.Text = "Start color:";
            //
            // btnColor1
            //
            this.btnColor1.Location = new Point(100, 12);
            this.btnColor1.Name = "btnColor1";
            this.btnColor1.Size = new Size(80, 23);
            this.btnColor1.TabIndex = 0;
            this.btnColor1.Click += new EventHandler(this.btnColor_Click);
            //
            // lblColor2
            //
            this.lblColor2.AutoSize = true;
            this.lblColor2.Location = new Point(12, 46);
            this.lblColor2.Name = "lblColor2";
            this.lblColor2.Text = "End color:";
            //
            // btnColor2
            //
            this.btnColor2.Location = new Point(100, 41);
            this.btnColor2.Name = "btnColor2";
            this.btnColor2.Size = new Size(80, 23);
            this.btnColor2.TabIndex = 1;
            this.btnColor2.Click += new EventHandler(this.btnColor_Click);
            //
            // rbHorizontal
            //
            this.rbHorizontal.AutoSize = true;
            this.rbHorizontal.Checked = true;
            this.rbHorizontal.Location = new Point(15, 72);
            this.rbHorizontal.Name = "rbHorizontal";
            this.rbHorizontal.TabIndex = 2;
            this.rbHorizontal.TabStop = true;
            this.rbHorizontal.Text = "Horizontal";
            //
            // rbVertical
            //
            this.rbVertical.AutoSize = true;
            this.rbVertical.Location = new Point(115, 72);
            this.rbVertical.Name = "rbVertical";
            this.rbVertical.TabIndex = 3;
            this.rbVertical.Text = "Vertical";
            //
            // cbMultiply
            //
            this.cbMultiply.AutoSize = true;
            this.cbMultiply.Checked = true;
            this.cbMultiply.Location = new Point(15, 96);
            this.cbMultiply.Name = "cbMultiply";
            this.cbMultiply.TabIndex = 4;
            this.cbMultiply.Text = "Multiply the image";
            //
            // btnOK
            //
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(24, 128);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(105, 128);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            //
            // colorDialog
            //
            this.colorDialog.FullOpen = true;
            //
            // Colorfade
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(194, 163);
            this.Controls.Add(this.lblColor1);
            this.Controls.Add(this.btnColor1);
            this.Controls.Add(this.lblColor2);
            this.Controls.Add(this.btnColor2);
            this.Controls.Add(this.rbHorizontal);
            this.Controls.Add(this.rbVertical);
            this.Controls.Add(this.cbMultiply);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Colorfade";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Colorfade";
            this.Load += new EventHandler(this.Colorfade_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
