/*
 * Dialog that edits one float factor between 0.01 and 100 and passes every change at once to the
 * supplied delegate, before OK or Cancel closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NORDENEX.Delegates;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Asks for the tiling factor; each change goes straight to the modifier for the preview.
    /// </summary>
    internal class Tile : Form
    {
        private Label lblFactor;
        private NumericUpDown nudFactor;
        private Button btnOK;
        private Button btnCancel;
        private ParameterAdjustment m_factorChanged;

        public Tile(ParameterAdjustment factorChanged, float factor)
        {
            InitializeComponent();

            // The value is set before the handler is attached, so the starting value does not call
            // back. A factor outside 0.01 to 100 makes NumericUpDown throw.
            nudFactor.Value = (decimal)factor;
            m_factorChanged = factorChanged;
            nudFactor.ValueChanged += new EventHandler(nudFactor_ValueChanged);
        }

        private void nudFactor_ValueChanged(object sender, EventArgs e)
        {
            m_factorChanged((float)nudFactor.Value);
        }

        private void InitializeComponent()
        {
            this.lblFactor = new Label();
            this.nudFactor = new NumericUpDown();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudFactor)).BeginInit();
            this.SuspendLayout();
            //
            // lblFactor
            //
            this.lblFactor.AutoSize = true;
            this.lblFactor.Location = new Point(12, 14);
            this.lblFactor.Name = "lblFactor";
            this.lblFactor.Text = "Repeat count:";
            //
            // nudFactor
            //
            this.nudFactor.DecimalPlaces = 2;
            this.nudFactor.Increment = 0.5M;
            this.nudFactor.Location = new Point(100, 12);
            this.nudFactor.Maximum = 100M;
            this.nudFactor.Minimum = 0.01M;
            this.nudFactor.Name = "nudFactor";
            this.nudFactor.Size = new Size(80, 20);
            this.nudFactor.TabIndex = 0;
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
            // Tile
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(194, 83);
            this.Controls.Add(this.lblFactor);
            this.Controls.Add(this.nudFactor);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Tile";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Tile";
            ((System.ComponentModel.ISupportInitialize)(this.nudFactor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
