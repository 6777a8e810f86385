namespace TELSABEX
{
    /// <summary>
    /// This is a subclass of point region that describes a view frustum. It detects
    /// whether a point is contained in the frustum or not, according to the cornerpoint
    /// ordering described by ClickMapRenderer and RenderForm.
    /// </summary>
    class Frustum : IPointRegion3D
    {
        /// <summary>
        /// The array must hold at least 8 corners in the order its creator uses, and each plane's
        /// point order sets which side counts as inside.
        /// </summary>
        public Frustum(Vector3D[] cornerPoints)
        {
            m_planes[0] = new Plane(cornerPoints[0], cornerPoints[1], cornerPoints[2]);
            m_planes[1] = new Plane(cornerPoints[6], cornerPoints[7], cornerPoints[5]);
            m_planes[2] = new Plane(cornerPoints[2], cornerPoints[6], cornerPoints[4]);
            m_planes[3] = new Plane(cornerPoints[7], cornerPoints[3], cornerPoints[5]);
            m_planes[4] = new Plane(cornerPoints[2], cornerPoints[3], cornerPoints[6]);
            m_planes[5] = new Plane(cornerPoints[1], cornerPoints[0], cornerPoints[4]);
        }

        #region IPointRegion3D Members

        public bool Contains(Vector3D pt)
        {
            for (int i = 0; i < 6; i++)
            {
                // A point must be on the non-negative side of all six planes; a point exactly on a
                // plane counts as inside.
                if (m_planes[i].Distance(pt) < 0)
                    return false;
            }
            return true;
        }

        #endregion

        private Plane[] m_planes = new Plane[6];
    }
}
