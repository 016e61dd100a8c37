/*
 * Extension helpers for EinmaligerSetter values: invariant-culture text for floating-point values,
 * a character span over a string value, and checks that a value was assigned and differs from a
 * given invalid value.
 */
namespace Melmeren;

public static class BamTypesExt
{

	internal static string ToStringEN<T>(this ReadonlyOnInstance<T> se) where T : System.Numerics.IFloatingPoint<T> => Zahlen_.ToStringEN<T>(se);
	public static string ToStringEN<T>(in this EinmaligerSetter<T> se) where T : System.Numerics.IFloatingPoint<T> => se.Wert.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
	public static ReadOnlySpan<char> AsSpan(in this EinmaligerSetter<string> se) => se.Wert.AsSpan();

	public static bool GueltigZugewiesen<T>(in this EinmaligerSetter<T> se, T ungueltigerWert) where T : struct, IEquatable<T>
	{
		if (se.Zugewiesen)
		{
			return !se.Wert.Equals(ungueltigerWert);
		}
		return false;
	}

	/// <summary>
	/// Because T is constrained to class, != here compares references, so a distinct instance with
	/// equal content still counts as valid.
	/// </summary>
	public static bool GueltigZugewiesen_<T>(in this EinmaligerSetter<T> se, T ungueltigerWert) where T : class => se.Zugewiesen && se.Wert != ungueltigerWert;
}
