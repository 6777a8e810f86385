/*
 * Turns each pixel gray by copying its green byte into the red, green and blue positions while
 * keeping alpha. The new pixel and that pixel's selection byte then go to
 * ImageUtility.SelectionWeigh, walking pixels in memory order.
 */
using System.Windows.Forms;

using NORDENEX;
using NORDENEX.Base;

namespace MainPlugin.Modifiers
{
    class GrayscaleGreenChannel : CPUModifier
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
            int area = imgWidth * imgHeight;

            for (int pixelOff = 0; pixelOff < area; pixelOff++)
            {
                // Unpack
                uint g = (byte)(*imgData >> 8);
                // Alpha stays masked in bits 24-31 so it can be ORed straight back. For example,
                // green 0x80 yields alpha | 0x808080.
                uint alpha = *imgData & 0xFF000000;

                // Compute new pixel
                uint newPixel = alpha | (g << 16) | (g << 8) | g;

                // Weigh it with selection
                NORDENEX.ImageUtility.SelectionWeigh(imgData, newPixel, sel[pixelOff]);

                // Moving the pointer keeps it aligned with pixelOff, which indexes sel.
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
            get { return "From green channel"; }
        }
    }
}
