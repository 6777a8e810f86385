/*
 * Defines a Desaturate effect whose shader slice multiplies the luminance by a warm tint, leaving
 * alpha unchanged.
 */
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
    /// <summary>
    /// Tints the luminance with a fixed brown.
    /// </summary>
    class Sepia : NORDENEX.Base.HLSLModifier1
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
                // No tint factor exceeds 1, so the result stays in range without clamping. White
                // becomes (1, 0.89, 0.71), and mid grey becomes (0.5, 0.445, 0.355).
                return "clr.rgb = dot(clr.rgb, float3(0.299f, 0.587f, 0.114f)) * float3(1.0f, 0.89f, 0.71f);";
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
                return "Sepia tone";
            }
        }
    }
}
