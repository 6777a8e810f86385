/*
 * Turns pixels whose hue lies inside a chosen range of degrees to gray on the GPU and leaves all
 * other pixels as they are. Execute loads both bounds into g_lower and g_upper, keeps the update
 * delegate and redraws. Unless NoPrompt is set, it then opens a dialog whose two callbacks each
 * rewrite one bound and redraw. Those callbacks need Execute to have stored the delegate
 * beforehand.
 */
using System;
using System.Drawing;

using NORDENEX;
using NORDENEX.Base;
using Forms = NORDENEX.Forms;
using Properties = MainPlugin.Properties;
using Doc = NORDENEX.Document;

namespace NORDENEX.Modifiers
{
    class HueRangeToGrayscale : HLSLModifier1
    {
        /// <summary>
        /// The bounds are in degrees. The defaults of 330 and 30 give a range that wraps through 0.
        /// </summary>
        float    m_lower;
        float    m_upper;

        Delegates.Basic m_update;

        public HueRangeToGrayscale()
        {
            m_lower = 330.0f;
            m_upper = 30.0f;
        }

        public override NORDENEXReturnCode Execute(Doc doc, int imageIndex, ExecuteFlags flags, Delegates.Basic updateFunc)
        {
            EffectController.SetFloat("g_lower", m_lower);
            EffectController.SetFloat("g_upper", m_upper);

            m_update = updateFunc;
            m_update.Invoke();

            if ((flags & ExecuteFlags.NoPrompt) == 0) {
                Forms.HueToGS d = new Forms.HueToGS(LowerAngleChange, UpperAngleChange, m_lower, m_upper);

                if (d.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return NORDENEXReturnCode.ActionCanceled;
            }

            return NORDENEXReturnCode.Success;
        }

        public override String HLSLGlobalsDeclaration { get {
            return "float g_lower; float g_upper;";
        } }
        public override String HLSLMainCodeSlice { get {
            // Hue is computed in the usual HSV way from whichever channel is largest, and the gray
            // level is (max + min) / 2. Pixels with equal channels have no hue and are left as
            // they are. For orange (1, 0.5, 0), the red branch gives h = 30. Because the default
            // bounds wrap, the test is h > 330 or h < 30, and since both bounds are exclusive, 30
            // fails and the pixel keeps its color. Equal bounds take the wrap branch and gray
            // every hue except that exact angle.
            return "float mx = max(max(clr.r, clr.g), clr.b);\n" +
                    "float mn = min(min(clr.r, clr.g), clr.b);\n" +
                    "float avg = (mn + mx) / 2.0f;\n" +
                    "if (mx != mn)\n" +
                    "{\n" +
                    "   float h;" +
					"   if (mx == clr.r && clr.g >= clr.b)" +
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
					"   else" +
					"   {" +
					"       h = 60.0f * (clr.r - clr.g) / (mx - mn) + 240.0f;" +
					"   }" +
					"   if (g_lower < g_upper) {" +
					"       if (h > g_lower && h < g_upper) {clr.rgb = avg;}" +
					"   }" +
					"   else {" +
					"       if (h > g_lower || h < g_upper) {clr.rgb = avg;}" +
					"   }" +
                    "}";
        } }
        public override Bitmap Icon
        {
            get
            {
                return global::MainPlugin.Properties.Resources.wheel16;
            }
        }
        
        void LowerAngleChange(float newAngle)
        {
            m_lower = newAngle;
            EffectController.SetFloat("g_lower", m_lower);
            m_update.Invoke();
        }

        void UpperAngleChange(float newAngle)
        {
            m_upper = newAngle;
            EffectController.SetFloat("g_upper", m_upper);
            m_update.Invoke();
        }
        public override String Title { get { return "Hue range to grayscale..."; } }
    }
}
