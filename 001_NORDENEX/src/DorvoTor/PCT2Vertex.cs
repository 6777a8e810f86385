using System.Runtime.InteropServices;
using TELSABEX;

namespace DorvoTor
{
    /// <summary>
    /// Vertex with position, diffuse colour and two texture coordinate sets
    /// (VertexFormat.Position | VertexFormat.Diffuse | VertexFormat.Texture2).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PCT2Vertex
    {
        public float X;
        public float Y;
        public float Z;
        public uint Color;
        public float Tu1;
        public float Tv1;
        public float Tu2;
        public float Tv2;

        public Vector3D Position
        {
            get { return new Vector3D(X, Y, Z); }
            set { X = value.X; Y = value.Y; Z = value.Z; }
        }
    }
}
