/*
 * A vertex with a position and one u, v texture coordinate. Sequential layout fixes the memory
 * order to three position floats and then Tu, Tv, which is 20 bytes per vertex.
 */
using System.Runtime.InteropServices;
using TELSABEX;

namespace DorvoTor
{
    /// <summary>
    /// Vertex with position and one texture coordinate set
    /// (VertexFormat.Position | VertexFormat.Texture1).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PT1Vertex
    {
        public float X;
        public float Y;
        public float Z;
        public float Tu;
        public float Tv;

        public PT1Vertex(float x, float y, float z, float tu, float tv)
        {
            X = x;
            Y = y;
            Z = z;
            Tu = tu;
            Tv = tv;
        }

        /// <summary>
        /// Builds a new Vector3D on each read, so changing the returned value does not change the
        /// vertex; the setter copies the three components back in.
        /// </summary>
        public Vector3D Position
        {
            get { return new Vector3D(X, Y, Z); }
            set { X = value.X; Y = value.Y; Z = value.Z; }
        }
    }
}
