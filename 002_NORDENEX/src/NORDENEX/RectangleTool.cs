/*
 * Draws an axis-aligned rectangle straight into the pixel buffer while the mouse is dragged.
 * MouseDown records the anchor and a zero-size rectangle. Each MouseMove calls RestoreRectangle on
 * the previous rectangle, builds the new normalized one, adds the changed screen regions to
 * urects, then fills and/or frames it according to two flags. MouseUp reports the last rectangle,
 * clipped to the image, as the modified area. A toolbar combo box sets the flags.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace NORDENEX
{
    class RectangleTool : NORDENEX.Base.DrawingTool
    {
        /// <summary>
        /// The rectangle drawn by the latest move. It is restored before the next draw and becomes
        /// modifiedRect on release.
        /// </summary>
        Rectangle m_rect;
        Point m_downPt;
        
        bool m_frame;
        bool m_fill;

        public RectangleTool()
        {
            m_frame = true;
            m_fill = true;
        }

        /// <summary>
        /// Returns the union of two rectangles clipped to the w×h image, or Rectangle.Empty when
        /// the union lies wholly off the image. Example: r1 (5,5,10,10) and r2 (-3,8,4,20) with w =
        /// h = 20 unite to x -3..15, y 5..28 and clip to (0,5,15,15).
        /// </summary>
        Rectangle ComputeBound(Rectangle r1, Rectangle r2, int w, int h)
        {
            int x = r1.X <= r2.X ? r1.X : r2.X;
            int y = r1.Y <= r2.Y ? r1.Y : r2.Y;
            int x2 = r1.Right >= r2.Right ? r1.Right : r2.Right;
            int y2 = r1.Bottom >= r2.Bottom ? r1.Bottom : r2.Bottom;

            if ((x >= w) || (y >= h) || (x2 < 0) || (y2 < 0))
                return Rectangle.Empty;

            x = Math.Max(0, x);
            y = Math.Max(0, y);
            x2 = Math.Min(w, x2);
            y2 = Math.Min(h, y2);

            return new Rectangle(x, y, x2 - x, y2 - y);
        }

        public override CursorType CursorType
        {
            get { return CursorType.None; }
        }

        public override Bitmap Icon
        {
            get { return MainPlugin.Properties.Resources.rect24; }
        }

        public override unsafe void MouseDown(MouseEventArgs e,
            uint toolClr, uint *bits, float x, float y, int w, int h, byte* selection,
            List<Rectangle> urects)
        {
            // The float coordinates are truncated toward zero by the cast.
            m_downPt = new Point((int)x, (int)y);
            m_rect = new Rectangle((int)x, (int)y, 0, 0);
        }

        public override unsafe void MouseMove(MouseEventArgs e,
            uint toolClr, uint *bits, float x, float y, int w, int h, byte* selection,
            List<Rectangle> urects)
        {
            // The old rectangle's area is restored first, so a shrinking drag does not leave stale
            // edges.
            RestoreRectangle(m_rect);

            int rx1 = Math.Min(m_downPt.X, (int)x);
            int ry1 = Math.Min(m_downPt.Y, (int)y);
            int rx2 = Math.Max(m_downPt.X, (int)x);
            int ry2 = Math.Max(m_downPt.Y, (int)y);

            // If the pointer is back on the anchor's row or column, the rectangle is empty and no
            // update region is added.
            Rectangle newRect = new Rectangle(rx1, ry1,
                Math.Abs(rx1 - rx2), Math.Abs(ry1 - ry2));

            if (!newRect.IsEmpty)
            {
                // When the top-left corner is unchanged, only two strips differ. Example: old
                // (10,10,20,20) and new (10,10,25,18) give a vertical strip x 29..34 over 20 rows,
                // and a horizontal strip at y 27..29 that is 20 wide.
                if ((newRect.X == m_rect.X) && (newRect.Y == m_rect.Y))
                {
                    Rectangle mosaicRect = new Rectangle(
                        Math.Min(newRect.Right, m_rect.Right) - 1, newRect.Y,
                        Math.Abs(newRect.Width - m_rect.Width) + 1,
                        Math.Max(newRect.Height, m_rect.Height));
                    mosaicRect.Intersect(new Rectangle(0, 0, w, h));
                    urects.Add(mosaicRect);

                    mosaicRect = new Rectangle(
                        newRect.X, Math.Min(newRect.Bottom, m_rect.Bottom) - 1,
                        Math.Min(newRect.Width, m_rect.Width),
                        Math.Abs(newRect.Height - m_rect.Height) + 1);
                    mosaicRect.Intersect(new Rectangle(0, 0, w, h));
                    urects.Add(mosaicRect);
                }
                else
                {
                    // Any other change to the top-left corner marks the whole union of the old and
                    // new rectangles.
                    urects.Add(ComputeBound(m_rect, newRect, w, h));
                }
            }

            m_rect = newRect;

            if (m_fill)
            {
                ImageUtility.FillRectangle(m_rect, bits, toolClr, w, h, selection);
            }

            if (m_frame)
            {
                // With fill on, the frame uses the second tool colour, or the first one when the
                // drawing colour already equals the second. This keeps the frame distinct from the
                // fill.
                uint clr = toolClr;

                if (m_fill)
                {
                    clr = ActiveDocument.ToolColors[1];

                    if (toolClr == ActiveDocument.ToolColors[1])
                        clr = ActiveDocument.ToolColors[0];
                }

                // A null selection takes the overload without a selection mask.
                if (selection == null)
                    ImageUtility.FrameRectangle(m_rect, bits, clr, w, h);
                else
                    ImageUtility.FrameRectangle(m_rect, bits, clr, w, h, selection);
            }
        }

        public override unsafe void MouseUp(MouseEventArgs e,
            uint toolClr, uint *bits, float x, float y, int w, int h, byte* selection,
            ref Rectangle visualUpdateRect, ref Rectangle modifiedRect)
        {
            // Only modifiedRect is set; visualUpdateRect is left as passed in.
            modifiedRect = m_rect;
            modifiedRect.Intersect(new Rectangle(0, 0, w, h));
        }

        public override string Name
        {
            get { return "Rectangle Tool"; }
        }

        public override void PopulateToolStrip(ToolStrip configToolStrip)
        {
            ToolStripComboBox tscb = new ToolStripComboBox();
            tscb.DropDownStyle = ComboBoxStyle.DropDownList;

            tscb.Items.Add("Frame only");
            tscb.Items.Add("Fill only");
            tscb.Items.Add("Frame and fill");

            if (m_frame)
            {
                // Index order matches the items: 0 is frame only, 1 is fill only, 2 is both.
                tscb.SelectedIndex = m_fill ? 2 : 0;
            }
            else
            {
                tscb.SelectedIndex = 1;
            }

            tscb.SelectedIndexChanged += new EventHandler(tscb_SelectedIndexChanged);

            configToolStrip.Items.Add(tscb);
        }

        void tscb_SelectedIndexChanged(object sender, EventArgs e)
        {
            int selIndex = ((ToolStripComboBox)sender).SelectedIndex;
            
            // Any index other than 0 or 1 turns both frame and fill on.
            if (0 == selIndex)
            {
                m_frame = true;
                m_fill = false;
            }
            else if (1 == selIndex)
            {
                m_frame = false;
                m_fill = true;
            }
            else
            {
                m_frame = true;
                m_fill = true;
            }
        }
    }
}
