using LinkDotNet.StringBuilder;

namespace Melmeren;

partial class MelmeRen
{
    /// <summary>
    /// Schreibt die TEC-Datei eines Teppichs in der Reihenfolge der Teppichdaten-Variante: Kopf, Adressen, Teppichangaben mit Platzierung
    /// und Bändern, Summenzeile und je Stab eine Zeile. Eine negative <paramref name="masseBew"/> wird aus den Stäben ermittelt.
    /// Gibt bei einer Ausnahme einen Fehlerbericht zurück.
    /// </summary>
    public static Aufgabenbericht Dateischreiben<T>(BamTeppich tep, IProjekt prj, BauteilDaten bt, Dateipfad datei, in Bewehrungsplatzierung placement,
        double koteGrundBewInMM, scoped Span<T> staebe, double masseBew, in BaenderwrapperTEC bands) where T : IStab
    {
        try
        {
            if (masseBew < 0) masseBew = tep.Bewehrungsmasse(staebe);
            var abm = tep.Aussenmasze();
            double gesamtmasse = BamTeppich.GesamtMasse(masseBew, bands.Baender, out _);
            scoped ValueStringBuilder sb = new(new char[CircaGesamtZeichenlaenge(staebe.Length)]);
            DateiSchreibeBisKopfzeile(ref sb, tep, prj, bt, placement, koteGrundBewInMM, gesamtmasse, bands, abm.Breite, abm.Laenge);
            StaebeSchreibenIn(ref sb, staebe);
            DateiSchreibeFertigen(ref sb, datei);
            sb.Dispose();
            return Aufgabenbericht.Vollerfolgsbericht;
        }
        catch (Exception ag)
        {
            return Aufgabenbericht.Ausnahmebericht(ag, nameof(Dateischreiben), datei.Pfad);
        }
    }

    /// <inheritdoc cref="Dateischreiben{T}(BamTeppich, IProjekt, BauteilDaten, Dateipfad, in Bewehrungsplatzierung, double, Span{T}, double, in BaenderwrapperTEC)"/>
    public static Aufgabenbericht Dateischreiben(BamTeppich tep, IProjekt prj, BauteilDaten bt, Dateipfad datei, in Bewehrungsplatzierung placement,
        double koteGrundBewInMM, OrthoStab[]? staebe, double masseBew, in BaenderwrapperTEC bands)
        => Dateischreiben<OrthoStab>(tep, prj, bt, datei, in placement, koteGrundBewInMM, staebe.AsSpan(), masseBew, in bands);
}
