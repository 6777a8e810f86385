/*
 * Draws the primary texture as a 2×2 grid of thumbnails showing red, green, blue and alpha as
 * grayscale. Each uses a different MainEffect technique, and the effect that was active before is
 * restored at the end.
 */
using System.Drawing;

using NORDENEX.Base;
using DorvoTor;

namespace NORDENEX.RenderPanels
{
	class ChannelThumbs : RenderPanel
	{
		PointF m_pt;	// cursor position	
		public override Point CursorPosition
		{
			set 
			{
				m_pt = new PointF(value.X, value.Y);
			}
		}

		public override void RenderDocument(BaseDevice device, Document doc, RectangleF workingArea)
		{
			// With no image nothing is drawn, not even the clear.
			if (-1 == doc.FirstSelectedIndex) return;

			// store our state so we can change effects behind the scenes
			string prevEffect = device.Device2D.ActiveEffectName;

			device.Clear(false, true, false, Color.Black);
			uint clr = uint.MaxValue;
			device.Device2D.SetActiveEffect("MainEffect");
			EffectController ec = device.GetEffectController("MainEffect");
			// Each thumb is half the working width, e.g. width 400 at (0,0) puts thumbs at (0,0),
			// (200,0), (0,200) and (200,200). The height is not consulted.
			float dim = workingArea.Width / 2;

			// top left thumb
			ec.SetTechnique("RedChannelOnly");
			device.Device2D.DrawTexturePDPAR(RenderingSystem.PrimaryTextureName, workingArea.Location, dim, clr);

			// top right thumb
			ec.SetTechnique("GreenChannelOnly");
			device.Device2D.DrawTexturePDPAR(RenderingSystem.PrimaryTextureName, new PointF(
				workingArea.Location.X + dim, workingArea.Location.Y), dim, clr);

			// bottom left thumb
			ec.SetTechnique("BlueChannelOnly");
			device.Device2D.DrawTexturePDPAR(RenderingSystem.PrimaryTextureName, new PointF(
				workingArea.Location.X, workingArea.Location.Y + dim), dim, clr);

			// bottom right thumb
			ec.SetTechnique("AlphaGrayscale");
			device.Device2D.DrawTexturePDPAR(RenderingSystem.PrimaryTextureName, new PointF(
				workingArea.Location.X + dim, workingArea.Location.Y + dim), dim, clr);

			device.Device2D.SetActiveEffect(prevEffect);
		}
	}
}
