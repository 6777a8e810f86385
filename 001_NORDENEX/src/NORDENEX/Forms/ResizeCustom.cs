using System.Windows.Forms;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Asks for a new width, height and resize mode: 0 stretch, 1 crop/pad, 2 tile/crop from the
    /// upper-left corner.
    /// </summary>
    internal partial class ResizeCustom : Form
    {
        public ResizeCustom()
        {
            InitializeComponent();
        }

        public void InitOpts(int width, int height, int mode)
        {
            nudWidth.Value = width;
            nudHeight.Value = height;
            rbStretch.Checked = mode == 0;
            rbCropPad.Checked = mode == 1;
            rbTile.Checked = mode == 2;
        }

        /// <summary>
        /// {width, height, mode}
        /// </summary>
        public int[] GetOptions()
        {
            int mode = rbStretch.Checked ? 0 : (rbCropPad.Checked ? 1 : 2);
            return new int[] { (int)nudWidth.Value, (int)nudHeight.Value, mode };
        }
    }
}
