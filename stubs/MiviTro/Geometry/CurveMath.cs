// Stands in for the outside CAD component MiviTro: the curve maths behind lines, arcs and bulged polylines
// (segments, lengths, areas, points along, offsets, intersections, joining).
namespace MiviTro.Geometry
{
    /// <summary>One straight or circular piece of a curve in the XY plane (z carried along linearly).</summary>
    public sealed class CurveSegment
    {
        public gPoint P1, P2;
        public double Bulge;
        /// <summary>Arc data when <see cref="Bulge"/> != 0 or for a full circle.</summary>
        public gPoint Center;
        public double Radius, StartAngle, Sweep;
        /// <summary>May be extended past its ends (first/last piece of an open figure under an extend mode).</summary>
        public bool ExtendStart, ExtendEnd;

        public bool IsArc => Radius > 0;

        public static CurveSegment Line(gPoint a, gPoint b) => new CurveSegment { P1 = new gPoint(a), P2 = new gPoint(b) };

        public static CurveSegment FromBulge(gPoint a, gPoint b, double bulge)
        {
            var s = new CurveSegment { P1 = new gPoint(a), P2 = new gPoint(b), Bulge = bulge };
            double c = a.Distance2D(b);
            if (bulge != 0 && c > 0)
            {
                double ux = (b.x - a.x) / c, uy = (b.y - a.y) / c;
                double h = c / 2 * (1 - bulge * bulge) / (2 * bulge);
                s.Center = new gPoint((a.x + b.x) / 2 - uy * h, (a.y + b.y) / 2 + ux * h, (a.z + b.z) / 2);
                s.Radius = c / 2 * (1 + bulge * bulge) / (2 * Math.Abs(bulge));
                s.StartAngle = Math.Atan2(a.y - s.Center.y, a.x - s.Center.x);
                s.Sweep = 4 * Math.Atan(bulge);
            }
            else s.Bulge = 0;
            return s;
        }

        /// <summary>Arc from start angle, counter-clockwise to end angle (a full circle when they coincide and <paramref name="full"/>).</summary>
        public static CurveSegment Arc(gPoint center, double r, double sa, double ea, bool full = false)
        {
            double sweep = full ? 2 * Math.PI : Globals.FixAngle(ea - sa);
            if (!full && sweep == 0) sweep = 2 * Math.PI;
            var s = new CurveSegment { Center = new gPoint(center), Radius = r, StartAngle = sa, Sweep = sweep };
            s.P1 = new gPoint(center.x + r * Math.Cos(sa), center.y + r * Math.Sin(sa), center.z);
            s.P2 = new gPoint(center.x + r * Math.Cos(sa + sweep), center.y + r * Math.Sin(sa + sweep), center.z);
            s.Bulge = Math.Tan(sweep / 4);
            return s;
        }

        public double Length => IsArc ? Radius * Math.Abs(Sweep) : P1.Distance3D(P2);

        /// <summary>Point at fraction <paramref name="t"/> (0..1) of the piece.</summary>
        public gPoint PointAt(double t)
        {
            double z = P1.z + (P2.z - P1.z) * t;
            if (!IsArc) return new gPoint(P1.x + (P2.x - P1.x) * t, P1.y + (P2.y - P1.y) * t, z);
            double a = StartAngle + Sweep * t;
            return new gPoint(Center.x + Radius * Math.Cos(a), Center.y + Radius * Math.Sin(a), z);
        }

        /// <summary>Unit tangent at fraction t, in the direction of travel.</summary>
        public Vector TangentAt(double t)
        {
            if (!IsArc) { var v = new Vector(P1, P2); v.z = 0; v.Normalize(); return v; }
            double a = StartAngle + Sweep * t;
            double sg = Math.Sign(Sweep);
            return new Vector(-Math.Sin(a) * sg, Math.Cos(a) * sg, 0);
        }

        /// <summary>Fraction of the point on the piece (or its extension) nearest to <paramref name="p"/>; not clamped.</summary>
        public double ParamOf(gPoint p)
        {
            if (!IsArc)
            {
                double dx = P2.x - P1.x, dy = P2.y - P1.y, l2 = dx * dx + dy * dy;
                if (l2 == 0) return 0;
                return ((p.x - P1.x) * dx + (p.y - P1.y) * dy) / l2;
            }
            double a = Math.Atan2(p.y - Center.y, p.x - Center.x);
            double d = Sweep > 0 ? Globals.FixAngle(a - StartAngle) : Globals.FixAngle(StartAngle - a);
            double sw = Math.Abs(Sweep);
            // past the end: choose the nearer end of the gap
            if (d > sw + 1e-12 && sw < 2 * Math.PI) { double over = d - sw, under = 2 * Math.PI - d; if (under < over) d = -under; }
            return d / sw;
        }

        public gPoint ClosestPoint(gPoint p)
        {
            double t = Math.Clamp(ParamOf(p), 0, 1);
            return PointAt(t);
        }

        public double DistanceTo(gPoint p) => ClosestPoint(p).Distance2D(p);

        public CurveSegment Reversed()
        {
            if (!IsArc) return Line(P2, P1);
            var s = FromBulge(P2, P1, -Bulge);
            if (!s.IsArc) { s.Center = new gPoint(Center); s.Radius = Radius; s.StartAngle = StartAngle + Sweep; s.Sweep = -Sweep; }
            return s;
        }

        /// <summary>The part between fractions t0 and t1.</summary>
        public CurveSegment Part(double t0, double t1)
        {
            gPoint a = PointAt(t0), b = PointAt(t1);
            if (!IsArc) return Line(a, b);
            return FromBulge(a, b, Math.Tan(Sweep * (t1 - t0) / 4));
        }

        public bool ContainsParam(double t, double tolT) => (t >= -tolT || ExtendStart) && (t <= 1 + tolT || ExtendEnd);

        public void AddToBox(Box b)
        {
            b.AddPoint(P1); b.AddPoint(P2);
            if (!IsArc) return;
            for (int k = 0; k < 4; k++)
            {
                double a = k * Math.PI / 2;
                double d = Sweep > 0 ? Globals.FixAngle(a - StartAngle) : Globals.FixAngle(StartAngle - a);
                if (d <= Math.Abs(Sweep)) b.AddPoint(new gPoint(Center.x + Radius * Math.Cos(a), Center.y + Radius * Math.Sin(a), Center.z));
            }
        }

        /// <summary>The piece moved by <paramref name="d"/> to the right of its direction (outwards for counter-clockwise arcs).</summary>
        public CurveSegment OffsetRight(double d)
        {
            if (!IsArc)
            {
                Vector t = TangentAt(0);
                var n = new gPoint(t.y * d, -t.x * d, 0);
                return Line(P1 + n, P2 + n);
            }
            double r = Radius + (Sweep > 0 ? d : -d);
            if (r <= 0) return null;
            var s = new CurveSegment { Center = new gPoint(Center), Radius = r, StartAngle = StartAngle, Sweep = Sweep, Bulge = Bulge, P1 = new gPoint(P1), P2 = new gPoint(P2) };
            s.P1 = s.PointAt(0); s.P2 = s.PointAt(1);
            return s;
        }
    }

    /// <summary>Curve algorithms on lists of <see cref="CurveSegment"/>.</summary>
    public static class CurveMath
    {
        public const double Tol = 1e-9;

        public static List<CurveSegment> Segments(Vertexes v, bool closed)
        {
            var r = new List<CurveSegment>();
            if (v == null) return r;
            int n = v.Count;
            int last = closed ? n : n - 1;
            for (int i = 0; i < last; i++)
            {
                Vertex a = v[i], b = v[(i + 1) % n];
                if (closed && i == n - 1 && a.Distance3D(b) == 0) continue;
                r.Add(CurveSegment.FromBulge(a, b, a.Bulge));
            }
            return r;
        }

        public static double Length(List<CurveSegment> segs) => segs.Sum(s => s.Length);

        /// <summary>Signed area (counter-clockwise positive) of the closed outline of the vertices, arcs included.</summary>
        public static double SignedArea(Vertexes v, bool closed)
        {
            if (v == null || v.Count < 2) return 0;
            double a = 0;
            int n = v.Count;
            for (int i = 0; i < n; i++)
            {
                Vertex p = v[i], q = v[(i + 1) % n];
                a += p.x * q.y - q.x * p.y;
            }
            a /= 2;
            for (int i = 0; i < n; i++)
            {
                double b = v[i].Bulge;
                if (b == 0 || (!closed && i == n - 1)) continue;
                var s = CurveSegment.FromBulge(v[i], v[(i + 1) % n], b);
                if (!s.IsArc) continue;
                double th = Math.Abs(s.Sweep);
                a += Math.Sign(b) * s.Radius * s.Radius / 2 * (th - Math.Sin(th));
            }
            return a;
        }

        public static Box BoundingBox(IEnumerable<CurveSegment> segs)
        {
            Box b = new Box();
            foreach (var s in segs) s.AddToBox(b);
            return b;
        }

        /// <summary>Point at distance <paramref name="dist"/> from the start along the pieces.</summary>
        public static gPoint PointAtDist(List<CurveSegment> segs, double dist)
        {
            if (segs.Count == 0) return null;
            foreach (var s in segs)
            {
                double l = s.Length;
                if (dist <= l + Tol) return s.PointAt(l == 0 ? 0 : Math.Clamp(dist / l, 0, 1));
                dist -= l;
            }
            return new gPoint(segs[^1].P2);
        }

        /// <summary>Index and fraction of the piece nearest to <paramref name="p"/>.</summary>
        public static (int index, double t, double dist) Nearest(List<CurveSegment> segs, gPoint p)
        {
            int bi = -1; double bt = 0, bd = double.MaxValue;
            for (int i = 0; i < segs.Count; i++)
            {
                double t = Math.Clamp(segs[i].ParamOf(p), 0, 1);
                double d = segs[i].PointAt(t).Distance2D(p);
                if (d < bd - 1e-12) { bd = d; bi = i; bt = t; }
            }
            return (bi, bt, bd);
        }

        public static double DistAtPoint(List<CurveSegment> segs, gPoint p)
        {
            var (i, t, _) = Nearest(segs, p);
            if (i < 0) return 0;
            double d = 0;
            for (int k = 0; k < i; k++) d += segs[k].Length;
            return d + segs[i].Length * t;
        }

        static int LineLine(CurveSegment a, CurveSegment b, List<(gPoint p, double ta, double tb)> r)
        {
            double d1x = a.P2.x - a.P1.x, d1y = a.P2.y - a.P1.y;
            double d2x = b.P2.x - b.P1.x, d2y = b.P2.y - b.P1.y;
            double den = d1x * d2y - d1y * d2x;
            double l = Math.Sqrt((d1x * d1x + d1y * d1y) * (d2x * d2x + d2y * d2y));
            if (l == 0 || Math.Abs(den) <= 1e-12 * l) return 0;
            double ta = ((b.P1.x - a.P1.x) * d2y - (b.P1.y - a.P1.y) * d2x) / den;
            double tb = ((b.P1.x - a.P1.x) * d1y - (b.P1.y - a.P1.y) * d1x) / den;
            r.Add((a.PointAt(ta), ta, tb));
            return 1;
        }

        /// <summary>Points where the infinite line through a1, a2 meets the circle.</summary>
        public static List<gPoint> LineCircle(gPoint a1, gPoint a2, gPoint c, double rad)
        {
            var res = new List<gPoint>();
            double dx = a2.x - a1.x, dy = a2.y - a1.y;
            double A = dx * dx + dy * dy;
            if (A == 0) return res;
            double fx = a1.x - c.x, fy = a1.y - c.y;
            double B = 2 * (fx * dx + fy * dy), C = fx * fx + fy * fy - rad * rad;
            double disc = B * B - 4 * A * C;
            double eps = 1e-12 * Math.Max(1, B * B);
            if (disc < -eps) return res;
            if (disc < eps) disc = 0;
            double sq = Math.Sqrt(disc);
            foreach (double t in disc == 0 ? new[] { -B / (2 * A) } : new[] { (-B - sq) / (2 * A), (-B + sq) / (2 * A) })
                res.Add(new gPoint(a1.x + dx * t, a1.y + dy * t, a1.z + (a2.z - a1.z) * t));
            return res;
        }

        public static List<gPoint> CircleCircle(gPoint c1, double r1, gPoint c2, double r2)
        {
            var res = new List<gPoint>();
            double d = c1.Distance2D(c2);
            if (d == 0 || d > r1 + r2 + 1e-12 || d < Math.Abs(r1 - r2) - 1e-12) return res;
            double a = (r1 * r1 - r2 * r2 + d * d) / (2 * d);
            double h2 = r1 * r1 - a * a;
            double h = h2 <= 0 ? 0 : Math.Sqrt(h2);
            double ux = (c2.x - c1.x) / d, uy = (c2.y - c1.y) / d;
            double mx = c1.x + ux * a, my = c1.y + uy * a;
            res.Add(new gPoint(mx - uy * h, my + ux * h, c1.z));
            if (h > 1e-12) res.Add(new gPoint(mx + uy * h, my - ux * h, c1.z));
            return res;
        }

        /// <summary>Intersections of two pieces; extension flags of the pieces let them run past their ends.</summary>
        public static List<gPoint> Intersect(CurveSegment a, CurveSegment b)
        {
            var res = new List<gPoint>();
            const double tt = 1e-9;
            if (!a.IsArc && !b.IsArc)
            {
                var r = new List<(gPoint p, double ta, double tb)>();
                if (LineLine(a, b, r) == 1 && a.ContainsParam(r[0].ta, tt) && b.ContainsParam(r[0].tb, tt)) res.Add(r[0].p);
                return res;
            }
            List<gPoint> cand;
            if (a.IsArc && b.IsArc) cand = CircleCircle(a.Center, a.Radius, b.Center, b.Radius);
            else if (a.IsArc) cand = LineCircle(b.P1, b.P2, a.Center, a.Radius);
            else cand = LineCircle(a.P1, a.P2, b.Center, b.Radius);
            foreach (var p in cand)
                if (OnPiece(a, p, tt) && OnPiece(b, p, tt)) res.Add(p);
            return res;
        }

        static bool OnPiece(CurveSegment s, gPoint p, double tt)
        {
            if (!s.IsArc) return s.ContainsParam(s.ParamOf(p), tt);
            if (s.ExtendStart || s.ExtendEnd || Math.Abs(s.Sweep) >= 2 * Math.PI - 1e-12) return true;
            double t = s.ParamOf(p);
            return t >= -tt && t <= 1 + tt;
        }

        /// <summary>All intersections of two piece lists, in order along the first, without repeats.</summary>
        public static void IntersectAll(List<CurveSegment> a, List<CurveSegment> b, gPoints result)
        {
            var found = new List<(double key, gPoint p)>();
            for (int i = 0; i < a.Count; i++)
                foreach (var sb in b)
                    foreach (var p in Intersect(a[i], sb))
                    {
                        double key = i + a[i].ParamOf(p);
                        if (found.Any(f => f.p.Distance2D(p) < 1e-8)) continue;
                        found.Add((key, p));
                    }
            foreach (var f in found.OrderBy(f => f.key)) result.Add(f.p);
        }

        /// <summary>Even-odd point in outline test; outline given by pieces of a closed curve.</summary>
        public static bool PointInside(List<CurveSegment> segs, gPoint p)
        {
            // sample arcs finely enough, then ray cast
            var poly = Sample(segs, 64);
            return PointInPolygon(poly, p);
        }

        public static bool PointInPolygon(IList<gPoint> poly, gPoint p)
        {
            bool inside = false;
            int n = poly.Count;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                gPoint a = poly[i], b = poly[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }

        /// <summary>Points along the pieces; each arc gets up to <paramref name="arcSteps"/> steps per full circle (at least one).</summary>
        public static List<gPoint> Sample(List<CurveSegment> segs, int arcSteps)
        {
            var r = new List<gPoint>();
            foreach (var s in segs)
            {
                if (r.Count == 0) r.Add(new gPoint(s.P1));
                if (!s.IsArc) { r.Add(new gPoint(s.P2)); continue; }
                int n = Math.Max(1, (int)Math.Ceiling(Math.Abs(s.Sweep) / (2 * Math.PI) * Math.Max(arcSteps, 1)));
                for (int k = 1; k <= n; k++) r.Add(s.PointAt((double)k / n));
            }
            return r;
        }

        /// <summary>Offset of a chain of pieces to the right by d; neighbouring offset pieces are trimmed or extended to meet.</summary>
        public static List<CurveSegment> Offset(List<CurveSegment> segs, double d, bool closed)
        {
            var off = new List<CurveSegment>();
            foreach (var s in segs)
            {
                var o = s.OffsetRight(d);
                if (o != null && o.Length > Tol) off.Add(o);
            }
            int n = off.Count;
            if (n < 2) return off;
            var starts = off.Select(o => new gPoint(o.P1)).ToArray();
            var ends = off.Select(o => new gPoint(o.P2)).ToArray();
            for (int i = 0; i < n; i++)
            {
                if (!closed && i == n - 1) break;
                int j = (i + 1) % n;
                CurveSegment a = off[i], b = off[j];
                gPoint corner = a.P2;
                // extended meeting point nearest to the old corner
                var ea = Clone(a); ea.ExtendStart = ea.ExtendEnd = true;
                var eb = Clone(b); eb.ExtendStart = eb.ExtendEnd = true;
                var cand = Intersect(ea, eb);
                gPoint best = null; double bd = double.MaxValue;
                foreach (var c in cand)
                {
                    double dd = c.Distance2D(corner) + c.Distance2D(b.P1);
                    if (dd < bd) { bd = dd; best = c; }
                }
                if (best == null) best = new gPoint((a.P2.x + b.P1.x) / 2, (a.P2.y + b.P1.y) / 2, a.P2.z);
                best.z = a.P2.z;
                ends[i] = best;
                starts[j] = new gPoint(best);
            }
            var res = new List<CurveSegment>();
            for (int i = 0; i < n; i++)
            {
                var o = off[i];
                if (!o.IsArc) res.Add(CurveSegment.Line(starts[i], ends[i]));
                else
                {
                    // keep the circle, new end angles
                    double sa = Math.Atan2(starts[i].y - o.Center.y, starts[i].x - o.Center.x);
                    double ea = Math.Atan2(ends[i].y - o.Center.y, ends[i].x - o.Center.x);
                    double sw = o.Sweep > 0 ? Globals.FixAngle(ea - sa) : -Globals.FixAngle(sa - ea);
                    if (Math.Abs(sw) < 1e-12 && Math.Abs(o.Sweep) > Math.PI) sw = o.Sweep > 0 ? 2 * Math.PI : -2 * Math.PI;
                    res.Add(CurveSegment.FromBulge(starts[i], ends[i], Math.Tan(sw / 4)));
                }
            }
            return res;
        }

        static CurveSegment Clone(CurveSegment s) => new CurveSegment
        {
            P1 = s.P1, P2 = s.P2, Bulge = s.Bulge, Center = s.Center, Radius = s.Radius, StartAngle = s.StartAngle, Sweep = s.Sweep,
        };

        /// <summary>Vertices of a chain of pieces (open: the last end point is added as a last vertex).</summary>
        public static Vertexes ToVertexes(List<CurveSegment> segs, bool closed)
        {
            var v = new Vertexes(segs.Count + 1);
            foreach (var s in segs) v.Add(new Vertex(s.P1, s.IsArc ? Math.Tan(s.Sweep / 4) : 0));
            if (!closed && segs.Count > 0) v.Add(new Vertex(segs[^1].P2, 0));
            return v;
        }
    }
}
