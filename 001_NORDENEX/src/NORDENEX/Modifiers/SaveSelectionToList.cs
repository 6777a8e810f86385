using NORDENEX.Base;
using NORDENEX.Delegates;

namespace NORDENEX.Modifiers
{
	/// <summary>
	/// Appends a copy of the current selection to the document's selections list and tells the
	/// list window through the callback, which reads the last entry.
	/// </summary>
	internal class SaveSelectionToList : DocumentModifier
	{
		Basic m_onAdded;

		public SaveSelectionToList(Basic onAdded)
		{
			m_onAdded = onAdded;
		}

		public override NORDENEXReturnCode Execute(Document doc, ExecuteFlags Flags)
		{
			if (doc.Selection == null || doc.Selection.IsEmpty)
				return NORDENEXReturnCode.ActionCanceled;

			doc.SelectionList.Add(new NORDENEXSelection(doc.Selection, false));
			m_onAdded();

			// The images are unchanged (the list is not saved with them), so the document is not
			// marked as modified.
			return NORDENEXReturnCode.ActionCanceled;
		}

		public override string Title
		{
			get { return "Save current selection to selections list"; }
		}
	}
}
