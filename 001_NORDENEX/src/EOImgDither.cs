/// <summary>
/// Reduces a 32-bit pixel buffer to 8-bit palette indices by error diffusion, one row at a time
/// from top to bottom. DoDither32 passes each row to DitherRow32. DitherRow32 gets each pixel's
/// index from the quantizer's ClosestPaletteMatch, which fills a shared four-entry array, and
/// ErrorizePixel then spreads weighted parts of that array into neighbouring pixels that have not
/// yet been quantized. Because the source buffer is changed in place, the rows must be handled in
/// order.
/// </summary>
internal class EOImgDither
{
    private static unsafe void DitherRow32(uint* bits32, int w, int h, int RowNum, uint[] pal, uint maxPaletteSearchCount, byte[] bits8, OctreeQuantizer quant)
    {
        uint* CurPtr = &bits32[RowNum * w];
        // EndPtr is the row's last pixel. The loops stop before it because it has no right
        // neighbour, and it is handled on its own.
        uint* EndPtr = &bits32[((RowNum + 1) * w) - 1];
        int bits8idx = RowNum * w;
        short[] a = new short[4];
        // The bottom row has no row below, so error goes only to the right pixel, at 7/16.
        if (RowNum == (h - 1))
        {
            while (CurPtr < EndPtr)
            {
                bits8[bits8idx] = quant.ClosestPaletteMatch(*CurPtr, pal, maxPaletteSearchCount, a);
                ErrorizePixel(CurPtr + 1, a, 7);
                CurPtr++;
                bits8idx++;
            }
            bits8[bits8idx] = quant.ClosestPaletteMatch(*CurPtr, pal, maxPaletteSearchCount, a);
            return;
        }
        uint* NxtPtr = &bits32[(RowNum + 1) * w];
        // The first column has no lower-left neighbour, so only the 7, 5 and 1 weights apply.
        bits8[bits8idx] = quant.ClosestPaletteMatch(*CurPtr, pal, maxPaletteSearchCount, a);
        ErrorizePixel(CurPtr + 1, a, 7);
        ErrorizePixel(NxtPtr, a, 5);
        ErrorizePixel(NxtPtr + 1, a, 1);
        CurPtr++;
        bits8idx++;
        // NxtPtr trails one column behind CurPtr, so NxtPtr, NxtPtr+1 and NxtPtr+2 are the
        // below-left, below and below-right pixels.
        while (CurPtr < EndPtr)
        {
            bits8[bits8idx] = quant.ClosestPaletteMatch(*CurPtr, pal, maxPaletteSearchCount, a);
            ErrorizePixel(CurPtr + 1, a, 7);
            ErrorizePixel(NxtPtr, a, 3);
            ErrorizePixel(NxtPtr + 1, a, 5);
            ErrorizePixel(NxtPtr + 2, a, 1);
            CurPtr++;
            bits8idx++;
            NxtPtr++;
        }
        bits8[bits8idx] = quant.ClosestPaletteMatch(*CurPtr, pal, maxPaletteSearchCount, a);
        ErrorizePixel(NxtPtr, a, 3);
        ErrorizePixel(NxtPtr + 1, a, 5);
    }

    public static unsafe void DoDither32(uint* oldbits, int w, int h, uint[] palette, byte[] newbits, OctreeQuantizer quant)
    {
        for (int row = 0; row < h; row++)
        {
            DitherRow32(oldbits, w, h, row, palette, (uint)palette.Length, newbits, quant);
        }
    }

    private static unsafe void ErrorizePixel(uint* pxl, short[] errors, int factor)
    {
        // The channels are blue in the low byte, then green, then red, and alpha in the top byte.
        int blue = ((byte)(*pxl));
        int green = ((ushort)(*pxl)) >> 8;
        int red = ((byte)((*pxl) >> 16));
        int alpha = (int)((*pxl) >> 24);
        // Integer division truncates toward zero. For example, factor 7 with error 5 gives 35/16 =
        // 2.
        blue -= ((factor * errors[0]) / 16);
        green -= ((factor * errors[1]) / 16);
        red -= ((factor * errors[2]) / 16);
        alpha -= ((factor * errors[3]) / 16);
        if (blue > 255)
        {
            blue = 255;
        }
        else if (blue < 0)
        {
            blue = 0;
        }
        if (green > 255)
        {
            green = 255;
        }
        else if (green < 0)
        {
            green = 0;
        }
        if (red > 255)
        {
            red = 255;
        }
        else if (red < 0)
        {
            red = 0;
        }
        if (alpha > 255)
        {
            alpha = 255;
        }
        else if (alpha < 0)
        {
            alpha = 0;
        }
        *pxl = ((uint)(((((blue | (green << 8)) | (red << 16)) | (alpha << 24)) | 0)));
    }
}
