/*
 * Edits two settings by copying the public fields into the controls when the form is shown and
 * copying them back only when OK is clicked, so a caller sets Mem and LayersWithFramesOpt before
 * ShowDialog and reads them afterwards; Cancel leaves them unchanged.
 */
using System;
using System.Windows.Forms;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Program options. The values change only when the dialog is closed with OK.
    /// </summary>
    internal class OptionsForm : Form
    {
        private System.Windows.Forms.Label lblMem;
        private System.Windows.Forms.NumericUpDown nudMem;
        private System.Windows.Forms.CheckBox cbLayersWithFrames;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// Undo memory limit in MB.
        /// </summary>
        public int Mem;
        /// <summary>
        /// Show the Layers menu in Frames mode too.
        /// </summary>
        public bool LayersWithFramesOpt;

        public OptionsForm()
        {
            InitializeComponent();
        }

        private void OptionsForm_Shown(object sender, EventArgs e)
        {
            // Clamped to the control's 1 to 2047 range because the Value setter throws outside it,
            // e.g. Mem 0 shows as 1 and 5000 as 2047.
            nudMem.Value = Math.Max(nudMem.Minimum, Math.Min(nudMem.Maximum, Mem));
            cbLayersWithFrames.Checked = LayersWithFramesOpt;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Mem = (int)nudMem.Value;
            LayersWithFramesOpt = cbLayersWithFrames.Checked;
        }

        private void InitializeComponent()
        {
            this.lblMem = new System.Windows.Forms.Label();
            this.nudMem = new System.Windows.Forms.NumericUpDown();
            this.cbLayersWithFrames = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudMem)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMem
            // 
            this.lblMem.AutoSize = true;
            this.lblMem.Location = new System.Drawing.Point(12, 14);
            this.lblMem.Name = "lblMem";
            this.lblMem.Size = new System.Drawing.Size(130, 13);
            this.lblMem.TabIndex = 0;
            this.lblMem.Text = "Undo memory limit (MB):";
            // 
            // nudMem
            // 
            this.nudMem.Location = new System.Drawing.Point(160, 12);
            this.nudMem.Maximum = new decimal(new int[] { 2047, 0, 0, 0 });
            this.nudMem.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudMem.Name = "nudMem";
            this.nudMem.Size = new System.Drawing.Size(80, 20);
            this.nudMem.TabIndex = 1;
            this.nudMem.Value = new decimal(new int[] { 500, 0, 0, 0 });
            // 
            // cbLayersWithFrames
            // 
            this.cbLayersWithFrames.AutoSize = true;
            this.cbLayersWithFrames.Location = new System.Drawing.Point(12, 44);
            this.cbLayersWithFrames.Name = "cbLayersWithFrames";
            this.cbLayersWithFrames.Size = new System.Drawing.Size(220, 17);
            this.cbLayersWithFrames.TabIndex = 2;
            this.cbLayersWithFrames.Text = "Always show the Layers menu";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(84, 76);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(165, 76);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            // 
            // OptionsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(252, 111);
            this.Controls.Add(this.lblMem);
            this.Controls.Add(this.nudMem);
            this.Controls.Add(this.cbLayersWithFrames);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            this.Shown += new System.EventHandler(this.OptionsForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.nudMem)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
