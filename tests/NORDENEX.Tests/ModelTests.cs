/*
 * Tests for mesh building and loading. Shapes from ModelPrimitives are checked for vertex counts,
 * bounding sphere, normal direction and texture coordinates. Group's add methods are checked on a
 * copied empty group, and Model.Load is checked on a 3DS stream written by hand.
 */
using System;
using System.IO;
using TELSABEX;
using Xunit;

namespace NORDENEX.Tests
{
	public class ModelTests
	{
		[Fact]
		public void CubeMeshHasSixFacesAroundItsCenter()
		{
			Model.Group g = new Model.Group("cube");
			ModelPrimitives.CreateCube(g, 2, 2, 2, new Vector3D(1, 2, 3), ModelPrimitives.Facing.Outward, 0xFFFFFFFF);

			// The count is 6 faces * 2 triangles * 3 vertices = 36.
			Assert.Equal(36, g.VertexCount);
			Sphere s = g.BoundingSphere;
			Assert.Equal(new Vector3D(1, 2, 3), s.Center);
			// A 2x2x2 cube has half-diagonal sqrt(1 + 1 + 1) = sqrt(3).
			Assert.Equal((float)Math.Sqrt(3), s.Radius, 4);
			for (int i = 0; i < g.VertexCount; i++)
			{
				// Outward normals point away from the center.
				Model.Vertex v = g.Vertices[i];
				Assert.True(v.Normal.DotProduct(v.Position - s.Center) > 0);
			}
		}

		[Fact]
		public void SphereMeshHasUnitOutwardNormals()
		{
			Model.Group g = new Model.Group("sphere");
			ModelPrimitives.CreateSphere(g, 3, 12, 6, ModelPrimitives.TextureMode.Once, new Vector3D(), 0xFF00FF00);

			Assert.True(g.VertexCount > 0 && g.VertexCount % 3 == 0);
			for (int i = 0; i < g.VertexCount; i++)
			{
				Model.Vertex v = g.Vertices[i];
				// Every vertex lies on the radius-3 sphere about the origin, and every normal has
				// unit length.
				Assert.Equal(3f, v.Position.Length, 3);
				Assert.Equal(1f, v.Normal.Length, 3);
				Assert.True(v.Normal.DotProduct(v.Position) > 0);
			}
		}

		[Fact]
		public void InwardCubeAndBadShapeArguments()
		{
			Model.Group g = new Model.Group("room");
			ModelPrimitives.CreateCube(g, 2, 2, 2, new Vector3D(), ModelPrimitives.Facing.Inward, 0);
			Model.Vertex v = g.Vertices[0];
			// The cube is centred at the origin, so a negative dot product with the position means
			// the normal faces the centre.
			Assert.True(v.Normal.DotProduct(v.Position) < 0);

			Assert.Throws<ArgumentException>(() => ModelPrimitives.CreateCylinder(g, 1, 1, 2, 1, new Vector3D(), 0));
			Assert.Throws<ArgumentException>(() => ModelPrimitives.CreateCircle(g, 1, 2, new Vector3D(), 0, ModelPrimitives.CullMode.CCW));
		}

		[Fact]
		public void ConeSidesMapTheRimAroundTheTextureCentre()
		{
			Model.Group g = new Model.Group("cone");
			ModelPrimitives.CreateCone(g, 2, 3, 8, new Vector3D(), 0, false);
			for (int i = 0; i < g.VertexCount; i++)
			{
				// The apex takes the centre, a rim point the spot under it on the unit disc.
				Model.Vertex v = g.Vertices[i];
				// The cone has radius 2, so X / 4 + 0.5 maps rim x from -2..2 onto 0..1; for
				// example, x = 2 gives 1. The apex is the only vertex with Y > 0.
				Assert.Equal(v.Y > 0 ? 0.5f : v.X / 4 + 0.5f, v.Tu1, 4);
				Assert.Equal(v.Y > 0 ? 0.5f : v.Z / 4 + 0.5f, v.Tv1, 4);
			}
		}

		[Fact]
		public void AddsGrowTheExactlySizedBufferOfACopiedGroup()
		{
			// A copy of an empty group has a buffer of length 0, so doubling it gives no room.
			Func<Model.Group> copy = () => new Model.Group(new Model.Group("empty"), "copy");
			Vector3D p = new Vector3D();
			Vector2D t = new Vector2D();
			Model.Vertex v = new Model.Vertex();
			// Each add method is tried on its own fresh copy, so every one must grow the
			// zero-length buffer itself.
			Assert.True(copy().AddTriangle(p, p, p, p, p, p, t, t, t, 0, 0, 0));
			Assert.True(copy().AddTriangle(v, v, v));
			Assert.True(copy().AddQuad(p, p, p, p, p, p, p, p, 0));
			Model.Group g = copy();
			Assert.True(g.AddQuad(p, p, p, p, p, p, p, p, t, t, t, t, 0));
			// A quad is stored as two triangles, which gives 6 vertices.
			Assert.Equal(6, g.VertexCount);
		}

		// A 3DS file whose only object is one mesh of three vertices and the given number of faces.
		static MemoryStream File3ds(int faces)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			// Every 3DS chunk starts with a 2-byte id and a 4-byte length. Face list: 6 + 2
			// (count) + 8 per face. Vertex list: 6 + 2 + 9 floats * 4 = 44. Mesh: 6 + 44 + face.
			// Object: 6 + 2 name bytes + mesh. Editor: 6 + obj. Main: 12 + obj.
			int face = 8 + faces * 8, mesh = 6 + 44 + face, obj = 8 + mesh;
			w.Write((ushort)0x4D4D); w.Write(12 + obj);
			w.Write((ushort)0x3D3D); w.Write(6 + obj);
			w.Write((ushort)0x4000); w.Write(obj); w.Write((byte)'m'); w.Write((byte)0);
			w.Write((ushort)0x4100); w.Write(mesh);
			w.Write((ushort)0x4110); w.Write(44); w.Write((ushort)3);
			for (int i = 0; i < 9; i++)
				w.Write((float)(i % 4));
			w.Write((ushort)0x4120); w.Write(face); w.Write((ushort)faces);
			for (int i = 0; i < faces * 4; i++)
				w.Write((ushort)(i % 4 == 3 ? 0 : i % 4));
			ms.Position = 0;
			return ms;
		}

		[Fact]
		public void MeshAtTheEndOf3dsFileLoadsAllItsFaces()
		{
			// 32768 does not fit a signed 16-bit value, so the second case covers face counts
			// above short.MaxValue.
			foreach (int faces in new[] { 1, 32768 })
			{
				Model m = new Model();
				Assert.True(m.Load(File3ds(faces)));
				// Each face yields three vertices in the loaded group.
				Assert.Equal(faces * 3, m.Groups[0].VertexCount);
			}
		}
	}
}
