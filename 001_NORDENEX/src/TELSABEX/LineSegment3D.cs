/*
 * A 3D segment whose endpoints and length are fixed at construction. It offers a projection test,
 * direction-independent equality, and segment–sphere intersection with or without the hit point.
 */
using System;

namespace TELSABEX
{
	internal class LineSegment3D
	{
		private Vector3D _p1, _p2;
		private float _l;

		public LineSegment3D(Vector3D point1, Vector3D point2)
		{
			_p1 = point1;
			_p2 = point2;
			_l = (_p2 - _p1).Length;
		}

		public LineSegment3D(LineSegment3D copyme)
		{
			_p1 = copyme._p1;
			_p2 = copyme._p2;
			_l = copyme._l;
		}

		public bool DoesPointProjectOnto(Vector3D pt)
		{
			// ScalarProject's result is taken as a distance along the segment, and 0 through
			// Length inclusive is accepted.
			float scalarProj = (pt - _p1).ScalarProject(_p2 - _p1);
			return ((scalarProj >= 0) && (scalarProj <= _l));
		}

		public override bool Equals(Object obj) {
			if (!(obj is LineSegment3D))
				return false;

			LineSegment3D l2 = (LineSegment3D)obj;
			return (_p1.Equals(l2._p1) && _p2.Equals(l2._p2))
				|| (_p2.Equals(l2._p1) && _p1.Equals(l2._p2));
		}

		/// <summary>
		/// XOR is order-independent, so segments that Equals treats as equal in either direction
		/// get the same hash.
		/// </summary>
		public override int GetHashCode() {
			return _p1.GetHashCode() ^ _p2.GetHashCode();
		}

		public Vector3D GetVector() {
			return _p2 - _p1;
		}

		public bool IntersectsSphere(Vector3D center, float radius) {
			Vector3D EO, vDir;
			float fB, disc;
			EO = _p1 - center;
			vDir = (_p2 - _p1);
			// A unit direction makes the roots distances that can be compared with the cached
			// length _l.
			vDir.Normalize();

			// as per RTR3d, page 717, intersection between a ray and
			// a sphere
			fB = EO.DotProduct(vDir);
			// The discriminant is for the ray p1 + t·vDir against the sphere, and a negative value
			// means the line misses. E.g. p1 (0,0,0), p2 (10,0,0), centre (5,0,0) and radius 1
			// give fB -5 and disc 1.
			disc = fB * fB - EO.LengthSquared + radius * radius;
			if (disc < 0) return false;

			// get the two distances along the ray
			float d0 = -fB - (float)Math.Sqrt(disc);
			// The nearer root is tried first; if it falls outside 0.._l the farther one is tried,
			// so a segment starting inside the sphere still hits. In the example d0 = 4 is
			// accepted.
			if (d0 < 0 || d0 > _l)
			{
				d0 = -fB + (float)Math.Sqrt(disc);
				if (d0 < 0 || d0 > _l)
					return false;
			}

			return true;
		}

		public bool IntersectsSphere(Vector3D center, float radius, ref Vector3D isect) {
			Vector3D EO, vDir;
			float fB, disc;
			EO = _p1 - center;
			vDir = (_p2 - _p1);
			vDir.Normalize();

			// as per RTR3d, page 717, intersection between a ray and
			// a sphere
			fB = EO.DotProduct(vDir);
			disc = fB * fB - EO.LengthSquared + radius * radius;
			if (disc < 0) return false;

			// get the two distances along the ray
			float d0 = -fB - (float)Math.Sqrt(disc);
			if (d0 < 0 || d0 > _l)
			{
				d0 = -fB + (float)Math.Sqrt(disc);
				if (d0 < 0 || d0 > _l)
					return false;
			}

			// isect receives the accepted hit point, and it is left untouched whenever false is
			// returned.
			isect.Set(_p1 + vDir * d0);
			return true;
		}

		public float Length { get { return _l; } }
		public Vector3D Point1 { get { return _p1; } }
		public Vector3D Point2 { get { return _p2; } }
	}
}
