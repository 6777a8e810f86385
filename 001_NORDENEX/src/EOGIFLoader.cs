using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// Reads every frame of a GIF file. Frames are composed onto the logical screen in order, so each
/// one comes out as the full picture a viewer shows at that point of the animation.
/// </summary>
internal class EOGIFLoader
{
	class Frame
	{
		public int Left, Top, Width, Height;
		public bool Interlaced;
		public int[] Palette; // 0xAARRGGBB
		public int MinCodeSize;
		public byte[] Data; // LZW stream with the sub-block lengths removed
		public EOGIFFile.GraphicControlExtension GCE;
		public int Disposal;
	}

	int m_width, m_height;
	List<Frame> m_frames = new List<Frame>();
	// The screen as it is before m_frames[0] is drawn.
	int[] m_screen;

	/// <summary>
	/// Reads the file's structure; throws ArgumentException when it is not a GIF or has no image.
	/// </summary>
	public EOGIFLoader(string fileName)
	{
		using (BinaryReader r = new BinaryReader(File.OpenRead(fileName)))
		{
			try
			{
				Read(r);
			}
			catch (EndOfStreamException)
			{
				// A file cut short still gives the frames read so far.
			}
		}

		if (m_frames.Count == 0)
			throw new ArgumentException("\"" + fileName + "\" is not a GIF file or holds no image.");

		m_screen = new int[m_width * m_height];
	}

	public int ImageCount
	{
		get { return m_frames.Count; }
	}

	/// <summary>
	/// The logical screen after frame index is drawn, as a 32 bits per pixel ARGB bitmap.
	/// </summary>
	public Bitmap GetBM32(int index)
	{
		int[] screen = (int[])m_screen.Clone();
		for (int i = 0; i < index; i++)
			ApplyDisposal(m_frames[i], screen, Draw(m_frames[i], screen));

		Draw(m_frames[index], screen);

		Bitmap bmp = new Bitmap(m_width, m_height, PixelFormat.Format32bppArgb);
		BitmapData data = bmp.LockBits(new Rectangle(0, 0, m_width, m_height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
		// 32-bit rows have no padding.
		Marshal.Copy(screen, 0, data.Scan0, screen.Length);
		bmp.UnlockBits(data);
		return bmp;
	}

	/// <summary>
	/// Graphic control extension of frame index, or null when it has none.
	/// </summary>
	public EOGIFFile.GraphicControlExtension GetGCE(int index)
	{
		return m_frames[index].GCE;
	}

	/// <summary>
	/// Drops a frame. Dropping the first one draws it onto the screen first, so the frames after
	/// it still come out as in the animation.
	/// </summary>
	public void RemoveImageAt(int index)
	{
		if (index == 0)
			ApplyDisposal(m_frames[0], m_screen, Draw(m_frames[0], m_screen));

		m_frames.RemoveAt(index);
	}

	void Read(BinaryReader r)
	{
		string signature = System.Text.Encoding.ASCII.GetString(r.ReadBytes(6));
		if (signature != "GIF87a" && signature != "GIF89a")
			return;

		m_width = r.ReadUInt16();
		m_height = r.ReadUInt16();
		int flags = r.ReadByte();
		r.ReadBytes(2); // background colour, aspect ratio
		int[] globalPalette = (flags & 0x80) != 0 ? ReadPalette(r, flags) : null;

		EOGIFFile.GraphicControlExtension gce = null;
		int disposal = 0;
		while (true)
		{
			int block = r.ReadByte();
			if (block == 0x21)
			{
				int label = r.ReadByte();
				byte[] ext = ReadSubBlocks(r);
				if (label == 0xF9 && ext.Length >= 4)
				{
					gce = new EOGIFFile.GraphicControlExtension();
					disposal = (ext[0] >> 2) & 7;
					gce.HasTransparency = (ext[0] & 1) != 0;
					gce.Delay = (ushort)(ext[1] | (ext[2] << 8));
					gce.Transparent = ext[3];
				}
			}
			else if (block == 0x2C)
			{
				Frame f = new Frame();
				f.Left = r.ReadUInt16();
				f.Top = r.ReadUInt16();
				f.Width = r.ReadUInt16();
				f.Height = r.ReadUInt16();
				int imgFlags = r.ReadByte();
				f.Interlaced = (imgFlags & 0x40) != 0;
				f.Palette = (imgFlags & 0x80) != 0 ? ReadPalette(r, imgFlags) : globalPalette;
				f.MinCodeSize = r.ReadByte();
				f.Data = ReadSubBlocks(r);
				f.GCE = gce;
				f.Disposal = disposal;
				// A frame without any colour table cannot be drawn.
				if (f.Palette != null && f.MinCodeSize >= 2 && f.MinCodeSize <= 11)
				{
					m_frames.Add(f);
					// Some writers give a screen smaller than their frames.
					m_width = Math.Max(m_width, f.Left + f.Width);
					m_height = Math.Max(m_height, f.Top + f.Height);
				}

				gce = null;
				disposal = 0;
			}
			else
			{
				// 0x3B ends the file; anything else means the rest cannot be read.
				return;
			}
		}
	}

	static int[] ReadPalette(BinaryReader r, int flags)
	{
		int[] palette = new int[1 << ((flags & 7) + 1)];
		for (int i = 0; i < palette.Length; i++)
		{
			byte[] rgb = r.ReadBytes(3);
			if (rgb.Length < 3)
				throw new EndOfStreamException();

			palette[i] = unchecked((int)0xFF000000) | (rgb[0] << 16) | (rgb[1] << 8) | rgb[2];
		}

		return palette;
	}

	static byte[] ReadSubBlocks(BinaryReader r)
	{
		MemoryStream ms = new MemoryStream();
		for (int size = r.ReadByte(); size != 0; size = r.ReadByte())
		{
			byte[] part = r.ReadBytes(size);
			ms.Write(part, 0, part.Length);
			if (part.Length < size)
				throw new EndOfStreamException();
		}

		return ms.ToArray();
	}

	/// <summary>
	/// Draws the frame's opaque pixels onto screen. Returns what disposal method 3 needs to put
	/// back afterwards (a copy of the screen), or null for other methods.
	/// </summary>
	int[] Draw(Frame f, int[] screen)
	{
		int[] previous = f.Disposal == 3 ? (int[])screen.Clone() : null;
		int transparent = f.GCE != null && f.GCE.HasTransparency ? f.GCE.Transparent : -1;
		int count;
		byte[] indices = DecodeLZW(f.Data, f.MinCodeSize, f.Width * f.Height, out count);
		int[] rows = f.Interlaced ? EOGIFFile.InterlacedRowOrder(f.Height) : null;

		for (int i = 0; i < count; i++)
		{
			int row = i / f.Width;
			int x = f.Left + i % f.Width;
			int y = f.Top + (rows != null ? rows[row] : row);
			int index = indices[i];
			if (index != transparent && index < f.Palette.Length)
				screen[y * m_width + x] = f.Palette[index];
		}

		return previous;
	}

	/// <summary>
	/// Applies the frame's disposal method after it has been shown: 2 clears its area to
	/// transparent, 3 restores the screen as it was before the frame.
	/// </summary>
	void ApplyDisposal(Frame f, int[] screen, int[] previous)
	{
		if (f.Disposal == 2)
		{
			for (int y = f.Top; y < f.Top + f.Height; y++)
				Array.Clear(screen, y * m_width + f.Left, f.Width);
		}
		else if (previous != null)
		{
			Array.Copy(previous, screen, screen.Length);
		}
	}

	/// <summary>
	/// Decodes up to pixelCount indices; count tells how many the data really held.
	/// </summary>
	static byte[] DecodeLZW(byte[] data, int minCodeSize, int pixelCount, out int count)
	{
		byte[] output = new byte[pixelCount];
		int clearCode = 1 << minCodeSize;
		int endCode = clearCode + 1;
		// Each code is its prefix code plus a last index; first holds the first index of the
		// whole string, and length its size.
		short[] prefix = new short[4096];
		byte[] suffix = new byte[4096];
		byte[] first = new byte[4096];
		int[] length = new int[4096];
		for (int c = 0; c < clearCode; c++)
		{
			suffix[c] = (byte)c;
			first[c] = (byte)c;
			length[c] = 1;
		}

		int codeSize = minCodeSize + 1;
		int nextCode = clearCode + 2;
		int previous = -1;
		int bitBuffer = 0, bitCount = 0, pos = 0;
		count = 0;

		while (count < pixelCount)
		{
			while (bitCount < codeSize && pos < data.Length)
			{
				bitBuffer |= data[pos++] << bitCount;
				bitCount += 8;
			}

			if (bitCount < codeSize)
				break;

			int code = bitBuffer & ((1 << codeSize) - 1);
			bitBuffer >>= codeSize;
			bitCount -= codeSize;

			if (code == clearCode)
			{
				codeSize = minCodeSize + 1;
				nextCode = clearCode + 2;
				previous = -1;
				continue;
			}

			if (code == endCode)
				break;

			if (previous == -1)
			{
				if (code >= clearCode)
					break;

				output[count++] = (byte)code;
				previous = code;
				continue;
			}

			// A code not yet in the table is the previous string plus its own first index.
			if (code > nextCode)
				break;

			if (nextCode < 4096)
			{
				prefix[nextCode] = (short)previous;
				first[nextCode] = first[previous];
				suffix[nextCode] = first[code < nextCode ? code : previous];
				length[nextCode] = length[previous] + 1;
				nextCode++;
				if (nextCode == (1 << codeSize) && codeSize < 12)
					codeSize++;
			}

			// Writes the string backwards from its end.
			int n = length[code];
			int end = count + n;
			for (int c = code, i = end - 1; i >= count; i--, c = prefix[c])
			{
				if (i < pixelCount)
					output[i] = suffix[c];
			}

			count = Math.Min(end, pixelCount);
			previous = code;
		}

		return output;
	}
}
