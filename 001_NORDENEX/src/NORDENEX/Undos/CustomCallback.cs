/*
 * Undo item that runs a stored callback on execution instead of restoring image data itself.
 */
namespace NORDENEX.Undos
{
	//only for internal use
	internal class CustomCallback : Base.UndoItem
	{
		public CustomCallback(string undoText, NORDENEXNotifyEvent callback, object userData)
			: base(undoText)
		{
			m_callback = callback;
			m_data = userData;
		}

		public override void Execute(Document doc)
		{
			// Passes this item, not the document, so the callback can reach UserData.
			m_callback.Invoke(this);
		}

		public override uint MemoryUsage
		{
			get { return 0; }
		}

		public object UserData
		{
			get { return m_data; }
		}

		private NORDENEXNotifyEvent m_callback;
		private object m_data;
	}
}
