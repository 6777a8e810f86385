using System.Windows.Forms;

namespace NORDENEX
{
    /// <summary>
    /// Asks which image channel becomes the selection.
    /// </summary>
    internal partial class MakeSelectionForm : Form
    {
        public MakeSelectionForm()
        {
            InitializeComponent();
            cbChannel.SelectedIndex = (int)Channel.Alpha;
        }

        /// <summary>
        /// The list holds the channels in the order of the Channel enum.
        /// </summary>
        public Channel Channel
        {
            get { return (Channel)cbChannel.SelectedIndex; }
        }
    }
}
