/*
 * Holds a vertex as three position floats followed by a 32-bit colour, with the sequential layout
 * keeping that order so the fields match the position-then-diffuse vertex format.
 */
using System.Runtime.InteropServices;
using TELSABEX;

namespace DorvoTor
{
    /// <summary>
    /// Vertex with position and diffuse colour (VertexFormat.Position | VertexFormat.Diffuse).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PCVertex
    {
        public float X;
        public float Y;
        public float Z;
        public uint Color;

        /// <summary>
        /// Each read builds a new Vector3D, so changing the returned value leaves the vertex
        /// unchanged; assign the whole property instead.
        /// </summary>
        public Vector3D Position
        {
            get { return new Vector3D(X, Y, Z); }
            set { X = value.X; Y = value.Y; Z = value.Z; }
        }
    }
}
