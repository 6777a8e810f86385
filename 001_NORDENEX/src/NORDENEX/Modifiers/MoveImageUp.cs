using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
	/// <summary>
	/// Moves the one selected image a place towards the top of the list (index 0).
	/// </summary>
	internal class MoveImageUp : DocumentModifier
	{
		public override NORDENEXReturnCode Execute(Document doc, ExecuteFlags Flags)
		{
			return Move(doc, -1);
		}

		/// <summary>
		/// Swaps the first selected image with its neighbour at index + offset, and keeps it
		/// selected. The undo deletes the moved image and re-inserts a copy at its old index.
		/// </summary>
		internal static NORDENEXReturnCode Move(Document doc, int offset)
		{
			int index = doc.FirstSelectedIndex;
			int dest = index + offset;
			if (index < 0 || dest < 0 || dest >= doc.Images.Count)
				return NORDENEXReturnCode.ActionCanceled;

			// On undo the delete (added last) runs before the insert.
			doc.BeginUndoAdd();
			doc.Undos.Add(new Undos.InsertImage("Undo image move", doc, index));
			doc.Undos.Add(new Undos.DeleteImageRange("Undo image move", dest, dest));
			doc.EndUndoAdd();

			doc.Images.Swap(index, dest);
			doc.SelectedImageIndices.Clear();
			doc.SelectedImageIndices.Add(dest);

			return NORDENEXReturnCode.Success;
		}

		public override string Title
		{
			get { return "Move selected image up"; }
		}
	}
}
