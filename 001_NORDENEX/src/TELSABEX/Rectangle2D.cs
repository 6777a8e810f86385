using System;

namespace TELSABEX
{
    /// <summary>
    /// Encapsulates a quadrilateral through the use of a center, u and v bounding
    /// vectors.
    /// </summary>
    internal struct Rectangle2D : IEquatable<Rectangle2D>
    {
        Vector2D m_center;

        Vector2D m_u;

        Vector2D m_v;

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="copyme"></param>
        public Rectangle2D(Rectangle2D copyme)
        {
            m_center = copyme.m_center;

            m_u = copyme.m_u;
            m_v = copyme.m_v;
        }

        /// <summary>
        /// Constructs a new rectangle using the center of the quadrilateral, u vector
        /// of the bounding box and v vector of the bounding box.
        /// </summary>
        /// <param name="center"></param>
        /// <param name="u"></param>
        /// <param name="v"></param>
        public Rectangle2D(Vector2D center, Vector2D u, Vector2D v)
        {
            m_center = center;
            m_u = u;
            m_v = v;
        }

        /// <summary>
        /// Gets or sets the center of the rectangle.
        /// </summary>
        public Vector2D Center
        {
            get { return m_center; }
            set { m_center = value; }
        }

        /// <summary>
        /// True if the other rectangle has the same properties as this rectangle.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(Rectangle2D other)
        {
            return m_center.Equals(other.m_center) &&
                m_u.Equals(other.m_u) && m_v.Equals(other.m_v);
        }

        /// <summary>
        /// Expands the rectangle by a certain value around its center.
        /// </summary>
        /// <param name="amount"></param>
        public void Expand(float amount)
        {
            // Each half-axis grows by amount along its own direction, so width and height each
            // grow by 2 * amount. Normalize on a zero vector would make the direction undefined.
            Vector2D d = m_u;

            d.Normalize();

            d *= amount;

            m_u += d;

            d = m_v;

            d.Normalize();

            d *= amount;

            m_v += d;
        }

        /// <summary>
        /// Fills the vector array with the corners of the rectangle.  Array must have at
        /// least four elements available.
        /// </summary>
        /// <param name="array"></param>
        public void GetCornerPoints(Vector2D[] array)
        {
            // Corner order is top-left, top-right, bottom-right, bottom-left when u points right
            // and v points up. GetEdges relies on this order.
            array[0] = m_center - m_u + m_v;

            array[1] = m_center + m_u + m_v;

            array[2] = m_center + m_u - m_v;

            array[3] = m_center - m_u - m_v;
        }

        /// <summary>
        /// Given the array (which must contain four elements), it will fill the array with
        /// each edge from C0 to C1 to C2 to C3 to C0 in the order 0, 1, 2 and 3 respectively.
        /// </summary>
        public void GetEdges(LineSegment2D[] array)
        {
            Vector2D[] pts = new Vector2D[4];

            GetCornerPoints(pts);

            array[0] = new LineSegment2D(pts[0], pts[1]);
            array[1] = new LineSegment2D(pts[1], pts[2]);
            array[2] = new LineSegment2D(pts[2], pts[3]);
            array[3] = new LineSegment2D(pts[3], pts[0]);
        }

        /// <summary>
        /// Gets the height of the rectangle.
        /// </summary>
        public float Height
        {
            // v is a half-extent, so the full height is twice its length. For v = (0, 3), Height =
            // 6. Width works the same way from u.
            get { return m_v.Length * 2.0f; }
        }

        /// <summary>
        /// Rotates the vectors that represent the rectangle.
        /// </summary>
        /// <param name="angle"></param>
        public void Rotate(double angle)
        {
            // Only the axes rotate. The center is unchanged, so the rectangle turns about its own
            // center.
            m_u.Rotate(angle);
            m_v.Rotate(angle);
        }

        /// <summary>
        /// Moves the rectangle by a certain amount in either plane.
        /// </summary>
        /// <param name="xAmount"></param>
        /// <param name="yAmount"></param>
        public void Shift(float xAmount, float yAmount)
        {
            // A shift moves only the center. The size and orientation stay the same.
            m_center.X += xAmount;

            m_center.Y += yAmount;
        }

        /// <summary>
        /// Gets or sets the u vector.
        /// </summary>
        public Vector2D U
        {
            get { return m_u; }
            set { m_u = value; }
        }

        /// <summary>
        /// Gets or sets the v vector.
        /// </summary>
        public Vector2D V
        {
            get { return m_v; }
            set { m_v = value; }
        }

        /// <summary>
        /// Gets the width of the rectangle.
        /// </summary>
        public float Width
        {
            get { return m_u.Length * 2.0f; }
        }
    }
}
