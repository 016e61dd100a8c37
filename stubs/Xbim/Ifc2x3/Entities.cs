// Stand-in for the IFC2X3 entity classes of Xbim.Ifc2x3 (Xbim.Essentials) that the callers name. Each is
// its IFC4 class read and written with the IFC2X3 attribute layout (SchemaLayouts.Ifc2x3).
namespace Xbim.Ifc2x3.GeometricConstraintResource
{
    /// <summary>
    /// Each class here derives from its IFC4 namesake and so passes IFC4 type tests. In
    /// Xbim.Essentials, IFC2X3 classes have their own hierarchy and share only the IIfc interfaces
    /// with IFC4.
    /// </summary>
    public class IfcLocalPlacement : Xbim.Ifc4.GeometricConstraintResource.IfcLocalPlacement { }
}

namespace Xbim.Ifc2x3.GeometricModelResource
{
    public class IfcSweptDiskSolid : Xbim.Ifc4.GeometricModelResource.IfcSweptDiskSolid { }
}

namespace Xbim.Ifc2x3.GeometryResource
{
    public class IfcAxis2Placement2D : Xbim.Ifc4.GeometryResource.IfcAxis2Placement2D { }
    public class IfcAxis2Placement3D : Xbim.Ifc4.GeometryResource.IfcAxis2Placement3D { }
    public class IfcCartesianPoint : Xbim.Ifc4.GeometryResource.IfcCartesianPoint { }
    public class IfcCircle : Xbim.Ifc4.GeometryResource.IfcCircle { }
    public class IfcCompositeCurve : Xbim.Ifc4.GeometryResource.IfcCompositeCurve { }
    public class IfcCompositeCurveSegment : Xbim.Ifc4.GeometryResource.IfcCompositeCurveSegment { }
    public class IfcDirection : Xbim.Ifc4.GeometryResource.IfcDirection { }
    public class IfcLine : Xbim.Ifc4.GeometryResource.IfcLine { }
    public class IfcPolyline : Xbim.Ifc4.GeometryResource.IfcPolyline { }
    public class IfcTrimmedCurve : Xbim.Ifc4.GeometryResource.IfcTrimmedCurve { }
    public class IfcVector : Xbim.Ifc4.GeometryResource.IfcVector { }
}

namespace Xbim.Ifc2x3.Kernel
{
    public class IfcProject : Xbim.Ifc4.Kernel.IfcProject { }
}

namespace Xbim.Ifc2x3.MaterialResource
{
    public class IfcMaterial : Xbim.Ifc4.MaterialResource.IfcMaterial { }
    public class IfcMaterialLayer : Xbim.Ifc4.MaterialResource.IfcMaterialLayer { }
    public class IfcMaterialLayerSet : Xbim.Ifc4.MaterialResource.IfcMaterialLayerSet { }
    public class IfcMaterialLayerSetUsage : Xbim.Ifc4.MaterialResource.IfcMaterialLayerSetUsage { }
}

namespace Xbim.Ifc2x3.MeasureResource
{
    public class IfcConversionBasedUnit : Xbim.Ifc4.MeasureResource.IfcConversionBasedUnit { }
    public class IfcDerivedUnit : Xbim.Ifc4.MeasureResource.IfcDerivedUnit { }
    public class IfcDerivedUnitElement : Xbim.Ifc4.MeasureResource.IfcDerivedUnitElement { }
    public class IfcDimensionalExponents : Xbim.Ifc4.MeasureResource.IfcDimensionalExponents { }
    public class IfcMeasureWithUnit : Xbim.Ifc4.MeasureResource.IfcMeasureWithUnit { }
    public class IfcSIUnit : Xbim.Ifc4.MeasureResource.IfcSIUnit { }
    public class IfcUnitAssignment : Xbim.Ifc4.MeasureResource.IfcUnitAssignment { }
}

namespace Xbim.Ifc2x3.PresentationOrganizationResource
{
    public class IfcPresentationLayerAssignment : Xbim.Ifc4.PresentationOrganizationResource.IfcPresentationLayerAssignment { }
}

namespace Xbim.Ifc2x3.ProductExtension
{
    public class IfcBuilding : Xbim.Ifc4.ProductExtension.IfcBuilding { }
    public class IfcRelAssociatesMaterial : Xbim.Ifc4.ProductExtension.IfcRelAssociatesMaterial { }
}

namespace Xbim.Ifc2x3.RepresentationResource
{
    public class IfcProductDefinitionShape : Xbim.Ifc4.RepresentationResource.IfcProductDefinitionShape { }
    public class IfcShapeRepresentation : Xbim.Ifc4.RepresentationResource.IfcShapeRepresentation { }
}

namespace Xbim.Ifc2x3.StructuralElementsDomain
{
    public class IfcReinforcingBar : Xbim.Ifc4.StructuralElementsDomain.IfcReinforcingBar
    {
        /// <summary>
        /// This is typed with the IFC4 interface enum and is nullable. Xbim's IFC2X3 class types
        /// BarRole with its own IFC2X3 enum and does not make it nullable.
        /// </summary>
        public Xbim.Ifc4.Interfaces.IfcReinforcingBarRoleEnum? BarRole { get => Get<Xbim.Ifc4.Interfaces.IfcReinforcingBarRoleEnum?>(); set => Set(value); }
    }

    public class IfcReinforcingMesh : Xbim.Ifc4.StructuralElementsDomain.IfcReinforcingMesh { }
}
