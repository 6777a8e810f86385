/*
 * Shifts each pixel's RGB away from a tolerance level in proportion to its own brightness, as an
 * HLSL shader slice. Execute pushes the stored tolerance and amount into the effect and renders
 * once; unless NoPrompt is set, a dialog then reports slider changes through ToleranceChange and
 * AmountChange, which store, push and re-render immediately.
 */
using NORDENEX;
using NORDENEX.Base;
using NORDENEX.Forms;
using NORDENEX.Delegates;

namespace NORDENEX.Modifiers
{
    class Contrast : NORDENEX.Base.HLSLModifier1
    {
        public Contrast()
        {
            m_update = null;
            m_tol = 0.5f;
            m_adj = 0.1f;
        }

        /// <summary>
        /// Calls m_update with no null check, so it depends on Execute having stored the callback
        /// first.
        /// </summary>
        public void AmountChange(float newAmount)
        {
            m_adj = newAmount;
            this.EffectController.SetFloat("g_adj", m_adj);
            m_update();
        }

        public override NORDENEXReturnCode Execute(Document doc, int imageIndex, NORDENEX.Base.Modifier.ExecuteFlags flags, Delegates.Basic updateFunc)
        {
            this.EffectController.SetFloat("g_tol", m_tol);
            this.EffectController.SetFloat("g_adj", m_adj);
            m_update = updateFunc;
            m_update();

            if ((flags & Modifier.ExecuteFlags.NoPrompt) != Modifier.ExecuteFlags.NoPrompt)
            {
                // The using block disposes the form on both the cancel and the OK path.
                using (NORDENEX.Forms.Contrast cform = new NORDENEX.Forms.Contrast(m_tol, m_adj,
                    new NORDENEX.Delegates.ParameterAdjustment(ToleranceChange),
                    new NORDENEX.Delegates.ParameterAdjustment(AmountChange)))
                {
                    if (cform.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return NORDENEXReturnCode.ActionCanceled;
                    }
                }
            }
            return NORDENEXReturnCode.Success;
        }

        public override string GroupTitle
        {
            get { return "Adjust"; }
        }

        public override string HLSLGlobalsDeclaration
        {
            get { return "float g_tol; float g_adj;"; }
        }

        public override string HLSLMainCodeSlice
        {
            // With g_tol 0.5 and g_adj 0.1, a grey of 0.9 gains 0.04 and becomes 0.94, while a
            // grey of 0.1 loses 0.04 and becomes 0.06.
            get { return "float b = (clr.r + clr.g + clr.b) / 3.0f; \nclr.rgb += ((b - g_tol) * g_adj);"; }
        }

        public override string Title
        {
            get { return "Contrast..."; }
        }

        /// <summary>
        /// Like AmountChange, this depends on m_update being set by Execute.
        /// </summary>
        void ToleranceChange(float newTolerance)
        {
            m_tol = newTolerance;
            this.EffectController.SetFloat("g_tol", m_tol);
            m_update();
        }

        private float m_tol;
        private float m_adj;
        private NORDENEX.Delegates.Basic m_update;
    }
}
