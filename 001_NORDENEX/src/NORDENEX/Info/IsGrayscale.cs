using System;
using System.Windows.Forms;
using NORDENEX.Base;

namespace NORDENEX.Info
{
    /// <summary>
    /// Checks to see if the whole image is grayscale
    /// </summary>
    class IsGrayscale : Information
    {
        /// <summary>
        /// allGray tracks the whole image; selectedGray tracks only pixels with a nonzero selection
        /// value.
        /// </summary>
        public override unsafe NORDENEXReturnCode Execute(Document doc, Form AppForm) {
            int w, h, iTtl;
            uint* pBits;
            bool selectedGray = true;      //assume selectedGray is true
            bool allGray = true;
            bool isGray;
            int nonGrayCount = 0;

            pBits = doc.Images.GetDataPointer(doc.FirstSelectedIndex, out w, out h);

            iTtl = w * h;
            // The selection is indexed with the same pixel index, so it must hold at least w*h
            // entries.
            byte* pSel = doc.Selection.Bytes;
            for (var i = 0; i < iTtl; i++) {
                // Compares the three low bytes of each pixel; the top byte is ignored.
                uint r = (*pBits & 0x00FF0000) >> 16;
                uint g = (*pBits & 0x0000FF00) >> 8;
                uint b = *pBits & 0x000000FF;

                isGray = (r == g && g == b);
                if (!isGray) {
                    nonGrayCount++;
                    allGray = false;
                    // Any nonzero value counts, so partially selected pixels are included.
                    if (pSel[i] > 0) {
                        selectedGray = false;
                    }
                }

                ++pBits;
            }

            // This is tested first because an all-gray image also leaves selectedGray true.
            if (allGray) {
                MessageBox.Show(AppForm, "The entire image is grayscale.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (selectedGray) {
                MessageBox.Show(AppForm, "The entire image is NOT grayscale, but all pixels that are partially or fully selected are grayscale.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else {
                // The count covers every non-gray pixel in the image, not just the selected ones.
                MessageBox.Show(AppForm, "The entire image is NOT grayscale, nor are selected pixels.\n"+Convert.ToString(nonGrayCount)+" out of the "+Convert.ToString(iTtl)+" pixels are not grayscale.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            return NORDENEXReturnCode.Success;
        }


        public override string Title {
            get { return "Check to see if image is grayscale"; }
        }
    }
}
