// Stand-in for the IFC4 entity classes of Xbim.Ifc4 (Xbim.Essentials): kernel, product extension,
// building elements, reinforcement, relationships and properties. Attributes are read and written by
// name (layouts in SchemaLayouts.cs); inverse relations are found among the model's instances.
using Xbim.Common;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.MeasureResource;
using Xbim.Ifc4.UtilityResource;

namespace Xbim.Ifc4.Kernel
{
    /// <summary>
    /// IfcRoot here has no OwnerHistory property, unlike the IfcRoot of Xbim.Ifc4, which has one.
    /// </summary>
    public abstract class IfcRoot : PersistEntity, IIfcRoot
    {
        public IfcGloballyUniqueId GlobalId { get => Get<IfcGloballyUniqueId>(); set => Set(value); }
        public IfcLabel? Name { get => Get<IfcLabel?>(); set => Set(value); }
        public IfcText? Description { get => Get<IfcText?>(); set => Set(value); }

        /// <summary>A new root entity gets its own GlobalId.</summary>
        internal override void Initialize() => GlobalId = IfcGloballyUniqueId.NewId();
    }

    public abstract class IfcObjectDefinition : IfcRoot, IIfcObjectDefinition
    {
        public IEnumerable<IIfcRelAggregates> IsDecomposedBy => Referencing<IIfcRelAggregates>(r => r.RelatingObject);

        public IIfcMaterialSelect Material
            => Referencing<IIfcRelAssociatesMaterial>(r => r.RelatedObjects).Select(r => r.RelatingMaterial).FirstOrDefault()!;

        protected IEnumerable<T> Decomposition<T>() => IsDecomposedBy.SelectMany(r => r.RelatedObjects).OfType<T>();
    }

    public abstract class IfcObject : IfcObjectDefinition, IIfcObject
    {
        public IEnumerable<IIfcRelDefinesByType> IsTypedBy => Referencing<IIfcRelDefinesByType>(r => r.RelatedObjects);

        /// <summary>Property sets related to the object through IfcRelDefinesByProperties.</summary>
        public IEnumerable<IIfcPropertySet> PropertySets
            => Referencing<IIfcRelDefinesByProperties>(r => r.RelatedObjects).Select(r => r.RelatingPropertyDefinition).OfType<IIfcPropertySet>();
    }

    public abstract class IfcContext : IfcObjectDefinition, IIfcContext
    {
        public IfcLabel? LongName { get => Get<IfcLabel?>(); set => Set(value); }
        /// <summary>
        /// This is typed as a set of geometric contexts, where Xbim.Ifc4 declares
        /// RepresentationContexts as IItemSet&lt;IIfcRepresentationContext&gt;.
        /// </summary>
        public IItemSet<IIfcGeometricRepresentationContext> RepresentationContexts => Get<IItemSet<IIfcGeometricRepresentationContext>>();
        public IIfcUnitAssignment UnitsInContext { get => Get<IIfcUnitAssignment>(); set => Set(value); }
    }

    public class IfcProject : IfcContext, IIfcProject
    {
        public IEnumerable<IIfcSite> Sites => Decomposition<IIfcSite>();

        /// <summary>Buildings aggregated under the project or under one of its sites.</summary>
        public IEnumerable<IIfcBuilding> Buildings
            => Decomposition<IIfcBuilding>().Concat(Sites.SelectMany(s => s.IsDecomposedBy.SelectMany(r => r.RelatedObjects).OfType<IIfcBuilding>()));
    }

    public abstract class IfcProduct : IfcObject, IIfcProduct
    {
        public IIfcObjectPlacement ObjectPlacement { get => Get<IIfcObjectPlacement>(); set => Set(value); }
        public IIfcProductRepresentation Representation { get => Get<IIfcProductRepresentation>(); set => Set(value); }
    }

    /// <summary>
    /// This has none of the IFC4 attributes of IfcTypeObject, such as ApplicableOccurrence and
    /// HasPropertySets, which Xbim.Ifc4 exposes.
    /// </summary>
    public abstract class IfcTypeObject : IfcObjectDefinition, IIfcTypeObject { }

    public abstract class IfcRelationship : IfcRoot, IIfcRelationship { }

    public class IfcRelAggregates : IfcRelationship, IIfcRelAggregates
    {
        public IIfcObjectDefinition RelatingObject { get => Get<IIfcObjectDefinition>(); set => Set(value); }
        public IItemSet<IIfcObjectDefinition> RelatedObjects => Get<IItemSet<IIfcObjectDefinition>>();
    }

    public class IfcRelDefinesByType : IfcRelationship, IIfcRelDefinesByType
    {
        public IItemSet<IIfcObject> RelatedObjects => Get<IItemSet<IIfcObject>>();
        public IIfcTypeObject RelatingType { get => Get<IIfcTypeObject>(); set => Set(value); }
    }

    public class IfcRelDefinesByProperties : IfcRelationship, IIfcRelDefinesByProperties
    {
        public IItemSet<IIfcObjectDefinition> RelatedObjects => Get<IItemSet<IIfcObjectDefinition>>();
        /// <summary>
        /// This is typed as IIfcPropertySetDefinition. Xbim.Ifc4 declares it as
        /// IIfcPropertySetDefinitionSelect, which also admits a set of property set definitions.
        /// </summary>
        public IIfcPropertySetDefinition RelatingPropertyDefinition { get => Get<IIfcPropertySetDefinition>(); set => Set(value); }
    }

    public abstract class IfcPropertySetDefinition : IfcRoot, IIfcPropertySetDefinition { }

    public class IfcPropertySet : IfcPropertySetDefinition, IIfcPropertySet
    {
        public IItemSet<IIfcProperty> HasProperties => Get<IItemSet<IIfcProperty>>();
    }
}

namespace Xbim.Ifc4.PropertyResource
{
    public abstract class IfcProperty : PersistEntity, IIfcProperty
    {
        public IfcIdentifier Name { get => Get<IfcIdentifier>(); set => Set(value); }
        public IfcText? Description { get => Get<IfcText?>(); set => Set(value); }
    }

    public class IfcPropertySingleValue : IfcProperty, IIfcPropertySingleValue
    {
        public IIfcValue NominalValue { get => Get<IIfcValue>(); set => Set(value); }
    }
}

namespace Xbim.Ifc4.ProductExtension
{
    using Xbim.Ifc4.Kernel;

    public abstract class IfcElement : IfcProduct, IIfcElement
    {
        public IfcIdentifier? Tag { get => Get<IfcIdentifier?>(); set => Set(value); }
        public IEnumerable<IIfcRelVoidsElement> HasOpenings => Referencing<IIfcRelVoidsElement>(r => r.RelatingBuildingElement);
    }

    public abstract class IfcBuildingElement : IfcElement, IIfcBuildingElement { }

    public class IfcElementAssembly : IfcElement, IIfcElementAssembly { }

    public abstract class IfcFeatureElement : IfcElement, IIfcFeatureElement { }

    public abstract class IfcFeatureElementSubtraction : IfcFeatureElement, IIfcFeatureElementSubtraction
    {
        public IIfcRelVoidsElement VoidsElements => Referencing<IIfcRelVoidsElement>(r => r.RelatedOpeningElement).FirstOrDefault()!;
    }

    public class IfcOpeningElement : IfcFeatureElementSubtraction, IIfcOpeningElement { }

    public class IfcOpeningStandardCase : IfcOpeningElement { }

    public abstract class IfcElementComponent : IfcElement { }

    public abstract class IfcSpatialElement : IfcProduct, IIfcSpatialElement
    {
        public IfcLabel? LongName { get => Get<IfcLabel?>(); set => Set(value); }
        public IEnumerable<IIfcRelContainedInSpatialStructure> ContainsElements => Referencing<IIfcRelContainedInSpatialStructure>(r => r.RelatingStructure);

        /// <summary>Puts the product into this structure's containment relation (made if there is none).</summary>
        public void AddElement(IIfcProduct product)
        {
            var rel = ContainsElements.FirstOrDefault()
                ?? Model.Instances.New<IfcRelContainedInSpatialStructure>(r => r.RelatingStructure = this);
            rel.RelatedElements.Add(product);
        }
    }

    public abstract class IfcSpatialStructureElement : IfcSpatialElement, IIfcSpatialStructureElement { }

    public class IfcSite : IfcSpatialStructureElement, IIfcSite { }

    public class IfcBuilding : IfcSpatialStructureElement, IIfcBuilding
    {
        public IIfcPostalAddress BuildingAddress { get => Get<IIfcPostalAddress>(); set => Set(value); }
        public IEnumerable<IIfcBuildingStorey> BuildingStoreys => Decomposition<IIfcBuildingStorey>();
        public IEnumerable<IIfcBuilding> Buildings => Decomposition<IIfcBuilding>();
    }

    public class IfcBuildingStorey : IfcSpatialStructureElement, IIfcBuildingStorey
    {
        public IfcLengthMeasure? Elevation { get => Get<IfcLengthMeasure?>(); set => Set(value); }
    }

    public class IfcGrid : IfcProduct, IIfcGrid
    {
        public IItemSet<IIfcGridAxis> UAxes => Get<IItemSet<IIfcGridAxis>>();
        public IItemSet<IIfcGridAxis> VAxes => Get<IItemSet<IIfcGridAxis>>();
        public IItemSet<IIfcGridAxis> WAxes => Get<IItemSet<IIfcGridAxis>>();
    }

    public class IfcRelContainedInSpatialStructure : IfcRelationship, IIfcRelContainedInSpatialStructure
    {
        public IItemSet<IIfcProduct> RelatedElements => Get<IItemSet<IIfcProduct>>();
        public IIfcSpatialElement RelatingStructure { get => Get<IIfcSpatialElement>(); set => Set(value); }
    }

    public class IfcRelVoidsElement : IfcRelationship, IIfcRelVoidsElement
    {
        public IIfcElement RelatingBuildingElement { get => Get<IIfcElement>(); set => Set(value); }
        public IIfcFeatureElementSubtraction RelatedOpeningElement { get => Get<IIfcFeatureElementSubtraction>(); set => Set(value); }
    }

    public class IfcRelAssociatesMaterial : IfcRelationship, IIfcRelAssociatesMaterial
    {
        public IItemSet<IIfcDefinitionSelect> RelatedObjects => Get<IItemSet<IIfcDefinitionSelect>>();
        public IIfcMaterialSelect RelatingMaterial { get => Get<IIfcMaterialSelect>(); set => Set(value); }
    }

    public abstract class IfcTypeProduct : IfcTypeObject { }

    public abstract class IfcElementType : IfcTypeProduct { }
}

namespace Xbim.Ifc4.SharedBldgElements
{
    using Xbim.Ifc4.ProductExtension;

    /// <summary>
    /// IfcSlab, IfcWall and IfcBuildingElementProxy here have no PredefinedType property, which
    /// their Xbim.Ifc4 classes have.
    /// </summary>
    public class IfcSlab : IfcBuildingElement, IIfcSlab { }
    public class IfcSlabStandardCase : IfcSlab { }
    public class IfcSlabElementedCase : IfcSlab { }
    public class IfcWall : IfcBuildingElement, IIfcWall { }
    public class IfcWallStandardCase : IfcWall { }
    public class IfcWallElementedCase : IfcWall { }
    public class IfcBuildingElementProxy : IfcBuildingElement, IIfcBuildingElementProxy { }

    /// <summary>An element of a kind the stand-in has no class for (beam, column, door ...).</summary>
    internal sealed class IfcElementOther : IfcBuildingElement { }

    public abstract class IfcBuildingElementType : IfcElementType { }
    public class IfcSlabType : IfcBuildingElementType, IIfcSlabType { }
    public class IfcWallType : IfcBuildingElementType, IIfcWallType { }
}

namespace Xbim.Ifc4.StructuralElementsDomain
{
    using Xbim.Ifc4.ProductExtension;

    public abstract class IfcReinforcingElement : IfcElementComponent, IIfcReinforcingElement
    {
        public IfcLabel? SteelGrade { get => Get<IfcLabel?>(); set => Set(value); }
    }

    public class IfcReinforcingBar : IfcReinforcingElement, IIfcReinforcingBar
    {
        public IfcPositiveLengthMeasure? NominalDiameter { get => Get<IfcPositiveLengthMeasure?>(); set => Set(value); }
        /// <summary>
        /// This is a plain double? here, where Xbim.Ifc4 types CrossSectionArea as IfcAreaMeasure?.
        /// </summary>
        public double? CrossSectionArea { get => Get<double?>(); set => Set(value); }
        public IfcPositiveLengthMeasure? BarLength { get => Get<IfcPositiveLengthMeasure?>(); set => Set(value); }
        public IfcReinforcingBarTypeEnum? PredefinedType { get => Get<IfcReinforcingBarTypeEnum?>(); set => Set(value); }
        public IfcReinforcingBarSurfaceEnum? BarSurface { get => Get<IfcReinforcingBarSurfaceEnum?>(); set => Set(value); }
    }

    public class IfcReinforcingMesh : IfcReinforcingElement, IIfcReinforcingMesh
    {
        /// <summary>
        /// These mesh attributes are get-only in this stub, while Xbim.Ifc4 gives each of them a
        /// setter as well.
        /// </summary>
        public IfcPositiveLengthMeasure? MeshLength => Get<IfcPositiveLengthMeasure?>();
        public IfcPositiveLengthMeasure? MeshWidth => Get<IfcPositiveLengthMeasure?>();
        public IfcPositiveLengthMeasure? LongitudinalBarNominalDiameter => Get<IfcPositiveLengthMeasure?>();
        public IfcPositiveLengthMeasure? TransverseBarNominalDiameter => Get<IfcPositiveLengthMeasure?>();
        public IfcPositiveLengthMeasure? LongitudinalBarSpacing => Get<IfcPositiveLengthMeasure?>();
        public IfcPositiveLengthMeasure? TransverseBarSpacing => Get<IfcPositiveLengthMeasure?>();
    }

    public class IfcVoidingFeature : IfcFeatureElementSubtraction, IIfcVoidingFeature { }
}

namespace Xbim.Ifc4.ActorResource
{
    public class IfcPostalAddress : PersistEntity, IIfcPostalAddress
    {
        public IItemSet<IfcLabel> AddressLines => Get<IItemSet<IfcLabel>>();
        public IfcLabel? Town { get => Get<IfcLabel?>(); set => Set(value); }
        public IfcLabel? PostalCode { get => Get<IfcLabel?>(); set => Set(value); }
        public IfcLabel? Country { get => Get<IfcLabel?>(); set => Set(value); }

        public override string ToString()
            => string.Join(", ", AddressLines.Select(l => l.ToString()).Append($"{PostalCode} {Town}".Trim()).Append(Country?.ToString() ?? "").Where(s => s.Length > 0));
    }
}
