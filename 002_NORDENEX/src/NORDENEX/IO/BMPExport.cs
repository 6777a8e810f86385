/*
 * Saves one image of a document as a Windows bitmap by passing the BMP format to the shared GDI+
 * helper. It claims only the .bmp extension and overrides only the saving members.
 */
using System.Drawing.Imaging;
using System.Windows.Forms;

using NORDENEX.Base;

namespace NORDENEX.IO
{
    /// <summary>
    /// Windows bitmaps through GDI+, save only.
    /// </summary>
    class BMPExport : FileType
    {
        public override NORDENEXReturnCode SaveToFile(string FileName, Document Document, Form AppForm, LoadSaveFlags flags, int imageIndex)
        {
            return FileTypeHelper.SaveGDIPlus(FileName, Document, AppForm, flags, imageIndex, ImageFormat.Bmp);
        }

        public override bool SupportsExtensionSave(string ext)
        {
            return FileTypeHelper.HasExtension(ext, ".bmp");
        }

        public override string SaveFilter
        {
            get { return "Bitmaps|*.bmp"; }
        }
    }
}
