/*
 * Shows three spinners for hue, saturation and value offsets and forwards each new value through
 * its own callback. Hue takes -360..360 with one decimal place. Saturation and value take -1..1
 * with three decimal places and a step of 0.01. Handlers are attached only after the starting
 * values are set, so the initial assignments never reach the callbacks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NORDENEX.Delegates;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Asks for the offsets added to hue (degrees), saturation and value; each change goes
    /// straight to the modifier for the preview.
    /// </summary>
    internal class HSVAdjust : Form
    {
        private Label lblHue;
        private NumericUpDown nudHue;
        private Label lblSat;
        private NumericUpDown nudSat;
        private Label lblValue;
        private NumericUpDown nudValue;
        private Button btnOK;
        private Button btnCancel;
        private ParameterAdjustment m_hueChanged;
        private ParameterAdjustment m_satChanged;
        private ParameterAdjustment m_valueChanged;

        /// <summary>
        /// The callbacks come first and the starting values last; each value must lie within its
        /// spinner's range, or setting Value throws.
        /// </summary>
        public HSVAdjust(ParameterAdjustment hueChanged, ParameterAdjustment satChanged, ParameterAdjustment valueChanged, float h, float s, float v)
        {
            InitializeComponent();

            nudHue.Value = (decimal)h;
            nudSat.Value = (decimal)s;
            nudValue.Value = (decimal)v;
            m_hueChanged = hueChanged;
            m_satChanged = satChanged;
            m_valueChanged = valueChanged;
            nudHue.ValueChanged += new EventHandler(nudHue_ValueChanged);
            nudSat.ValueChanged += new EventHandler(nudSat_ValueChanged);
            nudValue.ValueChanged += new EventHandler(nudValue_ValueChanged);
        }

        private void nudHue_ValueChanged(object sender, EventArgs e)
        {
            // Hue is forwarded in degrees as shown, with no conversion to radians.
            m_hueChanged((float)nudHue.Value);
        }

        private void nudSat_ValueChanged(object sender, EventArgs e)
        {
            // The saturation offset is forwarded as a float in -1..1; for example, a value of
            // -0.25 is sent unchanged.
            m_satChanged((float)nudSat.Value);
        }

        private void nudValue_ValueChanged(object sender, EventArgs e)
        {
            m_valueChanged((float)nudValue.Value);
        }

        private void InitializeComponent()
        {
            this.lblHue = new Label();
            this.nudHue = new NumericUpDown();
            this.lblSat = new Label();
            this.nudSat = new NumericUpDown();
            this.lblValue = new Label();
            this.nudValue = new NumericUpDown();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudHue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudValue)).BeginInit();
            this.SuspendLayout();
            //
            // lblHue
            //
            this.lblHue.AutoSize = true;
            this.lblHue.Location = new Point(12, 14);
            this.lblHue.Name = "lblHue";
            this.lblHue.Text = "Hue (degrees):";
            //
            // nudHue
            //
            this.nudHue.DecimalPlaces = 1;
            this.nudHue.Location = new Point(100, 12);
            this.nudHue.Maximum = 360M;
            this.nudHue.Minimum = -360M;
            this.nudHue.Name = "nudHue";
            this.nudHue.Size = new Size(80, 20);
            this.nudHue.TabIndex = 0;
            //
            // lblSat
            //
            this.lblSat.AutoSize = true;
            this.lblSat.Location = new Point(12, 40);
            this.lblSat.Name = "lblSat";
            this.lblSat.Text = "Saturation:";
            //
            // nudSat
            //
            this.nudSat.DecimalPlaces = 3;
            this.nudSat.Increment = 0.01M;
            this.nudSat.Location = new Point(100, 38);
            this.nudSat.Maximum = 1M;
            this.nudSat.Minimum = -1M;
            this.nudSat.Name = "nudSat";
            this.nudSat.Size = new Size(80, 20);
            this.nudSat.TabIndex = 1;
            //
            // lblValue
            //
            this.lblValue.AutoSize = true;
            this.lblValue.Location = new Point(12, 66);
            this.lblValue.Name = "lblValue";
            this.lblValue.Text = "Value:";
            //
            // nudValue
            //
            this.nudValue.DecimalPlaces = 3;
            this.nudValue.Increment = 0.01M;
            this.nudValue.Location = new Point(100, 64);
            this.nudValue.Maximum = 1M;
            this.nudValue.Minimum = -1M;
            this.nudValue.Name = "nudValue";
            this.nudValue.Size = new Size(80, 20);
            this.nudValue.TabIndex = 2;
            //
            // btnOK
            //
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(24, 100);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(105, 100);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            //
            // HSVAdjust
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(194, 135);
            this.Controls.Add(this.lblHue);
            this.Controls.Add(this.nudHue);
            this.Controls.Add(this.lblSat);
            this.Controls.Add(this.nudSat);
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.nudValue);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HSVAdjust";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Hue / saturation / value";
            ((System.ComponentModel.ISupportInitialize)(this.nudHue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSat)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
