/*
 * Defines a Render effect whose shader slice scales colour by a product of sines over pixel
 * coordinates. This gives a brightness ripple between 0.8 and 1 times the original.
 */
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
    /// <summary>
    /// Darkens the image with a fine woven pattern of about four pixels.
    /// </summary>
    class Canvas : NORDENEX.Base.HLSLModifier1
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
                // The argument grows by 1.5 per pixel, so one sine period spans 2π / 1.5 ≈ 4.2
                // pixels. g_ImgWidth and g_ImgHeight turn texture coordinates into pixels.
                return "float2 p = tex * float2(g_ImgWidth, g_ImgHeight) * 1.5f;\n"
                    + "clr.rgb *= 0.9f + 0.1f * sin(p.x) * sin(p.y);";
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
                return "Canvas texture";
            }
        }
    }
}
