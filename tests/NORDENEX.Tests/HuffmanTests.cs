/*
 * Tests for HuffmanCompressRaw, which compresses bytes read through a pointer, optionally taking
 * only every Nth byte, and writes them back with Decompress. Each input array stays pinned by
 * fixed while the compressor is alive, and the compressor is disposed by its using block. The
 * tests check that data round-trips, that DataSize shrinks, and that code lengths follow symbol
 * frequency.
 */
using System;
using TELSABEX;
using Xunit;

namespace NORDENEX.Tests
{
	public class HuffmanTests
	{
		[Fact]
		public unsafe void CompressedDataDecompressesToTheOriginal()
		{
			byte[] data = new byte[1000];
			Random rnd = new Random(1);
			for (int i = 0; i < data.Length; i++)
				data[i] = (byte)(rnd.Next(8) * rnd.Next(8));
			byte[] output = new byte[data.Length];

			fixed (byte* src = data, dst = output)
				using (HuffmanCompressRaw h = new HuffmanCompressRaw(src, data.Length))
				{
					Assert.True(h.DataSize < data.Length);
					h.Decompress(dst);
				}

			Assert.Equal(data, output);
		}

		[Fact]
		public unsafe void RareSymbolsGetTheLongestCodes()
		{
			// Frequencies 4, 2, 1, 1: the optimal code lengths are 1, 2, 3, 3 (14 bits in all).
			byte[] data = { 3, 3, 3, 3, 2, 2, 0, 1 };
			fixed (byte* src = data)
				using (HuffmanCompressRaw h = new HuffmanCompressRaw(src, data.Length))
				{
					string[] codes = h.GetCodes();
					// GetCodes is indexed by symbol value, so the most frequent symbol, 3, gets
					// the single-bit code.
					Assert.Equal(new[] { 3, 3, 2, 1 }, new[] { codes[0].Length, codes[1].Length, codes[2].Length, codes[3].Length });
					// The 14 bits of code round up to 2 bytes.
					Assert.Equal(2, h.DataSize);
				}
		}

		[Fact]
		public unsafe void StrideAndSingleSymbolData()
		{
			// Only every 4th byte (one channel of 32-bit pixels) is compressed and restored.
			byte[] data = { 7, 1, 1, 1, 9, 2, 2, 2, 7, 3, 3, 3 };
			byte[] output = new byte[data.Length];
			fixed (byte* src = data, dst = output)
				using (HuffmanCompressRaw h = new HuffmanCompressRaw(src, data.Length, 4))
					h.Decompress(dst);
			// Only bytes 0, 4 and 8 are written back; the bytes between them keep the zeros that
			// output started with.
			Assert.Equal(new byte[] { 7, 0, 0, 0, 9, 0, 0, 0, 7, 0, 0, 0 }, output);

			// Data made of one repeated symbol must still round-trip.
			byte[] same = { 5, 5, 5 };
			byte[] outSame = new byte[3];
			fixed (byte* src = same, dst = outSame)
				using (HuffmanCompressRaw h = new HuffmanCompressRaw(src, same.Length))
					h.Decompress(dst);
			Assert.Equal(same, outSame);

			// Two symbols packed 4 apart and unpacked 1 apart fill only the first two bytes.
			byte[] packed = { 5, 1, 1, 1, 5, 2, 2, 2 };
			byte[] unpacked = new byte[packed.Length];
			fixed (byte* src = packed, dst = unpacked)
				using (HuffmanCompressRaw h = new HuffmanCompressRaw(src, packed.Length, 4))
					h.Decompress(dst, 1);
			Assert.Equal(new byte[] { 5, 5, 0, 0, 0, 0, 0, 0 }, unpacked);
		}
	}
}
