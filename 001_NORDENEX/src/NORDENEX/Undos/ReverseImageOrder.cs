using NORDENEX.Base;

namespace NORDENEX.Undos
{
	/// <summary>
	/// Undo item for reversing the image list: reversing it again restores the old order.
	/// </summary>
	public class ReverseImageOrder : UndoItem
	{
		public ReverseImageOrder(string undoText)
			: base(undoText)
		{
		}

		public override void Execute(Document doc)
		{
			doc.Images.ReverseList();
		}

		public override uint MemoryUsage
		{
			// Holds no buffers.
			get { return 0; }
		}
	}
}
