/*
 * Selector that empties the given selection, ignoring the document and progress callback, and
 * always returns true.
 */
using NORDENEX.Base;

namespace NORDENEX.Selectors
{
	class Deselect : Selector
	{
		public bool Execute(NORDENEXSelection selection, Document doc, NORDENEXProgressUpdate onProgress)
		{
			selection.Clear();
			return true;
		}

		public string UndoText 
		{
			get { return "Undo deselect"; }
		}
	}
}
