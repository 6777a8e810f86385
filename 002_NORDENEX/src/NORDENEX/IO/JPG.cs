/*
 * Loads and saves JPEG images by passing the JPEG format to the shared GDI+ helpers. Opening and
 * saving both accept .jpg, .jpeg and .jfif, and both filter strings list the same three patterns,
 * so the dialogs agree with the extension checks.
 */
using System.Drawing.Imaging;
using System.Windows.Forms;

using NORDENEX.Base;

namespace NORDENEX.IO
{
    /// <summary>
    /// JPEG through GDI+, load and save; alpha is dropped on save.
    /// </summary>
    class JPG : FileType
    {
        public override NORDENEXReturnCode LoadFromFile(string fileName, Document document, Form appForm, LoadSaveFlags flags)
        {
            return FileTypeHelper.LoadGDIPlus(fileName, document, appForm, flags);
        }

        public override bool SupportsExtensionOpen(string ext)
        {
            // The same three extensions appear in both checks and both filters; change them
            // together.
            return FileTypeHelper.HasExtension(ext, ".jpg", ".jpeg", ".jfif");
        }

        public override string OpenFilter
        {
            get { return "JPEG Images|*.jpg;*.jpeg;*.jfif"; }
        }

        public override NORDENEXReturnCode SaveToFile(string FileName, Document Document, Form AppForm, LoadSaveFlags flags, int imageIndex)
        {
            return FileTypeHelper.SaveGDIPlus(FileName, Document, AppForm, flags, imageIndex, ImageFormat.Jpeg);
        }

        public override bool SupportsExtensionSave(string ext)
        {
            return FileTypeHelper.HasExtension(ext, ".jpg", ".jpeg", ".jfif");
        }

        public override string SaveFilter
        {
            get { return "JPEG Images|*.jpg;*.jpeg;*.jfif"; }
        }
    }
}
