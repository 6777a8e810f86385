/*
 * Converts between Targa files and 32-bit ARGB bitmaps. Loading reads the whole file and checks
 * the header. It decodes raw or run-length packets into a flat pixel array in file order, then
 * copies that array into a locked bitmap, flipping rows and columns as the descriptor demands.
 * Saving locks the chosen image, writes an 18-byte header and then run-length packets row by row
 * into a memory stream. The file is written only once everything is encoded.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

using NORDENEX.Base;

namespace NORDENEX.IO
{
    /// <summary>
    /// Truevision Targa: loads 24 and 32-bit images, uncompressed (type 2) or run-length encoded
    /// (type 10); saves 32-bit run-length encoded images with the origin at the top left.
    /// </summary>
    class TGA : FileType
    {
        public override unsafe NORDENEXReturnCode LoadFromFile(string fileName, Document document, Form appForm, LoadSaveFlags flags)
        {
            byte[] file;
            try
            {
                file = File.ReadAllBytes(fileName);
            }
            catch (Exception e)
            {
                return FileTypeHelper.Fail(appForm, flags, "The file could not be opened:\n\n" + e.Message, NORDENEXReturnCode.CantOpenFile);
            }

            // Files shorter than the 18-byte header get type 0, so they fail here as unsupported
            // instead of reading past the end.
            int type = file.Length >= 18 ? file[2] : 0;
            int bpp = file.Length >= 18 ? file[16] : 0;
            if ((type != 2 && type != 10) || (bpp != 24 && bpp != 32))
                return FileTypeHelper.Fail(appForm, flags, "Only 24 and 32-bit true colour Targa images can be loaded.", NORDENEXReturnCode.NotSupported);

            int w = BitConverter.ToUInt16(file, 12);
            int h = BitConverter.ToUInt16(file, 14);
            int descriptor = file[17];
            // This gives 3 or 4 bytes per pixel. For the offset below, an id of 5 bytes and a map
            // of 256 entries of 24 bits give 18 + 5 + 256 × 3 = 791.
            int bytes = bpp / 8;
            // Image id, then the colour map (length in entries times entry size in bits).
            int pos = 18 + file[0] + (file[1] != 0 ? BitConverter.ToUInt16(file, 5) * ((file[7] + 7) / 8) : 0);

            // Pixels in file order, 32-bit BGRA.
            uint[] pixels = new uint[w * h];
            int n = 0;
            try
            {
                while (n < pixels.Length)
                {
                    int count = 1;
                    bool run = false;
                    // A packet header holds the count minus one in its low seven bits and a run
                    // flag in the top bit. So 0x83 means four copies of one pixel, and 0x02 means
                    // three literal pixels.
                    if (type == 10)
                    {
                        count = (file[pos] & 0x7F) + 1;
                        run = (file[pos++] & 0x80) != 0;
                    }

                    for (int i = 0; i < count && n < pixels.Length; i++)
                    {
                        // Bytes B, G, R and optionally A become one uint with blue lowest, the
                        // layout Format32bppArgb uses in memory. 24-bit pixels get alpha 0xFF.
                        uint c = (uint)(file[pos] | file[pos + 1] << 8 | file[pos + 2] << 16) | (bytes == 4 ? (uint)file[pos + 3] << 24 : 0xFF000000);
                        pixels[n++] = c;
                        // A run reads its one pixel repeatedly and steps past it after the last
                        // copy; a raw packet steps after every pixel. The n check stops a packet
                        // that runs past the image's pixel count.
                        if (!run || i == count - 1)
                            pos += bytes;
                    }
                }
            }
            catch (IndexOutOfRangeException)
            {
                // Reading beyond the end of the file while decoding ends here.
                return FileTypeHelper.Fail(appForm, flags, "The Targa image data is cut short.", NORDENEXReturnCode.BadFile);
            }

            using (Bitmap bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb))
            {
                BitmapData data = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                // Descriptor bit 5 set: first row is the top one; bit 4 set: rows run right to left.
                bool topDown = (descriptor & 0x20) != 0;
                bool rightToLeft = (descriptor & 0x10) != 0;
                for (int y = 0; y < h; y++)
                {
                    // Without bit 5 the rows are stored bottom-up: with h = 4, file row 0 lands in
                    // bitmap row 3.
                    uint* row = (uint*)((byte*)data.Scan0 + (topDown ? y : h - 1 - y) * data.Stride);
                    for (int x = 0; x < w; x++)
                        row[rightToLeft ? w - 1 - x : x] = pixels[y * w + x];
                }
                bmp.UnlockBits(data);
                return document.Images.AddBitmap(bmp, fileName);
            }
        }

        public override bool SupportsExtensionOpen(string ext)
        {
            return FileTypeHelper.HasExtension(ext, ".tga");
        }

        public override string OpenFilter
        {
            get { return "Targa Images|*.tga"; }
        }

        public override unsafe NORDENEXReturnCode SaveToFile(string FileName, Document Document, Form AppForm, LoadSaveFlags flags, int imageIndex)
        {
            using (Bitmap bmp = FileTypeHelper.GetSaveBitmap(Document, imageIndex))
            using (MemoryStream ms = new MemoryStream())
            {
                int w = bmp.Width;
                int h = bmp.Height;
                BinaryWriter bw = new BinaryWriter(ms);
                // Header: no id, no colour map, type 10, empty colour map spec, origin 0,0,
                // size, 32 bits, 8 alpha bits with the origin at the top left.
                bw.Write(new byte[] { 0, 0, 10, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
                bw.Write((ushort)w);
                bw.Write((ushort)h);
                bw.Write((byte)32);
                bw.Write((byte)0x28);

                BitmapData data = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                for (int y = 0; y < h; y++)
                {
                    // Packets do not cross rows. A run packet holds up to 128 equal pixels, a raw
                    // packet up to 128 pixels that are not.
                    uint* row = (uint*)((byte*)data.Scan0 + y * data.Stride);
                    int x = 0;
                    while (x < w)
                    {
                        int run = 1;
                        while (x + run < w && run < 128 && row[x + run] == row[x])
                            run++;

                        if (run > 1)
                        {
                            // BinaryWriter writes the uint little-endian, giving the B, G, R, A
                            // bytes the loader expects. A run of 5 gets header 0x84.
                            bw.Write((byte)(0x80 | (run - 1)));
                            bw.Write(row[x]);
                            x += run;
                            continue;
                        }

                        int raw = 1;
                        // A raw packet stops before two equal neighbours so that they can start a
                        // run. For a row A B C C, it takes A and B (header 0x01), and then C C
                        // becomes a run with header 0x81.
                        while (x + raw < w && raw < 128 && (x + raw + 1 >= w || row[x + raw] != row[x + raw + 1]))
                            raw++;
                        bw.Write((byte)(raw - 1));
                        for (int i = 0; i < raw; i++)
                            bw.Write(row[x + i]);
                        x += raw;
                    }
                }
                bmp.UnlockBits(data);

                try
                {
                    File.WriteAllBytes(FileName, ms.ToArray());
                }
                catch (Exception e)
                {
                    return FileTypeHelper.Fail(AppForm, flags, "The file could not be written:\n\n" + e.Message, NORDENEXReturnCode.CantOpenFile);
                }
            }
            return NORDENEXReturnCode.Success;
        }

        public override bool SupportsExtensionSave(string ext)
        {
            return FileTypeHelper.HasExtension(ext, ".tga");
        }

        public override string SaveFilter
        {
            get { return "Targa Images|*.tga"; }
        }
    }
}
