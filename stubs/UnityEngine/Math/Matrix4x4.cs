// Stand-in for the Unity engine (headless): Matrix4x4, a column-vector 4x4 transform matrix.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a 4x4 matrix as sixteen fields in column-major order. Both indexers map (row, column)
    /// to the flat index row + column * 4, and multiplication, GetColumn, Equals and ToString all
    /// read through them.
    /// </summary>
    [Serializable]
    public struct Matrix4x4 : IEquatable<Matrix4x4>, IFormattable
    {
        // mRC: row R, column C (fields in column-major order like the engine).
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3)
        {
            m00 = column0.x; m10 = column0.y; m20 = column0.z; m30 = column0.w;
            m01 = column1.x; m11 = column1.y; m21 = column1.z; m31 = column1.w;
            m02 = column2.x; m12 = column2.y; m22 = column2.z; m32 = column2.w;
            m03 = column3.x; m13 = column3.y; m23 = column3.z; m33 = column3.w;
        }

        public float this[int row, int column]
        {
            get => this[row + column * 4];
            set => this[row + column * 4] = value;
        }

        public float this[int index]
        {
            get => index switch
            {
                0 => m00, 1 => m10, 2 => m20, 3 => m30,
                4 => m01, 5 => m11, 6 => m21, 7 => m31,
                8 => m02, 9 => m12, 10 => m22, 11 => m32,
                12 => m03, 13 => m13, 14 => m23, 15 => m33,
                _ => throw new IndexOutOfRangeException("Invalid matrix index!"),
            };
            set
            {
                switch (index)
                {
                    case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
                    case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
                    case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
                    case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        /// <summary>
        /// Unlike Unity, this stub has no identity property. Both zero and default are the all-zero
        /// matrix, and Inverse also returns it when the determinant is exactly 0.
        /// </summary>
        public static Matrix4x4 zero => default;

        public Vector4 GetColumn(int index) => new Vector4(this[0, index], this[1, index], this[2, index], this[3, index]);

        public Vector3 MultiplyPoint(Vector3 p)
        {
            float x = m00 * p.x + m01 * p.y + m02 * p.z + m03;
            float y = m10 * p.x + m11 * p.y + m12 * p.z + m13;
            float z = m20 * p.x + m21 * p.y + m22 * p.z + m23;
            float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
            w = 1f / w;
            return new Vector3(x * w, y * w, z * w);
        }
        public Vector3 MultiplyVector(Vector3 v) => new Vector3(
            m00 * v.x + m01 * v.y + m02 * v.z,
            m10 * v.x + m11 * v.y + m12 * v.z,
            m20 * v.x + m21 * v.y + m22 * v.z);

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            Matrix4x4 r = default;
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
            return r;
        }

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 r = q * new Vector3(s.x, 0f, 0f), u = q * new Vector3(0f, s.y, 0f), f = q * new Vector3(0f, 0f, s.z);
            return new Matrix4x4(new Vector4(r.x, r.y, r.z, 0f), new Vector4(u.x, u.y, u.z, 0f), new Vector4(f.x, f.y, f.z, 0f), new Vector4(pos.x, pos.y, pos.z, 1f));
        }

        // OpenGL-style projection (view space looks down -Z), clip z in [-1, 1].

        public Matrix4x4 inverse => Inverse(this);
        public static Matrix4x4 Inverse(Matrix4x4 m)
        {
            // Rows as a 0..3, columns 0..3, via 2x2 sub-determinants (Laplace expansion).
            float a00 = m.m00, a01 = m.m01, a02 = m.m02, a03 = m.m03;
            float a10 = m.m10, a11 = m.m11, a12 = m.m12, a13 = m.m13;
            float a20 = m.m20, a21 = m.m21, a22 = m.m22, a23 = m.m23;
            float a30 = m.m30, a31 = m.m31, a32 = m.m32, a33 = m.m33;
            float s0 = a00 * a11 - a10 * a01, s1 = a00 * a12 - a10 * a02, s2 = a00 * a13 - a10 * a03;
            float s3 = a01 * a12 - a11 * a02, s4 = a01 * a13 - a11 * a03, s5 = a02 * a13 - a12 * a03;
            float c5 = a22 * a33 - a32 * a23, c4 = a21 * a33 - a31 * a23, c3 = a21 * a32 - a31 * a22;
            float c2 = a20 * a33 - a30 * a23, c1 = a20 * a32 - a30 * a22, c0 = a20 * a31 - a30 * a21;
            float det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
            if (det == 0f) return zero;
            float id = 1f / det;
            Matrix4x4 r = default;
            r.m00 = (a11 * c5 - a12 * c4 + a13 * c3) * id;
            r.m01 = (-a01 * c5 + a02 * c4 - a03 * c3) * id;
            r.m02 = (a31 * s5 - a32 * s4 + a33 * s3) * id;
            r.m03 = (-a21 * s5 + a22 * s4 - a23 * s3) * id;
            r.m10 = (-a10 * c5 + a12 * c2 - a13 * c1) * id;
            r.m11 = (a00 * c5 - a02 * c2 + a03 * c1) * id;
            r.m12 = (-a30 * s5 + a32 * s2 - a33 * s1) * id;
            r.m13 = (a20 * s5 - a22 * s2 + a23 * s1) * id;
            r.m20 = (a10 * c4 - a11 * c2 + a13 * c0) * id;
            r.m21 = (-a00 * c4 + a01 * c2 - a03 * c0) * id;
            r.m22 = (a30 * s4 - a31 * s2 + a33 * s0) * id;
            r.m23 = (-a20 * s4 + a21 * s2 - a23 * s0) * id;
            r.m30 = (-a10 * c3 + a11 * c1 - a12 * c0) * id;
            r.m31 = (a00 * c3 - a01 * c1 + a02 * c0) * id;
            r.m32 = (-a30 * s3 + a31 * s1 - a32 * s0) * id;
            r.m33 = (a20 * s3 - a21 * s1 + a22 * s0) * id;
            return r;
        }

        public bool Equals(Matrix4x4 o) => GetColumn(0).Equals(o.GetColumn(0)) && GetColumn(1).Equals(o.GetColumn(1)) && GetColumn(2).Equals(o.GetColumn(2)) && GetColumn(3).Equals(o.GetColumn(3));
        public override bool Equals(object other) => other is Matrix4x4 m && Equals(m);
        public override int GetHashCode() => GetColumn(0).GetHashCode() ^ (GetColumn(1).GetHashCode() << 2) ^ (GetColumn(2).GetHashCode() >> 2) ^ (GetColumn(3).GetHashCode() >> 1);
        public override string ToString() => ToString(null, null);
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format)) format = "F5";
            formatProvider ??= CultureInfo.InvariantCulture.NumberFormat;
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < 4; i++)
                sb.Append(this[i, 0].ToString(format, formatProvider)).Append('\t').Append(this[i, 1].ToString(format, formatProvider)).Append('\t')
                  .Append(this[i, 2].ToString(format, formatProvider)).Append('\t').Append(this[i, 3].ToString(format, formatProvider)).Append('\n');
            return sb.ToString();
        }
    }
}
