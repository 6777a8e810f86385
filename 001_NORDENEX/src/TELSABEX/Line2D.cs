using System;

namespace TELSABEX
{
	/// <summary>
	/// Infinite line through two points.
	/// </summary>
	internal struct Line2D
	{
		public Line2D(Vector2D p1, Vector2D p2)
		{
			m_p1 = p1;
			m_p2 = p2;
		}

		/// <summary>
		/// True when pt lies on the line, within 1/1000 of a unit.
		/// </summary>
		public bool IsPointOnLine(Vector2D pt)
		{
			Vector2D d = m_p2 - m_p1;
			Vector2D p = pt - m_p1;
			return Math.Abs(d.X * p.Y - d.Y * p.X) <= 0.001f * d.Length;
		}

		Vector2D m_p1, m_p2;
	}
}
