/*
 * Extension methods on an xBIM IModel that create IFC entities in whichever schema the model uses,
 * so callers can build units, project and building, reinforcing bars with swept-disk geometry,
 * curves, placements, shape representations, layers and materials without checking the schema
 * themselves. Each factory checks the model's schema version and creates either the Ifc2x3 class
 * or the Ifc4 class. It then returns that object through the Ifc4 interface, which both classes
 * implement. Most factories return an entity with no attributes set, for the caller to fill. The
 * point and direction overloads set coordinates as the entity is created, and the placement and
 * composite-curve overloads build on the plain factories and link what they create.
 */
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.MeasureResource;
using Xbim.Ifc4.ProductExtension;
using Xbim.Common;
using Xbim.Ifc4.Kernel;
using Xbim.Ifc4.GeometricModelResource;
using Xbim.Ifc4.StructuralElementsDomain;
using Xbim.Ifc4.GeometryResource;
using Xbim.Ifc4.MaterialResource;
using Xbim.Ifc4.RepresentationResource;
using Xbim.Ifc4.PresentationOrganizationResource;
using Melmeren;
using Xbim.Ifc4.GeometricConstraintResource;


namespace ZalreTix {
    /// <summary>
    /// Holds no state; each call adds new entities to model.Instances and never looks up or reuses
    /// an existing one, so calling a factory twice yields two separate instances.
    /// </summary>
    static class ModelInstancesNew {
        internal static IIfcDimensionalExponents NewIfcDimensionalExponents(this IModel model)
        {
            // Only an Ifc2X3 model gets the Ifc2x3 class; every other schema version, plain Ifc4
            // included, gets the Ifc4 class. Every factory below repeats this same test.
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.MeasureResource.IfcDimensionalExponents>();

            return model.Instances.New<IfcDimensionalExponents>();
        }

        /// <summary>
        /// Neither the value component nor the unit is assigned here; the caller must set both
        /// before the measure means anything.
        /// </summary>
        internal static IIfcMeasureWithUnit NewIfcMeasureWithUnit(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.MeasureResource.IfcMeasureWithUnit>();

            return model.Instances.New<IfcMeasureWithUnit>();
        }
        internal static IIfcSIUnit NewIfcSIUnit(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.MeasureResource.IfcSIUnit>();

            return model.Instances.New<IfcSIUnit>();
        }
        /// <summary>
        /// The conversion factor and the dimensions are left unset; a measure-with-unit and
        /// dimensional exponents from the factories above are what the caller would attach.
        /// </summary>
        internal static IIfcConversionBasedUnit NewIfcConversionBasedUnit(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.MeasureResource.IfcConversionBasedUnit>();

            return model.Instances.New<IfcConversionBasedUnit>();
        }
        internal static IIfcDerivedUnit NewIfcDerivedUnit(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.MeasureResource.IfcDerivedUnit>();

            return model.Instances.New<IfcDerivedUnit>();
        }
        /// <summary>
        /// Nothing here adds the element to a derived unit; the caller sets its unit and exponent
        /// and adds it to that unit's Elements.
        /// </summary>
        internal static IIfcDerivedUnitElement NewIfcDerivedUnitElement(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.MeasureResource.IfcDerivedUnitElement>();

            return model.Instances.New<IfcDerivedUnitElement>();
        }
        /// <summary>
        /// Returned with an empty Units list; the caller adds the created units and attaches the
        /// assignment to the project.
        /// </summary>
        internal static IIfcUnitAssignment NewIfcUnitAssignment(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.MeasureResource.IfcUnitAssignment>();

            return model.Instances.New<IfcUnitAssignment>();
        }
        internal static IIfcProject NewIfcProject(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.Kernel.IfcProject>();

            return model.Instances.New<IfcProject>();
        }
        internal static IIfcBuilding NewIfcBuilding(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.ProductExtension.IfcBuilding>();

            return model.Instances.New<IfcBuilding>();
        }
        internal static IIfcReinforcingBar NewIfcReinforcingBar(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.StructuralElementsDomain.IfcReinforcingBar>();

            return model.Instances.New<IfcReinforcingBar>();
        }
        /// <summary>
        /// Directrix, radius and parameters are left to the caller; the line, polyline and
        /// composite-curve factories below can supply the directrix.
        /// </summary>
        internal static IIfcSweptDiskSolid NewIfcSweptDiskSolid(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.GeometricModelResource.IfcSweptDiskSolid>();

            return model.Instances.New<IfcSweptDiskSolid>();
        }
        internal static IIfcLine NewIfcLine(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.GeometryResource.IfcLine>();

            return model.Instances.New<IfcLine>();
        }
        internal static IIfcPolyline NewIfcPolyline(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.GeometryResource.IfcPolyline>();

            return model.Instances.New<IfcPolyline>();
        }
        /// <summary>
        /// Context, identifier, type and items are all unset; the caller fills them and adds the
        /// representation to a product definition shape.
        /// </summary>
        internal static IIfcShapeRepresentation NewIfcShapeRepresentation(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.RepresentationResource.IfcShapeRepresentation>();

            return model.Instances.New<IfcShapeRepresentation>();
        }
        internal static IIfcProductDefinitionShape NewIfcProductDefinitionShape(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.RepresentationResource.IfcProductDefinitionShape>();

            return model.Instances.New<IfcProductDefinitionShape>();
        }
        /// <summary>
        /// The layer starts with no name and no assigned items; the caller adds representations to
        /// AssignedItems.
        /// </summary>
        internal static IIfcPresentationLayerAssignment NewIfcPresentationLayerAssignment(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.PresentationOrganizationResource.IfcPresentationLayerAssignment>();

            return model.Instances.New<IfcPresentationLayerAssignment>();
        }

        /// <summary>
        /// Coordinates are set inside the creation callback, so the point carries them from the
        /// moment it exists; SetXY gives a two-dimensional point.
        /// </summary>
        internal static IIfcCartesianPoint NewIfcCartesianPoint(this IModel model, double x, double y) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.GeometryResource.IfcCartesianPoint>(pt => pt.SetXY(x, y));

            return model.Instances.New<IfcCartesianPoint>(pt => pt.SetXY(x, y));
        }

        /// <summary>
        /// SetXYZ makes the point three-dimensional, which 3D placements require for their
        /// Location.
        /// </summary>
        internal static IIfcCartesianPoint NewIfcCartesianPoint(this IModel model, double x, double y, double z) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.GeometryResource.IfcCartesianPoint>(pt => pt.SetXYZ(x, y, z));

            return model.Instances.New<IfcCartesianPoint>(pt => pt.SetXYZ(x, y, z));
        }

        /// <summary>
        /// Only the source's coordinates are read, and a new independent point is created in model.
        /// For a source with Dim 2 holding (1, 2), the 2D overload yields (1, 2). Any other Dim
        /// takes the 3D route, so a source (1, 2, 3) yields (1, 2, 3).
        /// </summary>
        internal static IIfcCartesianPoint NewIfcCartesianPoint(this IModel model, IIfcCartesianPoint koordQuelle) {
            if (koordQuelle.Dim == 2) return NewIfcCartesianPoint(model, koordQuelle.X, koordQuelle.Y);
            return NewIfcCartesianPoint(model, koordQuelle.X, koordQuelle.Y, koordQuelle.Z);
        }

        /// <summary>
        /// RelativePlacement and PlacementRelTo are both left unset; the matrix overload below
        /// fills RelativePlacement.
        /// </summary>
        internal static IIfcLocalPlacement NewIfcLocalPlacement(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.GeometricConstraintResource.IfcLocalPlacement>();

            return model.Instances.New<IfcLocalPlacement>();
        }

        /// <summary>
        /// Turns a transform into a local placement by creating an empty placement and a 3D axis
        /// placement, filling the axis placement from the matrix and linking the two.
        /// </summary>
        internal static IIfcLocalPlacement NewIfcLocalPlacement(this IModel model, in Matrix4x4 placement) {

            var lokalePlacement = model.NewIfcLocalPlacement();
            var placement3D = model.NewIfcAxis2Placement3D();

            // The point comes from the matrix's Offset and is created in this same model, so the
            // placement never references an entity of another model.
            placement3D.Location = placement.Offset().ToIfcCartesianPt(model);
            // Only two axes are stored: the column selected by QuaternaryNumSys.X becomes
            // RefDirection and the one selected by QuaternaryNumSys.Z becomes Axis. IFC derives
            // the remaining Y axis from these two, so the matrix's Y column is not read.
            placement3D.RefDirection = placement.Spalte<Vektor3D>(QuaternaryNumSys.X).ToIfcDirection(model);
            placement3D.Axis = placement.Spalte<Vektor3D>(QuaternaryNumSys.Z).ToIfcDirection(model);

            // PlacementRelTo stays unset, so under IFC rules this placement is relative to the
            // world coordinate system unless the caller sets a parent placement.
            lokalePlacement.RelativePlacement = placement3D;
            return lokalePlacement;
        }

        internal static IIfcAxis2Placement3D NewIfcAxis2Placement3D(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.GeometryResource.IfcAxis2Placement3D>();

            return model.Instances.New<IfcAxis2Placement3D>();
        }

        internal static IIfcAxis2Placement2D NewIfcAxis2Placement2D(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.GeometryResource.IfcAxis2Placement2D>();

            return model.Instances.New<IfcAxis2Placement2D>();
        }

        /// <summary>
        /// Orientation and Magnitude are both left for the caller to set.
        /// </summary>
        internal static IIfcVector NewIfcVector(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.GeometryResource.IfcVector>();

            return model.Instances.New<IfcVector>();
        }

        /// <summary>
        /// Components are stored exactly as given; nothing here normalises them, so the caller
        /// decides whether they are unit length.
        /// </summary>
        internal static IIfcDirection NewIfcDirection(this IModel model, double x, double y) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.GeometryResource.IfcDirection>(pt => pt.SetXY(x, y));

            return model.Instances.New<IfcDirection>(pt => pt.SetXY(x, y));
        }


        /// <summary>
        /// The three-component form is what Axis and RefDirection of a 3D axis placement take.
        /// </summary>
        internal static IIfcDirection NewIfcDirection(this IModel model, double x, double y, double z) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.GeometryResource.IfcDirection>(pt => pt.SetXYZ(x, y, z));

            return model.Instances.New<IfcDirection>(pt => pt.SetXYZ(x, y, z));
        }

        internal static IIfcCompositeCurve NewIfcCompositeCurve(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.GeometryResource.IfcCompositeCurve>();

            return model.Instances.New<IfcCompositeCurve>();
        }

        /// <summary>
        /// Creates the curve through the plain factory above, so the schema check happens there.
        /// </summary>
        internal static IIfcCompositeCurve NewIfcCompositeCurve(this IModel model, System.Collections.Generic.IList<IIfcCompositeCurveSegment> segments) {
            var kurve = model.NewIfcCompositeCurve();
            // Segments are appended in list order, and that order is the order in which the curve
            // is traversed. An empty list leaves the curve with no segments.
            kurve.Segments.AddRange(segments);
            return kurve;
        }

        /// <summary>
        /// Transition, SameSense and ParentCurve are unset; a trimmed curve or polyline from these
        /// factories is a typical parent curve.
        /// </summary>
        internal static IIfcCompositeCurveSegment NewIfcCompositeCurveSegment(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.GeometryResource.IfcCompositeCurveSegment>();

            return model.Instances.New<IfcCompositeCurveSegment>();
        }

        /// <summary>
        /// Basis curve, trims and sense are unset; a circle from the factory below can serve as the
        /// basis for an arc.
        /// </summary>
        internal static IIfcTrimmedCurve NewIfcTrimmedCurve(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.GeometryResource.IfcTrimmedCurve>();

            return model.Instances.New<IfcTrimmedCurve>();
        }

        /// <summary>
        /// Position and Radius are left unset; the caller provides a placement and a positive
        /// radius.
        /// </summary>
        internal static IIfcCircle NewIfcCircle(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.GeometryResource.IfcCircle>();

            return model.Instances.New<IfcCircle>();
        }

        /// <summary>
        /// The layer set, its layers and their materials come from the next factories; the caller
        /// links them through ForLayerSet, MaterialLayers and Material.
        /// </summary>
        internal static IIfcMaterialLayerSetUsage NewIfcMaterialLayerSetUsage(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.MaterialResource.IfcMaterialLayerSetUsage>();

            return model.Instances.New<IfcMaterialLayerSetUsage>();
        }

        internal static IIfcMaterialLayerSet NewIfcMaterialLayerSet(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.MaterialResource.IfcMaterialLayerSet>();

            return model.Instances.New<IfcMaterialLayerSet>();
        }
        internal static IIfcMaterialLayer NewIfcMaterialLayer(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.MaterialResource.IfcMaterialLayer>();

            return model.Instances.New<IfcMaterialLayer>();
        }
        internal static IIfcMaterial NewIfcMaterial(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.MaterialResource.IfcMaterial>();

            return model.Instances.New<IfcMaterial>();
        }
        /// <summary>
        /// The relation starts with no related objects and no material; the caller sets both to
        /// attach a material or layer-set usage to elements.
        /// </summary>
        internal static IIfcRelAssociatesMaterial NewIfcRelAssociatesMaterial(this IModel model) {
            if (model.SchemaVersion == Xbim.Common.Step21.XbimSchemaVersion.Ifc2X3)
                return model.Instances.New<Xbim.Ifc2x3.ProductExtension.IfcRelAssociatesMaterial>();

            return model.Instances.New<IfcRelAssociatesMaterial>();
        }
    }
}
