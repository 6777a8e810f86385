namespace TELSABEX
{
	/// <summary>
	/// Ray from an origin along a direction that is not normalised.
	/// </summary>
	internal struct Ray3D
	{
		public Ray3D(Vector3D origin, Vector3D direction)
		{
			Origin = origin;
			Direction = direction;
		}

		public Vector3D Origin;
		public Vector3D Direction;
	}
}
