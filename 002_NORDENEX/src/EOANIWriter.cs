using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

/// <summary>
/// Writes an animated cursor (RIFF "ACON"): the header chunks go out when the writer is made, and
/// each WriteFrame32 appends one cursor to the "fram" list. The RIFF and list sizes are patched
/// after every frame, so the stream is a complete file whenever no write is in progress.
/// </summary>
internal class EOANIWriter
{
    private Stream m_out;
    private BinaryWriter m_w;
    private long m_riffStart;
    private long m_framStart;
    private Point m_hotSpot;

    public EOANIWriter(Stream output, uint frameCount, uint defaultRate, uint[] rates, uint[] sequence, string infoName, string infoArtist, Point hotSpot)
    {
        m_out = output;
        m_w = new BinaryWriter(output);
        m_hotSpot = hotSpot;

        m_riffStart = output.Position;
        BeginList("RIFF", "ACON");

        if (infoName != null || infoArtist != null)
        {
            long info = BeginList("LIST", "INFO");
            WriteString("INAM", infoName);
            WriteString("IART", infoArtist);
            EndList(info);
        }

        // anih: header size, frames, steps, width, height, bit count, planes (all 0 when the
        // frames are icon resources), default rate, flags (1 = icon frames, 2 = has a sequence).
        WriteID("anih");
        m_w.Write(36);
        m_w.Write(36);
        m_w.Write(frameCount);
        m_w.Write(sequence != null ? (uint)sequence.Length : frameCount);
        m_w.Write(new byte[16]);
        m_w.Write(defaultRate);
        m_w.Write(sequence != null ? 3 : 1);

        WriteUInts("rate", rates);
        WriteUInts("seq ", sequence);

        m_framStart = BeginList("LIST", "fram");
        EndList(m_framStart);
        EndList(m_riffStart);
    }

    /// <summary>
    /// Appends the bitmap (32x32 from the callers) as a one-image 32-bit cursor.
    /// </summary>
    public unsafe void WriteFrame32(Bitmap frame)
    {
        int w = frame.Width;
        int h = frame.Height;
        int maskStride = (w + 31) / 32 * 4;
        int dibSize = 40 + w * h * 4 + maskStride * h;

        m_out.Seek(0, SeekOrigin.End);
        WriteID("icon");
        m_w.Write(6 + 16 + dibSize);

        // Cursor directory with one entry: width and height (0 means 256), colours, reserved,
        // hot spot, data size, data offset.
        m_w.Write((ushort)0);
        m_w.Write((ushort)2);
        m_w.Write((ushort)1);
        m_w.Write((byte)w);
        m_w.Write((byte)h);
        m_w.Write((ushort)0);
        m_w.Write((ushort)m_hotSpot.X);
        m_w.Write((ushort)m_hotSpot.Y);
        m_w.Write(dibSize);
        m_w.Write(6 + 16);

        // BITMAPINFOHEADER; the height counts the colour rows and the mask rows.
        m_w.Write(40);
        m_w.Write(w);
        m_w.Write(h * 2);
        m_w.Write((ushort)1);
        m_w.Write((ushort)32);
        m_w.Write(0);
        m_w.Write(dibSize - 40);
        m_w.Write(new byte[16]);

        byte[] mask = new byte[maskStride * h];
        BitmapData bd = frame.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        // DIB rows go bottom-up; fully transparent pixels are also set in the AND mask.
        for (int y = h - 1; y >= 0; y--)
        {
            uint* row = (uint*)((byte*)bd.Scan0 + y * bd.Stride);
            int maskRow = (h - 1 - y) * maskStride;
            for (int x = 0; x < w; x++)
            {
                m_w.Write(row[x]);
                if ((row[x] & 0xFF000000) == 0)
                    mask[maskRow + x / 8] |= (byte)(0x80 >> (x % 8));
            }
        }
        frame.UnlockBits(bd);
        m_w.Write(mask);

        EndList(m_framStart);
        EndList(m_riffStart);
    }

    private void WriteID(string id)
    {
        m_w.Write(Encoding.ASCII.GetBytes(id));
    }

    private long BeginList(string id, string type)
    {
        long start = m_out.Position;
        WriteID(id);
        m_w.Write(4);
        WriteID(type);
        return start;
    }

    /// <summary>
    /// Sets the size of the list starting at start to reach the end of the stream.
    /// </summary>
    private void EndList(long start)
    {
        long end = m_out.Seek(0, SeekOrigin.End);
        m_out.Seek(start + 4, SeekOrigin.Begin);
        m_w.Write((int)(end - start - 8));
        m_out.Seek(0, SeekOrigin.End);
    }

    private void WriteString(string id, string text)
    {
        if (text == null)
            return;

        byte[] bytes = Encoding.ASCII.GetBytes(text + "\0");
        WriteID(id);
        m_w.Write(bytes.Length);
        m_w.Write(bytes);
        if ((bytes.Length & 1) != 0)
            m_w.Write((byte)0);
    }

    private void WriteUInts(string id, uint[] values)
    {
        if (values == null)
            return;

        WriteID(id);
        m_w.Write(values.Length * 4);
        foreach (uint v in values)
            m_w.Write(v);
    }
}
