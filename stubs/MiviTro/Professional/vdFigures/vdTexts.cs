// Stands in for the outside CAD component MiviTro: single and multi line texts.
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Serialize;

namespace MiviTro.Professional.vdFigures
{
    /// <summary>
    /// These are single and multi line text figures whose extents come from an estimated character
    /// width of 0.6 times the height, times the width factors, rather than from measured glyphs.
    /// Both figure classes use TextMetric for this box and to carry their insertion point,
    /// base-line rotation and height through a transform. Serialize and DeSerialize match fields by
    /// name, so a field added to one must be added to the other. For example, "AB" at height 2 with
    /// both width factors at 1 gives 2 × 2 × 0.6 = 2.4 wide.
    /// </summary>
    public interface IvdTextCommon
    {
        string TextString { get; set; }
    }
    public interface IvdText : IvdTextCommon
    {
        gPoint InsertionPoint { get; set; }
        /// <summary>Angle of the text's base line in radians.</summary>
        double Rotation { get; set; }
    }

    /// <summary>Box of a text from an approximate font metric (character width 0.6 × height).</summary>
    internal static class TextMetric
    {
        public const double CharWidth = 0.6;

        public static Box Box(gPoint ins, double height, double width, double rotation, VdConstHorJust hj, VdConstVerJust vj)
        {
            double x0 = hj switch
            {
                VdConstHorJust.vdAlignCenter or VdConstHorJust.vdAlignMiddle => -width / 2,
                VdConstHorJust.vdAlignRight => -width,
                _ => 0,
            };
            double y0 = vj switch
            {
                VdConstVerJust.vdAlignTop => -height,
                VdConstVerJust.vdAlignMiddle => -height / 2,
                VdConstVerJust.vdAlignBottom => -height * 0.2,
                _ => 0,
            };
            var m = Matrix.FromOriginAngle(ins, rotation);
            var b = new Box();
            b.AddPoint(m.Transform(new gPoint(x0, y0)));
            b.AddPoint(m.Transform(new gPoint(x0 + width, y0)));
            b.AddPoint(m.Transform(new gPoint(x0 + width, y0 + height)));
            b.AddPoint(m.Transform(new gPoint(x0, y0 + height)));
            return b;
        }

        public static void TransformPlacement(Matrix mat, ref gPoint ins, ref double rotation, ref double height)
        {
            gPoint dir = ins.Polar(rotation, 1);
            ins = mat.Transform(ins);
            dir = mat.Transform(dir);
            rotation = Globals.GetAngle(ins, dir);
            height *= mat.ScaleXY();
        }
    }

    public class vdText : vdFigure, IvdText
    {
        gPoint mIns = new gPoint();

        public vdText() { }
        public vdText(vdDocument doc)
        {
            SetUnRegisterDocument(doc);
            setDocumentDefaults();
            Style = doc?.ActiveTextStyle;
            if (Style != null && Style.Height > 0) Height = Style.Height;
        }
        public vdText(vdDocument doc, string text, gPoint insertionPoint, double height, VdConstHorJust hj, VdConstVerJust vj, vdTextstyle style) : this(doc)
        {
            TextString = text; InsertionPoint = insertionPoint; Height = height; HorJustify = hj; VerJustify = vj;
            if (style != null) Style = style;
        }

        public string TextString { get; set; } = "";
        public gPoint InsertionPoint { get => mIns; set => mIns = value == null ? new gPoint() : new gPoint(value); }
        public double Height { get; set; } = 1.0;
        public double Rotation { get; set; }
        public double WidthFactor { get; set; } = 1.0;
        public VdConstHorJust HorJustify { get; set; } = VdConstHorJust.vdAlignLeft;
        public VdConstVerJust VerJustify { get; set; } = VdConstVerJust.vdAlignBaseLine;
        public vdTextstyle Style { get; set; }
        public bool BackGroundMask { get; set; }
        public vdColor BackGroundMaskColor { get; set; } = new vdColor(vdColor.ColorType.ByBackGround);
        public double BackGroundMaskOffset { get; set; }

        public double TextWidth => (TextString ?? "").Length * Height * TextMetric.CharWidth * WidthFactor * (Style?.WidthFactor ?? 1.0);

        public override Box BoundingBox => TextMetric.Box(mIns, Height, TextWidth, Rotation, HorJustify, VerJustify);

        public override void Transformby(Matrix mat)
        {
            double r = Rotation, h = Height;
            TextMetric.TransformPlacement(mat, ref mIns, ref r, ref h);
            Rotation = r; Height = h;
            base.Transformby(mat);
        }

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(TextString, "TextString");
            serializer.Serialize(mIns, "InsertionPoint");
            serializer.Serialize(Height, "Height");
            serializer.Serialize(Rotation, "Rotation");
            serializer.Serialize(WidthFactor, "WidthFactor");
            serializer.Serialize(HorJustify, "HorJustify");
            serializer.Serialize(VerJustify, "VerJustify");
            if (Style != null) serializer.SerializeReference(Style, "Style");
            if (BackGroundMask)
            {
                serializer.Serialize(BackGroundMask, "BackGroundMask");
                serializer.Serialize(BackGroundMaskColor, "BackGroundMaskColor");
                serializer.Serialize(BackGroundMaskOffset, "BackGroundMaskOffset");
            }
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "TextString": TextString = (string)value; return true;
                case "InsertionPoint": mIns = (gPoint)value; return true;
                case "Height": Height = (double)value; return true;
                case "Rotation": Rotation = (double)value; return true;
                case "WidthFactor": WidthFactor = (double)value; return true;
                case "HorJustify": HorJustify = (VdConstHorJust)value; return true;
                case "VerJustify": VerJustify = (VdConstVerJust)value; return true;
                case "Style": Style = value as vdTextstyle; return true;
                case "BackGroundMask": BackGroundMask = (bool)value; return true;
                case "BackGroundMaskColor": BackGroundMaskColor = (vdColor)value; return true;
                case "BackGroundMaskOffset": BackGroundMaskOffset = (double)value; return true;
            }
            return false;
        }
    }

    /// <summary>Multi line text; lines are split at "\P" and new lines, and wrapped at <see cref="BoxWidth"/> when set.</summary>
    public class vdMText : vdFigure, IvdText
    {
        gPoint mIns = new gPoint();

        public vdMText() { }
        public vdMText(vdDocument doc)
        {
            SetUnRegisterDocument(doc);
            setDocumentDefaults();
            Style = doc?.ActiveTextStyle;
        }

        public string TextString { get; set; } = "";
        public gPoint InsertionPoint { get => mIns; set => mIns = value == null ? new gPoint() : new gPoint(value); }
        public double Height { get; set; } = 1.0;
        public double Rotation { get; set; }
        public int BoxWidth { get; set; }
        public double LineSpacing { get; set; } = 1.666;
        public VdConstHorJust HorJustify { get; set; } = VdConstHorJust.vdAlignLeft;
        public VdConstVerJust VerJustify { get; set; } = VdConstVerJust.vdAlignTop;
        public vdTextstyle Style { get; set; }

        string[] Lines() => (TextString ?? "").Replace("\\P", "\n").Replace("\r\n", "\n").Split('\n');

        public override Box BoundingBox
        {
            get
            {
                var lines = Lines();
                double w = lines.Max(l => l.Length) * Height * TextMetric.CharWidth;
                int n = lines.Length;
                if (BoxWidth > 0 && w > BoxWidth)
                {
                    n = lines.Sum(l => Math.Max(1, (int)Math.Ceiling(l.Length * Height * TextMetric.CharWidth / BoxWidth)));
                    w = BoxWidth;
                }
                double h = Height + (n - 1) * Height * LineSpacing;
                var b = TextMetric.Box(mIns, h, w, Rotation, HorJustify, VdConstVerJust.vdAlignTop);
                return b;
            }
        }

        public override void Transformby(Matrix mat)
        {
            double r = Rotation, h = Height;
            TextMetric.TransformPlacement(mat, ref mIns, ref r, ref h);
            BoxWidth = (int)Math.Round(BoxWidth * mat.ScaleXY());
            Rotation = r; Height = h;
            base.Transformby(mat);
        }

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(TextString, "TextString");
            serializer.Serialize(mIns, "InsertionPoint");
            serializer.Serialize(Height, "Height");
            serializer.Serialize(Rotation, "Rotation");
            serializer.Serialize(BoxWidth, "BoxWidth");
            serializer.Serialize(HorJustify, "HorJustify");
            serializer.Serialize(VerJustify, "VerJustify");
            if (Style != null) serializer.SerializeReference(Style, "Style");
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "TextString": TextString = (string)value; return true;
                case "InsertionPoint": mIns = (gPoint)value; return true;
                case "Height": Height = (double)value; return true;
                case "Rotation": Rotation = (double)value; return true;
                case "BoxWidth": BoxWidth = (int)value; return true;
                case "HorJustify": HorJustify = (VdConstHorJust)value; return true;
                case "VerJustify": VerJustify = (VdConstVerJust)value; return true;
                case "Style": Style = value as vdTextstyle; return true;
            }
            return false;
        }
    }
}
