/*
 * Compresses every stride-th byte of an unmanaged buffer with a Huffman code and can write those
 * bytes back out. The constructor counts symbol frequencies, merges nodes from a priority queue
 * into a tree, turns the tree into '0'/'1' code strings through GetCodes, then packs those codes
 * into a zeroed unmanaged buffer, least significant bit first. Decompress walks the same tree bit
 * by bit to rebuild the symbols. The tree and buffer live until Dispose frees the buffer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TELSABEX
{
  class HuffmanCompressRaw: IDisposable
  {
    internal class Node : IComparable<Node>
    {
      /// <summary>
      /// Holds the byte value for leaves and -1 for merged nodes; the 16-bit type lets every byte
      /// value and the -1 marker coexist.
      /// </summary>
      public Int16 Symbol;
      public Int32 Frequency;
      public Node Left;
      public Node Right;
      public Node(Node left, Node right) 
      {
        Left = left;
        Right = right;
        Symbol = -1;
        Frequency = left.Frequency + right.Frequency;
      }
      public Node(byte symbol, Int32 frequency)
      {
        Left = Right = null;
        Symbol = symbol;
        Frequency = frequency;
      }
      ~Node()
      {
        Left = Right = null;
      }
      /// <summary>
      /// Returns a positive value when this node is rarer than other, so a lower frequency ranks as
      /// greater; which node the queue removes first depends on PriorityQueue's ordering.
      /// </summary>
      public int CompareTo(Node other)
      {
        return other.Frequency - Frequency;
      }
      public override string ToString()
      {
        if (-1 == Symbol)
        {
          return string.Format("(no symbol), Frequency: {0}", Frequency);
        }
        else
        {
          return string.Format("Symbol: {0}, Frequency: {1}", (char)Symbol, Frequency);
        }
      }
    };
    unsafe byte* m_comp;
    Int32 m_compBitSize;
    Node m_root;
    Int32 m_originalSize;
    Int32 m_stride;
    public unsafe HuffmanCompressRaw(byte* data, Int32 dataSize) 
    : this(data, dataSize, 1)
    {
    }
    public unsafe HuffmanCompressRaw(byte* data, Int32 dataSize, Int32 stride)
    {
      m_originalSize = dataSize;
      m_stride = stride;
      Int32 i;
      Int32[] frequency = new Int32[256];
      Array.Clear(frequency, 0, frequency.Length);
      for (i=0;i<dataSize;i+=stride)
      {
        frequency[data[i]]++;
      }
      PriorityQueue<Node> queue = new PriorityQueue<Node>();
      for (i=0;i<256;i++)
      {
        if (frequency[i] > 0)
        {
          queue.Add(new Node((byte)i, frequency[i]));
        }
      }
      // Merges two nodes at a time until one remains; with a single distinct symbol, the lone leaf
      // becomes the root.
      while (queue.Count > 1)
      {
        Node left = queue.Remove();
        Node right = queue.Remove();
        queue.Add(new Node(left, right));
      }
      m_root = queue.Remove();
      string[] codes = GetCodes();
      m_compBitSize = 0;
      for (i=0;i<dataSize;i+=stride)
      {
        m_compBitSize += codes[data[i]].Length;
      }
      // One byte beyond the packed bits is always reserved: 16 bits give 3 bytes, and 3 bits give
      // 1.
      Int32 byteSize = (m_compBitSize >> 3) + 1;
      m_comp = (byte*)System.Runtime.InteropServices.Marshal.AllocHGlobal(byteSize);
      if (null == m_comp)
      {
        throw new OutOfMemoryException("Failed to allocate " + System.Convert.ToString(byteSize) + " bytes of memory.");
      }
      // Bits are only ever ORed in below, so the buffer must start as zeros.
      for (i=0;i<byteSize;i++)
      {
        m_comp[i] = 0;
      }
      Int32 pos = 0;
      byte bit;
      Int32 whichByte;
      Int32 whichBit;
      for (i = 0; i < dataSize; i += stride)
      {
        foreach (char cbit in codes[data[i]].ToCharArray())
        {
          if ('1' == cbit)
          {
            // Bit pos lands in byte pos/8 at bit pos%8, least significant first; pos 10 sets bit 2
            // of byte 1.
            whichByte = pos >> 3;
            whichBit = pos & 0x7;
            bit = (byte)(1 << whichBit);
            m_comp[whichByte] |= bit;
          } 
          pos++;
        }
      }
    }
    ~HuffmanCompressRaw() 
    {
      Dispose(false);
    }
    public Int32 DataSize 
    { 
      get 
      {
        return (m_compBitSize >> 3) + 1;
      } 
    }
    public unsafe void Decompress(byte* output)
    {
      Decompress(output, m_stride);
    }
    /// <summary>
    /// output needs a byte at each multiple of stride up to the symbol count; a stride other than
    /// the constructor's spaces the symbols differently.
    /// </summary>
    public unsafe void Decompress(byte* output, Int32 stride)
    {
      // A tree of one symbol stores one bit per symbol, so that symbol fills that many
      // stride-th slots.
      if (-1 != m_root.Symbol)
      {
        Int32 i;
        for (i=0;i<m_compBitSize;i++)
        {
          output[i * stride] = (byte)m_root.Symbol;
        }
      }
      else
      {
        Node n = m_root;
        Int32 pos = 0;
        Int32 bitsLeft = m_compBitSize;
        // Reads bits in the order they were packed; bitsLeft stops at the last real bit, so
        // padding in the final byte is never decoded.
        for (Int32 i = 0; i < (m_compBitSize >> 3) + 1 && 0 < bitsLeft; i++)
        {
          byte raw = m_comp[i];
          for (Int32 j = 0; 0 < bitsLeft && j < 8; j++, bitsLeft--)
          {
            byte mask = (byte)(1 << j);
            if (0 != (raw & mask))
            {
              // A 1 goes right and a 0 goes left, matching the suffixes GetStrings appends.
              n = n.Right;
            }
            else
            {
              n = n.Left;
            }
            if (-1 != n.Symbol)
            {
              output[pos] = (byte)n.Symbol;
              pos+=stride;
              n = m_root;
            }
          }
        }
        n = null;
      }
    }
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    protected virtual unsafe void Dispose(bool disposing)
    {
      // Nulling the pointer makes any later call skip the free, so the block is released only
      // once.
      if (null != m_comp)
      {
        System.Runtime.InteropServices.Marshal.FreeHGlobal((IntPtr)m_comp);
        m_comp = null;
      }
    }
    public string[] GetCodes() 
    {
      // Symbols that never occur keep a null entry.
      string[] codes = new string[256];
      Array.Clear(codes, 0, 256);
      // A lone leaf has no edges, so it gets the one-bit code "0" here; GetStrings then adds
      // nothing.
      if (-1 != m_root.Symbol) 
      {
        codes[m_root.Symbol] = "0";
      }
      GetStrings(string.Empty, m_root, codes);
      return codes;
    }
    /// <summary>
    /// Gives each leaf child its path from the root; recursing into a leaf child adds nothing,
    /// since it has no children.
    /// </summary>
    void GetStrings(string prefix, Node n, string[] codes)
    {
      if (n.Left != null && -1 != n.Left.Symbol) 
      {
        codes[(byte)n.Left.Symbol] = prefix + "0";
      }
      if (n.Right != null && -1 != n.Right.Symbol) 
      {
        codes[(byte)n.Right.Symbol] = prefix + "1";
      }
      if (n.Left != null)
      {
        GetStrings(prefix + "0", n.Left, codes);
      }
      if (n.Right != null)
      {
				GetStrings(prefix + "1", n.Right, codes);
      }
    }
    public Int32 OriginalDataSize
    {
      get 
      {
        return m_originalSize;
      }
    }
  };
};
