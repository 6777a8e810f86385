/*
 * Adds one image filled with a single colour to a document, either at the front or at the end of
 * its image list. Execute runs the AddImage dialog, inserts the image and fills every pixel. It
 * then records a matching undo and, when the image went to the front, shifts the selected indices
 * so they still point at the same images.
 */
using System;

using System.Windows.Forms;

using DorvoTor;

using NORDENEX.Base;
using NORDENEX.Forms;

namespace NORDENEX.Modifiers
{
    internal class AddNewSolidImage : DocumentModifier
    {
        /// <summary>
        /// Alpha value shown first in the dialog; the parameterless constructor uses 0.
        /// </summary>
        int m_alpha;

        /// <summary>
        /// Initializes a new instance of the AddNewSolidImage descendant.
        /// </summary>
        public AddNewSolidImage()
            : base()
        {
            m_alpha = 0;
        }

        public AddNewSolidImage(int defaultAlpha)
            : base()
        {
            m_alpha = defaultAlpha;
        }

        /// <summary>
        /// Prompts the user, and if the operation is not cancelled inserts
        /// one new image into the document.
        /// </summary>
        /// <returns></returns>
        public override NORDENEXReturnCode Execute(Document doc, Modifier.ExecuteFlags Flags)
        {
            bool topOfList = false;

            // The dialog is disposed at the end of this block, so the position choice is copied
            // into topOfList for the undo and selection steps after it.
            using (AddImage ai = new AddImage(doc.Images.MaxImageSize))
            {
                int maxWidth = doc.Images.GetLargestWidth();

                int maxHeight = doc.Images.GetLargestHeight();

                ai.AlphaValue = m_alpha;

                if (DialogResult.OK != ai.DoPrompt(maxWidth, maxHeight))
                    return NORDENEXReturnCode.ActionCanceled;

                unsafe
                {
                    uint* imgData;

                    int width = ai.InputWidth;

                    int height = ai.InputHeight;

                    topOfList = ai.TopOfList;

                    // Insert before top of list or after the end of the
                    // list depedending on user perferance:

                    NORDENEXReturnCode rc;
                    if (ai.TopOfList)
                    {
                        rc = doc.Images.InsertNewImage(0, width, height, ai.InputName);

                        if (NORDENEXReturnCode.Success != rc)
                            return rc;

                        // The new image sits at index 0; the appended case below reads the last
                        // index instead.
                        imgData = doc.Images.GetDataPointer(0);
                    }
                    else
                    {
                        rc = doc.Images.AddNewImage(width, height, ai.InputName, null);

                        if (NORDENEXReturnCode.Success != rc)
                            return rc;

                        imgData = doc.Images.GetDataPointer(doc.Images.Count - 1);
                    }

                    uint c = ai.Color;

                    // Writes the colour into each of width * height pixels, one uint each; a 4 x 3
                    // image gets 12 writes.
                    for (uint i = 0; i < width * height; i++)
                        *(imgData + i) = c;
                }
            }

            // Add undo information

            doc.BeginUndoAdd();

            // The undo deletes just the one image at the index where it was inserted.
            if (topOfList)
                doc.Undos.Add(new Undos.DeleteImageRange("Undo new image addition", 0, 0));
            else
                doc.Undos.Add(new Undos.DeleteImageRange("Undo new image addition", doc.Images.Count - 1, doc.Images.Count - 1));

            doc.EndUndoAdd();

            // Mark the document as changed

            if (!string.IsNullOrEmpty(doc.WorkingFileName) && !doc.WorkingFileName.ToLower().EndsWith(".nordenex"))
                doc.WorkingFileName = string.Empty;

            // Inserting at index 0 moves every existing image down one, so each selected index is
            // rebuilt plus one: {0, 2} becomes {1, 3}. The clone is taken first because the list
            // is cleared before it is refilled.
            if (topOfList)
            {
                EOUniqueIntegerList uil = (EOUniqueIntegerList)doc.SelectedImageIndices.Clone();

                doc.SelectedImageIndices.Clear();

                foreach (int i in uil)
                    doc.SelectedImageIndices.Add(i + 1);
            }

            return NORDENEXReturnCode.Success;
        }

        public override string Title
        {
            get { return "Add new blank image to document..."; }
        }
    }
}
