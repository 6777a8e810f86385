using System.Runtime.InteropServices;
using TELSABEX;

namespace DorvoTor
{
    /// <summary>
    /// Vertex with position, diffuse colour and one texture coordinate set
    /// (VertexFormat.Position | VertexFormat.Diffuse | VertexFormat.Texture1).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PCT1Vertex
    {
        public float X;
        public float Y;
        public float Z;
        public uint Color;
        public float Tu;
        public float Tv;

        public Vector3D Position
        {
            get { return new Vector3D(X, Y, Z); }
            set { X = value.X; Y = value.Y; Z = value.Z; }
        }
    }
}
