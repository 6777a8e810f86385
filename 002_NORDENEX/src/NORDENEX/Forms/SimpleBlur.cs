/*
 * Shows a single spinner for the number of blur passes, limited to 1..50, and forwards each new
 * count through its callback. The handler is attached after the starting value is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Asks how many times the blur runs; each change goes straight to the modifier for the
    /// preview.
    /// </summary>
    internal class SimpleBlur : Form
    {
        private Label lblPasses;
        private NumericUpDown nudPasses;
        private Button btnOK;
        private Button btnCancel;
        private NORDENEXIntegerChange m_passCountChanged;

        /// <summary>
        /// passCount must lie within 1..50, or setting Value throws.
        /// </summary>
        public SimpleBlur(NORDENEXIntegerChange passCountChanged, int passCount)
        {
            InitializeComponent();

            nudPasses.Value = passCount;
            m_passCountChanged = passCountChanged;
            nudPasses.ValueChanged += new EventHandler(nudPasses_ValueChanged);
        }

        private void nudPasses_ValueChanged(object sender, EventArgs e)
        {
            // The spinner has no decimal places, so the cast to int drops nothing.
            m_passCountChanged((int)nudPasses.Value);
        }

        private void InitializeComponent()
        {
            this.lblPasses = new Label();
            this.nudPasses = new NumericUpDown();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudPasses)).BeginInit();
            this.SuspendLayout();
            //
            // lblPasses
            //
            this.lblPasses.AutoSize = true;
            this.lblPasses.Location = new Point(12, 14);
            this.lblPasses.Name = "lblPasses";
            this.lblPasses.Text = "Passes:";
            //
            // nudPasses
            //
            this.nudPasses.Location = new Point(100, 12);
            this.nudPasses.Maximum = 50M;
            this.nudPasses.Minimum = 1M;
            this.nudPasses.Name = "nudPasses";
            this.nudPasses.Size = new Size(80, 20);
            this.nudPasses.TabIndex = 0;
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
            // SimpleBlur
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(194, 83);
            this.Controls.Add(this.lblPasses);
            this.Controls.Add(this.nudPasses);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SimpleBlur";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Simple blur";
            ((System.ComponentModel.ISupportInitialize)(this.nudPasses)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
