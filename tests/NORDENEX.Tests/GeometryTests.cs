/*
 * Unit tests for the TELSABEX geometry types: point containment in a frustum, turning 2D
 * rectangles and quads, rays against a 3D rectangle, and segments against spheres. Each test
 * builds a shape from known coordinates and compares float results to four decimal places.
 */
using System;
using TELSABEX;
using Xunit;

namespace NORDENEX.Tests
{
	public class GeometryTests
	{
		[Fact]
		public void FrustumContainsOnlyPointsBetweenItsPlanes()
		{
			// Corner order of the device's partial frustum: near face 0-3, far face 4-7.
			Vector3D[] c = new Vector3D[8];
			// Bit 0 of i picks x, bit 1 picks y and i < 4 picks z, so the corners span a box from
			// -1 to 1 in x and y and from 0 to 1 in z; for example i = 5 gives (1, -1, 1).
			for (int i = 0; i < 8; i++)
				c[i] = new Vector3D(i % 2 == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, i < 4 ? 0 : 1);
			Frustum f = new Frustum(c);

			Assert.True(f.Contains(new Vector3D(0, 0, 0.5f)));
			// (1, 1, 1) is a corner, so points lying on the planes count as inside.
			Assert.True(f.Contains(new Vector3D(1, 1, 1)));
			// These three points lie past the far plane, past the left plane and above the top
			// plane.
			Assert.False(f.Contains(new Vector3D(0, 0, 2)));
			Assert.False(f.Contains(new Vector3D(-2, 0, 0.5f)));
			Assert.False(f.Contains(new Vector3D(0, 1.5f, 0.5f)));
		}

		[Fact]
		public void RectanglesAndQuadsTurnAboutTheirCenter()
		{
			Rectangle2D r = new Rectangle2D(new Vector2D(5, 5), new Vector2D(2, 0), new Vector2D(0, 1));
			// Rotate turns against GetCCWAngle's direction (FreeTransform passes old minus new angle).
			r.Rotate(Math.PI / 2);
			// U starts as (2, 0), and the quarter turn brings it to (0, -2).
			Assert.Equal(0f, r.U.X, 4);
			Assert.Equal(-2f, r.U.Y, 4);
			// Both results fit U and V being half-axes: 2 * (2 + 1) = 6 and 2 * (1 + 1) = 4.
			r.Expand(1);
			Assert.Equal(6f, r.Width, 4);
			Assert.Equal(4f, r.Height, 4);

			Quad q = new Quad(new Vector2D(0, 0), new Vector2D(2, 0), new Vector2D(2, 2), new Vector2D(0, 2));
			// P1 starts at (0, 0), and a half turn about the centre (1, 1) moves it to (2, 2).
			q.Rotate(q.Center, Math.PI);
			Assert.Equal(2f, q.P1.X, 4);
			Assert.Equal(2f, q.P1.Y, 4);
		}

		[Fact]
		public void RayHitsAndMissesA3DRectangle()
		{
			Rectangle3D rect = new Rectangle3D(new Vector3D(0, 0, 5), new Vector3D(1, 0, 0), new Vector3D(0, 1, 0));
			float t = 0, u = 0, v = 0;
			// The direction has length 2, so t is measured in direction lengths: z = 5 is reached
			// at t = 2.5; u and v are the hit's offsets (0.5, -0.5) from the rectangle's origin
			// along U and V.
			Assert.True(rect.RayIntersection(new Ray3D(new Vector3D(0.5f, -0.5f, 0), new Vector3D(0, 0, 2)), ref t, ref u, ref v));
			Assert.Equal(2.5f, t, 4);
			Assert.Equal(0.5f, u, 4);
			Assert.Equal(-0.5f, v, 4);
			// The first miss is a ray at x = 3, beyond the rectangle's extent; the second points
			// away from it.
			Assert.False(rect.RayIntersection(new Ray3D(new Vector3D(3, 0, 0), new Vector3D(0, 0, 1)), ref t, ref u, ref v));
			Assert.False(rect.RayIntersection(new Ray3D(new Vector3D(0, 0, 0), new Vector3D(0, 0, -1)), ref t, ref u, ref v));

			// A quarter turn about the Y axis moves the rectangle to x = 5.
			rect.Rotate(new Vector3D(0, 1, 0), Math.PI / 2);
			Assert.True(rect.RayIntersection(new Ray3D(new Vector3D(), new Vector3D(1, 0, 0)), ref t, ref u, ref v));
			Assert.Equal(5f, t, 4);
		}

		[Fact]
		public void SegmentMeetsSphereOnlyWithinItsLength()
		{
			LineSegment3D seg = new LineSegment3D(new Vector3D(0, 0, 0), new Vector3D(10, 0, 0));
			Vector3D hit = new Vector3D();
			// The sphere of radius 1 centred at x = 5 is first met at its near surface, x = 4.
			Assert.True(seg.IntersectsSphere(new Vector3D(5, 0, 0), 1, ref hit));
			Assert.Equal(new Vector3D(4, 0, 0), hit);
			// The sphere at x = 15 lies wholly past the segment's end at x = 10.
			Assert.False(seg.IntersectsSphere(new Vector3D(15, 0, 0), 1));
			// (3, 7, 0) projects to x = 3, which is inside 0 to 10; (-1, 0, 0) projects before the
			// start point.
			Assert.True(seg.DoesPointProjectOnto(new Vector3D(3, 7, 0)));
			Assert.False(seg.DoesPointProjectOnto(new Vector3D(-1, 0, 0)));
		}
	}
}
