/*
 * A drag tool that outputs a quad covering the rectangle between the press point and the pointer.
 * Its HLSL snippet uses the quad's texture coordinates to zero any colour outside the inscribed
 * ellipse. MouseDown stores the anchor and returns an empty quad. MouseMove and MouseUp both
 * rebuild the rectangle from that anchor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NORDENEX
{
    class EllipseTool : NORDENEX.Base.HLSLDrawingToolOld
    {
        PointF m_downPt;

        public override bool ClearOnMouseMove
		{
			get { return true; }
		}

        public override CursorType CursorType
        {
            get { return CursorType.None; }
        }

        public override Bitmap Icon
        {
            get { return MainPlugin.Properties.Resources.ellipse24; }
        }

        public override string HLSLCode
        {
            get
            {
                // rs is the squared distance from the quad centre in texture space, and 0.25 is
                // 0.5 squared. A texel at (0.9, 0.5) gives rs 0.16 and keeps its colour; corner
                // (0, 0) gives 0.5 and is set to all zero.
                return "float x = tex.x - 0.5f;\n"
                + "float y = tex.y - 0.5f;\n"
                + "float rs = x*x + y*y;\n"
                + "if (rs > 0.25f) {clr.rgba = 0.0f;}"
                ;
            }
        }

        public override NORDENEXQuad MouseDown(MouseEventArgs e, uint toolClr, float x, float y, int w, int h)
        {
            m_downPt = new PointF(x, y);

            return new NORDENEXQuad();
        }

        public override NORDENEXQuad MouseMove(MouseEventArgs e, uint toolClr, float x, float y, int w, int h)
        {
            // Taking the minimum corner and the absolute size allows a drag in any direction. For
            // example, a press at (10,20) with the pointer at (4,30) gives rect (4,20,6,10).
            float rx1 = Math.Min(m_downPt.X, x);
            float ry1 = Math.Min(m_downPt.Y, y);

            RectangleF newRect = new RectangleF(rx1, ry1,
                Math.Abs(x - m_downPt.X), Math.Abs(y - m_downPt.Y));

            return new NORDENEXQuad(newRect);
        }

        public override NORDENEXQuad MouseUp(MouseEventArgs e, uint toolClr, float x, float y, int w, int h)
        {
            // Release yields the same rectangle as a move to the same point.
            return MouseMove(e, toolClr, x, y, w, h);
        }

        public override string Name
        {
            get { return "Ellipse Tool (BETA)"; }
        }
    }
}
