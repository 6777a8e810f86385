/*
 * Converts the rotation angle between radians, which the caller uses, and degrees, which the
 * spinner shows. It passes each new angle and tile setting to the caller's callbacks. Handlers are
 * attached after the starting values are set, so building the form sends nothing back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NORDENEX.Delegates;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Asks for the rotation angle, shown in degrees and reported in radians, and whether the
    /// uncovered corners are tiled; each change goes straight to the modifier for the preview.
    /// </summary>
    internal class CroppedRotation : Form
    {
        private Label lblAngle;
        private NumericUpDown nudAngle;
        private CheckBox cbTile;
        private Button btnOK;
        private Button btnCancel;
        private ParameterAdjustment m_angleChanged;
        private BooleanChange m_tileChanged;

        /// <summary>
        /// The starting angle must fall within -360..360 degrees, the spinner's range, or setting
        /// Value throws.
        /// </summary>
        public CroppedRotation(float angle, bool tile, ParameterAdjustment angleChanged, BooleanChange tileChanged)
        {
            InitializeComponent();

            // Radians become degrees here; for example, π/2 becomes 90.
            nudAngle.Value = (decimal)(angle * 180.0 / Math.PI);
            cbTile.Checked = tile;
            m_angleChanged = angleChanged;
            m_tileChanged = tileChanged;
            nudAngle.ValueChanged += new EventHandler(nudAngle_ValueChanged);
            cbTile.CheckedChanged += new EventHandler(cbTile_CheckedChanged);
        }

        private void nudAngle_ValueChanged(object sender, EventArgs e)
        {
            // The spinner's degrees go back to radians; for example, 45 becomes about 0.785.
            m_angleChanged((float)((double)nudAngle.Value * Math.PI / 180.0));
        }

        private void cbTile_CheckedChanged(object sender, EventArgs e)
        {
            m_tileChanged(cbTile.Checked);
        }

        private void InitializeComponent()
        {
            this.lblAngle = new Label();
            this.nudAngle = new NumericUpDown();
            this.cbTile = new CheckBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudAngle)).BeginInit();
            this.SuspendLayout();
            //
            // lblAngle
            //
            this.lblAngle.AutoSize = true;
            this.lblAngle.Location = new Point(12, 14);
            this.lblAngle.Name = "lblAngle";
            this.lblAngle.Text = "Angle (degrees):";
            //
            // nudAngle
            //
            this.nudAngle.DecimalPlaces = 1;
            this.nudAngle.Location = new Point(100, 12);
            this.nudAngle.Maximum = 360M;
            this.nudAngle.Minimum = -360M;
            this.nudAngle.Name = "nudAngle";
            this.nudAngle.Size = new Size(80, 20);
            this.nudAngle.TabIndex = 0;
            //
            // cbTile
            //
            this.cbTile.AutoSize = true;
            this.cbTile.Location = new Point(15, 40);
            this.cbTile.Name = "cbTile";
            this.cbTile.TabIndex = 1;
            this.cbTile.Text = "Tile the corners";
            //
            // btnOK
            //
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(24, 74);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(105, 74);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            //
            // CroppedRotation
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(194, 109);
            this.Controls.Add(this.lblAngle);
            this.Controls.Add(this.nudAngle);
            this.Controls.Add(this.cbTile);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CroppedRotation";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Rotate";
            ((System.ComponentModel.ISupportInitialize)(this.nudAngle)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
