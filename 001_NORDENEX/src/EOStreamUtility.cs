using System.IO;
using System.Text;

/// <summary>
/// Little-endian reads and writes of numbers and ASCII text on a stream.
/// </summary>
public static class EOStreamUtility
{
	public static int ReadInt(Stream s)
	{
		byte[] b = new byte[4];
		if (s.Read(b, 0, 4) != 4)
			throw new EndOfStreamException();
		return b[0] | (b[1] << 8) | (b[2] << 16) | (b[3] << 24);
	}

	public static uint[] ReadUInts(Stream s, int count)
	{
		uint[] values = new uint[count];
		for (int i = 0; i < count; i++)
			values[i] = (uint)ReadInt(s);
		return values;
	}

	public static void Write_uint(Stream s, uint value)
	{
		s.Write(new byte[] { (byte)value, (byte)(value >> 8), (byte)(value >> 16), (byte)(value >> 24) }, 0, 4);
	}

	/// <summary>
	/// Writes str as ASCII, followed by a zero byte when nullTerminate is true.
	/// </summary>
	public static void WriteString(Stream s, string str, bool nullTerminate)
	{
		byte[] b = Encoding.ASCII.GetBytes(nullTerminate ? str + "\0" : str);
		s.Write(b, 0, b.Length);
	}
}
