/*
 * One modal form serves both text and whole-number prompts: DoStringPrompt or DoNumberPrompt loads
 * the default into its control and passes that control to DoPrompt, which shows only it and blocks
 * until OK or Cancel; afterwards the caller reads InputString or Number.
 */
using System.Windows.Forms;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Asks for one text or number value.
    /// </summary>
    internal partial class InputDialog : Form
    {
        public InputDialog()
        {
            InitializeComponent();
        }

        public DialogResult DoStringPrompt(string title, string prompt, string defaultValue)
        {
            tbInput.Text = defaultValue;
            return DoPrompt(title, prompt, tbInput);
        }

        public DialogResult DoNumberPrompt(string title, string prompt, int defaultValue)
        {
            // defaultValue must lie between 0 and int.MaxValue, the control's range, or the Value
            // setter throws.
            nudInput.Value = defaultValue;
            return DoPrompt(title, prompt, nudInput);
        }

        /// <summary>
        /// Shows only the given input control and opens modally.
        /// </summary>
        DialogResult DoPrompt(string title, string prompt, Control input)
        {
            Text = title;
            lblPrompt.Text = prompt;
            tbInput.Visible = input == tbInput;
            nudInput.Visible = input == nudInput;
            ActiveControl = input;
            return ShowDialog();
        }

        public string InputString
        {
            get { return tbInput.Text; }
        }

        public double Number
        {
            get { return (double)nudInput.Value; }
        }
    }
}
