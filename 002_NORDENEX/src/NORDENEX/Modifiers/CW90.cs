/*
 * A menu modifier in the rotate/flip group. It ignores the pixel pointer, selection and flags,
 * asks the document's image collection to rotate the indexed image, and returns that call's result
 * code.
 */
using System;

namespace NORDENEX.Modifiers
{
    class CW90 : NORDENEX.Base.CPUModifier
    {
        unsafe public override NORDENEXReturnCode Execute(UInt32 *imgData, int imgWidth, int imgHeight, byte * sel, Document doc,
            int imageIndex, NORDENEX.Base.Modifier.ExecuteFlags flags)
        {
            return doc.Images.Rotate90CW(imageIndex);
        }

        public override string GroupTitle
        {
            get { return "Rotate / Flip"; }
        }

        public override string Title
        {
            get { return "Rotate 90º clockwise"; }
        }
    }
}
