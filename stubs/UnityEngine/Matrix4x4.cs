// Stand-in for UnityEngine.Matrix4x4: row-major 4x4 maths for transforms.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        private float[] m;

        private float[] M
        {
            get { return m ?? (m = new float[16]); }
        }

        public float this[int row, int column]
        {
            // The two indices are folded into one array index without a range check of each, so
            // this[0, 5] reads element [1, 1] here, where Unity throws for any row or column
            // outside 0 to 3.
            get { return M[row * 4 + column]; }
            set { M[row * 4 + column] = value; }
        }

        public static Matrix4x4 identity
        {
            get
            {
                Matrix4x4 r = new Matrix4x4();
                for (int i = 0; i < 4; i++)
                    r[i, i] = 1f;
                return r;
            }
        }

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Matrix4x4 r = identity;
            float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z;
            float xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
            float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
            if (xx + yy + zz + q.w * q.w == 0f)
                wx = wy = wz = 0f;
            r[0, 0] = (1f - 2f * (yy + zz)) * s.x; r[0, 1] = 2f * (xy - wz) * s.y; r[0, 2] = 2f * (xz + wy) * s.z;
            r[1, 0] = 2f * (xy + wz) * s.x; r[1, 1] = (1f - 2f * (xx + zz)) * s.y; r[1, 2] = 2f * (yz - wx) * s.z;
            r[2, 0] = 2f * (xz - wy) * s.x; r[2, 1] = 2f * (yz + wx) * s.y; r[2, 2] = (1f - 2f * (xx + yy)) * s.z;
            r[0, 3] = pos.x; r[1, 3] = pos.y; r[2, 3] = pos.z;
            return r;
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            Matrix4x4 r = new Matrix4x4();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    float sum = 0f;
                    for (int k = 0; k < 4; k++)
                        sum += a[i, k] * b[k, j];
                    r[i, j] = sum;
                }
            return r;
        }

        public Vector3 MultiplyPoint(Vector3 p)
        {
            float w = this[3, 0] * p.x + this[3, 1] * p.y + this[3, 2] * p.z + this[3, 3];
            Vector3 r = new Vector3(
                this[0, 0] * p.x + this[0, 1] * p.y + this[0, 2] * p.z + this[0, 3],
                this[1, 0] * p.x + this[1, 1] * p.y + this[1, 2] * p.z + this[1, 3],
                this[2, 0] * p.x + this[2, 1] * p.y + this[2, 2] * p.z + this[2, 3]);
            // A w of zero leaves the point undivided here, where Unity divides by it anyway and
            // gives infinite or NaN components.
            return w == 0f ? r : r / w;
        }

        /// <summary>Gauss-Jordan inverse; a singular matrix gives the zero matrix, as in Unity.</summary>
        public Matrix4x4 inverse
        {
            get
            {
                double[,] a = new double[4, 8];
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++)
                        a[i, j] = this[i, j];
                    a[i, 4 + i] = 1.0;
                }
                for (int col = 0; col < 4; col++)
                {
                    int pivot = col;
                    for (int row = col + 1; row < 4; row++)
                        if (System.Math.Abs(a[row, col]) > System.Math.Abs(a[pivot, col]))
                            pivot = row;
                    if (System.Math.Abs(a[pivot, col]) < 1e-12)
                        return new Matrix4x4();
                    for (int j = 0; j < 8; j++)
                    {
                        double t = a[col, j]; a[col, j] = a[pivot, j]; a[pivot, j] = t;
                    }
                    double d = a[col, col];
                    for (int j = 0; j < 8; j++)
                        a[col, j] /= d;
                    for (int row = 0; row < 4; row++)
                    {
                        if (row == col)
                            continue;
                        double f = a[row, col];
                        for (int j = 0; j < 8; j++)
                            a[row, j] -= f * a[col, j];
                    }
                }
                Matrix4x4 r = new Matrix4x4();
                for (int i = 0; i < 4; i++)
                    for (int j = 0; j < 4; j++)
                        r[i, j] = (float)a[i, 4 + j];
                return r;
            }
        }
    }
}
