using TELSABEX;
namespace NORDENEX.Undos
{
	/// <summary>
	/// Undo item that restores a previously stored selection
	/// </summary>
	public class RestoreSelection : NORDENEX.Base.UndoItem
	{
        //stores the previous selection
        NORDENEXSelection m_sel;
        /// <summary>
        /// At most one of m_comp and m_sel is set; both stay null when the selection was empty at
        /// capture time.
        /// </summary>
        HuffmanCompressRaw m_comp;
        int m_w, m_h;

        /// <summary>
        /// Default Constructor.  Stores the original selection
        /// </summary>
        /// <param name="undoText">The undo text associated with this command</param>
        /// <param name="doc">The document in question</param>
        public RestoreSelection(string undoText, Document doc) : this(undoText, doc, false) {

        }


        public unsafe RestoreSelection(string undoText, Document doc, bool compress)
            : base(undoText) {
            m_comp = null;
            m_sel = null;

            // Dimensions are kept even for an empty selection so Execute can rebuild a selection
            // of the same canvas size.
            m_w = doc.Selection.CanvasWidth;
            m_h = doc.Selection.CanvasHeight;
            if (!doc.Selection.IsEmpty) {
                if (compress) {
                    // The buffer is compressed as w*h bytes, so a 100x50 canvas gives 5000 input
                    // bytes.
                    m_comp = new HuffmanCompressRaw(doc.Selection.Bytes, m_w * m_h);
                }
                else {
                    m_sel = new NORDENEXSelection(doc.Selection, false);
                }
            }
        }


        /// <summary>
        /// Restores a selection I made
        /// </summary>
        /// <param name="doc"></param>
        public override unsafe void Execute(Document doc) {
            // Clears the current selection before a new object replaces it.
            if (null != doc.Selection) {
                doc.Selection.Clear();
            }
            if (null != m_sel) {
                doc.Selection = new NORDENEXSelection(m_sel, false);
            }
            else if (null != m_comp) {
                doc.Selection = new NORDENEXSelection(m_w, m_h);
                // The target buffer must exist at full w*h size before decompressing into it.
                m_comp.Decompress(doc.Selection.Bytes);
            }
            else {
                doc.Selection = new NORDENEXSelection(m_w, m_h);
            }
        }


        /// <summary>
        /// After this, Execute falls through to a fresh w x h selection.
        /// </summary>
        public override void FreeUnmanaged() {
            if (null != m_sel) {
                m_sel.Clear();
                m_sel = null;
            }

            if (null != m_comp) {
                m_comp.Dispose();
                m_comp = null;
            }
        }


        /// <summary>
        /// Gets the memory used by the stored selection
        /// </summary>
        public override uint MemoryUsage
        {
            get {
                if (null != m_comp) {
                    return (uint)m_comp.DataSize;
                }
                else if (null != m_sel) {
                    return (uint)(m_sel.CanvasWidth * m_sel.CanvasHeight);
                }
                else {
                    // A fixed 8 is reported when no selection data is held.
                    return 8;
                }
            }
        }
    }
}
