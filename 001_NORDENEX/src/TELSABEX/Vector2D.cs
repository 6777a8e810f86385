using System;

namespace TELSABEX
{
	/// <summary>
	/// Two-dimensional vector of floats with value semantics.
	/// </summary>
	internal struct Vector2D
	{
		public float X;
		public float Y;

		public Vector2D(float x, float y)
		{
			X = x;
			Y = y;
		}

		public float Length
		{
			get { return (float)Math.Sqrt(X * X + Y * Y); }
		}

		public void Set(float x, float y)
		{
			X = x;
			Y = y;
		}

		public void Normalize()
		{
			float l = Length;
			X /= l;
			Y /= l;
		}

		/// <summary>
		/// Rotates this vector in place by angle radians and returns the result. The turn is the
		/// opposite way to GetCCWAngle, e.g. (1, 0) by π/2 gives (0, -1): FreeTransform rotates by
		/// the previous minus the current mouse angle, so the quad follows the mouse.
		/// </summary>
		public Vector2D Rotate(double angle)
		{
			double c = Math.Cos(angle), s = Math.Sin(angle);
			Set((float)(X * c + Y * s), (float)(Y * c - X * s));
			return this;
		}

		/// <summary>
		/// Counter-clockwise angle from the positive X axis, in radians from 0 up to 2π.
		/// </summary>
		public double GetCCWAngle()
		{
			double a = Math.Atan2(Y, X);
			return a < 0 ? a + 2 * Math.PI : a;
		}

		/// <summary>
		/// Projection of v onto the direction of onto.
		/// </summary>
		public static Vector2D Project(Vector2D v, Vector2D onto)
		{
			return onto * ((v.X * onto.X + v.Y * onto.Y) / (onto.X * onto.X + onto.Y * onto.Y));
		}

		public static Vector2D operator +(Vector2D a, Vector2D b)
		{
			return new Vector2D(a.X + b.X, a.Y + b.Y);
		}

		public static Vector2D operator -(Vector2D a, Vector2D b)
		{
			return new Vector2D(a.X - b.X, a.Y - b.Y);
		}

		public static Vector2D operator *(Vector2D a, float s)
		{
			return new Vector2D(a.X * s, a.Y * s);
		}

		public static Vector2D operator /(Vector2D a, float s)
		{
			return new Vector2D(a.X / s, a.Y / s);
		}
	}
}
