/*
 * Defines a Render effect whose shader slice paints opaque black over pixels whose position modulo
 * 8 falls below 1 on either axis.
 */
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
    /// <summary>
    /// Draws opaque black lines along every eighth row and column.
    /// </summary>
    class Grid : NORDENEX.Base.HLSLModifier1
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
                // In a 64-pixel-wide image, pixel columns 0, 8, 16 and so on satisfy p.x < 1,
                // giving one-pixel lines. Alpha is forced to 1 there.
                return "float2 p = fmod(tex * float2(g_ImgWidth, g_ImgHeight), 8.0f);\n"
                    + "if (p.x < 1.0f || p.y < 1.0f) {clr = float4(0.0f, 0.0f, 0.0f, 1.0f);}";
            }
        }

        public override string GroupTitle
        {
            get
            {
                return "Render";
            }
        }

        public override string Title
        {
            get
            {
                return "Grid (8 pixels)";
            }
        }
    }
}
