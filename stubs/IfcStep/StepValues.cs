// Stand-in code shared by the IFC replacements (for Xbim's and GeometryGym's STEP layer): the values of
// an ISO 10303-21 exchange file. A value is one of: null ($), StepDerived.Instance (*), long, double,
// string, bool (.T./.F.), StepEnum (.NAME.), StepRef (#n), StepTyped (TYPE(value)), StepBinary ("..."),
// or a List<object?> of values.
namespace IfcStep;

/// <summary>A reference to another instance, #Id.</summary>
public readonly record struct StepRef(int Id)
{
    public override string ToString() => "#" + Id;
}

/// <summary>An enumeration value such as .MILLI. (the name without dots, upper case). .T. and .F. are read as bool.</summary>
public sealed record StepEnum(string Name);

/// <summary>A typed value inside a select, e.g. IFCLABEL('x') or IFCLENGTHMEASURE(2.5).</summary>
public sealed record StepTyped(string Type, object? Value);

/// <summary>A binary value, written as "hex digits".</summary>
public sealed record StepBinary(string Hex);

/// <summary>The derived value *.</summary>
public sealed class StepDerived
{
    public static readonly StepDerived Instance = new();
    private StepDerived() { }
    public override string ToString() => "*";
}

/// <summary>One entity instance: #Id=TYPE(Args). A complex instance #Id=(A(..)B(..)) has Type "" and one StepTyped per part.</summary>
public sealed class StepInstance(int id, string type, List<object?> args)
{
    public int Id { get; set; } = id;
    /// <summary>Upper-case entity name, e.g. IFCWALL.</summary>
    public string Type { get; set; } = type;
    public List<object?> Args { get; } = args;
}

/// <summary>The HEADER section: FILE_DESCRIPTION, FILE_NAME and FILE_SCHEMA.</summary>
public sealed class StepHeader
{
    public List<string> Description { get; set; } = ["ViewDefinition [CoordinationView]"];
    public string ImplementationLevel { get; set; } = "2;1";
    public string Name { get; set; } = "";
    public string TimeStamp { get; set; } = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
    public List<string> Author { get; set; } = [""];
    public List<string> Organization { get; set; } = [""];
    public string PreprocessorVersion { get; set; } = "";
    public string OriginatingSystem { get; set; } = "";
    public string Authorization { get; set; } = "";
    /// <summary>Schema names, e.g. IFC4 or IFC2X3.</summary>
    public List<string> Schemas { get; set; } = [];
}
