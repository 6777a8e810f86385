using Microsoft.Win32;

namespace TELSABEX
{
	//Center u v
	internal struct Rectangle3D
	{
		#region Constructors

 		/// <summary>
 		/// u and v are half-extents from the center, so the corners are center ± u ± v.
 		/// </summary>
 		public Rectangle3D(Vector3D center, Vector3D u, Vector3D v)
		{
			//They should all already be perpendicular.
			m_center = center;
			m_u = u;
			m_v = v;
		}

		#endregion

		#region Methods
		/// <summary>
		/// Returns the 4 corner points starting from (xmin, ymax) and then moving counter-clockwise.
		/// </summary>
		public void GetCornerPoints(Vector3D[] outPts, int startIndex)
		{
			outPts[startIndex] = m_center - m_u + m_v; //upper left (xmin, ymax)
			outPts[startIndex+1] = m_center + m_u + m_v; //upper right
			outPts[startIndex+2] = m_center + m_u - m_v; //lower right
			outPts[startIndex+3] = m_center - m_u - m_v; //lower left (xmin, ymin)
		}

		/// <summary>
		/// Solves origin + t·dir = center + u·U + v·V by Cramer's rule. t is in units of the
		/// unnormalized direction length, and a hit has u and v within [-1, 1]. The ref outputs may
		/// already be written when false is returned.
		/// </summary>
		public bool RayIntersection(Ray3D ray, ref float t, ref float u, ref float v)
		{
			Vector3D rayTo = ray.Origin - m_center;

			Vector3D rayd = ray.Direction; //The direction isn't normalized here
			//because our rectangle doesn't have to have
			//u and v as normalized vectors, thus scaling might be necessary.

			float det = rayd.X*(m_u.Y*m_v.Z-m_v.Y*m_u.Z) - m_u.X*(rayd.Y*m_v.Z-m_v.Y*rayd.Z)
						+m_v.X*(rayd.Y*m_u.Z-m_u.Y*rayd.Z);

			// A zero determinant means the ray is parallel to the plane or U and V are degenerate.
			if(det == 0) return false;

			t = -(rayTo.X*(m_u.Y*m_v.Z-m_v.Y*m_u.Z) - m_u.X*(rayTo.Y*m_v.Z-m_v.Y*rayTo.Z)
					+m_v.X*(rayTo.Y*m_u.Z-m_u.Y*rayTo.Z));

			t /= det;

			// Hits behind the origin are rejected. t = 0 is allowed.
			if(t < 0)
				return false;

			u = (rayd.X*(rayTo.Y*m_v.Z-m_v.Y*rayTo.Z) - rayTo.X*(rayd.Y*m_v.Z-m_v.Y*rayd.Z)
					+m_v.X*(rayd.Y*rayTo.Z-rayTo.Y*rayd.Z));

			u = u / det;

			if(u < -1 || u > 1)
				return false;

			v = (rayd.X*(m_u.Y*rayTo.Z-rayTo.Y*m_u.Z) - m_u.X*(rayd.Y*rayTo.Z-rayTo.Y*rayd.Z)
					+rayTo.X*(rayd.Y*m_u.Z-m_u.Y*rayd.Z));

			v = v / det;

			if(v < -1 || v > 1)
				return false;

			return true;
		}

		public void Rotate(Vector3D aroundme, double angle)
		{
			m_center.Rotate(aroundme, angle);
			m_u.Rotate(aroundme, angle);
			m_v.Rotate(aroundme, angle);
		}

 		#endregion

		#region Fields

		Vector3D m_center, m_u, m_v;

		#endregion
	}
}
