/*
 * A cursor drawn as a white circle outline, with its radius fixed at construction and multiplied
 * by the current zoom.
 */
namespace NORDENEX.NORDENEXCursors
{
    class Circular : NORDENEX.Base.RenderedCursor
    {
        private float m_r;
        public Circular(float radius)
        {
            this.m_r = radius;
        }

        public void RenderAt(System.Drawing.Point pt, float zoom, DorvoTor.BaseDevice2D dev)
        {
            dev.FrameCircle(pt.X, pt.Y, this.m_r * zoom, System.Drawing.Color.White);
        }
    }
}
