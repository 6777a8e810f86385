using System.Windows.Forms;

namespace NORDENEX.Base
{
	/// <summary>
	/// A tool that edits ActiveDocument.Selection.
	/// </summary>
	public abstract class SelectionTool : Tool
	{
		/// <summary>
		/// Records the current selection as an undo step; called before MouseDown changes it.
		/// </summary>
		public void CreateUndo()
		{
			ActiveDocument.BeginUndoAdd();
			ActiveDocument.Undos.Add(new Undos.RestoreSelection("Undo " + Name, ActiveDocument, true));
			ActiveDocument.EndUndoAdd();
		}

		public virtual void MouseDown(MouseEventArgs e, float x, float y, int w, int h)
		{
		}

		public virtual void MouseMove(MouseEventArgs e, float x, float y, int w, int h)
		{
		}

		/// <summary>
		/// Ends the gesture; selectionUpdated tells whether the selection texture must be rebuilt.
		/// </summary>
		public abstract void MouseUp(MouseEventArgs e, float x, float y, int w, int h, out bool selectionUpdated);
	}
}
