using System.Collections.Generic;
using System.Windows.Forms;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Tool window listing the usage hints of the active tool.
    /// </summary>
    internal partial class HintsForm : Form
    {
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
    }
}
