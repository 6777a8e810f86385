namespace NORDENEX.Base
{
    /// <summary>
    /// Abstract base class for undo items. See NORDENEX.UndoSystem for
    /// how this interacts with the actual undo stack.
    /// </summary>
    public abstract class UndoItem
    {
        /// <summary>
        /// Returned by Text. Derived classes may override Text, so read the text through that
        /// property rather than this field.
        /// </summary>
        protected string m_text;

        /// <summary>
        /// When called, this should perform whatever operation is needed
        /// to take the document back (or forth, for REDO) by one step.
        /// </summary>
        public abstract void Execute(Document doc);


        /// <summary>
        /// When overriden, should return the amount of memory, in bytes,
        /// consumed by allocations internal to this object. This is used
        /// when managing total undo memory usage.
        /// </summary>
        public abstract uint MemoryUsage { get; }


        /// <summary>
        /// Constructor for subclasses to call, required to initialize
        /// the undo text.
        /// </summary>
        /// <param name="undoText">Text displayed for this undo item (usually
        /// includes a verb like "Undo", followed by a description of what
        /// operation is being undone - this goes to UndoFrom/Redo menu text.</param>
        public UndoItem(string undoText)
        {
            // The text is stored as given; null is not checked for here.
            m_text = undoText;
        }

        /// <summary>
        /// This is called when the ~undo-stack is being destroyed;
        /// it should free anything allocated directly with malloc() *or*
        /// with unmanaged resources (for example, unmanaged Direct-X textures).
        /// </summary>
        public virtual void FreeUnmanaged()
        {
            // Let derived classes override.
        }


        /// <summary>
        /// Gets the text for this undo item.
        /// </summary>
        public virtual string Text { get { return m_text; } }
    }
}
