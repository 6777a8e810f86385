/*
 * Defines a Blur effect whose shader slice averages each pixel with its right, lower and
 * lower-right neighbours, one pixel apart in texture space.
 */
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
    /// <summary>
    /// Resamples the image half a pixel right and down: each output is the mean of a 2x2 block.
    /// </summary>
    class Resample : NORDENEX.Base.HLSLModifier2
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
                // d is one pixel in texture coordinates, so 1/256 for a 256-pixel width. Along the
                // last column and row the extra samples lie outside the image, so their colour
                // depends on the sampler's addressing mode.
                return "float2 d = 1.0f / float2(g_ImgWidth, g_ImgHeight);\n"
                    + "clr = (tex2D(ImageTextureSampler, tex) + tex2D(ImageTextureSampler, tex + float2(d.x, 0.0f)) + tex2D(ImageTextureSampler, tex + float2(0.0f, d.y)) + tex2D(ImageTextureSampler, tex + d)) * 0.25f;";
            }
        }

        public override string GroupTitle
        {
            get
            {
                return "Blur";
            }
        }

        public override string Title
        {
            get
            {
                return "Resample (half pixel shift)";
            }
        }
    }
}
