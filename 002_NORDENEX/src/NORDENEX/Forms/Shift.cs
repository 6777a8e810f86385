/*
 * Shows spinners for the horizontal and vertical shift, each limited to -1..1 in steps of 0.01,
 * and forwards each new value through its callback. Handlers are attached after the starting
 * values are set, so building the form sends nothing back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NORDENEX.Delegates;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Asks for the horizontal and vertical shift in texture units (1 = the whole image); each
    /// change goes straight to the modifier for the preview.
    /// </summary>
    internal class Shift : Form
    {
        private Label lblX;
        private NumericUpDown nudX;
        private Label lblY;
        private NumericUpDown nudY;
        private Button btnOK;
        private Button btnCancel;
        private ParameterAdjustment m_xChanged;
        private ParameterAdjustment m_yChanged;

        /// <summary>
        /// Both starting values must lie in -1..1, or setting Value throws.
        /// </summary>
        public Shift(float x, float y, ParameterAdjustment xChanged, ParameterAdjustment yChanged)
        {
            InitializeComponent();

            nudX.Value = (decimal)x;
            nudY.Value = (decimal)y;
            m_xChanged = xChanged;
            m_yChanged = yChanged;
            nudX.ValueChanged += new EventHandler(nudX_ValueChanged);
            nudY.ValueChanged += new EventHandler(nudY_ValueChanged);
        }

        private void nudX_ValueChanged(object sender, EventArgs e)
        {
            // The value goes out as is; for example, 0.25 shifts by a quarter of the image width.
            m_xChanged((float)nudX.Value);
        }

        private void nudY_ValueChanged(object sender, EventArgs e)
        {
            m_yChanged((float)nudY.Value);
        }

        private void InitializeComponent()
        {
            this.lblX = new Label();
            this.nudX = new NumericUpDown();
            this.lblY = new Label();
            this.nudY = new NumericUpDown();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudY)).BeginInit();
            this.SuspendLayout();
            //
            // lblX
            //
            this.lblX.AutoSize = true;
            this.lblX.Location = new Point(12, 14);
            this.lblX.Name = "lblX";
            this.lblX.Text = "Horizontal:";
            //
            // nudX
            //
            this.nudX.DecimalPlaces = 3;
            this.nudX.Increment = 0.01M;
            this.nudX.Location = new Point(100, 12);
            this.nudX.Maximum = 1M;
            this.nudX.Minimum = -1M;
            this.nudX.Name = "nudX";
            this.nudX.Size = new Size(80, 20);
            this.nudX.TabIndex = 0;
            //
            // lblY
            //
            this.lblY.AutoSize = true;
            this.lblY.Location = new Point(12, 40);
            this.lblY.Name = "lblY";
            this.lblY.Text = "Vertical:";
            //
            // nudY
            //
            this.nudY.DecimalPlaces = 3;
            this.nudY.Increment = 0.01M;
            this.nudY.Location = new Point(100, 38);
            this.nudY.Maximum = 1M;
            this.nudY.Minimum = -1M;
            this.nudY.Name = "nudY";
            this.nudY.Size = new Size(80, 20);
            this.nudY.TabIndex = 1;
            //
            // btnOK
            //
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(24, 74);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(105, 74);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            //
            // Shift
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(194, 109);
            this.Controls.Add(this.lblX);
            this.Controls.Add(this.nudX);
            this.Controls.Add(this.lblY);
            this.Controls.Add(this.nudY);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Shift";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Shift";
            ((System.ComponentModel.ISupportInitialize)(this.nudX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudY)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
