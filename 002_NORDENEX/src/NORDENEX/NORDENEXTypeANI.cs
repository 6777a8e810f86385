/*
 * Loads and saves animated cursors stored as a RIFF container with form type "acon". Loading reads
 * the optional rate and seq chunks as uint arrays and checks that the first icon chunk decodes. It
 * then decodes image 0 of each icon chunk, in seq order when present, into the document's image
 * list. Rates are in sixtieths of a second and become millisecond frame delays. Saving converts
 * delays back to sixtieths, keeps frames in list order, and writes every image at 32×32 through
 * EOANIWriter.
 */
using System;

using NORDENEX.Base;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace NORDENEX
{
    class NORDENEXTypeANI : FileType
    {
        /// <summary>
        /// Set only by the save dialog; a save with NoPrompt writes whatever an earlier save on
        /// this instance left here, or (0,0).
        /// </summary>
        Point HotSpot;
        public NORDENEXTypeANI()
        {

        }

        public unsafe override NORDENEXReturnCode LoadFromFile(string FileName, Document Document, Form AppForm, LoadSaveFlags Flags)
        {

            NORDENEX.ImageList imList = Document.Images;

            FileStream fin;
            try
            {
                // FileMode.Open requires the file to exist. Any failure is caught, shown only
                // without NoPrompt, and returned as CantOpenFile.
                fin = new FileStream(FileName, FileMode.Open);
            }
            catch (Exception e)
            {
                if ((Flags & LoadSaveFlags.NoPrompt) != LoadSaveFlags.NoPrompt)
                {
                    MessageBox.Show(AppForm, "The file could not be opened. The system would not allow access to the file. The system provided the following details:\n\n" + e.ToString());
                }
                return NORDENEXReturnCode.CantOpenFile;
            }

            if (fin == null)
            {
                return NORDENEXReturnCode.CantOpenFile;
            }

            ObnozoRIFFFormat rf = new ObnozoRIFFFormat();


            // A nonzero result from InitFromStream ends the load with ActionCanceled and no message.
            int err = rf.InitFromStream(fin);
            if (err != 0)
            {
                return NORDENEXReturnCode.ActionCanceled;
            }

            // The master chunk's form ID is compared case-insensitively, so a RIFF file of any
            // other form type ends with BadFile.
            if (rf.MasterChunk.GetStringHeaderID().ToLower() != "acon")
            {
                if ((Flags & LoadSaveFlags.NoPrompt) != LoadSaveFlags.NoPrompt)
                {
                    MessageBox.Show(AppForm, "The specified RIFF file is not an animated cursor.", "Invalid Animated Cursor");
                }
                return NORDENEXReturnCode.BadFile;
            }

            // Each ID is a little-endian four-character code with the first character in the low
            // byte, matching the byte order in the file; "seq " is padded with a space to four
            // characters.
            const int RIFFID_rate = ('r') | ('a' << 8) | ('t' << 16) | ('e' << 24);
            const int RIFFID_seq = ('s') | ('e' << 8) | ('q' << 16) | (' ' << 24);
            const int RIFFID_icon = ('i') | ('c' << 8) | ('o' << 16) | ('n' << 24);

            ObnozoRIFFFormat.Chunk rateChunk = rf.FindFirstChunk(RIFFID_rate);
            int count;    //  number of uint entries in the chunk.
            uint[] rateData = null;
            if (rateChunk != null)
            {
                // The reader reads from the stream's current position, so the stream is moved to
                // the chunk's data first.
                fin.Seek(rateChunk.DataOffset(), SeekOrigin.Begin);
                // Each entry is 4 bytes; integer division drops a partial tail, so a 10-byte chunk
                // yields 2 entries.
                count = rateChunk.Size / 4;
                rateData = EOStreamUtility.ReadUInts(fin, count);
            }

            ObnozoRIFFFormat.Chunk seqChunk = rf.FindFirstChunk(RIFFID_seq);
            uint[] seqData = null;
            if (seqChunk != null)
            {
                fin.Seek(seqChunk.DataOffset(), SeekOrigin.Begin);
                count = seqChunk.Size / 4;
                seqData = EOStreamUtility.ReadUInts(fin, count);
            }

            // Only the first icon chunk is test-decoded here. Each negative or zero count stops
            // the load with ActionCanceled, and a message is shown only without NoPrompt.
            ObnozoRIFFFormat.Chunk iconChunk = rf.FindFirstChunk(RIFFID_icon);
            if (iconChunk == null)
            {
                if ((Flags & LoadSaveFlags.NoPrompt) != LoadSaveFlags.NoPrompt)
                {
                    MessageBox.Show(AppForm, "Invalid Animated Cursor\n\nThe specified animated cursor does not contain any images.");
                }
                return NORDENEXReturnCode.ActionCanceled;
            }

            fin.Seek(iconChunk.DataOffset(), SeekOrigin.Begin);
            EOIcoCurLoader icoLoader = new EOIcoCurLoader(fin, new EOIcoCurLoader.EOIcoCurAllocator(NORDENEXMemory.Alloc), new EOIcoCurLoader.EOIcoCurFree(NORDENEXMemory.Free));
            int icoImageCount = icoLoader.CountImages();
            if (icoImageCount == -2)
            {
                if ((Flags & LoadSaveFlags.NoPrompt) != LoadSaveFlags.NoPrompt)
                {
                    MessageBox.Show(AppForm, "Icon/Cursor data is invalid and cannot be loaded");
                }
                return NORDENEXReturnCode.ActionCanceled;
            }
            else if (icoImageCount == -1)
            {
                if ((Flags & LoadSaveFlags.NoPrompt) != LoadSaveFlags.NoPrompt)
                {
                    MessageBox.Show(AppForm, "An error occured while trying to load the icon/cursor data.");
                }
                return NORDENEXReturnCode.ActionCanceled;
            }
            else if (icoImageCount == 0)
            {
                if ((Flags & LoadSaveFlags.NoPrompt) != LoadSaveFlags.NoPrompt)
                {
                    MessageBox.Show(AppForm, "No valid icons or cursors could be found in the specified file.");
                }
                return NORDENEXReturnCode.ActionCanceled;
            }
            else
            {
                uint imgWidth = 0;
                uint imgHeight = 0;
                uint imgBitDepth = 0;

                icoLoader.GetImageDimensions(0, ref imgWidth, ref imgHeight, ref imgBitDepth);
            }

            // Seq entries index into this list, so its order decides which icon each sequence step
            // shows.
            var icoChunks = rf.FindAllChunks(RIFFID_icon);
            if (icoChunks.Count == 0)
            {
                return NORDENEXReturnCode.NoImages;
            }

            if (seqData != null)
            {
                for (int i = 0; i < seqData.Length; i++)
                {
                    // The uint-to-int cast turns values above int.MaxValue negative, so 0xFFFFFFFF
                    // becomes −1 and is rejected with BadFile like any index past the last icon
                    // chunk. A repeated index adds the same icon again as a separate frame.
                    int idx = (int)seqData[i];
                    if (idx < 0 || idx >= icoChunks.Count)
                    {
                        //  Error; the ANI file did not have a valid sequence entry.
                        return NORDENEXReturnCode.BadFile;
                    }
                    else
                    {
                        fin.Seek(icoChunks[idx].DataOffset(), SeekOrigin.Begin);
                        // Each frame gets a new loader created after seeking to that chunk's data,
                        // and only image 0 of the chunk is taken.
                        icoLoader = new EOIcoCurLoader(fin, new EOIcoCurLoader.EOIcoCurAllocator(NORDENEXMemory.Alloc), new EOIcoCurLoader.EOIcoCurFree(NORDENEXMemory.Free));
                        Bitmap bm = icoLoader.GetImage(0);
                        // Rotate180FlipX is the same as a vertical flip, so the decoded bitmap is
                        // stored upside down relative to how it was decoded.
                        bm.RotateFlip(RotateFlipType.Rotate180FlipX);
                        imList.AddBitmap(bm, FileName);
                        if (rateData != null && i < rateData.Length)
                        {
                            // The rate is indexed by sequence step, not by icon. A rate of 6 gives
                            // 6 × 1000 / 60 = 100 ms, and 7 gives 7000 / 60 = 116 ms after
                            // truncation. Steps beyond the rate array keep the default delay.
                            imList.SetFrameDelayMS(imList.Count - 1, (int)(rateData[i] * 1000) / 60);
                        }
                    }
                }
            }
            else
            {
                // Without a seq chunk, the icon chunks are added in file order and the rates, if
                // any, follow that order.
                foreach (ObnozoRIFFFormat.Chunk iconResource in icoChunks)
                {

                    fin.Seek(iconResource.DataOffset(), SeekOrigin.Begin);
                    icoLoader = new EOIcoCurLoader(fin, new EOIcoCurLoader.EOIcoCurAllocator(NORDENEXMemory.Alloc), new EOIcoCurLoader.EOIcoCurFree(NORDENEXMemory.Free));
                    Bitmap tmp = icoLoader.GetImage(0);
                    tmp.RotateFlip(RotateFlipType.Rotate180FlipX);
                    imList.AddBitmap(tmp, FileName);
                    // k is this chunk's position in icoChunks, so the k-th rate entry pairs with
                    // the k-th icon in file order.
                    int k = icoChunks.IndexOf(iconResource);
                    if (rateData != null && k < rateData.Length)
                        imList.SetFrameDelayMS(imList.Count - 1, (int)(rateData[k] * 1000) / 60);
                }
            }

            fin.Close();
            return NORDENEXReturnCode.Success;
        }

        public override string OpenFilter
        {
            get
            {
                // Uses the file-dialog filter format of description, a bar, then the pattern.
                return "Animated Cursors|*.ani";
            }
        }

        public override string SaveFilter
        {
            get
            {
                return "Animated Cursors|*.ani";
            }
        }

        public override NORDENEXReturnCode SaveToFile(string FileName, Document Document, Form AppForm, LoadSaveFlags flags, int imageIndex)
        {
            
            FileStream outFile;
            uint iDelay = 0;
            string infoName = null, infoArtist = null;
            uint nImages =  (uint)Document.Images.Count;
            if ((flags & LoadSaveFlags.NoPrompt) != LoadSaveFlags.NoPrompt)
            {
                using (NORDENEX.Forms.ANISaveOptForm dialog = new NORDENEX.Forms.ANISaveOptForm(Document))
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        return NORDENEXReturnCode.ActionCanceled;
                    }
                    // The average delay is in milliseconds and is converted to sixtieths, so 100
                    // ms gives 6000 / 1000 = 6. With NoPrompt this stays 0.
                    iDelay = ((60 * (uint)Document.Images.GetAverageFrameDelay()) / 1000);
                    HotSpot = dialog.HotSpot;
                    // The name is copied only when non-null, while the artist string is copied as
                    // it is, null included.
                    if (dialog.InfoName != null)
                    {
                        infoName = dialog.InfoName;
                    }
                    infoArtist = dialog.InfoArtist;
                }
            }

            try
            {
                // FileMode.Create truncates an existing file or creates a new one.
                outFile = new FileStream(FileName, FileMode.Create);
            }
            catch (Exception e)
            {
                if ((flags & LoadSaveFlags.NoPrompt) != LoadSaveFlags.NoPrompt)
                {
                    MessageBox.Show(AppForm, "Animated Cursor Save Error\n\nCould not open the output file for writing. The system provided the following details:\n\"" + e.Message + "\"");
                }

                return NORDENEXReturnCode.ActionCanceled;
            }


            // One rate and one seq entry per image. seq is 0, 1, 2, … so playback follows list
            // order. Rates truncate, so 50 ms becomes 3 and 10 ms becomes 0.
            uint[] rates = new uint[nImages];
            uint[] seq = new uint[nImages];
            for (uint i = 0; i < nImages; i++)
            {
                rates[i] = (60 * (uint)(Document.Images.GetFrameDelayMS((int)i))) / 1000;
                seq[i] = i;
            }

            // The writer receives the count, timing, sequence, info strings and hot spot before
            // any frame, and frames then follow in list order.
            EOANIWriter anw = new EOANIWriter(outFile, nImages, iDelay, rates, seq, infoName, infoArtist, HotSpot);
            for (int i = 0; i < Document.Images.Count; i++)
            {
                // Every frame is written at 32×32. The finally disposes the resized bitmap even
                // when WriteFrame32 throws.
                Bitmap res = Document.Images.GetBitmapResized(i, 32, 32, true);
                try
                {
                    anw.WriteFrame32(res);
                }
                finally
                {
                    if (res != null)
                    {
                        res.Dispose();
                    }
                }
            }

            outFile.Close();
            return NORDENEXReturnCode.Success;
        }

        public override bool SupportsExtensionOpen(string ext)
        {
            // The extension must include the dot; the comparison is case-insensitive, so ".ANI"
            // matches but "ani" does not.
            string l = ext.ToLower();
            if (l == ".ani") 
            {
                return true;
            }
            return false;
        }

        public override bool SupportsExtensionSave(string ext)
        {
            string l = ext.ToLower();
            if (l == ".ani") 
            {
                return true;
            }
            return false;
        }
    }
}
