/*
 * Previews video frames and copies a chosen range of them into the document's images. The
 * constructor sizes the three spinners from the reader's frame count. Changing First or Last frame
 * shows that frame through ShowFrame, which reads it with ReadFrame. On Extract, btnOK_Click walks
 * From to To by Step, reads each frame the same way and adds it to m_doc. It closes with OK only
 * if something was added.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace NORDENEX.Forms
{
    /// <summary>
    /// Lets the user pick a range of a video's frames (first, last, every n-th) with a preview,
    /// and adds the picked frames to the document as new images. Frames are read as 32-bit
    /// pixels in Format32bppArgb order.
    /// </summary>
    public class ExtractFrames : Form
    {
        private System.Windows.Forms.PictureBox pbFrame;
        private System.Windows.Forms.Label lblCount;
        private System.Windows.Forms.Label lblFrom;
        private System.Windows.Forms.NumericUpDown nudFrom;
        private System.Windows.Forms.Label lblTo;
        private System.Windows.Forms.NumericUpDown nudTo;
        private System.Windows.Forms.Label lblStep;
        private System.Windows.Forms.NumericUpDown nudStep;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        Document m_doc;
        VideoFrameReader m_reader;

        public ExtractFrames(Document document, VideoFrameReader reader)
        {
            InitializeComponent();
            m_doc = document;
            m_reader = reader;

            // With 100 frames the spinners run 0..99 and Step goes up to 100, a step that picks
            // only the first frame. With no frames everything stays at 0.
            int last = Math.Max(0, reader.FrameCount - 1);
            nudFrom.Maximum = last;
            nudTo.Maximum = last;
            // Setting this raises ValueChanged, so the last frame is loaded into the preview
            // before ShowFrame(0) replaces it.
            nudTo.Value = last;
            nudStep.Maximum = last + 1;
            lblCount.Text = string.Format("{0} frames, {1}x{2}", reader.FrameCount, reader.Width, reader.Height);
            ShowFrame(0);
        }

        /// <summary>
        /// Shows the dialog; OK adds the picked frames to the document.
        /// </summary>
        public DialogResult DoPrompt(Form owner)
        {
            return ShowDialog(owner);
        }

        /// <summary>
        /// Reads one frame, or returns null when the reader fails.
        /// </summary>
        unsafe Bitmap ReadFrame(int frame)
        {
            Bitmap bmp = new Bitmap(m_reader.Width, m_reader.Height, PixelFormat.Format32bppArgb);
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            // GetFrame gets only the buffer pointer and no stride; at 32 bits per pixel each row
            // is Width*4 bytes. The bits are unlocked before the result is checked, whether or not
            // the read worked.
            bool read = m_reader.GetFrame(frame, (byte*)data.Scan0.ToPointer());
            bmp.UnlockBits(data);
            if (!read)
            {
                bmp.Dispose();
                return null;
            }
            return bmp;
        }

        void ShowFrame(int frame)
        {
            // Each call reads a new bitmap, so the previous preview is disposed before it is
            // replaced.
            if (pbFrame.Image != null)
                pbFrame.Image.Dispose();
            pbFrame.Image = m_reader.FrameCount > 0 ? ReadFrame(frame) : null;
        }

        private void nudFrame_ValueChanged(object sender, EventArgs e)
        {
            ShowFrame((int)((NumericUpDown)sender).Value);
        }

        /// <summary>
        /// Adds the picked frames and answers OK. When none is added (no frames, From after To) the
        /// dialog stays open, because the caller counts OK as a loaded file.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (m_reader.FrameCount == 0)
                return;

            int count = m_doc.Images.Count;
            // From 2, To 9 and Step 3 read frames 2, 5 and 8. With From after To the loop makes no
            // pass.
            for (int i = (int)nudFrom.Value; i <= (int)nudTo.Value; i += (int)nudStep.Value)
            {
                Bitmap bmp = ReadFrame(i);
                if (bmp != null)
                {
                    m_doc.Images.AddBitmap(bmp, string.Empty);
                    bmp.Dispose();
                }
            }
            if (m_doc.Images.Count > count)
                DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.pbFrame = new System.Windows.Forms.PictureBox();
            this.lblCount = new System.Windows.Forms.Label();
            this.lblFrom = new System.Windows.Forms.Label();
            this.nudFrom = new System.Windows.Forms.NumericUpDown();
            this.lblTo = new System.Windows.Forms.Label();
            this.nudTo = new System.Windows.Forms.NumericUpDown();
            this.lblStep = new System.Windows.Forms.Label();
            this.nudStep = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pbFrame)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudStep)).BeginInit();
            this.SuspendLayout();
            // 
            // pbFrame
            // 
            this.pbFrame.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbFrame.Location = new System.Drawing.Point(12, 12);
            this.pbFrame.Name = "pbFrame";
            this.pbFrame.Size = new System.Drawing.Size(320, 240);
            this.pbFrame.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbFrame.TabIndex = 0;
            this.pbFrame.TabStop = false;
            // 
            // lblCount
            // 
            this.lblCount.AutoSize = true;
            this.lblCount.Location = new System.Drawing.Point(12, 259);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(0, 13);
            this.lblCount.TabIndex = 1;
            // 
            // lblFrom
            // 
            this.lblFrom.AutoSize = true;
            this.lblFrom.Location = new System.Drawing.Point(12, 285);
            this.lblFrom.Name = "lblFrom";
            this.lblFrom.Size = new System.Drawing.Size(56, 13);
            this.lblFrom.TabIndex = 2;
            this.lblFrom.Text = "First frame:";
            // 
            // nudFrom
            // 
            this.nudFrom.Location = new System.Drawing.Point(110, 283);
            this.nudFrom.Name = "nudFrom";
            this.nudFrom.Size = new System.Drawing.Size(80, 20);
            this.nudFrom.TabIndex = 3;
            this.nudFrom.ValueChanged += new System.EventHandler(this.nudFrame_ValueChanged);
            // 
            // lblTo
            // 
            this.lblTo.AutoSize = true;
            this.lblTo.Location = new System.Drawing.Point(12, 311);
            this.lblTo.Name = "lblTo";
            this.lblTo.Size = new System.Drawing.Size(56, 13);
            this.lblTo.TabIndex = 4;
            this.lblTo.Text = "Last frame:";
            // 
            // nudTo
            // 
            this.nudTo.Location = new System.Drawing.Point(110, 309);
            this.nudTo.Name = "nudTo";
            this.nudTo.Size = new System.Drawing.Size(80, 20);
            this.nudTo.TabIndex = 5;
            this.nudTo.ValueChanged += new System.EventHandler(this.nudFrame_ValueChanged);
            // 
            // lblStep
            // 
            this.lblStep.AutoSize = true;
            this.lblStep.Location = new System.Drawing.Point(12, 337);
            this.lblStep.Name = "lblStep";
            this.lblStep.Size = new System.Drawing.Size(90, 13);
            this.lblStep.TabIndex = 6;
            this.lblStep.Text = "Take every n-th:";
            // 
            // nudStep
            // 
            this.nudStep.Location = new System.Drawing.Point(110, 335);
            this.nudStep.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudStep.Name = "nudStep";
            this.nudStep.Size = new System.Drawing.Size(80, 20);
            this.nudStep.TabIndex = 7;
            this.nudStep.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(176, 368);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "Extract";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(257, 368);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            // 
            // ExtractFrames
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(344, 403);
            this.Controls.Add(this.pbFrame);
            this.Controls.Add(this.lblCount);
            this.Controls.Add(this.lblFrom);
            this.Controls.Add(this.nudFrom);
            this.Controls.Add(this.lblTo);
            this.Controls.Add(this.nudTo);
            this.Controls.Add(this.lblStep);
            this.Controls.Add(this.nudStep);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExtractFrames";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Extract Frames";
            ((System.ComponentModel.ISupportInitialize)(this.pbFrame)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudStep)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
