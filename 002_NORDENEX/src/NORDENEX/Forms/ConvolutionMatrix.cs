/*
 * Shows nine spinners laid out row-major in a 3x3 grid, each ranging from -100 to 100. A private
 * copy of the kernel is kept, and every edit updates it before the whole array is sent to the
 * callback.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Edits the row-major 3x3 convolution kernel; each change sends the whole kernel (a float[9])
    /// to the modifier for the preview.
    /// </summary>
    internal class ConvolutionMatrix : Form
    {
        private NumericUpDown[] nudCells;
        private Button btnOK;
        private Button btnCancel;
        private float[] m_matrix;
        private NORDENEXNotifyEvent m_matrixChanged;

        public ConvolutionMatrix(float[] matrix, NORDENEXNotifyEvent matrixChanged)
        {
            InitializeComponent();

            // The cells show rounded weights; only an edited cell replaces its exact weight.
            m_matrix = (float[])matrix.Clone();
            m_matrixChanged = matrixChanged;
            for (int i = 0; i < nudCells.Length; ++i)
            {
                nudCells[i].Value = (decimal)m_matrix[i];
                nudCells[i].ValueChanged += new EventHandler(nudCell_ValueChanged);
            }
        }

        private void nudCell_ValueChanged(object sender, EventArgs e)
        {
            int i = Array.IndexOf(nudCells, sender);
            m_matrix[i] = (float)nudCells[i].Value;
            // The callback always receives the same array instance, which later edits keep
            // changing.
            m_matrixChanged(m_matrix);
        }

        /// <summary>
        /// Cell i sits at column i % 3 and row i / 3; for example, cell 5 is at column 2, row 1, at
        /// Point(164, 38).
        /// </summary>
        private void InitializeComponent()
        {
            this.nudCells = new NumericUpDown[9];
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            //
            // nudCells
            //
            for (int i = 0; i < this.nudCells.Length; ++i)
            {
                NumericUpDown nud = new NumericUpDown();
                ((System.ComponentModel.ISupportInitialize)(nud)).BeginInit();
                nud.DecimalPlaces = 4;
                nud.Increment = 0.05M;
                nud.Location = new Point(12 + (i % 3) * 76, 12 + (i / 3) * 26);
                nud.Maximum = 100M;
                nud.Minimum = -100M;
                nud.Name = "nudCell" + i;
                nud.Size = new Size(70, 20);
                nud.TabIndex = i;
                ((System.ComponentModel.ISupportInitialize)(nud)).EndInit();
                this.nudCells[i] = nud;
                this.Controls.Add(nud);
            }
            //
            // btnOK
            //
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(84, 100);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 9;
            this.btnOK.Text = "OK";
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(165, 100);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "Cancel";
            //
            // ConvolutionMatrix
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(252, 135);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConvolutionMatrix";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Convolution matrix";
            this.ResumeLayout(false);
        }
    }
}
