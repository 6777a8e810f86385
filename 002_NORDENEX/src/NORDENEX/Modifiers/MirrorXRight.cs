/*
 * Mirrors the right half of the image onto the left half through a shader fragment, with Execute
 * only reporting success.
 */
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
    class MirrorXRight : NORDENEX.Base.HLSLModifier1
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
                // Texture x runs from 0 to 1; a coordinate left of the middle is reflected, so 0.2
                // samples 0.8, and the colour is re-read from the image at the new position while
                // the right half keeps its own pixels.
                return "if (tex.x < 0.5f) {tex.x = 1.0f - tex.x;}\n" +
                    "clr = tex2D(ImageTextureSampler, tex);";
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
            get
            {
                return "Right side over left side";
            }
        }
    }
}
