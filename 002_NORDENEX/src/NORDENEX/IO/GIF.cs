using System.Drawing.Imaging;
using System.Windows.Forms;

using NORDENEX.Base;

namespace NORDENEX.IO
{
    /// <summary>
    /// GIF through the program's own GIF code: every frame with its delay on load; on save the
    /// frames as an animated GIF in frame mode, else one image as GDI+ writes it.
    /// </summary>
    class GIF : FileType
    {
        public override NORDENEXReturnCode LoadFromFile(string fileName, Document document, Form appForm, LoadSaveFlags flags)
        {
            // ImageList.LoadFromFile hands .gif files to its animated GIF loader.
            return document.Images.LoadFromFile(fileName);
        }

        public override bool SupportsExtensionOpen(string ext)
        {
            return FileTypeHelper.HasExtension(ext, ".gif");
        }

        public override string OpenFilter
        {
            get { return "GIF Images|*.gif"; }
        }

        public override NORDENEXReturnCode SaveToFile(string FileName, Document Document, Form AppForm, LoadSaveFlags flags, int imageIndex)
        {
            if (imageIndex < 0 && Document.WorkingMode == Document.eWorkingMode.Frames)
                return Document.Images.SaveAniGIF(FileName);
            return FileTypeHelper.SaveGDIPlus(FileName, Document, AppForm, flags, imageIndex, ImageFormat.Gif);
        }

        public override bool SupportsExtensionSave(string ext)
        {
            return FileTypeHelper.HasExtension(ext, ".gif");
        }

        public override string SaveFilter
        {
            get { return "GIF Images|*.gif"; }
        }
    }
}
