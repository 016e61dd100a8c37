// Stand-in for Xbim.Ifc4.Interfaces (Xbim.Essentials): the IFC4 entity interfaces, with only the
// attributes, inverse relations and derived values the callers use. IFC2X3 entities implement them too.
using Xbim.Common;
using Xbim.Common.Geometry;
using Xbim.Ifc4.MeasureResource;
using Xbim.Ifc4.UtilityResource;

namespace Xbim.Ifc4.Interfaces
{
    // Selects
    public interface IIfcValue { }
    public interface IIfcTrimmingSelect { }
    public interface IIfcSegmentIndexSelect { }
    public interface IIfcUnit { }
    public interface IIfcMaterialSelect : IPersistEntity { }
    public interface IIfcDefinitionSelect : IPersistEntity { }
    public interface IIfcBooleanOperand : IPersistEntity { }
    public interface IIfcAxis2Placement : IPersistEntity { }

    // Kernel
    public interface IIfcRoot : IPersistEntity
    {
        IfcGloballyUniqueId GlobalId { get; set; }
        IfcLabel? Name { get; set; }
        IfcText? Description { get; set; }
    }

    public interface IIfcObjectDefinition : IIfcRoot, IIfcDefinitionSelect
    {
        IEnumerable<IIfcRelAggregates> IsDecomposedBy { get; }
        /// <summary>The material assigned through IfcRelAssociatesMaterial, or null.</summary>
        IIfcMaterialSelect Material { get; }
    }

    public interface IIfcObject : IIfcObjectDefinition
    {
        IEnumerable<IIfcRelDefinesByType> IsTypedBy { get; }
    }

    public interface IIfcContext : IIfcObjectDefinition
    {
        IfcLabel? LongName { get; set; }
        IItemSet<IIfcGeometricRepresentationContext> RepresentationContexts { get; }
        IIfcUnitAssignment UnitsInContext { get; set; }
    }

    public interface IIfcProject : IIfcContext
    {
        IEnumerable<IIfcSite> Sites { get; }
        IEnumerable<IIfcBuilding> Buildings { get; }
    }

    public interface IIfcTypeObject : IIfcObjectDefinition { }
    public interface IIfcSlabType : IIfcTypeObject { }
    public interface IIfcWallType : IIfcTypeObject { }

    public interface IIfcProduct : IIfcObject
    {
        IIfcObjectPlacement ObjectPlacement { get; set; }
        IIfcProductRepresentation Representation { get; set; }
    }

    public interface IIfcElement : IIfcProduct
    {
        IfcIdentifier? Tag { get; set; }
        IEnumerable<IIfcRelVoidsElement> HasOpenings { get; }
    }

    public interface IIfcBuildingElement : IIfcElement { }
    public interface IIfcSlab : IIfcBuildingElement { }
    public interface IIfcWall : IIfcBuildingElement { }
    public interface IIfcBuildingElementProxy : IIfcBuildingElement { }
    public interface IIfcElementAssembly : IIfcElement { }
    public interface IIfcFeatureElement : IIfcElement { }

    public interface IIfcFeatureElementSubtraction : IIfcFeatureElement
    {
        IIfcRelVoidsElement VoidsElements { get; }
    }

    public interface IIfcOpeningElement : IIfcFeatureElementSubtraction { }
    public interface IIfcVoidingFeature : IIfcFeatureElementSubtraction { }

    public interface IIfcReinforcingElement : IIfcElement
    {
        IfcLabel? SteelGrade { get; set; }
    }

    public interface IIfcReinforcingBar : IIfcReinforcingElement
    {
        IfcPositiveLengthMeasure? NominalDiameter { get; set; }
        IfcPositiveLengthMeasure? BarLength { get; set; }
        IfcReinforcingBarSurfaceEnum? BarSurface { get; set; }
    }

    public interface IIfcReinforcingMesh : IIfcReinforcingElement
    {
        IfcPositiveLengthMeasure? MeshLength { get; }
        IfcPositiveLengthMeasure? MeshWidth { get; }
        IfcPositiveLengthMeasure? LongitudinalBarNominalDiameter { get; }
        IfcPositiveLengthMeasure? TransverseBarNominalDiameter { get; }
        IfcPositiveLengthMeasure? LongitudinalBarSpacing { get; }
        IfcPositiveLengthMeasure? TransverseBarSpacing { get; }
    }

    public interface IIfcSpatialElement : IIfcProduct
    {
        IEnumerable<IIfcRelContainedInSpatialStructure> ContainsElements { get; }
    }

    public interface IIfcSpatialStructureElement : IIfcSpatialElement { }
    public interface IIfcSite : IIfcSpatialStructureElement { }

    public interface IIfcBuilding : IIfcSpatialStructureElement
    {
        IIfcPostalAddress BuildingAddress { get; set; }
        IEnumerable<IIfcBuildingStorey> BuildingStoreys { get; }
        IEnumerable<IIfcBuilding> Buildings { get; }
    }

    public interface IIfcBuildingStorey : IIfcSpatialStructureElement
    {
        IfcLengthMeasure? Elevation { get; set; }
    }

    public interface IIfcGrid : IIfcProduct
    {
        IItemSet<IIfcGridAxis> UAxes { get; }
        IItemSet<IIfcGridAxis> VAxes { get; }
        IItemSet<IIfcGridAxis> WAxes { get; }
    }

    public interface IIfcGridAxis : IPersistEntity
    {
        IfcLabel? AxisTag { get; set; }
        IIfcCurve AxisCurve { get; set; }
    }

    public interface IIfcPostalAddress : IPersistEntity { }

    // Relationships and properties
    public interface IIfcRelationship : IIfcRoot { }

    /// <summary>
    /// The relations here derive straight from IIfcRelationship. IFC4's intermediate levels, such
    /// as IfcRelDecomposes for aggregation, IfcRelConnects for containment and voids,
    /// IfcRelAssociates and IfcRelDefines, are not declared, so code typed against those levels has
    /// nothing to bind to in this stub.
    /// </summary>
    public interface IIfcRelAggregates : IIfcRelationship
    {
        IIfcObjectDefinition RelatingObject { get; set; }
        IItemSet<IIfcObjectDefinition> RelatedObjects { get; }
    }

    public interface IIfcRelContainedInSpatialStructure : IIfcRelationship
    {
        IItemSet<IIfcProduct> RelatedElements { get; }
        IIfcSpatialElement RelatingStructure { get; set; }
    }

    public interface IIfcRelVoidsElement : IIfcRelationship
    {
        IIfcElement RelatingBuildingElement { get; set; }
        IIfcFeatureElementSubtraction RelatedOpeningElement { get; set; }
    }

    public interface IIfcRelAssociatesMaterial : IIfcRelationship
    {
        IItemSet<IIfcDefinitionSelect> RelatedObjects { get; }
        IIfcMaterialSelect RelatingMaterial { get; set; }
    }

    public interface IIfcRelDefinesByType : IIfcRelationship
    {
        IItemSet<IIfcObject> RelatedObjects { get; }
        IIfcTypeObject RelatingType { get; set; }
    }

    public interface IIfcRelDefinesByProperties : IIfcRelationship
    {
        IItemSet<IIfcObjectDefinition> RelatedObjects { get; }
        IIfcPropertySetDefinition RelatingPropertyDefinition { get; set; }
    }

    /// <summary>
    /// Inherits IIfcRoot directly, without the IfcPropertyDefinition level that IFC4 places between
    /// a property set definition and IfcRoot.
    /// </summary>
    public interface IIfcPropertySetDefinition : IIfcRoot { }

    public interface IIfcPropertySet : IIfcPropertySetDefinition
    {
        IItemSet<IIfcProperty> HasProperties { get; }
    }

    public interface IIfcProperty : IPersistEntity
    {
        IfcIdentifier Name { get; set; }
    }

    public interface IIfcPropertySingleValue : IIfcProperty
    {
        IIfcValue NominalValue { get; set; }
    }

    // Placement and representation
    public interface IIfcObjectPlacement : IPersistEntity { }

    public interface IIfcLocalPlacement : IIfcObjectPlacement
    {
        IIfcObjectPlacement PlacementRelTo { get; set; }
        IIfcAxis2Placement RelativePlacement { get; set; }
    }

    public interface IIfcProductRepresentation : IPersistEntity
    {
        IItemSet<IIfcRepresentation> Representations { get; }
    }

    public interface IIfcProductDefinitionShape : IIfcProductRepresentation { }

    public interface IIfcRepresentationContext : IPersistEntity { }
    public interface IIfcGeometricRepresentationContext : IIfcRepresentationContext { }

    public interface IIfcRepresentation : IPersistEntity
    {
        IIfcRepresentationContext ContextOfItems { get; set; }
        IfcLabel? RepresentationIdentifier { get; set; }
        IfcLabel? RepresentationType { get; set; }
        IItemSet<IIfcRepresentationItem> Items { get; }
    }

    public interface IIfcShapeRepresentation : IIfcRepresentation { }

    public interface IIfcRepresentationMap : IPersistEntity
    {
        IIfcAxis2Placement MappingOrigin { get; set; }
        IIfcRepresentation MappedRepresentation { get; set; }
    }

    public interface IIfcPresentationLayerAssignment : IPersistEntity
    {
        IfcLabel Name { get; set; }
        IItemSet<IPersistEntity> AssignedItems { get; }
    }

    public interface IIfcRepresentationItem : IPersistEntity { }
    public interface IIfcGeometricRepresentationItem : IIfcRepresentationItem { }

    public interface IIfcMappedItem : IIfcRepresentationItem
    {
        IIfcRepresentationMap MappingSource { get; set; }
        IIfcCartesianTransformationOperator MappingTarget { get; set; }
    }

    public interface IIfcCartesianTransformationOperator : IIfcGeometricRepresentationItem
    {
        IIfcDirection Axis1 { get; set; }
        IIfcDirection Axis2 { get; set; }
        IIfcCartesianPoint LocalOrigin { get; set; }
        double? Scale { get; set; }
    }

    public interface IIfcCartesianTransformationOperator3D : IIfcCartesianTransformationOperator
    {
        IIfcDirection Axis3 { get; set; }
    }

    public interface IIfcCartesianTransformationOperator3DnonUniform : IIfcCartesianTransformationOperator3D
    {
        double? Scale2 { get; set; }
        double? Scale3 { get; set; }
    }

    // Geometry
    public interface IIfcCartesianPoint : IIfcGeometricRepresentationItem, IIfcTrimmingSelect
    {
        IItemSet<IfcLengthMeasure> Coordinates { get; }
        double X { get; }
        double Y { get; }
        /// <summary>NaN for a 2D point.</summary>
        double Z { get; }
        long Dim { get; }
    }

    public interface IIfcDirection : IIfcGeometricRepresentationItem
    {
        IItemSet<double> DirectionRatios { get; }
        double X { get; }
        double Y { get; }
        /// <summary>NaN for a 2D direction.</summary>
        double Z { get; }
        long Dim { get; }
    }

    public interface IIfcVector : IIfcGeometricRepresentationItem
    {
        IIfcDirection Orientation { get; set; }
        IfcLengthMeasure Magnitude { get; set; }
    }

    public interface IIfcPlacement : IIfcGeometricRepresentationItem
    {
        IIfcCartesianPoint Location { get; set; }
    }

    public interface IIfcAxis2Placement2D : IIfcPlacement, IIfcAxis2Placement
    {
        IIfcDirection RefDirection { get; set; }
        /// <summary>The two axes, X first.</summary>
        List<IIfcDirection> P { get; }
    }

    public interface IIfcAxis2Placement3D : IIfcPlacement, IIfcAxis2Placement
    {
        IIfcDirection Axis { get; set; }
        IIfcDirection RefDirection { get; set; }
        /// <summary>The three axes X, Y, Z.</summary>
        List<IIfcDirection> P { get; }
    }

    public interface IIfcCurve : IIfcGeometricRepresentationItem { }
    public interface IIfcBoundedCurve : IIfcCurve { }

    public interface IIfcPolyline : IIfcBoundedCurve
    {
        IItemSet<IIfcCartesianPoint> Points { get; }
    }

    public interface IIfcCompositeCurve : IIfcBoundedCurve
    {
        IItemSet<IIfcCompositeCurveSegment> Segments { get; }
    }

    public interface IIfcCompositeCurveSegment : IIfcGeometricRepresentationItem
    {
        IfcTransitionCode Transition { get; set; }
        bool SameSense { get; set; }
        IIfcCurve ParentCurve { get; set; }
    }

    public interface IIfcTrimmedCurve : IIfcBoundedCurve
    {
        IIfcCurve BasisCurve { get; set; }
        IItemSet<IIfcTrimmingSelect> Trim1 { get; }
        IItemSet<IIfcTrimmingSelect> Trim2 { get; }
        bool SenseAgreement { get; set; }
        IfcTrimmingPreference MasterRepresentation { get; set; }
    }

    public interface IIfcConic : IIfcCurve
    {
        IIfcAxis2Placement Position { get; set; }
    }

    public interface IIfcCircle : IIfcConic
    {
        IfcPositiveLengthMeasure Radius { get; set; }
    }

    public interface IIfcLine : IIfcCurve
    {
        IIfcCartesianPoint Pnt { get; set; }
        IIfcVector Dir { get; set; }
    }

    public interface IIfcCartesianPointList : IIfcGeometricRepresentationItem
    {
        long Dim { get; }
    }

    public interface IIfcCartesianPointList2D : IIfcCartesianPointList
    {
        IItemSet<IItemSet<IfcLengthMeasure>> CoordList { get; }
    }

    public interface IIfcCartesianPointList3D : IIfcCartesianPointList
    {
        IItemSet<IItemSet<IfcLengthMeasure>> CoordList { get; }
    }

    public interface IIfcIndexedPolyCurve : IIfcBoundedCurve
    {
        IIfcCartesianPointList Points { get; set; }
        IItemSet<IIfcSegmentIndexSelect> Segments { get; }
    }

    /// <summary>
    /// In IFC4 both the tessellated face set and the indexed polygonal face derive from
    /// IfcTessellatedItem. This stub leaves that level out and derives them from
    /// IIfcGeometricRepresentationItem directly.
    /// </summary>
    public interface IIfcTessellatedFaceSet : IIfcGeometricRepresentationItem
    {
        IIfcCartesianPointList3D Coordinates { get; set; }
    }

    public interface IIfcPolygonalFaceSet : IIfcTessellatedFaceSet
    {
        IfcBoolean? Closed { get; set; }
        IItemSet<IIfcIndexedPolygonalFace> Faces { get; }
    }

    public interface IIfcIndexedPolygonalFace : IIfcGeometricRepresentationItem
    {
        IItemSet<IfcPositiveInteger> CoordIndex { get; }
    }

    public interface IIfcSolidModel : IIfcGeometricRepresentationItem, IIfcBooleanOperand { }

    public interface IIfcSweptAreaSolid : IIfcSolidModel
    {
        IIfcProfileDef SweptArea { get; set; }
        IIfcAxis2Placement3D Position { get; set; }
    }

    public interface IIfcExtrudedAreaSolid : IIfcSweptAreaSolid
    {
        IIfcDirection ExtrudedDirection { get; set; }
        IfcPositiveLengthMeasure Depth { get; set; }
    }

    public interface IIfcSweptDiskSolid : IIfcSolidModel
    {
        IIfcCurve Directrix { get; set; }
        IfcPositiveLengthMeasure Radius { get; set; }
    }

    /// <summary>
    /// Outer sits directly on the faceted brep here. In IFC4 it belongs to IfcManifoldSolidBrep,
    /// which sits between the brep and the solid model, and this stub does not declare it.
    /// </summary>
    public interface IIfcFacetedBrep : IIfcSolidModel
    {
        IIfcClosedShell Outer { get; set; }
    }

    /// <summary>
    /// Derives straight from IIfcRepresentationItem here. In the IFC4 schema a closed shell is a
    /// connected face set under IfcTopologicalRepresentationItem, and this stub declares neither
    /// level, so nothing can test for or cast to them. The face, face bound, loop and poly loop
    /// interfaces below skip that level in the same way.
    /// </summary>
    public interface IIfcClosedShell : IIfcRepresentationItem
    {
        IItemSet<IIfcFace> CfsFaces { get; }
    }

    public interface IIfcFace : IIfcRepresentationItem
    {
        IItemSet<IIfcFaceBound> Bounds { get; }
    }

    public interface IIfcFaceBound : IIfcRepresentationItem
    {
        IIfcLoop Bound { get; set; }
        bool Orientation { get; set; }
    }

    public interface IIfcFaceOuterBound : IIfcFaceBound { }
    public interface IIfcLoop : IIfcRepresentationItem { }

    public interface IIfcPolyLoop : IIfcLoop
    {
        IItemSet<IIfcCartesianPoint> Polygon { get; }
    }

    public interface IIfcBooleanResult : IIfcGeometricRepresentationItem, IIfcBooleanOperand
    {
        IIfcBooleanOperand FirstOperand { get; set; }
        IIfcBooleanOperand SecondOperand { get; set; }
    }

    public interface IIfcBooleanClippingResult : IIfcBooleanResult { }

    public interface IIfcProfileDef : IPersistEntity { }

    public interface IIfcArbitraryClosedProfileDef : IIfcProfileDef
    {
        IIfcCurve OuterCurve { get; set; }
    }

    public interface IIfcArbitraryProfileDefWithVoids : IIfcArbitraryClosedProfileDef
    {
        IItemSet<IIfcCurve> InnerCurves { get; }
    }

    public interface IIfcParameterizedProfileDef : IIfcProfileDef
    {
        IIfcAxis2Placement2D Position { get; set; }
    }

    public interface IIfcRectangleProfileDef : IIfcParameterizedProfileDef
    {
        IfcPositiveLengthMeasure XDim { get; set; }
        IfcPositiveLengthMeasure YDim { get; set; }
    }

    public interface IIfcCircleProfileDef : IIfcParameterizedProfileDef
    {
        IfcPositiveLengthMeasure Radius { get; set; }
    }

    // Units
    public interface IIfcNamedUnit : IIfcUnit, IPersistEntity
    {
        IIfcDimensionalExponents Dimensions { get; set; }
        IfcUnitEnum UnitType { get; set; }
        /// <summary>The unit's name in words, e.g. MILLIMETRE or inch.</summary>
        string FullName { get; }
    }

    public interface IIfcSIUnit : IIfcNamedUnit
    {
        IfcSIUnitName Name { get; set; }
        IfcSIPrefix? Prefix { get; set; }
    }

    public interface IIfcConversionBasedUnit : IIfcNamedUnit
    {
        IfcLabel Name { get; set; }
        IIfcMeasureWithUnit ConversionFactor { get; set; }
    }

    public interface IIfcDerivedUnit : IIfcUnit, IPersistEntity
    {
        IItemSet<IIfcDerivedUnitElement> Elements { get; }
        IfcDerivedUnitEnum UnitType { get; set; }
        IfcLabel? UserDefinedType { get; set; }
    }

    public interface IIfcDerivedUnitElement : IPersistEntity
    {
        IIfcNamedUnit Unit { get; set; }
        long Exponent { get; set; }
    }

    public interface IIfcDimensionalExponents : IPersistEntity
    {
        long LengthExponent { get; set; }
        long MassExponent { get; set; }
        long TimeExponent { get; set; }
        long ElectricCurrentExponent { get; set; }
        long ThermodynamicTemperatureExponent { get; set; }
        long AmountOfSubstanceExponent { get; set; }
        long LuminousIntensityExponent { get; set; }
    }

    public interface IIfcMeasureWithUnit : IPersistEntity
    {
        IIfcValue ValueComponent { get; set; }
        IIfcUnit UnitComponent { get; set; }
    }

    public interface IIfcUnitAssignment : IPersistEntity
    {
        IItemSet<IIfcUnit> Units { get; }
    }

    // Materials
    public interface IIfcMaterial : IIfcMaterialSelect
    {
        IfcLabel Name { get; set; }
        IfcText? Description { get; set; }
        IfcLabel? Category { get; set; }
    }

    public interface IIfcMaterialLayer : IIfcMaterialSelect
    {
        IIfcMaterial Material { get; set; }
        IfcLengthMeasure LayerThickness { get; set; }
    }

    public interface IIfcMaterialLayerSet : IIfcMaterialSelect
    {
        IItemSet<IIfcMaterialLayer> MaterialLayers { get; }
        /// <summary>The sum of the layer thicknesses.</summary>
        IfcLengthMeasure TotalThickness { get; }
    }

    public interface IIfcMaterialLayerSetUsage : IIfcMaterialSelect
    {
        IIfcMaterialLayerSet ForLayerSet { get; set; }
    }

    /// <summary>Solids of a representation item (Xbim.Geometry's engine).</summary>
    public interface IXbimGeometryEngine
    {
        /// <summary>
        /// Only this boolean-result overload is declared here. The Xbim.Geometry engine interface
        /// also declares many other creation methods, for solids, faces, curves and shapes from
        /// other representation items.
        /// </summary>
        IXbimSolidSet CreateSolidSet(IIfcBooleanResult boolOp, Microsoft.Extensions.Logging.ILogger? logger = null);
    }

    // Enumerations
    public enum IfcTransitionCode { DISCONTINUOUS, CONTINUOUS, CONTSAMEGRADIENT, CONTSAMEGRADIENTSAMECURVATURE }
    public enum IfcTrimmingPreference { CARTESIAN, PARAMETER, UNSPECIFIED }
    public enum IfcReinforcingBarSurfaceEnum { PLAIN, TEXTURED }
    public enum IfcReinforcingBarRoleEnum { MAIN, SHEAR, LIGATURE, STUD, PUNCHING, EDGE, RING, ANCHORING, USERDEFINED, NOTDEFINED }
    public enum IfcReinforcingBarTypeEnum { ANCHORING, EDGE, LIGATURE, MAIN, PUNCHING, RING, SHEAR, STUD, USERDEFINED, NOTDEFINED }
    public enum IfcBooleanOperator { UNION, INTERSECTION, DIFFERENCE }
    public enum IfcSIPrefix { EXA, PETA, TERA, GIGA, MEGA, KILO, HECTO, DECA, DECI, CENTI, MILLI, MICRO, NANO, PICO, FEMTO, ATTO }

    public enum IfcSIUnitName
    {
        AMPERE, BECQUEREL, CANDELA, COULOMB, CUBIC_METRE, DEGREE_CELSIUS, FARAD, GRAM, GRAY, HENRY, HERTZ, JOULE, KELVIN, LUMEN, LUX,
        METRE, MOLE, NEWTON, OHM, PASCAL, RADIAN, SECOND, SIEMENS, SIEVERT, SQUARE_METRE, STERADIAN, TESLA, VOLT, WATT, WEBER,
    }

    public enum IfcUnitEnum
    {
        ABSORBEDDOSEUNIT, AMOUNTOFSUBSTANCEUNIT, AREAUNIT, DOSEEQUIVALENTUNIT, ELECTRICCAPACITANCEUNIT, ELECTRICCHARGEUNIT,
        ELECTRICCONDUCTANCEUNIT, ELECTRICCURRENTUNIT, ELECTRICRESISTANCEUNIT, ELECTRICVOLTAGEUNIT, ENERGYUNIT, FORCEUNIT, FREQUENCYUNIT,
        ILLUMINANCEUNIT, INDUCTANCEUNIT, LENGTHUNIT, LUMINOUSFLUXUNIT, LUMINOUSINTENSITYUNIT, MAGNETICFLUXDENSITYUNIT, MAGNETICFLUXUNIT,
        MASSUNIT, PLANEANGLEUNIT, POWERUNIT, PRESSUREUNIT, RADIOACTIVITYUNIT, SOLIDANGLEUNIT, THERMODYNAMICTEMPERATUREUNIT, TIMEUNIT,
        VOLUMEUNIT, USERDEFINED,
    }

    public enum IfcDerivedUnitEnum
    {
        ANGULARVELOCITYUNIT, AREADENSITYUNIT, COMPOUNDPLANEANGLEUNIT, DYNAMICVISCOSITYUNIT, HEATFLUXDENSITYUNIT, INTEGERCOUNTRATEUNIT,
        ISOTHERMALMOISTURECAPACITYUNIT, KINEMATICVISCOSITYUNIT, LINEARVELOCITYUNIT, MASSDENSITYUNIT, MASSFLOWRATEUNIT, MOISTUREDIFFUSIVITYUNIT,
        MOLECULARWEIGHTUNIT, SPECIFICHEATCAPACITYUNIT, THERMALADMITTANCEUNIT, THERMALCONDUCTANCEUNIT, THERMALRESISTANCEUNIT,
        THERMALTRANSMITTANCEUNIT, VAPORPERMEABILITYUNIT, VOLUMETRICFLOWRATEUNIT, ROTATIONALFREQUENCYUNIT, TORQUEUNIT, MOMENTOFINERTIAUNIT,
        LINEARMOMENTUNIT, LINEARFORCEUNIT, PLANARFORCEUNIT, MODULUSOFELASTICITYUNIT, SHEARMODULUSUNIT, LINEARSTIFFNESSUNIT,
        ROTATIONALSTIFFNESSUNIT, MODULUSOFSUBGRADEREACTIONUNIT, ACCELERATIONUNIT, CURVATUREUNIT, HEATINGVALUEUNIT, IONCONCENTRATIONUNIT,
        LUMINOUSINTENSITYDISTRIBUTIONUNIT, MASSPERLENGTHUNIT, MODULUSOFLINEARSUBGRADEREACTIONUNIT, MODULUSOFROTATIONALSUBGRADEREACTIONUNIT,
        PHUNIT, ROTATIONALMASSUNIT, SECTIONAREAINTEGRALUNIT, SECTIONMODULUSUNIT, SOUNDPOWERLEVELUNIT, SOUNDPOWERUNIT,
        SOUNDPRESSURELEVELUNIT, SOUNDPRESSUREUNIT, TEMPERATUREGRADIENTUNIT, TEMPERATURERATEOFCHANGEUNIT, THERMALEXPANSIONCOEFFICIENTUNIT,
        WARPINGCONSTANTUNIT, WARPINGMOMENTUNIT, USERDEFINED,
    }
}
