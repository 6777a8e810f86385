/*
 * Inverts each pixel's alpha through a shader fragment; Execute only reports success, since the
 * effect takes no parameters or dialog.
 */
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
    class InvertAlpha : NORDENEX.Base.HLSLModifier1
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
                // Alpha is in the 0 to 1 range, so 0.25 becomes 0.75.
                return "clr.a = 1.0f - clr.a;";
            }
        }

        public override string GroupTitle
        {
            get
            {
                return "Alpha";
            }
        }

        public override string Title
        {
            get
            {
                return MainPlugin.Properties.Resources.InvertAlphaChannel;
            }
        }
    }
}
