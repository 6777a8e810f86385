/*
 * Shows the hue wheel for choosing the lower and upper angles, and a spinner for the shift,
 * limited to -360 through 360 degrees. The wheel's angle events go straight to the caller's
 * callbacks, while the spinner goes through a handler that converts its decimal to float.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NORDENEX.Controls;
using NORDENEX.Delegates;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Picks the hue range (degrees) on the hue wheel and the hue shift applied inside it; each
    /// change goes straight to the modifier for the preview.
    /// </summary>
    internal class ConditionalHue : Form
    {
        private NORDENEXHueWheelControl hueWheel;
        private Label lblHint;
        private Label lblHue;
        private NumericUpDown nudHue;
        private Button btnOK;
        private Button btnCancel;
        private ParameterAdjustment m_hueChanged;

        public ConditionalHue(ParameterAdjustment lowerAngleChanged, ParameterAdjustment upperAngleChanged, ParameterAdjustment hueChanged, float lower, float upper, float hue)
        {
            InitializeComponent();

            hueWheel.LowerAngle = lower;
            hueWheel.UpperAngle = upper;
            nudHue.Value = (decimal)hue;
            m_hueChanged = hueChanged;
            // These are subscribed after the angles are assigned, so the starting angles never
            // reach these callbacks.
            hueWheel.LowerAngleChanged += lowerAngleChanged;
            hueWheel.UpperAngleChanged += upperAngleChanged;
            nudHue.ValueChanged += new EventHandler(nudHue_ValueChanged);
        }

        private void nudHue_ValueChanged(object sender, EventArgs e)
        {
            m_hueChanged((float)nudHue.Value);
        }

        private void InitializeComponent()
        {
            this.hueWheel = new NORDENEXHueWheelControl();
            this.lblHint = new Label();
            this.lblHue = new Label();
            this.nudHue = new NumericUpDown();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudHue)).BeginInit();
            this.SuspendLayout();
            //
            // hueWheel
            //
            this.hueWheel.Location = new Point(12, 12);
            this.hueWheel.Name = "hueWheel";
            this.hueWheel.Size = new Size(200, 200);
            this.hueWheel.TabIndex = 0;
            //
            // lblHint
            //
            this.lblHint.Location = new Point(12, 218);
            this.lblHint.Name = "lblHint";
            this.lblHint.Size = new Size(200, 28);
            this.lblHint.Text = "Left button: lower angle\r\nRight button: upper angle";
            //
            // lblHue
            //
            this.lblHue.AutoSize = true;
            this.lblHue.Location = new Point(12, 254);
            this.lblHue.Name = "lblHue";
            this.lblHue.Text = "Hue shift (degrees):";
            //
            // nudHue
            //
            this.nudHue.DecimalPlaces = 1;
            this.nudHue.Location = new Point(132, 252);
            this.nudHue.Maximum = 360M;
            this.nudHue.Minimum = -360M;
            this.nudHue.Name = "nudHue";
            this.nudHue.Size = new Size(80, 20);
            this.nudHue.TabIndex = 1;
            //
            // btnOK
            //
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(56, 286);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(137, 286);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            //
            // ConditionalHue
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(224, 321);
            this.Controls.Add(this.hueWheel);
            this.Controls.Add(this.lblHint);
            this.Controls.Add(this.lblHue);
            this.Controls.Add(this.nudHue);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConditionalHue";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Conditional hue adjustment";
            ((System.ComponentModel.ISupportInitialize)(this.nudHue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
