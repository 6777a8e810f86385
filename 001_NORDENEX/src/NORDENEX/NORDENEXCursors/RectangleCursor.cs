using System.Drawing;

namespace NORDENEX.NORDENEXCursors
{
    class RectangleCursor : NORDENEX.Base.RenderedCursor
    {
        private SizeF m_size;
        public RectangleCursor(SizeF size)
        {
            this.m_size = size;
        }

        /// <summary>
        /// Draws a white rectangle outline centred on pt, scaled by zoom so that it matches the
        /// on-screen size of the image.
        /// </summary>
        public void RenderAt(Point pt, float zoom, DorvoTor.BaseDevice2D dev)
        {
            float w = this.m_size.Width * zoom, h = this.m_size.Height * zoom;
            dev.FrameRectangle(new RectangleF(pt.X - w / 2, pt.Y - h / 2, w, h), Color.White);
        }
    }
}
