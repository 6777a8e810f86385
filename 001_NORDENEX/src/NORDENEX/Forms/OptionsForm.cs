using System;
using System.Windows.Forms;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Program options. The values change only when the dialog is closed with OK.
    /// </summary>
    internal partial class OptionsForm : Form
    {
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
            nudMem.Value = Math.Max(nudMem.Minimum, Math.Min(nudMem.Maximum, Mem));
            cbLayersWithFrames.Checked = LayersWithFramesOpt;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Mem = (int)nudMem.Value;
            LayersWithFramesOpt = cbLayersWithFrames.Checked;
        }
    }
}
