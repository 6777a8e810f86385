using System.Drawing;
using System.Windows.Forms;

namespace NORDENEX.Base
{
	/// <summary>
	/// Root of every tool. The host fills in AppName, SetRenderedCursor and ActiveDocument and
	/// calls Init once after creating the tool.
	/// </summary>
	public abstract class Tool
	{
		/// <summary>
		/// Which coordinates the render panel hands to the mouse handlers.
		/// </summary>
		public enum eMouseCoordsType
		{
			/// <summary>
			/// Image pixels: (mouse - canvas corner) / zoom.
			/// </summary>
			RelativeToImage,
			/// <summary>
			/// Raw render control coordinates.
			/// </summary>
			ControlUnadjusted
		}

		/// <summary>
		/// The document the tool works on; the render panel sets it before each mouse event.
		/// </summary>
		public Document ActiveDocument;

		/// <summary>
		/// Application name string.
		/// </summary>
		public string AppName;

		/// <summary>
		/// The main form the tool was registered with (set by Init).
		/// </summary>
		public Form AppForm;

		/// <summary>
		/// Lets the tool change the cursor that is rendered over the canvas.
		/// </summary>
		public NORDENEXSetRenderedCursor SetRenderedCursor;

		public void Init(MainForm mainForm)
		{
			AppForm = mainForm;
		}

		public abstract string Name { get; }
		public abstract Bitmap Icon { get; }

		/// <summary>
		/// Tool tip text; defaults to the name.
		/// </summary>
		public virtual string HintString { get { return Name; } }

		/// <summary>
		/// Lines for the hints window, or null for none.
		/// </summary>
		public virtual string[] GetUsageHintStrings()
		{
			return null;
		}

		public virtual CursorType CursorType { get { return CursorType.None; } }
		public virtual eMouseCoordsType DesiredCoordinateType { get { return eMouseCoordsType.RelativeToImage; } }

		public virtual bool WorksInFramesMode { get { return true; } }
		public virtual bool WorksInLayersMode { get { return true; } }

		/// <summary>
		/// Called when the tool's button is clicked, after PopulateToolStrip.
		/// </summary>
		public virtual void Activate(Form ParentForm)
		{
		}

		/// <summary>
		/// Called when another tool button is clicked while this one is checked.
		/// </summary>
		public virtual void Deactivate()
		{
		}

		/// <summary>
		/// Adds the tool's option controls to the tool strip.
		/// </summary>
		public virtual void PopulateToolStrip(ToolStrip configToolStrip)
		{
		}
	}
}
