/*
 * Sphere value type defined by center and radius, used as a 3D point region with an inclusive
 * containment test.
 */
namespace TELSABEX
{
	internal struct Sphere : IPointRegion3D
	{
	 	#region ctor

		public Sphere(Sphere copyme)
		{
			m_c = copyme.m_c;
			m_r = copyme.m_r;
		}

		public Sphere(Vector3D center, float radius)
		{
			m_c = center;
			m_r = radius;
		}

 		#endregion

	 	#region Properties

		public Vector3D Center
		{
			get
			{
				return m_c;
			}
			set
			{
				m_c = value;
			}
		}

		#endregion

	 	#region Methods

		public bool Contains(Vector3D point)
		{
			// A distance exactly equal to the radius counts as inside, so surface points are
			// contained.
			return (point - m_c).Length <= m_r;
		}

		public float Radius
		{
			get { return m_r; }
		}

		public override string ToString()
		{
			return "Center: " + m_c.ToString() + " Radius: " + m_r.ToString();
		}

 		#endregion

		#region Fields

		private float m_r;
		private Vector3D m_c;

		#endregion
	}
}
