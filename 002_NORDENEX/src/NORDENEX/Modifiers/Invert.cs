/*
 * Inverts the colour of every pixel while keeping its alpha. Each result is blended with the
 * original by the selection weight for that pixel.
 */
using NORDENEX;

namespace NORDENEX.Modifiers
{
    class Invert : NORDENEX.Base.CPUModifier
    {
        public override unsafe NORDENEXReturnCode Execute(uint* imgData, int imgWidth, int imgHeight, byte* sel, Document doc, int imageIndex, ExecuteFlags flags)
        {
            int num = imgWidth * imgHeight;
            for (int i = 0; i < num; ++i)
            {
                /* Keep the alpha channel unchanged */
                
                byte oldAlpha = ((byte*)imgData)[3];
                // The complement also flips the alpha byte. That is why the byte is saved before
                // this line and written back after it.
                ImageUtility.SelectionWeigh(imgData, ~(*imgData), sel[i]);
                ((byte*)imgData)[3] = oldAlpha;

                // The pointer moves one pixel at a time, while i indexes the selection mask for
                // that same pixel.
                imgData++;
            }
            return NORDENEXReturnCode.Success;
        }

        public override string Title
        {
            get { return "Invert colors"; }
        }
    }
}
