using System.Collections.Generic;
using System.Windows.Forms;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Tool window listing the usage hints of the active tool.
    /// </summary>
    internal class HintsForm : Form
    {
        private System.Windows.Forms.ListBox lbHints;

        Dictionary<string, string[]> m_hints = new Dictionary<string, string[]>();

        public HintsForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registers the hints shown when the tool named toolName becomes active.
        /// </summary>
        public void AddHints(string toolName, string[] hints)
        {
            m_hints[toolName] = hints;
        }

        /// <summary>
        /// Shows the hints of the tool named toolName; a tool without hints clears the list.
        /// </summary>
        public void ShowHintsFor(string toolName)
        {
            string[] hints;
            lbHints.Items.Clear();
            if (m_hints.TryGetValue(toolName, out hints))
            {
                lbHints.Items.AddRange(hints);
            }
        }

        /// <summary>
        /// Closing by the user only hides the window, so the main window can show it again.
        /// </summary>
        private void HintsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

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
    }
}
