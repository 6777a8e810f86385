using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Writes GIF89a files frame by frame, with LZW-compressed 8-bit images, so several frames make an
/// animation. Palette entries hold red in the low byte, then green, then blue.
/// </summary>
internal class EOGIFFile
{
	/// <summary>
	/// Per-frame timing and transparency.
	/// </summary>
	public class GraphicControlExtension
	{
		/// <summary>
		/// Time the frame is shown, in hundredths of a second.
		/// </summary>
		public ushort Delay;

		/// <summary>
		/// Palette index drawn as transparent when HasTransparency is set.
		/// </summary>
		public byte Transparent;

		public bool HasTransparency;
	}

	const int MaxCodes = 4096;

	BinaryWriter m_out;
	int m_globalTableBits;

	/// <summary>
	/// Creates the file and writes the header. globalPalette may be null when every frame has its
	/// own palette; sortedPalette only sets the header flag saying it is sorted by importance. An
	/// animated file gets the NETSCAPE2.0 extension, with a loop count of 0 (repeat forever) when
	/// loopForever is set, else 1.
	/// </summary>
	public void OpenForWriting(string fileName, int width, int height, uint[] globalPalette, bool sortedPalette, bool animated, bool loopForever)
	{
		m_out = new BinaryWriter(new FileStream(fileName, FileMode.Create, FileAccess.Write));
		m_out.Write(new byte[] { (byte)'G', (byte)'I', (byte)'F', (byte)'8', (byte)'9', (byte)'a' });
		m_out.Write((ushort)width);
		m_out.Write((ushort)height);

		// Colour resolution 8 bits per primary.
		int flags = 0x70;
		if (globalPalette != null)
			flags |= 0x80 | (sortedPalette ? 0x08 : 0) | (TableSizeBits(globalPalette.Length) - 1);

		m_out.Write((byte)flags);
		m_out.Write((byte)0); // background colour index
		m_out.Write((byte)0); // no aspect ratio
		if (globalPalette != null)
		{
			m_globalTableBits = TableSizeBits(globalPalette.Length);
			WriteColorTable(globalPalette);
		}

		if (animated)
		{
			m_out.Write(new byte[] { 0x21, 0xFF, 11 });
			m_out.Write(System.Text.Encoding.ASCII.GetBytes("NETSCAPE2.0"));
			m_out.Write(new byte[] { 3, 1 });
			m_out.Write((ushort)(loopForever ? 0 : 1));
			m_out.Write((byte)0);
		}
	}

	/// <summary>
	/// Writes one frame of width x height palette indices at (left, top). palette is the frame's
	/// local colour table (null to use the global one). Each frame is a complete picture: its area
	/// is cleared before the next frame is drawn.
	/// </summary>
	public void WriteImage(byte[] indexed, int width, int height, uint[] palette, int left, int top, bool interlaced, GraphicControlExtension gce)
	{
		if (gce != null)
		{
			m_out.Write(new byte[] { 0x21, 0xF9, 4 });
			// Disposal method 2, restore to background.
			m_out.Write((byte)((2 << 2) | (gce.HasTransparency ? 1 : 0)));
			m_out.Write(gce.Delay);
			m_out.Write(gce.Transparent);
			m_out.Write((byte)0);
		}

		m_out.Write((byte)0x2C);
		m_out.Write((ushort)left);
		m_out.Write((ushort)top);
		m_out.Write((ushort)width);
		m_out.Write((ushort)height);
		int flags = interlaced ? 0x40 : 0;
		if (palette != null)
			flags |= 0x80 | (TableSizeBits(palette.Length) - 1);

		m_out.Write((byte)flags);
		if (palette != null)
			WriteColorTable(palette);

		byte[] pixels = indexed;
		if (interlaced)
		{
			pixels = new byte[width * height];
			int[] rows = InterlacedRowOrder(height);
			for (int i = 0; i < height; i++)
				Array.Copy(indexed, rows[i] * width, pixels, i * width, width);
		}

		WriteLZW(pixels, width * height, Math.Max(2, palette != null ? TableSizeBits(palette.Length) : m_globalTableBits));
	}

	/// <summary>
	/// Writes the trailer and closes the file.
	/// </summary>
	public void CloseFile()
	{
		m_out.Write((byte)0x3B);
		m_out.Close();
		m_out = null;
	}

	/// <summary>
	/// Source row of each stored row of an interlaced image: every 8th row from 0, every 8th from 4,
	/// every 4th from 2, then every 2nd from 1.
	/// </summary>
	internal static int[] InterlacedRowOrder(int height)
	{
		int[] rows = new int[height];
		int n = 0;
		int[] start = { 0, 4, 2, 1 };
		int[] step = { 8, 8, 4, 2 };
		for (int pass = 0; pass < 4; pass++)
		{
			for (int y = start[pass]; y < height; y += step[pass])
				rows[n++] = y;
		}

		return rows;
	}

	/// <summary>
	/// Bits for a colour table holding count entries (tables have 2 to 256 entries).
	/// </summary>
	static int TableSizeBits(int count)
	{
		int bits = 1;
		while ((1 << bits) < count)
			bits++;

		return bits;
	}

	void WriteColorTable(uint[] palette)
	{
		int size = 1 << TableSizeBits(palette.Length);
		for (int i = 0; i < size; i++)
		{
			uint c = i < palette.Length ? palette[i] : 0;
			m_out.Write((byte)c);
			m_out.Write((byte)(c >> 8));
			m_out.Write((byte)(c >> 16));
		}
	}

	/// <summary>
	/// Compresses count indices with variable-length LZW and writes them as data sub-blocks.
	/// </summary>
	void WriteLZW(byte[] pixels, int count, int minCodeSize)
	{
		m_out.Write((byte)minCodeSize);

		int clearCode = 1 << minCodeSize;
		int nextCode = clearCode + 2;
		int codeSize = minCodeSize + 1;
		// Key: prefix code << 8 | next index.
		Dictionary<int, int> table = new Dictionary<int, int>();

		List<byte> block = new List<byte>(256);
		int bitBuffer = 0, bitCount = 0;

		void addByte(byte b)
		{
			block.Add(b);
			if (block.Count == 255)
			{
				m_out.Write((byte)255);
				m_out.Write(block.ToArray());
				block.Clear();
			}
		}

		void emit(int code)
		{
			bitBuffer |= code << bitCount;
			bitCount += codeSize;
			for (; bitCount >= 8; bitCount -= 8, bitBuffer >>= 8)
				addByte((byte)bitBuffer);
		}

		emit(clearCode);
		if (count > 0)
		{
			int prefix = pixels[0];
			for (int i = 1; i < count; i++)
			{
				int key = (prefix << 8) | pixels[i];
				int code;
				if (table.TryGetValue(key, out code))
				{
					prefix = code;
					continue;
				}

				emit(prefix);
				if (nextCode < MaxCodes)
				{
					// A code that needs one more bit widens every later code, as the decoder
					// expects.
					if (nextCode == (1 << codeSize))
						codeSize++;

					table[key] = nextCode++;
				}
				else
				{
					emit(clearCode);
					table.Clear();
					nextCode = clearCode + 2;
					codeSize = minCodeSize + 1;
				}

				prefix = pixels[i];
			}

			emit(prefix);
		}

		emit(clearCode + 1);
		if (bitCount > 0)
			addByte((byte)bitBuffer);

		if (block.Count > 0)
		{
			m_out.Write((byte)block.Count);
			m_out.Write(block.ToArray());
		}

		m_out.Write((byte)0);
	}
}
