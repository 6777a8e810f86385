/*
 * Halves the chosen image's width and height with the document's bilinear resize and returns that
 * call's return code. The pixel data and selection are not read.
 */
using NORDENEX;
using NORDENEX.Base;

namespace NORDENEX
{
    class NORDENEXModResize50 : CPUModifier
    {
        public NORDENEXModResize50()
        {
        }

        public override unsafe NORDENEXReturnCode Execute(
            uint* imgData,
            int w,
            int h,
            byte* sel,
            Document doc,
            int imageIndex,
            NORDENEX.Base.Modifier.ExecuteFlags flags)
        {
            // Determine desired size
            int newWidth = w / 2;
            // Integer division rounds down, so 101 x 51 becomes 50 x 25 and a side of 1 becomes 0.
            int newHeight = h / 2;

            // Resize
            return doc.Images.Resize(imageIndex, newWidth, newHeight, ResizeMode.Bilinear);
        }

        public override string GroupTitle
        {
            get { return "Resize"; }
        }

        public override string Title
        {
            get 
            { 
                return "50%"; 
            }
        }
    }
}
