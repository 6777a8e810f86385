/*
 * Shows two spinners: a pivot limited to 0 through 1, and an amount from -10 to 10 in steps of
 * 0.05. Each is wired to its own callback, so the two values are reported independently.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NORDENEX.Delegates;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Asks for the brightness pivot (0 to 1) and the contrast amount; each change goes straight
    /// to the modifier for the preview.
    /// </summary>
    internal class Contrast : Form
    {
        private Label lblTolerance;
        private NumericUpDown nudTolerance;
        private Label lblAmount;
        private NumericUpDown nudAmount;
        private Button btnOK;
        private Button btnCancel;
        private ParameterAdjustment m_toleranceChanged;
        private ParameterAdjustment m_amountChanged;

        public Contrast(float tolerance, float adjustment, ParameterAdjustment toleranceChanged, ParameterAdjustment amountChanged)
        {
            InitializeComponent();

            // Both values are set before any handler is attached, so neither is reported; a value
            // outside its spinner's range throws ArgumentOutOfRangeException, for example
            // adjustment 12.
            nudTolerance.Value = (decimal)tolerance;
            nudAmount.Value = (decimal)adjustment;
            m_toleranceChanged = toleranceChanged;
            m_amountChanged = amountChanged;
            nudTolerance.ValueChanged += new EventHandler(nudTolerance_ValueChanged);
            nudAmount.ValueChanged += new EventHandler(nudAmount_ValueChanged);
        }

        private void nudTolerance_ValueChanged(object sender, EventArgs e)
        {
            m_toleranceChanged((float)nudTolerance.Value);
        }

        private void nudAmount_ValueChanged(object sender, EventArgs e)
        {
            m_amountChanged((float)nudAmount.Value);
        }

        /// <summary>
        /// The pivot's minimum is the control's default of 0, since only its maximum is set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTolerance = new Label();
            this.nudTolerance = new NumericUpDown();
            this.lblAmount = new Label();
            this.nudAmount = new NumericUpDown();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudTolerance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAmount)).BeginInit();
            this.SuspendLayout();
            //
            // lblTolerance
            //
            this.lblTolerance.AutoSize = true;
            this.lblTolerance.Location = new Point(12, 14);
            this.lblTolerance.Name = "lblTolerance";
            this.lblTolerance.Text = "Pivot (0-1):";
            //
            // nudTolerance
            //
            this.nudTolerance.DecimalPlaces = 3;
            this.nudTolerance.Increment = 0.01M;
            this.nudTolerance.Location = new Point(100, 12);
            this.nudTolerance.Maximum = 1M;
                        this.nudTolerance.Name = "nudTolerance";
            this.nudTolerance.Size = new Size(80, 20);
            this.nudTolerance.TabIndex = 0;
            //
            // lblAmount
            //
            this.lblAmount.AutoSize = true;
            this.lblAmount.Location = new Point(12, 40);
            this.lblAmount.Name = "lblAmount";
            this.lblAmount.Text = "Amount:";
            //
            // nudAmount
            //
            this.nudAmount.DecimalPlaces = 2;
            this.nudAmount.Increment = 0.05M;
            this.nudAmount.Location = new Point(100, 38);
            this.nudAmount.Maximum = 10M;
            this.nudAmount.Minimum = -10M;
            this.nudAmount.Name = "nudAmount";
            this.nudAmount.Size = new Size(80, 20);
            this.nudAmount.TabIndex = 1;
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
            // Contrast
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(194, 109);
            this.Controls.Add(this.lblTolerance);
            this.Controls.Add(this.nudTolerance);
            this.Controls.Add(this.lblAmount);
            this.Controls.Add(this.nudAmount);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Contrast";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Contrast";
            ((System.ComponentModel.ISupportInitialize)(this.nudTolerance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAmount)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
