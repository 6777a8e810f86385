/*
 * A one-pixel freehand pencil. MouseDown paints the pressed pixel. MouseMove joins the previous
 * point to the current one with a Bresenham line and reports the clipped rectangle of that
 * segment. MouseUp returns the box of the whole stroke and resets it. Between the calls, the last
 * point and the running min/max bounds are shared. Drawing either writes clr directly or, when a
 * selection mask is given, blends it by the mask weight.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace NORDENEX.Tools
{
    class Pencil : NORDENEX.Base.DrawingTool
    {
        /// <summary>
        /// Inclusive bounds of the current stroke. They start reversed at MaxValue/MinValue, so the
        /// first point sets both ends.
        /// </summary>
        int m_minx, m_miny, m_maxx, m_maxy;
        /// <summary>
        /// The endpoint of the last segment, which becomes the start of the next MouseMove line.
        /// </summary>
        Point m_lastPt;

        public Pencil()
            : base()
        {
            m_minx = int.MaxValue;
            m_miny = int.MaxValue;
            m_maxx = int.MinValue;
            m_maxy = int.MinValue;
            m_lastPt = new Point(0, 0);
        }

        /// <summary>
        /// Returns the inclusive box of two points, clipped to a w by h image. For example, (-2,3)
        /// and (4,5) in a 10x10 image give x = -2, y = 3, width 7 and height 3. The negative x is
        /// then trimmed to (0,3,5,3), which covers columns 0 to 4.
        /// </summary>
        public Rectangle ComputeBR(Point p1, Point p2, int w, int h)
        {
            int x = Math.Min(p1.X, p2.X);
            int y = Math.Min(p1.Y, p2.Y);
            int width = Math.Abs(p2.X - p1.X) + 1;
            int height = Math.Abs(p2.Y - p1.Y) + 1;

            // A box that starts right of or below the image touches no pixel, so it returns Empty.
            if (x >= w || y >= h)
            {
                return Rectangle.Empty;
            }
            if (x < 0) { width += x; x = 0; }
            if (y < 0) { height += y; y = 0; }

            Rectangle rc = new Rectangle(x, y, width, height);
            // Intersect trims what lies past the right and bottom edges. The negative left and top
            // were already trimmed above.
            rc.Intersect(new Rectangle(0, 0, w, h));
            return rc;
        }

        #region Implementation of Tool

        public override CursorType CursorType
        {
            get { return CursorType.None; }
        }

        public override NORDENEX.Base.Tool.eMouseCoordsType DesiredCoordinateType
        {
            get { return NORDENEX.Base.Tool.eMouseCoordsType.RelativeToImage; }
        }

        private unsafe void DrawLine(int x0, int y0, int x1, int y1, uint clr, uint* bits, int w, int h, byte* sel)
        {
            // Horizontal and vertical segments are handed to the ImageUtility helpers. The loop
            // below handles only sloped lines.
            if (y0 == y1)
            {
                ImageUtility.DrawHorizontalLine(x0, x1, y0, clr, bits, w, h, sel);
                return;
            }

            if (x0 == x1)
            {
                ImageUtility.DrawVerticalLine(x0,y0,y1,clr,bits,w,h,sel);
                return;
            }

            // Ordering the points by x means the loop's major coordinate increases in the
            // non-steep case.
            if (x0 > x1)
            {
                Swap(ref x0, ref x1);
                Swap(ref y0, ref y1);
            }

            int dx = x1 - x0, dy = y1 - y0;
            // A steep line swaps its axes so that the major axis is always the longer one. After
            // the swap, dx may be negative, which is why the steps below carry the sign.
            bool steep = (Math.Abs(dy)>=Math.Abs(dx));
            if (steep)
            {
                Swap(ref x0, ref y0);
                Swap(ref x1, ref y1);
                dx = x1 - x0;
                dy = y1 - y0;
            }
            int xstep = 1;
            // The signs go into the steps and the deltas become magnitudes, which is what the
            // error terms need.
            if (dx < 0)
            {
                xstep = -1;
                dx = -dx;
            }
            int ystep = 1;
            if (dy < 0)
            {
                ystep = -1;
                dy = -dy;
            }
            // Integer Bresenham. For dx 4 and dy 2, ddy is 4, ddy_dx is -4 and error starts at 0.
            // The loop then plots (0,0), (1,0), (2,1) and (3,1).
            int ddy = 2 * dy;
            int ddy_dx = ddy - 2 * dx;
            int error = ddy - dx;
            
            int minor = y0;
            int px, py;
            // The loop stops before reaching x1, so the last pixel on the major axis is not drawn
            // here.
            for (int major = x0; major != x1; major += xstep)
            {
                if (steep)
                {
                    px = minor;
                    py = major;
                }
                else
                {
                    px = major;
                    py = minor;
                }
                // Each pixel is clipped on its own, so a line that runs partly off the image still
                // draws its visible part.
                if (px >= 0 && px < w && py >= 0 && py < h)
                {
                    if (null == sel)
                        bits[py * w + px] = clr;
                    else
                        ImageUtility.SelectionWeigh(&bits[py * w + px], clr, sel[py * w + px]);
                }
                // The minor coordinate advances only when the accumulated error is positive.
                // Otherwise only the major coordinate moves.
                if (error > 0)
                {
                    error += ddy_dx;
                    minor += ystep;
                }
                else
                {
                    error += ddy;
                }
            }
        }

        public override string[] GetUsageHintStrings()
        {
            return new string[] {"The 1-pixel pencil tool is the most simple of all tools, allowing you to change one pixel at a time to the current color. The tool is most likely best used when at a higher zoom level (200% or higher), which can be set under the \"View\" menu."};
        }

        public override Bitmap Icon
        {
            get { return MainPlugin.Properties.Resources.pencil24; }
        }

        public override string Name
        {
            get { return "1-Pixel pencil tool"; }
        }

        public override unsafe void MouseDown(MouseEventArgs e, uint clr, uint* bits, float x, float y, int w, int h, byte* sel, List<Rectangle> urects)
        {
            // Moves with no button pressed are ignored, so the tool draws only while a button is
            // held.
            if (0 == e.Button)
                return;
            int _x = (int)Math.Floor(x);
            int _y = (int)Math.Floor(y);
            m_lastPt = new Point(_x, _y);
            // The start point and the bounds take the press even off-canvas, so a line drawn back
            // in starts from where the press actually was and its undo covers it.
            if (_x < m_minx) m_minx = _x;
            if (_x > m_maxx) m_maxx = _x;
            if (_y < m_miny) m_miny = _y;
            if (_y > m_maxy) m_maxy = _y;
            // The bounds are tested on the float coordinates. Values such as -0.5, which floor to
            // -1, are therefore rejected before any indexing.
            if (x >= w || y >= h || x < 0 || y < 0)
                return;
            if (null == sel)
                bits[_y * w + _x] = clr;
            else
                ImageUtility.SelectionWeigh(&bits[_y * w + _x], clr, sel[_y * w+_x]);
            // The single pressed pixel is reported as dirty, and only when it is on the canvas.
            urects.Add(new Rectangle(_x, _y, 1, 1));
        }

        public override unsafe void MouseMove(MouseEventArgs e, uint clr, uint* bits, float x, float y, int w, int h, byte* sel, List<Rectangle> urects)
        {
            if (0 == e.Button)
                return;
            int _x = (int)Math.Floor(x);
            int _y = (int)Math.Floor(y);

            // These extend the stroke box using else-if. A point that lowers a minimum does not
            // also test the matching maximum.
            if (_x < m_minx) m_minx = _x;
            else if (_x > m_maxx) m_maxx = _x;
            if (_y < m_miny) m_miny = _y;
            else if (_y > m_maxy) m_maxy = _y;

            // The segment starts at the previous point, which may lie off the canvas. DrawLine
            // skips the pixels that do.
            DrawLine(m_lastPt.X, m_lastPt.Y, _x, _y, clr, bits, w, h, sel);
            Point prevPt = m_lastPt;
            m_lastPt = new Point(_x, _y);
            // The reported rectangle covers both endpoints and is clipped to the image. It may be
            // Empty when the segment lies wholly off-image.
            urects.Add(ComputeBR(prevPt, m_lastPt, w, h));
        }

        public override unsafe void MouseUp(MouseEventArgs e, uint ToolClr, uint* bits, float x, float y, int w, int h, byte* sel, ref Rectangle VisualUpdateRect, ref Rectangle ModifiedRect)
        {
            // Converts the inclusive bounds to a width and height by adding 1. For example, min
            // (2,3) and max (5,3) give (2,3,4,1). This box is not clipped to the image.
            ModifiedRect = new Rectangle(m_minx, m_miny, m_maxx + 1 - m_minx, m_maxy + 1 - m_miny);
            // Reset to reversed bounds so that the next stroke's box starts fresh.
            m_minx = int.MaxValue;
            m_miny = int.MaxValue;
            m_maxx = int.MinValue;
            m_maxy = int.MinValue;
        }

        #endregion
        #region Helper methods
        private void Swap(ref int i1, ref int i2)
        {
            int tmp = i1;
            i1 = i2;
            i2 = tmp;
        }
        #endregion
    }
}
