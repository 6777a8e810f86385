using System.Drawing;

namespace MainPlugin.Properties
{
    /// <summary>
    /// The plug-in's titles and icons. The icons are blank white placeholders of the size their name
    /// or use gives; each read returns a new copy.
    /// </summary>
    internal static class Resources
    {
        internal static string CroppedRotation { get { return "Rotate (cropped)..."; } }
        internal static string InvertAlphaChannel { get { return "Invert alpha channel"; } }

        internal static Bitmap brush24 { get { return Blank(24, 24); } }
        internal static Bitmap ellipse24 { get { return Blank(24, 24); } }
        internal static Bitmap eraser24 { get { return Blank(24, 24); } }
        internal static Bitmap Huebrush24 { get { return Blank(24, 24); } }
        internal static Bitmap marker24 { get { return Blank(24, 24); } }
        internal static Bitmap paint24 { get { return Blank(24, 24); } }
        internal static Bitmap pencil24 { get { return Blank(24, 24); } }
        internal static Bitmap rect24 { get { return Blank(24, 24); } }
        internal static Bitmap select24 { get { return Blank(24, 24); } }
        internal static Bitmap sqrbrush24 { get { return Blank(24, 24); } }
        internal static Bitmap fade { get { return Blank(16, 16); } }
        internal static Bitmap matrix16 { get { return Blank(16, 16); } }
        internal static Bitmap wheel16 { get { return Blank(16, 16); } }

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
