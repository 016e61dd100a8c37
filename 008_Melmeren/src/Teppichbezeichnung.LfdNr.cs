namespace Melmeren;

public ref partial struct Teppichbezeichnung
{
    /// <summary>Der Teil der Teppichbezeichnung hinter dem letzten <see cref="Komponententrenner"/> (laufende Nr. mit Lagenbezeichnung), getrimmt.</summary>
    private static ReadOnlySpan<char> LetzteKomponente(ReadOnlySpan<char> tepbezeichnung)
    {
        int i = tepbezeichnung.LastIndexOf(Komponententrenner);
        return (i < 0 ? tepbezeichnung : tepbezeichnung[(i + 1)..]).Trim();
    }

    /// <summary>Die kleinste laufende Nummer ab <paramref name="startNr"/>, die in den aufsteigend sortierten <paramref name="besetzteSortiert"/> fehlt.</summary>
    private static int NextFreieLfdNr(ReadOnlySpan<int> besetzteSortiert, int startNr)
    {
        int kandidat = startNr;
        foreach (var n in besetzteSortiert)
        {
            if (n == kandidat) kandidat++;
            else if (n > kandidat) break;
        }
        return kandidat;
    }
}
