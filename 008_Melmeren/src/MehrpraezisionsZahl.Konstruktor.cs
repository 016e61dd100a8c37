using Microsoft.CodeAnalysis;

namespace Melmeren;

public readonly partial struct MehrpraezisionsZahl<TAngabe, TAusKonvertierung>
{
    /// <summary>Der Faktor 1 (keine Umrechnung).</summary>
    public static MehrpraezisionsZahl<TAngabe, TAusKonvertierung> Eins => new(TAngabe.One);

    /// <summary>Ob die Angabe genau 1 ist.</summary>
    public bool IsEinsDBL => Angabe == TAngabe.One;

    /// <summary>
    /// Die Konversion wird auf <c>nachkommastellen</c> gerundet (wenn angegeben); mit <c>abschneiden</c> zur Null hin, sonst kaufmännisch.
    /// </summary>
    public MehrpraezisionsZahl(TAngabe angabe, (bool abschneiden, Optional<byte> nachkommastellen) konversion)
    {
        Angabe = angabe;
        var k = TAusKonvertierung.CreateSaturating(angabe);
        Konversum = konversion.nachkommastellen.HasValue
            ? TAusKonvertierung.Round(k, konversion.nachkommastellen.Value, konversion.abschneiden ? MidpointRounding.ToZero : MidpointRounding.AwayFromZero)
            : k;
    }
}
