namespace TELSABEX
{
	/// <summary>
	/// A Vector3D in a box, so several owners can share one changing value.
	/// </summary>
	internal class Vector3DRef
	{
		public Vector3DRef(Vector3D v)
		{
			V = v;
		}

		public Vector3D V;
	}
}
