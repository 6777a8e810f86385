/*
 * Lays out a single primary render panel over the whole working area. Property setters, mouse
 * events and render options are forwarded straight to that panel. RenderDocument wraps the panel's
 * drawing in one device scene and presents it at the end.
 */
namespace NORDENEX
{
    using System.Drawing;
    using System.Windows.Forms;

    using DorvoTor;

    using NORDENEX.Base;

    /// <summary>
    /// The plain layout: the primary render panel alone fills the working area.
    /// </summary>
    internal class DefaultRPLayout : RenderPanelLayout
    {
        PrimaryRP m_rp;
        /// <summary>
        /// Set only by SetRenderOptions and read by RenderDocument for its clear colour, so options
        /// must be set before the first render.
        /// </summary>
        RenderOptions m_ro;

        public DefaultRPLayout(RenderingSystem rs, MainForm mf)
        {
            m_rp = new PrimaryRP(rs, mf);
        }

        /// <summary>
        /// The primary panel, which the other layouts reuse.
        /// </summary>
        public PrimaryRP RenderPanel
        {
            get { return m_rp; }
        }

        public override Document ActiveDocument
        {
            set { m_rp.ActiveDocument = value; }
        }

        public override Tool ActiveTool
        {
            set { m_rp.ActiveTool = value; }
        }

        public override Point CursorPosition
        {
            set { m_rp.CursorPosition = value; }
        }

        public override void MouseDown(RectangleF workingArea, MouseEventArgs e)
        {
            m_rp.MouseDown(workingArea, e);
        }

        public override void MouseMove(RectangleF workingArea, MouseEventArgs e)
        {
            m_rp.MouseMove(workingArea, e);
        }

        public override void MouseUp(RectangleF workingArea, MouseEventArgs e)
        {
            m_rp.MouseUp(workingArea, e);
        }

        public override void RenderDocument(BaseDevice device, Document doc, RectangleF workingArea)
        {
            // Only the back buffer is cleared; the depth and stencil buffers keep their contents.
            device.BeginScene(false, true, false, m_ro.ClearColor);
            m_rp.RenderDocument(device, doc, workingArea);
            // Passing true presents the frame as soon as the scene ends.
            device.EndScene(true);
        }

        public override void SetRenderOptions(RenderOptions ro)
        {
            m_ro = ro;
            m_rp.SetRenderOptions(ro);
        }

        public override string Title
        {
            get { return "Default"; }
        }
    }
}
