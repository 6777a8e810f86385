using System;
using System.Collections.Generic;

namespace NORDENEX
{
	/// <summary>
	/// Represents the system that governs the undo's in this program.
	/// </summary>
	public class UndoSystem
	{
		/// <summary>
		/// Each inner stack is one grouped undo step and the top of the outer stack is the newest
		/// step. BeginAdd puts a RestoreDocIndicesUndo at the bottom of each group, so it runs last
		/// on undo.
		/// </summary>
		private Stack<Stack<Base.UndoItem>> m_Items;

		public UndoSystem()
		{
			m_maxMemUsage = 0;
			m_adding = false;
			m_Items = new Stack<Stack<NORDENEX.Base.UndoItem>>();
		}

		/// <summary>
		/// Must be called between BeginAdd and EndAdd. The item joins the current group, and with a
		/// memory limit set, whole oldest groups are dropped until usage falls below the limit or
		/// only the current group is left.
		/// </summary>
		public void Add(Base.UndoItem item)
		{
			if(!m_adding) {
				throw new Exception("Undo system - Cannot add an undo before calling \"BeginAdd\"");
			}

			m_Items.Peek().Push(item);

			//Remove undos from the bottom if we have a memory limit.
			if(m_maxMemUsage != 0) {
				while(GetMemUsage() >= m_maxMemUsage && m_Items.Count > 1) {
					RemoveBottom();
				}
			}
		}

		public void BeginAdd(Document doc)
		{
			if(m_adding) {
				throw new Exception("Undo system - Cannot begin adding undos: BeginAdd was already called without a corresponding call to EndAdd");
			}

			//Create new "layer".
			m_Items.Push(new Stack<Base.UndoItem>());
			// Pushed first so it pops last in Execute, which restores the layer selection after
			// every other item in the group has run.
			m_Items.Peek().Push(new RestoreDocIndicesUndo(doc));

			m_adding = true;
		}

		public void CancelAdd()
		{
			if(!m_adding) {
				throw new Exception("Undo system - CancelAdd cannot be called before BeginAdd");
			}

			//This just involves free'ing all the stuff on the undo stack for the current level.
			Stack<Base.UndoItem> level = m_Items.Pop();

			//Pop and free all undos in "level":
			while(level.Count > 0) {
				level.Pop().FreeUnmanaged();
			}

			m_adding = false;
		}

		/// <summary>
		/// A group holding only the selection-restore item counts as empty and is discarded, so no
		/// empty undo step appears.
		/// </summary>
		public void EndAdd()
		{
			if(!m_adding) {
				throw new Exception("Undo system - \"EndAdd\" was called before a call to \"BeginAdd\"");
			}

			//If there are no undos here, plop the image index restore undo from before.
			if(m_Items.Peek().Count == 1)
				m_Items.Pop();

			m_adding = false;
		}

		/// <summary>
		/// Runs the newest group newest-first and frees each item after it runs. Popping an empty
		/// stack throws, so callers check HasItems first.
		/// </summary>
		public void Execute(Document doc)
		{
			if(m_adding) {
				throw new InvalidOperationException("Undo system - Cannot invoke Execute between a BeginAdd and EndAdd call.\nYou must finalize undo item additions by calling EndAdd before calling Execute.");
			}

			Stack<Base.UndoItem> level = m_Items.Pop();
			Base.UndoItem it;
			while(level.Count > 0) {
				it = level.Pop();
				it.Execute(doc);

				//Make sure they free any buffers.
				it.FreeUnmanaged();
			}
		}

		/// <summary>
		/// Frees memory whether or not it has been freed before. Call this only
		/// if you're sure that it has not been freed or else there will be leaks.
		/// </summary>
		public void FreeAll()
		{
			while(m_Items.Count > 0) {
				//Free all undo items at this level:
				Stack<Base.UndoItem> level = m_Items.Pop();
				while(level.Count > 0) {
					level.Pop().FreeUnmanaged();
				}
			}
		}

		public uint GetMemUsage()
		{
			uint usage = 0;

			foreach(Stack<Base.UndoItem> items in m_Items) {
				foreach(NORDENEX.Base.UndoItem uitem in items) {
					usage += uitem.MemoryUsage;
				}
			}

			return usage;
		}

		/// <summary>
		/// Gets the text for top-most undo.
		/// </summary>
		/// <returns>
		/// Returns null if there is not an undo item on the stack, otherwise it returns the text for the top-most undo item.
		/// </returns>
		public string GetUndoText()
		{
			if(m_Items.Count > 0)
			{
				Stack<Base.UndoItem> level = m_Items.Peek();
				if(level.Count > 0)
					return level.Peek().Text;
			}

			return null;
		}

		/// <summary>
		/// Returns true if there is at least one undo on the undo "stack."
		/// </summary>
		public bool HasItems
		{
			get { return m_Items.Count > 0; }
		}

		/// <summary>
		/// Returns whether or not we're currently adding undos.
		/// </summary>
		public bool IsAdding
		{
			get { return m_adding; }
		}

		private uint m_maxMemUsage;

		/// <summary>
		/// Represents the maximum memory an undo system can use before
		/// undos are removed.
		/// </summary>
		public uint MaxMemUsage
		{
			get { return m_maxMemUsage; }
			set
			{
				// Zero is ignored, so a limit cannot be set back to zero once set. Zero means no
				// limit in Add.
				if(value > 0) m_maxMemUsage = value;
			}
		}

		/// <summary>
		/// Removes the bottom-most undo from our undos in the "stack."
		/// </summary>
		private void RemoveBottom()
		{
			// Reverses the groups into a temporary stack so the oldest group ends up on top. It
			// then pushes them back in their original order. This needs at least one group,
			// because otherwise tmpStack.Pop throws.
			Stack<Stack<Base.UndoItem>> tmpStack = new Stack<Stack<NORDENEX.Base.UndoItem>>();

			//Get to the bottom of the stack:
			while(m_Items.Count > 0)
				tmpStack.Push(m_Items.Pop());

			//Free all undos first undo action, which is the
			//bottom-most undo.
			Stack<Base.UndoItem> level = tmpStack.Pop();
			while(level.Count > 0)
				level.Pop().FreeUnmanaged();

			//Restore "stack."
			while(tmpStack.Count > 0)
				m_Items.Push(tmpStack.Pop());
		}

		private bool m_adding;

		/// <summary>
		/// This undo is designed to restore the document image indices
		/// when an undo is executed. We use this so whenever we delete
		/// a layer and perform an undo, the selected layer will be the
		/// one it was before.
		/// </summary>
		internal class RestoreDocIndicesUndo : Base.UndoItem
		{
			private EOUniqueIntegerList m_list;
			/// <summary>
			/// Constructor which takes a document and creates a copy of
			/// its current selected image indices. We use this copy for
			/// restoring the selected image indices when an undo is executed.
			/// </summary>
			/// <param name="doc"></param>
			public RestoreDocIndicesUndo(Document doc) : base(string.Empty)
			{
				//Save the current image indices list so when this undo is hit,
				//they are restored to the state they were in when we added this.
				m_list = (EOUniqueIntegerList)doc.SelectedImageIndices.Clone();
			}

			public override void Execute(Document doc)
			{
				doc.SelectedImageIndices = m_list;
			}

			public override uint MemoryUsage
			{
				// Four bytes per stored index, so three selected layers count as 12 bytes.
				get { return (uint)(m_list.Count * 4); }
			}
		}
	}
}
