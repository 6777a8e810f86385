namespace NORDENEX.Forms
{
    partial class HintsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbHints = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // lbHints
            // 
            this.lbHints.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbHints.IntegralHeight = false;
            this.lbHints.Name = "lbHints";
            this.lbHints.TabIndex = 0;
            // 
            // HintsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(254, 120);
            this.Controls.Add(this.lbHints);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "HintsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Hints";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HintsForm_FormClosing);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListBox lbHints;
    }
}
