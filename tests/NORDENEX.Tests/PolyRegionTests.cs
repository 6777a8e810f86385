/*
 * Tests for EOPolyRgn2D, a polygon built point by point. It is rasterised one row at a time with
 * ArePointsIn, tested per point with IsPointIn, and checked for outline simplification, feather
 * weight and overlap with another region.
 */
using System.Drawing;
using System.Linq;
using Xunit;

namespace NORDENEX.Tests
{
	public class PolyRegionTests
	{
		static EOPolyRgn2D Polygon(params float[] xy)
		{
			EOPolyRgn2D rgn = new EOPolyRgn2D();
			for (int i = 0; i < xy.Length; i += 2)
				rgn.AddPoint(new PointF(xy[i], xy[i + 1]));
			return rgn;
		}

		[Fact]
		public void RasterisesATriangleRowByRow()
		{
			EOPolyRgn2D rgn = Polygon(0, 0, 20, 0, 0, 20);
			bool[] row = new bool[24];

			// The hypotenuse from (20, 0) to (0, 20) crosses y = 10 at x = 10, so x 0-9 are in. At
			// y = 15 it crosses at x = 5. y = 25 lies below the triangle.
			rgn.ArePointsIn(10, row);
			for (int x = 0; x < row.Length; x++)
				Assert.Equal(x < 10, row[x]);

			rgn.ArePointsIn(15, row);
			Assert.True(row[4]);
			Assert.False(row[6]);

			rgn.ArePointsIn(25, row);
			Assert.DoesNotContain(true, row);
		}

		[Fact]
		public void ScanLineFollowsNewPointsAndOverwritesTheWholeRow()
		{
			EOPolyRgn2D rgn = Polygon(0, 0, 10, 0, 10, 10);
			bool[] row = Enumerable.Repeat(true, 12).ToArray();
			// The row starts all true, so this also checks that pixels outside are set false. The
			// diagonal crosses y = 5 at x = 5.
			rgn.ArePointsIn(5, row);
			// Crossings at 5 and 10: pixels 5 to 9 are in, the one at the last crossing is out.
			Assert.Equal(Enumerable.Range(0, 12).Select(x => x >= 5 && x < 10), row);

			// Adding (0, 10) turns the triangle into a square, and the next scan already treats x
			// = 2 as inside.
			rgn.AddPoint(new PointF(0, 10));
			rgn.ArePointsIn(5, row);
			Assert.True(row[2]);
		}

		[Fact]
		public void ConcavePolygonAndRectangle()
		{
			EOPolyRgn2D.Vertex v = new EOPolyRgn2D.Vertex();
			// The L shape leaves out the notch from x 4 to 10 and y 4 to 10.
			EOPolyRgn2D l = Polygon(0, 0, 10, 0, 10, 4, 4, 4, 4, 10, 0, 10);
			Assert.True(l.IsPointIn(new PointF(2, 7), ref v));
			Assert.True(l.IsPointIn(new PointF(7, 2), ref v));
			Assert.False(l.IsPointIn(new PointF(7, 7), ref v));
			Assert.False(l.IsRectangular);

			EOPolyRgn2D rect = EOPolyRgn2D.FromRectangle(new Rectangle(2, 2, 6, 4));
			Assert.True(rect.IsRectangular);
			bool[] row = new bool[12];
			rect.ArePointsIn(4, row);
			// The rectangle covers x from 2 to 8. Pixels 2-7 are in, and the pixel at the right
			// edge is out.
			Assert.Equal(new[] { false, false, true, true, true, true, true, true, false, false, false, false }, row);
		}

		[Fact]
		public void AddPointDropsRepeatedCollinearAndClosingPoints()
		{
			EOPolyRgn2D rgn = Polygon(0, 0, 5, 0, 5, 0, 10, 0, 10, 10, 0, 0);
			// (5,0) repeats, (10,0) extends the line (0,0)-(5,0), (0,0) closes the outline.
			Assert.Equal(4, rgn.PointCount);
			// PointCount falls from 4 to 3 only after the segments are built, so the closing point
			// is dropped at that step.
			Assert.Equal(3, rgn.GetSegmentsCopy().Count);
			Assert.Equal(3, rgn.PointCount);
		}

		[Fact]
		public void FeatherWeightAndRegionOverlap()
		{
			EOPolyRgn2D square = Polygon(0, 0, 10, 0, 10, 10, 0, 10);
			// The centre is at least 2 from every edge, giving full weight. (5, 1) is 1 from the
			// bottom edge, half the feather width of 2, giving 0.5.
			Assert.Equal(1f, square.GetPointFeatherWeight(new PointF(5, 5), 2), 3);
			Assert.Equal(0.5f, square.GetPointFeatherWeight(new PointF(5, 1), 2), 3);

			// The second square overlaps from 5 to 10 in both axes; the triangle at 20-30 lies
			// apart.
			Assert.True(square.Intersects(Polygon(5, 5, 15, 5, 15, 15, 5, 15)));
			Assert.False(square.Intersects(Polygon(20, 20, 30, 20, 30, 30)));
		}
	}
}
