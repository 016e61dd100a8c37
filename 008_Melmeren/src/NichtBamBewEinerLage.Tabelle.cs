#nullable enable
using System.Globalization;
using System.Runtime.InteropServices;

namespace Melmeren;

public sealed partial class NichtBamBewEinerLage
{
    /// <summary>
    /// Stahlliste der Nicht-BAM-Bewehrung: Stabpositionen aus allen Stabgruppen (ab der Startnummer der <paramref name="positionierung"/>,
    /// ggf. nach Länge sortiert, vordefinierte Nummern aus der CSV-Datei übernommen), dann die Tabellenzeilen mit Kopf- und Fußzeilen je Seite
    /// (Position, Anzahl, Ø, 1x Länge, Σ Länge, Gewicht).
    /// </summary>
    internal static List<string[]> TabelleGenerieren(string rolloutplanNr, Span<BamStabgruppe> stabgruppen, out CircaGleichheit<double, double> laengenvergleich,
        out List<Stabposition> positionen, (int NachkommaSt, string NachkommaVonPfad, bool LaengeFuerPos) positionierung)
    {
        var staebe = BamStabgruppe_.OrthoStaebe(new List<BamStabgruppe>(stabgruppen.ToArray()));
        bool imperial = staebe.Length > 0 && Rundstahlmasz.IsImperialBarDiameter(staebe[0].Dmsr);
        laengenvergleich = imperial ? BamGlo.Projekt.StabpositionLaengentoleranzZollGR() : BamGlo.Projekt.StabpositionLaengentoleranzGR();
        positionen = Stabposition.Generieren(staebe, in laengenvergleich, out _, positionierung.NachkommaSt, positionierung.LaengeFuerPos);
        VordefiniertePositionenAnwenden(CollectionsMarshal.AsSpan(positionen), laengenvergleich, positionierung.NachkommaVonPfad, imperial);

        var einheiten = new EinheitenMLT(imperial);
        var tabelle = new TabellenMgr(rolloutplanNr, einheiten, positionen.Count, out var zeilen);
        double laengenfaktor = imperial ? 1d / 12 : 0.001;
        var inv = CultureInfo.InvariantCulture;
        for (int i = 0; i < positionen.Count; i++)
        {
            if (i > 0 && i % TabellenMgr.StabpositionszeilenanzahlProSeite == 0)
                tabelle.NeueSeiteHinzufuegenIn(zeilen);
            var p = positionen[i];
            zeilen.Add([
                p.Nr.ToString(inv),
                p.Anzahl.ToString(inv),
                new Rundstahlmasz(p.Dmsr).ToString(),
                Math.Round(p.Laenge * laengenfaktor, TabellenMgr.LaengenNkommastellen).ToString(inv),
                Math.Round(p.Gesamtlaenge() * laengenfaktor, TabellenMgr.LaengenNkommastellen).ToString(inv),
                Math.Round(p.Gesamtmasse() * (imperial ? 2.20462262185 : 1), TabellenMgr.MassenNkommastellen).ToString(inv)]);
        }
        return zeilen;
    }

    /// <summary>
    /// Übernimmt vordefinierte Positionsnummern aus der CSV-Datei (Kopfzeile <see cref="Stabposition.CSVDateiKopfzeileMuster"/>, Werte mit
    /// '|' getrennt: Nr, Ø, Länge): eine Position gleichen Durchmessers, deren Länge im Rahmen von <paramref name="laengenvergleich"/> gleich ist,
    /// bekommt die Nummer der Datei. Imperiale Längen stehen als Fuß-Zoll-Angabe in der Datei. Ohne Datei bleibt alles.
    /// </summary>
    public static void VordefiniertePositionenAnwenden(Span<Stabposition> positionen, CircaGleichheit<double, double> laengenvergleich, string? csvDateipfad, bool imperial)
    {
        if (positionen.Length == 0 || string.IsNullOrEmpty(csvDateipfad) || !File.Exists(csvDateipfad)) return;
        foreach (var zeile in File.ReadLines(csvDateipfad))
        {
            var teile = zeile.Split(Stabposition.CSVDateiWertentrennerMuster);
            if (teile.Length < 3 || !int.TryParse(teile[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int nr)) continue;
            if (!float.TryParse(teile[1].Trim().TrimStart('#', 'Ø'), NumberStyles.Float, CultureInfo.InvariantCulture, out float dmsr)) continue;
            var laenge = imperial ? ImperialeLaenge<double>(teile[2].Trim()) : ZahlwertParsen<double>(teile[2].Trim());
            if (!laenge.HasValue) continue;
            for (int i = 0; i < positionen.Length; i++)
            {
                var p = positionen[i];
                if (Rundstahlmasz.EqualsApprox(p.Dmsr, dmsr) && Math.Abs(p.Laenge - laenge.Value) <= laengenvergleich.Toleranz)
                    positionen[i] = new Stabposition(p.Dmsr, p.Laenge, nr, p.Anzahl);
            }
        }
    }
}
