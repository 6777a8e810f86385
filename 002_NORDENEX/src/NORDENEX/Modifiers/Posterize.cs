/*
 * Defines an Adjust effect whose shader slice quantises each colour channel to four evenly spaced
 * values, leaving alpha alone.
 */
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
    /// <summary>
    /// Reduces each colour channel to four levels: 0, 1/3, 2/3 and 1.
    /// </summary>
    class Posterize : NORDENEX.Base.HLSLModifier1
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
                // Using 3.999 instead of 4 keeps a channel of 1 at level 3 (3.999 floors to 3,
                // giving 1). A channel of 0.5 gives floor(1.9995) = 1, which is 1/3.
                return "clr.rgb = floor(clr.rgb * 3.999f) / 3.0f;";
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
                return "Posterize (4 levels)";
            }
        }
    }
}
