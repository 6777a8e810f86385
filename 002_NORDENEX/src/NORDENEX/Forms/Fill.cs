/*
 * Lets the user pick a fill color and writes its red, green and blue, scaled to 0..1, into three
 * shader floats, then requests a preview update. The last color is kept in a static field, so the
 * next dialog opens with it. Alpha is never sent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NORDENEX.Delegates;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Picks the fill color and writes it to the shader's g_red, g_green and g_blue, then asks for
    /// a preview update.
    /// </summary>
    internal class Fill : Form
    {
        /// <summary>
        /// The shader keeps the last color between runs, so the dialog opens with it too.
        /// </summary>
        private static Color s_color = Color.Black;

        private Label lblColor;
        private Button btnColor;
        private Button btnOK;
        private Button btnCancel;
        private ColorDialog colorDialog;
        private NORDENEXEffectController m_effectController;
        private Basic m_update;

        public Fill(NORDENEXEffectController effectController, Basic updateFunc)
        {
            InitializeComponent();

            m_effectController = effectController;
            m_update = updateFunc;
            // Pushing the remembered color here means the shader values are set and the preview
            // updated before the user clicks anything.
            SetColor(s_color);
        }

        private void SetColor(Color clr)
        {
            // The static is updated on every pick, so a color chosen before Cancel still becomes
            // the next starting color.
            s_color = clr;
            btnColor.BackColor = clr;
            // Each byte channel is scaled to 0..1; for example, 128 gives about 0.502.
            m_effectController.SetFloat("g_red", clr.R / 255.0f);
            m_effectController.SetFloat("g_green", clr.G / 255.0f);
            m_effectController.SetFloat("g_blue", clr.B / 255.0f);
            m_update();
        }

        private void btnColor_Click(object sender, EventArgs e)
        {
            colorDialog.Color = btnColor.BackColor;
            if (colorDialog.ShowDialog(this) == DialogResult.OK)
            {
                SetColor(colorDialog.Color);
            }
        }

        private void InitializeComponent()
        {
            this.lblColor = new Label();
            this.btnColor = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.colorDialog = new ColorDialog();
            this.SuspendLayout();
            //
            // lblColor
            //
            this.lblColor.AutoSize = true;
            this.lblColor.Location = new Point(12, 17);
            this.lblColor.Name = "lblColor";
            this.lblColor.Text = "Fill color:";
            //
            // btnColor
            //
            this.btnColor.Location = new Point(100, 12);
            this.btnColor.Name = "btnColor";
            this.btnColor.Size = new Size(80, 23);
            this.btnColor.TabIndex = 0;
            this.btnColor.Click += new EventHandler(this.btnColor_Click);
            //
            // btnOK
            //
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(24, 48);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(105, 48);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            //
            // colorDialog
            //
            this.colorDialog.FullOpen = true;
            //
            // Fill
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(194, 83);
            this.Controls.Add(this.lblColor);
            this.Controls.Add(this.btnColor);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Fill";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Fill";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
