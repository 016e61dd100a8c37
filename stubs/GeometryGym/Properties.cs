// Stand-in for GeometryGym.Ifc's property, quantity, measure, unit, material, address and document
// entities (GeometryGymIFC), written in the attribute order of IFC4 and IFC2X3.
using IfcStep;

namespace GeometryGym.Ifc
{
    public enum IfcUnitEnum { AREAUNIT, LENGTHUNIT, MASSUNIT }
    public enum IfcSIPrefix { KILO, MILLI }
    public enum IfcSIUnitName { GRAM, METRE, SQUARE_METRE }

    /// <summary>A value of a property: written as a typed parameter, e.g. IFCLABEL('x').</summary>
    public interface IfcValue
    {
        internal StepTyped Step { get; }
    }

    public abstract class IfcMeasureValue(double measure) : IfcValue
    {
        public double Measure { get; } = measure;
        StepTyped IfcValue.Step => new(GetType().Name.ToUpperInvariant(), Measure);
    }

    public class IfcLengthMeasure(double value) : IfcMeasureValue(value) { }
    public class IfcAreaMeasure(double value) : IfcMeasureValue(value) { }
    public class IfcMassMeasure(double value) : IfcMeasureValue(value) { }
    public class IfcCountMeasure(double value) : IfcMeasureValue(value) { }
    public class IfcMonetaryMeasure(double value) : IfcMeasureValue(value) { }
    public class IfcReal(double value) : IfcMeasureValue(value) { }

    public class IfcLabel(string value) : IfcValue
    {
        StepTyped IfcValue.Step => new("IFCLABEL", value);
    }

    public abstract class IfcPropertySetDefinition : IfcRoot, IfcDefinitionSelect
    {
        protected IfcPropertySetDefinition(DatabaseIfc db) : base(db) { }

        private IfcRelDefinesByProperties definesObjects;

        /// <summary>Relates the set to one more object; all objects of the set share one relationship.</summary>
        public void RelateObjectDefinition(IfcObjectDefinition related)
        {
            if (definesObjects == null) definesObjects = new IfcRelDefinesByProperties(related, this);
            else definesObjects.RelatedObjects.Add(related);
        }
    }

    public class IfcPropertySet : IfcPropertySetDefinition
    {
        public IfcPropertySet(DatabaseIfc db, string name) : base(db) => Name = name;

        private readonly List<IfcProperty> properties = [];

        public void AddProperty(IfcProperty property) => properties.Add(property);

        internal override void StepArgs(List<object?> a)
        {
            base.StepArgs(a);
            a.Add(Refs(properties));
        }
    }

    public class IfcElementQuantity : IfcPropertySetDefinition
    {
        public IfcElementQuantity(string name, IEnumerable<IfcPhysicalQuantity> quantities) : this(name, quantities.ToList()) { }

        private IfcElementQuantity(string name, List<IfcPhysicalQuantity> quantities) : base(quantities[0].Database)
        {
            Name = name;
            Quantities = quantities;
        }

        internal readonly List<IfcPhysicalQuantity> Quantities;

        internal override void StepArgs(List<object?> a)
        {
            base.StepArgs(a);
            // MethodOfMeasurement is always written as $ because this stub has no property for it,
            // unlike GeometryGym's IfcElementQuantity, where it can be set.
            a.Add(null); // MethodOfMeasurement
            a.Add(Refs(Quantities));
        }
    }

    public abstract class IfcProperty : BaseClassIfc
    {
        protected IfcProperty(DatabaseIfc db, string name) : base(db) => Name = name;

        public string Name { get; set; }
    }

    public class IfcPropertySingleValue : IfcProperty
    {
        public IfcPropertySingleValue(DatabaseIfc db, string name, IfcValue value, IfcUnit unit) : base(db, name)
        {
            NominalValue = value;
            Unit = unit;
        }

        public IfcPropertySingleValue(DatabaseIfc db, string name, double value) : this(db, name, new IfcReal(value), null) { }

        public IfcPropertySingleValue(DatabaseIfc db, string name, string value) : this(db, name, value == null ? null : new IfcLabel(value), null) { }

        internal readonly IfcValue NominalValue;
        internal readonly IfcUnit Unit;

        internal override void StepArgs(List<object?> a)
        {
            a.Add(Name);
            // Description is always written as $ because this stub's IfcProperty has no
            // Description, unlike GeometryGym's, where a property's description can be set.
            a.Add(null); // Description
            a.Add(NominalValue?.Step);
            a.Add(Ref((BaseClassIfc)Unit));
        }
    }

    public abstract class IfcPhysicalQuantity : BaseClassIfc
    {
        protected IfcPhysicalQuantity(DatabaseIfc db, string name) : base(db) => Name = name;

        public string Name { get; set; }
    }

    public abstract class IfcPhysicalSimpleQuantity : IfcPhysicalQuantity
    {
        protected IfcPhysicalSimpleQuantity(DatabaseIfc db, string name) : base(db, name) { }

        /// <summary>Null: the unit of the project's unit assignment.</summary>
        public IfcNamedUnit Unit { get; set; }
        public abstract IfcMeasureValue MeasureValue { get; }

        internal override void StepArgs(List<object?> a)
        {
            a.Add(Name);
            // Description is always $ here, since this stub's quantities have no Description; in
            // GeometryGym a quantity's description can be set and is written.
            a.Add(null); // Description
            a.Add(Ref(Unit));
            a.Add(MeasureValue.Measure);
            if (!Ifc2x3) a.Add(null); // Formula
        }
    }

    public class IfcQuantityLength(DatabaseIfc db, string name, double length) : IfcPhysicalSimpleQuantity(db, name)
    {
        public double LengthValue { get; set; } = length;
        public override IfcMeasureValue MeasureValue => new IfcLengthMeasure(LengthValue);
    }

    public class IfcQuantityArea(DatabaseIfc db, string name, double area) : IfcPhysicalSimpleQuantity(db, name)
    {
        public double AreaValue { get; set; } = area;
        public override IfcMeasureValue MeasureValue => new IfcAreaMeasure(AreaValue);
    }

    public class IfcQuantityCount(DatabaseIfc db, string name, double count) : IfcPhysicalSimpleQuantity(db, name)
    {
        public double CountValue { get; set; } = count;
        public override IfcMeasureValue MeasureValue => new IfcCountMeasure(CountValue);
    }

    public class IfcQuantityWeight(DatabaseIfc db, string name, double weight) : IfcPhysicalSimpleQuantity(db, name)
    {
        public double WeightValue { get; set; } = weight;
        public override IfcMeasureValue MeasureValue => new IfcMassMeasure(WeightValue);
    }

    public interface IfcUnit { }

    public abstract class IfcNamedUnit : BaseClassIfc, IfcUnit
    {
        protected IfcNamedUnit(DatabaseIfc db) : base(db) { }
    }

    public class IfcSIUnit : IfcNamedUnit
    {
        public IfcSIUnit(DatabaseIfc db, IfcUnitEnum unitType, IfcSIPrefix prefix, IfcSIUnitName name) : base(db)
        {
            UnitType = unitType;
            Prefix = prefix;
            Name = name;
        }

        public IfcUnitEnum UnitType { get; }
        public IfcSIPrefix Prefix { get; }
        public IfcSIUnitName Name { get; }

        internal override void StepArgs(List<object?> a)
        {
            a.Add(StepDerived.Instance); // Dimensions
            a.Add(Enum<IfcUnitEnum>(UnitType));
            a.Add(Enum<IfcSIPrefix>(Prefix));
            a.Add(Enum<IfcSIUnitName>(Name));
        }
    }

    public class IfcMonetaryUnit : BaseClassIfc, IfcUnit
    {
        public IfcMonetaryUnit(DatabaseIfc db, string currency) : base(db) => Currency = currency;

        public string Currency { get; set; }

        internal override void StepArgs(List<object?> a) => a.Add(Currency);
    }

    public class IfcUnitAssignment : BaseClassIfc
    {
        public IfcUnitAssignment(IEnumerable<IfcUnit> units) : this(units.ToList()) { }

        private IfcUnitAssignment(List<IfcUnit> units) : base(((BaseClassIfc)units[0]).Database) => Units = units;

        internal readonly List<IfcUnit> Units;

        internal override void StepArgs(List<object?> a) => a.Add(Refs(Units));
    }

    public interface IfcMaterialSelect { }

    public class IfcMaterial : BaseClassIfc, IfcMaterialSelect
    {
        public IfcMaterial(DatabaseIfc db, string name) : base(db) => Name = name;

        public string Name { get; set; }
        public string Category { get; set; }
        internal IfcRelAssociatesMaterial Associates;

        internal override void StepArgs(List<object?> a)
        {
            a.Add(Name);
            if (Ifc2x3) return;
            // The material's Description is always written as $ because this stub has no such
            // property, unlike GeometryGym's IfcMaterial.
            a.Add(null); // Description
            a.Add(Category);
        }
    }

    public class IfcPostalAddress : BaseClassIfc
    {
        public IfcPostalAddress(DatabaseIfc db) : base(db) { }

        public string Description { get; set; }
        public List<string> AddressLines { get; } = [];
        public string Town { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }

        internal override void StepArgs(List<object?> a)
        {
            var zeilen = AddressLines.Where(z => z != null).ToList();
            // Purpose, UserDefinedPurpose, InternalLocation, PostalBox and Region have no
            // properties in this stub and are always written as $, while GeometryGym's address
            // classes let them be set.
            a.Add(null); // Purpose
            a.Add(Description);
            a.Add(null); // UserDefinedPurpose
            a.Add(null); // InternalLocation
            a.Add(zeilen.Count == 0 ? null : zeilen);
            a.Add(null); // PostalBox
            a.Add(Town);
            a.Add(null); // Region
            a.Add(PostalCode);
            a.Add(Country);
        }
    }

    public interface IfcDocumentSelect { }

    public class IfcDocumentReference : BaseClassIfc, IfcDocumentSelect
    {
        public IfcDocumentReference(DatabaseIfc db) : base(db) { }

        public string Location { get; set; }
        public string Identification { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        internal override void StepArgs(List<object?> a)
        {
            a.Add(Location);
            a.Add(Identification); // ItemReference in IFC2X3
            a.Add(Name);
            if (Ifc2x3) return;
            a.Add(Description);
            a.Add(null); // ReferencedDocument
        }
    }
}
