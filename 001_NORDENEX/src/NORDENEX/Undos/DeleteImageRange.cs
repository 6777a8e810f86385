/*
 * Undo step that deletes the inclusive image range first..last when executed. The constructor
 * rejects reversed bounds, and equal bounds delete one image.
 */
using System;

using NORDENEX.Base;

namespace NORDENEX.Undos
{
	public class DeleteImageRange : UndoItem
	{
		int m_ifirst, m_ilast;

		public DeleteImageRange(string undoText, int firstIndex, int lastIndex)
			: base(undoText)
		{
			if (firstIndex > lastIndex)
				throw new ArgumentException("DeleteImageRange constructor: firstIndex must be <= lastIndex\n" +
					"firstIndex = " + Convert.ToString(firstIndex) + "\n" +
					"lastIndex = " + Convert.ToString(lastIndex));

			m_text = undoText;
			m_ifirst = firstIndex;
			m_ilast = lastIndex;
		}

		public override void Execute(Document doc)
		{
			// Each deletion shifts later images down, so index first is deleted last-first+1
			// times. E.g. 2..4 deletes at 2 three times.
			for (int i = 0; i <= (m_ilast - m_ifirst); i++)
				doc.Images.Delete(m_ifirst);
		}

		public override uint MemoryUsage { get { return 8; } }
	}
}
