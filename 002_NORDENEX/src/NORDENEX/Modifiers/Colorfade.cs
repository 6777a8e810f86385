/*
 * Builds a two-colour gradient as an HLSL shader slice, which either replaces each pixel's RGB or
 * multiplies it by the gradient. Execute pushes the stored colours, direction and mode into the
 * effect and calls the update callback for a first render. Unless NoPrompt is set, it then opens a
 * dialog whose changes reach OptionChanged, which pushes them to the effect and re-renders live.
 * The stored settings change only when the dialog returns OK.
 */
using NORDENEX;
using NORDENEX.Base;
using NORDENEX.Forms;

namespace NORDENEX.Modifiers
{
    class Colorfade : NORDENEX.Base.HLSLModifier1
    {
        public Colorfade()
        {
            // The colours are packed uints, converted with float4.FromColor on each push to the
            // effect.
            clr1 = 0xFF000000;
            clr2 = 0xFFFFFFFF;
            dir = Colorfade.Direction.Horizontal;
            m_multiply = true;
            m_update = null;
            m_cff = null;
        }

        public override NORDENEXReturnCode Execute(Document doc, int imageIndex, NORDENEX.Base.Modifier.ExecuteFlags flags, NORDENEX.Delegates.Basic updateFunc)
        {
            this.EffectController.SetFloat4("clr1", DorvoTor.float4.FromColor(clr1));
            this.EffectController.SetFloat4("clr2", DorvoTor.float4.FromColor(clr2));
            this.EffectController.SetBoolean("Horizontal", dir == Direction.Horizontal);
            this.EffectController.SetBoolean("g_multiply", m_multiply);
            // Kept so OptionChanged can re-render while the dialog is open.
            m_update = updateFunc;
            updateFunc();

            // With NoPrompt the stored settings are used as they are and no dialog is shown.
            if ((flags & NORDENEX.Base.Modifier.ExecuteFlags.NoPrompt) == 0)
            {
                m_cff = new Forms.Colorfade(clr1, clr2, new NORDENEX.Delegates.Basic(OptionChanged));

                // On any result other than OK the dialog is disposed and the stored settings stay
                // unchanged.
                if (m_cff.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    m_cff.Dispose();
                    m_cff = null;
                    return NORDENEXReturnCode.ActionCanceled;
                }

                clr1 = m_cff.Color1;
                clr2 = m_cff.Color2;
                dir = m_cff.Direction;
                m_multiply = m_cff.MultiplyMode;

                m_cff.Dispose();
                m_cff = null;
            }
            return NORDENEXReturnCode.Success;
        }

        public override System.Drawing.Bitmap Icon
        {
            get { return MainPlugin.Properties.Resources.fade; }
        }

        public override string HLSLGlobalsDeclaration
        {
            // These names must match the strings given to SetFloat4 and SetBoolean, or those
            // values never reach the shader.
            get { return @"bool Horizontal;bool g_multiply;float4 clr1;float4 clr2;"; }
        }

        public override string HLSLMainCodeSlice
        {
            get
            {
                // tex.x drives the horizontal blend and tex.y the vertical one; with clr1.r 0.2,
                // clr2.r 1.0 and tex.x 0.5 the factor is 0.6, so multiply mode scales red by 0.6
                // and replace mode sets it to 0.6.
                return @"if (g_multiply) {
   if (Horizontal) {clr.rgb *= lerp(clr1.rgb, clr2.rgb, tex.x);}
   else {clr.rgb *= lerp(clr1.rgb, clr2.rgb, tex.y);}
} else {
   if (Horizontal){
   clr.rgb = lerp(clr1.rgb, clr2.rgb, tex.x);
   }
   else {clr.rgb = (tex.y * clr2.rgb + (1.0f - tex.y) * clr1.rgb);}
}";
            }
        }

        void OptionChanged()
        {
            // Ignores callbacks when no dialog is held in m_cff.
            if (m_cff == null)
            {
                return;
            }

            // The values come from the dialog here, not from the stored settings, which Execute
            // copies back only on OK.
            this.EffectController.SetFloat4("clr1", DorvoTor.float4.FromColor(m_cff.Color1));
            this.EffectController.SetFloat4("clr2", DorvoTor.float4.FromColor(m_cff.Color2));
            this.EffectController.SetBoolean("Horizontal", m_cff.Direction == Direction.Horizontal);
            this.EffectController.SetBoolean("g_multiply", m_cff.MultiplyMode);
            if (m_update != null)
            {
                m_update();
            }
        }


        public override string Title
        {
            get { return "Colorfade..."; }
        }

        uint clr1;
        uint clr2;
        private Direction dir;
        private bool m_multiply;
        private NORDENEX.Delegates.Basic m_update;
        private Forms.Colorfade m_cff;

        public enum Direction
        {
            Horizontal,
            Verticle
        }
    }
}
