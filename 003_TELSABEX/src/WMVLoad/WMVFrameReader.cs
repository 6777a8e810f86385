/*
 * Presents an open WMMediaReader as a VideoFrameReader at a fixed 30 frames per second, turning
 * frame numbers into millisecond times for the reader.
 */
using NORDENEX;
using TELSABEX.WindowsMedia;

namespace WMVLoad
{
    /// <summary>
    /// Supplies frames of a Windows Media video at 30 frames per second
    /// </summary>
    class WMVFrameReader : VideoFrameReader
    {
        private WMMediaReader m_reader;

        public WMVFrameReader(WMMediaReader reader)
        {
            m_reader = reader;
        }

        public int BitsPerPixel
        {
            get { return 32; }
        }

        public void Close()
        {
            // This only drops the reference and leaves the reader open; the code that created the
            // reader disposes it.
            m_reader = null;
        }

        public int FrameCount
        {
            // A 10,000 ms video gives 300 frames; a failed duration of -1 gives -30 / 1000, which
            // integer division makes 0.
            get { return (int)(m_reader.GetDurationMS() * 30 / 1000); }
        }

        public unsafe bool GetFrame(int frameNum, byte* output)
        {
            // The 1000L keeps the product in long; frame 45 maps to 45 * 1000 / 30 = 1500 ms.
            return m_reader.GetFrame(frameNum * 1000L / 30, (uint*)output);
        }

        public int Height
        {
            get { return m_reader.Height; }
        }

        public int Width
        {
            get { return m_reader.Width; }
        }
    }
}
