// Stands in for the outside CAD component MiviTro: line, arc, circle and rectangle figures.
using MiviTro.Geometry;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Serialize;

namespace MiviTro.Professional.vdFigures
{
    public interface IvdHatchFigure { }
    public interface IvdProxyFigure { }

    /// <summary>A figure with a length.</summary>
    public class vdCurve : vdFigure
    {
        public virtual double Length() => CurveMath.Length(GetSegments());
        public virtual gPoint getStartPoint() { var s = GetSegments(); return s.Count > 0 ? new gPoint(s[0].P1) : null; }
        public virtual gPoint getEndPoint() { var s = GetSegments(); return s.Count > 0 ? new gPoint(s[^1].P2) : null; }

        /// <summary>Copies layer, colour and the other figure settings to a figure made from this one.</summary>
        internal T Derived<T>(T f) where T : vdFigure
        {
            f.SetUnRegisterDocument(Document);
            f.MatchProperties(this, Document);
            return f;
        }
    }

    public class vdLine : vdCurve, ILineSegment
    {
        gPoint mStart = new gPoint(), mEnd = new gPoint();

        public vdLine() { }
        public vdLine(gPoint start, gPoint end) { StartPoint = start; EndPoint = end; }
        public vdLine(vdDocument doc) { SetUnRegisterDocument(doc); setDocumentDefaults(); }
        public vdLine(vdDocument doc, gPoint start, gPoint end) : this(doc) { StartPoint = start; EndPoint = end; }

        public gPoint StartPoint { get => mStart; set => mStart = value == null ? new gPoint() : new gPoint(value); }
        public gPoint EndPoint { get => mEnd; set => mEnd = value == null ? new gPoint() : new gPoint(value); }

        public override gPoint getStartPoint() => new gPoint(mStart);
        public override gPoint getEndPoint() => new gPoint(mEnd);
        public override double Length() => mStart.Distance3D(mEnd);

        /// <summary>The point of the line segment nearest to <paramref name="p"/>.</summary>
        public gPoint getClosestPointTo(gPoint p) => Globals.LineNearestTo(mStart, mEnd, p, true, true, false);

        public override List<CurveSegment> GetSegments() => new List<CurveSegment> { CurveSegment.Line(mStart, mEnd) };

        public override void Transformby(Matrix mat)
        {
            mStart = mat.Transform(mStart);
            mEnd = mat.Transform(mEnd);
            base.Transformby(mat);
        }

        public override vdEntities Explode() => null;

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(mStart, "StartPoint");
            serializer.Serialize(mEnd, "EndPoint");
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "StartPoint": mStart = (gPoint)value; return true;
                case "EndPoint": mEnd = (gPoint)value; return true;
            }
            return false;
        }
    }

    public class vdArc : vdCurve, IArcSegment
    {
        gPoint mCenter = new gPoint();

        public vdArc() { }
        public vdArc(vdDocument doc) { SetUnRegisterDocument(doc); setDocumentDefaults(); }
        public vdArc(vdDocument doc, gPoint center, double radius, double startAngle, double endAngle) : this(doc)
        {
            Center = center; Radius = radius; StartAngle = startAngle; EndAngle = endAngle;
        }

        public gPoint Center { get => mCenter; set => mCenter = value == null ? new gPoint() : new gPoint(value); }
        public double Radius { get; set; }
        /// <summary>Start angle (radians); the arc runs counter-clockwise to <see cref="EndAngle"/>.</summary>
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        public Vector ExtrusionVector { get; set; } = new Vector(0, 0, 1);

        CurveSegment Seg => CurveSegment.Arc(mCenter, Radius, StartAngle, EndAngle);
        public override List<CurveSegment> GetSegments() => Radius > 0 ? new List<CurveSegment> { Seg } : new List<CurveSegment>();
        public override gPoint getStartPoint() => Seg.PointAt(0);
        public override gPoint getEndPoint() => Seg.PointAt(1);

        /// <summary>n+1 points dividing the arc into n equal parts, from its start.</summary>
        public gPoints Divide(int n)
        {
            n = Math.Max(1, n);
            var s = Seg;
            var r = new gPoints(n + 1);
            for (int i = 0; i <= n; i++) r.Add(s.PointAt((double)i / n));
            return r;
        }

        public override void Transformby(Matrix mat)
        {
            var s = Seg;
            gPoint a = mat.Transform(s.P1), b = mat.Transform(s.P1.x == s.P2.x && s.P1.y == s.P2.y ? s.PointAt(0.5) : s.P2);
            bool mirror = mat.Det2D() < 0;
            mCenter = mat.Transform(mCenter);
            Radius *= mat.ScaleXY();
            double sa = Math.Atan2(a.y - mCenter.y, a.x - mCenter.x);
            double ea = Math.Atan2(b.y - mCenter.y, b.x - mCenter.x);
            if (s.P1.x == s.P2.x && s.P1.y == s.P2.y) ea = sa;
            if (mirror) (sa, ea) = (ea, sa);
            StartAngle = Globals.FixAngle(sa);
            EndAngle = Globals.FixAngle(ea);
            base.Transformby(mat);
        }

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(mCenter, "Center");
            serializer.Serialize(Radius, "Radius");
            serializer.Serialize(StartAngle, "StartAngle");
            serializer.Serialize(EndAngle, "EndAngle");
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "Center": mCenter = (gPoint)value; return true;
                case "Radius": Radius = (double)value; return true;
                case "StartAngle": StartAngle = (double)value; return true;
                case "EndAngle": EndAngle = (double)value; return true;
            }
            return false;
        }
    }

    public class vdCircle : vdCurve, IArcSegment
    {
        gPoint mCenter = new gPoint();

        public vdCircle() { }
        public vdCircle(vdDocument doc) { SetUnRegisterDocument(doc); setDocumentDefaults(); }
        public vdCircle(vdDocument doc, gPoint center, double radius) : this(doc) { Center = center; Radius = radius; }

        public gPoint Center { get => mCenter; set => mCenter = value == null ? new gPoint() : new gPoint(value); }
        public double Radius { get; set; }
        double IArcSegment.StartAngle => 0;
        double IArcSegment.EndAngle => 2 * Math.PI;

        internal override bool IsClosedOutline => true;

        public override List<CurveSegment> GetSegments() =>
            Radius > 0 ? new List<CurveSegment> { CurveSegment.Arc(mCenter, Radius, 0, 0, true) } : new List<CurveSegment>();

        public double Area() => Math.PI * Radius * Radius;

        /// <summary><paramref name="segments"/>+1 points round the circle, relative to its centre (the first and last coincide).</summary>
        public gPoints GetSamplePoints(int segments, int start)
        {
            int n = Math.Max(3, segments);
            var r = new gPoints(n + 1);
            for (int i = 0; i <= n; i++)
            {
                double a = 2 * Math.PI * i / n;
                r.Add(new gPoint(Radius * Math.Cos(a), Radius * Math.Sin(a), 0));
            }
            return r;
        }

        public override void Transformby(Matrix mat)
        {
            mCenter = mat.Transform(mCenter);
            Radius *= mat.ScaleXY();
            base.Transformby(mat);
        }

        public override vdEntities Explode() => null;

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(mCenter, "Center");
            serializer.Serialize(Radius, "Radius");
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "Center": mCenter = (gPoint)value; return true;
                case "Radius": Radius = (double)value; return true;
            }
            return false;
        }
    }

    /// <summary>A rectangle given by its lower left corner, size and rotation.</summary>
    public class vdRect : vdCurve
    {
        gPoint mIns = new gPoint();

        public vdRect() { }
        public vdRect(vdDocument doc) { SetUnRegisterDocument(doc); setDocumentDefaults(); }
        public vdRect(vdDocument doc, gPoint insertionPoint, double width, double height, double rotation) : this(doc)
        {
            InsertionPoint = insertionPoint; Width = width; Height = height; Rotation = rotation;
        }

        public gPoint InsertionPoint { get => mIns; set => mIns = value == null ? new gPoint() : new gPoint(value); }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Rotation { get; set; }

        internal override bool IsClosedOutline => true;

        gPoints Corners()
        {
            var m = Matrix.FromOriginAngle(mIns, Rotation);
            return new gPoints { m.Transform(new gPoint(0, 0)), m.Transform(new gPoint(Width, 0)), m.Transform(new gPoint(Width, Height)), m.Transform(new gPoint(0, Height)) };
        }

        public override List<CurveSegment> GetSegments()
        {
            var c = Corners();
            var r = new List<CurveSegment>();
            for (int i = 0; i < 4; i++) r.Add(CurveSegment.Line(c[i], c[(i + 1) % 4]));
            return r;
        }

        /// <summary>The rectangle as a closed polyline with the same settings.</summary>
        public vdPolyline AsPolyline()
        {
            var p = Derived(new vdPolyline());
            p.VertexList = new Vertexes(Corners());
            p.Flag = Constants.VdConstPlineFlag.PlFlagCLOSE;
            return p;
        }

        public override vdEntities Explode()
        {
            var r = new vdEntities();
            r.SetUnRegisterDocument(Document);
            foreach (var s in GetSegments()) r.AddItem(Derived(new vdLine(s.P1, s.P2)));
            return r;
        }

        public override void Transformby(Matrix mat)
        {
            var c = Corners();
            mat.Transform(c);
            mIns = c[0];
            Width = c[0].Distance2D(c[1]);
            Height = c[0].Distance2D(c[3]);
            Rotation = Globals.GetAngle(c[0], c[1]);
            base.Transformby(mat);
        }

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(mIns, "InsertionPoint");
            serializer.Serialize(Width, "Width");
            serializer.Serialize(Height, "Height");
            serializer.Serialize(Rotation, "Rotation");
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "InsertionPoint": mIns = (gPoint)value; return true;
                case "Width": Width = (double)value; return true;
                case "Height": Height = (double)value; return true;
                case "Rotation": Rotation = (double)value; return true;
            }
            return false;
        }
    }
}
