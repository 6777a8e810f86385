using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Reads the chunk tree of a RIFF stream. Only headers are read; callers seek to DataOffset() to
/// read a chunk's data.
/// </summary>
internal class ObnozoRIFFFormat
{
    public class Chunk
    {
        public int ID;
        /// <summary>Byte size of the data, not counting the 8-byte header or the pad byte.</summary>
        public int Size;
        /// <summary>Form or list type of a RIFF/LIST chunk, e.g. "ACON"; 0 for other chunks.</summary>
        public int HeaderID;
        public List<Chunk> Children = new List<Chunk>();
        private long m_dataOffset;

        public Chunk(int id, int size, long dataOffset)
        {
            ID = id;
            Size = size;
            m_dataOffset = dataOffset;
        }

        public long DataOffset()
        {
            return m_dataOffset;
        }

        public string GetStringHeaderID()
        {
            return Encoding.ASCII.GetString(System.BitConverter.GetBytes(HeaderID));
        }
    }

    private const int RIFFID_RIFF = 'R' | ('I' << 8) | ('F' << 16) | ('F' << 24);
    private const int RIFFID_LIST = 'L' | ('I' << 8) | ('S' << 16) | ('T' << 24);

    public Chunk MasterChunk;

    /// <summary>
    /// Reads the chunk tree from the stream's current position. Returns 0 on success, -1 if the
    /// stream does not start with a RIFF header.
    /// </summary>
    public int InitFromStream(Stream s)
    {
        BinaryReader r = new BinaryReader(s);
        long start = s.Position;
        if (s.Length - start < 12 || r.ReadInt32() != RIFFID_RIFF)
            return -1;

        MasterChunk = new Chunk(RIFFID_RIFF, r.ReadInt32(), start + 8);
        MasterChunk.HeaderID = r.ReadInt32();
        ReadChildren(r, MasterChunk, start + 12);
        return 0;
    }

    private static void ReadChildren(BinaryReader r, Chunk parent, long pos)
    {
        // A size that runs past the end of the stream is cut at the end.
        long end = System.Math.Min(parent.DataOffset() + (uint)parent.Size, r.BaseStream.Length);
        while (pos + 8 <= end)
        {
            r.BaseStream.Seek(pos, SeekOrigin.Begin);
            Chunk c = new Chunk(r.ReadInt32(), r.ReadInt32(), pos + 8);
            parent.Children.Add(c);
            if (c.ID == RIFFID_LIST && c.Size >= 4)
            {
                c.HeaderID = r.ReadInt32();
                ReadChildren(r, c, pos + 12);
            }
            // Chunks are padded to an even size.
            pos += 8 + (uint)c.Size + (c.Size & 1);
        }
    }

    /// <summary>
    /// First chunk with the given id, depth first in file order, or null.
    /// </summary>
    public Chunk FindFirstChunk(int id)
    {
        List<Chunk> all = FindAllChunks(id);
        return all.Count > 0 ? all[0] : null;
    }

    /// <summary>
    /// All chunks with the given id, depth first in file order.
    /// </summary>
    public List<Chunk> FindAllChunks(int id)
    {
        List<Chunk> found = new List<Chunk>();
        if (MasterChunk != null)
            Collect(MasterChunk, id, found);
        return found;
    }

    private static void Collect(Chunk parent, int id, List<Chunk> found)
    {
        foreach (Chunk c in parent.Children)
        {
            if (c.ID == id)
                found.Add(c);
            Collect(c, id, found);
        }
    }
}
