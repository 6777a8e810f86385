namespace NORDENEX.Forms
{
    partial class NewFromSelOpts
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
        private void InitializeComponent() {
            this.rbSameSize = new System.Windows.Forms.RadioButton();
            this.rbMinSize = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // rbSameSize
            // 
            this.rbSameSize.AutoSize = true;
            this.rbSameSize.Checked = true;
            this.rbSameSize.Location = new System.Drawing.Point(15, 12);
            this.rbSameSize.Name = "rbSameSize";
            this.rbSameSize.TabIndex = 0;
            this.rbSameSize.TabStop = true;
            this.rbSameSize.Text = "Same size as the source image";
            // 
            // rbMinSize
            // 
            this.rbMinSize.AutoSize = true;
            this.rbMinSize.Location = new System.Drawing.Point(15, 35);
            this.rbMinSize.Name = "rbMinSize";
            this.rbMinSize.TabIndex = 1;
            this.rbMinSize.Text = "Smallest size that holds the selection";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(175, 64);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            // 
            // NewFromSelOpts
            // 
            this.AcceptButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(262, 99);
            this.Controls.Add(this.rbSameSize);
            this.Controls.Add(this.rbMinSize);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewFromSelOpts";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New image from selection";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.RadioButton rbSameSize;
        private System.Windows.Forms.RadioButton rbMinSize;
        private System.Windows.Forms.Button btnOK;
    }
}
