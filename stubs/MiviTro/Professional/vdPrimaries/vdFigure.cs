// Stands in for the outside CAD component MiviTro: the base class of all drawable figures.
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdObjects;
using MiviTro.Render;
using MiviTro.Serialize;

namespace MiviTro.Professional.vdPrimaries
{
    public interface IvdFigure { }

    public class vdFigure : vdPrimary, IvdFigure
    {
        public enum VisibilityEnum
        {
            Visible = 0,
            Invisible = 1,
        }

        public class FigureMouseEventArgs : EventArgs
        {
            public enum FigureMouseAction
            {
                Enter,
                Leave,
                Click,
            }
            public FigureMouseEventArgs() { }
            public FigureMouseEventArgs(vdFigure entity, FigureMouseAction action) { Entity = entity; MouseAction = action; }
            public bool Cancel { get; set; }
            public FigureMouseAction MouseAction { get; set; }
            public vdFigure Entity { get; set; }
        }

        /// <summary>Cached box of derived figures that keep one (emptied by <see cref="Update"/>).</summary>
        protected Box mBoundBox = new Box();

        vdColor mPenColor = new vdColor();
        vdLayer mLayer;

        public vdFigure() { }

        public vdLayer Layer { get => mLayer; set => mLayer = value; }
        public vdColor PenColor { get => mPenColor; set => mPenColor = value ?? new vdColor(); }
        public vdLineType LineType { get; set; }
        public double LineTypeScale { get; set; } = 1.0;
        public VdConstLineWeight LineWeight { get; set; } = VdConstLineWeight.LW_BYLAYER;
        public string ToolTip { get; set; } = "";
        public VisibilityEnum visibility { get; set; } = VisibilityEnum.Visible;
        public vdHatchProperties HatchProperties { get; set; }
        public string Label { get; set; }

        /// <summary>Matrix from the figure's own coordinates to its ECS; the identity for figures stored in world coordinates.</summary>
        public Matrix ECSMatrix => new Matrix();

        /// <summary>The figure in world coordinates as straight and circular pieces (empty for figures without outline).</summary>
        public virtual List<CurveSegment> GetSegments() => new List<CurveSegment>();

        public virtual Box BoundingBox => CurveMath.BoundingBox(GetSegments());

        public override void Update() => mBoundBox.Empty();

        /// <summary>Takes the document's current layer, colour, line type and weight.</summary>
        public virtual void setDocumentDefaults()
        {
            vdDocument d = Document;
            if (d == null) return;
            Layer = d.ActiveLayer;
            PenColor = new vdColor(d.ActivePenColor);
            LineType = d.ActiveLineType;
            LineWeight = d.ActiveLineWeight;
        }

        public virtual void Transformby(Matrix mat) => Update();

        public virtual vdEntities Explode() => null;

        public virtual vdRender.DrawStatus Draw(vdRender render) => vdRender.DrawStatus.Successed;
        public void AfterDraw(vdRender render) { }

        public virtual bool getOsnapPoints(Matrix object2viewcs, OsnapMode mode, gPoint pickPoi, gPoint LastPoi, int SegCount, OsnapPoints osnaps)
        {
            bool any = false;
            var segs = GetSegments();
            for (int i = 0; i < segs.Count; i++)
            {
                if (SegCount >= 0 && i != SegCount) continue;
                var s = segs[i];
                void add(gPoint p, OsnapMode m)
                {
                    osnaps.Add(new OsnapPoint(p, m, new Matrix(), object2viewcs, OsnapPoint.PointCoordSystem.World) { ObjectSnap = this });
                    any = true;
                }
                if ((mode & OsnapMode.END) != 0) { add(s.P1, OsnapMode.END); add(s.P2, OsnapMode.END); }
                if ((mode & OsnapMode.MID) != 0) add(s.PointAt(0.5), OsnapMode.MID);
                if ((mode & OsnapMode.CEN) != 0 && s.IsArc) add(s.Center, OsnapMode.CEN);
                if ((mode & OsnapMode.Nea) != 0 && pickPoi != null) add(s.ClosestPoint(pickPoi), OsnapMode.Nea);
                if ((mode & OsnapMode.PER) != 0 && LastPoi != null)
                {
                    double t = s.ParamOf(LastPoi);
                    if (t >= 0 && t <= 1) add(s.PointAt(t), OsnapMode.PER);
                }
            }
            return any;
        }

        public virtual gPoints GetGripPoints()
        {
            var g = new gPoints();
            foreach (var s in GetSegments()) { if (g.Count == 0) g.Add(new gPoint(s.P1)); g.Add(new gPoint(s.P2)); }
            return g;
        }

        public virtual void MoveGripPointsAt(Int32Array Indexes, double dx, double dy, double dz) { }

        /// <summary>Intersection points with <paramref name="other"/>, in order along this figure.</summary>
        public bool IntersectWith(vdFigure other, VdConstInters mode, gPoints points)
        {
            if (other == null || points == null) return false;
            var a = GetSegments();
            var b = other.GetSegments();
            bool extThis = mode == VdConstInters.VdIntExtendThis || mode == VdConstInters.VdIntExtendBoth;
            bool extArg = mode == VdConstInters.VdIntExtendArg || mode == VdConstInters.VdIntExtendBoth;
            if (extThis) MarkExtensible(this, a);
            if (extArg) MarkExtensible(other, b);
            int before = points.Count;
            CurveMath.IntersectAll(a, b, points);
            return points.Count > before;
        }

        static void MarkExtensible(vdFigure f, List<CurveSegment> segs)
        {
            if (segs.Count == 0 || f.IsClosedOutline) return;
            segs[0].ExtendStart = true;
            segs[^1].ExtendEnd = true;
        }

        /// <summary>True for figures whose outline is closed (circle, closed polyline, rectangle).</summary>
        internal virtual bool IsClosedOutline => false;

        /// <summary>Asks the document's listeners; false when one cancels the change.</summary>
        public bool RaiseOnBeforeModify(string propertyName, object newValue)
        {
            var d = Document;
            return d == null || d.RaiseBeforeModify(this, propertyName, newValue);
        }

        public void RaiseOnAfterModify(string propertyName)
        {
            Update();
            Document?.RaiseAfterModify(this, propertyName);
        }

        /// <summary>Undo history entry (the stand-in keeps no undo history).</summary>
        public void AddHistory(string propertyName, object oldValue) { }

        public override void MatchProperties(vdPrimary from, vdDocument thisdocument)
        {
            base.MatchProperties(from, thisdocument);
            if (from is not vdFigure f || from == this) return;
            Layer = thisdocument != null && f.Layer != null && thisdocument != f.Document ? (thisdocument.Layers.FindName(f.Layer.Name) ?? thisdocument.Layers.Add(f.Layer.Name)) : f.Layer;
            PenColor = new vdColor(f.PenColor);
            LineType = f.LineType;
            LineTypeScale = f.LineTypeScale;
            LineWeight = f.LineWeight;
            visibility = f.visibility;
            if (f.HatchProperties != null) HatchProperties = new vdHatchProperties(f.HatchProperties);
        }

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            if (Layer != null) serializer.SerializeReference(Layer, "Layer");
            serializer.Serialize(PenColor, "PenColor");
            if (LineType != null) serializer.SerializeReference(LineType, "LineType");
            if (LineTypeScale != 1.0) serializer.Serialize(LineTypeScale, "LineTypeScale");
            serializer.Serialize(LineWeight, "LineWeight");
            if (!string.IsNullOrEmpty(ToolTip)) serializer.Serialize(ToolTip, "ToolTip");
            if (!string.IsNullOrEmpty(Label)) serializer.Serialize(Label, "Label");
            if (visibility != VisibilityEnum.Visible) serializer.Serialize(visibility, "visibility");
            if (HatchProperties != null) serializer.Serialize(HatchProperties, "HatchProperties");
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "Layer": Layer = value as vdLayer; return true;
                case "PenColor": PenColor = (vdColor)value; return true;
                case "LineType": LineType = value as vdLineType; return true;
                case "LineTypeScale": LineTypeScale = Convert.ToDouble(value); return true;
                case "LineWeight": LineWeight = (VdConstLineWeight)value; return true;
                case "ToolTip": ToolTip = (string)value; return true;
                case "Label": Label = (string)value; return true;
                case "visibility": visibility = (VisibilityEnum)value; return true;
                case "HatchProperties": HatchProperties = (vdHatchProperties)value; return true;
            }
            return false;
        }
    }
}
