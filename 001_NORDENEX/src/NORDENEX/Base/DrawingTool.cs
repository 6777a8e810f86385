using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace NORDENEX.Base
{
	/// <summary>
	/// A tool that paints straight into the 32-bit pixels of the selected image. sel is the
	/// selection mask (one byte per pixel), or null when the stroke ignores the selection.
	/// </summary>
	public abstract class DrawingTool : Tool
	{
		/// <summary>
		/// Blends a colour onto a pixel the way the document composites.
		/// </summary>
		public Blender blender;

		/// <summary>
		/// Puts the pixels from before the stroke back into a rectangle of the image.
		/// </summary>
		public Action<Rectangle> RestoreRectangle;

		/// <summary>
		/// Starts a stroke; every changed rectangle is added to urects for redrawing.
		/// </summary>
		public abstract unsafe void MouseDown(MouseEventArgs e, uint clr, uint* bits, float x, float y, int w, int h, byte* sel, List<Rectangle> urects);

		/// <summary>
		/// Continues a stroke while a button is held; does nothing unless overridden.
		/// </summary>
		public virtual unsafe void MouseMove(MouseEventArgs e, uint clr, uint* bits, float x, float y, int w, int h, byte* sel, List<Rectangle> urects)
		{
		}

		/// <summary>
		/// Ends a stroke. VisualUpdateRect is redrawn; ModifiedRect is what the undo step keeps.
		/// </summary>
		public abstract unsafe void MouseUp(MouseEventArgs e, uint clr, uint* bits, float x, float y, int w, int h, byte* sel, ref Rectangle VisualUpdateRect, ref Rectangle ModifiedRect);
	}
}
