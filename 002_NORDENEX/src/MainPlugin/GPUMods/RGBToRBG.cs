/*
 * Supplies an HLSL code slice that swaps the green and blue channels of clr, listed under the
 * "Channel swap" group, while its Execute override does no pixel work.
 */
using System.Windows.Forms;

using NORDENEX;
using NORDENEX.Base;

namespace MainPlugin.GPUMods
{
    class RGBToRBG : HLSLModifier1
    {
        public override NORDENEXReturnCode Execute(
            Document doc,
            int imageIndex,
            NORDENEX.Base.Modifier.ExecuteFlags flags,
            NORDENEX.Delegates.Basic updateFunc)
        {
            // Returns Success without touching the image here.
            return NORDENEXReturnCode.Success;
        }

        public override string GroupTitle
        {
            get { return "Channel swap"; }
        }

        public override string HLSLMainCodeSlice
        {
            // The temporary c keeps the old green value so it is not lost when blue overwrites it;
            // red and alpha stay unchanged.
            get { return "float c = clr.g; clr.g = clr.b; clr.b = c;"; }
        }

        public override string Title
        {
            get { return "RGB to RBG"; }
        }
    }
}
