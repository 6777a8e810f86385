/*
 * Blurs the image on the GPU with a 3x3 weighted kernel, and the user chooses how many passes to
 * apply. Execute computes one-texel offsets from the image size, sends them and the stored kernel
 * to the shader, keeps the update delegate and redraws. Unless NoPrompt is set, it then shows a
 * dialog whose pass-count callback updates PassCount and redraws. The kernel lives in m_Matrix and
 * is re-sent to g_M on every Execute.
 */
using System;

using NORDENEX.Base;
using Delegates = NORDENEX.Delegates;
using NORDENEX.Forms;

namespace NORDENEX.Modifiers
{
    class SimpleBlur : NORDENEX.Base.HLSLModifier2
    {
        public override NORDENEXReturnCode Execute(Document doc, int imageIndex, ExecuteFlags flags, Delegates.Basic updateFunc)
        {
            int w = doc.Images.GetWidth(imageIndex);
            int h = doc.Images.GetHeight(imageIndex);
            // These are one-texel steps in normalized texture coordinates. A 512-pixel-wide image,
            // for example, gives dx = 1/512.
            EffectController.SetFloat("dx", 1.0f / w);
            EffectController.SetFloat("dy", 1.0f / h);
            EffectController.SetFloats("g_M", m_Matrix);

            m_update = updateFunc;
            m_update.Invoke();

            if ((flags & ExecuteFlags.NoPrompt) == 0) {
                // The dialog is disposed whichever way it closes.
                using (NORDENEX.Forms.SimpleBlur f = new NORDENEX.Forms.SimpleBlur(OnPassCountChange, m_passCount)) {
                    if (f.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        return NORDENEXReturnCode.ActionCanceled;
                }
            }

            return NORDENEXReturnCode.Success;
        }

        public override String HLSLGlobalsDeclaration { get {
            return "float g_M[9]; float dx; float dy;";
        } }
        public override String HLSLMainCodeSlice { get {
            // Kernel entry i samples column i % 3 and row i / 3, so g_M is row-major; i = 5, for
            // example, samples (tex.x + dx, tex.y). Only rgb is rebuilt, so alpha keeps whatever
            // clr already held.
            return "float Mx[3] = {tex.x - dx, tex.x, tex.x + dx};" +
                    "\nfloat My[3] = {tex.y - dy, tex.y, tex.y + dy};" +
                    "\nclr.rgb = 0.0f;" +
                    "\nfor (int i=0; i<9; i++) {" +
                    "\nclr.rgb += g_M[i] * tex2D(ImageTextureSampler, float2(Mx[i%3],My[i/3])).rgb;" +
                    "\n}";
        } }

        void MatrixChange(object o)
        {
            float[] a = ((float[])o);

            EffectController.SetFloats("g_M", a);
            // A copy is kept so the next Execute sends the same kernel again. The copy length is
            // a.Length, so an array longer than 9 makes Array.Copy throw after g_M has already
            // been set.
            Array.Copy(a, m_Matrix, a.Length);

            m_update.Invoke();
        }

        void OnPassCountChange(int i) {
            // PassCount reports this new value on the redraw that follows.
            m_passCount = i;
            m_update.Invoke();
        }

        float[] m_Matrix = new float[9];
        int m_passCount;
        Delegates.Basic m_update;

        public SimpleBlur()
        {
            m_update = null;
            // The default kernel is the 1-2-1 binomial divided by 16. Its weights sum to 1 (4 ×
            // 0.0625 + 4 × 0.125 + 0.25), so overall brightness is kept.
            m_Matrix[0] = 0.0625f; m_Matrix[1] = 0.125f; m_Matrix[2] = 0.0625f;
            m_Matrix[3] = 0.125f;  m_Matrix[4] = 0.25f;  m_Matrix[5] = 0.125f;
            m_Matrix[6] = 0.0625f; m_Matrix[7] = 0.125f; m_Matrix[8] = 0.0625f;
            m_passCount = 1;
        }

        public override int PassCount { get { return m_passCount; } }
        public override String Title { get { return "Simple blur..."; } }
    }
}
