using System.Numerics;

namespace Melmeren;

public readonly partial struct WertvorzeichenAngabe<T>
{
    /// <summary>The raw value with the sign applied: negated for <see cref="Vorzeichen.Negativ"/>, otherwise as it is.</summary>
    public T EndgueltigerWert() => Faktor == Vorzeichen.Negativ ? -Rohwert : Rohwert;

    /// <summary>The raw value divided, the sign kept (a positive divisor such as a length).</summary>
    public static WertvorzeichenAngabe<T> operator /(WertvorzeichenAngabe<T> wert, T divisor) => new(wert.Rohwert / divisor, wert.Faktor);
}
