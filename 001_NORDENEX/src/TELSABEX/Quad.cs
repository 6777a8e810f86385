/*
 * Quad of four corner points that can be shifted, rotated about a point, averaged to a center, and
 * split into four edges.
 */
namespace TELSABEX
{
	/// <summary>
	/// Represents a counter-clockwise oriented quad using 4 points.
	/// </summary>
	internal struct Quad
	{
		public Quad(Vector2D p1, Vector2D p2, Vector2D p3, Vector2D p4)
		{
			P1 = p1;
			P2 = p2;
			P3 = p3;
			P4 = p4;
		}

		public Vector2D P1;
		public Vector2D P2;
		public Vector2D P3;
		public Vector2D P4;

		#region Properties
		public Vector2D Center
		{
			get { return (P1 + P2 + P3 + P4) / 4; }
		}

		/// <summary>
		/// Fills indices 0 to 3 of a caller-supplied array, closing the loop from P4 back to P1.
		/// </summary>
		public void GetEdges(LineSegment2D[] array)
		{
			array[0] = new LineSegment2D(P1, P2);
			array[1] = new LineSegment2D(P2, P3);
			array[2] = new LineSegment2D(P3, P4);
			array[3] = new LineSegment2D(P4, P1);
		}

		#endregion

		#region Methods

		public void Rotate(Vector2D center, double angle)
		{
			// Translating each corner relative to center before rotating and back after makes the
			// turn pivot on center.
			P1 = (P1 - center).Rotate(angle) + center;
			P2 = (P2 - center).Rotate(angle) + center;
			P3 = (P3 - center).Rotate(angle) + center;
			P4 = (P4 - center).Rotate(angle) + center;
		}

		public void Shift(float xAmount, float yAmount)
		{
			P1.X += xAmount;
			P1.Y += yAmount;

			P2.X += xAmount;
			P2.Y += yAmount;

			P3.X += xAmount;
			P3.Y += yAmount;

			P4.X += xAmount;
			P4.Y += yAmount;
		}

		#endregion
	}
}
