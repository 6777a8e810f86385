using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
	/// <summary>
	/// Appends a copy of every selected image to the end of the list.
	/// </summary>
	internal class DuplicateSelected : DocumentModifier
	{
		public override NORDENEXReturnCode Execute(Document doc, ExecuteFlags Flags)
		{
			if (doc.SelectedImageIndices.Count == 0)
				return NORDENEXReturnCode.ActionCanceled;

			int oldCount = doc.Images.Count;
			foreach (int i in doc.SelectedImageIndices)
				doc.Images.Duplicate(i);

			doc.BeginUndoAdd();
			doc.Undos.Add(new Undos.DeleteImageRange("Undo image duplication", oldCount, doc.Images.Count - 1));
			doc.EndUndoAdd();

			return NORDENEXReturnCode.Success;
		}

		public override string Title
		{
			get { return "Duplicate selected image(s)"; }
		}
	}
}
