namespace Melmeren;

/// <summary>
/// Maß zwischen zwei parallel benachbarten Kanten: Richtung vom Bezug zum Nachbarn (Einheitsvektor), die beiden Kantenindexe
/// (<see cref="Grenzen"/>) und der Abstand.
/// </summary>
public readonly struct Bemaszungsdaten
{
    public readonly Vektor Richtung;
    public readonly Indexfolge Grenzen;
    public readonly double Abstand;
    public Bemaszungsdaten(in Vektor richtung, Indexfolge grenzen, double abstand)
    {
        Richtung = richtung;
        Grenzen = grenzen;
        Abstand = abstand;
    }
    public static Indexfolge GrenzenSelektor(Bemaszungsdaten b) => b.Grenzen;
}
