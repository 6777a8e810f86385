/*
 * Holds a hue wheel on which the user drags a lower and an upper angle. The caller's callbacks are
 * subscribed directly to the wheel's change events, so the form keeps no state of its own.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NORDENEX.Controls;
using NORDENEX.Delegates;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Picks the hue range (degrees) that turns gray on the hue wheel; the wheel reports each
    /// change straight to the modifier for the preview.
    /// </summary>
    internal class HueToGS : Form
    {
        private NORDENEXHueWheelControl hueWheel;
        private Label lblHint;
        private Button btnOK;
        private Button btnCancel;

        public HueToGS(ParameterAdjustment lowerAngleChanged, ParameterAdjustment upperAngleChanged, float lower, float upper)
        {
            InitializeComponent();

            // The starting angles are assigned before subscribing, so any change events those
            // assignments raise don't reach the callbacks.
            hueWheel.LowerAngle = lower;
            hueWheel.UpperAngle = upper;
            hueWheel.LowerAngleChanged += lowerAngleChanged;
            hueWheel.UpperAngleChanged += upperAngleChanged;
        }

        private void InitializeComponent()
        {
            this.hueWheel = new NORDENEXHueWheelControl();
            this.lblHint = new Label();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            //
            // hueWheel
            //
            this.hueWheel.Location = new Point(12, 12);
            this.hueWheel.Name = "hueWheel";
            this.hueWheel.Size = new Size(200, 200);
            this.hueWheel.TabIndex = 0;
            //
            // lblHint
            //
            this.lblHint.Location = new Point(12, 218);
            this.lblHint.Name = "lblHint";
            this.lblHint.Size = new Size(200, 28);
            this.lblHint.Text = "Left button: lower angle\r\nRight button: upper angle";
            //
            // btnOK
            //
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(56, 252);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(137, 252);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            //
            // HueToGS
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(224, 287);
            this.Controls.Add(this.hueWheel);
            this.Controls.Add(this.lblHint);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HueToGS";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Hue range to grayscale";
            this.ResumeLayout(false);
        }
    }
}
