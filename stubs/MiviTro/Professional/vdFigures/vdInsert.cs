// Stands in for the outside CAD component MiviTro: block inserts, dimensions, images, hatches and viewports.
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Serialize;

namespace MiviTro.Professional.vdFigures
{
    internal static class SegmentTransform
    {
        public static CurveSegment Transformed(this CurveSegment s, Matrix m)
        {
            if (!s.IsArc) return CurveSegment.Line(m.Transform(s.P1), m.Transform(s.P2));
            if (Math.Abs(s.Sweep) >= 2 * Math.PI - 1e-12)
            {
                gPoint c = m.Transform(s.Center), p = m.Transform(s.P1);
                return CurveSegment.Arc(c, s.Radius * m.ScaleXY(), Math.Atan2(p.y - c.y, p.x - c.x), 0, true);
            }
            return CurveSegment.FromBulge(m.Transform(s.P1), m.Transform(s.P2), m.Det2D() < 0 ? -s.Bulge : s.Bulge);
        }
    }

    /// <summary>A placed block: the block's figures moved, scaled and turned.</summary>
    public class vdInsert : vdFigure
    {
        gPoint mIns = new gPoint();

        public vdInsert() { }
        public vdInsert(vdDocument doc) { SetUnRegisterDocument(doc); setDocumentDefaults(); }
        public vdInsert(vdDocument doc, vdBlock block, gPoint insertionPoint, double rotation, double xscale, double yscale, double zscale) : this(doc)
        {
            Block = block; InsertionPoint = insertionPoint; Rotation = rotation; Xscale = xscale; Yscale = yscale; Zscale = zscale;
        }

        public vdBlock Block { get; set; }
        public gPoint InsertionPoint { get => mIns; set => mIns = value == null ? new gPoint() : new gPoint(value); }
        public double Rotation { get; set; }
        public double Xscale { get; set; } = 1;
        public double Yscale { get; set; } = 1;
        public double Zscale { get; set; } = 1;
        public vdRect ClipBoundary { get; set; }

        /// <summary>Block coordinates to world coordinates.</summary>
        public Matrix InsertMatrix()
        {
            var m = new Matrix();
            if (Block != null) m.TranslateMatrix(-Block.Origin.x, -Block.Origin.y, -Block.Origin.z);
            m.ScaleMatrix(Xscale, Yscale, Zscale);
            m.RotateZMatrix(Rotation);
            m.TranslateMatrix(mIns);
            return m;
        }

        public override List<CurveSegment> GetSegments()
        {
            var r = new List<CurveSegment>();
            if (Block == null) return r;
            var m = InsertMatrix();
            foreach (vdFigure f in Block.Entities)
                if (f != null && !f.Deleted)
                    foreach (var s in f.GetSegments()) r.Add(s.Transformed(m));
            return r;
        }

        public override Box BoundingBox
        {
            get
            {
                var b = new Box();
                if (Block == null) return b;
                var m = InsertMatrix();
                foreach (vdFigure f in Block.Entities)
                {
                    if (f == null || f.Deleted) continue;
                    var segs = f.GetSegments();
                    if (segs.Count > 0) foreach (var s in segs) s.Transformed(m).AddToBox(b);
                    else { var fb = new Box(f.BoundingBox); fb.TransformBy(m); b.AddBox(fb); }
                }
                return b;
            }
        }

        /// <summary>Copies of the block's figures in world position, not yet in any layout.</summary>
        public override vdEntities Explode()
        {
            var r = new vdEntities();
            r.SetUnRegisterDocument(Document);
            if (Block == null) return r;
            var m = InsertMatrix();
            foreach (vdFigure f in Block.Entities)
            {
                if (f == null || f.Deleted) continue;
                var c = (vdFigure)VdclFormat.CloneObject(f, Document);
                c.Transformby(m);
                r.AddItem(c);
            }
            return r;
        }

        public override void Transformby(Matrix mat)
        {
            double r = Rotation, h = 1;
            TextMetric.TransformPlacement(mat, ref mIns, ref r, ref h);
            Rotation = r;
            Xscale *= h; Yscale *= mat.Det2D() < 0 ? -h : h;
            base.Transformby(mat);
        }

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            if (Block != null) serializer.SerializeReference(Block, "Block");
            serializer.Serialize(mIns, "InsertionPoint");
            serializer.Serialize(Rotation, "Rotation");
            serializer.Serialize(Xscale, "Xscale");
            serializer.Serialize(Yscale, "Yscale");
            serializer.Serialize(Zscale, "Zscale");
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "Block": Block = value as vdBlock; return true;
                case "InsertionPoint": mIns = (gPoint)value; return true;
                case "Rotation": Rotation = (double)value; return true;
                case "Xscale": Xscale = (double)value; return true;
                case "Yscale": Yscale = (double)value; return true;
                case "Zscale": Zscale = (double)value; return true;
            }
            return false;
        }
    }

    /// <summary>A dimension: measured points, line position and the text shown.</summary>
    public class vdDimension : vdFigure
    {
        public vdDimension() { }
        public vdDimension(vdDocument doc) { SetUnRegisterDocument(doc); setDocumentDefaults(); }

        /// <summary>Besides the figure defaults, takes the document's active dim style and its sizes.</summary>
        public override void setDocumentDefaults()
        {
            base.setDocumentDefaults();
            vdDimstyle st = Document?.ActiveDimStyle;
            if (st == null) return;
            Style = st;
            TextHeight = st.TextHeight; TextDist = st.TextDist; ScaleFactor = st.ScaleFactor;
            ArrowSize = st.ArrowSize; DecimalPrecision = st.DecimalPrecision;
        }

        public VdConstDimType dimType { get; set; }
        public gPoint DefPoint1 { get; set; } = new gPoint();
        public gPoint DefPoint2 { get; set; } = new gPoint();
        public gPoint DefPoint3 { get; set; } = new gPoint();
        public gPoint DefPoint4 { get; set; } = new gPoint();
        public gPoint LinePosition { get; set; } = new gPoint();
        public double Rotation { get; set; }
        public double LinearScaleFactor { get; set; } = 1;
        public double ScaleFactor { get; set; } = 1;
        public string dimText { get; set; } = "";
        public short DecimalPrecision { get; set; } = 2;
        public vdColor DimLineColor { get; set; } = new vdColor();
        public vdColor ExtLineColor { get; set; } = new vdColor();
        public vdColor TextColor { get; set; } = new vdColor();
        public int ExtLineDist1 { get; set; }
        public int ExtLineDist2 { get; set; }
        public bool ExtLineVisible { get; set; } = true;
        public double PenWidth { get; set; }
        public double TextHeight { get; set; } = 2.5;
        public double TextDist { get; set; } = 0.625;
        public double ArrowSize { get; set; } = 2.5;
        public vdDimstyle Style { get; set; }

        vdBlock mArrowBlock;
        /// <summary>The block at the dimension's ends; without one of its own, the document's closed arrow (one unit long, tip at the origin), made when missing.</summary>
        public vdBlock ArrowBlock
        {
            get
            {
                if (mArrowBlock != null || Document == null) return mArrowBlock;
                mArrowBlock = Document.Blocks.FindName("_ClosedFilled");
                if (mArrowBlock == null)
                {
                    mArrowBlock = Document.Blocks.Add("_ClosedFilled");
                    mArrowBlock.Entities.AddItem(new vdPolyline(Document, new gPoints([new gPoint(0, 0), new gPoint(-1, 1.0 / 6), new gPoint(-1, -1.0 / 6)])) { Flag = VdConstPlineFlag.PlFlagCLOSE });
                }
                return mArrowBlock;
            }
            set => mArrowBlock = value;
        }

        /// <summary>The measured value (length, or angle in radians for angular kinds) times the linear scale.</summary>
        public double DimLength
        {
            get
            {
                switch (dimType)
                {
                    case VdConstDimType.dim_Rotated:
                        {
                            var d = new Vector(Rotation);
                            return Math.Abs((DefPoint2.x - DefPoint1.x) * d.x + (DefPoint2.y - DefPoint1.y) * d.y) * LinearScaleFactor;
                        }
                    case VdConstDimType.dim_Aligned:
                        return DefPoint1.Distance2D(DefPoint2) * LinearScaleFactor;
                    case VdConstDimType.dim_Radial:
                        return DefPoint1.Distance2D(DefPoint2) * LinearScaleFactor;
                    case VdConstDimType.dim_Diameter:
                        return DefPoint1.Distance2D(DefPoint2) * LinearScaleFactor;
                    default:
                        {
                            double a1 = Globals.GetAngle(DefPoint3, DefPoint1), a2 = Globals.GetAngle(DefPoint3, DefPoint2);
                            return Globals.FixAngle(a2 - a1);
                        }
                }
            }
        }

        public override Box BoundingBox
        {
            get
            {
                var b = new Box();
                b.AddPoint(DefPoint1); b.AddPoint(DefPoint2); b.AddPoint(LinePosition);
                if (dimType == VdConstDimType.dim_Angular3P) b.AddPoint(DefPoint3);
                return b;
            }
        }

        public override void Transformby(Matrix mat)
        {
            DefPoint1 = mat.Transform(DefPoint1); DefPoint2 = mat.Transform(DefPoint2);
            DefPoint3 = mat.Transform(DefPoint3); DefPoint4 = mat.Transform(DefPoint4);
            LinePosition = mat.Transform(LinePosition);
            base.Transformby(mat);
        }

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(dimType, "dimType");
            serializer.Serialize(DefPoint1, "DefPoint1");
            serializer.Serialize(DefPoint2, "DefPoint2");
            serializer.Serialize(DefPoint3, "DefPoint3");
            serializer.Serialize(DefPoint4, "DefPoint4");
            serializer.Serialize(LinePosition, "LinePosition");
            serializer.Serialize(Rotation, "Rotation");
            serializer.Serialize(LinearScaleFactor, "LinearScaleFactor");
            serializer.Serialize(ScaleFactor, "ScaleFactor");
            serializer.Serialize(dimText, "dimText");
            serializer.Serialize(DecimalPrecision, "DecimalPrecision");
            serializer.Serialize(TextHeight, "TextHeight");
            serializer.Serialize(DimLineColor, "DimLineColor");
            serializer.Serialize(ExtLineColor, "ExtLineColor");
            serializer.Serialize(TextColor, "TextColor");
            serializer.Serialize(ExtLineVisible, "ExtLineVisible");
            if (Style != null) serializer.SerializeReference(Style, "Style");
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "dimType": dimType = (VdConstDimType)value; return true;
                case "DefPoint1": DefPoint1 = (gPoint)value; return true;
                case "DefPoint2": DefPoint2 = (gPoint)value; return true;
                case "DefPoint3": DefPoint3 = (gPoint)value; return true;
                case "DefPoint4": DefPoint4 = (gPoint)value; return true;
                case "LinePosition": LinePosition = (gPoint)value; return true;
                case "Rotation": Rotation = (double)value; return true;
                case "LinearScaleFactor": LinearScaleFactor = (double)value; return true;
                case "ScaleFactor": ScaleFactor = (double)value; return true;
                case "dimText": dimText = (string)value; return true;
                case "DecimalPrecision": DecimalPrecision = (short)value; return true;
                case "TextHeight": TextHeight = (double)value; return true;
                case "DimLineColor": DimLineColor = (vdColor)value; return true;
                case "ExtLineColor": ExtLineColor = (vdColor)value; return true;
                case "TextColor": TextColor = (vdColor)value; return true;
                case "ExtLineVisible": ExtLineVisible = (bool)value; return true;
                case "Style": Style = value as vdDimstyle; return true;
            }
            return false;
        }
    }

    /// <summary>A placed raster image (file name, position, size in pixels and scale).</summary>
    public class vdImage : vdFigure
    {
        public vdImage() { }
        public vdImage(vdDocument doc) { SetUnRegisterDocument(doc); setDocumentDefaults(); }

        public vdImageDef ImageDefinition { get; set; }
        public gPoint InsertionPoint { get; set; } = new gPoint();
        public int Width { get; set; }
        public int Height { get; set; }
        public double ImageScale { get; set; } = 1;
        public double Rotation { get; set; }

        public override Box BoundingBox
        {
            get
            {
                var b = new Box();
                var m = Matrix.FromOriginAngle(InsertionPoint, Rotation);
                b.AddPoint(m.Transform(new gPoint(0, 0)));
                b.AddPoint(m.Transform(new gPoint(Width * ImageScale, Height * ImageScale)));
                b.AddPoint(m.Transform(new gPoint(Width * ImageScale, 0)));
                b.AddPoint(m.Transform(new gPoint(0, Height * ImageScale)));
                return b;
            }
        }

        public override void Transformby(Matrix mat)
        {
            gPoint ins = InsertionPoint; double r = Rotation, h = 1;
            TextMetric.TransformPlacement(mat, ref ins, ref r, ref h);
            InsertionPoint = ins; Rotation = r; ImageScale *= h;
            base.Transformby(mat);
        }

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            if (ImageDefinition != null) serializer.Serialize(ImageDefinition.FileName, "ImageFile");
            serializer.Serialize(InsertionPoint, "InsertionPoint");
            serializer.Serialize(Width, "Width");
            serializer.Serialize(Height, "Height");
            serializer.Serialize(ImageScale, "ImageScale");
            serializer.Serialize(Rotation, "Rotation");
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "ImageFile": ImageDefinition = new vdImageDef { FileName = (string)value }; return true;
                case "InsertionPoint": InsertionPoint = (gPoint)value; return true;
                case "Width": Width = (int)value; return true;
                case "Height": Height = (int)value; return true;
                case "ImageScale": ImageScale = (double)value; return true;
                case "Rotation": Rotation = (double)value; return true;
            }
            return false;
        }
    }

    /// <summary>A hatch bounded by closed polylines.</summary>
    public class vdPolyhatch : vdFigure, IvdHatchFigure
    {
        public vdPolyhatch() { }
        public vdPolyhatch(vdDocument doc) { SetUnRegisterDocument(doc); setDocumentDefaults(); }

        public vdCurves PolyCurves { get; } = new vdCurves();

        public override List<CurveSegment> GetSegments() => PolyCurves.SelectMany(c => c.GetSegments()).ToList();

        public override void Transformby(Matrix mat)
        {
            foreach (vdCurve c in PolyCurves) c.Transformby(mat);
            base.Transformby(mat);
        }

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            var ents = new vdEntities();
            foreach (vdCurve c in PolyCurves) ents.Add(c);
            serializer.Serialize(ents, "PolyCurves");
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            if (fieldname != "PolyCurves") return false;
            foreach (vdFigure f in (vdEntities)value) if (f is vdCurve c) PolyCurves.Add(c);
            return true;
        }
    }

    /// <summary>A view window of a paper layout.</summary>
    public class vdViewport : vdFigure
    {
        public vdViewport() { }
        public gPoint Center { get; set; } = new gPoint();
        public double Width { get; set; }
        public double Height { get; set; }
    }
}
