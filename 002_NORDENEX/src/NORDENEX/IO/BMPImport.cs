/*
 * Loads a Windows bitmap into a document through the shared GDI+ loader. It claims only the .bmp
 * extension for opening and leaves the save members to FileType.
 */
using System.Windows.Forms;

using NORDENEX.Base;

namespace NORDENEX.IO
{
    /// <summary>
    /// Windows bitmaps through GDI+, load only.
    /// </summary>
    class BMPImport : FileType
    {
        public override NORDENEXReturnCode LoadFromFile(string fileName, Document document, Form appForm, LoadSaveFlags flags)
        {
            return FileTypeHelper.LoadGDIPlus(fileName, document, appForm, flags);
        }

        public override bool SupportsExtensionOpen(string ext)
        {
            return FileTypeHelper.HasExtension(ext, ".bmp");
        }

        public override string OpenFilter
        {
            get { return "Bitmaps|*.bmp"; }
        }
    }
}
