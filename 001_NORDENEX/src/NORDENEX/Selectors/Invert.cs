/*
 * Selector that inverts the given selection in place and returns true without using the document
 * or progress callback.
 */
using NORDENEX.Base;

namespace NORDENEX.Selectors
{
	class Invert : Selector
	{
		#region Selector Members

		public bool Execute(NORDENEXSelection sel, Document doc, NORDENEXProgressUpdate prog)
		{
			sel.Invert();
			return true;
		}

		public string UndoText 
		{
			get { return "Undo selection inversion"; }
		}

		#endregion
	}
}
