using System.Drawing;
using System.IO;

namespace NORDENEX.Properties
{
    /// <summary>
    /// The program's strings, effect sources and images. The images are blank white placeholders of
    /// the size their name or use gives; each read returns a new copy.
    /// </summary>
    internal static class Resources
    {
        internal static string CantMergeDownMultiple
        {
            get { return "Merge down works on one layer at a time. Select a single layer and try again."; }
        }

        internal static string OneOrMoreAnimDelay
        {
            get { return "Select one or more frames to change their delay."; }
        }

        internal static string SelectionConflictModifier
        {
            get { return "With a selection, this modifier needs all selected frames to have the same size."; }
        }

        internal static string HLSLMain { get { return ReadText("HLSLMain.fx"); } }
        internal static string HLSLMods { get { return ReadText("HLSLMods.fx"); } }
        internal static string ToolsShader { get { return ReadText("ToolsShader.fx"); } }

        internal static Bitmap DefaultBackground { get { return Blank(32, 32); } }
        internal static Bitmap heart32 { get { return Blank(32, 32); } }
        internal static Bitmap pumpkin32 { get { return Blank(32, 32); } }
        internal static Bitmap xmasHat32 { get { return Blank(32, 32); } }
        internal static Bitmap cursor24 { get { return Blank(24, 24); } }
        internal static Bitmap none24 { get { return Blank(24, 24); } }
        internal static Bitmap star24_2 { get { return Blank(24, 24); } }
        internal static Bitmap plus { get { return Blank(16, 16); } }
        internal static Bitmap save16 { get { return Blank(16, 16); } }
        internal static Bitmap selectionObj16 { get { return Blank(16, 16); } }
        internal static Bitmap wheel { get { return Blank(200, 200); } }

        /// <summary>
        /// Reads an effect source embedded under its file name (see NORDENEX.csproj).
        /// </summary>
        static string ReadText(string name)
        {
            using (StreamReader reader = new StreamReader(typeof(Resources).Assembly.GetManifestResourceStream(name)))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// A plain white image, so that a tool button showing it can still be seen.
        /// </summary>
        static Bitmap Blank(int width, int height)
        {
            Bitmap bm = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bm))
            {
                g.Clear(Color.White);
            }
            return bm;
        }
    }
}
