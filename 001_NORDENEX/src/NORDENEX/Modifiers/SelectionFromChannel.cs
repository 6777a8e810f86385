/*
 * Builds the document selection from one channel of the selected images. It cancels when the
 * document has no image, and picks image 0 when no image is selected. The channel is Alpha unless
 * the dialog is shown and accepted. An undo entry is recorded before the selection is replaced, so
 * undoing brings back the earlier selection. Each selected index then gets a selection sized to
 * its image and filled with that channel's bytes.
 */
namespace NORDENEX.Modifiers
{
    using System;
    using System.Windows.Forms;

    using NORDENEX.Base;
    using NORDENEX.Modifiers;
    using NORDENEX.Undos;

    internal class SelectionFromChannel : DocumentModifier
    {
        public SelectionFromChannel() { }

        public override unsafe NORDENEXReturnCode Execute(Document doc, ExecuteFlags Flags)
        {
            // if image doesn't exist exit
            if (doc.Images.Count == 0)
                return NORDENEXReturnCode.ActionCanceled;

            // This changes the document's own selected indices, not just a local choice, so image
            // 0 stays selected after the call.
            if(doc.SelectedImageIndices.Count == 0)
                doc.SelectedImageIndices.Add(0);

            // What channel should we take
            Channel ch = Channel.Alpha;

            // With NoPrompt set the dialog is skipped and the Alpha default is used; cancelling
            // the dialog returns before any undo is added.
            if ((Flags & ExecuteFlags.NoPrompt) != ExecuteFlags.NoPrompt)
            {
                using (MakeSelectionForm frm = new MakeSelectionForm())
                {
                    if (frm.ShowDialog() != DialogResult.OK)
                        return NORDENEXReturnCode.ActionCanceled;

                    ch = frm.Channel;
                }
            }

            // Add an undo action to restore the original selection.
            doc.BeginUndoAdd();
            doc.Undos.Add(new RestoreSelection("Undo selection creation from image channel", doc, true));
            doc.EndUndoAdd();
            
            // Each pass replaces doc.Selection, so with several images selected only the last
            // one's channel remains.
            foreach (int i in doc.SelectedImageIndices)
            {
                int width = doc.Images.GetWidth(i),
                    height = doc.Images.GetHeight(i);

                NORDENEXSelection newSel = new NORDENEXSelection(width, height);
                doc.Images.GetChannelBytes(i, ch, newSel.Bytes);
                doc.Selection.Clear();
                doc.Selection = newSel;

            }

            return NORDENEXReturnCode.Success;
        }

        public override string Title
        {
            get { return "Create selection from image channel...";}
        }
    }
}
