/*
 * A GPU modifier that copies the left half of the image onto the right half, mirrored, by
 * reflecting texture coordinates before sampling.
 */
using NORDENEX.Delegates;
using NORDENEX.Base;
using NORDENEX.Forms;


namespace NORDENEX
{
    namespace Modifiers
    {
        /// <summary>
        /// Mirror with no parameters, so Execute has nothing to set and returns Success.
        /// </summary>
        class MirrorXLeft : HLSLModifier1
        {
            public override NORDENEXReturnCode Execute(Document doc, int imageIndex, Base.Modifier.ExecuteFlags flags, Delegates.Basic updateFunc)
            {
                return NORDENEXReturnCode.Success;
            }

            public override string HLSLMainCodeSlice
            {
                get
                {
                    // A coordinate past the middle is reflected, so tex.x = 0.8 samples 0.2; x =
                    // 0.5 and below sample their own position. The colour is then read again at
                    // the new coordinate.
                    return "if (tex.x > 0.5f) {tex.x = 1.0f - tex.x;}\nclr = tex2D(ImageTextureSampler, tex);";
                }
            }

            public override string GroupTitle
            {
                get
                {
                    return "Mirror";
                }
            }

            public override string Title
            {
                get { return "Left side over right side"; }
            }
        }
    }
}
