/*
 * Captures one frame's delay at construction and writes it back to the same index when executed,
 * so it has to be created before the delay changes.
 */
namespace NORDENEX.Undos
{
    public class RestoreFrameDelay : NORDENEX.Base.UndoItem
    {
        private int m_delay;
        private int m_index;
         
        public RestoreFrameDelay(string undoText, Document doc, int imageIndex): base(undoText)
        {
            m_text = undoText;
            m_index = imageIndex;

            m_delay = doc.Images.GetFrameDelayMS(imageIndex);
        }

        public override void Execute(Document doc)
        {
            doc.Images.SetFrameDelayMS(m_index, m_delay);
        }

        public override uint MemoryUsage
        {
            // A fixed size covering the two stored ints.
            get { return 8; }
        }
    }
}
