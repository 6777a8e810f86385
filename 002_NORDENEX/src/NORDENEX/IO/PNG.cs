/*
 * Loads and saves PNG images through the shared GDI+ load and save helpers, passing the PNG format
 * when saving. Only the .png extension is claimed, and the same pattern serves both the open and
 * save dialog filters.
 */
using System.Drawing.Imaging;
using System.Windows.Forms;

using NORDENEX.Base;

namespace NORDENEX.IO
{
    /// <summary>
    /// Portable Network Graphics through GDI+, load and save.
    /// </summary>
    class PNG : FileType
    {
        public override NORDENEXReturnCode LoadFromFile(string fileName, Document document, Form appForm, LoadSaveFlags flags)
        {
            return FileTypeHelper.LoadGDIPlus(fileName, document, appForm, flags);
        }

        public override bool SupportsExtensionOpen(string ext)
        {
            // Both extension checks and both filters must name the same extension, or a dialog
            // would offer files this type refuses.
            return FileTypeHelper.HasExtension(ext, ".png");
        }

        public override string OpenFilter
        {
            get { return "PNG Images|*.png"; }
        }

        public override NORDENEXReturnCode SaveToFile(string FileName, Document Document, Form AppForm, LoadSaveFlags flags, int imageIndex)
        {
            return FileTypeHelper.SaveGDIPlus(FileName, Document, AppForm, flags, imageIndex, ImageFormat.Png);
        }

        public override bool SupportsExtensionSave(string ext)
        {
            return FileTypeHelper.HasExtension(ext, ".png");
        }

        public override string SaveFilter
        {
            get { return "PNG Images|*.png"; }
        }
    }
}
