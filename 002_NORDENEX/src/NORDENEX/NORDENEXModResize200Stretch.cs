/*
 * Doubles both dimensions of the indexed image through the document's bilinear resize, ignoring
 * the pixel pointer, selection and flags. For example, a 300×200 image becomes 600×400.
 */
using System;

namespace NORDENEX
{
    class NORDENEXModResize200Stretch : NORDENEX.Base.CPUModifier
    {
        unsafe public override NORDENEXReturnCode Execute(UInt32 *imgData, int imgWidth, int imgHeight, byte * sel, Document doc,
            int imageIndex, NORDENEX.Base.Modifier.ExecuteFlags flags)
        {
            // Both sides are scaled by the same factor, so the aspect ratio is kept.
            int newWidth = imgWidth * 2;
            int newHeight = imgHeight * 2;

            return doc.Images.Resize(imageIndex, newWidth, newHeight, ResizeMode.Bilinear);
        }

        public override string GroupTitle
        {
            get { return "Resize"; }
        }

        public override string Title
        {
            get { return "200% (stretch)"; }
        }
    }
}
