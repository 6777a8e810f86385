/*
 * Defines a Distort effect whose shader slice reads each pixel from a point pushed toward or away
 * from the image centre by a sine of its distance from it.
 */
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
    /// <summary>
    /// Example effect: rings around the centre pull the image in and out by up to 5%.
    /// </summary>
    class AspirinCoalescenceExample : NORDENEX.Base.HLSLModifier2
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
                // At distance 0.1 the scale is 1 + 0.05 × sin(4) ≈ 0.962, so that pixel takes its
                // colour from about 3.8% nearer the centre.
                return "float2 d = tex - 0.5f;\n"
                    + "clr = tex2D(ImageTextureSampler, 0.5f + d * (1.0f + 0.05f * sin(length(d) * 40.0f)));";
            }
        }

        public override string GroupTitle
        {
            get
            {
                return "Distort";
            }
        }

        public override string Title
        {
            get
            {
                return "Aspirin coalescence (example)";
            }
        }
    }
}
