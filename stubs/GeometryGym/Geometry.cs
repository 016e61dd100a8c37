// Stand-in for GeometryGym.Ifc's geometry and presentation entities (GeometryGymIFC): points,
// directions, placements, curves, faces, shells, solids, representation contexts, shapes, styles and
// layers, written in the attribute order of IFC4 and IFC2X3.
using IfcStep;

namespace GeometryGym.Ifc
{
    public enum IfcGeometricProjectionEnum { GRAPH_VIEW, MODEL_VIEW, PLAN_VIEW }
    public enum ShapeRepresentationType { Brep, Curve3D, SurfaceModel, SweptSolid }

    /// <summary>What a presentation layer can hold: representations and representation items.</summary>
    public interface IfcLayeredItem
    {
        DatabaseIfc Database { get; }
    }

    public abstract class IfcRepresentationItem : BaseClassIfc, IfcLayeredItem
    {
        protected IfcRepresentationItem(DatabaseIfc db) : base(db) { }

        public IfcStyledItem StyledByItem { get; set; }
    }

    public abstract class IfcGeometricRepresentationItem : IfcRepresentationItem
    {
        protected IfcGeometricRepresentationItem(DatabaseIfc db) : base(db) { }
    }

    public class IfcCartesianPoint : IfcGeometricRepresentationItem
    {
        public IfcCartesianPoint(DatabaseIfc db, double x, double y) : base(db) => Coordinates = [x, y];
        public IfcCartesianPoint(DatabaseIfc db, double x, double y, double z) : base(db) => Coordinates = [x, y, z];

        internal readonly double[] Coordinates;
        public double X => Coordinates[0];
        public double Y => Coordinates[1];
        public double Z => Coordinates.Length > 2 ? Coordinates[2] : 0;

        internal override void StepArgs(List<object?> a) => a.Add(Coordinates);
    }

    public class IfcDirection : IfcGeometricRepresentationItem
    {
        public IfcDirection(DatabaseIfc db, double x, double y, double z) : base(db) => (DirectionRatioX, DirectionRatioY, DirectionRatioZ) = (x, y, z);

        public double DirectionRatioX { get; set; }
        public double DirectionRatioY { get; set; }
        public double DirectionRatioZ { get; set; }

        internal override void StepArgs(List<object?> a) => a.Add(new[] { DirectionRatioX, DirectionRatioY, DirectionRatioZ });
    }

    public class IfcAxis2Placement3D : IfcGeometricRepresentationItem
    {
        public IfcAxis2Placement3D(IfcCartesianPoint location) : base(location.Database) => Location = location;

        public IfcCartesianPoint Location { get; set; }
        public IfcDirection Axis { get; set; }
        public IfcDirection RefDirection { get; set; }

        internal override void StepArgs(List<object?> a)
        {
            a.Add(Ref(Location));
            a.Add(Ref(Axis));
            a.Add(Ref(RefDirection));
        }
    }

    public abstract class IfcObjectPlacement : BaseClassIfc
    {
        protected IfcObjectPlacement(DatabaseIfc db) : base(db) { }
    }

    public class IfcLocalPlacement : IfcObjectPlacement
    {
        public IfcLocalPlacement(IfcAxis2Placement3D relativePlacement) : base(relativePlacement.Database) => RelativePlacement = relativePlacement;

        public IfcAxis2Placement3D RelativePlacement { get; set; }

        internal override void StepArgs(List<object?> a)
        {
            // This stub has no PlacementRelTo attribute and always writes it as unset, so every
            // placement it writes is absolute. The library's IfcLocalPlacement can instead be
            // placed relative to another object placement.
            a.Add(null); // PlacementRelTo
            a.Add(Ref(RelativePlacement));
        }
    }

    public abstract class IfcCurve : IfcGeometricRepresentationItem
    {
        protected IfcCurve(DatabaseIfc db) : base(db) { }
    }

    public abstract class IfcBoundedCurve : IfcCurve
    {
        protected IfcBoundedCurve(DatabaseIfc db) : base(db) { }
    }

    public class IfcPolyline : IfcBoundedCurve
    {
        public IfcPolyline(IEnumerable<IfcCartesianPoint> points) : this(points.ToList()) { }
        private IfcPolyline(List<IfcCartesianPoint> points) : base(points[0].Database) => Points = points;

        internal readonly List<IfcCartesianPoint> Points;

        internal override void StepArgs(List<object?> a) => a.Add(Refs(Points));
    }

    public abstract class IfcTopologicalRepresentationItem : IfcRepresentationItem
    {
        protected IfcTopologicalRepresentationItem(DatabaseIfc db) : base(db) { }
    }

    public abstract class IfcLoop : IfcTopologicalRepresentationItem
    {
        protected IfcLoop(DatabaseIfc db) : base(db) { }
    }

    public class IfcPolyLoop : IfcLoop
    {
        public IfcPolyLoop(IEnumerable<IfcCartesianPoint> polygon) : this(polygon.ToList()) { }
        private IfcPolyLoop(List<IfcCartesianPoint> polygon) : base(polygon[0].Database) => Polygon = polygon;

        internal readonly List<IfcCartesianPoint> Polygon;

        internal override void StepArgs(List<object?> a) => a.Add(Refs(Polygon));
    }

    public class IfcFaceBound : IfcTopologicalRepresentationItem
    {
        public IfcFaceBound(IfcLoop bound, bool orientation) : base(bound.Database) => (Bound, Orientation) = (bound, orientation);

        internal readonly IfcLoop Bound;
        internal readonly bool Orientation;

        internal override void StepArgs(List<object?> a)
        {
            a.Add(Ref(Bound));
            a.Add(Orientation);
        }
    }

    public class IfcFaceOuterBound(IfcLoop bound, bool orientation) : IfcFaceBound(bound, orientation) { }

    public class IfcFace : IfcTopologicalRepresentationItem
    {
        public IfcFace(IEnumerable<IfcFaceBound> bounds) : this(bounds.ToList()) { }
        public IfcFace(IfcFaceOuterBound outer) : this([outer]) { }
        public IfcFace(IfcFaceOuterBound outer, IfcFaceBound inner) : this([outer, inner]) { }
        private IfcFace(List<IfcFaceBound> bounds) : base(bounds[0].Database) => Bounds = bounds;

        internal readonly List<IfcFaceBound> Bounds;

        internal override void StepArgs(List<object?> a) => a.Add(Refs(Bounds));
    }

    public abstract class IfcConnectedFaceSet : IfcTopologicalRepresentationItem
    {
        protected IfcConnectedFaceSet(List<IfcFace> faces) : base(faces[0].Database) => CfsFaces = faces;

        internal readonly List<IfcFace> CfsFaces;

        internal override void StepArgs(List<object?> a) => a.Add(Refs(CfsFaces));
    }

    public class IfcClosedShell(IEnumerable<IfcFace> faces) : IfcConnectedFaceSet(faces.ToList()) { }

    public class IfcOpenShell(IEnumerable<IfcFace> faces) : IfcConnectedFaceSet(faces.ToList()) { }

    public class IfcFacetedBrep : IfcGeometricRepresentationItem
    {
        public IfcFacetedBrep(IfcClosedShell outer) : base(outer.Database) => Outer = outer;

        internal readonly IfcClosedShell Outer;

        internal override void StepArgs(List<object?> a) => a.Add(Ref(Outer));
    }

    public class IfcShellBasedSurfaceModel : IfcGeometricRepresentationItem
    {
        public IfcShellBasedSurfaceModel(IfcConnectedFaceSet shell) : base(shell.Database) => Shell = shell;

        internal readonly IfcConnectedFaceSet Shell;

        internal override void StepArgs(List<object?> a) => a.Add(Refs([Shell]));
    }

    public class IfcSweptDiskSolid : IfcGeometricRepresentationItem
    {
        public IfcSweptDiskSolid(IfcCurve directrix, double radius) : base(directrix.Database) => (Directrix, Radius) = (directrix, radius);

        internal readonly IfcCurve Directrix;
        internal readonly double Radius;
        public double StartParam { get; set; } = double.NaN;
        public double EndParam { get; set; } = double.NaN;

        internal override void StepArgs(List<object?> a)
        {
            a.Add(Ref(Directrix));
            a.Add(Radius);
            // The stub has no InnerRadius, so every swept disk it writes is solid. The library's
            // IfcSweptDiskSolid lets an inner radius be set to make a hollow tube.
            a.Add(null); // InnerRadius
            a.Add(Real(StartParam));
            a.Add(Real(EndParam));
        }
    }

    public abstract class IfcProfileDef : BaseClassIfc
    {
        protected IfcProfileDef(DatabaseIfc db, string name) : base(db) => ProfileName = name;

        public string ProfileName { get; set; }
    }

    public class IfcArbitraryClosedProfileDef : IfcProfileDef
    {
        public IfcArbitraryClosedProfileDef(string name, IfcBoundedCurve outerCurve) : base(outerCurve.Database, name) => OuterCurve = outerCurve;

        internal readonly IfcBoundedCurve OuterCurve;

        internal override void StepArgs(List<object?> a)
        {
            a.Add(new StepEnum("AREA"));
            a.Add(ProfileName);
            a.Add(Ref(OuterCurve));
        }
    }

    public class IfcExtrudedAreaSolid : IfcGeometricRepresentationItem
    {
        /// <summary>Extrudes the profile along the z axis of its position.</summary>
        public IfcExtrudedAreaSolid(IfcProfileDef profile, IfcAxis2Placement3D position, double depth) : base(profile.Database)
        {
            SweptArea = profile;
            Position = position;
            // This stub always extrudes along the z axis of the position. The library's
            // IfcExtrudedAreaSolid also accepts an extrusion direction, and that direction is
            // written in its place.
            ExtrudedDirection = new IfcDirection(Database, 0, 0, 1);
            Depth = depth;
        }

        internal readonly IfcProfileDef SweptArea;
        internal readonly IfcAxis2Placement3D Position;
        internal readonly IfcDirection ExtrudedDirection;
        internal readonly double Depth;

        internal override void StepArgs(List<object?> a)
        {
            a.Add(Ref(SweptArea));
            a.Add(Ref(Position));
            a.Add(Ref(ExtrudedDirection));
            a.Add(Depth);
        }
    }

    public class IfcGeometricRepresentationContext : BaseClassIfc
    {
        public enum GeometricContextIdentifier { Model }

        internal IfcGeometricRepresentationContext(DatabaseIfc db, string contextType, IfcAxis2Placement3D worldCoordinateSystem) : base(db)
        {
            ContextType = contextType;
            WorldCoordinateSystem = worldCoordinateSystem;
        }

        protected IfcGeometricRepresentationContext(DatabaseIfc db) : base(db) { }

        public string ContextIdentifier { get; set; }
        internal string ContextType;
        internal readonly IfcAxis2Placement3D WorldCoordinateSystem;

        internal override void StepArgs(List<object?> a)
        {
            a.Add(ContextIdentifier);
            a.Add(ContextType);
            // The stub writes fixed values: a coordinate space dimension of 3, a precision of
            // 1E-05 and no true north. In the library these are attributes of the context that the
            // caller can set.
            a.Add(3L); // CoordinateSpaceDimension
            a.Add(1E-05); // Precision
            a.Add(Ref(WorldCoordinateSystem));
            a.Add(null); // TrueNorth
        }
    }

    public class IfcGeometricRepresentationSubContext : IfcGeometricRepresentationContext
    {
        public enum SubContextIdentifier { Axis, Body }

        public IfcGeometricRepresentationSubContext(IfcGeometricRepresentationContext parent, IfcGeometricProjectionEnum targetView) : base(parent.Database)
        {
            ParentContext = parent;
            TargetView = targetView;
            ContextType = parent.ContextType;
        }

        internal readonly IfcGeometricRepresentationContext ParentContext;
        internal readonly IfcGeometricProjectionEnum TargetView;

        internal override void StepArgs(List<object?> a)
        {
            a.Add(ContextIdentifier);
            a.Add(ContextType);
            // CoordinateSpaceDimension, Precision, WorldCoordinateSystem and TrueNorth come from the parent.
            for (int i = 0; i < 4; i++) a.Add(StepDerived.Instance);
            a.Add(Ref(ParentContext));
            a.Add(null); // TargetScale
            a.Add(Enum<IfcGeometricProjectionEnum>(TargetView));
            a.Add(null); // UserDefinedTargetView
        }
    }

    public abstract class IfcRepresentation : BaseClassIfc, IfcLayeredItem
    {
        protected IfcRepresentation(DatabaseIfc db) : base(db) { }
    }

    public class IfcShapeRepresentation : IfcRepresentation
    {
        public IfcShapeRepresentation(IfcGeometricRepresentationContext context, IEnumerable<IfcRepresentationItem> items, ShapeRepresentationType type) : base(context.Database)
        {
            ContextOfItems = context;
            // The identifier names the kind of representation: that of a sub-context, otherwise the body.
            RepresentationIdentifier = context is IfcGeometricRepresentationSubContext ? context.ContextIdentifier : "Body";
            RepresentationType = type;
            Items = items.ToList();
        }

        /// <summary>The single item in the body sub-context of the database.</summary>
        public IfcShapeRepresentation(IfcGeometricRepresentationItem item, ShapeRepresentationType type)
            : this(item.Database.Factory.SubContext(IfcGeometricRepresentationSubContext.SubContextIdentifier.Body), [item], type) { }

        internal readonly IfcGeometricRepresentationContext ContextOfItems;
        internal readonly string RepresentationIdentifier;
        internal readonly ShapeRepresentationType RepresentationType;
        internal readonly List<IfcRepresentationItem> Items;

        internal override void StepArgs(List<object?> a)
        {
            a.Add(Ref(ContextOfItems));
            a.Add(RepresentationIdentifier);
            a.Add(RepresentationType.ToString());
            a.Add(Refs(Items));
        }
    }

    public class IfcProductDefinitionShape : BaseClassIfc
    {
        public IfcProductDefinitionShape(IfcShapeRepresentation representation) : base(representation.Database) => Representation = representation;

        internal readonly IfcShapeRepresentation Representation;

        internal override void StepArgs(List<object?> a)
        {
            a.Add(null); // Name
            a.Add(null); // Description
            a.Add(Refs([Representation]));
        }
    }

    public class IfcColourRgb : BaseClassIfc
    {
        public IfcColourRgb(DatabaseIfc db, double red, double green, double blue) : base(db) => (Red, Green, Blue) = (red, green, blue);

        internal readonly double Red, Green, Blue;

        internal override void StepArgs(List<object?> a)
        {
            a.Add(null); // Name
            a.Add(Red);
            a.Add(Green);
            a.Add(Blue);
        }
    }

    public class IfcSurfaceStyleShading : BaseClassIfc
    {
        public IfcSurfaceStyleShading(IfcColourRgb surfaceColour) : base(surfaceColour.Database) => SurfaceColour = surfaceColour;

        internal readonly IfcColourRgb SurfaceColour;

        internal override void StepArgs(List<object?> a)
        {
            a.Add(Ref(SurfaceColour));
            if (!Ifc2x3) a.Add(null); // Transparency (IFC4)
        }
    }

    public class IfcSurfaceStyleRendering(IfcColourRgb surfaceColour) : IfcSurfaceStyleShading(surfaceColour)
    {
        internal override void StepArgs(List<object?> a)
        {
            base.StepArgs(a);
            if (Ifc2x3) a.Add(null); // Transparency (IFC2X3)
            // DiffuseColour, TransmissionColour, DiffuseTransmissionColour, ReflectionColour, SpecularColour, SpecularHighlight
            for (int i = 0; i < 6; i++) a.Add(null);
            a.Add(new StepEnum("NOTDEFINED")); // ReflectanceMethod
        }
    }

    /// <summary>What a styled item can carry.</summary>
    public interface IfcStyleAssignmentSelect { }

    public class IfcSurfaceStyle : BaseClassIfc, IfcStyleAssignmentSelect
    {
        public IfcSurfaceStyle(IfcSurfaceStyleShading shading) : base(shading.Database) => Shading = shading;

        internal readonly IfcSurfaceStyleShading Shading;
        /// <summary>IFC2X3 styles a surface through a presentation style assignment.</summary>
        internal IfcPresentationStyleAssignment Assignment;

        internal override void StepArgs(List<object?> a)
        {
            a.Add(null); // Name
            a.Add(new StepEnum("BOTH")); // Side
            a.Add(Refs([Shading]));
        }
    }

    public class IfcPresentationStyleAssignment : BaseClassIfc, IfcStyleAssignmentSelect
    {
        internal IfcPresentationStyleAssignment(IfcSurfaceStyle style) : base(style.Database) => Style = style;

        internal readonly IfcSurfaceStyle Style;

        internal override void StepArgs(List<object?> a) => a.Add(Refs([Style]));
    }

    public class IfcStyledItem : BaseClassIfc
    {
        public IfcStyledItem(IfcRepresentationItem item, IfcStyleAssignmentSelect style) : base(item.Database)
        {
            Item = item;
            Style = style is IfcSurfaceStyle s && Ifc2x3 ? s.Assignment ??= new IfcPresentationStyleAssignment(s) : style;
            item.StyledByItem = this;
        }

        internal readonly IfcRepresentationItem Item;
        internal readonly IfcStyleAssignmentSelect Style;

        internal override void StepArgs(List<object?> a)
        {
            a.Add(Ref(Item));
            a.Add(Refs([Style]));
            a.Add(null); // Name
        }
    }

    public class IfcPresentationLayerAssignment : BaseClassIfc
    {
        public IfcPresentationLayerAssignment(string name, IEnumerable<IfcLayeredItem> items) : this(name, items.ToList()) { }
        private IfcPresentationLayerAssignment(string name, List<IfcLayeredItem> items) : base(items[0].Database) => (Name, AssignedItems) = (name, items);

        internal readonly string Name;
        internal readonly List<IfcLayeredItem> AssignedItems;

        internal override void StepArgs(List<object?> a)
        {
            a.Add(Name);
            a.Add(null); // Description
            a.Add(Refs(AssignedItems));
            a.Add(null); // Identifier
        }
    }
}
