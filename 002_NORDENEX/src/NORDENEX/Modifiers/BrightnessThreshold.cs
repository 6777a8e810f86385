/*
 * Defines an Adjust effect whose shader slice reduces each pixel to black or white by comparing
 * its weighted luminance with one half.
 */
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
    /// <summary>
    /// Turns pixels white when their luminance is at least 0.5 and black otherwise; alpha is kept.
    /// </summary>
    class BrightnessThreshold : NORDENEX.Base.HLSLModifier1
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
                // step returns 1 when its second argument is at least 0.5. Pure red gives 0.299
                // and turns black; pure green gives 0.587 and turns white.
                return "clr.rgb = step(0.5f, dot(clr.rgb, float3(0.299f, 0.587f, 0.114f)));";
            }
        }

        public override string GroupTitle
        {
            get
            {
                return "Adjust";
            }
        }

        public override string Title
        {
            get
            {
                return "Brightness threshold (50%)";
            }
        }
    }
}
