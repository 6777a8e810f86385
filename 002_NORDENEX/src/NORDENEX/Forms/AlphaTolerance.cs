/*
 * Shows one spinner for the tolerance, limited to 0 through 1 by the control's default minimum and
 * the maximum set in InitializeComponent, and passes every user change to the callback.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NORDENEX.Delegates;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Asks for the alpha tolerance (0 to 1) of the binary alpha conversion; each change goes
    /// straight to the modifier for the preview.
    /// </summary>
    internal class AlphaTolerance : Form
    {
        private Label lblTolerance;
        private NumericUpDown nudTolerance;
        private Button btnOK;
        private Button btnCancel;
        private ParameterAdjustment m_toleranceChanged;

        public AlphaTolerance(ParameterAdjustment toleranceChanged, float tolerance)
        {
            InitializeComponent();

            // This is assigned before the handler is attached, so it is not reported; a value
            // outside 0 to 1 throws ArgumentOutOfRangeException.
            nudTolerance.Value = (decimal)tolerance;
            m_toleranceChanged = toleranceChanged;
            nudTolerance.ValueChanged += new EventHandler(nudTolerance_ValueChanged);
        }

        private void nudTolerance_ValueChanged(object sender, EventArgs e)
        {
            m_toleranceChanged((float)nudTolerance.Value);
        }

        private void InitializeComponent()
        {
            this.lblTolerance = new Label();
            this.nudTolerance = new NumericUpDown();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudTolerance)).BeginInit();
            this.SuspendLayout();
            //
            // lblTolerance
            //
            this.lblTolerance.AutoSize = true;
            this.lblTolerance.Location = new Point(12, 14);
            this.lblTolerance.Name = "lblTolerance";
            this.lblTolerance.Text = "Tolerance (0-1):";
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
            // btnOK
            //
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(24, 48);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(105, 48);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            //
            // AlphaTolerance
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(194, 83);
            this.Controls.Add(this.lblTolerance);
            this.Controls.Add(this.nudTolerance);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AlphaTolerance";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Binary alpha";
            ((System.ComponentModel.ISupportInitialize)(this.nudTolerance)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
