using System;
using System.Drawing;

namespace NORDENEX.Undos
{
    /// <summary>
    /// Holds one rectangle of 32-bit pixels from one image, packed row by row with no padding.
    /// Execute writes them back at the same place, so the pixels go back exactly as they were.
    /// </summary>
    public unsafe class ReplaceRectangle : NORDENEX.Base.UndoItem
    {
        public Rectangle m_r;
        public UInt32 *m_pxls;
        public int m_index;

        /// <summary>
        /// Creates an undo entry for a given area. img is an 'original' image
        /// not to be modified - the rectangle described by r is copied into a new
        /// buffer and stored. If the rectangle is out-of-bounds bounds for img
        /// for any reason, the rectangle is suitably clipped off.
        /// </summary>
        /// <param name="undoText">Text describing this operation.</param>
        /// <param name="imageIndex">Image index that this is for.</param>
        /// <param name="img">Original image data, passed directly to this object.</param>
        /// <param name="w">Width of img</param>
        /// <param name="h">Height of img</param>
        /// <param name="r">Rectangle describing the area within img's bounds that is to be stored in this undo buffer.</param>
        public ReplaceRectangle(String undoText, int imageIndex, UInt32 *img, int w, int h, Rectangle r):
            base(undoText)
        {
            m_index = imageIndex;
            // Only negative sizes are rejected. A rectangle that runs past the image is clipped
            // below, and an empty one is kept with no buffer.
            if (r.Width < 0 || r.Height < 0)
                throw new ArgumentException("Invalid rectangle passed to Undos.ReplaceRectangle constructor.");


            // Ensure bounds. Width and height are OK because its checked by everything above (strong dependancy..)
            if (r.X < 0)
                r.X = 0;
            // The origin is moved but the width is not reduced, so a negative X or Y shifts the
            // rectangle instead of trimming it. Callers are expected to pass an origin inside the
            // image.
            if (r.Y < 0)
                r.Y = 0;
            // Trims the right edge to the image. For example, X=90, Width=20 and w=100 gives
            // Width=10.
            if (r.Right > w)
                r.Width -= r.Right - w;
            if (r.Bottom > h)
                r.Height -= r.Bottom - h;

            m_r = r;
            // A zero-area rectangle allocates nothing, so m_pxls stays null. Execute,
            // FreeUnmanaged and MemoryUsage all check for this case.
            if (r.Width != 0 && r.Height != 0)
            {
                // Bytes needed: 4 per pixel, so a 10x5 rectangle needs 200 bytes.
                int len = r.Width * r.Height * sizeof(UInt32);
                m_pxls = (UInt32 *)NORDENEXMemory.Alloc(len);

                if (m_pxls == null)
                    throw new OutOfMemoryException("Could not allocate " + Convert.ToString(len) + " bytes of memory.");

                // Fill memory

                UInt32* src = &img[r.Y * w + r.X];
                UInt32* dst = m_pxls;
                int byteWidth = r.Width * sizeof(UInt32);

                // The source moves forward by the image width w, while the destination moves by
                // r.Width, because the stored buffer is packed tightly.
                for (int y = 0; y < r.Height; y++)
                {
                    NORDENEXMemory.Copy(src, dst, byteWidth);
                    src += w;
                    dst += r.Width;
                }
            }
        }


        /// <summary>
        /// Executes this undo step.
        /// </summary>
        /// <param name="doc">Current document.</param>
        public override void Execute(Document doc)
        {
            // UpdateRectangle receives Right and Bottom, which are exclusive edges, rather than a
            // width and height.
            if (m_r.Width != 0 && m_r.Height != 0)
                doc.Images.UpdateRectangle(m_index, m_pxls, m_r.X, m_r.Y, m_r.Right, m_r.Bottom);
        }



        /// <summary>
        /// Frees the unmanaged memory associated with this undo object.
        /// </summary>
        public override void FreeUnmanaged()
        {
            if (m_pxls != null)
            {
                // The pointer is set to null after freeing, so a second call does nothing.
                NORDENEXMemory.Free(m_pxls);
                m_pxls = null;
            }
        }



        /// <summary>
        /// Returns the required amount of memory for this undo entry.
        /// </summary>
        public override uint MemoryUsage
        {
            get { 
                // This matches the allocation size, and is 0 when nothing was stored.
                return (uint)(m_r.Width * m_r.Height * sizeof(uint));
            }
        }
    }
}
