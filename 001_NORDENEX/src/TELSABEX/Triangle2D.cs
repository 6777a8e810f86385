using System;

namespace TELSABEX
{
	/// <summary>
	/// Triangle of three corner points.
	/// </summary>
	internal struct Triangle2D
	{
		public Triangle2D(Vector2D p1, Vector2D p2, Vector2D p3)
		{
			Pt1 = p1;
			Pt2 = p2;
			Pt3 = p3;
		}

		public Vector2D Pt1;
		public Vector2D Pt2;
		public Vector2D Pt3;

		/// <summary>
		/// True when pt is inside the triangle or on its edges, whatever the corner order.
		/// </summary>
		public bool Contains(Vector2D pt)
		{
			float d1 = Cross(Pt1, Pt2, pt), d2 = Cross(Pt2, Pt3, pt), d3 = Cross(Pt3, Pt1, pt);
			bool neg = d1 < 0 || d2 < 0 || d3 < 0;
			bool pos = d1 > 0 || d2 > 0 || d3 > 0;
			return !(neg && pos);
		}

		/// <summary>
		/// True when both triangles have an edge in common; angle gets the sum of the two corner
		/// angles facing that edge (above π means the edge should be flipped).
		/// </summary>
		public bool SharesEdgeWith(Triangle2D other, ref double angle)
		{
			Vector2D e1 = new Vector2D(), e2 = new Vector2D();
			if (!SharesEdgeWith(other, ref e1, ref e2))
				return false;

			angle = Angle(GetOppositePoint(e1, e2), e1, e2) + Angle(other.GetOppositePoint(e1, e2), e1, e2);
			return true;
		}

		/// <summary>
		/// True when both triangles have an edge in common; e1 and e2 get its two ends.
		/// </summary>
		public bool SharesEdgeWith(Triangle2D other, ref Vector2D e1, ref Vector2D e2)
		{
			Vector2D[] mine = { Pt1, Pt2, Pt3 };
			int found = 0;
			foreach (Vector2D p in mine)
			{
				if (!p.Equals(other.Pt1) && !p.Equals(other.Pt2) && !p.Equals(other.Pt3))
					continue;
				if (found++ == 0)
					e1 = p;
				else
					e2 = p;
			}
			return found == 2;
		}

		/// <summary>
		/// The corner that is neither e1 nor e2.
		/// </summary>
		public Vector2D GetOppositePoint(Vector2D e1, Vector2D e2)
		{
			if (!Pt1.Equals(e1) && !Pt1.Equals(e2))
				return Pt1;
			if (!Pt2.Equals(e1) && !Pt2.Equals(e2))
				return Pt2;
			return Pt3;
		}

		static float Cross(Vector2D a, Vector2D b, Vector2D p)
		{
			return (b.X - a.X) * (p.Y - a.Y) - (b.Y - a.Y) * (p.X - a.X);
		}

		// Angle at corner between the directions to a and b, in radians.
		static double Angle(Vector2D corner, Vector2D a, Vector2D b)
		{
			Vector2D u = a - corner, v = b - corner;
			return Math.Abs(Math.Atan2(u.X * v.Y - u.Y * v.X, u.X * v.X + u.Y * v.Y));
		}
	}
}
