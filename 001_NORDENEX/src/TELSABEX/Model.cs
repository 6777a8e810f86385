using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace TELSABEX
{
    /// <summary>
    /// Encompasses one or more models
    /// </summary>
    internal class Model
    {
        /// <summary>
        /// Type of light - point, spot, or line segment
        /// </summary>
        public enum LightType
        {
            /// <summary>
            /// Point light source
            /// </summary>
            Point,

            /// <summary>
            /// Spot light
            /// </summary>
            Spot,

            /// <summary>
            /// A line segment
            /// </summary>
            LineSegment 
        }

        /// <summary>
        /// A 3D vertex used in the model. This has the same memory layout as the d3d FVF_1 vertex
        /// specified in TELSABEX.mdl.fx
        /// </summary>
        public struct Vertex
        {
            /// <summary>
            /// Copy constructor. Initializes this vertex with the same data contained in the specified vertex.
            /// </summary>
            /// <param name="copyme"></param>
            public Vertex(Vertex copyme)
            {
                // Copies every field one by one, so a field added to the struct must also be added
                // here or copies will silently leave it at its default value.
                this.X = copyme.X;
                this.Y = copyme.Y;
                this.Z = copyme.Z;
                this.Nx = copyme.Nx;
                this.Ny = copyme.Ny;
                this.Nz = copyme.Nz;
                this.Color = copyme.Color;
                this.Tu1 = copyme.Tu1;
                this.Tv1 = copyme.Tv1;
                this.Tu2 = copyme.Tu2;
                this.Tv2 = copyme.Tv2;
                this.Tu3 = copyme.Tu3;
                this.Tv3 = copyme.Tv3;
                this.Tu4 = copyme.Tu4;
                this.Tv4 = copyme.Tv4;
            }

            /// <summary>
            /// X-coordinate of the vertex position
            /// </summary>
            public float X;

            /// <summary>
            /// Y-coordinate of the vertex position
            /// </summary>
            public float Y;

            /// <summary>
            /// Z-coordinate of the vertex position
            /// </summary>
            public float Z;

            /// <summary>
            /// X component of the vertex normal
            /// </summary>
            public float Nx;

            /// <summary>
            /// Y component of the vertex normal
            /// </summary>
            public float Ny;

            /// <summary>
            /// Z component of the vertex normal
            /// </summary>
            public float Nz;

            /// <summary>
            /// Vertex diffuse color stored as a D3DCOLOR: 0x AARRGGBB
            /// </summary>
            public uint Color;

            /// <summary>
            /// U texture coordinate for the first texture
            /// </summary>
            public float Tu1;

            /// <summary>
            /// V texture coordinate for the first texture
            /// </summary>
            public float Tv1;

            /// <summary>
            /// U texture coordinate for the second texture
            /// </summary>
            public float Tu2;

            /// <summary>
            /// V texture coordinate for the second texture
            /// </summary>
            public float Tv2;

            /// <summary>
            /// U texture coordinate for the third texture
            /// </summary>
            public float Tu3;

            /// <summary>
            /// V texture coordinate for the third texture
            /// </summary>
            public float Tv3;

            /// <summary>
            /// U texture coordinate for the fourth texture
            /// </summary>
            public float Tu4;

            /// <summary>
            /// V texture coordinate for the fourth texture
            /// </summary>
            public float Tv4;

            /// <summary>
            /// Loads the specified vertex
            /// </summary>
            /// <param name="br"></param>
            public void Load(BinaryReader br)
            {
                // The read order must match Save field for field: position, normal, colour, then
                // four pairs of texture coordinates, 60 bytes in all, with no count or tag stored.
                X = br.ReadSingle();
                Y = br.ReadSingle();
                Z = br.ReadSingle();
                Nx = br.ReadSingle();
                Ny = br.ReadSingle();
                Nz = br.ReadSingle();
                Color = br.ReadUInt32();
                Tu1 = br.ReadSingle();
                Tv1 = br.ReadSingle();
                Tu2 = br.ReadSingle();
                Tv2 = br.ReadSingle();
                Tu3 = br.ReadSingle();
                Tv3 = br.ReadSingle();
                Tu4 = br.ReadSingle();
                Tv4 = br.ReadSingle();
            }

            /// <summary>
            /// Loads the position only for the specified vertex
            /// </summary>
            /// <param name="br"></param>
            internal void LoadPosition(BinaryReader br)
            {
                // Reads only 12 bytes and leaves the normal, colour and texture coordinates as
                // they were, so the caller sets the colour separately.
                X = br.ReadSingle();
                Y = br.ReadSingle();
                Z = br.ReadSingle();
            }

            /// <summary>
            /// Gets or sets the vertex normal as a Vector3D
            /// </summary>
            public Vector3D Normal
            {
                get
                {
                    return new Vector3D(Nx, Ny, Nz);
                }
                set
                {
                    Nx = value.X;
                    Ny = value.Y;
                    Nz = value.Z;
                }
            }

            /// <summary>
            /// Gets or sets the vertex position as a Vector3D
            /// </summary>
            public Vector3D Position
            {
                get
                {
                    return new Vector3D(X, Y, Z);
                }
                set
                {
                    X = value.X;
                    Y = value.Y;
                    Z = value.Z;
                }
            }

            /// <summary>
            /// Serializes this vertex to the specified stream
            /// </summary>
            /// <param name="bw"></param>
            internal void Save(BinaryWriter bw)
            {
                // The write order must stay the same as the read order in Load; changing either
                // one alone breaks every saved file.
                bw.Write(X);
                bw.Write(Y);
                bw.Write(Z);
                bw.Write(Nx);
                bw.Write(Ny);
                bw.Write(Nz);
                bw.Write(Color);
                bw.Write(Tu1);
                bw.Write(Tv1);
                bw.Write(Tu2);
                bw.Write(Tv2);
                bw.Write(Tu3);
                bw.Write(Tv3);
                bw.Write(Tu4);
                bw.Write(Tv4);
            }

            /// <summary>
            /// Helper method to quickly set texture coordinates
            /// </summary>
            /// <param name="tex">Texture coordinate</param>
            /// <param name="count">Number of texture stage units to set this texcoord for. Valid range [1,4]</param>
            public void SetTexCoords(Vector2D tex, int count)
            {
                // The first stage is always set, even when count is zero or negative; a count
                // above 4 behaves the same as 4.
                Tu1 = tex.X;
                Tv1 = tex.Y;
                if (count > 1)
                {
                    Tu2 = tex.X;
                    Tv2 = tex.Y;
                }
                if (count > 2)
                {
                    Tu3 = tex.X;
                    Tv3 = tex.Y;
                }
                if (count > 3)
                {
                    Tu4 = tex.X;
                    Tv4 = tex.Y;
                }
            }

            /// <summary>
            /// Debug method to output object data as a string
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return "P: " + Position.ToString() + " N: " + Normal.ToString() + " C: " +
                         string.Format("0x{0:X}", Color);
            }

            /// <summary>
            /// Computes a weighted average of two vertices
            /// </summary>
            /// <param name="v1"></param>
            /// <param name="weight1">Weighting to apply to vertex one </param>
            /// <param name="v2"></param>
            /// <param name="weight2"></param>
            /// <returns>Returns a vertex computed by taking the weighted average of the specified
            /// vertices.</returns>
            public static Vertex WeightedAverage(Vertex v1, float weight1, Vertex v2, float weight2)
            {
                Vertex ret = new Vertex();

                // No normalisation is done, so the weights should sum to 1; for example, weights
                // 0.5 and 0.5 give the midpoint of the two positions.
                ret.X = v1.X * weight1 + v2.X * weight2;
                ret.Y = v1.Y * weight1 + v2.Y * weight2;
                ret.Z = v1.Z * weight1 + v2.Z * weight2;

                // The blended normal is not renormalised, so it comes out shorter than unit length
                // whenever the two normals point in different directions.
                ret.Nx = v1.Nx * weight1 + v2.Nx * weight2;
                ret.Ny = v1.Ny * weight1 + v2.Ny * weight2;
                ret.Nz = v1.Nz * weight1 + v2.Nz * weight2;

                // Each channel is scaled to 0..1 and weighted separately, so the bytes do not
                // carry into each other as they would with whole-word arithmetic.
                float v1B = (v1.Color & 0x000000FF) / 255f * weight1;
                float v1G = ((v1.Color & 0x0000FF00) >> 8) / 255f * weight1;
                float v1R = ((v1.Color & 0x00FF0000) >> 16) / 255f * weight1;
                float v1A = (v1.Color >> 24) / 255f * weight1;
                float v2B = (v2.Color & 0x000000FF) / 255f * weight2;
                float v2G = ((v2.Color & 0x0000FF00) >> 8) / 255f * weight2;
                float v2R = ((v2.Color & 0x00FF0000) >> 16) / 255f * weight2;
                float v2A = (v2.Color >> 24) / 255f * weight2;
                // Each channel is truncated, not rounded, before it is shifted back into place.
                // For example, a blue of 255 and a blue of 0 at weights 0.5 and 0.5 give 127.
                // Weights summing to more than 1 can push a channel past 255, and the excess bits
                // spill into the next channel.
                ret.Color = (uint)((v1B + v2B) * 255) | (uint)((v1G + v2G) * 255) << 8 |
                    (uint)((v1R + v2R) * 255) << 16 | (uint)((v1A + v2A) * 255) << 24;

                ret.Tu1 = v1.Tu1 * weight1 + v2.Tu1 * weight2;
                ret.Tv1 = v1.Tv1 * weight1 + v2.Tv1 * weight2;
                ret.Tu2 = v1.Tu2 * weight1 + v2.Tu2 * weight2;
                ret.Tv2 = v1.Tv2 * weight1 + v2.Tv2 * weight2;
                ret.Tu3 = v1.Tu3 * weight1 + v2.Tu3 * weight2;
                ret.Tv3 = v1.Tv3 * weight1 + v2.Tv3 * weight2;
                ret.Tu4 = v1.Tu4 * weight1 + v2.Tu4 * weight2;
                ret.Tv4 = v1.Tv4 * weight1 + v2.Tv4 * weight2;
                return ret;
            }

            /// <summary>
            /// Size of the Vertex structure
            /// </summary>
            public static readonly int StructSize = 60;
        }

        /// <summary>
        /// Represents a named axis which can be used as a guide when editing 3D models.
        /// </summary>
        public class Axis
        {
            /// <summary>
            /// Constructs and initializes a new model axis with the specified name and line.
            /// </summary>
            /// <param name="name"></param>
            /// <param name="lineSegment"></param>
            internal Axis(string name, LineSegment3D lineSegment)
            {
                m_name = name;
                // The segment is copied through its constructor, so later changes to the caller's
                // segment object do not move the axis.
                m_seg  = new LineSegment3D(lineSegment);
            }

            private LineSegment3D m_seg;
            private string m_name;

            /// <summary>
            /// Gets the name of this axis
            /// </summary>
            public string Name
            {
                get { return m_name; }
            }

            /// <summary>
            /// Gets the LineSegment for this axis
            /// </summary>
            public LineSegment3D Segment
            {
                get { return m_seg; }
            }
        }

        /// <summary>
        /// Represents a group of vertices in this model which share the same properties.
        /// </summary>
        public class Group
        {
            /// <summary>
            /// Constructs and initializes a new Model.Group with the specified .
            /// name. The object will not contain any vertices on construction.
            /// </summary>
            /// <param name="name">Name for the new group</param>
            public Group(string name)
            {
                // Starts with room for 12 vertices; the add methods grow the buffer when it fills.
                m_vcount = 0;
                m_verts = new Vertex[12];
                this.Name = name;
                this.BoundingSphereValid = false;
                this.m_bound = new Sphere();
                Active = false;
                Selected = false;
                Effect = string.Empty;
                this.UserData = null;
                this.m_texNames = new string[4];
                Array.Clear(m_texNames, 0, m_texNames.Length);
            }

            /// <summary>
            /// Creates a new group and copies the contents of the specified group into it.
            /// </summary>
            /// <param name="copyme">Group to copy</param>
            /// <param name="newName">The name for the new group</param>
            public Group(Group copyme, string newName)
            {
                // The copy's buffer is sized exactly to the used vertices, so its first add always
                // reallocates.
                m_verts = new Vertex[copyme.m_vcount];
                Array.Copy(copyme.m_verts, m_verts, copyme.m_vcount);
                m_vcount = copyme.m_vcount;
                m_texNames = new string[4];
                Array.Copy(copyme.m_texNames, m_texNames, m_texNames.Length);
                // The effect and bounding sphere are not copied, so Effect starts null here, not
                // empty, and BoundingSphereValid starts false, which makes the first read
                // recompute the sphere.
                this.Name = newName;
                this.Active = false;
                this.Selected = false;
                this.UserData = null;
            }

            /// <summary>
            /// Adds all of the vertices contained in the array (beginning with the specified index)
            /// for the specified amount.
            /// </summary>
            /// <param name="verts">Array of vertices to add to this object</param>
            /// <param name="count">Number of vertices to add from the specified array</param>
            /// <returns>Returns true if the specified amount of vertices was added, otherwise if an
            /// out of memory situation occurs returns false - if false is returned no vertices will
            /// have been added to this object.</returns>
            /// <exception cref="System.ArgumentException">
            /// If the count value is greater than the length of the vertex array this function will throw an 
            /// ArgumentException, if the values specify a range that exceeds the limits of
            /// the vertex array an exception will be thrown.
            /// </exception>
            public bool AddVertices(Vertex[] verts, int count)
            {
                // A null array throws NullReferenceException here rather than ArgumentException,
                // and a negative count is not rejected.
                if (count > verts.Length)
                {
                    throw new ArgumentException("Specified vertex count is greater than the length"
                        + " of the vertex array");
                }

                // The buffer grows to exactly the required size rather than doubling, so repeated
                // small calls reallocate each time.
                if ((count + m_vcount > m_verts.Length) && (false == Resize(count + m_vcount)))
                    return false;

                // Vertices are copied by value because Vertex is a struct, so later changes to the
                // caller's array do not affect this group.
                Array.Copy(verts, 0, m_verts, m_vcount, count);
                m_vcount += count;
                return true;
            }

            /// <summary>
            /// Adds a triangle to this object. This function returns true if the triangle
            /// was added and false if not (in an out of memory situation, for example).
            /// </summary>
            /// <param name="p1">Position of the first triangle vertex</param>
            /// <param name="p2">Position of the second triangle vertex</param>
            /// <param name="p3">Position of the third triangle vertex</param>
            /// <param name="n1">Normal for the first shared vertex</param>
            /// <param name="n2">Normal for the second shared vertex</param>
            /// <param name="n3">Normal for the third shared vertex</param>
            /// <param name="t1">Texture coordinate for the first shared vertex</param>
            /// <param name="t2">Texture coordinate for the second shared vertex</param>
            /// <param name="t3">Texture coordinate for the third shared vertex</param>
            /// <param name="clr1">Color for the first vertex</param>
            /// <param name="clr2">Color for the second vertex</param>
            /// <param name="clr3">Color for the third vertex</param>
            /// <returns>Returns true if the triangle was added and false if there was an 
            /// out of memory error.</returns>
            public bool AddTriangle(Vector3D p1, Vector3D p2, Vector3D p3,
                         Vector3D n1, Vector3D n2, Vector3D n3, Vector2D t1, Vector2D t2,
                         Vector2D t3, uint clr1, uint clr2, uint clr3)
            {
                // Doubling is tried first to keep repeated adds cheap, but never to less than the
                // room needed; exact growth is the fallback. A buffer of length 0, 1 or 2 (an
                // exactly sized copy) doubles to too little, so the needed size then takes effect.
                if ((m_vcount + 3 > m_verts.Length) && (false == Resize(Math.Max(m_verts.Length * 2, m_vcount + 3))) &&
                    (false == Resize(m_vcount + 3)))
                {
                    return false;
                }

                // Three separate vertices are written, with no indexing. Only texture stages 1 and
                // 2 are set; stages 3 and 4 keep whatever the buffer slot held before.
                m_verts[m_vcount].Position = p1;
                m_verts[m_vcount].Normal = n1;
                m_verts[m_vcount].SetTexCoords(t1, 2);
                m_verts[m_vcount].Color = clr1;
                m_vcount++;

                m_verts[m_vcount].Position = p2;
                m_verts[m_vcount].Normal = n2;
                m_verts[m_vcount].SetTexCoords(t2, 2);
                m_verts[m_vcount].Color = clr2;
                m_vcount++;

                m_verts[m_vcount].Position = p3;
                m_verts[m_vcount].Normal = n3;
                m_verts[m_vcount].SetTexCoords(t3, 2);
                m_verts[m_vcount].Color = clr3;
                m_vcount++;

                return true;
            }

            /// <summary>
            /// Adds a triangle to this object by adding the specified vertices.
            /// </summary>
            /// <param name="v1">First vertex</param>
            /// <param name="v2">Second vertex</param>
            /// <param name="v3">Third vertex</param>
            /// <returns>Returns true if the triangle was added and false if an out of memory
            /// error occurred.</returns>
            public bool AddTriangle(Vertex v1, Vertex v2, Vertex v3)
            {
                if ((m_vcount + 3 > m_verts.Length) && (false == Resize(Math.Max(m_verts.Length * 2, m_vcount + 3))) &&
                    (false == Resize(m_vcount + 3)))
                {
                    return false;
                }

                // The bounding sphere is not invalidated here or in the other add methods, so
                // callers must clear BoundingSphereValid after changing vertices.
                m_verts[m_vcount] = v1;
                m_vcount++;

                m_verts[m_vcount] = v2;
                m_vcount++;

                m_verts[m_vcount] = v3;
                m_vcount++;
                return true;
            }

            /// <summary>
            /// Adds a quad (2 triangles) to this object
            /// </summary>
            /// <param name="v1">Position of the first vertex</param>
            /// <param name="v2">Position of the second vertex</param>
            /// <param name="v3">Position of the third vertex</param>
            /// <param name="v4">Position of the fourth vertex</param>
            /// <param name="n1">Vertex normal at the first vertex</param>
            /// <param name="n2">Vertex normal at the second vertex</param>
            /// <param name="n3">Vertex normal at the third vertex</param>
            /// <param name="n4">Vertex normal at the fourth vertex</param>
            /// <param name="clr">Color of all four vertices</param>
            /// <returns>Returns true if the vertices were added and false if there was an out of memory error</returns>
            /// <remarks>
            /// v1    v2
            /// +--\-+
            /// |\  \|
            /// | \  \
            /// |  \ |
            /// |\  \|
            /// +-+--+
            /// v4    v3
            /// </remarks>
            public bool AddQuad(Vector3D v1, Vector3D v2, Vector3D v3, Vector3D v4,
                         Vector3D n1, Vector3D n2, Vector3D n3, Vector3D n4, uint clr)
            {
                // Six vertices are needed because the quad is stored as two unindexed triangles.
                if ((m_vcount + 6 > m_verts.Length) && (false == Resize(Math.Max(m_verts.Length * 2, m_vcount + 6))) && (false == Resize(m_vcount + 6)))
                {
                    return false;
                }

                // The first triangle is v1, v2, v4 and the second is v2, v3, v4. Both share the
                // winding order, so changing the order would flip the facing of one triangle.
                m_verts[m_vcount].Position = v1;
                m_verts[m_vcount].Normal = n1;
                // The texture coordinates are fixed corners: v1 is (0,0), v2 is (1,0), v3 is (1,1)
                // and v4 is (0,1).
                m_verts[m_vcount].SetTexCoords(new Vector2D(0, 0), 2);
                m_verts[m_vcount].Color = clr;
                m_vcount++;

                m_verts[m_vcount].Position = v2;
                m_verts[m_vcount].Normal = n2;
                m_verts[m_vcount].SetTexCoords(new Vector2D(1, 0), 2);
                m_verts[m_vcount].Color = clr;
                m_vcount++;

                m_verts[m_vcount].Position = v4;
                m_verts[m_vcount].Normal = n4;
                m_verts[m_vcount].SetTexCoords(new Vector2D(0, 1), 2);
                m_verts[m_vcount].Color = clr;
                m_vcount++;

                m_verts[m_vcount].Position = v2;
                m_verts[m_vcount].Normal = n2;
                m_verts[m_vcount].SetTexCoords(new Vector2D(1, 0), 2);
                m_verts[m_vcount].Color = clr;
                m_vcount++;

                m_verts[m_vcount].Position = v3;
                m_verts[m_vcount].Normal = n3;
                m_verts[m_vcount].SetTexCoords(new Vector2D(1, 1), 2);
                m_verts[m_vcount].Color = clr;
                m_vcount++;

                m_verts[m_vcount].Position = v4;
                m_verts[m_vcount].Normal = n4;
                m_verts[m_vcount].SetTexCoords(new Vector2D(0, 1), 2);
                m_verts[m_vcount].Color = clr;
                m_vcount++;
                return true;
            }

            /// <summary>
            /// Adds a quad (2 triangles) to this object
            /// </summary>
            /// <param name="v1">Position of the first vertex</param>
            /// <param name="v2">Position of the second vertex</param>
            /// <param name="v3">Position of the third vertex</param>
            /// <param name="v4">Position of the fourth vertex</param>
            /// <param name="n1">Vertex normal at the first vertex</param>
            /// <param name="n2">Vertex normal at the second vertex</param>
            /// <param name="n3">Vertex normal at the third vertex</param>
            /// <param name="n4">Vertex normal at the fourth vertex</param>
            /// <param name="t1">Texture coordinate for the first vertex</param>
            /// <param name="t2">Texture coordinate for the second vertex</param>
            /// <param name="t3">Texture coordinate for the third vertex</param>
            /// <param name="t4">Texture coordinate for the fourth vertex</param>
            /// <param name="clr">Color of the vertex</param>
            /// <returns>Returns true if the vertices were added and false if there was an out of memory error</returns>
            /// <remarks>
            /// v1    v2
            /// +--\-+
            /// |\  \|
            /// | \  \
            /// |  \ |
            /// |\  \|
            /// +-+--+
            /// v4    v3
            /// </remarks>
            public bool AddQuad(Vector3D v1, Vector3D v2, Vector3D v3, Vector3D v4,
                         Vector3D n1, Vector3D n2, Vector3D n3, Vector3D n4, Vector2D t1,
                         Vector2D t2, Vector2D t3, Vector2D t4, uint clr)
            {
                if ((m_vcount + 6 > m_verts.Length) && (false == Resize(Math.Max(m_verts.Length * 2, m_vcount + 6))) &&
                    (false == Resize(m_vcount + 6)))
                {
                    return false;
                }

                // The triangle order is the same as in the overload above, v1, v2, v4 then v2, v3,
                // v4, so the same winding holds.
                m_verts[m_vcount].Position = v1;
                m_verts[m_vcount].Normal = n1;
                m_verts[m_vcount].SetTexCoords(t1, 2);
                m_verts[m_vcount].Color = clr;
                m_vcount++;

                m_verts[m_vcount].Position = v2;
                m_verts[m_vcount].Normal = n2;
                m_verts[m_vcount].SetTexCoords(t2, 2);
                m_verts[m_vcount].Color = clr;
                m_vcount++;

                m_verts[m_vcount].Position = v4;
                m_verts[m_vcount].Normal = n4;
                m_verts[m_vcount].SetTexCoords(t4, 2);
                m_verts[m_vcount].Color = clr;
                m_vcount++;

                m_verts[m_vcount].Position = v2;
                m_verts[m_vcount].Normal = n2;
                m_verts[m_vcount].SetTexCoords(t2, 2);
                m_verts[m_vcount].Color = clr;
                m_vcount++;

                m_verts[m_vcount].Position = v3;
                m_verts[m_vcount].Normal = n3;
                m_verts[m_vcount].SetTexCoords(t3, 2);
                m_verts[m_vcount].Color = clr;
                m_vcount++;

                m_verts[m_vcount].Position = v4;
                m_verts[m_vcount].Normal = n4;
                m_verts[m_vcount].SetTexCoords(t4, 2);
                m_verts[m_vcount].Color = clr;
                m_vcount++;
                return true;
            }

            /// <summary>
            /// Gets or sets the bounding sphere for this object
            /// </summary>
            public Sphere BoundingSphere
            {
                get
                {
                    // The cached or set sphere is returned until BoundingSphereValid is cleared.
                    if (BoundingSphereValid)
                        return m_bound;

                    //compute the average of all vertices, set that as the center, 
                    //then take the distance to the farthest point from the center as
                    //the radius of the sphere
                    int i;
                    double avgX = 0.0, avgY = 0.0, avgZ = 0.0;
                    for (i = 0; i < m_vcount; i++)
                    {
                        avgX += m_verts[i].X;
                        avgY += m_verts[i].Y;
                        avgZ += m_verts[i].Z;
                    }

                    // With zero vertices these divisions give NaN, so an empty group yields a
                    // sphere with a NaN centre.
                    avgX /= m_vcount;
                    avgY /= m_vcount;
                    avgZ /= m_vcount;
                    Vector3D center = new Vector3D((float)avgX, (float)avgY, (float)avgZ);
                    float radius = 0.0f;
                    for (i = 0; i < m_vcount; i++)
                    {
                        // The radius is the distance to the farthest vertex from the centroid.
                        // This encloses every vertex but is not always the smallest enclosing
                        // sphere.
                        float dist = (m_verts[i].Position - center).Length;
                        if (dist > radius)
                            radius = dist;
                    }

                    m_bound = new Sphere(center, radius);
                    BoundingSphereValid = true;
                    return m_bound;
                }
                set
                {
                    m_bound = value;
                    BoundingSphereValid = true;
                }
            }

            /// <summary>
            /// Clears all vertex data from this group. This function removes all data from
            /// the vertex buffer and sets the vertex count to zero. This function is exceptionally
            /// fast as it merely sets the vertex count to zero.
            /// </summary>
            public void Clear()
            {
                // The buffer is kept and its old contents stay in the array past the count;
                // Vertices still exposes them.
                m_vcount = 0;
            }

            /// <summary>
            /// Removes the vertex at the specified index from this object.
            /// </summary>
            /// <param name="index"></param>
            /// <exception cref="System.IndexOutOfRangeException">
            /// Thrown if the specified index is not within the range [0,getVertexCount())
            /// </exception>
            public void DeleteVertex(int index)
            {
                // When deleting the last vertex, only the count changes. The index is not
                // range-checked, so a bad index surfaces as an Array.Copy exception or a wrong
                // count.
                if (index != (m_vcount - 1))
                    Array.Copy(m_verts, (index + 1), m_verts, index, m_vcount - index - 1);
                m_vcount--;
            }

            /// <summary>
            /// Removes the specified range of vertices from this object.
            /// </summary>
            /// <param name="startIndex">Zero or greater index first to be removed</param>
            /// <param name="count">Number of vertices to remove</param>
            /// <exception cref="System.IndexOutOfRangeException">
            /// Thrown if the starting index is outside the valid range for this object, or if the
            /// values specified are otherwise invalid.
            /// </exception>
            public void DeleteVertices(int startIndex, int count)
            {
                // Only the start index is checked. A start plus count that runs past the end, or a
                // negative count, is not rejected here.
                if (startIndex >= m_vcount || startIndex < 0)
                {
                    throw new IndexOutOfRangeException(string.Format("Invalid start index of {0} " +
                        "was passed to DeleteVertices. The value must be in the range [0, {1}].",
                        startIndex,(m_vcount - 1)));
                }

                Array.Copy(m_verts, (startIndex + count), m_verts, startIndex, 
                    (m_vcount - (startIndex + count)));
                m_vcount -= count;
            }

            /// <summary>
            /// Inflates the mesh using the specified index table. The mesh vertex count will
            /// be set to match the number of indices passed the data will be transformed into
            /// a non-indexed triangle list, with triangle order as specified by theindices parameter.
            /// </summary>
            /// <param name="Indices"></param>
            internal void Inflate(ushort[] Indices)
            {            
                // An empty index list is allowed and leaves the group with no vertices.
                if (Indices.Length > 0 && VertexCount == 0)
                {
                    throw new InvalidDataException("Face list refers to a mesh that has no vertices");
                }

                Vertex[] database;
                database = new Vertex[(Indices.Length)];
                if (database == null)
                    return;

                for (int i = 0; i < Indices.Length; i++)
                {
                    // Indices are wrapped with modulo, so an index past the vertex count maps onto
                    // an existing vertex instead of throwing. For example, index 7 with 5 vertices
                    // picks vertex 2.
                    ushort ind = (ushort)(Indices[i] % VertexCount);
                    database[i] = m_verts[ind];
                }
                // The buffer is replaced by one sized exactly to the index count, so shared
                // vertices become separate copies in face order.
                this.m_verts = database;
                m_vcount = Indices.Length;
            }

            /// <summary>
            /// Loads a binary file that describes this group from the specified stream.
            /// </summary>
            /// <param name="stream"></param>
            internal void Load(BinaryReader stream)
            {
                //the group name is present first (null terminated)
                // then an unsigned int with the size (in bytes) of the next block, the
                // array of vertices data, then another unsigned int with the size (in bytes)
                // of a block that is skipped.
                // Then unsigned int with the size in bytes of the following block, which is the
                // zero-terminated effect string, which is 0 bytes in length if this block contains
                // no string or is a 0 length string.
                // Then 4 blocks of bytes storing the texture names
                StringBuilder name = new StringBuilder();
                // The name is read byte by byte up to a zero byte, and each byte maps straight to
                // a char, so only ASCII names survive a round trip.
                for (byte cur = stream.ReadByte(); cur != '\0'; cur = stream.ReadByte())
                    name.Append((char)cur);
                this.Name = name.ToString();
                int dataSize = stream.ReadInt32();
                if (dataSize < 0)
                {
                    throw new InvalidDataException("Group datasize is invalid (less than zero");
                }
                // Checking against the remaining stream length stops a corrupt size from causing a
                // huge allocation before any vertex is read.
                if (dataSize > stream.BaseStream.Length - stream.BaseStream.Position)
                {
                    throw new InvalidDataException("Group datasize exceeds the remaining data");
                }
                // Any bytes left over that don't make up a whole vertex are not read or skipped.
                // For example, 130 bytes gives 2 vertices and leaves 10 bytes in the stream.
                m_verts = new Vertex[dataSize / Vertex.StructSize];
                if (m_verts == null)
                    throw new OutOfMemoryException("Could not allocate " + Convert.ToString(dataSize) + " bytes of data");
                this.m_vcount = m_verts.Length;

                for (int i = 0; i < m_vcount; i++)
                {
                    m_verts[i].Load(stream);
                }

                //next dword is the size of a block that is not used here
                dataSize = stream.ReadInt32();
                // The unused block must still be skipped exactly by its stored size so the fields
                // after it line up.
                if (dataSize < 0 || dataSize > stream.BaseStream.Length - stream.BaseStream.Position)
                {
                    throw new InvalidDataException("Group block size is invalid");
                }
                stream.BaseStream.Position += dataSize;  //skip it, we will discard it

                //next is the size of the effect string, followed by the string itself
                dataSize = stream.ReadInt32();
                // Unlike the other sizes, a negative effect size is not rejected here; it simply
                // skips the string because of the check below.
                if (dataSize > stream.BaseStream.Length - stream.BaseStream.Position)
                {
                    throw new InvalidDataException("Group effect size exceeds the remaining data");
                }
                if (dataSize > 0)
                {
                    byte[] namedata = new byte[dataSize];
                    if (namedata == null)
                    {
                        //we couldn't allocate the extra memory, so just skip past the data
                        stream.BaseStream.Position += dataSize;
                        Effect = string.Empty;                        
                    }
                    else
                    {
                        // The stored effect bytes are not null-terminated, since Save writes
                        // exactly the string's length and nothing more.
                        stream.Read(namedata, 0, dataSize);
                        Effect = System.Text.Encoding.ASCII.GetString(namedata);
                    }
                }

                // Always reads exactly four zero-terminated texture names; Save always writes
                // four, using a single zero byte for an empty one.
                for (int i = 0; i < 4; i++)
                {
                    name = new StringBuilder();
                    for (byte cur = stream.ReadByte(); cur != '\0'; cur = stream.ReadByte())
                        name.Append((char)cur);
                    m_texNames[i] = name.ToString();
                }
            }

            /// <summary>
            /// Resizes the vertex buffer to the specified size.
            /// </summary>
            /// <param name="newVertexCount">Number of new vertices to be added</param>
            /// <returns>Returns true if successful, false if there does not enough memory to be 
            /// allocated</returns>
            private bool Resize(int newVertexCount)
            {
                // The buffer never shrinks. Only the used vertices are copied, and the new slots
                // start as zeroed vertices.
                if (m_verts.Length >= newVertexCount)
                    return true;
                Vertex[] temp = new Vertex[newVertexCount];
                if (temp == null)
                    return false;

                Array.Copy(m_verts, temp, m_vcount);
                m_verts = temp;
                return true;
            }

            /// <summary>
            /// Stores this group's data to the specified stream
            /// </summary>
            /// <param name="stream"></param>
            public void Save(BinaryWriter stream)
            {
                //the group name is written first (null terminated)
                // then an unsigned int with the size (in bytes) of the next block, the
                // array of vertices, then another unsigned int with the size of the following
                // block, which is written as zero (the block is empty).
                // Then unsigned int with the size in bytes of the following block, which is the
                // zero-terminated effect string, which is 0 bytes in length if this block contains
                // no string.
                // Then 4 blocks of bytes storing the texture names

                int bufsize = this.m_vcount * Vertex.StructSize;
                // The size counts the 4-byte size field, the 8-byte tag, the name and its
                // terminator, the vertex size field, the vertex data, and the two later size
                // fields. It assumes one byte per character in the name. The effect string and
                // texture names are not counted, so LoadE3D must not rely on this size to skip a
                // group block.
                int numBytes = 12 + this.Name.Length + 1 + 4 + bufsize + 4 + 4;

                stream.Write(numBytes);
                // The tag is exactly 8 ASCII bytes; LoadE3D reads exactly 8 bytes to pick the
                // block type.
                stream.Write(Encoding.ASCII.GetBytes("E3DGROUP"));
                byte[] namebytes = Encoding.ASCII.GetBytes(this.Name);
                stream.Write(namebytes);
                stream.Write((byte)0x00); //null terminator
                stream.Write(bufsize);
                for (int i = 0; i < m_vcount; i++)
                {
                    m_verts[i].Save(stream);
                }
                
                // An empty unused block is written only so the layout matches what Load expects to
                // skip.
                stream.Write(0);


                if (string.IsNullOrEmpty(Effect))
                {
                    // A zero length with no bytes following means there is no effect; Load then
                    // leaves Effect as it was.
                    stream.Write(0);
                }
                else
                {
                    byte[] temp = Encoding.ASCII.GetBytes(Effect);
                    stream.Write(temp.Length);
                    stream.Write(temp);
                }

                foreach(string texName in this.m_texNames)
                {
                    if (string.IsNullOrEmpty(texName))
                    {
                        // A single zero byte stands for an empty or null texture name, so Load
                        // reads it back as an empty string.
                        stream.Write((byte)0);
                    }
                    else
                    {
                        byte[] texnamebuf = Encoding.ASCII.GetBytes(texName);
                        stream.Write(texnamebuf);
                        stream.Write((byte)0);
                    }
                }
            }

            /// <summary>
            /// Provides a string representation of this object
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return "\"" + Name + "\": " + m_vcount + " vertices";
            }

            /// <summary>
            /// Gets the texture names of this group.
            /// </summary>
            public string[] TexName
            {
                get { return m_texNames; }
            }

            /// <summary>
            /// True if the bounding sphere value is currently valid. If false, then
            /// the next call to getBoundingSphere will recompute the sphere.
            /// </summary>
            public bool BoundingSphereValid;

            /// <summary>
            /// Returns the number of vertices contained in this object.
            /// </summary>
            public int VertexCount
            {
                get { return m_vcount; }
            }

            /// <summary>
            /// Gets a reference to the vertex array for this group
            /// </summary>
            public Vertex[] Vertices
            {
                get { return m_verts; }
            }

            /// <summary>
            /// The number of vertices actually used
            /// </summary>
            private int m_vcount;

            /// <summary>
            /// Vertex buffer
            /// </summary>
            private Vertex[] m_verts;

            /// <summary>
            /// Name for this group
            /// </summary>
            public string Name;

            /// <summary>
            /// Cached bounding sphere, used for rendering
            /// </summary>
            private Sphere m_bound;

            /// <summary>
            /// Texture names
            /// </summary>
            private string[] m_texNames;

            /// <summary>
            /// Effect to use for this group. If none then the application typically chooses an
            /// effect based upon the EffectSelector this group possesses (applications are in control
            /// of this mechanism).
            /// </summary>
            public string Effect;

            /// <summary>
            /// Flag used to validate whether this group is active or not, need not be 
            /// stored
            /// </summary>
            public bool Active;

            /// <summary>
            /// Indicates whether the object is user-selected or not. 
            /// </summary>
            public bool Selected;            

            /// <summary>
            /// Opaque data pointer used for user-defined data.
            /// </summary>
            public object UserData;
        }

        /// <summary>
        /// Describes a light source.
        /// </summary>
        public class Light
        {
            /// <summary>
            /// Loads this lights parameters from the specified binary stream
            /// </summary>
            /// <param name="br"></param>
            public void Load(BinaryReader br)
            {
                StringBuilder name = new StringBuilder();
                // The order of fields read here must match Save: the name, then the type as a
                // uint, two positions, the colour, the range and the angle.
                for (byte cur = br.ReadByte(); cur != 0; cur = br.ReadByte())
                    name.Append((char)cur);
                this.m_name = name.ToString();
                uint type = br.ReadUInt32();
                // The type is cast without checking, so an out-of-range value gives a LightType
                // that matches none of the named members.
                this.m_type = (Model.LightType)type;
                this.Position1 = new Vector3D(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
                this.Position2 = new Vector3D(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
                this.Color = br.ReadUInt32();
                this.Range = br.ReadSingle();
                this.Angle = br.ReadSingle();
            }

            /// <summary>
            /// Gets the name of this light
            /// </summary>
            public string Name
            {
                get { return m_name; }
            }

            /// <summary>
            /// Saves a light's parameters to the specified binary stream
            /// </summary>
            /// <param name="bw"></param>
            public void Save(BinaryWriter bw)
            {
                // The size is 12 bytes of size field and tag, plus the name and its terminator,
                // plus 10 four-byte fields: the type, six coordinates, the colour, the range and
                // the angle.
                int len = 12 + m_name.Length + 1 + (sizeof(int) * 10);
                bw.Write(len);
                bw.Write(Encoding.ASCII.GetBytes("E3DLIGHT"));
                byte[] namebytes = Encoding.ASCII.GetBytes(this.m_name);
                bw.Write(namebytes);
                bw.Write((byte)0x00); //null terminator
                bw.Write((uint)m_type);
                bw.Write(Position1.X);
                bw.Write(Position1.Y);
                bw.Write(Position1.Z);
                bw.Write(Position2.X);
                bw.Write(Position2.Y);
                bw.Write(Position2.Z);
                bw.Write(this.Color);
                bw.Write(this.Range);
                bw.Write(this.Angle);
            }

            /// <summary>
            /// Constructs an unnamed point light. For point lights Position1
            /// describes the position of the light, and Color1 is used. For spot lights
            /// Position1 describes the position of the light, Position2 describes the direction
            /// vector from the light position to the target, Color1 describes the light color,
            /// AngleX and AngleY describe inner and outer cutoff angles, and Range is used
            /// as a maximum range for the light. For line segment lights Position1 points to the
            /// start of the line, Position2 points to the end of the line and Direction is the 
            /// light color. Note that position is typically co-incedent with at least a vertex
            /// in the scene for a line light.
            /// </summary>
            internal Light()
            {
                // The name stays null until Load runs, and Name.Equals in the model's lookups
                // would throw on a light left like this.
                this.m_name = null;
                this.m_type = LightType.Point;
            }

            /// <summary>
            /// Constructs a new light from the specified type
            /// </summary>
            /// <param name="name">Name for the new light, should be unique</param>
            /// <param name="type">Type for the new light</param>
            public Light(string name, LightType type)
            {
                this.m_name = name;
                m_type = type;
            }

            /// <summary>
            /// Gets the type of this light
            /// </summary>
            /// <returns></returns>
            public LightType GetLightType()
            {
                return m_type;
            }

            public Vector3D Position1;
            public Vector3D Position2;
            public uint Color;
            public float Range;
            public float Angle;

            private string m_name;
            private LightType m_type;
        }

        /// <summary>
        /// Constructs this model.
        /// </summary>
        public Model()
        {
            Groups       = new List<Group>();
            m_lights     = new List<Light>();
            m_axes       = new List<Axis>();
            this.UserData = null;
        }

        /// <summary>
        /// Adds the specified axis to this model
        /// </summary>
        /// <param name="name">Name of the axis. This should be unique within the model</param>
        /// <param name="lineSegment">LineSegment object that describes the axis's location within the
        /// model</param>
        /// <returns>Returns true if the axis was added and false if not (e.g. if an axis exists with the
        /// same name)</returns>
        public bool AddAxis(string name, LineSegment3D lineSegment)
        {
            foreach (Axis axis in m_axes)
            {
                // The names are compared case-sensitively with ordinal equality. A null name
                // passed in never matches, while a stored axis with a null name would throw.
                if (axis.Name.Equals(name))
                    return false;
            }

            m_axes.Add(new Axis(name, lineSegment));
            return true;
        }

        /// <summary>
        /// Adds the specified group to this object.
        /// </summary>
        /// <param name="group">Group to add</param>
        public void AddGroup(Group group)
        {
            // No duplicate check is made, unlike axes and lights, so groups with the same name can
            // coexist and GetGroup by name returns the first one.
            Groups.Add(group);
        }

        /// <summary>
        /// Adds the specified light to this object.
        /// </summary>
        /// <param name="light"></param>
        public bool AddLight(Light light)
        {
            // Duplicate names are refused. In LoadE3D this return value is ignored, so a second
            // light with the same name in a file is silently dropped.
            if (GetLight(light.Name) != null)
                return false;

            m_lights.Add(light);
            return true;
        }

        /// <summary>
        /// Returns the number of axes contained in this object
        /// </summary>
        public int AxisCount
        {
            get { return m_axes.Count; }
        }

        /// <summary>
        /// Helper method that determines whether an axis exists within this model
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool AxisExists(string name)
        {
            foreach (Axis axis in m_axes)
            {
                if (axis.Name.Equals(name))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Clears this object (removing all vertex and lighting information)
        /// </summary>
        public void Clear()
        {
            // Model UserData is left as it is.
            Groups.Clear();
            m_axes.Clear();
            m_lights.Clear();
        }

        /// <summary>
        /// Returns the first active group (or null)
        /// </summary>
        public Group FirstActiveGroup
        {
            get
            {
                foreach (Group group in Groups)
                {
                    if (group.Active)
                        return group;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the first selected group or null
        /// </summary>
        /// <returns></returns>
        public Group FirstSelectedGroup
        {
            get
            {
                foreach (Group group in Groups)
                {
                    if (group.Selected)
                        return group;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the axis with the specified index in this world
        /// </summary>
        /// <param name="index">Zero or greater index of the axis to return</param>
        /// <returns>Returns the axis with the specified index</returns>
        /// <exception cref="System.IndexOutOfRangeException">Occurs if the zero based index is outside
        /// the range [0, getAxisCount)</exception>        
        public Axis GetAxis(int index)
        {
            return m_axes[index];
        }

        /// <summary>
        /// Tries to find the specified axis by name, and if no axis was found with that
        /// name then null is returned
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Axis GetAxis(string name)
        {
            for (int i = 0; i < m_axes.Count; i++)
            {
                if (m_axes[i].Name.Equals(name))
                    return m_axes[i];
            }
            return null;
        }

        /// <summary>
        /// Gets the group with the specified index
        /// </summary>
        /// <param name="index">Index of the group to get</param>
        /// <returns></returns>
        public Group GetGroup(int index)
        {
            return Groups[index];
        }

        /// <summary>
        /// Returns the group with the specified name (case sensitive), or null if one does
        /// not exist.
        /// </summary>
        /// <param name="name">Name of the group to look for</param>
        /// <returns></returns>
        public Group GetGroup(string name)
        {
            foreach (Group group in Groups)
            {
                if (group.Name.Equals(name))
                    return group;
            }
            return null;
        }

        /// <summary>
        /// Gets the light with the specified index from this world
        /// </summary>
        /// <param name="index">Index of the light, in the valid range [0,GetLightCount())</param>
        /// <returns>Returns the light with the specified index</returns>
        /// <exception cref="System.IndexOutOfRangeException">Occurs if the index is not
        /// within a valid range.</exception>
        public Light GetLight(int index)
        {
            return m_lights[index];
        }

        /// <summary>
        /// Helper method, returns the first light with the specified name.
        /// </summary>
        /// <returns>Returns the specified light as a Light object if found, or null if there
        /// is no light with the specified name</returns>
        public Light GetLight(string lightName)
        {
            foreach (Light light in m_lights)
            {
                if (light.Name.Equals(lightName))
                    return light;
            }
            return null;
        }

        /// <summary>
        /// Gets the number of groups contained in this model
        /// </summary>
        public int GroupCount
        {
            get { return Groups.Count; }
        }

        /// <summary>
        /// Retrieves if the specified group exists in this model
        /// </summary>
        /// <param name="name">The group name to look for</param>
        /// <returns>Returns true if the group exists, and false if not</returns>
        public bool GroupExists(string name)
        {
            foreach (Group group in Groups)
            {
                if (group.Name.Equals(name))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the number of lights contained in this world
        /// </summary>
        public int LightCount
        {
            get { return m_lights.Count; }
        }

        /// <summary>
        /// Determines if the light exists in this model
        /// </summary>
        /// <param name="lightName"></param>
        /// <returns>Returns true if it does, and false if not</returns>
        public bool LightExists(string lightName)
        {
            foreach (Light light in m_lights)
            {
                if (light.Name.Equals(lightName))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Loads this world from the specified stream. It uses the models in EDAT format - see
        /// final report for more details.
        /// </summary>
        /// <param name="s"></param>
        /// <returns>Returns true if the load was successful and false if not</returns>
        public bool Load(Stream s)
        {
            //3DS (from 3DS studio) or E3D
            BinaryReader br = new BinaryReader(s);
            uint magic = br.ReadUInt32();

            // This is the ASCII text EDAT read as a little-endian uint.
            const uint E3DMAGIC = 0x54414445; //EDAT
            const uint MDSMAGIC = 0x4D4D; //for 3DS files created in 3DS studio
            if (E3DMAGIC == magic)
                return LoadE3D(br);
            else if (((magic & 0x0000FFFF) == MDSMAGIC))
            {
                //if this is a 3DS object, then the file has no data other than the one E3D model,
                //  so just parse that model directly
                br.BaseStream.Position -= sizeof(uint);
                // Load3DS ignores what Load3dsObject returns, so unsupported objects are skipped
                // and the load still reports success.
                Load3DS(br);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parses a 3DS file from the specified stream
        /// </summary>
        /// <param name="br"></param>
        private void Load3DS(BinaryReader br)
        {
            const int MAIN = 0x4D4D;
            const int EDIT = 0x3D3D;
            const int OBJECT = 0x4000;

            // Any earlier groups, lights and axes are discarded before parsing.
            Clear();
            //try to parse the file
            while (br.BaseStream.Position < br.BaseStream.Length)
            {
                long pos = br.BaseStream.Position;
                //get the block type
                ushort blkType = br.ReadUInt16();
                //read the number of bytes for this block (we can skip the prior
                // portion of this serial format, since we know it already)
                int numBytes = br.ReadInt32();
                // A size smaller than its own 6-byte header would never move the position forward,
                // so it is rejected to avoid an endless loop.
                if (numBytes < sizeof(ushort) + sizeof(int))
                {
                    throw new InvalidDataException("3DS block size is invalid");
                }
                switch (blkType)
                {
                    case MAIN:
                    case EDIT:
                        // Only the 6-byte header is consumed for MAIN and EDIT, so the loop
                        // carries on into their sub-chunks.
                        break;
                    case OBJECT:
                        Load3dsObject(br, numBytes);
                        //make sure we are on the next block
                        br.BaseStream.Position = pos + numBytes;
                        break;
                    default:
                        //default is to skip the block, so do so
                        br.BaseStream.Position = pos + numBytes;
                        break;
                }
            }
        }

        /// <summary>
        /// Parses a 3DS object. 
        /// </summary>
        /// <param name="br"></param>
        /// <returns>Returns true if the load was successful, false if an out of bounds condition
        /// was found</returns>
        private bool Load3dsObject(BinaryReader br, int Size)
        {
            const int TRIMESH = 0x4100;
            const int VERTLIST = 0x4110;
            const int FACELIST = 0x4120;
            const int LIGHT = 0x4600;
            // Size includes the 6-byte object header already read, so startPos goes back over it
            // and the inner loop stops at the object's end.
            long startPos = br.BaseStream.Position - sizeof(ushort) - sizeof(int);
            StringBuilder name = new StringBuilder();

            //next is the object name
            for (byte cur = br.ReadByte(); cur != '\0'; cur = br.ReadByte())
                name.Append((char)cur);
            string objName = name.ToString();
            ushort blkType = br.ReadUInt16();
            switch (blkType)
            {
                case TRIMESH:
                    {
                        //now read the size of the mesh object
                        br.ReadInt32();
                        //this trimesh will contain completely separate vertices so we need to split it
                        Group group = new Group(objName);

                        ushort[] indices = null;
                        while (br.BaseStream.Position < startPos + Size)
                        {
                            long pos = br.BaseStream.Position;
                            blkType = br.ReadUInt16();
                            int nBytes = br.ReadInt32();
                            // The same minimum-size rule as in Load3DS applies here, to keep the
                            // sub-chunk loop moving forward.
                            if (nBytes < sizeof(ushort) + sizeof(int))
                            {
                                throw new InvalidDataException("3DS block size is invalid");
                            }
                            switch (blkType)
                            {
                                case VERTLIST:
                                    {
                                        //read the number of coordinates
                                        ushort nPos = br.ReadUInt16();

                                        //array of vertices, nPos long
                                        Vertex[] positions = new Vertex[nPos];
                                        for (int i = 0; i < nPos; i++)
                                        {
                                            positions[i].LoadPosition(br);
                                            positions[i].Color = 0xFFFFFFFF; //default color
                                        }
                                        // Repeated vertex lists are appended, but face indices are
                                        // not offset, so they always index from the start of the
                                        // group.
                                        group.AddVertices(positions, nPos);
                                    }
                                    break;
                                case FACELIST:
                                    {
                                        //read the face count
                                        ushort nFaces = br.ReadUInt16();
                                        // nFaces is at most 65535, so this array of three indices
                                        // per face holds at most 196605 entries.
                                        indices = new ushort[nFaces * 3];
                                        //read each of the faces in turn
                                        for (int i = 0; i < nFaces; i++)
                                        {
                                            indices[i * 3] = br.ReadUInt16();
                                            indices[i * 3 + 1] = br.ReadUInt16();
                                            indices[i * 3 + 2] = br.ReadUInt16();
                                            // The fourth ushort of each face is a flags word; it
                                            // is read and discarded.
                                            br.ReadUInt16();
                                        }
                                    }
                                    break;
                            }
                            // Other sub-chunks are skipped by their size, and this also realigns
                            // after the known ones.
                            br.BaseStream.Position = pos + nBytes;
                        }
                        // Only the last face list read is used. Without any face list, the group
                        // keeps its raw vertex list, not grouped into triangles.
                        if (indices != null)
                        {
                            group.Inflate(indices);
                            indices = null;
                        }

                        this.AddGroup(group);
                    }
                    break;
                case LIGHT:
                    {
                        throw new NotImplementedException("3DS light loading not implemented");
                    }
                default:
                    //patch loading support not present at this time
                    return false;

            }
            return true;
        }

        /// <summary>
        /// Loads an E3D model from the specified stream. Assumes the magic bytes (EDAT) have
        /// been parsed.
        /// </summary>
        /// <param name="br"></param>
        /// <returns>Returns true if the load was successful, and false if not</returns>
        private bool LoadE3D(BinaryReader br)
        {
            Clear();
            int nBytes = 0;
            byte[] typeBytes;
            while (true)
            {
                try
                {
                    nBytes = br.ReadInt32();
                }
                catch (EndOfStreamException)
                {
                    // Running out of data at a block boundary counts as a normal end of file.
                    return true; //reached end of data, nothing else to load
                }

                // A zero size marks the end of the model, even if more bytes follow.
                if (nBytes == 0)
                    return true; //end of EDAT data
                else if (nBytes < 0)
                {
                    throw new InvalidDataException("E3D block size value was less than 0. The data is corrupt.");
                }

                //read the type
                typeBytes = new byte[8];
                // The size has already been read, so the type tag follows directly; a short read
                // means a truncated file.
                if (8 != br.Read(typeBytes, 0, 8))
                    return false;
                string type = System.Text.Encoding.ASCII.GetString(typeBytes);

                if (type.Equals("E3DGROUP"))
                {
                    // A placeholder name that group.Load overwrites straight away.
                    Group group = new Group(" ");
                    group.Load(br);
                    AddGroup(group);
                }
                else if (type.Equals("E3DLIGHT"))
                {
                    Light light = new Light();
                    light.Load(br);
                    AddLight(light);
                }
                else if (type.Equals("E3D_AXIS"))
                {
                    StringBuilder name = new StringBuilder();
                    for (byte cur = br.ReadByte(); cur != '\0'; cur = br.ReadByte())
                        name.Append((char)cur);
                    string axisName = name.ToString();
                    float x = br.ReadSingle();
                    float y = br.ReadSingle();
                    float z = br.ReadSingle();
                    Vector3D point1 = new Vector3D(x, y, z);
                    x = br.ReadSingle();
                    y = br.ReadSingle();
                    z = br.ReadSingle();
                    Vector3D point2 = new Vector3D(x, y, z);
                    // An axis whose name already exists is silently dropped because the return
                    // value of AddAxis is ignored.
                    AddAxis(axisName, new LineSegment3D(point1, point2));
                }
                else
                {
                    //unrecognized type, skip it
                    if (nBytes < 8 + 4)
                    {
                        throw new InvalidDataException("E3D block size value is too small. The data is corrupt.");
                    }
                    br.BaseStream.Position += nBytes - 8 - 4;
                }
            }
        }

        /// <summary>
        /// Merges all of the groups in this model into a single group with the specified name. A
        /// new group is created, all groups are added to it, the old list is erased, and then the 
        /// new group is added to the model.
        /// </summary>
        /// <param name="newGroupName"></param>
        public void MergeAllGroups(string newGroupName)
        {
            Group newGroup = new Group(newGroupName);
            while (Groups.Count > 0)
            {
                // Every group's vertices are appended in list order. The groups' names, effects,
                // texture names and flags are not carried over.
                newGroup.AddVertices(Groups[0].Vertices, Groups[0].VertexCount);
                Groups.RemoveAt(0);
            }
            Groups.Add(newGroup);
        }

        /// <summary>
        /// Removes the specified axis from this object.
        /// </summary>
        /// <param name="axisName">Name of the axis to delete</param>
        /// <returns>Returns true if the axis was removed, false if the axis does not exist</returns>
        public bool RemoveAxis(string axisName)
        {
            for (int i = 0; i < m_axes.Count; i++)
            {
                if (m_axes[i].Name.Equals(axisName))
                {
                    m_axes.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the light with the specified index
        /// </summary>
        /// <param name="lightIndex"></param>
        public void RemoveLight(int lightIndex)
        {
            m_lights.RemoveAt(lightIndex);
        }

        /// <summary>
        /// Serializes (stores) this model to the specified stream. The data is written
        /// in EDAT format, as documented in the final report.
        /// </summary>
        /// <param name="s"></param>
        public void SaveE3D(Stream s)
        {
            BinaryWriter bw = new BinaryWriter(s);
            int i;

            //write the magic bytes
            byte[] edatBytes = System.Text.Encoding.ASCII.GetBytes("EDAT");
            // The 4 ASCII bytes written here are what Load compares against E3DMAGIC.
            bw.Write(edatBytes);

            //iterate through the elements in this model and save each data (the data is preceded
            //by a 32-bit size followed by 8 bytes that store the type of the block - this ensures
            //that end users can attempt to parse the file even if they only know E3D and nothing
            //else about the EDAT format)
            for (i = 0; i < Groups.Count; i++)
            {
                Groups[i].Save(bw);
            }

            if (m_axes.Count > 0)
            {
                foreach (Axis axis in m_axes)
                {
                    // The size is 12 bytes of size field and tag, plus the name and its
                    // terminator, plus six floats.
                    int size = 12 + axis.Name.Length + 1 + (sizeof(float) * 3) + (sizeof(float) * 3);
                    bw.Write(size);
                    bw.Write(System.Text.Encoding.ASCII.GetBytes("E3D_AXIS"));
                    byte[] temp = System.Text.Encoding.ASCII.GetBytes(axis.Name);
                    bw.Write(temp);
                    bw.Write((byte)0);
                    Vector3D[] pts = { axis.Segment.Point1, axis.Segment.Point2 };
                    foreach (Vector3D pt in pts)
                    {
                        bw.Write(pt.X);
                        bw.Write(pt.Y);
                        bw.Write(pt.Z);
                    }
                }
            }

            if (m_lights.Count > 0)
            {
                foreach (Light light in m_lights)
                {
                    light.Save(bw);
                }
            }
        }

        /// <summary>
        /// Gets the number of vertices contained in the model
        /// </summary>
        public int VertexCount
        {
            get
            {
                int nv = 0;
                for (int i = 0; i < Groups.Count; i++)
                {
                    nv += Groups[i].VertexCount;
                }
                return nv;
            }
        }

        /// <summary>
        /// A list of all of the groups contained in this model
        /// </summary>
        public List<Group> Groups;

        /// <summary>
        /// A list of lights contained in this model. These are informational - it is up
        /// to the application if they are used in conjunction with effect files or not.
        /// </summary>
        private List<Light> m_lights;

        /// <summary>
        /// List of axes defined in this model
        /// </summary>
        private List<Axis> m_axes;

        /// <summary>
        /// Opaque pointer that is one of the parameters that can be loaded or saved to the
        /// E3D model
        /// </summary>
        public object UserData;
    }
}
