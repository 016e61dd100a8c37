/*
 * Divides a plain number by a MehrpraezisionsZahl, using whichever stored side, Angabe or
 * Konversum, matches that number's type.
 */
namespace Melmeren;

public readonly partial struct MehrpraezisionsZahl<TAngabe, TAusKonvertierung>
{
    public static TAngabe operator /(TAngabe wert, MehrpraezisionsZahl<TAngabe, TAusKonvertierung> divisor) => wert / divisor.Angabe;
    /// <summary>
    /// Konversum may already be rounded on construction, so this quotient can differ from dividing
    /// by Angabe.
    /// </summary>
    public static TAusKonvertierung operator /(TAusKonvertierung wert, MehrpraezisionsZahl<TAngabe, TAusKonvertierung> divisor) => wert / divisor.Konversum;
}
