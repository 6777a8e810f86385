/*
 * Shifts hue, saturation and value through a pixel shader whose three offsets are stored in
 * fields. Execute pushes the current offsets to the effect and keeps the caller's update callback.
 * It redraws once, then unless NoPrompt is set it opens HSVAdjust with three change handlers and
 * the current values. Each handler stores its new offset, sets the matching shader global and
 * calls the kept callback. Because the handlers call m_update, they depend on Execute having
 * stored it before the dialog opens.
 */
using NORDENEX;
using NORDENEX.Forms;
using NORDENEX.Delegates;

namespace NORDENEX.Modifiers
{
    class HSV : NORDENEX.Base.HLSLModifier1
    {
        /// <summary>
        /// These are offsets added in the shader, not absolute values. Hue is in degrees.
        /// Saturation and value are added before clamping to 0..1.
        /// </summary>
        float m_h, m_s, m_v;
        /// <summary>
        /// Set by Execute and called by the three change handlers after every slider change. It
        /// stays null until Execute runs.
        /// </summary>
        Basic m_update;

        public HSV()
        {
            m_h = 0f;
            m_s = 0f;
            m_v = 0f;
            m_update = null;
        }

        public override NORDENEXReturnCode Execute(Document doc, int imageIndex, ExecuteFlags flags, Basic updateFunc)
        {
            EffectController.SetFloat("g_hAdd", m_h);
            EffectController.SetFloat("g_sAdd", m_s);
            EffectController.SetFloat("g_vAdd", m_v);
            // Must be stored before HSVAdjust is created, because the dialog's handlers call
            // m_update on every change.
            m_update = updateFunc;
            updateFunc();

            // With NoPrompt the offsets already in the fields are used without asking. A cancelled
            // dialog returns ActionCanceled.
            if ((flags & ExecuteFlags.NoPrompt) == 0)
            {
                HSVAdjust dlg = new HSVAdjust(HueChange, SatChange, ValueChange, m_h, m_s, m_v);
                if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return NORDENEXReturnCode.ActionCanceled;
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
            get { return "float g_hAdd; float g_sAdd; float g_vAdd;"; }
        }

        public override string HLSLMainCodeSlice
        {
            get 
            {
                // Converts clr to HSV with hue in 0..360, adds the offsets, and converts back by
                // 60-degree sector. A gray pixel (mx == mn) has no hue, so it only gets g_vAdd,
                // without clamping. Saturation and value are clamped with saturate, while hue is
                // wrapped by a single 360. For example, with (1, 0.5, 0) and g_hAdd 90, hue is 30
                // and becomes 120. Then h is 2, hi is 2 and f is 0, so p = 0, q = 1 and t = 0, and
                // the pixel becomes (0, 1, 0).
                return "float mx = max(max(clr.r, clr.g), clr.b);\n" +
"float mn = min(min(clr.r, clr.g), clr.b);\n" +
"if (mx == mn) { clr.rgb += g_vAdd; }\n" +
"else{\n" +
"   float h;" +
"   if (mx == clr.r && clr.g >= clr.b)\n" +
"   {" +
"       h = (60.0f * (clr.g - clr.b) / (mx - mn));" +
"   }" +
"   else if (mx == clr.r && clr.g < clr.b)" +
"   {" +
"       h = 60.0f * (clr.g - clr.b) / (mx - mn) + 360.0f;" +
"   }" +
"   else if (mx == clr.g)" +
"   {" +
"       h = 60.0f * (clr.b - clr.r) / (mx - mn) + 120.0f;" +
"   }" +
"   else { h = 60.0f * (clr.r - clr.g) / (mx - mn) + 240.0f; }\n" +
"   float s = 1.0f - (mn / mx);\n" +
"   s = saturate(s+g_sAdd);\n" +
"   mx = saturate(mx+g_vAdd);\n" +
"   h += g_hAdd;\n" +
"   if (h < 0.0f)" +
"   {h += 360.0f;}\n" +
"   else if (h >= 360.0f)" +
"   {h -= 360.0f;}\n" +
"   h /= 60.0f;\n" +
"   float hi = floor(h);\n" +
"   float f = h - floor(h);\n" +
"   float p = mx * (1.0f - s);\n" +
"   float q = mx * (1.0f - f * s);\n" +
"   float t = mx * (1.0f - (1.0f - f) * s);\n" +
"   if (hi == 0.0f) {clr.rgb = float3(mx,t,p);}\n" +
"   else if (hi == 1.0f) {clr.rgb = float3(q,mx,p);}\n" +
"   else if (hi == 2.0f) {clr.rgb = float3(p,mx,t);}\n" +
"   else if (hi == 3.0f) {clr.rgb = float3(p,q,mx);}\n" +
"   else if (hi == 4.0f) {clr.rgb = float3(t,p,mx);}\n" +
"   else {clr.rgb = float3(mx,p,q);}\n" +
"}";
            }
        }

        /// <summary>
        /// HueChange, SatChange and ValueChange each follow the same three steps: store the offset,
        /// set its shader global, and redraw through m_update.
        /// </summary>
        private void HueChange(float newHue)
        {
            m_h = newHue;
            EffectController.SetFloat("g_hAdd", m_h);
            m_update();
        }
        private void SatChange(float newSat)
        {
            m_s = newSat;
            EffectController.SetFloat("g_sAdd", m_s);
            m_update();
        }
        private void ValueChange(float newValue)
        {
            m_v = newValue;
            EffectController.SetFloat("g_vAdd", m_v);
            m_update();
        }

        public override string Title
        {
            get { return "Hue / saturation / value..."; }
        }
    }
}
