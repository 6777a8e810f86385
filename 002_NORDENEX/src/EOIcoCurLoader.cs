using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

/// <summary>
/// Decodes the images of an ICO or CUR file that starts at the stream's position when the loader
/// is made. Entries may be 32, 24, 8, 4 or 1 bit DIBs with an AND mask, or PNG data.
/// </summary>
internal unsafe class EOIcoCurLoader
{
    public delegate void* EOIcoCurAllocator(int bytes);
    public delegate void EOIcoCurFree(void* p);

    private class Entry
    {
        public uint Size;
        public uint Offset;
    }

    private Stream m_stream;
    private long m_base;
    private EOIcoCurAllocator m_alloc;
    private EOIcoCurFree m_free;
    private Entry[] m_entries;
    private int m_count;

    public EOIcoCurLoader(Stream s, EOIcoCurAllocator alloc, EOIcoCurFree free)
    {
        m_stream = s;
        m_base = s.Position;
        m_alloc = alloc;
        m_free = free;
    }

    /// <summary>
    /// Number of images: -2 if the data is not an icon or cursor, -1 on a read error, else the
    /// count (0 for none).
    /// </summary>
    public int CountImages()
    {
        if (m_entries != null)
            return m_count;

        try
        {
            m_stream.Seek(m_base, SeekOrigin.Begin);
            BinaryReader r = new BinaryReader(m_stream);
            ushort reserved = r.ReadUInt16();
            ushort type = r.ReadUInt16();
            if (reserved != 0 || (type != 1 && type != 2))
                return -2;

            m_entries = new Entry[r.ReadUInt16()];
            for (int i = 0; i < m_entries.Length; i++)
            {
                // Width, height, colour count, reserved, then planes and bit count (or the cursor
                // hot spot): all are read from the image data itself instead.
                r.ReadBytes(8);
                m_entries[i] = new Entry();
                m_entries[i].Size = r.ReadUInt32();
                m_entries[i].Offset = r.ReadUInt32();
            }
        }
        catch (IOException)
        {
            m_entries = null;
            return -1;
        }

        m_count = m_entries.Length;
        return m_count;
    }

    private byte[] ReadEntry(int index)
    {
        if (CountImages() <= index)
            return null;

        m_stream.Seek(m_base + m_entries[index].Offset, SeekOrigin.Begin);
        byte[] data = new byte[m_entries[index].Size];
        return m_stream.Read(data, 0, data.Length) == data.Length ? data : null;
    }

    private static bool IsPNG(byte[] data)
    {
        return data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
    }

    private static uint ReadBigEndian(byte[] data, int pos)
    {
        return (uint)(data[pos] << 24 | data[pos + 1] << 16 | data[pos + 2] << 8 | data[pos + 3]);
    }

    public void GetImageDimensions(int index, ref uint width, ref uint height, ref uint bitDepth)
    {
        byte[] data = ReadEntry(index);
        if (data == null)
            return;

        if (IsPNG(data))
        {
            width = ReadBigEndian(data, 16);
            height = ReadBigEndian(data, 20);
            bitDepth = 32;
        }
        else
        {
            // The DIB height counts the colour rows and the AND mask rows.
            width = BitConverter.ToUInt32(data, 4);
            height = BitConverter.ToUInt32(data, 8) / 2;
            bitDepth = BitConverter.ToUInt16(data, 14);
        }
    }

    /// <summary>
    /// The image as a 32-bit ARGB bitmap with its rows bottom-up, as DIBs store them; null if the
    /// entry cannot be read or has an unsupported bit depth.
    /// </summary>
    public Bitmap GetImage(int index)
    {
        byte[] data = ReadEntry(index);
        if (data == null)
            return null;

        if (IsPNG(data))
        {
            Bitmap png;
            using (Bitmap decoded = new Bitmap(new MemoryStream(data)))
                png = new Bitmap(decoded);
            png.RotateFlip(RotateFlipType.Rotate180FlipX);
            return png;
        }

        int headerSize = BitConverter.ToInt32(data, 0);
        int w = BitConverter.ToInt32(data, 4);
        int h = BitConverter.ToInt32(data, 8) / 2;
        int bpp = BitConverter.ToUInt16(data, 14);
        if (bpp != 32 && bpp != 24 && bpp != 8 && bpp != 4 && bpp != 1)
            return null;

        int paletteSize = 0;
        if (bpp <= 8)
        {
            paletteSize = BitConverter.ToInt32(data, 32);
            if (paletteSize == 0)
                paletteSize = 1 << bpp;
        }

        int pixelOffset = headerSize + paletteSize * 4;
        int stride = (w * bpp + 31) / 32 * 4;
        int maskOffset = pixelOffset + stride * h;
        int maskStride = (w + 31) / 32 * 4;
        if (maskOffset + maskStride * h > data.Length)
            return null;

        uint* bits = (uint*)m_alloc(w * h * 4);
        if (bits == null)
            return null;

        bool hasAlpha = false;
        for (int y = 0; y < h; y++)
        {
            int row = pixelOffset + y * stride;
            for (int x = 0; x < w; x++)
            {
                uint c;
                if (bpp == 32)
                {
                    c = BitConverter.ToUInt32(data, row + x * 4);
                }
                else if (bpp == 24)
                {
                    c = (uint)(data[row + x * 3] | data[row + x * 3 + 1] << 8 | data[row + x * 3 + 2] << 16);
                }
                else
                {
                    int bit = x * bpp;
                    int idx = (data[row + bit / 8] >> (8 - bpp - bit % 8)) & ((1 << bpp) - 1);
                    c = idx < paletteSize ? BitConverter.ToUInt32(data, headerSize + idx * 4) & 0xFFFFFF : 0;
                }

                hasAlpha |= (c & 0xFF000000) != 0;
                bits[y * w + x] = c;
            }
        }

        // Images without an alpha channel take their transparency from the AND mask: a set bit
        // is transparent.
        if (bpp != 32 || !hasAlpha)
        {
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    bool transparent = (data[maskOffset + y * maskStride + x / 8] & (0x80 >> (x % 8))) != 0;
                    bits[y * w + x] = transparent ? 0 : bits[y * w + x] | 0xFF000000;
                }
            }
        }

        Bitmap bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb);
        BitmapData bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        for (int y = 0; y < h; y++)
        {
            uint* dest = (uint*)((byte*)bd.Scan0 + y * bd.Stride);
            for (int x = 0; x < w; x++)
                dest[x] = bits[y * w + x];
        }
        bmp.UnlockBits(bd);
        m_free(bits);
        return bmp;
    }
}
