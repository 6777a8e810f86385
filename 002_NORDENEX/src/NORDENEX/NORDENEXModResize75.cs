/*
 * A CPU modifier that resizes the chosen image to three quarters of its width and height with
 * bilinear filtering, ignoring the pixel and selection pointers.
 */
using System.Drawing.Imaging;
using NORDENEX;
using NORDENEX.Base;
using NORDENEX.Delegates;

namespace NORDENEX
{
    class NORDENEXModResize75 : CPUModifier
    {
        public NORDENEXModResize75()
            : base()
        {
        }

        public unsafe override NORDENEX.NORDENEXReturnCode Execute(uint* imgData, int imgWidth, int imgHeight, byte* sel, Document doc, int imageIndex, Base.Modifier.ExecuteFlags flags)
        {
            // Multiplying before the integer division keeps precision; a width of 101 becomes 303
            // / 4 = 75.
            int newWidth = (imgWidth * 3) / 4;
            int newHeight = (imgHeight * 3) / 4;
            return doc.Images.Resize(imageIndex, newWidth, newHeight, ResizeMode.Bilinear);
        }

        public override string GroupTitle
        {
            get
            {
                return "Resize";
            }
        }

        public override string Title
        {
            get { return "75%"; }
        }
    }
}
