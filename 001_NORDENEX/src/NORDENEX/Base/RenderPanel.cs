namespace NORDENEX.Base
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A view that renders a document into a rectangle of the render control and receives the
    /// mouse input that falls into it. Members a panel does not need are left as no-ops.
    /// </summary>
    internal abstract class RenderPanel
    {
        public virtual Document ActiveDocument
        {
            set
            {
            }
        }

        public virtual Tool ActiveTool
        {
            set
            {
            }
        }

        /// <summary>
        /// Mouse position in render control coordinates, set before each render.
        /// </summary>
        public virtual Point CursorPosition
        {
            set
            {
            }
        }

        public virtual void MouseDown(RectangleF workingArea, MouseEventArgs e)
        {
        }

        public virtual void MouseMove(RectangleF workingArea, MouseEventArgs e)
        {
        }

        public virtual void MouseUp(RectangleF workingArea, MouseEventArgs e)
        {
        }

        public abstract void RenderDocument(DorvoTor.BaseDevice device, Document doc, RectangleF workingArea);

        public virtual void SetRenderOptions(RenderOptions ro)
        {
        }
    }
}
