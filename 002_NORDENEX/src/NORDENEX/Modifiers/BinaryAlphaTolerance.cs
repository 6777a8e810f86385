/*
 * Forces the alpha channel to fully transparent or fully opaque on the GPU, using a tolerance the
 * user can tune while watching the result. Execute loads the stored tolerance into the shader
 * global g_tol, keeps the host's update delegate and redraws. Unless NoPrompt is set, it then
 * opens a dialog. That dialog calls ToleranceChange, which rewrites g_tol and redraws through the
 * kept delegate, so ToleranceChange depends on Execute having stored that delegate first.
 */
using System;

using NORDENEX;
using NORDENEX.Base;
using Delegates = NORDENEX.Delegates;
using Forms = NORDENEX.Forms;

namespace NORDENEX.Modifiers
{
    class BinaryAlphaTolerance : NORDENEX.Base.HLSLModifier1
    {
        /// <summary>
        /// This tolerance persists between runs and starts at 0.5. A canceled dialog does not
        /// restore it, so the last value the dialog sent is kept.
        /// </summary>
        float m_tolerance;
        Delegates.Basic m_update;

        public BinaryAlphaTolerance() {
            m_tolerance = 0.5f;
            m_update = null;
        }

        public override NORDENEXReturnCode Execute(Document doc, int imageIndex, ExecuteFlags flags, Delegates.Basic updateFunc)
        {
            // The global is set before the first update so the preview uses the current tolerance.
            EffectController.SetFloat("g_tol", m_tolerance);

            m_update = updateFunc;
            m_update.Invoke();

            // Only runs without NoPrompt show the dialog; the using block disposes it on both the OK
            // and the cancel paths.
            if ((flags & ExecuteFlags.NoPrompt) != ExecuteFlags.NoPrompt) {
                using (Forms.AlphaTolerance f = new Forms.AlphaTolerance(ToleranceChange, m_tolerance))
                {
                    if (f.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        return NORDENEXReturnCode.ActionCanceled;
                }
            }

            return NORDENEXReturnCode.Success;
        }

        public override String GroupTitle
        {
            get { return "Alpha"; }
        }

        public override String HLSLGlobalsDeclaration
        {
            get { return "float g_tol;"; }
        }

        public override String HLSLMainCodeSlice
        {
            // The comparison is strict. With g_tol at 0.5, an alpha of exactly 0.5 becomes 0,
            // while 0.51 becomes 1.
            get { return "if (clr.a > g_tol) {clr.a = 1.0f;}\r\nelse {clr.a = 0.0f;}"; }
        }

        public override String Title { get { return "Convert alpha channel to binary (tolerance)..."; } }

        public void ToleranceChange(float newTol)
        {
            m_tolerance = newTol;
            EffectController.SetFloat("g_tol", m_tolerance);

            m_update.Invoke();
        }
    }
}
