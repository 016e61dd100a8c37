// Stands in for the outside CAD component MiviTro: points, vectors and polyline vertices.
namespace MiviTro.Geometry
{
    /// <summary>A 3D point with writable coordinates.</summary>
    public class gPoint : IDisposable
    {
        public double x;
        public double y;
        public double z;

        public gPoint() { }
        public gPoint(double x, double y) { this.x = x; this.y = y; }
        public gPoint(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
        public gPoint(gPoint p) { if (p != null) { x = p.x; y = p.y; z = p.z; } }

        public void Dispose() { }

        public void CopyFrom(gPoint p) { x = p.x; y = p.y; z = p.z; }
        public void SetValue(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }

        public double Distance2D(gPoint p) => Math.Sqrt((p.x - x) * (p.x - x) + (p.y - y) * (p.y - y));
        public double Distance3D(gPoint p) => Math.Sqrt(DistanceSquared(p));
        public double DistanceSquared(gPoint p) => (p.x - x) * (p.x - x) + (p.y - y) * (p.y - y) + (p.z - z) * (p.z - z);

        /// <summary>Angle in the XY plane of the direction from this point to <paramref name="p"/>, 0 to 2π.</summary>
        public double GetAngle(gPoint p) => Globals.GetAngle(this, p);

        /// <summary>The point at <paramref name="dist"/> from this one in direction <paramref name="angle"/> (XY plane).</summary>
        public gPoint Polar(double angle, double dist) => new gPoint(x + dist * Math.Cos(angle), y + dist * Math.Sin(angle), z);

        public gPoint TOgPoint() => new gPoint(x, y, z);

        public bool AreEqual(gPoint p, double equality) => p != null && Math.Abs(p.x - x) <= equality && Math.Abs(p.y - y) <= equality && Math.Abs(p.z - z) <= equality;
        public bool AreEqual(gPoint p) => AreEqual(p, Globals.DefaultLinearEquality);

        public gPoint MidPoint(gPoint p) => new gPoint((x + p.x) / 2, (y + p.y) / 2, (z + p.z) / 2);

        public static gPoint operator +(gPoint a, gPoint b) => new gPoint(a.x + b.x, a.y + b.y, a.z + b.z);
        public static gPoint operator -(gPoint a, gPoint b) => new gPoint(a.x - b.x, a.y - b.y, a.z - b.z);
        public static gPoint operator -(gPoint a) => new gPoint(-a.x, -a.y, -a.z);
        public static gPoint operator *(gPoint a, double f) => new gPoint(a.x * f, a.y * f, a.z * f);
        public static gPoint operator *(double f, gPoint a) => new gPoint(a.x * f, a.y * f, a.z * f);
        public static gPoint operator /(gPoint a, double f) => new gPoint(a.x / f, a.y / f, a.z / f);

        public override string ToString() => FormattableString.Invariant($"{x},{y},{z}");
    }

    /// <summary>A 3D direction vector.</summary>
    public class Vector : gPoint
    {
        public Vector() { }
        public Vector(double x, double y, double z) : base(x, y, z) { }
        /// <summary>Unit vector in the XY plane at <paramref name="angle"/>.</summary>
        public Vector(double angle) : base(Math.Cos(angle), Math.Sin(angle), 0) { }
        public Vector(gPoint from, gPoint to) : base(to.x - from.x, to.y - from.y, to.z - from.z) { }
        public Vector(Vector v) : base(v) { }
        public Vector(gPoint p) : base(p) { }

        public double Length => Math.Sqrt(x * x + y * y + z * z);
        public double SquaredLenght() => x * x + y * y + z * z;

        public void CalculateFrom2Points(gPoint from, gPoint to) { x = to.x - from.x; y = to.y - from.y; z = to.z - from.z; }

        public void Normalize()
        {
            double l = Length;
            if (l == 0) return;
            x /= l; y /= l; z /= l;
        }

        public double Dot(Vector v) => x * v.x + y * v.y + z * v.z;
        public Vector Cross(Vector v) => new Vector(y * v.z - z * v.y, z * v.x - x * v.z, x * v.y - y * v.x);

        /// <summary>Direction angle in the XY plane, 0 to 2π.</summary>
        public double Angle2DDirection() => Globals.FixAngle(Math.Atan2(y, x));

        public static Vector operator *(Vector a, double f) => new Vector(a.x * f, a.y * f, a.z * f);
        public static Vector operator *(double f, Vector a) => new Vector(a.x * f, a.y * f, a.z * f);
        public static Vector operator +(Vector a, Vector b) => new Vector(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector operator -(Vector a, Vector b) => new Vector(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector operator -(Vector a) => new Vector(-a.x, -a.y, -a.z);
    }

    /// <summary>A polyline vertex: a point and the bulge (tan of a quarter of the arc angle) of the segment that starts here.</summary>
    public class Vertex : gPoint
    {
        public double Bulge { get; set; }

        public Vertex() { }
        public Vertex(gPoint p) : base(p) { if (p is Vertex v) Bulge = v.Bulge; }
        public Vertex(gPoint p, double bulge) : base(p) { Bulge = bulge; }
        public Vertex(Vertex v) : base(v) { Bulge = v.Bulge; }
        public Vertex(double x, double y, double z) : base(x, y, z) { }
        public Vertex(double x, double y, double z, double bulge) : base(x, y, z) { Bulge = bulge; }

        public gPoint Point2d => new gPoint(x, y, 0);
        public gPoint VertexPoint => new gPoint(x, y, z);
        public gPoint AsgPoint() => new gPoint(x, y, z);

    }
}
