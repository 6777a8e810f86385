/*
 * Puts a fixed two-part vertical gradient on the image, driven only by the texture's y coordinate,
 * through its shader fragment. Execute has no parameters or dialog to set up.
 */
using System;

using NORDENEX;
using NORDENEX.Base;
using Delegates = NORDENEX.Delegates;

namespace MainPlugin.GPUMods
{
    class OutlookGradient1 : HLSLModifier1
    {
        public override NORDENEXReturnCode Execute(Document doc, int imageIndex, ExecuteFlags flags, Delegates.Basic updateFunc)
        {
            // Returns Success without calling the update delegate and without a dialog; all the work
            // is in the shader slice.
            return NORDENEXReturnCode.Success;
        }
        public override String HLSLMainCodeSlice
        {
            get
            {
            // Red stays at 1 and alpha is not changed. At tex.y 0, f is 0, so green is 0.851 and
            // blue is 0.666. At tex.y 1, the else ramp gives f = (1 - 0.6) * 2.5 = 1, so green is
            // 0.882 and blue is 0.478.
            return "if (tex.y < 0.4f) {" +
            "float f = tex.y * 2.5f; \n" +
            "   clr.r = 1.0f; clr.g = 0.851f - f*0.118f; clr.b = 0.666f - f*0.235f;}\n" +
            "else {float f = (tex.y - 0.6f) * 2.5f; \n" +
            "   clr.r = 1.0f; clr.g = 0.671f + f*0.211f; clr.b = 0.247f + f*0.231f;}";
            }
        }
        public override string Title { get { return "Microsoft Outlook style button gradient"; } }
        public override string GroupTitle { get { return "Render"; } }
    }
}
