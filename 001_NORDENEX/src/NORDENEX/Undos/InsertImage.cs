using NORDENEX.Base;

namespace NORDENEX.Undos
{
	/// <summary>
	/// Undo item that puts back a copy of an image at its old index. It must be created before the
	/// image is deleted or merged away, since it copies the image as it is then.
	/// </summary>
	public class InsertImage : UndoItem
	{
		int m_index;
		NORDENEXImage m_img;

		public InsertImage(string undoText, Document doc, int imageIndex)
			: base(undoText)
		{
			m_index = imageIndex;
			// A full copy, with name, file name and frame delay.
			m_img = new NORDENEXImage(doc.Images.GetNORDENEXImage(imageIndex));
		}

		public override void Execute(Document doc)
		{
			// InsertImage copies the image again, so ours is still freed in FreeUnmanaged.
			doc.Images.InsertImage(m_index, m_img);
		}

		public override void FreeUnmanaged()
		{
			if (m_img != null)
			{
				m_img.Free();
				m_img = null;
			}
		}

		public override uint MemoryUsage
		{
			get { return m_img == null ? 0 : (uint)m_img.GetImageDataSize(); }
		}
	}
}
