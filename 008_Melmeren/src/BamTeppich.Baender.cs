/*
 * Places band axes across a bar carpet and turns each position into a named band. Bandlagen finds
 * the carpet's transverse and longitudinal extent and lays band positions along it from the first
 * offset. GetBands and GetBaender pass each position to a function pointer that returns the band
 * line or axis, then name and switch the bands that result. GetBaender can also store its result
 * in Baender.
 */
namespace Melmeren;

public sealed partial class BamTeppich
{
    /// <summary>Das erste Bandoffset um ganze Bandabstände in den Bereich <see cref="Bandoffset.ErstesExtreme"/> gebracht.</summary>
    public static T UeberstandAmBandoffset0<T>(T bandoffset0) where T : System.Numerics.IFloatingPoint<T>
        => T.CreateChecked(BandoffsetKontrolliert(float.CreateChecked(bandoffset0)));

    /// <summary>Überstand der Stäbe hinter dem letzten Band: Breite − (Offset + (n − 1) · Bandabstand).</summary>
    public static T UeberstandAmAnderenEnde<T>(T bandoffset0, int bandanzahl, double teppichbreite) where T : System.Numerics.IFloatingPoint<T>
        => T.CreateChecked(teppichbreite - (double.CreateChecked(bandoffset0) + (Math.Max(bandanzahl, 1) - 1) * (double)Bandabstand));

    /// <summary>Dateiname der Maschinendatei des Teppichs (Projekt_Teppichbezeichnung.pxml bzw. .tec).</summary>
    public string Maschinendateiname(bool pxml)
        => Basisateiname(Bez ?? Bezeichnung(false), BamGlo.Projekt.Bez) + (pxml ? BamPXML.Dateiendung : MelmeRen.Dateiendung);

    /// <summary>Lage der Bandachsen längs der Stäbe: ab dem kleinsten Längsmaß das erste Bandoffset, dann je Bandabstand.</summary>
    private (double querMin, double querMax, float[] lagen) Bandlagen(ReadOnlySpan<OrthoStab> staebe, (float offset, bool gesetzt) bandOffset1)
    {
        // Start values any bar replaces; both callers return early on an empty span, so they never
        // leak out.
        double qmin = double.MaxValue, qmax = double.MinValue, lmin = double.MaxValue, lmax = double.MinValue;
        foreach (var s in staebe)
        {
            qmin = Math.Min(qmin, s.Quer); qmax = Math.Max(qmax, s.Quer);
            lmin = Math.Min(lmin, s.Laengsmin); lmax = Math.Max(lmax, s.Laengsmax);
        }
        // An explicitly set first offset wins over the carpet's stored one.
        float offset0 = bandOffset1.gesetzt ? bandOffset1.offset : Bandoffset0.Offset;
        int anzahl = Bandanzahl(offset0, lmax - lmin);
        // A negative count from Bandanzahl gives an empty array instead of an exception.
        var lagen = new float[Math.Max(anzahl, 0)];
        // E.g. lmin 100, offset 50 and a spacing of 250 give positions 150, 400, 650.
        for (int i = 0; i < lagen.Length; i++) lagen[i] = (float)(lmin + offset0 + i * (double)Bandabstand);
        return (qmin, qmax, lagen);
    }

    /// <summary>Die Bänder, wo die Bandlinie (aus <paramref name="bandlinie"/>) mindestens zwei Stäbe kreuzt; Schaltzustand aus <see cref="ATeppichdaten.BandstatusChSV"/>.</summary>
    private unsafe OrthoBand[] GetBands(delegate*<Span<OrthoStab>, double, double, float, (OrthoLinie, double)> bandlinie, Span<OrthoStab> staebe,
        bool setBands, bool stabendeBandoffsetEinfuegen, (float, bool) bandOffset1)
    {
        if (staebe.IsEmpty) return [];
        var (qmin, qmax, lagen) = Bandlagen(staebe, bandOffset1);
        // The pool has one name per position, enough because at most that many bands are kept.
        var namen = Bandstelledaten.LfdNrBezeichnungPool(lagen.Length);
        List<OrthoBand> baender = new(lagen.Length);
        for (int i = 0; i < lagen.Length; i++)
        {
            var (linie, dmsrRolle) = bandlinie(staebe, qmin, qmax, lagen[i]);
            // No line means the band line crosses too few bars there, so the position is skipped.
            if (linie is null) continue;
            // Name and switch state are indexed by the count of kept bands, so skipped positions
            // leave no gaps in the numbering.
            baender.Add(new OrthoBand(linie, namen[baender.Count], dmsrRolle)
            { Schaltstatus = Bandstelledaten.Schaltungszustand.IsStillgelegt(baender.Count, BandstatusChSV) ? Schaltzustand.Aus : Schaltzustand.Ein });
        }
        return [.. baender];
    }

    /// <inheritdoc cref="GetBands"/>
    private unsafe Band[] GetBaender(delegate*<Span<OrthoStab>, double, double, float, (Linie, double, bool)> bandachse, OrthoStab[] staebe_QuerSortiert,
        bool setBands, (float, bool) bandOffset1, bool stabendeBandoffsetEinfuegen)
    {
        if (staebe_QuerSortiert is null || staebe_QuerSortiert.Length == 0) return [];
        var (qmin, qmax, lagen) = Bandlagen(staebe_QuerSortiert, bandOffset1);
        var namen = Bandstelledaten.LfdNrBezeichnungPool(lagen.Length);
        List<Band> baender = new(lagen.Length);
        for (int i = 0; i < lagen.Length; i++)
        {
            var (achse, dmsrRolle, _) = bandachse(staebe_QuerSortiert, qmin, qmax, lagen[i]);
            // A zero-length axis counts as no band, like a null line in GetBands.
            if (achse.Laenge() == 0) continue;
            baender.Add(new Band(in achse, namen[baender.Count], dmsrRolle)
            { Schaltstatus = Bandstelledaten.Schaltungszustand.IsStillgelegt(baender.Count, BandstatusChSV) ? Schaltzustand.Aus : Schaltzustand.Ein });
        }
        Band[] ergebnis = [.. baender];
        // Only when asked does the result replace the carpet's stored bands.
        if (setBands) Baender = ergebnis;
        return ergebnis;
    }
}
