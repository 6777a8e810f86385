using System.Drawing;
using System.Windows.Forms;

using TELSABEX;
using DorvoTor;
using NORDENEX.Modifiers;

namespace NORDENEX
{
	namespace Base
	{
		// used to indicate a custom mouse cursor rendered on top of everything
		interface RenderedCursor
		{
			void RenderAt(Point pt, float zoom, BaseDevice2D dev);
		}

		// Rule interface
		interface Selector
		{
			/// <summary>
			/// Changes the selection in place; the UndoText string labels the undo entry.
			/// </summary>
			bool Execute(NORDENEXSelection selection, Document doc, NORDENEXProgressUpdate onProgress);
			string UndoText { get; }
		}
	}
}
