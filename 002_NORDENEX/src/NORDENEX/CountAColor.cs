/*
 * Shows a modal color-count dialog built on the given document and owned by AppForm, then disposes
 * it once closed.
 */
using System.Windows.Forms;

using NORDENEX;
using NORDENEX.Base;
using NORDENEX.Forms;

namespace NORDENEX
{
    class CountAColor : Information
    {
        public override NORDENEXReturnCode Execute(Document doc, Form AppForm)
        {
            // A form shown with ShowDialog is not disposed on close, so the using block releases
            // it.
            using (NORDENEX.Forms.CountAColor f = new NORDENEX.Forms.CountAColor(doc))
            {
                f.ShowDialog(AppForm);
            }

            // Returns Success whatever the user did in the dialog.
            return NORDENEXReturnCode.Success;
        }

        public override string Title
        {
            get { return "Count the number of occurrences of a specific color..."; }
        }
    }
}
