/*
 * Defines an Adjust effect whose one-line shader slice adds a constant to the colour channels and
 * leaves alpha alone.
 */
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
    /// <summary>
    /// Raises red, green and blue by a fixed 0.1, clamped to 1.
    /// </summary>
    class Brightness : NORDENEX.Base.HLSLModifier1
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
                // saturate clamps to 0 to 1, so a channel of 0.95 becomes 1 rather than 1.05, and
                // 0.5 becomes 0.6.
                return "clr.rgb = saturate(clr.rgb + 0.1f);";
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
                return "Brighten (+10%)";
            }
        }
    }
}
