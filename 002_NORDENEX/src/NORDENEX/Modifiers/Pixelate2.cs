/*
 * Defines a Distort effect whose shader slice averages four samples inside each 8-by-8 pixel
 * block, so every pixel of the block gets the same colour.
 */
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
    /// <summary>
    /// Fills each 8x8 block with the mean of four samples spread over the block.
    /// </summary>
    class Pixelate2 : NORDENEX.Base.HLSLModifier2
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
                // b is the block's corner in texture space. The samples sit a quarter and three
                // quarters of the way across the block on each axis, which for 8 pixels is 2 and 6
                // pixels in. The sum is then multiplied by 0.25.
                return "float2 n = float2(g_ImgWidth, g_ImgHeight) / 8.0f;\n"
                    + "float2 b = floor(tex * n) / n;\n"
                    + "clr = (tex2D(ImageTextureSampler, b + 0.25f / n) + tex2D(ImageTextureSampler, b + float2(0.75f, 0.25f) / n) + tex2D(ImageTextureSampler, b + float2(0.25f, 0.75f) / n) + tex2D(ImageTextureSampler, b + 0.75f / n)) * 0.25f;";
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
                return "Pixelate (8 pixels, averaged)";
            }
        }
    }
}
