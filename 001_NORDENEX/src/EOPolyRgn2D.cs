using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using TELSABEX;

/// <summary>
/// Defines a polygon region in 2D.
/// </summary>
public class EOPolyRgn2D
{
	// Stored raw, only copied when returned by GetPointsCopy.
	private EOWrapAroundList<Vertex> m_points;

	// Generated from the points when the region is prepared for use. Also copied when returned from GetSegmentsCopy.
	private EOWrapAroundList<LineSegment2D> m_segments;

	/// <summary>
	/// The bounds start inverted so the first added point sets all four; they only grow until
	/// Clear inverts them again, so a replaced point does not shrink them.
	/// </summary>
	private float MaxX;
	private float MaxY;
	private float MinX;
	private float MinY;

	private bool Prepared;

	// When calling IsPointIn, many similar points are often provided with the same Y value. To speed up this process, we therefore cache the results of our call to GetIntersections to determine criss-cross spans for a given scan line. Subsequent queries for this Y value are then optimized by not determining these spans again, but simply using the cached values.
	private List<Vertex> m_lastIntersections;
	/// <summary>
	/// NegativeInfinity marks the cache as empty, so the first query with any finite Y always
	/// recomputes the intersections.
	/// </summary>
	private float m_lastYScan;

	#region Public members
	/// <summary>
	/// Initializes an empty polygon region.
	/// </summary>
	public EOPolyRgn2D()
	{
		m_points = new EOWrapAroundList<Vertex>();

		MaxX = MaxY = float.MinValue;
		MinX = MinY = float.MaxValue;

		Prepared = false;

		m_lastYScan = float.NegativeInfinity;

		m_segments = null;
	}

	/// <summary>
	/// Initializes a copy of another polygon region.
	/// </summary>
	/// <param name="copyMe">Region to copy.</param>
	public EOPolyRgn2D(EOPolyRgn2D copyMe)
	{
		// Segments are rebuilt by PrepareRegion below only when the source was prepared; otherwise
		// they stay null until first use.
		m_segments = null;
		m_points = new EOWrapAroundList<Vertex>();
		MaxX = copyMe.MaxX;
		MaxY = copyMe.MaxY;
		MinX = copyMe.MinX;
		MinY = copyMe.MinY;

		m_lastYScan = copyMe.m_lastYScan;

		for (int a = 0; a < copyMe.m_points.Count; a++)
			m_points.Add(copyMe.m_points[a]);

		if (copyMe.Prepared)
			PrepareRegion();

		// The cached intersections are rebuilt only for a real scan line; the infinite sentinel
		// means the source had no cache.
		if (!float.IsNaN( m_lastYScan ) && !float.IsNegativeInfinity( m_lastYScan ) && !float.IsPositiveInfinity( m_lastYScan ) )
		{
			m_lastIntersections = GetIntersectionsSorted( m_lastYScan );
		}
	}

	public EOPolyRgn2D( EOPolyRgn2D copyMe, float XScale, float YScale )
	{
		m_points = new EOWrapAroundList<Vertex>();
		MaxX = copyMe.MaxX * XScale;
		MaxY = copyMe.MaxY * YScale;
		MinX = copyMe.MinX * XScale;
		MinY = copyMe.MinY * YScale;

		// Scaling the cached Y keeps it in step with the scaled points, so the recomputed
		// intersections match the new geometry.
		m_lastYScan = copyMe.m_lastYScan * YScale;

		for ( int a = 0; a < copyMe.m_points.Count; a++ )
		{
			Vertex vert = new Vertex( copyMe.m_points[ a ] );
			vert.pos.X *= XScale;
			vert.pos.Y *= YScale;
			m_points.Add( vert );
		}

		if ( copyMe.Prepared )
			PrepareRegion();

		// Unlike the plain copy, this runs even for the infinite sentinel, which forces a
		// PrepareRegion and an intersection scan at that Y.
		m_lastIntersections = GetIntersectionsSorted( m_lastYScan );
	}
	
	/// <summary>
	/// Adds a point with texture coordinates (0,0)
	/// </summary>
	public void AddPoint(PointF pt)
	{
		AddVertex( pt, new PointF( 0, 0 ) );
	}

	public void AddVertex( PointF pt, PointF TexCoord )
	{
		if (pt.X > MaxX)
			MaxX = pt.X;

		if (pt.Y > MaxY)
			MaxY = pt.Y;

		if (pt.X < MinX)
			MinX = pt.X;

		if (pt.Y < MinY)
			MinY = pt.Y;

		// Any new point invalidates the segment list and the cached scan line, so the next query
		// rebuilds them.
		Prepared = false;
		m_lastYScan = float.NegativeInfinity;
		int a = m_points.Count;
		if (a == 0)
		{
			// assume that the first point is right...
			m_points.Add(new Vertex(pt, TexCoord));
			return;
		}

		// we keep adding the same point very often... check and eliminate excess points
		if (m_points[a - 1].pos.Equals(pt))
			return;

		// If there is only 1 point, add it because it cannot be collinear with just 2 points, and we want the triangle
		if (a < 2)
		{
			m_points.Add(new Vertex(pt, TexCoord));
			return;
		}

		// if the new point is collinear with the previous two points, replace it
		// to reduce the point count of the region
		Vector2D lastpoint = new Vector2D(m_points[a - 1].pos.X, m_points[a - 1].pos.Y);
		Vector2D last2point = new Vector2D(m_points[a - 2].pos.X, m_points[a - 2].pos.Y);
		Line2D lastline = new Line2D(lastpoint, last2point);
		// A point in line with the last two slides the last vertex forward instead, e.g.
		// (0,0),(1,0) then (2,0) leaves (0,0),(2,0).
		if (lastline.IsPointOnLine(new Vector2D(pt.X, pt.Y)))
		{
			// simply update the last point with the new point information.
			m_points[a - 1] = new Vertex(pt, TexCoord);
			return;
		}

		// the new point must be added.
		m_points.Add(new Vertex(pt, TexCoord));
	}

	// Scans a line of a certain Y value to determine what points are inside the polygon.
	// Optimized version of IsPointIn
	/// <summary>
	/// Efficiently determines if points of an entire scan line are within the region.
	/// Optimized version of IsPointIn.
	/// </summary>
	/// <param name="y">Y coordinate of the scan line</param>
	/// <param name="points">An array bool values to output in, should support indexes from 0 to width of image. Input value does not matter as all values are overwritten.</param>
	public void ArePointsIn(int y, bool[] points)
	{
		// Calculate the intersections for the given scanline
		if (y != m_lastYScan)
		{
			// The int Y is compared with the float cache, so integer scan lines share results with
			// IsPointIn calls at the same whole Y.
			m_lastIntersections = GetIntersectionsSorted(y);
			m_lastYScan = y;
		}

		int nIntersects = m_lastIntersections.Count;
		// A span needs an entry and an exit, so fewer than two crossings leaves the whole row
		// outside.
		if (nIntersects <= 1)
		{
			// no intersections or only 1 intersection? No chance of spanning a pixel...
			Array.Clear( points, 0, points.Length );
			return;
		}
		
		// if the last intersection is 0 or less, then nothing on this scanline has X values > 0
		// so it cannot possibly intersect this whole scanline - just clear it and return
		if ( m_lastIntersections [ m_lastIntersections.Count - 1 ].pos.X <= 0 )
		{
			Array.Clear( points, 0, points.Length );
			return;
		}

		// skip past intersections with negatives (since we only use >0 X coords)
		int curinter = 0;
		bool inside = false;
		// Each crossing left of zero toggles the state, so a polygon starting at negative X begins
		// the row already inside; the earlier check guarantees a crossing above zero ends this
		// loop.
		while ( m_lastIntersections[ curinter ].pos.X < 0 )
		{
			curinter++;
			inside = !inside;
		}

		// calculate the pixel and whether it resides inside the range.
		int iX = (int)Math.Round(m_lastIntersections[curinter].pos.X);

		for (int i = 0; i < points.Length; i++)
		{
			// Pixel i flips state at the rounded crossing, e.g. crossings 2.4 and 7.6 give inside
			// for pixels 2 to 7.
			if (i >= iX)
			{
				// We need to flip for the next search
				inside = !inside;

				// New interval!
				curinter++;
				// After the last crossing the state is constant, so the rest of the row is filled
				// in one pass.
				if (curinter >= m_lastIntersections.Count)
				{
					// fill all remaining points with the current state.
					for (int p = i; p < points.Length; p++)
						points[p] = inside;

					return;
				}

				// The following intersection here is absolutely needed! It means that the inside check below this point should be performed with the new inside value!
				iX = (int)Math.Round(m_lastIntersections[curinter].pos.X);
			}
			// At most one crossing is taken per pixel, so a second crossing at the same pixel
			// toggles at the next pixel.
			points[i] = inside;
		}
	}

	/// <summary>
	/// Clears all points from the region for reuse.
	/// </summary>
	public void Clear()
	{
		m_points.Clear();
		if (m_segments != null)
			m_segments.Clear();

		if (m_lastIntersections != null)
			m_lastIntersections.Clear();

		Prepared = false;
		m_lastYScan = float.NegativeInfinity;
		MaxX = MaxY = float.MinValue;
		MinX = MinY = float.MaxValue;
	}
	#endregion
	#region Private members

	/// <summary>
	/// Only X is compared, so vertices at the same X keep an unspecified order after sorting.
	/// </summary>
	private static int CompareVertices( Vertex a, Vertex b )
	{
		if ( a.pos.X == b.pos.X )
			return 0;
		if ( a.pos.X > b.pos.X )
			return 1;
		return -1;
	}

    public struct Vertex : IEquatable<Vertex>
    {
        public PointF pos;
        public PointF texc;

        public Vertex(Vertex copyMe)
        {
            pos = copyMe.pos;
            texc = copyMe.texc;
        }

        public Vertex(PointF Position)
        {
            pos = Position;
            texc = new PointF(0, 0);
        }
        public Vertex(PointF position, PointF textureCoordinate)
        {
            pos = position;
            texc = textureCoordinate;
        }

        public bool Equals(Vertex other)
        {
            // Texture coordinates take part in equality, so two vertices at one position with
            // different texc are not equal.
            return (pos == other.pos && texc == other.texc);
        }
    }

	/// <summary>
	/// Creates a convex polygon from a rectangle.
	/// </summary>
	/// <param name="rect">Rectangle to convert to polygon.</param>
	/// <returns></returns>
	public static EOPolyRgn2D FromRectangle(Rectangle rect)
	{
		EOPolyRgn2D poly = new EOPolyRgn2D();
		poly.AddPoint(new PointF(rect.Left, rect.Top));
		poly.AddPoint(new PointF(rect.Right, rect.Top));
		poly.AddPoint(new PointF(rect.Right, rect.Bottom));
		poly.AddPoint(new PointF(rect.Left, rect.Bottom));
		return poly;
	}

	/// <summary>
	/// Returns the smallest rectangle that can contain the polygon.
	/// </summary>
	/// <param name="minPt"></param>
	/// <param name="maxPt"></param>
	internal void GetBoundingRectangle(ref TELSABEX.Vector2D minPt, ref TELSABEX.Vector2D maxPt)
	{
		minPt.Set(MinX, MinY);
		maxPt.Set(MaxX, MaxY);
	}

	public List<Vertex> GetIntersectionsSorted( float yScanLine )
	{
		List< Vertex > pnts = GetScanIntersections( yScanLine );

		// sort the list by the x coord of each of its verts
		pnts.Sort( CompareVertices );
		return pnts;
	}

	/// <summary>
	/// Calculates what percentage of a radius of a point is outside of a region.
	/// </summary>
	/// <param name="point">Point to test.</param>
	/// <param name="Radius">Radius of the point.</param>
	/// <returns>Number from 0 to 1 where 0 is a fully contained point and 1 is a fully outside point. Can be used as an alpha layer.</returns>
	public float GetPointFeatherWeight( PointF point, float Radius )
	{
		const float MAX_ALPHA = 1.0f;

		float fAlpha = MAX_ALPHA;

		TELSABEX.Vector2D EOpoint = new TELSABEX.Vector2D( point.X, point.Y );

		if ( !Prepared )
			PrepareRegion();

		// Each edge closer than the radius scales the alpha down by its distance ratio, e.g.
		// distances 1 and 2 with radius 4 give 0.25 * 0.5 = 0.125.
		for ( int a = 0; a < m_segments.Count; a++ )
		{
			float fDist = m_segments[ a ].DistanceU( EOpoint );
			if (fDist < Radius)
			{
				// The result is a product, so a point exactly on an edge gives 0 regardless of
				// other edges.
				fAlpha *= fDist / Radius;
			}
		}

		return fAlpha;
	}

	public List<Vertex> GetPointsCopy()
	{
		return new List<Vertex>( m_points );
	}

	internal List<LineSegment2D> GetSegmentsCopy()
	{
		if (!Prepared)
			PrepareRegion();
		return new List<LineSegment2D>( m_segments );
	}

	private List<Vertex> GetScanIntersections( float yscan )
	{
		if (!Prepared)
			PrepareRegion();

		int pointscount = m_segments.Count;
		// The scan segment spans only the bounding box in X, which is enough to hit every edge at
		// that Y.
		LineSegment2D scanline = new LineSegment2D( new Vector2D( MinX, yscan ), new Vector2D( MaxX, yscan ) );

		List<Vertex> res = new List<Vertex>();
		Vector2D ip; // intersection point
		ip = new Vector2D();

		// ptprop marks edges already handled by a neighbouring vertex case, so a vertex lying on
		// the scan line is counted once, not once per adjoining edge.
		EOWrapAroundList<bool> ptprop = new EOWrapAroundList<bool>( pointscount );
		for (int n = 0; n < pointscount; n++)
			ptprop.Add(false);

		PointF p1;
		PointF p2;
		PointF t1;
		PointF t2;
		for (int n = 0; n < pointscount; n++)
		{
			LineSegment2D ls = m_segments[n];
			p1 = new PointF( ls.Point1.X, ls.Point1.Y );
			p2 = new PointF( ls.Point2.X, ls.Point2.Y );
			// Segment n runs from point n to point n+1, with the wrap-around list closing the last
			// edge back to point 0.
			t1 = m_points[n].texc;
			t2 = m_points[n + 1].texc;

			// Check if this is a special case..
			// Special case handlers need to only do their special stuff and not the standard calculations.

			if ( !ptprop[ n ] )
			{
				// First point is on our scanline?
				if ( p1.Y == yscan )
				{
					// SpecialCase1: 
					// Two horizontal lines with a horizontal line in the middle of them. The middle line is to be discarded because it is not part of the perimeter.
					// Very similar special case: A perimeter line that covers the entire scanline, but is not horizontal itself. In this case it is also discarded.

					if ( m_segments[ n ].IsHorizontal )
					{
						// When the neighbours lie on opposite sides the boundary passes through,
						// so one crossing is kept; on the same side it touches and both ends are
						// kept, preserving even parity.
						if ( ( m_segments[ n - 1 ].Point1.Y < yscan && m_segments[ n + 1 ].Point2.Y > yscan ) ||
							 ( m_segments[ n - 1 ].Point1.Y > yscan && m_segments[ n + 1 ].Point2.Y < yscan ) )
						{
							// only discard the horizontal one by itself.
							if ( p1.X < p2.X )
								res.Add( new Vertex( p1, t1 ) );
							else
								res.Add( new Vertex( p2, t2 ) );
						}
						else
						{
							// the horizontal line does not cross the scanline, keep both ends.
							res.Add( new Vertex( p1, t1 ) );
							res.Add( new Vertex( p2, t2 ) );
						}

						ptprop[ n - 1 ] = true;
						ptprop[ n + 1 ] = true;
					}
					else if ( ( m_segments[ n - 1 ].Point1.Y < yscan && p2.Y > yscan) ||
						 ( m_segments[ n - 1 ].Point1.Y > yscan && p2.Y < yscan) )
					{
						// Normal case. Add.
						res.Add( new Vertex( p1, t1 ) );
						ptprop[ n - 1 ] = true; 
					}
				}
				// check for second point since our scanline is aligned to the whole number of the pixel
				else if ( p2.Y == yscan )
				{
					// SpecialCase1:
					if ( m_segments[ n ].IsHorizontal )
					{
						if ( ( m_segments[ n - 1 ].Point1.Y < yscan && m_segments[ n + 1 ].Point2.Y > yscan ) ||
							 ( m_segments[ n - 1 ].Point1.Y > yscan && m_segments[ n + 1 ].Point2.Y < yscan) )
						{
							// only discard the horizontal one by itself.
							if ( p1.X < p2.X )
								res.Add( new Vertex( p1, t1 ) );
							else
								res.Add( new Vertex( p2, t2 ) );
						}
						else
						{
							// the horizontal line does not cross the scanline, keep both ends.
							res.Add( new Vertex( p1, t1 ) );
							res.Add( new Vertex( p2, t2 ) );
						}

						ptprop[ n + 1 ] = true;
						ptprop[ n - 1 ] = true;

					}
					else if ( ( m_segments[ n + 1 ].Point2.Y < yscan && p1.Y > yscan ) ||
						 ( m_segments[ n + 1 ].Point2.Y > yscan && p1.Y < yscan ) ) 
					{
						// Normal case. Add.
						res.Add( new Vertex( p2, t2 ) );
						ptprop[ n + 1 ] = true;
					}
				}
				else if ( ( scanline.Intersects( m_segments[ n ], ref ip ) ) )
				{
					// for calculating the proportion of the other side, we need to know the distance travelled along the line to solve it as a fraction.
					float dx = p1.X - ip.X;
					float dy = p1.Y - ip.Y;

					// dist is the fraction along the edge from p1, e.g. an intersection 3 units
					// along a 12-unit edge gives 0.25 and texc = 0.75*t1 + 0.25*t2.
					float dist = (float)( Math.Sqrt( dx * dx + dy * dy ) / m_segments[ n ].Length );
					float dist_inv = 1.0f - dist;
					
					PointF newtexc = new PointF( t1.X * dist_inv + t2.X * dist, t1.Y * dist_inv + t2.Y * dist );

					res.Add( new Vertex( new PointF( ip.X, ip.Y ), newtexc ) );
				}

				ptprop[ n ] = true;
			}
		}
		return res;
	}

	public bool Intersects( EOPolyRgn2D rgn )
	{
		Vertex vert;

		// check for an endpoint that touches our region
		int i = 0;
		for ( ; i < m_points.Count; i++ )
		{
			vert = new Vertex();
			if ( rgn.IsPointIn( m_points[ i ].pos, ref vert ) )
				return true;
		}

		// check if one of their endpoints touches us..
		for ( i = 0; i < rgn.m_points.Count; i++ )
		{
			vert = new Vertex();
			if ( IsPointIn( rgn.m_points[ i ].pos, ref vert ) )
				return true;
		}

		// Prepare both regions to ensure full line segment lists
		if ( !Prepared )
			PrepareRegion();
		if ( !rgn.Prepared )
			rgn.PrepareRegion();

		// if the edges intersect at two points then the regions intersect..

		int counter = 0;
		for ( i = 0; i < m_segments.Count; i++ )
			for ( int j = 0; j < rgn.m_segments.Count; j++ )
			{
				Vector2D temp = new Vector2D();
				if ( m_segments[ i ].Intersects( rgn.m_segments[ j ], ref temp ) )
					counter++;
			}

		// Vertex containment was ruled out above, so crossing edges alone must show overlap; two
		// crossings are required since a closed boundary entering another must also leave.
		return counter >= 2;
	}

	/// <summary>
	/// Determines if a point is within the region.
	/// </summary>
	/// <param name="pt">Point to check.</param>
	/// <param name="out_Vert">Texture coordinates are calculated from the exact interesction point and written here.</param>
	/// <returns>True if the point is in the region, otherwise false.</returns>
	public bool IsPointIn(PointF pt, ref Vertex out_Vert)
	{
		// Calculate the intersections for the given scanline
		if (pt.Y != m_lastYScan)
		{
			m_lastIntersections = GetIntersectionsSorted(pt.Y);
			m_lastYScan = pt.Y;
		}

		// are there any edges?
		int cnt = m_lastIntersections.Count;
		if (cnt == 0)
			return false;

		// if they are to the left of all the edges, its not in the polygon
		if ( pt.X < m_lastIntersections[0].pos.X )
			return false;

		// if they are to the right of all the edges, its not in the poly unless the # of points is odd (points past x are odd)
		if (pt.X > m_lastIntersections[cnt - 1].pos.X)
		{
			// Past the last crossing the point is inside only with an odd crossing count, which a
			// closed polygon normally never yields.
			if ( ( cnt % 2 ) == 0 )
				return false;

			return true;
		}

		// Find the edge before us..
		int before = 0;
		// before counts crossings at or left of the point; odd means inside, and before - 1 and
		// before bracket the span for texture interpolation.
		while ( ( before < cnt ) && ( pt.X >= m_lastIntersections[ before ].pos.X ) )
			before++;

		// odd? we're in!
		if ( ( before % 2 ) == 0 )
			return false;

		if ( before >= cnt )
			return false;

		out_Vert = Lerp( pt, m_lastIntersections[ before - 1 ], m_lastIntersections[ before ] );
		return true;
	}

	public bool IsRectangular
	{
		get
		{
			// if it doesn't have exactly 4 points then it cant be a rectangle.
			if ( m_points.Count != 4 )
				return false;

			// otherwise check it!
			if ( !Prepared )
				PrepareRegion();

			for ( int a = 0; a < m_segments.Count; a++ )
			{
				if ( m_segments[ a ].IsHorizontal || m_segments[ a ].IsVertical )
					continue;

				return false;
			}
		
			return true;
		}
	}

	/// <summary>
	/// portion is the distance from v1 over the v1 to v2 length, e.g. a point 2 units from v1 on a
	/// 8-unit span takes 25% of the texture change.
	/// </summary>
	private Vertex Lerp( PointF point, Vertex v1, Vertex v2 )
	{
		float dx = v1.pos.X - v2.pos.X;
		float dy = v1.pos.Y - v2.pos.Y;
		double len = Math.Sqrt( dx * dx + dy * dy );
		dx = v1.pos.X - point.X;
		dy = v1.pos.Y - point.Y;
		float portion = (float)( Math.Sqrt( dx * dx + dy * dy ) / len );
		return new Vertex( point, new PointF( v1.texc.X + portion * ( v2.texc.X - v1.texc.X ), v1.texc.Y + portion * ( v2.texc.Y - v1.texc.Y ) ) );
	}

	/// <summary>
	/// Gets the number of points in the region.
	/// </summary>
	public int PointCount
	{
		get { return m_points.Count; }
	}

	/// <summary>
	/// Generates additional information about the region in preparation for use with checking if points are in a region.
	/// </summary>
	private void PrepareRegion()
	{
		if ( m_points.Count > 1 )
		{
			// prevent the final point from being the same as the first point - sometimes thats not an error but is quite innacurate.
			if ( m_points[ 0 ].Equals( m_points[ -1 ] ) )
				m_points.RemoveAt( -1 );
		}

		m_segments = new EOWrapAroundList<LineSegment2D>(m_points.Count);
		// Running a to Count uses the wrap-around at m_points[Count], giving exactly Count edges
		// including the closing edge.
		for (int a = 1; a <= m_points.Count; a++)
		{
			m_segments.Add( new LineSegment2D( new Vector2D( m_points[ a - 1 ].pos.X, m_points[ a - 1 ].pos.Y ), new Vector2D( m_points[ a ].pos.X, m_points[ a ].pos.Y ) ) );
		}
		Prepared = true;
	}
	#endregion
}
