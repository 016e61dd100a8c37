/*
 * Defines annotation attributes for types, members, parameters and return values. They cover
 * authorship, context notes, test status, sign and absolute-value hints, unit length, state
 * changes, discouraged cases, imperial units, deprecation and inline-instance parameters. They
 * only carry the text or object passed to them. Nothing in these classes reads them back; any
 * effect depends on code that inspects them through reflection.
 */
namespace Melmeren;

/// <summary>
/// AllowMultiple lets one type list several authors; Name is set only from the constructor
/// argument.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
public class AuthorAttribute(string Name) : Attribute
{
	public string Name { get; private set; } = Name;
}
/// <summary>
/// Kennzeichnung von Änderungen mit Methodenanzeige
/// </summary>
[AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
public class AnwendungskontextAttribute(string kontext) : Attribute
{
    public string Kontext { get; init; } = kontext;
}
/// <summary>
/// AllowMultiple is not set, so a constructor or method can carry this attribute only once.
/// Kommentar is a public field and stays writable after construction.
/// </summary>
[AttributeUsage(System.AttributeTargets.Constructor | AttributeTargets.Method)]
public class NichtGetestetAttribute(string kommentar = "") : Attribute
{
	public string Kommentar = kommentar;
}


/// <summary>
/// Anmerkung is an object, so the argument must still be a valid attribute argument such as a
/// constant, a typeof expression or an array.
/// </summary>
[AttributeUsage(System.AttributeTargets.Constructor | AttributeTargets.Method)]
public class NichtVoelligGetestetAttribute(object Anmerkung = null) : Attribute
{
    public object Anmerkung { get; private set; } = Anmerkung;
}
/// <summary>
/// Limited to delegates and return values, to mark a result or delegate behavior that is not
/// expected.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Delegate | System.AttributeTargets.ReturnValue)]
public class NichtErwartetAttribute(object beschreibung) : Attribute
{
    public object Beschreibung { get; init; } = beschreibung;
}

[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
public class ErmittlungAttribute(object beschreibung) : Attribute
{
    public object Beschreibung { get; init; } = beschreibung;
}
/// <summary>
/// Pure markers like this one carry no data; only their presence on the target matters.
/// </summary>
[AttributeUsage(AttributeTargets.ReturnValue | AttributeTargets.GenericParameter)]
public class VorzeichenbehaftetAttribute : Attribute
{
	public VorzeichenbehaftetAttribute()
	{
	}
}
[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
public class AbsolutwertAttribute : Attribute
{
	public AbsolutwertAttribute()
	{
	}
}
[AttributeUsage(
	AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
public class EinheitslängeAttribute : Attribute
{
	public EinheitslängeAttribute()
	{
	}
}
/// <summary>
/// Hinweis auf eine Zustandsänderung
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Parameter, AllowMultiple = true)]
public class ZustandsänderungAttribute(string kommentar = "") : Attribute
{
	/// <summary>
	/// Ready-made value for the kommentar argument to mark a state change as temporary.
	/// </summary>
	public const string Voruebergehend = "Temporär";
	public string Kommentar { get; private set; } = kommentar;
}
[AttributeUsage(AttributeTargets.Interface)]
public class NoFieldOrPropertyAttribute : Attribute { }

[AttributeUsage(
	AttributeTargets.Struct | AttributeTargets.Parameter)]
public class StructWithoutRefVariableAttribute : Attribute
{
	public StructWithoutRefVariableAttribute()
	{
	}
}
/// <summary>
/// AllowMultiple lets one method list several cases in which it is not recommended, each held in
/// Fall.
/// </summary>
[AttributeUsage(
	AttributeTargets.Method, AllowMultiple = true)]
public class NichtEmpfohlenAttribute(string fallBeschreibung) : Attribute
{
	public string Fall { get; private set; } = fallBeschreibung;
}
[AttributeUsage(
	  AttributeTargets.Class | AttributeTargets.Struct)]
public class ImperialeEinheitZulässigAttribute(string Kommentar = "") : Attribute
{
    public string Kommentar { get; private set; } = Kommentar;
}
/// <see cref="ObsoleteAttribute"/>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct |
	AttributeTargets.Enum | AttributeTargets.Constructor |
	AttributeTargets.Method | AttributeTargets.Property |
	AttributeTargets.Field | AttributeTargets.Event |
	AttributeTargets.Interface | AttributeTargets.Delegate,
	Inherited = false)]
public sealed class Deprecated_Attribute(string message = "") : Attribute
{
	/// <summary>
	/// The targets mirror ObsoleteAttribute, but the compiler does not act on this custom
	/// attribute, so no warnings appear. Inherited = false keeps derived types from reporting it
	/// through inherited attribute lookup.
	/// </summary>
	public string Kommentar { get; private set; } = message;
}
/// <summary>
/// Markiert einen In-Line-Instanzierungseingabeparameter.
/// </summary>
[AttributeUsage(System.AttributeTargets.Parameter)]
public class InlineInstanceExpectedAttribute : Attribute
{
	/// <summary>
	/// Marker for parameters whose argument is expected to be created inline at the call site.
	/// </summary>
	public InlineInstanceExpectedAttribute()
	{ }
}
