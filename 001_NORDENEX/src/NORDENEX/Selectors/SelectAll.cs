/*
 * Selects the whole document through the selection object; Execute always reports success.
 */
using TELSABEX;
using NORDENEX.Base;

namespace NORDENEX.Selectors
{
    class SelectAll : NORDENEX.Base.Selector
    {
        public bool Execute(NORDENEXSelection selection, Document doc, NORDENEXProgressUpdate prog)
        {
            selection.SelectAll();
            return true;
        }

        public string UndoText
        {
            get { return "Undo select all"; }
        }
    }
}
