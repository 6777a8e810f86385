/*
 * A shader-only modifier paired with FlipX. Execute does nothing and returns Success, so all of
 * the effect comes from the HLSL slice. The slice negates the texture coordinate before the
 * sampler is read.
 */
using NORDENEX.Delegates;

namespace NORDENEX.Modifiers
{
    class FlipY : NORDENEX.Base.HLSLModifier2
    {
        public override NORDENEXReturnCode Execute(Document doc, int imageIndex, ExecuteFlags flags, Basic updateFunc)
        {
            return NORDENEXReturnCode.Success;
        }

        public override string HLSLMainCodeSlice
        {
            // Negates only the y texture coordinate, which is the vertical counterpart of FlipX's
            // x negation. The sample into clr is then taken at that negated position.
            get { return "tex.y *= -1.0f;\r\nclr = tex2D(ImageTextureSampler, tex);"; }
        }

        public override string GroupTitle
        {
            get { return "Rotate / Flip"; }
        }

        public override string Title
        {
            get { return "Flip verticle"; }
        }
    }
}
