using System.Drawing;

namespace DorvoTor
{
    /// <summary>
    /// A shader float4. Colours are stored as r, g, b, a in x, y, z, w, each in 0..1.
    /// </summary>
    public struct float4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public float4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        /// <summary>
        /// The alpha component, the same storage as w.
        /// </summary>
        public float a
        {
            get { return w; }
            set { w = value; }
        }

        public static float4 FromColor(Color c)
        {
            return new float4(c.R / 255f, c.G / 255f, c.B / 255f, c.A / 255f);
        }

        /// <summary>
        /// From a packed 0xAARRGGBB colour.
        /// </summary>
        public static float4 FromColor(uint argb)
        {
            return FromColor(Color.FromArgb((int)argb));
        }
    }
}
