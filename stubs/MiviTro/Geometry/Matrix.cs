// Stands in for the outside CAD component MiviTro: the 4x4 transformation matrix.
namespace MiviTro.Geometry
{
    /// <summary>
    /// 4x4 matrix acting on column vectors (translation in A03, A13, A23). The builder methods
    /// (TranslateMatrix, RotateZMatrix, ScaleMatrix) append a step that is applied after the
    /// existing ones; <c>a * b</c> is the transform "first a, then b".
    /// </summary>
    public class Matrix : IDisposable
    {
        internal readonly double[] m = new double[16];

        public Matrix() { m[0] = m[5] = m[10] = m[15] = 1; }
        public Matrix(Matrix src) { if (src != null) Array.Copy(src.m, m, 16); else m[0] = m[5] = m[10] = m[15] = 1; }

        public static Matrix Identity => new Matrix();

        public double A00 { get => m[0]; set => m[0] = value; }
        public double A01 { get => m[1]; set => m[1] = value; }
        public double A02 { get => m[2]; set => m[2] = value; }
        public double A03 { get => m[3]; set => m[3] = value; }
        public double A10 { get => m[4]; set => m[4] = value; }
        public double A11 { get => m[5]; set => m[5] = value; }
        public double A12 { get => m[6]; set => m[6] = value; }
        public double A13 { get => m[7]; set => m[7] = value; }
        public double A20 { get => m[8]; set => m[8] = value; }
        public double A21 { get => m[9]; set => m[9] = value; }
        public double A22 { get => m[10]; set => m[10] = value; }
        public double A23 { get => m[11]; set => m[11] = value; }
        public double A30 { get => m[12]; set => m[12] = value; }
        public double A31 { get => m[13]; set => m[13] = value; }
        public double A32 { get => m[14]; set => m[14] = value; }
        public double A33 { get => m[15]; set => m[15] = value; }

        public void Dispose() { }
        public object Clone() => new Matrix(this);

        public void CopyFrom(Matrix src) => Array.Copy(src.m, m, 16);
        public void IdentityMatrix() { Array.Clear(m); m[0] = m[5] = m[10] = m[15] = 1; }

        /// <summary>The translation part.</summary>
        public gPoint Offset => new gPoint(m[3], m[7], m[11]);
        public Vector Xdir => new Vector(m[0], m[4], m[8]);
        public Vector Ydir => new Vector(m[1], m[5], m[9]);
        public Vector Zdir => new Vector(m[2], m[6], m[10]);

        public bool IsUnitMatrix()
        {
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    if (Math.Abs(m[r * 4 + c] - (r == c ? 1 : 0)) > Globals.Default3DMatrixEquality) return false;
            return true;
        }

        static double[] Mul(double[] a, double[] b)
        {
            // a·b in ordinary matrix algebra
            double[] r = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    double s = 0;
                    for (int k = 0; k < 4; k++) s += a[i * 4 + k] * b[k * 4 + j];
                    r[i * 4 + j] = s;
                }
            return r;
        }

        /// <summary>Appends a step: this = step · this.</summary>
        void Append(double[] step) => Array.Copy(Mul(step, m), m, 16);

        /// <summary>The transform "first a, then b".</summary>
        public static Matrix operator *(Matrix a, Matrix b)
        {
            Matrix r = new Matrix();
            Array.Copy(Mul(b.m, a.m), r.m, 16);
            return r;
        }

        public void Multiply(Matrix after) => Append(after.m);

        public void TranslateMatrix(double dx, double dy, double dz)
        {
            double[] t = { 1, 0, 0, dx, 0, 1, 0, dy, 0, 0, 1, dz, 0, 0, 0, 1 };
            Append(t);
        }
        public void TranslateMatrix(gPoint d) => TranslateMatrix(d.x, d.y, d.z);

        public void RotateZMatrix(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            double[] t = { c, -s, 0, 0, s, c, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
            Append(t);
        }
        public void RotateXMatrix(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            double[] t = { 1, 0, 0, 0, 0, c, -s, 0, 0, s, c, 0, 0, 0, 0, 1 };
            Append(t);
        }
        public void RotateYMatrix(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            double[] t = { c, 0, s, 0, 0, 1, 0, 0, -s, 0, c, 0, 0, 0, 0, 1 };
            Append(t);
        }

        public void ScaleMatrix(double sx, double sy, double sz)
        {
            double[] t = { sx, 0, 0, 0, 0, sy, 0, 0, 0, 0, sz, 0, 0, 0, 0, 1 };
            Append(t);
        }

        public void Invert()
        {
            double[] inv = Inverse(m);
            if (inv != null) Array.Copy(inv, m, 16);
        }

        public Matrix GetInvertion()
        {
            Matrix r = new Matrix(this);
            r.Invert();
            return r;
        }

        static double[] Inverse(double[] a)
        {
            // Gauss-Jordan with partial pivoting
            double[] w = (double[])a.Clone();
            double[] r = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
            for (int c = 0; c < 4; c++)
            {
                int p = c;
                for (int i = c + 1; i < 4; i++) if (Math.Abs(w[i * 4 + c]) > Math.Abs(w[p * 4 + c])) p = i;
                if (Math.Abs(w[p * 4 + c]) < 1e-300) return null;
                if (p != c)
                    for (int j = 0; j < 4; j++)
                    {
                        (w[p * 4 + j], w[c * 4 + j]) = (w[c * 4 + j], w[p * 4 + j]);
                        (r[p * 4 + j], r[c * 4 + j]) = (r[c * 4 + j], r[p * 4 + j]);
                    }
                double d = w[c * 4 + c];
                for (int j = 0; j < 4; j++) { w[c * 4 + j] /= d; r[c * 4 + j] /= d; }
                for (int i = 0; i < 4; i++)
                {
                    if (i == c) continue;
                    double f = w[i * 4 + c];
                    if (f == 0) continue;
                    for (int j = 0; j < 4; j++) { w[i * 4 + j] -= f * w[c * 4 + j]; r[i * 4 + j] -= f * r[c * 4 + j]; }
                }
            }
            return r;
        }

        void Apply(gPoint p)
        {
            double x = p.x, y = p.y, z = p.z;
            double w = m[12] * x + m[13] * y + m[14] * z + m[15];
            if (w == 0) w = 1;
            p.x = (m[0] * x + m[1] * y + m[2] * z + m[3]) / w;
            p.y = (m[4] * x + m[5] * y + m[6] * z + m[7]) / w;
            p.z = (m[8] * x + m[9] * y + m[10] * z + m[11]) / w;
        }

        /// <summary>A new transformed point (a Vertex keeps its bulge, a Vector stays a Vector).</summary>
        public gPoint Transform(gPoint p)
        {
            gPoint r = p switch
            {
                Vertex v => new Vertex(v),
                Vector v => new Vector(v),
                _ => new gPoint(p),
            };
            Apply(r);
            return r;
        }

        /// <summary>Transforms the point in place.</summary>
        public void TransformRefPt(ref gPoint p) => Apply(p);

        public gPoint Transform(double x, double y, double z) => Transform(new gPoint(x, y, z));

        /// <summary>Transforms the points in place.</summary>
        public void Transform(gPoints pts)
        {
            if (pts == null) return;
            for (int i = 0; i < pts.Count; i++) Apply(pts[i]);
        }

        /// <summary>Transforms the vertices in place; a mirroring transform flips the bulges.</summary>
        public void Transform(Vertexes pts)
        {
            if (pts == null) return;
            bool mirror = Det2D() < 0;
            for (int i = 0; i < pts.Count; i++)
            {
                Apply(pts[i]);
                if (mirror) pts[i].Bulge = -pts[i].Bulge;
            }
        }

        internal double Det2D() => m[0] * m[5] - m[1] * m[4];

        /// <summary>Uniform scale factor of the XY part.</summary>
        internal double ScaleXY() => Math.Sqrt(Math.Abs(Det2D()));

        /// <summary>Applies the linear part only, in place.</summary>
        public void TransformVector(Vector v, bool normalize)
        {
            double x = v.x, y = v.y, z = v.z;
            v.x = m[0] * x + m[1] * y + m[2] * z;
            v.y = m[4] * x + m[5] * y + m[6] * z;
            v.z = m[8] * x + m[9] * y + m[10] * z;
            if (normalize) v.Normalize();
        }

        public System.Drawing.Point Transform2GDIPoint(gPoint p)
        {
            gPoint t = Transform(p);
            return new System.Drawing.Point((int)Math.Round(t.x), (int)Math.Round(t.y));
        }

        /// <summary>Matrix of a coordinate system with the given origin and X axis angle (XY plane).</summary>
        internal static Matrix FromOriginAngle(gPoint origin, double angle)
        {
            Matrix r = new Matrix();
            r.RotateZMatrix(angle);
            r.TranslateMatrix(origin);
            return r;
        }

        public override string ToString() => string.Join(" ", m.Select(d => d.ToString(System.Globalization.CultureInfo.InvariantCulture)));
    }
}
