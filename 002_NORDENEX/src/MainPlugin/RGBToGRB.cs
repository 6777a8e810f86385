/*
 * A GPU channel-swap modifier that exchanges the red and green channels of every pixel through an
 * HLSL slice; Execute prompts for nothing and returns Success.
 */
namespace MainPlugin
{
    namespace GPUMods
    {
        class RGBToGRB : NORDENEX.Base.HLSLModifier1
        {
            public override NORDENEX.NORDENEXReturnCode Execute(NORDENEX.Document doc, int imageIndex, NORDENEX.Base.Modifier.ExecuteFlags flags, NORDENEX.Delegates.Basic updateFunc)
            {
                return NORDENEX.NORDENEXReturnCode.Success;
            }

            public override string GroupTitle
            {
                get
                {
                    return "Channel swap";
                }
            }


            public override string HLSLMainCodeSlice
            {
                get
                {
                    // Red is held in c while green is copied into it, then goes to green; blue and
                    // alpha are left as they were.
                    return "float c = clr.r; clr.r = clr.g; clr.g = c;";
                }
            }


            public override string Title
            {
                get { return "RGB to GRB"; }
            }
        }
    }
}
