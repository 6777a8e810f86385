/*
 * Zeroes every pixel through a one-line shader fragment, with no globals, parameters or dialog.
 */
using System;

using NORDENEX;
using NORDENEX.Base;
using Delegates = NORDENEX.Delegates;

namespace NORDENEX.Modifiers
{
    class Clear : HLSLModifier1
    {
        public override NORDENEXReturnCode Execute(Document doc, int imageIndex, ExecuteFlags flags, Delegates.Basic updateFunc)
        {
            // Updates once and returns Success, with no dialog.
            updateFunc(); return NORDENEXReturnCode.Success;
        }

        public override String HLSLMainCodeSlice
        {
            // The scalar is broadcast to all four channels, so alpha becomes 0 along with r, g and
            // b.
            get { return "clr.rgba = 0.0f;"; }
        }
        public override String Title { get { return "Clear (RGBA to 0,0,0,0)"; } }
    }
}
