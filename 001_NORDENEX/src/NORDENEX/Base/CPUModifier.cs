/*
 * Base for modifiers that edit a frame's 32-bit pixels in memory against a per-pixel selection
 * buffer. AddUndos records a whole-image replacement undo titled after the modifier, and
 * OptionsPrompt accepts without asking.
 */
namespace NORDENEX.Base
{
    public abstract class CPUModifier : Modifier
    {
        public abstract unsafe NORDENEXReturnCode Execute(uint* imgData, int imgWidth, int imgHeight, byte* sel, Document doc, int imageIndex, ExecuteFlags flags);
        

        public CPUModifier() : base()
        {
            OnProgress = null;
        }

        public virtual void AddUndos(Document document, int imageIndex)
        {
            document.Undos.Add(new Undos.ReplaceImage("Undo \"" + this.Title + "\"", document, imageIndex, false));
        }


        public virtual bool OptionsPrompt(System.Windows.Forms.Form parentForm, Document doc, int imageIndex) { return true; }
    }
}
