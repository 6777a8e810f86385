/*
 * Defines a Desaturate effect whose shader slice sets all three colour channels to one weighted
 * sum and keeps alpha.
 */
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
    /// <summary>
    /// Replaces red, green and blue with the Rec. 601 luminance.
    /// </summary>
    class Grayscale : NORDENEX.Base.HLSLModifier1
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
                // The weights add to 1, so white stays white, while pure blue becomes 0.114, a
                // dark grey. The scalar dot result is broadcast to rgb.
                return "clr.rgb = dot(clr.rgb, float3(0.299f, 0.587f, 0.114f));";
            }
        }

        public override string GroupTitle
        {
            get
            {
                return "Desaturate";
            }
        }

        public override string Title
        {
            get
            {
                return "Grayscale (luminance)";
            }
        }
    }
}
