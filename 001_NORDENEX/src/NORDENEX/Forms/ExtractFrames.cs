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
    public partial class ExtractFrames : Form
    {
        Document m_doc;
        VideoFrameReader m_reader;

        public ExtractFrames(Document document, VideoFrameReader reader)
        {
            InitializeComponent();
            m_doc = document;
            m_reader = reader;

            int last = Math.Max(0, reader.FrameCount - 1);
            nudFrom.Maximum = last;
            nudTo.Maximum = last;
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
            if (pbFrame.Image != null)
                pbFrame.Image.Dispose();
            pbFrame.Image = m_reader.FrameCount > 0 ? ReadFrame(frame) : null;
        }

        private void nudFrame_ValueChanged(object sender, EventArgs e)
        {
            ShowFrame((int)((NumericUpDown)sender).Value);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (m_reader.FrameCount == 0)
                return;

            for (int i = (int)nudFrom.Value; i <= (int)nudTo.Value; i += (int)nudStep.Value)
            {
                Bitmap bmp = ReadFrame(i);
                if (bmp != null)
                {
                    m_doc.Images.AddBitmap(bmp, string.Empty);
                    bmp.Dispose();
                }
            }
        }
    }
}
