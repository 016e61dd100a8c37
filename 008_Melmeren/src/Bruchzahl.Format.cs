using System.Globalization;

namespace Melmeren;

public readonly partial struct Bruchzahl
{
	/// <summary>Ohne <paramref name="format"/> (leer) wie <see cref="ToString()"/> ("3/4"), sonst der Dezimalwert im Format (invariant).</summary>
	public string ToString(string format) => string.IsNullOrEmpty(format) ? ToString() : Wert.ToString(format, CultureInfo.InvariantCulture);
}
