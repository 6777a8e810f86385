using System;
using NORDENEX.Base;
using NORDENEX.Forms;
using NORDENEX.Undos;

namespace NORDENEX.Modifiers
{
    /// <summary>
    /// Copy(produce new image) from selection.
    /// </summary>
    internal class NewFromSelection : DocumentModifier
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public NewFromSelection() : base()
        {
        }


        /// <summary>
        /// Copies an area from a current image, and clears any pixels under the selection,
        /// from another instance of the same image.
        /// 
        /// This makes the following assumptions/rules:
        /// * Only the first(tm) image is used from the selection.
        /// * The currently selected image is the source image.
        /// * The selection is applied at once to all bands/channels(tm) in the image.
        /// </summary>
        /// <param name="doc">Current document, passed to us.</param>
        /// <returns>Return code.</returns>
        unsafe NORDENEXReturnCode AddMinSize(Document doc)
        {
            // If nothing is selected this may be negative. Execute checks for that before calling
            // in here.
            int srcIndex = doc.FirstSelectedIndex;

            // With no selection there is no bounding box to crop to, so this falls back to a
            // full-size copy.
            if (doc.Selection == null)
                return AddSameSize(doc);

            int w, h;
            uint* dataPtr = doc.Images.GetDataPointer(srcIndex, out w, out h);
            byte* dataMask = doc.Selection.Bytes;
            // The mask is indexed with the full image width w, so it must cover the whole image at
            // w x h, one byte per pixel.
            System.Drawing.Rectangle rc = doc.Selection.ComputeBoundingRectangle();

            NORDENEXImage Result = new NORDENEXImage(rc.Width, rc.Height);

            // The undo entry deletes the image at srcIndex, which is where the new image is
            // inserted below. The old image moves to srcIndex + 1.
            doc.BeginUndoAdd();
            doc.Undos.Add(new DeleteImageRange("Undo new image from selection", srcIndex, srcIndex));
            doc.EndUndoAdd();

            // This pointer walks the new image's buffer, which is rc.Width by rc.Height.
            uint* dstPtr = Result.Data;
            for (int y = rc.Top; y < rc.Bottom; y++)
            {
                uint* pxptr = &dataPtr[y * w + rc.Left];
                for (int x = 0; x < rc.Width; x++)
                {
                    *dstPtr = *pxptr;
                    // The mask byte is inverted, so pixels outside the selection are cleared and
                    // selected pixels are kept.
                    ImageUtility.ClearPixel(dstPtr, (byte)~dataMask[(y * w) + x + rc.Left]);

                    dstPtr++;
                    pxptr++;
                }
            }
            

            // Inserted before the source, so the new image takes the source's index and becomes
            // the only selected image.
            doc.Images.InsertImage(srcIndex, Result);
            doc.SelectedImageIndices.Clear();
            doc.SelectedImageIndices.Add(srcIndex);

            return NORDENEXReturnCode.Success;
        }


        /// <summary>
        /// Duplicates an image and clears under the selection - this function
        /// only works with the first selected image, and duplicates it (so for example,
        /// if im #5 is selected along with im #7, the new image is placed at #5,
        /// while #7 remains unaffected).
        /// </summary>
        /// <param name="doc">Current document, passed to this method by the caller.</param>
        /// <returns>Return code.</returns>
        unsafe NORDENEXReturnCode AddSameSize(Document doc)
        {
            int srcIndex = doc.FirstSelectedIndex;
            // The result is inserted at srcIndex. The clearing loop below then reads the data
            // pointer at srcIndex, so it works on the inserted image and not on the original,
            // which now sits at srcIndex + 1.
            NORDENEXImage Result = doc.Images.GetNORDENEXImage(srcIndex);
            doc.Images.InsertImage(srcIndex, Result);

            doc.BeginUndoAdd();
            doc.Undos.Add(new DeleteImageRange("Undo new image from selection", srcIndex, srcIndex));
            doc.EndUndoAdd();

            doc.SelectedImageIndices.Clear();
            doc.SelectedImageIndices.Add(srcIndex);

            if (doc.Selection == null)
                return NORDENEXReturnCode.Success;

            // Clear pixels in it
            int w = 0, h = 0;
            byte* dataMask = doc.Selection.Bytes;
            uint* srcPtr = doc.Images.GetDataPointer(srcIndex, out w, out h);
            // Walks the whole image, w x h pixels, so the selection mask must be the same size as
            // the image.
            for (int i = 0; i < w * h; i++)
            {
                ImageUtility.ClearPixel(srcPtr, (byte)~dataMask[i]);
                srcPtr++;
            }

            return NORDENEXReturnCode.Success;
        }


        /// <summary>
        /// Executes the requested modification on an uninitialized document.
        /// </summary>
        /// <param name="doc">The document to work on.</param>
        public override NORDENEXReturnCode Execute(Document doc, ExecuteFlags Flags)
        {
            int SelectedIndex = doc.FirstSelectedIndex;

            // A negative index means no image is selected, so there is nothing to copy.
            if (SelectedIndex < 0)
                return NORDENEXReturnCode.GenericFailure;

            NewFromSelOpts.eMode Mode = NewFromSelOpts.eMode.SameSize;

            // The prompt is shown only when prompting is allowed and the document is in Frames
            // mode. In every other case the same-size mode is used.
            if ((Flags & ExecuteFlags.NoPrompt) == 0 && doc.WorkingMode == Document.eWorkingMode.Frames)
            {
                NewFromSelOpts Prompter = new NewFromSelOpts();
                Mode = Prompter.DoPrompt();
            }

            if (Mode == NewFromSelOpts.eMode.SameSize)
                return AddSameSize(doc);
            else
                return AddMinSize(doc);
        }
        

        /// <summary>
        /// Returns the title of this modifier.
        /// </summary>
        public override String Title
        {
            get { return "Create new image from selection"; }
        }
    }
}
