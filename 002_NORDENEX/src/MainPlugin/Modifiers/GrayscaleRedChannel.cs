/*
 * Turns each pixel gray by copying the byte in bits 16 to 23 into all three colour bytes and
 * keeping the alpha byte, then blends the result into the pixel by that pixel's selection weight.
 */
using NORDENEX;
using NORDENEX.Base;

namespace MainPlugin.Modifiers
{
    class GrayscaleRedChannel : CPUModifier
    {
        public override unsafe NORDENEXReturnCode Execute(uint* imgData, int imgWidth,
            int imgHeight, byte* sel, Document doc, int imageIndex, ExecuteFlags flags)
        {
            int length= imgWidth*imgHeight;
            for (int i = 0; i < length; i++)
            {
                // For 0x80FF4010, r is 0xFF and the gray pixel is 0x80FFFFFF before weighting.
                uint r = (byte)(*imgData >> 16);
                uint a = *imgData & 0xff000000;
                ImageUtility.SelectionWeigh(imgData, a | ((r << 16) | (r << 8) | r), sel[i]);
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
            get { return "From red channel"; }
        }
    }

}
