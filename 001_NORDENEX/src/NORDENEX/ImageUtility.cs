using System;
using System.Drawing;

namespace NORDENEX
{
    /// <summary>
    /// Helpers for 32-bit pixels (0xAARRGGBB, blue in the low byte) stored row by row from the
    /// top, and for byte selection masks of the same size (0 = unselected, 255 = selected).
    /// </summary>
    public static unsafe class ImageUtility
    {
        /// <summary>
        /// Moves *dest towards src by weight/255 in every channel; 0 keeps *dest, 255 gives src.
        /// </summary>
        public static void SelectionWeigh(uint* dest, uint src, byte weight)
        {
            if (weight == 0)
                return;

            if (weight == 255)
            {
                *dest = src;
                return;
            }

            uint d = *dest;
            uint inv = (uint)(255 - weight);
            uint result = 0;
            for (int shift = 0; shift < 32; shift += 8)
            {
                uint c = (((src >> shift) & 0xFF) * weight + ((d >> shift) & 0xFF) * inv + 127) / 255;
                result |= c << shift;
            }

            *dest = result;
        }

        /// <summary>
        /// Lowers the pixel's alpha by amount/255; 255 makes it fully transparent.
        /// </summary>
        public static void ClearPixel(uint* pixel, byte amount)
        {
            uint alpha = (*pixel >> 24) * (uint)(255 - amount) / 255;
            *pixel = (*pixel & 0x00FFFFFF) | (alpha << 24);
        }

        /// <summary>
        /// Copies the part of rect that lies inside the image from src to dest, both w x h.
        /// </summary>
        public static void CopyRectangle(uint* src, uint* dest, int w, int h, Rectangle rect)
        {
            rect.Intersect(new Rectangle(0, 0, w, h));
            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                int offset = y * w + rect.Left;
                NORDENEXMemory.Copy(src + offset, dest + offset, rect.Width * 4);
            }
        }

        /// <summary>
        /// Turns the image upside down in place.
        /// </summary>
        public static NORDENEXReturnCode FlipY(uint* data, int w, int h)
        {
            uint* top = data;
            uint* bottom = data + (h - 1) * w;
            for (; top < bottom; top += w, bottom -= w)
            {
                for (int x = 0; x < w; x++)
                {
                    uint tmp = top[x];
                    top[x] = bottom[x];
                    bottom[x] = tmp;
                }
            }

            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Swaps the first and third byte of count palette entries in place.
        /// </summary>
        public static void RGBAtoBGRA(uint* palette, uint count)
        {
            for (uint i = 0; i < count; i++)
                palette[i] = SwapRB(palette[i]);
        }

        /// <summary>
        /// Swaps the first and third byte of count palette entries in place.
        /// </summary>
        public static void RGBAtoBGRA(uint[] palette, uint count)
        {
            for (uint i = 0; i < count; i++)
                palette[i] = SwapRB(palette[i]);
        }

        static uint SwapRB(uint p)
        {
            return (p & 0xFF00FF00) | ((p >> 16) & 0xFF) | ((p & 0xFF) << 16);
        }

        /// <summary>
        /// Nearest-neighbour resize of src (srcW x srcH) into dest (destW x destH).
        /// </summary>
        public static void ResizeQuick(uint* src, int srcW, int srcH, uint* dest, int destW, int destH)
        {
            for (int y = 0; y < destH; y++)
            {
                // Each destination pixel takes the source pixel under its centre.
                uint* srcRow = src + (int)((2L * y + 1) * srcH / (2L * destH)) * srcW;
                for (int x = 0; x < destW; x++)
                    *dest++ = srcRow[(int)((2L * x + 1) * srcW / (2L * destW))];
            }
        }

        /// <summary>
        /// Bilinear resize of src (srcW x srcH) into dest (destW x destH). Colours are weighted by
        /// alpha, so transparent pixels do not darken the edges of opaque ones.
        /// </summary>
        public static void ResizeBilinear(uint* src, int srcW, int srcH, uint* dest, int destW, int destH)
        {
            for (int y = 0; y < destH; y++)
            {
                int y0, y1, fy;
                SamplePosition(y, srcH, destH, out y0, out y1, out fy);
                for (int x = 0; x < destW; x++)
                {
                    int x0, x1, fx;
                    SamplePosition(x, srcW, destW, out x0, out x1, out fx);

                    uint p00 = src[y0 * srcW + x0], p01 = src[y0 * srcW + x1];
                    uint p10 = src[y1 * srcW + x0], p11 = src[y1 * srcW + x1];
                    // Fixed-point weights that sum to 65536.
                    long w00 = (256 - fx) * (256 - fy), w01 = fx * (256 - fy);
                    long w10 = (256 - fx) * fy, w11 = fx * fy;
                    long a00 = w00 * (p00 >> 24), a01 = w01 * (p01 >> 24);
                    long a10 = w10 * (p10 >> 24), a11 = w11 * (p11 >> 24);
                    long alphaSum = a00 + a01 + a10 + a11;

                    uint result = (uint)((alphaSum + 32768) >> 16) << 24;
                    if (alphaSum != 0)
                    {
                        for (int shift = 0; shift < 24; shift += 8)
                        {
                            long c = a00 * ((p00 >> shift) & 0xFF) + a01 * ((p01 >> shift) & 0xFF) +
                                     a10 * ((p10 >> shift) & 0xFF) + a11 * ((p11 >> shift) & 0xFF);
                            result |= (uint)((c + alphaSum / 2) / alphaSum) << shift;
                        }
                    }

                    *dest++ = result;
                }
            }
        }

        /// <summary>
        /// Maps destination index d onto the two nearest source indices and the weight (0..256)
        /// of the second one.
        /// </summary>
        static void SamplePosition(int d, int srcSize, int destSize, out int i0, out int i1, out int frac)
        {
            // Pixel centres are aligned: d + 0.5 maps to s + 0.5, in 1/256 steps.
            long pos = ((2L * d + 1) * srcSize * 256) / (2L * destSize) - 128;
            if (pos < 0)
                pos = 0;

            i0 = (int)(pos >> 8);
            frac = (int)(pos & 255);
            if (i0 >= srcSize - 1)
            {
                i0 = srcSize - 1;
                frac = 0;
            }

            i1 = frac == 0 ? i0 : i0 + 1;
        }

        /// <summary>
        /// Sets pixel i to clr, or weighs clr in by the selection when sel is not null.
        /// </summary>
        static void Plot(uint* bits, int i, uint clr, byte* sel)
        {
            if (sel == null)
                bits[i] = clr;
            else
                SelectionWeigh(&bits[i], clr, sel[i]);
        }

        /// <summary>
        /// Draws row y from x0 to x1 (both included, either order), clipped to the image.
        /// </summary>
        public static void DrawHorizontalLine(int x0, int x1, int y, uint clr, uint* bits, int w, int h, byte* sel)
        {
            if (y < 0 || y >= h)
                return;

            int start = Math.Max(Math.Min(x0, x1), 0);
            int end = Math.Min(Math.Max(x0, x1), w - 1);
            for (int x = start; x <= end; x++)
                Plot(bits, y * w + x, clr, sel);
        }

        /// <summary>
        /// Draws column x from y0 to y1 (both included, either order), clipped to the image.
        /// </summary>
        public static void DrawVerticalLine(int x, int y0, int y1, uint clr, uint* bits, int w, int h, byte* sel)
        {
            if (x < 0 || x >= w)
                return;

            int start = Math.Max(Math.Min(y0, y1), 0);
            int end = Math.Min(Math.Max(y0, y1), h - 1);
            for (int y = start; y <= end; y++)
                Plot(bits, y * w + x, clr, sel);
        }

        /// <summary>
        /// Fills the part of rect inside the image; sel may be null.
        /// </summary>
        public static void FillRectangle(Rectangle rect, uint* bits, uint clr, int w, int h, byte* sel)
        {
            rect.Intersect(new Rectangle(0, 0, w, h));
            for (int y = rect.Top; y < rect.Bottom; y++)
                DrawHorizontalLine(rect.Left, rect.Right - 1, y, clr, bits, w, h, sel);
        }

        /// <summary>
        /// Draws the one-pixel border just inside rect, clipped to the image.
        /// </summary>
        public static void FrameRectangle(Rectangle rect, uint* bits, uint clr, int w, int h)
        {
            FrameRectangle(rect, bits, clr, w, h, null);
        }

        /// <summary>
        /// Draws the one-pixel border just inside rect, clipped to the image; sel may be null.
        /// </summary>
        public static void FrameRectangle(Rectangle rect, uint* bits, uint clr, int w, int h, byte* sel)
        {
            if (rect.Width <= 0 || rect.Height <= 0)
                return;

            int right = rect.Right - 1, bottom = rect.Bottom - 1;
            DrawHorizontalLine(rect.Left, right, rect.Top, clr, bits, w, h, sel);
            if (bottom != rect.Top)
                DrawHorizontalLine(rect.Left, right, bottom, clr, bits, w, h, sel);

            // The corners belong to the rows, so the columns skip them.
            if (bottom - rect.Top > 1)
            {
                DrawVerticalLine(rect.Left, rect.Top + 1, bottom - 1, clr, bits, w, h, sel);
                if (right != rect.Left)
                    DrawVerticalLine(right, rect.Top + 1, bottom - 1, clr, bits, w, h, sel);
            }
        }

        /// <summary>
        /// Pixel at (x, y); the coordinates must be inside the image.
        /// </summary>
        public static uint GetPixel(uint* bits, int x, int y, int w, int h)
        {
            return bits[y * w + x];
        }

        /// <summary>
        /// True when red, green and blue are equal.
        /// </summary>
        public static bool IsPixelGrayscale(uint pixel)
        {
            uint b = pixel & 0xFF;
            return ((pixel >> 8) & 0xFF) == b && ((pixel >> 16) & 0xFF) == b;
        }

        /// <summary>
        /// Number of different alpha values in the image.
        /// </summary>
        public static uint UniqueAlphaCount(uint* bits, int w, int h)
        {
            bool[] seen = new bool[256];
            uint count = 0;
            for (int i = w * h - 1; i >= 0; i--)
            {
                uint a = bits[i] >> 24;
                if (!seen[a])
                {
                    seen[a] = true;
                    count++;
                }
            }

            return count;
        }
    }
}
