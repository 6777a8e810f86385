/*
 * Defines a Desaturate effect whose shader slice computes each output channel as a weighted sum of
 * the input red, green and blue, then clamps the result to 0 to 1.
 */
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
    /// <summary>
    /// Applies the common sepia colour matrix; bright pixels saturate to a light tan.
    /// </summary>
    class Sepia2 : NORDENEX.Base.HLSLModifier1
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
                // The weight rows add to 1.351, 1.203 and 0.937. So white gives (1.351, 1.203,
                // 0.937) before clamping and (1, 1, 0.937) after.
                return "clr.rgb = saturate(float3(dot(clr.rgb, float3(0.393f, 0.769f, 0.189f)), dot(clr.rgb, float3(0.349f, 0.686f, 0.168f)), dot(clr.rgb, float3(0.272f, 0.534f, 0.131f))));";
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
                return "Sepia tone (matrix)";
            }
        }
    }
}
