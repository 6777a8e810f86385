/*
 * Tests for OctreeQuantizer palette generation and for EOImgDither's 32-bit dithering. The helper
 * pins a pixel array and asks for a palette of at most maxColors entries.
 */
using System;
using System.Linq;
using Xunit;

namespace NORDENEX.Tests
{
	public class PaletteTests
	{
		static unsafe uint[] Palette(uint maxColors, uint[] pixels)
		{
			fixed (uint* p = pixels)
				return new OctreeQuantizer(maxColors).GeneratePalette(p, pixels.Length);
		}

		[Fact]
		public void PaletteHoldsTheImageColours()
		{
			uint[] pixels = { 0xFFFF0000, 0xFF00FF00, 0xFF0000FF, 0xFFFF0000, 0xFF00FF00 };
			uint[] pal = Palette(256, pixels);
			// Three distinct colours under the limit each appear exactly once; order does not
			// matter.
			Assert.Equal(pixels.Distinct().OrderBy(c => c), pal.OrderBy(c => c));
		}

		[Fact]
		public void ManyColoursAreMergedDownToTheLimit()
		{
			// i * 0x010101 sets R = G = B = i, giving 256 grey levels that must be merged to 2-4
			// entries. A limit of 1 is rejected.
			uint[] pixels = Enumerable.Range(0, 256).Select(i => 0xFF000000u | (uint)(i * 0x010101)).ToArray();
			uint[] pal = Palette(4, pixels);
			Assert.InRange(pal.Length, 2, 4);
			Assert.Throws<ArgumentException>(() => new OctreeQuantizer(1));
		}

		[Fact]
		public unsafe void DitherCarriesTheErrorDownToTheNextRow()
		{
			uint black = 0xFF000000, white = 0xFFFFFFFF;
			OctreeQuantizer quant = new OctreeQuantizer(2);
			uint[] pal;
			fixed (uint* p = new[] { black, white })
				pal = quant.GeneratePalette(p, 2);
			// Mid-grey in 2x2 comes out as a checkerboard, the second row offset from the first.
			uint[] grey = Enumerable.Repeat(0xFF808080u, 4).ToArray();
			byte[] indices = new byte[4];
			fixed (uint* p = grey)
				EOImgDither.DoDither32(p, 2, 2, pal, indices, quant);
			// Each output index is mapped back through the palette to compare colours.
			Assert.Equal(new[] { white, black, black, white }, indices.Select(i => pal[i]));
		}
	}
}
