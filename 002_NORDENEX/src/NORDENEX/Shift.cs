/*
 * A GPU modifier that shifts the image by sampling each pixel at its texture coordinate plus an
 * offset (g_x, g_y). The offsets live in fields, so each Execute starts from the last accepted
 * values, beginning at half the image in each direction. Execute pushes both offsets to the
 * effect, keeps updateFunc and redraws once. Unless NoPrompt is set, it then opens a dialog whose
 * callbacks, XChange and YChange, each update a field and its shader global and redraw.
 */
using NORDENEX.Delegates;
using NORDENEX.Base;
using NORDENEX.Forms;


namespace NORDENEX
{
    namespace Modifiers
    {
        class Shift : HLSLModifier2
        {
            private float x;
            private float y;
            /// <summary>
            /// Stored so the dialog callbacks can redraw. Execute must set it before XChange or
            /// YChange run, because they call it without a check.
            /// </summary>
            private Delegates.Basic m_update;
            

            
            
            public Shift()
            {
                x = 0.5f;
                y = 0.5f;
            }

            public override NORDENEX.NORDENEXReturnCode Execute(Document doc, int imageIndex, Base.Modifier.ExecuteFlags flags, Delegates.Basic updateFunc)
            {
                this.EffectController.SetFloat("g_x", x);
                this.EffectController.SetFloat("g_y", y);
                m_update = new Basic(updateFunc);
                // Redraws before the dialog opens, so the preview already shows the current
                // offsets.
                m_update();

                if ((flags & ExecuteFlags.NoPrompt) != ExecuteFlags.NoPrompt)
                {
                    // The callbacks change the offset and redraw the preview while the dialog is
                    // still open; a cancel puts the earlier offsets back.
                    float x0 = x, y0 = y;
                    using (Forms.Shift dialog = new Forms.Shift(x, y, new ParameterAdjustment(XChange), new ParameterAdjustment(YChange)))
                    {
                        if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        {
                            x = x0;
                            y = y0;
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
                    return "float g_x, g_y;";
                }
            }

            public override string HLSLMainCodeSlice
            {
                get
                {
                    // With g_x = 0.25, the pixel at x = 0.5 shows the source colour from x = 0.75,
                    // so content moves toward lower coordinates.
                    return "clr = tex2D(ImageTextureSampler, float2(tex.x+g_x, tex.y+g_y));";
                }
            }


            public override string Title
            {
                get { return "Shift..."; }
            }

            /// <summary>
            /// Keeps the field, the shader global and the preview in step on every dialog change;
            /// YChange does the same for y.
            /// </summary>
            private void XChange(float newx)
            {
                this.x = newx;
                EffectController.SetFloat("g_x", x);
                m_update();
            }

            private void YChange(float newy)
            {
                this.y = newy;
                EffectController.SetFloat("g_y", y);
                m_update();
            }
        }
    }
}
