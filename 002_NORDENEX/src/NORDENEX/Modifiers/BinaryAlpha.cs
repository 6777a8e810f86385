using System;
using NORDENEX;
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
    /// <summary>
    /// Makes alpha either 0 or 255, spreading the rounding error to later pixels with
    /// Floyd–Steinberg weights.
    /// </summary>
    class BinaryAlpha : CPUModifier
    {
        public override unsafe NORDENEXReturnCode Execute(
            uint* imgData,
            int w,
            int h,
            byte* sel,
            Document doc,
            int imageIndex,
            NORDENEX.Base.Modifier.ExecuteFlags flags)
        {
            uint* p = imgData;
            // Error is alpha minus the chosen value: alpha 200 gives -55, alpha 100 gives 100.
            int error = 0;

            // Find an alpha value
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    // Get alpha
                    byte alpha = *((byte*)p + 3);

                    // Ignore transparent and fully opaque pixels, as
                    // they don't produce any perceivable error
                    if (alpha == 0 || 255 == alpha)
                    {
                        p++;
                        continue;
                    }

                    // Threshold 128 rounds alpha to the nearer of 0 and 255.
                    if (alpha >= 128)
                    {
                        // Set it to fully opaque
                        *p |= 0xFF000000;
                        error = alpha - 0xFF;
                    }
                    else
                    {
                        // Set it to fully transparent
                        *p &= 0x00FFFFFF;
                        error = alpha;
                    }

                    // Now begin dithering
                    // Add 7/16 of the error to pixel (x + 1, y)
                    Errorize(imgData, x + 1, y, w, h, error, 7, 16);

                    // Add 3/16 of the error to pixel (x - 1, y + 1)
                    Errorize(imgData, x - 1, y + 1, w, h, error, 3, 16);

                    // Add 5/16 of the error to pixel (x, y + 1)
                    Errorize(imgData, x, y + 1, w, h, error, 5, 16);

                    // Add 1/16 of the error to pixel (x + 1, y + 1)
                    Errorize(imgData, x + 1, y + 1, w, h, error, 1, 16);
                
                    // Continue
                    p++;
                }
            }
            
            return NORDENEXReturnCode.Success;
        }

        /// <summary>
        /// Spreads the error
        /// </summary>
        unsafe void Errorize(uint* img, int x, int y, int width, int height, int error, int factor, int denom)
        {
            // Prevent invalid image access
            if (x < 0 || y < 0 || x >= width || y >= height)
                return;

            // Neighbors are addressed from the image start, not from p, using row-major indexing.
            uint* p = &img[y * width + x];
            int alpha = (int)((*p & 0xFF000000) >> 24);

            // Integer division truncates toward zero, e.g. -55 * 7 / 16 = -24 and 100 * 7 / 16 =
            // 43.
            alpha += error * factor / denom;

            // Clamps to the byte range so the shift back into the top byte cannot spill or wrap.
            if (alpha < 0)
                alpha = 0;
            else if (alpha > 255)
                alpha = 255;

            *p = (*p & 0x00FFFFFF) | ((uint)alpha << 24);
        }

        public override string GroupTitle
        {
            get { return "Alpha"; }
        }

        public override string Title
        {
            get { return "Convert alpha channel to binary (dithered)"; }
        }
    }
}
