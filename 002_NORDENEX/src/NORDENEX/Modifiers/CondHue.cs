/*
 * Shifts the hue of only those pixels whose hue lies inside an angle range, using an HLSL slice
 * driven by three shader globals. Execute pushes the stored bounds and shift into the effect,
 * keeps the caller's update callback and runs it once. Unless NoPrompt is set, it then shows a
 * dialog. The dialog's change callbacks each store a value, push it to the effect and call update
 * again. Values set in the dialog stay in the fields even when it is cancelled.
 */
using System.Drawing;
using System.Windows.Forms;
using NORDENEX.Forms;

using NORDENEX.Delegates;

namespace NORDENEX.Modifiers
{
    class CondHue : NORDENEX.Base.HLSLModifier1
    {
        /// <summary>
        /// The lower bound, upper bound and hue shift are all in degrees. The defaults pick the
        /// range 330 to 30, which wraps through red, and shift it by 90.
        /// </summary>
        float m_l;
        float m_u;
        float m_h;

        /// <summary>
        /// Set by Execute and called by the three change handlers, so those handlers depend on
        /// Execute having run first; the constructor leaves it null.
        /// </summary>
        Basic m_update;

        public CondHue()
        {
            m_l = 330.0f;
            m_u = 30.0f;
            m_h = 90.0f;

            m_update = null;
        }

        /// <summary>
        /// The globals are set before the first update call so that the first refresh already uses
        /// the stored angles.
        /// </summary>
        public override NORDENEXReturnCode Execute(Document doc, int imageIndex, NORDENEX.Base.Modifier.ExecuteFlags flags, Basic updateFunc)
        {
            EffectController.SetFloat("g_H", m_h);
            EffectController.SetFloat("g_l", m_l);
            EffectController.SetFloat("g_u", m_u);

            m_update = updateFunc;
            m_update();

            // With NoPrompt set, the dialog is skipped and the stored angles and shift are
            // applied as they are.
            if ((flags & ExecuteFlags.NoPrompt) == 0)
            {
                ConditionalHue ch = new ConditionalHue(LowerAngleChange, UpperAngleChange, HueChange, m_l, m_u, m_h);

                DialogResult dr = ch.ShowDialog();
                ch.Dispose();

                if (dr != DialogResult.OK)
                {
                    return NORDENEXReturnCode.ActionCanceled;
                }
            }

            return NORDENEXReturnCode.Success;
        }

        public override System.Drawing.Bitmap Icon
        {
            get { return MainPlugin.Properties.Resources.wheel16; }
        }

        public override string HLSLGlobalsDeclaration
        {
            get { return "float g_H; float g_l; float g_u;"; }
        }

        public override string HLSLMainCodeSlice
        {
            // The slice converts RGB to an HSV hue in degrees from 0 up to 360. Grey pixels, where
            // max equals min, are left untouched because their hue is undefined and mx - mn would
            // be zero.
            get
            {
                // The range test is exclusive at both ends. When lower is not below upper, the
                // range wraps through 0. Example with the defaults: red (1,0,0) has h 0, which is
                // below 30, so it matches. Then h becomes 90, h/60 = 1.5, hi 1, f 0.5, s 1, p 0, q
                // 0.5, and the pixel becomes (0.5, 1, 0).
                return "float mx = max(max(clr.r, clr.g), clr.b);\n"
                    + "float mn = min(min(clr.r, clr.g), clr.b);\n"
                    + "if (mx != mn)\n"
                    + "{\n"
                    + "   float h;"
                    + "   if (mx == clr.r && clr.g >= clr.b)\n"
                    + "   {"
                    + "       h = (60.0f * (clr.g - clr.b) / (mx - mn));"
                    + "   }"
                    + "   else if (mx == clr.r && clr.g < clr.b)"
                    + "   {"
                    + "       h = 60.0f * (clr.g - clr.b) / (mx - mn) + 360.0f;"
                    + "   }"
                    + "   else if (mx == clr.g)"
                    + "   {"
                    + "       h = 60.0f * (clr.b - clr.r) / (mx - mn) + 120.0f;"
                    + "   }"
                    + "   else { h = 60.0f * (clr.r - clr.g) / (mx - mn) + 240.0f; }"
                    + "\n"
                    + "   if ( (g_l < g_u && h > g_l && h < g_u) || (g_l >= g_u && (h > g_l || h < g_u)) )"
                    + "   {\n"
                    + "       float s = 1.0f - (mn / mx);\n"
                    + "       h += g_H;\n"
                    + "       if (h < 0.0f)"
                    + "   {h += 360.0f;}\n"
                    + "       else if (h >= 360.0f)"
                    + "   {h -= 360.0f;}\n"
                    + "       h /= 60.0f;\n"
                    + "       float hi = floor(h);\n"
                    + "       float f = h - floor(h);\n"
                    + "       float p = mx * (1.0f - s);\n"
                    + "       float q = mx * (1.0f - f * s);\n"
                    + "       float t = mx * (1.0f - (1.0f - f) * s);\n"
                    + "       if (hi == 0.0f) {clr.rgb = float3(mx,t,p);}\n"
                    + "       else if (hi == 1.0f) {clr.rgb = float3(q,mx,p);}\n"
                    + "       else if (hi == 2.0f) {clr.rgb = float3(p,mx,t);}\n"
                    + "       else if (hi == 3.0f) {clr.rgb = float3(p,q,mx);}\n"
                    + "       else if (hi == 4.0f) {clr.rgb = float3(t,p,mx);}\n"
                    + "       else {clr.rgb = float3(mx,p,q);}\n"
                    + "   }\n"
                    + "}"
                    ;
            }
        }

        /// <summary>
        /// Dialog callback: stores the shift, updates g_H and reruns the update callback for a live
        /// preview.
        /// </summary>
        void HueChange(float h)
        {
            m_h = h;

            EffectController.SetFloat("g_H", m_h);

            m_update();
        }

        /// <summary>
        /// Same pattern for the lower bound. Setting it to or above the upper bound turns the range
        /// into a wrapping one.
        /// </summary>
        void LowerAngleChange(float a)
        {
            m_l = a;

            EffectController.SetFloat("g_l", m_l);

            m_update();
        }

        public override string Title
        {
            get { return "Conditional hue adjustment..."; }
        }

        /// <summary>
        /// Same pattern for the upper bound, written to g_u.
        /// </summary>
        void UpperAngleChange(float a)
        {
            m_u = a;

            EffectController.SetFloat("g_u", m_u);

            m_update();
        }
    }
}
