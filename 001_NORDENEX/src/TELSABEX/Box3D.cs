namespace TELSABEX
{
	/// <summary>
	/// Axis-aligned box between two opposite corners.
	/// </summary>
	internal struct Box3D
	{
		public Box3D(Vector3D min, Vector3D max)
		{
			m_min = min;
			m_max = max;
		}

		/// <summary>
		/// Fills 8 corners: 0-3 go round the face at the min Z, 4-7 the same way round the max Z
		/// face, so corner i and i+4 share an edge.
		/// </summary>
		public void GetCornerPoints(Vector3D[] outPts)
		{
			for (int i = 0; i < 8; i++)
			{
				int q = i & 3;
				outPts[i] = new Vector3D(q == 1 || q == 2 ? m_max.X : m_min.X,
					q >= 2 ? m_max.Y : m_min.Y, i < 4 ? m_min.Z : m_max.Z);
			}
		}

		Vector3D m_min, m_max;
	}
}
