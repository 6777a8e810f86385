using System;

namespace TELSABEX
{
	/// <summary>
	/// Segment from Point1 to Point2.
	/// </summary>
	internal struct LineSegment2D
	{
		public LineSegment2D(Vector2D p1, Vector2D p2)
		{
			Point1 = p1;
			Point2 = p2;
		}

		public Vector2D Point1;
		public Vector2D Point2;

		public float Length
		{
			get { return (Point2 - Point1).Length; }
		}

		public bool IsHorizontal
		{
			get { return Point1.Y == Point2.Y; }
		}

		public bool IsVertical
		{
			get { return Point1.X == Point2.X; }
		}

		/// <summary>
		/// Unit vector at right angles to the segment, its direction turned 90° counter-clockwise.
		/// </summary>
		public Vector2D GetUnitNormal()
		{
			Vector2D d = Point2 - Point1;
			Vector2D n = new Vector2D(-d.Y, d.X);
			n.Normalize();
			return n;
		}

		/// <summary>
		/// Signed distance of pt from the segment's line, positive on the side GetUnitNormal points to.
		/// </summary>
		public float Distance(Vector2D pt)
		{
			Vector2D n = GetUnitNormal();
			Vector2D d = pt - Point1;
			return d.X * n.X + d.Y * n.Y;
		}

		/// <summary>
		/// Distance from pt to the nearest point of the segment.
		/// </summary>
		public float DistanceU(Vector2D pt)
		{
			Vector2D d = Point2 - Point1;
			Vector2D p = pt - Point1;
			float t = (p.X * d.X + p.Y * d.Y) / (d.X * d.X + d.Y * d.Y);
			t = Math.Max(0, Math.Min(1, t));
			return (p - d * t).Length;
		}

		/// <summary>
		/// True when the two segments meet (ends included); intersection gets the meeting point.
		/// Parallel segments never intersect.
		/// </summary>
		public bool Intersects(LineSegment2D other, ref Vector2D intersection)
		{
			Vector2D r = Point2 - Point1;
			Vector2D s = other.Point2 - other.Point1;
			float denom = r.X * s.Y - r.Y * s.X;
			if (denom == 0)
				return false;

			Vector2D q = other.Point1 - Point1;
			float t = (q.X * s.Y - q.Y * s.X) / denom;
			float u = (q.X * r.Y - q.Y * r.X) / denom;
			if (t < 0 || t > 1 || u < 0 || u > 1)
				return false;

			intersection = Point1 + r * t;
			return true;
		}
	}
}
