using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using NORDENEX.Base;

namespace NORDENEX.IO
{
    /// <summary>
    /// What the plug-in file types share: picking the image to save, GDI+ load/save and the
    /// error message.
    /// </summary>
    static class FileTypeHelper
    {
        /// <summary>
        /// The image to save as a new 32-bit ARGB bitmap: the given index, else (index -1, as
        /// MainForm passes) the merged layers in layer mode or the first selected frame, like the
        /// program's own save.
        /// </summary>
        public static unsafe Bitmap GetSaveBitmap(Document doc, int imageIndex)
        {
            if (imageIndex >= 0 || doc.WorkingMode != Document.eWorkingMode.Layers)
                return doc.Images.GetBitmapCopy(imageIndex >= 0 ? imageIndex : doc.FirstSelectedIndex, true);

            Size size = doc.Images.LargestImageDimensions;
            Bitmap bmp = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
            BitmapData data = bmp.LockBits(new Rectangle(Point.Empty, size), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            doc.Images.MergeRangeToMemoryImage(0, doc.Images.Count - 1, (uint*)data.Scan0, size.Width, size.Height);
            bmp.UnlockBits(data);
            return bmp;
        }

        public static bool HasExtension(string ext, params string[] exts)
        {
            return Array.IndexOf(exts, ext.ToLower()) >= 0;
        }

        public static NORDENEXReturnCode Fail(Form appForm, FileType.LoadSaveFlags flags, string message, NORDENEXReturnCode code)
        {
            if ((flags & FileType.LoadSaveFlags.NoPrompt) == 0)
                MessageBox.Show(appForm, message, NORDENEXApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return code;
        }

        public static NORDENEXReturnCode LoadGDIPlus(string fileName, Document doc, Form appForm, FileType.LoadSaveFlags flags)
        {
            try
            {
                using (Bitmap bmp = new Bitmap(fileName))
                    return doc.Images.AddBitmap(bmp, fileName);
            }
            catch (Exception e)
            {
                return Fail(appForm, flags, "The image could not be loaded:\n\n" + e.Message, NORDENEXReturnCode.CantOpenFile);
            }
        }

        public static NORDENEXReturnCode SaveGDIPlus(string fileName, Document doc, Form appForm, FileType.LoadSaveFlags flags, int imageIndex, ImageFormat format)
        {
            try
            {
                using (Bitmap bmp = GetSaveBitmap(doc, imageIndex))
                    bmp.Save(fileName, format);
            }
            catch (Exception e)
            {
                return Fail(appForm, flags, "The image could not be saved:\n\n" + e.Message, NORDENEXReturnCode.CantOpenFile);
            }
            return NORDENEXReturnCode.Success;
        }
    }
}
