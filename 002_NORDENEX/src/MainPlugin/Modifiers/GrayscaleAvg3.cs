/*
 * Turns each pixel gray by averaging its red, green and blue bytes while keeping alpha. It then
 * passes the gray pixel and that pixel's selection byte to ImageUtility.SelectionWeigh. Pixels are
 * walked in memory order, with one selection byte per pixel.
 */
using System.Windows.Forms;

using NORDENEX;
using NORDENEX.Base;

namespace MainPlugin.Modifiers
{
    class GrayscaleAvg3 : CPUModifier
    {
        public override unsafe NORDENEX.NORDENEXReturnCode Execute(
            uint* imgData, 
            int imgWidth, 
            int imgHeight, 
            byte* sel, 
            NORDENEX.Document doc, 
            int imageIndex, 
            NORDENEX.Base.Modifier.ExecuteFlags flags)
        {
            // The loop expects imgData and sel to each hold this many entries. A zero width or
            // height skips the loop.
            int area = imgWidth * imgHeight;

            for (int pixelOff = 0; pixelOff < area; pixelOff++)
            {
                // Unpack
                uint b = (byte)(*imgData);
                uint g = (byte)(*imgData >> 8);
                // Each uint holds blue in bits 0-7, green in 8-15, red in 16-23 and alpha in
                // 24-31.
                uint r = (byte)(*imgData >> 16);
                uint alpha = *imgData & 0xFF000000;

                // Compute new pixel
                r = (r + g + b) / 3;
                // Example: r=200, g=100, b=30 gives 330/3 = 110 (0x6E) with integer division, so
                // the pixel becomes alpha | 0x6E6E6E.
                uint newPixel = alpha | (r << 16) | (r << 8) | r;

                // Weigh it
                NORDENEX.ImageUtility.SelectionWeigh(imgData, newPixel, sel[pixelOff]);

                // Moving the pointer keeps it in step with pixelOff, which indexes sel.
                imgData++;
            }

            return NORDENEXReturnCode.Success;
        }

        public override string GroupTitle
        {
            get { return "Desaturate (convert to grayscale)"; }
        }

        public override string Title
        {
            get { return "(R + G + B) / 3"; }
        }
    }
}
