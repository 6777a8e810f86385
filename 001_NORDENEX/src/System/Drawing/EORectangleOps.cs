namespace System.Drawing {
	// Static extra ops for the Rectangle and RectangleF structure
	internal static class EORectangleOps {
		/* { FromCenterPoint + GetCenterPoint methods 
		 * remember that the treatment of a point for a rectangle is that its the top left corner
		 */
		public static RectangleF FromCenterPoint( PointF center, float width, float height ) {
			// Shifts by half the size so the centre lands on the given point. Centre (10,10) with
			// 4x6 gives a rect at (8,7) sized 4x6.
			return new RectangleF(
				center.X - width / 2f, center.Y - height / 2f,
				width, height );
		}

		// Returns the center of the rectangle (there is no actual point for it)
		public static Point GetCenterPoint( Rectangle r ) {
			// Integer division truncates: Left 0, Width 5 gives X 2.
			return new Point( r.Left + r.Width / 2, r.Top + r.Height / 2 );
		}

		public static PointF GetCenterPoint( this RectangleF r ) {
			return new PointF( r.Left + r.Width / 2, r.Top + r.Height / 2 );
		}


	} // class EORectangleOps
} // end namespace System.Drawing
