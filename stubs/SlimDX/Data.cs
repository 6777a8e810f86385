// Stand-in for SlimDX / Direct3D 9 (locked memory as a stream; the base exception).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace SlimDX
{
    public class SlimDXException : Exception
    {
        public SlimDXException(string message) : base(message) { }
    }

    /// <summary>A stream over pinned memory, valid until the owner is unlocked.</summary>
    public class DataStream : Stream
    {
        private readonly IntPtr m_ptr;
        private readonly long m_size;
        private long m_pos;

        internal DataStream(IntPtr pointer, long size)
        {
            m_ptr = pointer;
            m_size = size;
        }

        public IntPtr DataPointer { get { return m_ptr; } }
        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return true; } }
        /// <summary>
        /// Writing is allowed on every stream here, even one from a read-only lock, whereas SlimDX
        /// gives a lock with LockFlags.ReadOnly a stream that refuses writes.
        /// </summary>
        public override bool CanWrite { get { return true; } }
        public override long Length { get { return m_size; } }
        public override long Position { get { return m_pos; } set { m_pos = value; } }
        public override void Flush() { }
        public override void SetLength(long value) { throw new NotSupportedException(); }

        public override long Seek(long offset, SeekOrigin origin)
        {
            m_pos = (origin == SeekOrigin.Begin ? 0 : origin == SeekOrigin.Current ? m_pos : m_size) + offset;
            return m_pos;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int n = (int)Math.Max(0, Math.Min(count, m_size - m_pos));
            Marshal.Copy(new IntPtr(m_ptr.ToInt64() + m_pos), buffer, offset, n);
            m_pos += n;
            return n;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (m_pos + count > m_size)
                throw new EndOfStreamException();
            Marshal.Copy(buffer, offset, new IntPtr(m_ptr.ToInt64() + m_pos), count);
            m_pos += count;
        }
    }

    public struct DataRectangle
    {
        public int Pitch;
        public DataStream Data;

        public DataRectangle(int pitch, DataStream data)
        {
            Pitch = pitch;
            Data = data;
        }
    }
}
