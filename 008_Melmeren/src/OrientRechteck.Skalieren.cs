namespace Melmeren;

public readonly partial struct OrientRechteck
{
    /// <summary>Einfügepunkt, Breite und Höhe mal <paramref name="faktor"/>, die Neigung bleibt.</summary>
    public OrientRechteck KoordinatenMal(double faktor) => new(Einfuegept * faktor, Breite * faktor, Hoehe * faktor, NeigungDerBreiteInRad);
}
