using NORDENEX.Base;

namespace NORDENEX.Undos
{
	/// <summary>
	/// Undo item that sets an image back to the size it had, cropping or padding at the right and
	/// bottom. This undoes padding (AutoResizePadAll) exactly, since the pixels stay at the top-left.
	/// </summary>
	public class ResizeCrop : UndoItem
	{
		int m_index;
		int m_w, m_h;

		public ResizeCrop(string undoText, int imageIndex, int width, int height)
			: base(undoText)
		{
			m_index = imageIndex;
			m_w = width;
			m_h = height;
		}

		public override void Execute(Document doc)
		{
			doc.Images.ResizeCropPad(m_index, m_w, m_h);
		}

		public override uint MemoryUsage
		{
			// Three ints and no pixel buffer.
			get { return 12; }
		}
	}
}
