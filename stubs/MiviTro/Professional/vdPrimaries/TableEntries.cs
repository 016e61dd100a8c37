// Stands in for the outside CAD component MiviTro: named table entries (layers, blocks, layouts, text, line and dimension styles, XProperties).
using System.Drawing;
using MiviTro.Actions;
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Render;
using MiviTro.Serialize;

namespace MiviTro.Professional.vdPrimaries
{
    /// <summary>Collection that finds its entries by name and must hear of a rename.</summary>
    internal interface INameIndex
    {
        void Rename(object entry, string oldName, string newName);
    }

    /// <summary>A primary with a name kept in step with its collection's name dictionary.</summary>
    public abstract class vdNamedPrimary : vdPrimary
    {
        string mName = "";
        internal INameIndex mOwner;

        public string Name
        {
            get => mName;
            set
            {
                string old = mName;
                mName = value ?? "";
                if (old != mName) mOwner?.Rename(this, old, mName);
            }
        }

        public override string ToString() => Name;
    }

    public class vdLayer : vdNamedPrimary
    {
        public vdLayer() { }
        public vdLayer(vdDocument doc, string name) { SetUnRegisterDocument(doc); Name = name; }

        public bool Frozen { get; set; }
        public bool Lock { get; set; }
        public bool On { get; set; } = true;
        public bool VisibleOnForms { get; set; } = true;
        public vdColor PenColor { get; set; } = new vdColor { ColorIndex = 7 };
        public vdLineType LineType { get; set; }
        public VdConstLineWeight LineWeight { get; set; } = VdConstLineWeight.LW_DEFAULT;

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(Name, "Name");
            serializer.Serialize(Frozen, "Frozen");
            serializer.Serialize(Lock, "Lock");
            serializer.Serialize(On, "On");
            serializer.Serialize(VisibleOnForms, "VisibleOnForms");
            serializer.Serialize(PenColor, "PenColor");
            if (LineType != null) serializer.SerializeReference(LineType, "LineType");
            serializer.Serialize(LineWeight, "LineWeight");
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "Name": Name = (string)value; return true;
                case "Frozen": Frozen = (bool)value; return true;
                case "Lock": Lock = (bool)value; return true;
                case "On": On = (bool)value; return true;
                case "VisibleOnForms": VisibleOnForms = (bool)value; return true;
                case "PenColor": PenColor = (vdColor)value; return true;
                case "LineType": LineType = value as vdLineType; return true;
                case "LineWeight": LineWeight = (VdConstLineWeight)value; return true;
            }
            return false;
        }
    }

    public class vdLineType : vdNamedPrimary
    {
        public vdLineType() { }
        public vdLineType(vdDocument doc, string name) { SetUnRegisterDocument(doc); Name = name; }
        public string Description { get; set; } = "";
        /// <summary>Dash lengths (positive drawn, negative gap).</summary>
        public double[] Segments { get; set; } = Array.Empty<double>();

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(Name, "Name");
            serializer.Serialize(Description, "Description");
            serializer.Serialize(string.Join(";", Segments.Select(d => d.ToString("R", System.Globalization.CultureInfo.InvariantCulture))), "Segments");
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "Name": Name = (string)value; return true;
                case "Description": Description = (string)value; return true;
                case "Segments":
                    Segments = ((string)value).Split(';', StringSplitOptions.RemoveEmptyEntries)
                        .Select(s => double.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                    return true;
            }
            return false;
        }
    }

    public class vdTextstyle : vdNamedPrimary
    {
        public vdTextstyle() { }
        public vdTextstyle(vdDocument doc, string name) { SetUnRegisterDocument(doc); Name = name; }
        public string FontFile { get; set; } = "Arial";
        /// <summary>Fixed height; 0 lets each text choose its own.</summary>
        public double Height { get; set; }
        public double WidthFactor { get; set; } = 1.0;

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(Name, "Name");
            serializer.Serialize(FontFile, "FontFile");
            serializer.Serialize(Height, "Height");
            serializer.Serialize(WidthFactor, "WidthFactor");
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "Name": Name = (string)value; return true;
                case "FontFile": FontFile = (string)value; return true;
                case "Height": Height = (double)value; return true;
                case "WidthFactor": WidthFactor = (double)value; return true;
            }
            return false;
        }
    }

    public class vdDimstyle : vdNamedPrimary
    {
        public vdDimstyle() { }
        public vdDimstyle(vdDocument doc, string name) { SetUnRegisterDocument(doc); Name = name; }

        public double TextHeight { get; set; } = 2.5;
        public double ScaleFactor { get; set; } = 1.0;
        public double TextDist { get; set; } = 0.625;

        public double ArrowSize { get; set; } = 2.5;
        public VdConstLineWeight DimLineLineWeight { get; set; } = VdConstLineWeight.LW_BYLAYER;
        public LUnits.LUnitType DimLunit { get; set; } = LUnits.LUnitType.lutDecimal;
        public short DecimalPrecision { get; set; } = 2;

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(Name, "Name");
            serializer.Serialize(TextHeight, "TextHeight");
            serializer.Serialize(ScaleFactor, "ScaleFactor");
            serializer.Serialize(TextDist, "TextDist");
            serializer.Serialize(ArrowSize, "ArrowSize");
            serializer.Serialize(DimLineLineWeight, "DimLineLineWeight");
            serializer.Serialize(DimLunit, "DimLunit");
            serializer.Serialize(DecimalPrecision, "DecimalPrecision");
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "Name": Name = (string)value; return true;
                case "TextHeight": TextHeight = (double)value; return true;
                case "ScaleFactor": ScaleFactor = (double)value; return true;
                case "TextDist": TextDist = (double)value; return true;
                case "ArrowSize": ArrowSize = (double)value; return true;
                case "DimLineLineWeight": DimLineLineWeight = (VdConstLineWeight)value; return true;
                case "DimLunit": DimLunit = (LUnits.LUnitType)value; return true;
                case "DecimalPrecision": DecimalPrecision = (short)value; return true;
            }
            return false;
        }
    }

    /// <summary>A named group of figures that inserts (vdInsert) place.</summary>
    public class vdBlock : vdNamedPrimary
    {
        vdEntities mEntities;

        public vdBlock() { }
        public vdBlock(vdDocument doc, string name) { SetUnRegisterDocument(doc); Name = name; }

        public vdEntities Entities
        {
            get
            {
                if (mEntities == null) { mEntities = new vdEntities(); mEntities.SetOwner(this); }
                return mEntities;
            }
        }
        public gPoint Origin { get; set; } = new gPoint();
        public bool VisibleOnForms { get; set; } = true;

        /// <summary>The inserts of this block in the document's layouts and blocks.</summary>
        public vdObject[] GetReferenceObjects()
        {
            var d = Document;
            if (d == null) return Array.Empty<vdObject>();
            var r = new List<vdObject>();
            foreach (var ents in d.AllEntityLists())
                foreach (vdFigure f in ents)
                    if (f is vdInsert ins && ins.Block == this) r.Add(ins);
            return r.ToArray();
        }

        /// <summary>A new document holding copies of the block's figures in its model.</summary>
        public vdDocument ToDocument()
        {
            var nd = new vdDocument();
            foreach (vdFigure f in Entities)
            {
                var c = (vdFigure)VdclFormat.CloneObject(f, nd);
                nd.Model.Entities.AddItem(c);
            }
            return nd;
        }

        public override void Dispose() { }

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(Name, "Name");
            serializer.Serialize(Origin, "Origin");
            serializer.Serialize(VisibleOnForms, "VisibleOnForms");
            serializer.Serialize(Entities, "Entities");
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "Name": Name = (string)value; return true;
                case "Origin": Origin = (gPoint)value; return true;
                case "VisibleOnForms": VisibleOnForms = (bool)value; return true;
                case "Entities": Entities.TakeFrom((vdEntities)value); return true;
            }
            return false;
        }
    }

    /// <summary>A layout (model or paper space) with its figures.</summary>
    public class vdLayout : vdNamedPrimary
    {
        vdEntities mEntities;
        vdPrint mPrinter;
        vdRender mRender;

        public vdLayout() { }
        public vdLayout(vdDocument doc, string name) { SetUnRegisterDocument(doc); Name = name; }

        public vdEntities Entities
        {
            get
            {
                if (mEntities == null) { mEntities = new vdEntities(); mEntities.SetOwner(this); }
                return mEntities;
            }
        }
        public vdViewport ActiveViewPort { get; set; }
        public Color BkColorEx { get; set; } = Color.Black;
        public BaseAction OverAllActiveAction => OverAllActiveActions.Count > 0 ? OverAllActiveActions[OverAllActiveActions.Count - 1] : null;
        public BaseActionList OverAllActiveActions { get; } = new BaseActionList();
        public vdPrint Printer => mPrinter ??= new vdPrint(Document, this);
        public vdRender Render => mRender ??= new vdRender(Document);
        public vdRenderGlobalProperties.SelectionPreviewFlags SelectionPreview { get; set; }

        /// <summary>The topmost visible, undeleted figure within <paramref name="tol"/> of the world point.</summary>
        public vdFigure PickAt(gPoint p, double tol)
        {
            for (int i = Entities.Count - 1; i >= 0; i--)
            {
                vdFigure f = Entities[i];
                if (f == null || f.Deleted || f.visibility != vdFigure.VisibilityEnum.Visible) continue;
                if (SelectionMath.Hits(f, p, tol)) return f;
            }
            return null;
        }

        /// <summary>The topmost visible figure under the pixel point (view matrices are identities in the stand-in).</summary>
        public vdFigure GetEntityFromPoint(Point pixel, int pickSize, bool ignoreLocked)
        {
            var p = Render.View2PixelMatrix.GetInvertion().Transform(new gPoint(pixel.X, pixel.Y));
            double tol = Math.Max(pickSize, 1) * Render.PixelSize;
            for (int i = Entities.Count - 1; i >= 0; i--)
            {
                vdFigure f = Entities[i];
                if (f == null || f.Deleted || f.visibility != vdFigure.VisibilityEnum.Visible) continue;
                if (ignoreLocked && f.Layer != null && f.Layer.Lock) continue;
                if (SelectionMath.Hits(f, p, tol)) return f;
            }
            return null;
        }

        public vdFigure GetInnerEntityFromPoint(out Matrix objectToWorld, out vdFigure owner, Point pixel, int pickSize)
        {
            objectToWorld = new Matrix();
            owner = null;
            var p = Render.View2PixelMatrix.GetInvertion().Transform(new gPoint(pixel.X, pixel.Y));
            double tol = Math.Max(pickSize, 1) * Render.PixelSize;
            for (int i = Entities.Count - 1; i >= 0; i--)
            {
                vdFigure f = Entities[i];
                if (f == null || f.Deleted || !SelectionMath.Hits(f, p, tol)) continue;
                if (f is vdInsert ins)
                {
                    Matrix m = ins.InsertMatrix();
                    Matrix inv = m.GetInvertion();
                    gPoint lp = inv.Transform(p);
                    foreach (vdFigure inner in ins.Block?.Entities ?? new vdEntities())
                        if (inner != null && !inner.Deleted && SelectionMath.Hits(inner, lp, tol / Math.Max(m.ScaleXY(), 1e-12)))
                        {
                            objectToWorld = m;
                            owner = ins;
                            return inner;
                        }
                }
                return f;
            }
            return null;
        }

        /// <summary>The figures inside (or, crossing, touching) the window polygon, with the inserts that own figures found in blocks.</summary>
        public SelectedObjectArray GetTransformedSelectedObjects(gPoints window, bool crossing)
        {
            var r = new SelectedObjectArray();
            foreach (vdFigure f in Entities)
                if (f != null && !f.Deleted) SelectionMath.Collect(f, new Matrix(), new List<SelectedObjectEntity>(), window, crossing, r);
            return r;
        }

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(Name, "Name");
            serializer.Serialize(Entities, "Entities");
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            switch (fieldname)
            {
                case "Name": Name = (string)value; return true;
                case "Entities": Entities.TakeFrom((vdEntities)value); return true;
            }
            return false;
        }
    }
}

namespace MiviTro.Professional.vdObjects
{
    /// <summary>One named extra value of an object.</summary>
    public class vdXProperty : vdObject
    {
        string mName;
        internal vdXProperties mOwner;

        public vdXProperty() { }

        public string Name
        {
            get => mName;
            set
            {
                string old = mName;
                mName = value;
                if (old != value) mOwner?.Rekey(this, old);
            }
        }

        public object PropValue { get; set; }

        public override string ToString() => $"{Name}={PropValue}";
    }
}
