// Stand-in for SlimDX / Direct3D 9 (resources: surfaces, textures and vertex buffers keep their bytes in memory).
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace SlimDX.Direct3D9
{
    public struct SurfaceDescription
    {
        public int Width;
        public int Height;
        public Format Format;
        public Usage Usage;
        public Pool Pool;
    }

    /// <summary>Pixels of one surface, rows top-down, Width * bytes-per-pixel apart.</summary>
    public class Surface : IDisposable
    {
        private readonly SurfaceDescription m_desc;
        internal readonly byte[] Bits;
        private GCHandle m_pin;

        internal Surface(int width, int height, Format format, Usage usage, Pool pool)
        {
            m_desc = new SurfaceDescription { Width = width, Height = height, Format = format, Usage = usage, Pool = pool };
            Bits = new byte[width * height * BytesPerPixel];
        }

        private int BytesPerPixel { get { return m_desc.Format == Format.A8 ? 1 : 4; } }

        public SurfaceDescription Description { get { return m_desc; } }

        public static Surface CreateOffscreenPlain(Device device, int width, int height, Format format, Pool pool)
        {
            return new Surface(width, height, format, Usage.None, pool);
        }

        public DataRectangle LockRectangle(LockFlags flags)
        {
            return LockRectangle(new Rectangle(0, 0, m_desc.Width, m_desc.Height), flags);
        }

        public DataRectangle LockRectangle(Rectangle rect, LockFlags flags)
        {
            m_pin = GCHandle.Alloc(Bits, GCHandleType.Pinned);
            // Rows are packed with no padding, exactly Width times the pixel size apart, whereas a
            // Direct3D surface's pitch can be wider than a row.
            int pitch = m_desc.Width * BytesPerPixel;
            int offset = rect.Y * pitch + rect.X * BytesPerPixel;
            return new DataRectangle(pitch, new DataStream(new IntPtr(m_pin.AddrOfPinnedObject().ToInt64() + offset), Bits.Length - offset));
        }

        public void UnlockRectangle()
        {
            m_pin.Free();
        }

        /// <summary>
        /// Dispose releases nothing here, whereas SlimDX frees the underlying Direct3D object.
        /// </summary>
        public void Dispose() { }
    }

    public class BaseTexture : IDisposable
    {
        public void Dispose() { }
    }

    /// <summary>A texture with its top level only.</summary>
    public class Texture : BaseTexture
    {
        private readonly Surface m_level0;

        public Texture(Device device, int width, int height, int levelCount, Usage usage, Format format, Pool pool)
        {
            // levelCount is ignored and every level argument reaches this single surface, whereas
            // Direct3D builds a chain of mipmap levels and addresses each one.
            m_level0 = new Surface(width, height, format, usage, pool);
        }

        public SurfaceDescription GetLevelDescription(int level) { return m_level0.Description; }
        public Surface GetSurfaceLevel(int level) { return m_level0; }
        public DataRectangle LockRectangle(int level, LockFlags flags) { return m_level0.LockRectangle(flags); }
        public DataRectangle LockRectangle(int level, Rectangle rect, LockFlags flags) { return m_level0.LockRectangle(rect, flags); }
        public void UnlockRectangle(int level) { m_level0.UnlockRectangle(); }
    }

    public struct VertexBufferDescription
    {
        public VertexFormat FVF;
        public int SizeInBytes;
    }

    public class VertexBuffer : IDisposable
    {
        private readonly byte[] m_bytes;
        private readonly VertexBufferDescription m_desc;
        private GCHandle m_pin;

        public VertexBuffer(Device device, int sizeInBytes, Usage usage, VertexFormat format, Pool pool)
        {
            m_bytes = new byte[sizeInBytes];
            m_desc = new VertexBufferDescription { FVF = format, SizeInBytes = sizeInBytes };
        }

        public VertexBufferDescription Description { get { return m_desc; } }

        /// <summary>A size of 0 locks the rest of the buffer.</summary>
        public DataStream Lock(int offset, int size, LockFlags flags)
        {
            m_pin = GCHandle.Alloc(m_bytes, GCHandleType.Pinned);
            return new DataStream(new IntPtr(m_pin.AddrOfPinnedObject().ToInt64() + offset), size == 0 ? m_bytes.Length - offset : size);
        }

        public void Unlock()
        {
            m_pin.Free();
        }

        public void Dispose() { }
    }
}
