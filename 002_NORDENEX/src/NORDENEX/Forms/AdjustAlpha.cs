/*
 * Shows a dialog whose radio pair chooses between setting alpha and adding to it, and whose
 * spinner holds the amount. Each user edit goes to the two callbacks as it happens. The controls
 * are filled in before their handlers are attached, so the starting values are never reported.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NORDENEX.Delegates;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Asks whether alpha is set to the amount or has it added, and the amount (alpha 0 to 1);
    /// each change goes straight to the modifier for the preview.
    /// </summary>
    internal class AdjustAlpha : Form
    {
        private RadioButton rbAbsolute;
        private RadioButton rbRelative;
        private Label lblAmount;
        private NumericUpDown nudAmount;
        private Button btnOK;
        private Button btnCancel;
        private ParameterAdjustment m_amountChanged;
        private NORDENEXNotifyEvent m_modeChanged;

        public AdjustAlpha(float amount, bool absolute, ParameterAdjustment amountChanged, NORDENEXNotifyEvent modeChanged)
        {
            InitializeComponent();

            rbAbsolute.Checked = absolute;
            rbRelative.Checked = !absolute;
            // The lower bound must match the mode before Value is assigned, or an out-of-range
            // amount throws ArgumentOutOfRangeException; for example, amount -0.2 with absolute
            // true fails.
            nudAmount.Minimum = absolute ? 0M : -1M;
            nudAmount.Value = (decimal)amount;
            m_amountChanged = amountChanged;
            m_modeChanged = modeChanged;
            rbAbsolute.CheckedChanged += new EventHandler(rbAbsolute_CheckedChanged);
            nudAmount.ValueChanged += new EventHandler(nudAmount_ValueChanged);
        }

        private void rbAbsolute_CheckedChanged(object sender, EventArgs e)
        {
            // The mode is sent before the bound moves, so a receiver sees the new mode ahead of
            // any clamped amount.
            m_modeChanged(rbAbsolute.Checked);
            // A set alpha cannot be negative: a negative amount is clamped to 0 and reported.
            nudAmount.Minimum = rbAbsolute.Checked ? 0M : -1M;
        }

        private void nudAmount_ValueChanged(object sender, EventArgs e)
        {
            m_amountChanged((float)nudAmount.Value);
        }

        private void InitializeComponent()
        {
            this.rbAbsolute = new RadioButton();
            this.rbRelative = new RadioButton();
            this.lblAmount = new Label();
            this.nudAmount = new NumericUpDown();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudAmount)).BeginInit();
            this.SuspendLayout();
            //
            // rbAbsolute
            //
            this.rbAbsolute.AutoSize = true;
            this.rbAbsolute.Location = new Point(15, 12);
            this.rbAbsolute.Name = "rbAbsolute";
            this.rbAbsolute.TabIndex = 0;
            this.rbAbsolute.Text = "Set alpha to the amount";
            //
            // rbRelative
            //
            this.rbRelative.AutoSize = true;
            this.rbRelative.Location = new Point(15, 35);
            this.rbRelative.Name = "rbRelative";
            this.rbRelative.TabIndex = 1;
            this.rbRelative.Text = "Add the amount to alpha";
            //
            // lblAmount
            //
            this.lblAmount.AutoSize = true;
            this.lblAmount.Location = new Point(12, 66);
            this.lblAmount.Name = "lblAmount";
            this.lblAmount.Text = "Amount:";
            //
            // nudAmount
            //
            this.nudAmount.DecimalPlaces = 3;
            this.nudAmount.Increment = 0.01M;
            this.nudAmount.Location = new Point(100, 64);
            this.nudAmount.Maximum = 1M;
            this.nudAmount.Minimum = -1M;
            this.nudAmount.Name = "nudAmount";
            this.nudAmount.Size = new Size(80, 20);
            this.nudAmount.TabIndex = 2;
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
            // AdjustAlpha
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(194, 135);
            this.Controls.Add(this.rbAbsolute);
            this.Controls.Add(this.rbRelative);
            this.Controls.Add(this.lblAmount);
            this.Controls.Add(this.nudAmount);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdjustAlpha";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Alpha values";
            ((System.ComponentModel.ISupportInitialize)(this.nudAmount)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
