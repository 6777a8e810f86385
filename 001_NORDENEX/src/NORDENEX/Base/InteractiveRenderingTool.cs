using System.Windows.Forms;

namespace NORDENEX.Base
{
	/// <summary>
	/// A tool that renders the image through the device while it works (e.g. free transform).
	/// </summary>
	internal abstract class InteractiveRenderingTool : Tool
	{
		protected RenderingSystem m_rs;

		public InteractiveRenderingTool(RenderingSystem rs)
		{
			m_rs = rs;
		}

		/// <summary>
		/// Whether the menu bar stays enabled while the tool is active.
		/// </summary>
		public virtual bool AllowsMenus { get { return true; } }

		public abstract void MouseDown(MouseEventArgs e, float x, float y, int w, int h, DorvoTor.BaseDevice rd);
		public abstract void MouseMove(MouseEventArgs e, float x, float y, int w, int h, DorvoTor.BaseDevice rd);
		public abstract void MouseUp(MouseEventArgs e, float x, float y, int w, int h, DorvoTor.BaseDevice rd);

		/// <summary>
		/// Draws the tool's view into the overlay target, which is laid over the canvas.
		/// </summary>
		public abstract void RenderOverlay(DorvoTor.BaseDevice rd);
	}
}
