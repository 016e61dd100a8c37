namespace Melmeren;

/// <summary>A factor kept both in the precise type and converted, so each side multiplies in its own precision.</summary>
public readonly partial struct MehrpraezisionsZahl<TAngabe, TAusKonvertierung>
{
    public MehrpraezisionsZahl(TAngabe angabe)
    {
        Angabe = angabe;
        Konversum = TAusKonvertierung.CreateSaturating(angabe);
    }

    public static TAngabe operator *(TAngabe wert, MehrpraezisionsZahl<TAngabe, TAusKonvertierung> faktor) => wert * faktor.Angabe;
    public static TAusKonvertierung operator *(TAusKonvertierung wert, MehrpraezisionsZahl<TAngabe, TAusKonvertierung> faktor) => wert * faktor.Konversum;
}
