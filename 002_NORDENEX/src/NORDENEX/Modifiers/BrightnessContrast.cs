/*
 * Defines an Adjust effect whose shader slice applies contrast and brightness to the colour
 * channels in one expression, leaving alpha untouched.
 */
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
    /// <summary>
    /// Stretches the channels 1.2 times around mid grey, then lifts them by 0.05.
    /// </summary>
    class BrightnessContrast : NORDENEX.Base.HLSLModifier1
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
                // The 0.55 is mid grey plus the lift. So 0.25 maps to −0.25 × 1.2 + 0.55 = 0.25,
                // and 0.9 maps to 1.03, which is clamped to 1.
                return "clr.rgb = saturate((clr.rgb - 0.5f) * 1.2f + 0.55f);";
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
                return "Brightness and contrast (+5%, +20%)";
            }
        }
    }
}
