// Stands in for the outside CAD component MiviTro: the polyline with bulge (arc) segments.
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Serialize;

namespace MiviTro.Professional.vdFigures
{
    public class vdPolyline : vdCurve
    {
        Vertexes mVertexes = new Vertexes();

        public vdPolyline() { }
        public vdPolyline(vdDocument doc) { SetUnRegisterDocument(doc); setDocumentDefaults(); }
        public vdPolyline(vdDocument doc, Vertexes vertexes) : this(doc) { VertexList = vertexes; }
        public vdPolyline(vdDocument doc, gPoints points) : this(doc) { mVertexes = new Vertexes(points); }

        public Vertexes VertexList { get => mVertexes; set => mVertexes = value ?? new Vertexes(); }
        public VdConstPlineFlag Flag { get; set; } = VdConstPlineFlag.PlFlagOPEN;
        public int HandleId => (int)(Handle?.Value ?? 0);

        public bool IsClosed => Flag == VdConstPlineFlag.PlFlagCLOSE;
        internal override bool IsClosedOutline => IsClosed;

        public override List<CurveSegment> GetSegments() => CurveMath.Segments(mVertexes, IsClosed);

        public override gPoint getStartPoint() => mVertexes.Count > 0 ? mVertexes[0].AsgPoint() : null;
        public override gPoint getEndPoint() => mVertexes.Count == 0 ? null : IsClosed ? mVertexes[0].AsgPoint() : mVertexes[mVertexes.Count - 1].AsgPoint();

        /// <summary>Enclosed area (arcs included), as if closed.</summary>
        public double Area() => Math.Abs(CurveMath.SignedArea(mVertexes, true));
        /// <summary>Enclosed area; signed (counter-clockwise positive) when <paramref name="absolute"/> is false.</summary>
        public double Area(bool absolute)
        {
            double a = CurveMath.SignedArea(mVertexes, true);
            return absolute ? Math.Abs(a) : a;
        }

        public bool IsClockwise() => CurveMath.SignedArea(mVertexes, true) < 0;
        public bool HasBulges() => mVertexes.HasBulges();

        public void AppendVertex(Vertex v) => mVertexes.Add(v);

        /// <summary>Turns the direction round; bulges follow their segments.</summary>
        public void Reverse()
        {
            int n = mVertexes.Count;
            if (n < 2) return;
            var old = mVertexes.ToArray();
            var nv = new Vertexes(n);
            for (int k = 0; k < n; k++)
            {
                Vertex src = old[n - 1 - k];
                double b = k < n - 1 ? -old[n - 2 - k].Bulge : IsClosed ? -old[n - 1].Bulge : 0;
                nv.Add(new Vertex(src, b));
            }
            mVertexes = nv;
            Update();
        }

        /// <summary>Parameter = segment index + fraction inside the segment.</summary>
        public double getEndParam() => GetSegments().Count;

        public gPoint getPointAtParam(double param)
        {
            var s = GetSegments();
            if (s.Count == 0) return mVertexes.Count > 0 ? mVertexes[0].AsgPoint() : null;
            if (param < -1e-12 || param > s.Count + 1e-12) return null;
            int i = Math.Min((int)Math.Floor(param), s.Count - 1);
            return s[Math.Max(i, 0)].PointAt(param - Math.Max(i, 0));
        }

        public double getParamAtPoint(gPoint p)
        {
            var s = GetSegments();
            var (i, t, _) = CurveMath.Nearest(s, p);
            return i < 0 ? 0 : i + t;
        }

        public double getDistAtPoint(gPoint p) => CurveMath.DistAtPoint(GetSegments(), p);
        public gPoint getPointAtDist(double d) => CurveMath.PointAtDist(GetSegments(), d);

        /// <summary>Points along the polyline; arcs are split into steps (about 32 per full circle by default).</summary>
        public gPoints GetSamplePoints(int curveResolution, int start)
        {
            var pts = CurveMath.Sample(GetSegments(), curveResolution > 0 ? curveResolution : 32);
            var r = new gPoints(pts.Count);
            foreach (var p in pts) r.Add(p);
            if (r.Count == 0 && mVertexes.Count == 1) r.Add(mVertexes[0].AsgPoint());
            return r;
        }

        /// <summary>The segment <paramref name="index"/> as a line or arc with the polyline's settings.</summary>
        public vdFigure GetFigureAtSegmentIndex(int index)
        {
            var s = GetSegments();
            if (index < 0 || index >= s.Count) return null;
            return SegmentFigure(s[index]);
        }

        /// <summary>The segment nearest to <paramref name="p"/> as a line or arc.</summary>
        public vdCurve GetSegmentAtPoint(gPoint p)
        {
            var s = GetSegments();
            var (i, _, _) = CurveMath.Nearest(s, p);
            return i < 0 ? null : SegmentFigure(s[i]);
        }

        internal vdCurve SegmentFigure(CurveSegment s)
        {
            if (!s.IsArc) return Derived(new vdLine(s.P1, s.P2));
            double sa = s.Sweep > 0 ? s.StartAngle : s.StartAngle + s.Sweep;
            double ea = s.Sweep > 0 ? s.StartAngle + s.Sweep : s.StartAngle;
            var a = Derived(new vdArc());
            a.Center = s.Center; a.Radius = s.Radius; a.StartAngle = Globals.FixAngle(sa); a.EndAngle = Globals.FixAngle(ea);
            return a;
        }

        public override vdEntities Explode()
        {
            var r = new vdEntities();
            r.SetUnRegisterDocument(Document);
            foreach (var s in GetSegments()) r.AddItem(SegmentFigure(s));
            return r;
        }

        public override void Transformby(Matrix mat)
        {
            mat.Transform(mVertexes);
            base.Transformby(mat);
        }

        /// <summary>The polyline moved by <paramref name="dist"/> to the right of its direction (outwards for a counter-clockwise outline).</summary>
        public vdCurves getOffsetCurve(double dist)
        {
            var r = new vdCurves();
            var segs = CurveMath.Offset(GetSegments(), dist, IsClosed);
            if (segs.Count == 0) return r;
            var p = Derived(new vdPolyline());
            p.VertexList = CurveMath.ToVertexes(segs, IsClosed);
            p.Flag = Flag;
            r.AddItem(p);
            return r;
        }

        /// <summary>
        /// Appends the curves of <paramref name="sel"/> that meet an end of this polyline within <paramref name="tolerance"/>,
        /// as long as any fits; an empty polyline starts with the first curve. A chain that comes back to its start is closed.
        /// Returns the curves taken.
        /// </summary>
        public vdEntities JoinEntities(vdSelection sel, double tolerance)
        {
            var taken = new vdEntities();
            taken.SetUnRegisterDocument(Document);
            var rest = new List<(vdFigure f, List<CurveSegment> s)>();
            foreach (vdFigure f in sel)
            {
                if (f == null || f == this || f.Deleted || f is not vdCurve) continue;
                if (f is vdPolyline pl && pl.IsClosed) continue;
                if (f is vdCircle) continue;
                var s = f.GetSegments();
                if (s.Count > 0) rest.Add((f, s));
            }
            var chain = GetSegments();
            if (IsClosed) return taken;
            if (chain.Count == 0 && mVertexes.Count == 0 && rest.Count > 0)
            {
                chain.AddRange(rest[0].s);
                taken.AddItem(rest[0].f);
                if (Document == null && rest[0].f.Document != null) SetUnRegisterDocument(rest[0].f.Document);
                if (Layer == null) MatchProperties(rest[0].f, Document);
                rest.RemoveAt(0);
            }
            if (chain.Count == 0) return taken;
            bool found = true;
            while (found && rest.Count > 0)
            {
                found = false;
                gPoint start = chain[0].P1, end = chain[^1].P2;
                if (start.Distance2D(end) <= tolerance && chain.Count > 1) break;
                for (int i = 0; i < rest.Count; i++)
                {
                    var s = rest[i].s;
                    gPoint a = s[0].P1, b = s[^1].P2;
                    List<CurveSegment> add = null; bool atEnd = true;
                    if (end.Distance2D(a) <= tolerance) add = s;
                    else if (end.Distance2D(b) <= tolerance) add = Reverse(s);
                    else if (start.Distance2D(b) <= tolerance) { add = s; atEnd = false; }
                    else if (start.Distance2D(a) <= tolerance) { add = Reverse(s); atEnd = false; }
                    if (add == null) continue;
                    if (atEnd) { add[0] = Snap(add[0], end, true); chain.AddRange(add); }
                    else { add[^1] = Snap(add[^1], start, false); chain.InsertRange(0, add); }
                    taken.AddItem(rest[i].f);
                    rest.RemoveAt(i);
                    found = true;
                    break;
                }
            }
            bool closed = chain.Count > 1 && chain[0].P1.Distance2D(chain[^1].P2) <= tolerance;
            mVertexes = CurveMath.ToVertexes(chain, closed);
            if (closed) Flag = VdConstPlineFlag.PlFlagCLOSE;
            Update();
            return taken;
        }

        static List<CurveSegment> Reverse(List<CurveSegment> s)
        {
            var r = new List<CurveSegment>(s.Count);
            for (int i = s.Count - 1; i >= 0; i--) r.Add(s[i].Reversed());
            return r;
        }

        static CurveSegment Snap(CurveSegment s, gPoint p, bool atStart)
            => atStart ? CurveSegment.FromBulge(p, s.P2, s.IsArc ? Math.Tan(s.Sweep / 4) : 0) : CurveSegment.FromBulge(s.P1, p, s.IsArc ? Math.Tan(s.Sweep / 4) : 0);

        /// <summary>Replaces this closed polyline by the outline of its union with the closed figure <paramref name="other"/>; false when they neither overlap nor touch.</summary>
        public bool Union(vdFigure other)
        {
            if (other == null || !IsClosed || !other.IsClosedOutline) return false;
            var a = GetSegments();
            var b = other.GetSegments();
            var res = PolygonUnion.Union(a, b);
            if (res == null) return false;
            mVertexes = CurveMath.ToVertexes(res, true);
            Flag = VdConstPlineFlag.PlFlagCLOSE;
            Update();
            return true;
        }

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(mVertexes, "VertexList");
            serializer.Serialize(Flag, "Flag");
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "VertexList": mVertexes = (Vertexes)value; return true;
                case "Flag": Flag = (VdConstPlineFlag)value; return true;
            }
            return false;
        }
    }

    /// <summary>Union of two closed outlines made of pieces.</summary>
    internal static class PolygonUnion
    {
        public static List<CurveSegment> Union(List<CurveSegment> a, List<CurveSegment> b)
        {
            var pa = Split(a, b);
            var pb = Split(b, a);
            bool crossing = pa.Count > a.Count || pb.Count > b.Count;
            if (!crossing)
            {
                // no crossing: one inside the other, or apart
                if (CurveMath.PointInside(a, b[0].PointAt(0.5))) return a;
                if (CurveMath.PointInside(b, a[0].PointAt(0.5))) return b;
                return null;
            }
            var keep = new List<CurveSegment>();
            keep.AddRange(pa.Where(s => !CurveMath.PointInside(b, s.PointAt(0.5)) || OnOutline(b, s.PointAt(0.5))));
            keep.AddRange(pb.Where(s => !CurveMath.PointInside(a, s.PointAt(0.5)) && !OnOutline(a, s.PointAt(0.5))));
            // chain the kept pieces, starting with the one farthest left
            var start = keep.OrderBy(s => Math.Min(s.P1.x, s.P2.x)).First();
            var chain = new List<CurveSegment> { start };
            keep.Remove(start);
            const double tol = 1e-6;
            while (keep.Count > 0)
            {
                gPoint end = chain[^1].P2;
                if (end.Distance2D(chain[0].P1) <= tol) break;
                var next = keep.OrderBy(s => s.P1.Distance2D(end)).First();
                if (next.P1.Distance2D(end) > tol) break;
                chain.Add(next);
                keep.Remove(next);
            }
            return chain;
        }

        static bool OnOutline(List<CurveSegment> o, gPoint p) => o.Any(s => s.DistanceTo(p) < 1e-7);

        /// <summary>The pieces of <paramref name="a"/> cut at every crossing with <paramref name="b"/>.</summary>
        static List<CurveSegment> Split(List<CurveSegment> a, List<CurveSegment> b)
        {
            var r = new List<CurveSegment>();
            foreach (var s in a)
            {
                var ts = new List<double>();
                foreach (var sb in b)
                    foreach (var p in CurveMath.Intersect(s, sb))
                    {
                        double t = s.ParamOf(p);
                        if (t > 1e-9 && t < 1 - 1e-9) ts.Add(t);
                    }
                ts.Sort();
                double t0 = 0;
                foreach (double t in ts.Distinct())
                {
                    if (t - t0 < 1e-9) continue;
                    r.Add(s.Part(t0, t));
                    t0 = t;
                }
                r.Add(t0 == 0 ? s : s.Part(t0, 1));
            }
            return r;
        }
    }
}
