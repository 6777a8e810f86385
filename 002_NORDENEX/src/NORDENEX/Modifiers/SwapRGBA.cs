/*
 * Defines a colour modifier whose work is done in a shader rather than on the CPU. Execute returns
 * Success without touching the document, and the effect comes only from the HLSL slice that
 * rewrites each pixel's colour. GroupTitle and Title give the labels it is listed under.
 */
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
    /// <summary>
    /// Swaps the red and blue channels.
    /// </summary>
    class SwapRGBA : NORDENEX.Base.HLSLModifier1
    {
        public override NORDENEXReturnCode Execute(NORDENEX.Document doc, int imageIndex, NORDENEX.Base.Modifier.ExecuteFlags flags,
            NORDENEX.Delegates.Basic updateFunc)
        {
            return NORDENEXReturnCode.Success;
        }

        public override string HLSLMainCodeSlice
        {
            get
            {
                // The .bgra swizzle on a colour (r, g, b, a) = (1, 0.5, 0, 1) yields (0, 0.5, 1,
                // 1), so green and alpha keep their places.
                return "clr = clr.bgra;";
            }
        }

        public override string GroupTitle
        {
            get
            {
                return "Channel swap";
            }
        }

        public override string Title
        {
            get
            {
                return "RGBA to BGRA";
            }
        }
    }
}
