// Stand-in for SlimDX / Direct3D 9 (maths types, as in SlimDX: row vectors, left-handed).
using System;

namespace SlimDX
{
    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z)
        {
            X = x; Y = y; Z = z;
        }

        public static Vector3 TransformCoordinate(Vector3 coordinate, Matrix transform)
        {
            Matrix m = transform;
            float w = coordinate.X * m.M14 + coordinate.Y * m.M24 + coordinate.Z * m.M34 + m.M44;
            return new Vector3(
                (coordinate.X * m.M11 + coordinate.Y * m.M21 + coordinate.Z * m.M31 + m.M41) / w,
                (coordinate.X * m.M12 + coordinate.Y * m.M22 + coordinate.Z * m.M32 + m.M42) / w,
                (coordinate.X * m.M13 + coordinate.Y * m.M23 + coordinate.Z * m.M33 + m.M43) / w);
        }

        internal static float Dot(Vector3 a, Vector3 b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        internal static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        internal static Vector3 Normalize(Vector3 v)
        {
            float l = (float)Math.Sqrt(Dot(v, v));
            return new Vector3(v.X / l, v.Y / l, v.Z / l);
        }
    }

    public struct Vector4
    {
        public float X, Y, Z, W;

        public Vector4(float x, float y, float z, float w)
        {
            X = x; Y = y; Z = z; W = w;
        }
    }

    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public static Matrix Identity
        {
            get { return new Matrix { M11 = 1, M22 = 1, M33 = 1, M44 = 1 }; }
        }

        public static Matrix OrthoLH(float width, float height, float znear, float zfar)
        {
            return OrthoOffCenterLH(-width / 2, width / 2, -height / 2, height / 2, znear, zfar);
        }

        public static Matrix OrthoOffCenterLH(float left, float right, float bottom, float top, float znear, float zfar)
        {
            return new Matrix
            {
                M11 = 2 / (right - left), M22 = 2 / (top - bottom), M33 = 1 / (zfar - znear),
                M41 = (left + right) / (left - right), M42 = (top + bottom) / (bottom - top),
                M43 = znear / (znear - zfar), M44 = 1
            };
        }

        public static Matrix PerspectiveFovLH(float fov, float aspect, float znear, float zfar)
        {
            float yScale = (float)(1 / Math.Tan(fov / 2));
            return new Matrix
            {
                M11 = yScale / aspect, M22 = yScale, M33 = zfar / (zfar - znear), M34 = 1,
                M43 = -znear * zfar / (zfar - znear)
            };
        }

        public static Matrix LookAtLH(Vector3 eye, Vector3 target, Vector3 up)
        {
            Vector3 z = Vector3.Normalize(new Vector3(target.X - eye.X, target.Y - eye.Y, target.Z - eye.Z));
            Vector3 x = Vector3.Normalize(Vector3.Cross(up, z));
            Vector3 y = Vector3.Cross(z, x);
            return new Matrix
            {
                M11 = x.X, M12 = y.X, M13 = z.X,
                M21 = x.Y, M22 = y.Y, M23 = z.Y,
                M31 = x.Z, M32 = y.Z, M33 = z.Z,
                M41 = -Vector3.Dot(x, eye), M42 = -Vector3.Dot(y, eye), M43 = -Vector3.Dot(z, eye), M44 = 1
            };
        }

        /// <summary>Gauss-Jordan elimination with partial pivoting.</summary>
        public unsafe void Invert()
        {
            double[,] a = new double[4, 8];
            fixed (float* p = &M11)
            {
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++)
                        a[i, j] = p[i * 4 + j];
                    a[i, i + 4] = 1;
                }
                for (int c = 0; c < 4; c++)
                {
                    int pivot = c;
                    for (int r = c + 1; r < 4; r++)
                        if (Math.Abs(a[r, c]) > Math.Abs(a[pivot, c]))
                            pivot = r;
                    for (int j = 0; j < 8; j++)
                    {
                        double t = a[c, j]; a[c, j] = a[pivot, j]; a[pivot, j] = t;
                    }
                    double d = a[c, c];
                    for (int j = 0; j < 8; j++)
                        a[c, j] /= d;
                    for (int r = 0; r < 4; r++)
                    {
                        double f = a[r, c];
                        if (r != c)
                            for (int j = 0; j < 8; j++)
                                a[r, j] -= f * a[c, j];
                    }
                }
                for (int i = 0; i < 4; i++)
                    for (int j = 0; j < 4; j++)
                        p[i * 4 + j] = (float)a[i, j + 4];
            }
        }

        public static unsafe Matrix operator *(Matrix left, Matrix right)
        {
            Matrix r = new Matrix();
            float* a = &left.M11, b = &right.M11, o = &r.M11;
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    o[i * 4 + j] = a[i * 4] * b[j] + a[i * 4 + 1] * b[4 + j] + a[i * 4 + 2] * b[8 + j] + a[i * 4 + 3] * b[12 + j];
            return r;
        }
    }
}
