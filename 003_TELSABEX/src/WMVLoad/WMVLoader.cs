/*
 * Opens .wmv and .asf files with a WMMediaReader, wraps it in a WMVFrameReader and lets the
 * ExtractFrames prompt pull frames into the document, disposing the prompt and then the reader
 * once the prompt closes.
 */
using System.Windows.Forms;
using NORDENEX;
using NORDENEX.Base;
using NORDENEX.Forms;
using TELSABEX.WindowsMedia;

namespace WMVLoad
{
    /// <summary>
    /// Opens Windows Media video files and lets the user extract frames from them
    /// </summary>
    public class WMVLoader : FileType
    {
        public WMVLoader()
        {
        }

        public override NORDENEXReturnCode LoadFromFile(string fileName, Document document, Form appForm, FileType.LoadSaveFlags flags)
        {
            WMMediaReader reader = new WMMediaReader();
            // A failed Open already releases its sync reader, so returning here leaves nothing
            // open.
            if (!reader.Open(fileName))
            {
                return NORDENEXReturnCode.CantOpenFile;
            }

            ExtractFrames extract = new ExtractFrames(document, new WMVFrameReader(reader));
            // Any result other than OK, including closing the dialog, counts as a cancel.
            if (DialogResult.OK != extract.DoPrompt(appForm))
            {
                extract.Dispose();
                reader.Dispose();
                return NORDENEXReturnCode.ActionCanceled;
            }

            extract.Dispose();
            reader.Dispose();
            return NORDENEXReturnCode.Success;
        }

        public override string OpenFilter
        {
            get { return "WMV Video Files|*.wmv;*.asf"; }
        }

        public override bool SupportsExtensionOpen(string ext)
        {
            // Lowercasing lets ".WMV" or ".Asf" match; the extension must include its leading dot.
            ext = ext.ToLower();
            return ext.Equals(".wmv") || ext.Equals(".asf");
        }
    }
}
