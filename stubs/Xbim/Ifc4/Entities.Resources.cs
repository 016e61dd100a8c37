// Stand-in for the IFC4 resource entity classes of Xbim.Ifc4 (Xbim.Essentials): placement, representation,
// geometry, topology, profiles, units and materials. Attributes are read and written by name (layouts in
// SchemaLayouts.cs); derived values (X/Y/Z, Dim, P, FullName, TotalThickness) are computed.
using Xbim.Common;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.MeasureResource;

namespace Xbim.Ifc4.GeometricConstraintResource
{
    public abstract class IfcObjectPlacement : PersistEntity, IIfcObjectPlacement { }

    public class IfcLocalPlacement : IfcObjectPlacement, IIfcLocalPlacement
    {
        public IIfcObjectPlacement PlacementRelTo { get => Get<IIfcObjectPlacement>(); set => Set(value); }
        public IIfcAxis2Placement RelativePlacement { get => Get<IIfcAxis2Placement>(); set => Set(value); }
    }

    public class IfcGridAxis : PersistEntity, IIfcGridAxis
    {
        public IfcLabel? AxisTag { get => Get<IfcLabel?>(); set => Set(value); }
        public IIfcCurve AxisCurve { get => Get<IIfcCurve>(); set => Set(value); }
        /// <summary>
        /// SameSense is a plain bool here, where Xbim.Ifc4 types it as the IfcBoolean struct.
        /// </summary>
        public bool SameSense { get => Get<bool>(); set => Set(value); }
    }
}

namespace Xbim.Ifc4.RepresentationResource
{
    public abstract class IfcProductRepresentation : PersistEntity, IIfcProductRepresentation
    {
        public IfcLabel? Name { get => Get<IfcLabel?>(); set => Set(value); }
        public IItemSet<IIfcRepresentation> Representations => Get<IItemSet<IIfcRepresentation>>();
    }

    public class IfcProductDefinitionShape : IfcProductRepresentation, IIfcProductDefinitionShape { }

    public abstract class IfcRepresentation : PersistEntity, IIfcRepresentation
    {
        public IIfcRepresentationContext ContextOfItems { get => Get<IIfcRepresentationContext>(); set => Set(value); }
        public IfcLabel? RepresentationIdentifier { get => Get<IfcLabel?>(); set => Set(value); }
        public IfcLabel? RepresentationType { get => Get<IfcLabel?>(); set => Set(value); }
        public IItemSet<IIfcRepresentationItem> Items => Get<IItemSet<IIfcRepresentationItem>>();
    }

    public class IfcShapeRepresentation : IfcRepresentation, IIfcShapeRepresentation { }

    public abstract class IfcRepresentationContext : PersistEntity, IIfcRepresentationContext
    {
        public IfcLabel? ContextIdentifier { get => Get<IfcLabel?>(); set => Set(value); }
        public IfcLabel? ContextType { get => Get<IfcLabel?>(); set => Set(value); }
    }

    public class IfcGeometricRepresentationContext : IfcRepresentationContext, IIfcGeometricRepresentationContext
    {
        /// <summary>
        /// CoordinateSpaceDimension is a long here and Precision below is a double?, where
        /// Xbim.Ifc4 uses IfcDimensionCount and IfcReal?.
        /// </summary>
        public long CoordinateSpaceDimension { get => Get<long>(); set => Set(value); }
        public double? Precision { get => Get<double?>(); set => Set(value); }
        public IIfcAxis2Placement WorldCoordinateSystem { get => Get<IIfcAxis2Placement>(); set => Set(value); }
    }

    public class IfcRepresentationMap : PersistEntity, IIfcRepresentationMap
    {
        public IIfcAxis2Placement MappingOrigin { get => Get<IIfcAxis2Placement>(); set => Set(value); }
        public IIfcRepresentation MappedRepresentation { get => Get<IIfcRepresentation>(); set => Set(value); }
    }
}

namespace Xbim.Ifc4.PresentationOrganizationResource
{
    public class IfcPresentationLayerAssignment : PersistEntity, IIfcPresentationLayerAssignment
    {
        public IfcLabel Name { get => Get<IfcLabel>(); set => Set(value); }
        /// <summary>
        /// Items are typed as IPersistEntity here, where Xbim.Ifc4 declares AssignedItems as
        /// IItemSet&lt;IIfcLayeredItem&gt;.
        /// </summary>
        public IItemSet<IPersistEntity> AssignedItems => Get<IItemSet<IPersistEntity>>();
    }
}

namespace Xbim.Ifc4.GeometryResource
{
    public abstract class IfcRepresentationItem : PersistEntity, IIfcRepresentationItem { }

    public abstract class IfcGeometricRepresentationItem : IfcRepresentationItem, IIfcGeometricRepresentationItem { }

    public class IfcCartesianPoint : IfcGeometricRepresentationItem, IIfcCartesianPoint
    {
        public IItemSet<IfcLengthMeasure> Coordinates => Get<IItemSet<IfcLengthMeasure>>();
        public double X => Coordinates.Count > 0 ? Coordinates[0] : double.NaN;
        public double Y => Coordinates.Count > 1 ? Coordinates[1] : double.NaN;
        public double Z => Coordinates.Count > 2 ? Coordinates[2] : double.NaN;
        public long Dim => Coordinates.Count;

        public void SetXY(double x, double y)
        {
            Coordinates.Clear();
            Coordinates.AddRange([x, y]);
        }

        public void SetXYZ(double x, double y, double z)
        {
            Coordinates.Clear();
            Coordinates.AddRange([x, y, z]);
        }
    }

    public class IfcDirection : IfcGeometricRepresentationItem, IIfcDirection
    {
        /// <summary>
        /// This is a list of plain doubles here, where Xbim.Ifc4 types DirectionRatios as
        /// IItemSet&lt;IfcReal&gt;.
        /// </summary>
        public IItemSet<double> DirectionRatios => Get<IItemSet<double>>();
        public double X => DirectionRatios.Count > 0 ? DirectionRatios[0] : double.NaN;
        public double Y => DirectionRatios.Count > 1 ? DirectionRatios[1] : double.NaN;
        public double Z => DirectionRatios.Count > 2 ? DirectionRatios[2] : double.NaN;
        public long Dim => DirectionRatios.Count;

        public void SetXY(double x, double y)
        {
            DirectionRatios.Clear();
            DirectionRatios.AddRange([x, y]);
        }

        public void SetXYZ(double x, double y, double z)
        {
            DirectionRatios.Clear();
            DirectionRatios.AddRange([x, y, z]);
        }

        /// <summary>A direction that belongs to no model (the derived axes of a placement).</summary>
        internal static IfcDirection Detached(double x, double y, double z)
        {
            var d = (IfcDirection)Schema.Create(typeof(IfcDirection));
            d.SetXYZ(x, y, z);
            return d;
        }
    }

    public class IfcVector : IfcGeometricRepresentationItem, IIfcVector
    {
        public IIfcDirection Orientation { get => Get<IIfcDirection>(); set => Set(value); }
        public IfcLengthMeasure Magnitude { get => Get<IfcLengthMeasure>(); set => Set(value); }
    }

    public abstract class IfcPlacement : IfcGeometricRepresentationItem, IIfcPlacement
    {
        public IIfcCartesianPoint Location { get => Get<IIfcCartesianPoint>(); set => Set(value); }
    }

    public class IfcAxis2Placement2D : IfcPlacement, IIfcAxis2Placement2D, IfcAxis2Placement
    {
        public IIfcDirection RefDirection { get => Get<IIfcDirection>(); set => Set(value); }

        public List<IIfcDirection> P
        {
            get
            {
                double x = RefDirection?.X ?? 1, y = RefDirection?.Y ?? 0, l = Math.Sqrt(x * x + y * y);
                if (l == 0) (x, y, l) = (1, 0, 1);
                x /= l;
                y /= l;
                return [IfcDirection.Detached(x, y, 0), IfcDirection.Detached(-y, x, 0)];
            }
        }
    }

    public class IfcAxis2Placement3D : IfcPlacement, IIfcAxis2Placement3D, IfcAxis2Placement
    {
        public IIfcDirection Axis { get => Get<IIfcDirection>(); set => Set(value); }
        public IIfcDirection RefDirection { get => Get<IIfcDirection>(); set => Set(value); }

        /// <summary>Z is Axis (default 0,0,1); X is RefDirection (default 1,0,0) made normal to Z; Y = Z × X.</summary>
        public List<IIfcDirection> P
        {
            get
            {
                var (x, y, z) = Axes();
                return [IfcDirection.Detached(x.X, x.Y, x.Z), IfcDirection.Detached(y.X, y.Y, y.Z), IfcDirection.Detached(z.X, z.Y, z.Z)];
            }
        }

        internal (Common.Geometry.XbimVector3D x, Common.Geometry.XbimVector3D y, Common.Geometry.XbimVector3D z) Axes()
        {
            static Common.Geometry.XbimVector3D V(IIfcDirection? d, double x, double y, double z)
                => d is null ? new(x, y, z) : new(d.X, d.Y, d.Dim > 2 ? d.Z : 0);
            var zAxis = V(Axis, 0, 0, 1).Normalized();
            var r = V(RefDirection, 1, 0, 0);
            double dot = Common.Geometry.XbimVector3D.DotProduct(r, zAxis);
            var xAxis = new Common.Geometry.XbimVector3D(r.X - dot * zAxis.X, r.Y - dot * zAxis.Y, r.Z - dot * zAxis.Z).Normalized();
            if (xAxis.Length == 0) xAxis = Math.Abs(zAxis.X) < 0.9 ? new(1, 0, 0) : new(0, 1, 0);
            var yAxis = Common.Geometry.XbimVector3D.CrossProduct(zAxis, xAxis);
            return (xAxis, yAxis, zAxis);
        }
    }

    public abstract class IfcCurve : IfcGeometricRepresentationItem, IIfcCurve { }

    public abstract class IfcBoundedCurve : IfcCurve, IIfcBoundedCurve { }

    public class IfcPolyline : IfcBoundedCurve, IIfcPolyline
    {
        public IItemSet<IIfcCartesianPoint> Points => Get<IItemSet<IIfcCartesianPoint>>();
    }

    public class IfcCompositeCurve : IfcBoundedCurve, IIfcCompositeCurve
    {
        public IItemSet<IIfcCompositeCurveSegment> Segments => Get<IItemSet<IIfcCompositeCurveSegment>>();
        /// <summary>
        /// SelfIntersect is a bool? here, where Xbim.Ifc4 types it as the IfcLogical struct.
        /// </summary>
        public bool? SelfIntersect { get => Get<bool?>(); set => Set(value); }

        internal override void Initialize() => SelfIntersect = false;
    }

    public class IfcCompositeCurveSegment : IfcGeometricRepresentationItem, IIfcCompositeCurveSegment
    {
        public IfcTransitionCode Transition { get => Get<IfcTransitionCode>(); set => Set(value); }
        /// <summary>
        /// SameSense is a plain bool here, where Xbim.Ifc4 declares it as IfcBoolean.
        /// </summary>
        public bool SameSense { get => Get<bool>(); set => Set(value); }
        public IIfcCurve ParentCurve { get => Get<IIfcCurve>(); set => Set(value); }
    }

    public class IfcTrimmedCurve : IfcBoundedCurve, IIfcTrimmedCurve
    {
        public IIfcCurve BasisCurve { get => Get<IIfcCurve>(); set => Set(value); }
        public IItemSet<IIfcTrimmingSelect> Trim1 => Get<IItemSet<IIfcTrimmingSelect>>();
        public IItemSet<IIfcTrimmingSelect> Trim2 => Get<IItemSet<IIfcTrimmingSelect>>();
        /// <summary>
        /// SenseAgreement is a plain bool here, where Xbim.Ifc4 declares it as IfcBoolean.
        /// </summary>
        public bool SenseAgreement { get => Get<bool>(); set => Set(value); }
        public IfcTrimmingPreference MasterRepresentation { get => Get<IfcTrimmingPreference>(); set => Set(value); }
    }

    public abstract class IfcConic : IfcCurve, IIfcConic
    {
        public IIfcAxis2Placement Position { get => Get<IIfcAxis2Placement>(); set => Set(value); }
    }

    public class IfcCircle : IfcConic, IIfcCircle
    {
        public IfcPositiveLengthMeasure Radius { get => Get<IfcPositiveLengthMeasure>(); set => Set(value); }
    }

    public class IfcLine : IfcCurve, IIfcLine
    {
        public IIfcCartesianPoint Pnt { get => Get<IIfcCartesianPoint>(); set => Set(value); }
        public IIfcVector Dir { get => Get<IIfcVector>(); set => Set(value); }
    }

    public abstract class IfcCartesianPointList : IfcGeometricRepresentationItem, IIfcCartesianPointList
    {
        public abstract long Dim { get; }
    }

    public class IfcCartesianPointList2D : IfcCartesianPointList, IIfcCartesianPointList2D
    {
        public IItemSet<IItemSet<IfcLengthMeasure>> CoordList => Get<IItemSet<IItemSet<IfcLengthMeasure>>>();
        public override long Dim => 2;
    }

    public class IfcCartesianPointList3D : IfcCartesianPointList, IIfcCartesianPointList3D
    {
        public IItemSet<IItemSet<IfcLengthMeasure>> CoordList => Get<IItemSet<IItemSet<IfcLengthMeasure>>>();
        public override long Dim => 3;
    }

    public class IfcIndexedPolyCurve : IfcBoundedCurve, IIfcIndexedPolyCurve
    {
        public IIfcCartesianPointList Points { get => Get<IIfcCartesianPointList>(); set => Set(value); }
        public IItemSet<IIfcSegmentIndexSelect> Segments => Get<IItemSet<IIfcSegmentIndexSelect>>();
    }

    public class IfcMappedItem : IfcRepresentationItem, IIfcMappedItem
    {
        public IIfcRepresentationMap MappingSource { get => Get<IIfcRepresentationMap>(); set => Set(value); }
        public IIfcCartesianTransformationOperator MappingTarget { get => Get<IIfcCartesianTransformationOperator>(); set => Set(value); }
    }

    public abstract class IfcCartesianTransformationOperator : IfcGeometricRepresentationItem, IIfcCartesianTransformationOperator
    {
        public IIfcDirection Axis1 { get => Get<IIfcDirection>(); set => Set(value); }
        public IIfcDirection Axis2 { get => Get<IIfcDirection>(); set => Set(value); }
        public IIfcCartesianPoint LocalOrigin { get => Get<IIfcCartesianPoint>(); set => Set(value); }
        /// <summary>
        /// Scale here, and Scale2 and Scale3 further down, are double? in this stub, where
        /// Xbim.Ifc4 types them as IfcReal?.
        /// </summary>
        public double? Scale { get => Get<double?>(); set => Set(value); }
    }

    public class IfcCartesianTransformationOperator2D : IfcCartesianTransformationOperator { }

    public class IfcCartesianTransformationOperator3D : IfcCartesianTransformationOperator, IIfcCartesianTransformationOperator3D
    {
        public IIfcDirection Axis3 { get => Get<IIfcDirection>(); set => Set(value); }
    }

    public class IfcCartesianTransformationOperator3DnonUniform : IfcCartesianTransformationOperator3D, IIfcCartesianTransformationOperator3DnonUniform
    {
        public double? Scale2 { get => Get<double?>(); set => Set(value); }
        public double? Scale3 { get => Get<double?>(); set => Set(value); }
    }
}

namespace Xbim.Ifc4.TopologyResource
{
    using Xbim.Ifc4.GeometryResource;

    public class IfcClosedShell : IfcRepresentationItem, IIfcClosedShell
    {
        public IItemSet<IIfcFace> CfsFaces => Get<IItemSet<IIfcFace>>();
    }

    public class IfcFace : IfcRepresentationItem, IIfcFace
    {
        public IItemSet<IIfcFaceBound> Bounds => Get<IItemSet<IIfcFaceBound>>();
    }

    public class IfcFaceBound : IfcRepresentationItem, IIfcFaceBound
    {
        public IIfcLoop Bound { get => Get<IIfcLoop>(); set => Set(value); }
        /// <summary>
        /// Orientation is a plain bool here, where Xbim.Ifc4 declares it as IfcBoolean.
        /// </summary>
        public bool Orientation { get => Get<bool>(); set => Set(value); }
    }

    public class IfcFaceOuterBound : IfcFaceBound, IIfcFaceOuterBound { }

    public abstract class IfcLoop : IfcRepresentationItem, IIfcLoop { }

    public class IfcPolyLoop : IfcLoop, IIfcPolyLoop
    {
        public IItemSet<IIfcCartesianPoint> Polygon => Get<IItemSet<IIfcCartesianPoint>>();
    }
}

namespace Xbim.Ifc4.GeometricModelResource
{
    using Xbim.Ifc4.GeometryResource;

    public abstract class IfcSolidModel : IfcGeometricRepresentationItem, IIfcSolidModel { }

    public abstract class IfcSweptAreaSolid : IfcSolidModel, IIfcSweptAreaSolid
    {
        public IIfcProfileDef SweptArea { get => Get<IIfcProfileDef>(); set => Set(value); }
        public IIfcAxis2Placement3D Position { get => Get<IIfcAxis2Placement3D>(); set => Set(value); }
    }

    public class IfcExtrudedAreaSolid : IfcSweptAreaSolid, IIfcExtrudedAreaSolid
    {
        public IIfcDirection ExtrudedDirection { get => Get<IIfcDirection>(); set => Set(value); }
        public IfcPositiveLengthMeasure Depth { get => Get<IfcPositiveLengthMeasure>(); set => Set(value); }
    }

    public class IfcSweptDiskSolid : IfcSolidModel, IIfcSweptDiskSolid
    {
        public IIfcCurve Directrix { get => Get<IIfcCurve>(); set => Set(value); }
        public IfcPositiveLengthMeasure Radius { get => Get<IfcPositiveLengthMeasure>(); set => Set(value); }
        public IfcPositiveLengthMeasure? InnerRadius { get => Get<IfcPositiveLengthMeasure?>(); set => Set(value); }
        public IfcParameterValue? StartParam { get => Get<IfcParameterValue?>(); set => Set(value); }
        public IfcParameterValue? EndParam { get => Get<IfcParameterValue?>(); set => Set(value); }
    }

    public abstract class IfcManifoldSolidBrep : IfcSolidModel
    {
        public IIfcClosedShell Outer { get => Get<IIfcClosedShell>(); set => Set(value); }
    }

    public class IfcFacetedBrep : IfcManifoldSolidBrep, IIfcFacetedBrep { }

    public class IfcBooleanResult : IfcGeometricRepresentationItem, IIfcBooleanResult
    {
        public IfcBooleanOperator Operator { get => Get<IfcBooleanOperator>(); set => Set(value); }
        public IIfcBooleanOperand FirstOperand { get => Get<IIfcBooleanOperand>(); set => Set(value); }
        public IIfcBooleanOperand SecondOperand { get => Get<IIfcBooleanOperand>(); set => Set(value); }
    }

    public class IfcBooleanClippingResult : IfcBooleanResult, IIfcBooleanClippingResult { }

    public abstract class IfcTessellatedFaceSet : IfcGeometricRepresentationItem, IIfcTessellatedFaceSet
    {
        public IIfcCartesianPointList3D Coordinates { get => Get<IIfcCartesianPointList3D>(); set => Set(value); }
    }

    public class IfcPolygonalFaceSet : IfcTessellatedFaceSet, IIfcPolygonalFaceSet
    {
        public IfcBoolean? Closed { get => Get<IfcBoolean?>(); set => Set(value); }
        public IItemSet<IIfcIndexedPolygonalFace> Faces => Get<IItemSet<IIfcIndexedPolygonalFace>>();
    }

    public class IfcIndexedPolygonalFace : IfcGeometricRepresentationItem, IIfcIndexedPolygonalFace
    {
        public IItemSet<IfcPositiveInteger> CoordIndex => Get<IItemSet<IfcPositiveInteger>>();
    }

    /// <summary>
    /// This has no InnerCoordIndices attribute, unlike the IfcIndexedPolygonalFaceWithVoids of
    /// Xbim.Ifc4.
    /// </summary>
    public class IfcIndexedPolygonalFaceWithVoids : IfcIndexedPolygonalFace { }
}

namespace Xbim.Ifc4.ProfileResource
{
    /// <summary>
    /// IfcProfileDef here has no ProfileType attribute, which the Xbim.Ifc4 class has.
    /// </summary>
    public abstract class IfcProfileDef : PersistEntity, IIfcProfileDef
    {
        public IfcLabel? ProfileName { get => Get<IfcLabel?>(); set => Set(value); }
    }

    public class IfcArbitraryClosedProfileDef : IfcProfileDef, IIfcArbitraryClosedProfileDef
    {
        public IIfcCurve OuterCurve { get => Get<IIfcCurve>(); set => Set(value); }
    }

    public class IfcArbitraryProfileDefWithVoids : IfcArbitraryClosedProfileDef, IIfcArbitraryProfileDefWithVoids
    {
        public IItemSet<IIfcCurve> InnerCurves => Get<IItemSet<IIfcCurve>>();
    }

    public abstract class IfcParameterizedProfileDef : IfcProfileDef, IIfcParameterizedProfileDef
    {
        public IIfcAxis2Placement2D Position { get => Get<IIfcAxis2Placement2D>(); set => Set(value); }
    }

    public class IfcRectangleProfileDef : IfcParameterizedProfileDef, IIfcRectangleProfileDef
    {
        public IfcPositiveLengthMeasure XDim { get => Get<IfcPositiveLengthMeasure>(); set => Set(value); }
        public IfcPositiveLengthMeasure YDim { get => Get<IfcPositiveLengthMeasure>(); set => Set(value); }
    }

    public class IfcCircleProfileDef : IfcParameterizedProfileDef, IIfcCircleProfileDef
    {
        public IfcPositiveLengthMeasure Radius { get => Get<IfcPositiveLengthMeasure>(); set => Set(value); }
    }
}

namespace Xbim.Ifc4.MeasureResource
{
    public abstract class IfcNamedUnit : PersistEntity, IIfcNamedUnit
    {
        public IIfcDimensionalExponents Dimensions { get => Get<IIfcDimensionalExponents>(); set => Set(value); }
        public IfcUnitEnum UnitType { get => Get<IfcUnitEnum>(); set => Set(value); }
        public abstract string FullName { get; }
    }

    public class IfcSIUnit : IfcNamedUnit, IIfcSIUnit
    {
        public IfcSIUnitName Name { get => Get<IfcSIUnitName>(); set => Set(value); }
        public IfcSIPrefix? Prefix { get => Get<IfcSIPrefix?>(); set => Set(value); }

        /// <summary>Prefix and name, e.g. MILLIMETRE.</summary>
        public override string FullName => $"{Prefix}{Name}";

        /// <summary>The dimensions of an SI unit are derived (*).</summary>
        internal override void Initialize() => Values[Layout.IndexOf(nameof(Dimensions))] = IfcStep.StepDerived.Instance;
    }

    public class IfcConversionBasedUnit : IfcNamedUnit, IIfcConversionBasedUnit
    {
        public IfcLabel Name { get => Get<IfcLabel>(); set => Set(value); }
        public IIfcMeasureWithUnit ConversionFactor { get => Get<IIfcMeasureWithUnit>(); set => Set(value); }
        public override string FullName => Name;
    }

    public class IfcDerivedUnit : PersistEntity, IIfcDerivedUnit
    {
        public IItemSet<IIfcDerivedUnitElement> Elements => Get<IItemSet<IIfcDerivedUnitElement>>();
        public IfcDerivedUnitEnum UnitType { get => Get<IfcDerivedUnitEnum>(); set => Set(value); }
        public IfcLabel? UserDefinedType { get => Get<IfcLabel?>(); set => Set(value); }
    }

    public class IfcDerivedUnitElement : PersistEntity, IIfcDerivedUnitElement
    {
        public IIfcNamedUnit Unit { get => Get<IIfcNamedUnit>(); set => Set(value); }
        public long Exponent { get => Get<long>(); set => Set(value); }
    }

    public class IfcDimensionalExponents : PersistEntity, IIfcDimensionalExponents
    {
        public long LengthExponent { get => Get<long>(); set => Set(value); }
        public long MassExponent { get => Get<long>(); set => Set(value); }
        public long TimeExponent { get => Get<long>(); set => Set(value); }
        public long ElectricCurrentExponent { get => Get<long>(); set => Set(value); }
        public long ThermodynamicTemperatureExponent { get => Get<long>(); set => Set(value); }
        public long AmountOfSubstanceExponent { get => Get<long>(); set => Set(value); }
        public long LuminousIntensityExponent { get => Get<long>(); set => Set(value); }

        /// <summary>All seven exponents are required; a new one starts dimensionless.</summary>
        internal override void Initialize() { for (int i = 0; i < Values.Length; i++) Values[i] = 0L; }
    }

    public class IfcMeasureWithUnit : PersistEntity, IIfcMeasureWithUnit
    {
        public IIfcValue ValueComponent { get => Get<IIfcValue>(); set => Set(value); }
        public IIfcUnit UnitComponent { get => Get<IIfcUnit>(); set => Set(value); }
    }

    public class IfcUnitAssignment : PersistEntity, IIfcUnitAssignment
    {
        public IItemSet<IIfcUnit> Units => Get<IItemSet<IIfcUnit>>();
    }
}

namespace Xbim.Ifc4.MaterialResource
{
    public class IfcMaterial : PersistEntity, IIfcMaterial
    {
        public IfcLabel Name { get => Get<IfcLabel>(); set => Set(value); }
        public IfcText? Description { get => Get<IfcText?>(); set => Set(value); }
        public IfcLabel? Category { get => Get<IfcLabel?>(); set => Set(value); }
    }

    public class IfcMaterialLayer : PersistEntity, IIfcMaterialLayer
    {
        public IIfcMaterial Material { get => Get<IIfcMaterial>(); set => Set(value); }
        /// <summary>
        /// This is typed IfcLengthMeasure here, where Xbim.Ifc4 types LayerThickness as
        /// IfcNonNegativeLengthMeasure.
        /// </summary>
        public IfcLengthMeasure LayerThickness { get => Get<IfcLengthMeasure>(); set => Set(value); }
    }

    public class IfcMaterialLayerSet : PersistEntity, IIfcMaterialLayerSet
    {
        public IItemSet<IIfcMaterialLayer> MaterialLayers => Get<IItemSet<IIfcMaterialLayer>>();
        public IfcLabel? LayerSetName { get => Get<IfcLabel?>(); set => Set(value); }
        public IfcLengthMeasure TotalThickness => MaterialLayers.Sum(l => (double)l.LayerThickness);
    }

    public class IfcMaterialLayerSetUsage : PersistEntity, IIfcMaterialLayerSetUsage
    {
        public IIfcMaterialLayerSet ForLayerSet { get => Get<IIfcMaterialLayerSet>(); set => Set(value); }
    }
}
