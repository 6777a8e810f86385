using System.Drawing;
using TELSABEX;

namespace NORDENEX.NORDENEXCursors
{
    /// <summary>
    /// Two-headed resize arrow pointing along Direction (any length).
    /// </summary>
    class Size2Way : NORDENEX.Base.RenderedCursor
    {
        // half length of the shaft and length of each arrow head, in screen pixels
        const float ArmLength = 10, HeadLength = 4;

        public Vector2D Direction;

        public Size2Way(Vector2D direction)
        {
            this.Direction = direction;
        }

        public void RenderAt(Point pt, float zoom, DorvoTor.BaseDevice2D dev)
        {
            Vector2D d = this.Direction;
            d.Normalize();
            Vector2D c = new Vector2D(pt.X, pt.Y);
            Vector2D tip1 = c + d * ArmLength, tip2 = c - d * ArmLength;

            dev.DrawLine(tip1, tip2, Color.White);
            DrawHead(dev, tip1, d);
            DrawHead(dev, tip2, d * -1);
        }

        static void DrawHead(DorvoTor.BaseDevice2D dev, Vector2D tip, Vector2D d)
        {
            Vector2D back = tip - d * HeadLength;
            Vector2D side = new Vector2D(-d.Y, d.X) * HeadLength;
            dev.DrawLine(tip, back + side, Color.White);
            dev.DrawLine(tip, back - side, Color.White);
        }
    }
}
