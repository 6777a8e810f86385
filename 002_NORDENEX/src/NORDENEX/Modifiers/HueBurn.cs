/*
 * Gives the first selected image the hue of the second, pixel by pixel, keeping the first image's
 * saturation, brightness and alpha. It needs exactly two selected images of equal size and warns
 * unless NoPrompt is set. It then records an undo of the first image and walks both buffers in
 * step.
 */
using System;
using NORDENEX;
using NORDENEX.Base;
using System.Windows.Forms;

namespace NORDENEX.Modifiers
{
    class HueBurn : DocumentModifier
    {
        public override unsafe NORDENEXReturnCode Execute(Document doc, ExecuteFlags Flags)
        {
            if (doc.SelectedImageIndices.Count != 2)
            {
                if ((Flags & ExecuteFlags.NoPrompt) != ExecuteFlags.NoPrompt)
                    MessageBox.Show(AppForm, "You must have exactly 2 images selected in the image list to execute this modifier.", NORDENEXApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return NORDENEXReturnCode.UnmetPrecondition;
            }
            int w0, w1, h0, h1;
            uint* i0 = doc.Images.GetDataPointer(doc.SelectedImageIndices[0], out w0, out h0);
            uint* i1 = doc.Images.GetDataPointer(doc.SelectedImageIndices[1], out w1, out h1);
            if (w0 != w1 || h0 != h1)
            {
                if ((Flags & ExecuteFlags.NoPrompt) != ExecuteFlags.NoPrompt)
                    MessageBox.Show(AppForm, "You must have exactly 2 equally sized images selected in the image list to execute this modifier.", NORDENEXApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return NORDENEXReturnCode.UnmetPrecondition;
            }
            doc.BeginUndoAdd();
            // The undo is recorded before any pixel changes, so it captures the first image as it
            // was.
            doc.Undos.Add(new Undos.ReplaceImage("Undo hue burn", doc, doc.SelectedImageIndices[0], true));
            doc.EndUndoAdd();
            int length = w0 * h0;
            while (length > 0)
            {
                // Where either pixel is gray its hue carries no meaning, so the pair is left as it
                // is and both pointers just advance.
                if (ImageUtility.IsPixelGrayscale(*i0) || ImageUtility.IsPixelGrayscale(*i1))
                {
                    i0++;
                    i1++;
                    length--;
                }
                else
                {
                    uint a0 = (*i0 & 0xff000000); // first alpha value
                    double H0, S0, V0; // components of bottom image
                    // Only H1 is taken from the top image; the bottom pixel keeps S0, V0 and its
                    // alpha a0.
                    EOColorspaceConverter.BGRAtoHSV(*i0, out H0, out S0, out V0);
                    double H1, S1, V1; // components of top image
                    EOColorspaceConverter.BGRAtoHSV(*i1, out H1, out S1, out V1);
                    *(i0++) = EOColorspaceConverter.HSVtoRGB(H1, S0, V0, a0);
                    // The write above already advanced i0, so only i1 and the count move here.
                    i1++;
                    length--;
                }
            }
            return NORDENEXReturnCode.Success;
        }

        public override string Title
        {
            get { return "Hue burn (second selected image onto first)"; }
        }
    }

}
