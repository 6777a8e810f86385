/*
 * Defines a Distort effect whose shader slice snaps each texture coordinate to the centre of its
 * 8-by-8 pixel block before sampling.
 */
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
    /// <summary>
    /// Fills each 8x8 block with the colour at its centre.
    /// </summary>
    class Pixelate : NORDENEX.Base.HLSLModifier2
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
                // n counts blocks per axis. A 64-pixel width gives n.x = 8, and tex.x = 0.3 falls
                // in block 2, which is sampled at (2 + 0.5) / 8 = 0.3125.
                return "float2 n = float2(g_ImgWidth, g_ImgHeight) / 8.0f;\n"
                    + "clr = tex2D(ImageTextureSampler, (floor(tex * n) + 0.5f) / n);";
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
                return "Pixelate (8 pixels)";
            }
        }
    }
}
