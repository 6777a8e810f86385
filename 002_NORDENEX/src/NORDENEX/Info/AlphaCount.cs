/*
 * Counts how many distinct alpha values the first selected image holds and shows the count in a
 * message box.
 */
using System;
using System.Windows.Forms;
using NORDENEX;

namespace NORDENEX.Info
{
    class AlphaCount : NORDENEX.Base.Information
    {
        public AlphaCount()
        {
        }

        public unsafe override NORDENEXReturnCode Execute(Document doc, Form AppForm)
        {
            const string plural = "s";

            UInt32 n_values = 0;

            int w, h;

            // The pixel buffer comes from the document's first selected image, and its width and
            // height come back through the out parameters used by the count below.
            uint *ptr = doc.Images.GetDataPointer(doc.FirstSelectedIndex, out w, out h);

            n_values = ImageUtility.UniqueAlphaCount(ptr, w, h);

            // Only a count of exactly 1 takes the singular wording. A count of 3 gives "There are
            // 3 unique alpha values", and a count of 0 uses the plural form too.
            String message = "Alpha Count\n\nThere " + ((n_values == 1) ? ("is one") : ("are " + Convert.ToString(n_values))) +
                " unique alpha value" + ((n_values == 1) ? ("") : (plural)) + " in this image.";

            MessageBox.Show(message, AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

            return NORDENEXReturnCode.Success;
        }

        public override String Title { get { return "Count number of unique alpha values in image"; } }
    }
}
