/*
 * Adjusts the alpha channel through a shader fragment: alpha is either replaced by g_alpha or
 * shifted by it and clamped to 0 to 1. Execute pushes the current amount and mode into the effect,
 * keeps the caller's update callback and runs it once for a preview, then, unless NoPrompt is set,
 * shows a dialog whose callbacks change the fields, the effect values and the preview live.
 */
using System.Windows.Forms;
using NORDENEX.Base;
using NORDENEX.Delegates;

namespace NORDENEX.Modifiers
{
    class AdjustAlpha : NORDENEX.Base.HLSLModifier1
    {
        /// <summary>
        /// Alpha amount in the 0 to 1 range the shader uses; the default 128/255 is about 0.502.
        /// </summary>
        private float m_amount;
        private bool m_absolute;
        
        private NORDENEX.Delegates.Basic m_update;
        
        
        public AdjustAlpha()
        {
            m_absolute = true;
            m_amount = 128 / 255.0f;
            m_update = null;
        }

        public override NORDENEXReturnCode Execute(NORDENEX.Document doc, int imageIndex, NORDENEX.Base.Modifier.ExecuteFlags flags, NORDENEX.Delegates.Basic updateFunc)
        {
            EffectController.SetBoolean("g_absolute", m_absolute);
            EffectController.SetFloat("g_alpha", m_amount);
            
            m_update = updateFunc;
            
            m_update();
            
            if ((flags & NORDENEX.Base.Modifier.ExecuteFlags.NoPrompt) == 0)
            {
                // Cancel returns ActionCanceled; effect values last set by the callbacks are not
                // reset here.
                if (new NORDENEX.Forms.AdjustAlpha(m_amount, m_absolute, new ParameterAdjustment(OnAmountChange), new NORDENEXNotifyEvent(OnModeChange)).ShowDialog() != DialogResult.OK)
                {
                    return NORDENEXReturnCode.ActionCanceled;
                }
            }
            
            return NORDENEXReturnCode.Success;
        }

        public override string GroupTitle
        {
            get
            {
                return "Adjust";
            }
        }

        /// <summary>
        /// These names must match the ones Execute and the callbacks pass to EffectController.
        /// </summary>
        public override string HLSLGlobalsDeclaration
        {
            get
            {
                return "bool g_absolute; float g_alpha;";
            }
        }

        public override string HLSLMainCodeSlice
        {
            get
            {
                // In relative mode, alpha 0.3 plus 0.5 gives 0.8, while 0.7 plus 0.5 gives 1.2,
                // which saturate clamps to 1.0.
                return "if (g_absolute) " + 
                    "{clr.a = g_alpha;}\nelse {clr.a = saturate(clr.a + g_alpha);}";
            }
        }
        
        private void OnAmountChange(float newAmount)
        {
            m_amount = newAmount;
            EffectController.SetFloat("g_alpha", m_amount);
            m_update();
        }
        
        /// <summary>
        /// The dialog reports the mode as an object that must be a boxed bool, or the cast throws.
        /// </summary>
        private void OnModeChange(object o)
        {
            m_absolute = (bool)o;
            EffectController.SetBoolean("g_absolute", m_absolute);
            m_update();
        }
                
        public override string Title
        {
            get
            {
                return "Alpha values...";
            }
        }
    }
}
