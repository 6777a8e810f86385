using System.Drawing;
using System.Windows.Forms;

namespace NORDENEX.Base
{
	/// <summary>
	/// A tool drawn by its own pixel shader. Like HLSLDrawingToolOld, but the mouse handlers
	/// return the image rectangle they touched (empty for none) instead of a quad.
	/// </summary>
	public abstract class HLSLDrawingTool : Tool
	{
		public HLSLDrawingTool()
		{
			ActiveDocument = null;
			EffectController = null;
		}

		public NORDENEXEffectController EffectController;

		/// <summary>
		/// Whether each mouse move starts again from the image as it was before MouseDown.
		/// </summary>
		public abstract bool ClearOnMouseMove { get; }

		/// <summary>
		/// The shader code spliced into the tool effect; it must define the MouseDown, MouseMove
		/// and MouseUp entry functions.
		/// </summary>
		public abstract string HLSLCode { get; }
		/// <summary>
		/// Defaults to no globals, so tools that need none do not override it.
		/// </summary>
		public virtual string HLSLGlobals { get { return string.Empty; } }

		public abstract Rectangle MouseDown(MouseEventArgs e, uint toolClr, float x, float y, int w, int h);
		public abstract Rectangle MouseMove(MouseEventArgs e, uint toolClr, float x, float y, int w, int h);
		public abstract Rectangle MouseUp(MouseEventArgs e, uint toolClr, float x, float y, int w, int h);
	}
}
