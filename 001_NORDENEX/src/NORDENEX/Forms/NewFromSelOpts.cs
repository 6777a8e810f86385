using System.Windows.Forms;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Asks whether the image made from the selection keeps the source size or shrinks to the
    /// selection's bounding rectangle.
    /// </summary>
    internal partial class NewFromSelOpts : Form
    {
        public enum eMode
        {
            SameSize,
            MinSize
        }

        public NewFromSelOpts()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the choice modally and returns it (closing the window keeps the checked choice).
        /// </summary>
        public eMode DoPrompt()
        {
            ShowDialog();
            return rbSameSize.Checked ? eMode.SameSize : eMode.MinSize;
        }
    }
}
