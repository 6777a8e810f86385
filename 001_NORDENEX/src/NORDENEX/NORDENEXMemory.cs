using System;
using System.Runtime.InteropServices;

namespace NORDENEX
{
    /// <summary>
    /// Unmanaged memory helpers for pixel and mask buffers.
    /// </summary>
    public static unsafe class NORDENEXMemory
    {
        /// <summary>
        /// Allocates unmanaged memory; returns null when it cannot be allocated.
        /// </summary>
        public static void* Alloc(int bytes)
        {
            try
            {
                return Marshal.AllocHGlobal(bytes).ToPointer();
            }
            catch (OutOfMemoryException)
            {
                return null;
            }
        }

        /// <summary>
        /// Frees memory from Alloc.
        /// </summary>
        public static void Free(void* p)
        {
            Marshal.FreeHGlobal(new IntPtr(p));
        }

        /// <summary>
        /// Copies bytes from src to dest; the two blocks must not overlap.
        /// </summary>
        public static void Copy(void* src, void* dest, int bytes)
        {
            Buffer.MemoryCopy(src, dest, bytes, bytes);
        }

        /// <summary>
        /// Fills a block with zero bytes.
        /// </summary>
        public static void Zero(byte* p, int bytes)
        {
            ulong* q = (ulong*)p;
            for (int n = bytes >> 3; n > 0; n--)
                *q++ = 0;

            for (byte* b = (byte*)q; b < p + bytes; b++)
                *b = 0;
        }
    }
}
