// Stands in for the outside CAD component MiviTro: lists of points, vertices, vectors, ints and strings.
using MiviTro.Generics;

namespace MiviTro.Geometry
{
    public class gPoints : vdArray<gPoint>
    {
        public gPoints() { }
        public gPoints(int capacity) : base(capacity) { }
        public gPoints(IEnumerable<gPoint> pts) { foreach (var p in pts) Add(p); }

        /// <summary>Deep copy.</summary>
        public gPoints Clone()
        {
            gPoints r = new gPoints(Count);
            foreach (gPoint p in this) r.Add(new gPoint(p));
            return r;
        }

        public double Length()
        {
            double l = 0;
            for (int i = 1; i < Count; i++) l += this[i - 1].Distance3D(this[i]);
            return l;
        }

        public Box GetBox()
        {
            Box b = new Box();
            foreach (gPoint p in this) b.AddPoint(p);
            return b;
        }
    }

    public class Vertexes : vdArray<Vertex>
    {
        public Vertexes() { }
        public Vertexes(int capacity) : base(capacity) { }
        /// <summary>Deep copy of <paramref name="src"/>.</summary>
        public Vertexes(Vertexes src) : base(src?.Count ?? 0)
        {
            if (src != null) foreach (Vertex v in src) Add(new Vertex(v));
        }
        public Vertexes(gPoints pts) : base(pts?.Count ?? 0) { AddRange(pts); }

        /// <summary>Adds a vertex; a plain point becomes a vertex without bulge.</summary>
        public void Add(gPoint p) => base.Add(p as Vertex ?? new Vertex(p));
        public void Add(double x, double y, double z, double bulge) => base.Add(new Vertex(x, y, z, bulge));
        public void AddRange(gPoints pts)
        {
            if (pts == null) return;
            EnsureCapacity(Count + pts.Count);
            foreach (gPoint p in pts) Add(new Vertex(p));
        }
        public void AddRange(Vertexes pts)
        {
            if (pts == null) return;
            foreach (Vertex v in pts.ToArray()) Add(v);
        }

        public bool HasBulges()
        {
            for (int i = 0; i < Count; i++) if (this[i].Bulge != 0) return true;
            return false;
        }

        /// <summary>Area of the closed outline with its bulge segments; signed (counter-clockwise positive) unless <paramref name="absolute"/>.</summary>
        public double Area(bool absolute = true)
        {
            double a = CurveMath.SignedArea(this, true);
            return absolute ? Math.Abs(a) : a;
        }

        public Vertexes Clone() => new Vertexes(this);

        public gPoints ToGPoints()
        {
            gPoints r = new gPoints(Count);
            foreach (Vertex v in this) r.Add(v.AsgPoint());
            return r;
        }
    }

    public class Vectors : vdArray<Vector>
    {
        public Vectors() { }
        public Vectors(int capacity) : base(capacity) { }
    }

    public class Int32Array : vdArray<int>
    {
        public Int32Array() { }
        public Int32Array(int capacity) : base(capacity) { }
    }

    public class StringArray : vdArray<string>
    {
        public StringArray() { }
        public StringArray(int capacity) : base(capacity) { }
        public StringArray(string[] items) : base(items?.Length ?? 0) { if (items != null) foreach (var s in items) Add(s); }

        public void AddRange(StringArray other) { if (other != null) foreach (var s in other.ToArray()) Add(s); }

        /// <summary>Index of <paramref name="s"/> (case-insensitive), -1 if missing.</summary>
        public int FindName(string s)
        {
            for (int i = 0; i < Count; i++) if (string.Equals(this[i], s, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }
    }
}
