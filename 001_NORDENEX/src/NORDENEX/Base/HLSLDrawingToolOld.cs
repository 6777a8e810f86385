using NORDENEX;
using System.Windows.Forms;

namespace NORDENEX.Base
{
	public abstract class HLSLDrawingToolOld : Tool
	{
		public HLSLDrawingToolOld()
		{
			ActiveDocument = null;
			EffectController = null;
		}

		public NORDENEXEffectController EffectController;

		/// <summary>
		/// This defines whether or not calling MouseMove with nothing clicked
		/// will clear the surface that the tool changed because of MouseDown.
		/// </summary>
		public abstract bool ClearOnMouseMove { get; }

		/// <summary>
		/// If the tool uses HLSL, this specifies the code that will be executed.
		/// </summary>
		/// <remarks>
		/// The code has to contain at least "MouseDown", "MouseMove",
		/// and "MouseUp" entry functions as the tool system will execute these
		/// via the MouseDown, MouseMove, MouseUp methods.
		/// To finish off the code, return the output color.
		/// Example:
		/// float4 output = tex2D(s, tex);
		/// 
		/// [do things with output variable]
		/// 
		/// return output;
		/// }
		/// </remarks>
		public abstract string HLSLCode { get; }
		/// <summary>
		/// Defaults to no globals, so tools that need none do not override it.
		/// </summary>
		public virtual string HLSLGlobals { get { return string.Empty; } }

		/// <summary>
		/// These handlers correspond to the MouseDown, MouseMove and MouseUp entry functions that
		/// HLSLCode must define.
		/// </summary>
		public abstract NORDENEXQuad MouseDown(MouseEventArgs e, uint toolClr, float x, float y, int w, int h);
		public abstract NORDENEXQuad MouseMove(MouseEventArgs e, uint toolClr, float x, float y, int w, int h);
		public abstract NORDENEXQuad MouseUp(MouseEventArgs e, uint toolClr, float x, float y, int w, int h);
	}
}
