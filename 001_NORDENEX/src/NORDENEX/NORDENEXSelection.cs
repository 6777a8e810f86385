using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace NORDENEX
{
    /// <summary>
    /// Per-pixel selection of the canvas: one byte per pixel, 0 = not selected, 255 = fully
    /// selected. An empty selection (nothing chosen) stands for the whole canvas, so its mask reads
    /// 255 everywhere and every per-pixel user treats all pixels as selected.
    /// </summary>
    public unsafe class NORDENEXSelection
    {
        public enum AddType
        {
            INCLUDE,
            EXCLUDE
        }

        int m_width, m_height;
        // Allocated on first use of Bytes; null means empty.
        byte* m_bytes;

        /// <summary>
        /// Shape being drawn by a selection tool, shown as an outline until AddPendingRegion puts
        /// it into the mask; null when nothing is pending.
        /// </summary>
        public EOPolyRgn2D PendingRegion;

        /// <summary>
        /// Creates an empty selection of the given canvas size.
        /// </summary>
        public NORDENEXSelection(int canvasWidth, int canvasHeight)
        {
            m_width = canvasWidth;
            m_height = canvasHeight;
        }

        /// <summary>
        /// Creates a copy with its own mask, and with the pending region when copyPendingRegion is
        /// set.
        /// </summary>
        public NORDENEXSelection(NORDENEXSelection copyMe, bool copyPendingRegion)
        {
            m_width = copyMe.m_width;
            m_height = copyMe.m_height;
            if (copyMe.m_bytes != null)
            {
                m_bytes = AllocMask(m_width * m_height);
                NORDENEXMemory.Copy(copyMe.m_bytes, m_bytes, m_width * m_height);
            }

            if (copyPendingRegion && copyMe.PendingRegion != null)
                PendingRegion = new EOPolyRgn2D(copyMe.PendingRegion);
        }

        ~NORDENEXSelection()
        {
            FreeMask();
        }

        public int CanvasWidth
        {
            get { return m_width; }
        }

        public int CanvasHeight
        {
            get { return m_height; }
        }

        /// <summary>
        /// The CanvasWidth x CanvasHeight mask, rows from the top. Valid until Clear or
        /// ResizeCanvas.
        /// </summary>
        public byte* Bytes
        {
            get
            {
                if (m_bytes == null)
                    Fill(255);

                return m_bytes;
            }
        }

        /// <summary>
        /// True when every pixel is fully selected, i.e. nothing narrows the canvas down.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (m_bytes == null)
                    return true;

                int count = m_width * m_height;
                ulong* q = (ulong*)m_bytes;
                for (int n = count >> 3; n > 0; n--, q++)
                {
                    if (*q != ulong.MaxValue)
                        return false;
                }

                for (byte* b = (byte*)q; b < m_bytes + count; b++)
                {
                    if (*b != 255)
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Makes the selection empty and drops the pending region; the mask memory is released.
        /// </summary>
        public void Clear()
        {
            FreeMask();
            PendingRegion = null;
        }

        public void SelectAll()
        {
            Fill(255);
        }

        public void Invert()
        {
            byte* mask = Bytes;
            for (int i = m_width * m_height - 1; i >= 0; i--)
                mask[i] = (byte)(255 - mask[i]);
        }

        /// <summary>
        /// Smallest rectangle holding every pixel with a non-zero weight; the whole canvas for an
        /// empty selection, Rectangle.Empty when no pixel is selected.
        /// </summary>
        public Rectangle ComputeBoundingRectangle()
        {
            if (m_bytes == null)
                return new Rectangle(0, 0, m_width, m_height);

            int minX = m_width, minY = m_height, maxX = -1, maxY = -1;
            byte* p = m_bytes;
            for (int y = 0; y < m_height; y++)
            {
                for (int x = 0; x < m_width; x++, p++)
                {
                    if (*p == 0)
                        continue;

                    if (x < minX) minX = x;
                    if (x > maxX) maxX = x;
                    if (y < minY) minY = y;
                    maxY = y;
                }
            }

            if (maxX < 0)
                return Rectangle.Empty;

            return Rectangle.FromLTRB(minX, minY, maxX + 1, maxY + 1);
        }

        /// <summary>
        /// Changes the canvas size without scaling: the mask stays at the top-left, is cropped at
        /// the right and bottom, and new space is not selected. An empty selection stays empty.
        /// </summary>
        public void ResizeCanvas(int width, int height)
        {
            if (width == m_width && height == m_height)
                return;

            if (IsEmpty)
            {
                FreeMask();
            }
            else
            {
                byte* newMask = AllocMask(width * height);
                NORDENEXMemory.Zero(newMask, width * height);
                int copyW = Math.Min(width, m_width);
                int copyH = Math.Min(height, m_height);
                for (int y = 0; y < copyH; y++)
                    NORDENEXMemory.Copy(m_bytes + y * m_width, newMask + y * width, copyW);

                FreeMask();
                m_bytes = newMask;
            }

            m_width = width;
            m_height = height;
        }

        /// <summary>
        /// Grey picture of the mask (white = selected) stretched to size.
        /// </summary>
        public Bitmap MakeBitmapThumbnail(Size size)
        {
            Bitmap bmp = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, size.Width, size.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < size.Height; y++)
            {
                uint* row = (uint*)((byte*)data.Scan0.ToPointer() + y * data.Stride);
                int sy = (int)((2L * y + 1) * m_height / (2L * size.Height));
                for (int x = 0; x < size.Width; x++)
                {
                    int sx = (int)((2L * x + 1) * m_width / (2L * size.Width));
                    uint v = m_bytes == null ? 255u : m_bytes[sy * m_width + sx];
                    row[x] = 0xFF000000 | (v * 0x010101);
                }
            }

            bmp.UnlockBits(data);
            return bmp;
        }

        /// <summary>
        /// Puts PendingRegion into the mask: INCLUDE selects the pixels whose centres lie inside it,
        /// EXCLUDE deselects them. Including into an empty selection starts from nothing selected.
        /// The pending region is then dropped.
        /// </summary>
        public void AddPendingRegion(AddType type)
        {
            bool include = type == AddType.INCLUDE;
            if (include && IsEmpty)
                Fill(0);

            byte* mask = Bytes;
            byte value = include ? (byte)255 : (byte)0;
            for (int y = 0; y < m_height; y++)
            {
                // Crossings come in entry/exit pairs along the row through the pixel centres.
                var crossings = PendingRegion.GetIntersectionsSorted(y + 0.5f);
                for (int c = 0; c + 1 < crossings.Count; c += 2)
                {
                    int x0 = Math.Max((int)Math.Ceiling(crossings[c].pos.X - 0.5f), 0);
                    int x1 = Math.Min((int)Math.Ceiling(crossings[c + 1].pos.X - 0.5f), m_width);
                    for (int x = x0; x < x1; x++)
                        mask[y * m_width + x] = value;
                }
            }

            PendingRegion = null;
        }

        void Fill(byte value)
        {
            int count = m_width * m_height;
            if (m_bytes == null)
                m_bytes = AllocMask(count);

            for (int i = 0; i < count; i++)
                m_bytes[i] = value;
        }

        static byte* AllocMask(int bytes)
        {
            byte* p = (byte*)NORDENEXMemory.Alloc(bytes);
            if (p == null)
                throw new OutOfMemoryException("Could not allocate " + Convert.ToString(bytes) + " bytes for a selection mask.");

            return p;
        }

        void FreeMask()
        {
            if (m_bytes != null)
            {
                NORDENEXMemory.Free(m_bytes);
                m_bytes = null;
            }
        }
    }
}
