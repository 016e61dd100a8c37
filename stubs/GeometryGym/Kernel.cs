// Stand-in for GeometryGym.Ifc's kernel and product entities (GeometryGymIFC): project, building,
// elements, reinforcing bars, assemblies and annotations, and the relationships that tie them
// (aggregation, spatial containment, material association). Attributes follow IFC4 and IFC2X3.
namespace GeometryGym.Ifc
{
    public enum IfcAssemblyPlaceEnum { FACTORY }
    public enum IfcElementAssemblyTypeEnum { REINFORCEMENT_UNIT }
    public enum IfcReinforcingBarSurfaceEnum { PLAIN, TEXTURED }

    public interface IfcDefinitionSelect { }

    public abstract class IfcRoot : BaseClassIfc
    {
        protected IfcRoot(DatabaseIfc db) : base(db) { }

        public Guid Guid { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string Description { get; set; }

        internal override void StepArgs(List<object?> a)
        {
            a.Add(GlobalId(Guid));
            a.Add(null); // OwnerHistory
            a.Add(Name);
            a.Add(Description);
        }
    }

    public abstract class IfcObjectDefinition : IfcRoot, IfcDefinitionSelect
    {
        protected IfcObjectDefinition(DatabaseIfc db) : base(db) { }

        private IfcRelAggregates isDecomposedBy;

        /// <summary>Makes this definition the whole that the part is aggregated in.</summary>
        internal void Aggregate(IfcObjectDefinition part) => (isDecomposedBy ??= new IfcRelAggregates(this)).RelatedObjects.Add(part);
    }

    public abstract class IfcObject : IfcObjectDefinition
    {
        protected IfcObject(DatabaseIfc db) : base(db) { }

        internal override void StepArgs(List<object?> a)
        {
            base.StepArgs(a);
            a.Add(null); // ObjectType
        }
    }

    public abstract class IfcContext : IfcObject
    {
        protected IfcContext(DatabaseIfc db) : base(db) { }

        internal List<IfcGeometricRepresentationContext> RepresentationContexts = [];
        internal IfcUnitAssignment UnitsInContext;

        internal override void StepArgs(List<object?> a)
        {
            base.StepArgs(a);
            a.Add(null); // LongName
            a.Add(null); // Phase
            a.Add(Refs(RepresentationContexts));
            a.Add(Ref(UnitsInContext));
        }
    }

    public class IfcRelDeclares
    {
        /// <summary>
        /// The private constructor and empty body mean this stub's IfcRelDeclares cannot be created
        /// from outside and carries no data. As a result, the Declares set of a project stays
        /// empty. In the library it links a context to the definitions it declares.
        /// </summary>
        private IfcRelDeclares() { }
    }

    public class IfcProject : IfcContext
    {
        /// <summary>The project of the database, holding the root spatial element and the model context.</summary>
        public IfcProject(IfcSpatialElement root, string name, IfcUnitAssignment units) : base(root.Database)
        {
            Name = name;
            UnitsInContext = units;
            RepresentationContexts.Add(Database.Factory.GeometricRepresentationContext());
            Aggregate(root);
            Database.Project = this;
        }

        public STEP.SET<IfcRelDeclares> Declares { get; } = new();
    }

    public abstract class IfcProduct : IfcObject
    {
        protected IfcProduct(DatabaseIfc db) : base(db) { }

        /// <summary>A product placed in its host: contained in a spatial element, otherwise aggregated in it.</summary>
        protected IfcProduct(IfcObjectDefinition host, IfcObjectPlacement placement, IfcProductDefinitionShape representation) : base(host.Database)
        {
            ObjectPlacement = placement;
            Representation = representation;
            if (host is IfcSpatialElement raum) raum.Contain(this);
            else host.Aggregate(this);
        }

        public IfcObjectPlacement ObjectPlacement { get; set; }
        public IfcProductDefinitionShape Representation { get; set; }
        internal IfcRelContainedInSpatialStructure ContainedIn;

        internal override void StepArgs(List<object?> a)
        {
            base.StepArgs(a);
            a.Add(Ref(ObjectPlacement));
            a.Add(Ref(Representation));
        }
    }

    public abstract class IfcSpatialElement : IfcProduct
    {
        protected IfcSpatialElement(DatabaseIfc db) : base(db) { }

        public string LongName { get; set; }
        private IfcRelContainedInSpatialStructure containsElements;

        internal void Contain(IfcProduct product)
        {
            containsElements ??= new IfcRelContainedInSpatialStructure(this);
            containsElements.RelatedElements.Add(product);
            product.ContainedIn = containsElements;
        }

        internal override void StepArgs(List<object?> a)
        {
            base.StepArgs(a);
            a.Add(LongName);
            a.Add(new IfcStep.StepEnum("ELEMENT")); // CompositionType of IfcSpatialStructureElement
        }
    }

    public class IfcBuilding : IfcSpatialElement
    {
        public IfcBuilding(DatabaseIfc db, string name) : base(db) => Name = name;

        public IfcPostalAddress BuildingAddress { get; set; }

        internal override void StepArgs(List<object?> a)
        {
            base.StepArgs(a);
            a.Add(null); // ElevationOfRefHeight
            a.Add(null); // ElevationOfTerrain
            a.Add(Ref(BuildingAddress));
        }
    }

    public abstract class IfcElement : IfcProduct
    {
        protected IfcElement(IfcObjectDefinition host, IfcObjectPlacement placement, IfcProductDefinitionShape representation) : base(host, placement, representation) { }

        public string Tag { get; set; }

        /// <summary>Associates the material; all elements of one material share one relationship.</summary>
        public void SetMaterial(IfcMaterialSelect material)
        {
            // This stub casts to IfcMaterial, so any other IfcMaterialSelect throws
            // InvalidCastException here. The library's SetMaterial also accepts material layer
            // sets, profile sets and other material selects.
            var m = (IfcMaterial)material;
            (m.Associates ??= new IfcRelAssociatesMaterial(m)).RelatedObjects.Add(this);
        }

        internal override void StepArgs(List<object?> a)
        {
            base.StepArgs(a);
            a.Add(Tag);
        }
    }

    public class IfcBuildingElementProxy : IfcElement
    {
        public IfcBuildingElementProxy(IfcObjectDefinition host, IfcObjectPlacement placement, IfcProductDefinitionShape representation) : base(host, placement, representation) { }

        internal override void StepArgs(List<object?> a)
        {
            base.StepArgs(a);
            a.Add(null); // PredefinedType (IFC4), CompositionType (IFC2X3)
        }
    }

    public class IfcElementAssembly : IfcElement
    {
        public IfcElementAssembly(IfcObjectDefinition host, IfcAssemblyPlaceEnum place, IfcElementAssemblyTypeEnum type) : base(host, null, null)
        {
            AssemblyPlace = place;
            PredefinedType = type;
        }

        public IfcAssemblyPlaceEnum AssemblyPlace { get; set; }
        public IfcElementAssemblyTypeEnum PredefinedType { get; set; }

        /// <summary>Makes the product a part of the assembly; it leaves the spatial element it was contained in.</summary>
        public void AddElement(IfcProduct product)
        {
            product.ContainedIn?.RelatedElements.Remove(product);
            product.ContainedIn = null;
            Aggregate(product);
        }

        internal override void StepArgs(List<object?> a)
        {
            base.StepArgs(a);
            a.Add(Enum<IfcAssemblyPlaceEnum>(AssemblyPlace));
            a.Add(Enum<IfcElementAssemblyTypeEnum>(PredefinedType));
        }
    }

    public class IfcReinforcingBar : IfcElement
    {
        public IfcReinforcingBar(IfcObjectDefinition host, IfcObjectPlacement placement, IfcProductDefinitionShape representation) : base(host, placement, representation) { }

        public double NominalDiameter { get; set; } = double.NaN;
        public double CrossSectionArea { get; set; } = double.NaN;
        public double BarLength { get; set; } = double.NaN;
        public IfcReinforcingBarSurfaceEnum? BarSurface { get; set; }

        internal override void StepArgs(List<object?> a)
        {
            base.StepArgs(a);
            // The stub has no SteelGrade property and always writes it as unset, whereas the
            // library's reinforcing elements let a steel grade be set.
            a.Add(null); // SteelGrade
            a.Add(Real(NominalDiameter));
            a.Add(Real(CrossSectionArea));
            a.Add(Real(BarLength));
            // IFC4: PredefinedType (optional); IFC2X3: BarRole (required).
            a.Add(Ifc2x3 ? new IfcStep.StepEnum("NOTDEFINED") : null);
            a.Add(Enum(BarSurface));
        }
    }

    public class IfcAnnotation : IfcProduct
    {
        public IfcAnnotation(IfcObjectDefinition host, IfcObjectPlacement placement, IfcProductDefinitionShape representation) : base(host, placement, representation) { }
    }

    public abstract class IfcRelationship : IfcRoot
    {
        protected IfcRelationship(DatabaseIfc db) : base(db) { }
    }

    public class IfcRelAggregates : IfcRelationship
    {
        internal IfcRelAggregates(IfcObjectDefinition whole) : base(whole.Database) => RelatingObject = whole;

        internal readonly IfcObjectDefinition RelatingObject;
        internal readonly List<IfcObjectDefinition> RelatedObjects = [];
        internal override bool Written => RelatedObjects.Count > 0;

        internal override void StepArgs(List<object?> a)
        {
            base.StepArgs(a);
            a.Add(Ref(RelatingObject));
            a.Add(Refs(RelatedObjects));
        }
    }

    public class IfcRelContainedInSpatialStructure : IfcRelationship
    {
        internal IfcRelContainedInSpatialStructure(IfcSpatialElement structure) : base(structure.Database) => RelatingStructure = structure;

        internal readonly List<IfcProduct> RelatedElements = [];
        internal readonly IfcSpatialElement RelatingStructure;
        internal override bool Written => RelatedElements.Count > 0;

        internal override void StepArgs(List<object?> a)
        {
            base.StepArgs(a);
            a.Add(Refs(RelatedElements));
            a.Add(Ref(RelatingStructure));
        }
    }

    public class IfcRelAssociatesMaterial : IfcRelationship
    {
        internal IfcRelAssociatesMaterial(IfcMaterial material) : base(material.Database) => RelatingMaterial = material;

        internal readonly List<IfcDefinitionSelect> RelatedObjects = [];
        internal readonly IfcMaterial RelatingMaterial;

        internal override void StepArgs(List<object?> a)
        {
            base.StepArgs(a);
            a.Add(Refs(RelatedObjects));
            a.Add(Ref(RelatingMaterial));
        }
    }

    public class IfcRelAssociatesDocument : IfcRelationship
    {
        public IfcRelAssociatesDocument(IfcDefinitionSelect related, IfcDocumentSelect document) : base(((BaseClassIfc)document).Database)
        {
            RelatedObject = related;
            RelatingDocument = document;
        }

        internal readonly IfcDefinitionSelect RelatedObject;
        internal readonly IfcDocumentSelect RelatingDocument;

        internal override void StepArgs(List<object?> a)
        {
            base.StepArgs(a);
            a.Add(Refs([RelatedObject]));
            a.Add(Ref((BaseClassIfc)RelatingDocument));
        }
    }

    public class IfcRelDefinesByProperties : IfcRelationship
    {
        public IfcRelDefinesByProperties(IfcObjectDefinition related, IfcPropertySetDefinition definition) : base(definition.Database)
        {
            RelatedObjects.Add(related);
            RelatingPropertyDefinition = definition;
        }

        internal readonly List<IfcObjectDefinition> RelatedObjects = [];
        internal readonly IfcPropertySetDefinition RelatingPropertyDefinition;

        internal override void StepArgs(List<object?> a)
        {
            base.StepArgs(a);
            a.Add(Refs(RelatedObjects));
            a.Add(Ref(RelatingPropertyDefinition));
        }
    }
}
