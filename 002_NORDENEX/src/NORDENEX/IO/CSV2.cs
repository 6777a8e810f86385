/*
 * Reads and writes images as plain-text pixel tables. Loading reads the whole file, takes the size
 * from the first line and builds a 32-bit ARGB bitmap pixel by pixel, then hands it to the
 * document's image list. Any parse or size problem is reported as a bad file. Saving copies the
 * chosen image with GetPixel into one text buffer and writes it in a single call.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;

using NORDENEX.Base;

namespace NORDENEX.IO
{
    /// <summary>
    /// Pixels as comma-separated text: a first line "width,height", then one line per row (top
    /// first) with red, green, blue and alpha (0-255) of each pixel in turn.
    /// </summary>
    class CSV2 : FileType
    {
        public override unsafe NORDENEXReturnCode LoadFromFile(string fileName, Document document, Form appForm, LoadSaveFlags flags)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(fileName);
            }
            catch (Exception e)
            {
                return FileTypeHelper.Fail(appForm, flags, "The file could not be opened:\n\n" + e.Message, NORDENEXReturnCode.CantOpenFile);
            }

            Bitmap bmp = null;
            try
            {
                // Any malformed input lands in the catch below. A missing row or field raises
                // IndexOutOfRangeException, text that is not a number raises FormatException, and
                // a channel over 255 raises OverflowException. A zero or negative size makes the
                // Bitmap constructor throw. Extra fields and extra lines are ignored.
                string[] size = lines[0].Split(',');
                int w = int.Parse(size[0]);
                int h = int.Parse(size[1]);
                bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb);
                for (int y = 0; y < h; y++)
                {
                    string[] v = lines[y + 1].Split(',');
                    // Pixel x uses fields 4x to 4x+3 in R, G, B, A order. FromArgb wants alpha
                    // first, so for x = 2 it gets fields 11, 8, 9, 10.
                    for (int x = 0; x < w; x++)
                        bmp.SetPixel(x, y, Color.FromArgb(byte.Parse(v[x * 4 + 3]), byte.Parse(v[x * 4]), byte.Parse(v[x * 4 + 1]), byte.Parse(v[x * 4 + 2])));
                }
                return document.Images.AddBitmap(bmp, fileName);
            }
            catch (Exception e)
            {
                return FileTypeHelper.Fail(appForm, flags, "The file is not a valid pixel CSV file:\n\n" + e.Message, NORDENEXReturnCode.BadFile);
            }
            finally
            {
                // This runs on success too, after AddBitmap has returned, so the bitmap is
                // disposed whether or not it was added.
                if (bmp != null)
                    bmp.Dispose();
            }
        }

        public override bool SupportsExtensionOpen(string ext)
        {
            return FileTypeHelper.HasExtension(ext, ".csv");
        }

        public override string OpenFilter
        {
            get { return "Pixel CSV Files|*.csv"; }
        }

        public override NORDENEXReturnCode SaveToFile(string FileName, Document Document, Form AppForm, LoadSaveFlags flags, int imageIndex)
        {
            StringBuilder sb = new StringBuilder();
            using (Bitmap bmp = FileTypeHelper.GetSaveBitmap(Document, imageIndex))
            {
                sb.Append(bmp.Width).Append(',').Append(bmp.Height).AppendLine();
                for (int y = 0; y < bmp.Height; y++)
                {
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        Color c = bmp.GetPixel(x, y);
                        // Commas go only between pixels, so each row line has exactly 4 × width
                        // fields, which is what the loader indexes.
                        if (x > 0)
                            sb.Append(',');
                        sb.Append(c.R).Append(',').Append(c.G).Append(',').Append(c.B).Append(',').Append(c.A);
                    }
                    sb.AppendLine();
                }
            }

            try
            {
                File.WriteAllText(FileName, sb.ToString());
            }
            catch (Exception e)
            {
                return FileTypeHelper.Fail(AppForm, flags, "The file could not be written:\n\n" + e.Message, NORDENEXReturnCode.CantOpenFile);
            }
            return NORDENEXReturnCode.Success;
        }

        public override bool SupportsExtensionSave(string ext)
        {
            return FileTypeHelper.HasExtension(ext, ".csv");
        }

        public override string SaveFilter
        {
            get { return "Pixel CSV Files|*.csv"; }
        }
    }
}
