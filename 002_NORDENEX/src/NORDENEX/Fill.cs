/*
 * A GPU modifier that replaces every pixel's red, green and blue with three shader globals while
 * keeping alpha. Execute sets no shader values itself. Unless NoPrompt is set, it hands
 * EffectController and updateFunc to the Fill dialog; any result other than OK returns
 * ActionCanceled.
 */
using NORDENEX.Delegates;
using NORDENEX.Base;
using NORDENEX.Forms;


namespace NORDENEX
{
    namespace Modifiers
    {
        class Fill : HLSLModifier1
        {
            public override NORDENEX.NORDENEXReturnCode Execute(Document doc, int imageIndex, Base.Modifier.ExecuteFlags flags, Delegates.Basic updateFunc)
            {
                if ((flags & ExecuteFlags.NoPrompt) != ExecuteFlags.NoPrompt)
                {
                    using (NORDENEX.Forms.Fill dialog = new NORDENEX.Forms.Fill(EffectController, updateFunc))
                    {
                        if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        {
                            return NORDENEXReturnCode.ActionCanceled;
                        }
                    }
                }
                return NORDENEXReturnCode.Success;
            }

            public override string HLSLGlobalsDeclaration
            {
                get
                {
                    // These names must match the ones read by HLSLMainCodeSlice, because the slice
                    // uses them as declared here.
                    return "float g_red; float g_green; float g_blue;";
                }
            }

            public override string HLSLMainCodeSlice
            {
                get
                {
                    // Only r, g and b are assigned, so each pixel keeps its own alpha.
                    return "clr.r = g_red;\r\nclr.g = g_green;\r\nclr.b = g_blue;\r\n";
                }
            }


            public override string Title
            {
                get { return "Fill..."; }
            }
        }
    }
}
