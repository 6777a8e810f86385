using System;
using System.Drawing;

namespace NORDENEX
{
    /// <summary>
    /// Four corners (clockwise from top-left for a rectangle) drawn by the HLSL drawing tools.
    /// The default quad is empty.
    /// </summary>
    public struct NORDENEXQuad
    {
        public struct Vertex
        {
            public Vertex(float x, float y)
            {
                pt = new PointF(x, y);
            }

            public PointF pt;
        }

        public NORDENEXQuad(RectangleF rect)
        {
            v1 = new Vertex(rect.Left, rect.Top);
            v2 = new Vertex(rect.Right, rect.Top);
            v3 = new Vertex(rect.Right, rect.Bottom);
            v4 = new Vertex(rect.Left, rect.Bottom);
        }

        public Vertex v1, v2, v3, v4;

        /// <summary>
        /// True when the quad covers no area.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                RectangleF b = Bounds;
                return b.Width <= 0 || b.Height <= 0;
            }
        }

        /// <summary>
        /// Smallest whole-pixel rectangle that holds all four corners.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                RectangleF b = Bounds;
                return Rectangle.FromLTRB((int)Math.Floor(b.Left), (int)Math.Floor(b.Top), (int)Math.Ceiling(b.Right), (int)Math.Ceiling(b.Bottom));
            }
        }

        RectangleF Bounds
        {
            get
            {
                float l = Math.Min(Math.Min(v1.pt.X, v2.pt.X), Math.Min(v3.pt.X, v4.pt.X));
                float t = Math.Min(Math.Min(v1.pt.Y, v2.pt.Y), Math.Min(v3.pt.Y, v4.pt.Y));
                float r = Math.Max(Math.Max(v1.pt.X, v2.pt.X), Math.Max(v3.pt.X, v4.pt.X));
                float b = Math.Max(Math.Max(v1.pt.Y, v2.pt.Y), Math.Max(v3.pt.Y, v4.pt.Y));
                return RectangleF.FromLTRB(l, t, r, b);
            }
        }
    }
}
