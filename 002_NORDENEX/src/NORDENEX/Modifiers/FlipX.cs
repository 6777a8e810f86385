/*
 * FlipX and FlipY are shader-only modifiers. Execute does no work of its own and reports success.
 * The image is transformed by the HLSL slice, which changes the texture coordinate before sampling
 * into clr.
 */
using NORDENEX.Delegates;

namespace NORDENEX.Modifiers
{
    class FlipX : NORDENEX.Base.HLSLModifier2
    {
        public override NORDENEXReturnCode Execute(Document doc, int imageIndex, ExecuteFlags flags, Basic updateFunc)
        {
            return NORDENEXReturnCode.Success;
        }

        public override string HLSLMainCodeSlice
        {
            // Negates only the x texture coordinate and leaves y unchanged. The sampler is then
            // read at the negated position, which is what turns the horizontal axis around.
            get { return "tex.x *= -1.0f;\r\nclr = tex2D(ImageTextureSampler, tex);"; }
        }

        public override string GroupTitle
        {
            get { return "Rotate / Flip"; }
        }

        public override string Title
        {
            get { return "Flip horizontal"; }
        }
    }
}
