using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using NORDENEX.Base;

namespace NORDENEX.IO
{
    /// <summary>
    /// Saves the bare pixels: 4 bytes per pixel in B, G, R, A order, rows top first, no header.
    /// </summary>
    class RawExport : FileType
    {
        public override NORDENEXReturnCode SaveToFile(string FileName, Document Document, Form AppForm, LoadSaveFlags flags, int imageIndex)
        {
            byte[] bytes;
            using (Bitmap bmp = FileTypeHelper.GetSaveBitmap(Document, imageIndex))
            {
                BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                // 32-bit rows have no padding, so the stride is the width times 4.
                bytes = new byte[data.Stride * bmp.Height];
                Marshal.Copy(data.Scan0, bytes, 0, bytes.Length);
                bmp.UnlockBits(data);
            }

            try
            {
                File.WriteAllBytes(FileName, bytes);
            }
            catch (Exception e)
            {
                return FileTypeHelper.Fail(AppForm, flags, "The file could not be written:\n\n" + e.Message, NORDENEXReturnCode.CantOpenFile);
            }
            return NORDENEXReturnCode.Success;
        }

        public override bool SupportsExtensionSave(string ext)
        {
            return FileTypeHelper.HasExtension(ext, ".raw");
        }

        public override string SaveFilter
        {
            get { return "Raw 32-bit BGRA Pixels|*.raw"; }
        }
    }
}
