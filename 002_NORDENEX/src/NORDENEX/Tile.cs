/*
 * A GPU modifier that repeats the image by multiplying texture coordinates by g_factor, starting
 * at 2. Execute pushes the current factor to the effect, keeps updateFunc and redraws once. Unless
 * NoPrompt is set, it opens a dialog whose FactorChanged callback sets the field and the shader
 * global and redraws on each change.
 */
using NORDENEX.Delegates;
using NORDENEX.Base;
using NORDENEX.Forms;


namespace NORDENEX
{
    namespace Modifiers
    {
        class Tile : HLSLModifier2
        {
            /// <summary>
            /// Persists between runs, so the next Execute starts from the last accepted factor.
            /// </summary>
            private float m_factor;
            private Delegates.Basic m_update;
            

            
            
            public Tile()
            {
                m_factor = 2;
            }

            public override NORDENEX.NORDENEXReturnCode Execute(Document doc, int imageIndex, Base.Modifier.ExecuteFlags flags, Delegates.Basic updateFunc)
            {
                this.EffectController.SetFloat("g_factor", m_factor);
                // Kept so FactorChanged can redraw; it must be set here before the dialog can call
                // back.
                m_update = new Basic(updateFunc);
                m_update();

                if ((flags & ExecuteFlags.NoPrompt) != ExecuteFlags.NoPrompt)
                {
                    // The dialog is disposed whichever way it closes. FactorChanged updates the
                    // preview live; a cancel puts the earlier factor back.
                    float factor = m_factor;
                    using (NORDENEX.Forms.Tile dialog = new NORDENEX.Forms.Tile(new ParameterAdjustment(FactorChanged), m_factor))
                    {
                        if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        {
                            m_factor = factor;
                            return NORDENEXReturnCode.ActionCanceled;
                        }
                    }
                }
                return NORDENEXReturnCode.Success;
            }

            /// <summary>
            /// Changes the field before the shader value so both agree when the redraw runs.
            /// </summary>
            private void FactorChanged(float newFactor)
            {
                m_factor = newFactor;
                EffectController.SetFloat("g_factor", m_factor);
                m_update();
            }

            public override string HLSLGlobalsDeclaration
            {
                get
                {
                    return "float g_factor;";
                }
            }

            public override string HLSLMainCodeSlice
            {
                get
                {
                    // With factor 2, coordinates 0 to 1 become 0 to 2, so the image spans each
                    // axis twice wherever sampling repeats it; a pixel at 0.75 samples 1.5.
                    return "clr = tex2D(ImageTextureSampler, tex * g_factor);";
                }
            }


            public override string Title
            {
                get { return "Tile..."; }
            }
        }
    }
}
