using System;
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

			Assert.Equal(36, g.VertexCount);
			Sphere s = g.BoundingSphere;
			Assert.Equal(new Vector3D(1, 2, 3), s.Center);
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
			Assert.True(v.Normal.DotProduct(v.Position) < 0);

			Assert.Throws<ArgumentException>(() => ModelPrimitives.CreateCylinder(g, 1, 1, 2, 1, new Vector3D(), 0));
			Assert.Throws<ArgumentException>(() => ModelPrimitives.CreateCircle(g, 1, 2, new Vector3D(), 0, ModelPrimitives.CullMode.CCW));
		}
	}
}
