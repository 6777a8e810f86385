using System;

namespace TELSABEX
{
	/// <summary>
	/// Three-dimensional vector of floats with value semantics; new Vector3D() is the zero vector.
	/// </summary>
	internal struct Vector3D
	{
		public float X;
		public float Y;
		public float Z;

		public Vector3D(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public static Vector3D UnitPositiveY
		{
			get { return new Vector3D(0, 1, 0); }
		}

		public static Vector3D UnitNegativeY
		{
			get { return new Vector3D(0, -1, 0); }
		}

		public float LengthSquared
		{
			get { return X * X + Y * Y + Z * Z; }
		}

		public float Length
		{
			get { return (float)Math.Sqrt(LengthSquared); }
		}

		public void Set(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public void Set(Vector3D v)
		{
			this = v;
		}

		public void Normalize()
		{
			this /= Length;
		}

		public void FlipDirection()
		{
			Set(-X, -Y, -Z);
		}

		/// <summary>
		/// Rotates this vector in place by angle radians about the axis through the origin along
		/// around (right-handed).
		/// </summary>
		public void Rotate(Vector3D around, double angle)
		{
			Vector3D k = around;
			k.Normalize();
			float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
			this = this * c + CrossProduct(k, this) * s + k * (k.DotProduct(this) * (1 - c));
		}

		public float DotProduct(Vector3D v)
		{
			return X * v.X + Y * v.Y + Z * v.Z;
		}

		/// <summary>
		/// Signed length of the projection of this vector onto the direction of onto.
		/// </summary>
		public float ScalarProject(Vector3D onto)
		{
			return DotProduct(onto) / onto.Length;
		}

		public bool Equals(float x, float y, float z)
		{
			return X == x && Y == y && Z == z;
		}

		public static Vector3D CrossProduct(Vector3D a, Vector3D b)
		{
			return new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
		}

		public override string ToString()
		{
			return "(" + X + ", " + Y + ", " + Z + ")";
		}

		public static Vector3D operator +(Vector3D a, Vector3D b)
		{
			return new Vector3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		}

		public static Vector3D operator -(Vector3D a, Vector3D b)
		{
			return new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		}

		public static Vector3D operator *(Vector3D a, float s)
		{
			return new Vector3D(a.X * s, a.Y * s, a.Z * s);
		}

		public static Vector3D operator /(Vector3D a, float s)
		{
			return new Vector3D(a.X / s, a.Y / s, a.Z / s);
		}
	}
}
