/*
 * A rectangular selection tool that works in image coordinates. MouseDown records the anchor and
 * decides the mode: Shift alone adds, Alt alone subtracts, and anything else clears the selection
 * first. MouseMove replaces the document's pending region with the rectangle from the anchor to
 * the cursor, forced to a square when the right button is held. MouseUp merges the pending region
 * as include or exclude, or drops it when the drag has no width or height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NORDENEX;

namespace NORDENEX.Tools
{
    class RectSelect : NORDENEX.Base.SelectionTool
    {
        private Point m_down;
        /// <summary>
        /// Fixed at MouseDown and read at MouseUp. Both are false in replace mode.
        /// </summary>
        private bool m_add, m_sub;

        public RectSelect()
            : base()
        {
            m_add = false;
            m_sub = false;
        }

        public override CursorType CursorType
        {
            get { return CursorType.None; }
        }

        public override NORDENEX.Base.Tool.eMouseCoordsType DesiredCoordinateType
        {
            get { return NORDENEX.Base.Tool.eMouseCoordsType.RelativeToImage; }
        }

        public override Bitmap Icon
        {
            get { return MainPlugin.Properties.Resources.select24; }
        }

        public override string Name
        {
            get { return "Rectangular selection tool"; }
        }

        public override void MouseDown(MouseEventArgs e, float x, float y, int w, int h)
        {
            // Only the left and right buttons act. The right button asks for a square selection.
            if (MouseButtons.Left != e.Button && MouseButtons.Right != e.Button)
                return;

            m_down = new Point((int)x, (int)y);
            // Equality with the whole modifier set means Shift or Alt combined with another key
            // selects neither mode.
            m_add = Control.ModifierKeys == Keys.Shift;
            m_sub = Control.ModifierKeys == Keys.Alt;
            if (!m_add && !m_sub)
                ActiveDocument.Selection.Clear();
        }

        public override void MouseMove(MouseEventArgs e, float x, float y, int w, int h)
        {
            if (MouseButtons.Left != e.Button && MouseButtons.Right != e.Button)
                return;

            // Left and top take the smaller coordinate so that dragging in any direction gives a
            // positive size. The size is the plain difference with no +1.
            int left = (m_down.X < (int)x) ? m_down.X : (int)x;
            int top = (m_down.Y < (int)y) ? m_down.Y : (int)y;
            Rectangle rc = new Rectangle(left, top, Math.Abs((int)x - m_down.X), Math.Abs((int)y - m_down.Y));

            if (MouseButtons.Right == e.Button)
            {
                // The side is the larger dimension. The square grows away from the anchor, so for
                // a cursor left of or above it, X or Y is moved back. For example, anchor (10,10)
                // and cursor (4,8) give (4,8,6,2), which becomes (4,4,6,6).
                int size = Math.Max(rc.Width, rc.Height);
                if ((int)x < m_down.X)
                    rc.X -= size - rc.Width;
                if ((int)y < m_down.Y)
                    rc.Y -= size - rc.Height;
                rc.Width = size;
                rc.Height = size;
            }

            // The pending region is replaced on every move, so only the latest rectangle is kept.
            ActiveDocument.Selection.PendingRegion = EOPolyRgn2D.FromRectangle(rc);
        }

        public override void MouseUp(MouseEventArgs e, float x, float y, int w, int h, out bool selectionUpdated)
        {
            if (MouseButtons.Left != e.Button && MouseButtons.Right != e.Button)
            {
                selectionUpdated = false;
                return;
            }

            // A drag with zero width or height selects nothing. Add and subtract modes drop only the
            // pending shape; otherwise the selection is cleared.
            if (m_down.X == (int)x || m_down.Y == (int)y)
            {
                if (m_add || m_sub)
                    ActiveDocument.Selection.PendingRegion = null;
                else
                    ActiveDocument.Selection.Clear();
                selectionUpdated = false;
            }
            else
            {
                // In replace mode the selection was cleared at MouseDown, so including the pending
                // region makes it the whole selection.
                ActiveDocument.Selection.AddPendingRegion(m_sub ? NORDENEXSelection.AddType.EXCLUDE : NORDENEXSelection.AddType.INCLUDE);
                selectionUpdated = true;
            }
        }
    }
}
