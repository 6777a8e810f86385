namespace TELSABEX
{
	/// <summary>
	/// Plane through three points; the positive side is the one the normal (p2 - p1) x (p3 - p1)
	/// points to.
	/// </summary>
	internal struct Plane
	{
		public Plane(Vector3D p1, Vector3D p2, Vector3D p3)
		{
			m_normal = Vector3D.CrossProduct(p2 - p1, p3 - p1);
			m_normal.Normalize();
			m_d = -m_normal.DotProduct(p1);
		}

		/// <summary>
		/// Signed distance of pt from the plane.
		/// </summary>
		public float Distance(Vector3D pt)
		{
			return m_normal.DotProduct(pt) + m_d;
		}

		Vector3D m_normal;
		float m_d;
	}
}
