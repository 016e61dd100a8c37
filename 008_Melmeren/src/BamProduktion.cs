/*
 * Collects neighbouring bar groups that collide in the cross dimension, and prepares imported TEC
 * bar and carpet data for PXML. Quermaszkonfliktstellen scans a bar-group span sorted by Quermin
 * outward from one group and records neighbours whose cross measures meet that group's edges.
 * BamProduktion mirrors and shifts the TEC bars, reorders the band data and turns the band offset
 * around. It then sorts the bars by start Y, generates the bands with Baender and computes the
 * masses. The rest finds machine files by extension, dispatches reading to the TEC or PXML reader,
 * and pulls the first non-empty address or steel grade from a list of files.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Microsoft.CodeAnalysis;

namespace Melmeren;

/// <summary>
/// Holds, for one current bar group, the neighbours whose Quermin or Quermax lies within
/// QuerToleranz of the current group's Quermin or Quermax and whose longitudinal ranges overlap on
/// that side; each entry keeps the neighbour's cross measure and its index in the sorted span.
/// </summary>
internal sealed class Quermaszkonfliktstellen
{
    [Ermittlung("Kommentar 25.04.2023 06:46 : Toleranz des Quermaßes kann auch bis zu MinStababstand betragen.")]
    internal readonly double QuerToleranz = 1.000001;
    internal List<(double Quermasz, int Index)> AnIhrenQuerminmasze;
    internal List<(double Quermasz, int Index)> AnIhrenQuermaxmasze;

    /// <summary>
    /// NaN means no value was given, so the default 1.000001 stays; any other value, including zero
    /// or a negative one, replaces it.
    /// </summary>
    public Quermaszkonfliktstellen(double quermaszToleranz = double.NaN)
    {
        AnIhrenQuerminmasze = [];
        AnIhrenQuermaxmasze = [];
        if (!double.IsNaN(quermaszToleranz)) QuerToleranz = quermaszToleranz;
    }

    public void Clear()
    {
        AnIhrenQuerminmasze.Clear();
        AnIhrenQuermaxmasze.Clear();
    }

    internal bool IsEmpty() => AnIhrenQuerminmasze.Count == 0 && AnIhrenQuermaxmasze.Count == 0;

    internal void ResetFuerKonflikteMit(int iStabgrp, TeppichStossbildung teppich_SgrpNachQminSortiert) => ResetFuerKonflikteMit(iStabgrp, teppich_SgrpNachQminSortiert.Stabgruppen.AsSpan());

    /// <summary>
    /// Clears both lists, then walks first downward (idelta = -1) and then upward (idelta = +1)
    /// from iStabgrp, so the current group itself is never tested. Example with tolerance 1.000001:
    /// current Quermin 100 and neighbour Quermax 99.5 give |0.5| &lt; 1.000001. If the ranges
    /// overlap, the neighbour lands in AnIhrenQuermaxmasze.
    /// </summary>
    internal void ResetFuerKonflikteMit(int iStabgrp, ReadOnlySpan<BamStabgruppe> sgrpnInQminSortiert)
    {
        var Aktstabgrp = sgrpnInQminSortiert[iStabgrp];
        Clear();

        int sgix = 0;
        for (int idelta = -1; sgix < 2; ++sgix)
        {
            for (int j = iStabgrp + idelta; j > -1 && j < sgrpnInQminSortiert.Length; j += idelta)
            {
                var pStabgrp = sgrpnInQminSortiert[j];

                double deltaVonQmax = Aktstabgrp.Quermin - pStabgrp.Quermax;
                // The Quermin side adds at most one entry per neighbour: a match against the
                // neighbour's Quermax takes precedence over a match against its Quermin. The
                // Quermax side below does the same, so one neighbour can appear twice, once per
                // side.
                if (Math.Abs(deltaVonQmax) < QuerToleranz && Range.UeberlappungBesteht(Aktstabgrp.LaengsbereichQmin(), pStabgrp.LaengsbereichQmax()))
                    AnIhrenQuermaxmasze.Add((pStabgrp.Quermax, j));
                else if (Math.Abs(Aktstabgrp.Quermin - pStabgrp.Quermin) < QuerToleranz && Range.UeberlappungBesteht(Aktstabgrp.LaengsbereichQmin(), pStabgrp.LaengsbereichQmin()))
                    AnIhrenQuerminmasze.Add((pStabgrp.Quermin, j));

                double deltaAnQmin = pStabgrp.Quermin - Aktstabgrp.Quermax;
                if (Math.Abs(deltaAnQmin) < QuerToleranz && Range.UeberlappungBesteht(Aktstabgrp.LaengsbereichQmax(), pStabgrp.LaengsbereichQmin()))
                    AnIhrenQuerminmasze.Add((pStabgrp.Quermin, j));
                else if (Math.Abs(pStabgrp.Quermax - Aktstabgrp.Quermax) < QuerToleranz && Range.UeberlappungBesteht(Aktstabgrp.LaengsbereichQmax(), pStabgrp.LaengsbereichQmax()))
                    AnIhrenQuermaxmasze.Add((pStabgrp.Quermax, j));

                // Only the downward pass stops early, at the first neighbour lying more than 50
                // below on either side; the upward pass runs to the end of the span.
                if (idelta < 0 && (deltaVonQmax > 50.0 || deltaAnQmin > 50.0)) break;
            }
            // Flips the direction so the second outer pass scans upward from iStabgrp.
            idelta *= -1;
        }
    }
}

public static class BamProduktion
{
    /// <summary>
    /// Places up to anzBaender candidate band lines spaced Bandabstand apart starting at offset,
    /// keeps those whose clipped length against the bars is at least 50 and finishes them together.
    /// A negative offset allows one extra candidate, and BamMaschinendaten.ZulBandanzahl(offset)
    /// caps the count.
    /// </summary>
    public static List<BandPXML> Baender<TStab>(int anzBaender, Span<TStab> prodstaebePXML, double teppichlaenge, Bandoffset offset, (string, Maschinendateiformat) bandstatuskombi, Optional<BamRollenstuetzteil> stablaengenBerechnungsgrundlage = default) where TStab : IStab
    {
        bool bVerzugInAnzahl = offset < 0;
        int anzBaenderMMglch = Math.Min(BamMaschinendaten.ZulBandanzahl(offset), anzBaender + (bVerzugInAnzahl ? 1 : 0));

        // The search line reaches 6 beyond both carpet ends; for teppichlaenge 1000 it spans -6 to
        // 1006.
        Grenzwerte<double> bandlinenYbereich = new(-6, teppichlaenge + 6);
        List<BandPXML> resultBaender = new(anzBaenderMMglch);
        string[] bandstntxt = Bandstelledaten.LfdNrBezeichnungPool(anzBaenderMMglch);
        for (int i = 0, BandYZaehler = 0; i < anzBaenderMMglch; i++)
        {
            OrthoGeradenkoordinaten bandYLinienkoords = new(offset, bandlinenYbereich);
            var bandlinengrenzinfos = BamTeppich.Bandlinengrenze(bandYLinienkoords, prodstaebePXML);
            if (bandlinengrenzinfos.HasValue)
            {
                var (bandYbereich, _) = bandlinengrenzinfos.Value;
                var bandlaenge = bandYbereich.Laenge();
                // BandYZaehler advances only for accepted bands, so the labels stay consecutive
                // even when a candidate is dropped.
                if (bandlaenge >= 50f) resultBaender.Add(new(new Punkt(offset, bandlinengrenzinfos.Value.Item1.Min), bandlaenge, bandstntxt[BandYZaehler++], bandlinengrenzinfos.Value.Item2));
            }

            // The offset advances on every candidate, accepted or not, so the band spacing stays
            // fixed.
            offset += BamTeppich.Bandabstand;
        }

        BamTeppich.NeugenerierteBaenderFertigstellen(resultBaender.AsSpan(), prodstaebePXML, bandstatuskombi, out _, stablaengenBerechnungsgrundlage);

        return resultBaender;
    }

    /// <summary>
    /// Mirrors each bar's X, rebuilds its axis to run from mirrored P0.X minus Laengenpuffer (Z set
    /// to 0) up to the mirrored point, then shifts all bars right by elemBreite + |max P1.X|. An
    /// empty span yields width 0 and changes nothing.
    /// </summary>
    public static void ImportierteTecStaebe4PxmlBereiten(Span<Stab3D> staebeImTecFormat, out double elemBreite)
    {
        if (staebeImTecFormat.Length == 0)
        {
            elemBreite = 0;
            return;
        }

        double MinOfsLngRln, MaxOfsLngRln;
        // The initial minimum and maximum come from the first bar's mirrored X, which the loop
        // later writes as that bar's P1.X.
        MinOfsLngRln = MaxOfsLngRln = -staebeImTecFormat[0].Axis.P0.X;
        foreach (var stab in staebeImTecFormat)
        {
            var p0_neu = new Punkt3D(-stab.Axis.P0.X, stab.Axis.P0.Y, stab.Axis.P0.Z);
            stab.Axis = new Linie3D(new Punkt3D(p0_neu.X - stab.Laengenpuffer, p0_neu.Y, 0), p0_neu, -1);

            if (stab.Axis.P0.X < MinOfsLngRln) MinOfsLngRln = stab.Axis.P0.X;
            if (stab.Axis.P1.X > MaxOfsLngRln) MaxOfsLngRln = stab.Axis.P1.X;
        }

        elemBreite = Math.Abs(MaxOfsLngRln - MinOfsLngRln);
        var deltaElemBreite = elemBreite + Math.Abs(MaxOfsLngRln);
        // Example: original P0.X 0 and 200, each with Laengenpuffer 100, become axes [-100, 0] and
        // [-300, -200]. That gives min -300, max 0 and width 300, and shifting by 300 yields [200,
        // 300] and [0, 100].
        foreach (var stab in staebeImTecFormat) stab.Axis = new(new Punkt3D(stab.Axis.P0.X + deltaElemBreite, stab.Axis.P0.Y, stab.Axis.P0.Z), new Punkt3D(stab.Axis.P1.X + deltaElemBreite, stab.Axis.P1.Y, stab.Axis.P1.Z), -1);
    }

    internal static int StartYComparison(Stab3D a, Stab3D b) => a.Axis.P0.Y.CompareTo(b.Axis.P0.Y);
    /// <summary>
    /// The order matters. The width from the bar mirroring must be stored before Bandoffset0 is
    /// moved to the other origin, and the bars must be sorted by P0.Y and the status string
    /// validated before Baender uses them.
    /// </summary>
    public static void ImportierteTECdatenFuerPxmlBereiten(Span<Stab3D> staebeImTecFormat, Teppichdaten teppichdatenImTecFormat, List<Bandstelledaten> banddatenImTecFormat)
    {
        ImportierteTecStaebe4PxmlBereiten(staebeImTecFormat, out var mttBamBreiten);

        teppichdatenImTecFormat.Breite = mttBamBreiten;
        String_.Span(teppichdatenImTecFormat.BandstatusChSV).Reverse();

        // The band list and its labels are reversed only when IsNullOrNotEnough rejects it; a null
        // or too-short list is left as it is.
        if (!banddatenImTecFormat.IsNullOrNotEnough(Anzahl<int>.Eins()))
        {
            banddatenImTecFormat.Reverse();
            BaenderwrapperTEC.BezeichnungsreihenfolgeUmkehren(banddatenImTecFormat.AsSpan());
        }

        // Turns the first band offset around on the new origin side using the stored width and
        // band count, then normalises and checks it before storing it back.
        var bandoffset0 = teppichdatenImTecFormat.Bandoffset0.AmGewechseltenUrsprungsort(teppichdatenImTecFormat.Breite, (int)teppichdatenImTecFormat.Bandanzahl).MaschinenNormalisiertsErste();
        bandoffset0.Offset = BamTeppich.BandoffsetKontrolliert(bandoffset0.Offset);
        teppichdatenImTecFormat.Bandoffset0 = bandoffset0;

        staebeImTecFormat.Sort(P0YComparison);

        var rst = teppichdatenImTecFormat.Rollenstuetzkorb;
        // An invalid status string is replaced by one with all bands active. The length of that
        // default is taken from banddatenImTecFormat, the same count the check uses.
        if(!Bandstelledaten.Schaltungszustand.ChSV_IsGueltig(teppichdatenImTecFormat.BandstatusChSV, banddatenImTecFormat.Count)) teppichdatenImTecFormat.BandstatusChSV = Bandstelledaten.Schaltungszustand.ChSV_AlleAktiv(banddatenImTecFormat.Count);
        teppichdatenImTecFormat.Baender = Baender<Stab3D>(teppichdatenImTecFormat.Bandanzahl, staebeImTecFormat, teppichdatenImTecFormat.Laenge, bandoffset0,
            (teppichdatenImTecFormat.BandstatusChSV, Maschinendateiformat.PXML),
            rst.OptionInstanz());

        var banddatenUmgekehrt = banddatenImTecFormat.AsReadOnlySpan();
        var baender = teppichdatenImTecFormat.Baender.AsSpan();
        // The banddatenUmgekehrt span refers to the list reversed above. The roller support data
        // are transferred before both masses are computed from the generated bands.
        BandExts.RollenstuetzkorbdatenGgfUebertragenAn(banddatenUmgekehrt, baender, rst);
        teppichdatenImTecFormat.Bandmasse = BandExts.MasseKg(baender, out _, out _);
        teppichdatenImTecFormat.Rollenstuetzteilmasse = BandExts.RollenstuetzkorbMasseKg(baender, teppichdatenImTecFormat.RollenstuetzteilStabdmsr, out _);

        static int P0YComparison(Stab3D m, Stab3D n) => m.Axis.P0.Y.CompareTo(n.Axis.P0.Y);
    }

    /// <summary>
    /// For a bar that spans P0.X to P0.X + Laengenpuffer, this reflects it by x to deltaLaengs - x.
    /// Example: deltaLaengs 1000, P0.X 100 and Laengenpuffer 50 turn [100, 150] into [850, 900].
    /// </summary>
    public static void HorizLaengsUrsprungsseiteWechseln(this Span<Stab3D> horizontaleStaebe, double deltaLaengs)
    {
        foreach (var strich in horizontaleStaebe)
        {
            var P0Neu = new Punkt3D(deltaLaengs - strich.Axis.P0.X - strich.Laengenpuffer, strich.Axis.P0.Y, strich.Axis.P0.Z);
            strich.Axis = new(P0Neu, new Punkt3D(P0Neu.X + strich.Laengenpuffer, strich.Axis.P1.Y, strich.Axis.P1.Z), -1);
        }
    }

    /// <summary>
    /// Builds one BamStabgruppe per non-empty bar group from its lowest and highest bar by P0.Y.
    /// The rollout direction is reversed and its inclination rounded to 3 decimals, and every group
    /// gets that same angle.
    /// </summary>
    public static List<BamStabgruppe> Stabgruppen(List<Stab3D> staebeImTecFormat, Einheitsvektor tepRolloutrichtung)
    {
        var cachestgrps = staebeImTecFormat.GruppenStabeAusTEC();
        List<BamStabgruppe> result = new(cachestgrps.Count);
        double teprot = Math.Round((double)tepRolloutrichtung.Umgekehrt().InklinationRad(), 3);
        foreach (var rollreihe in cachestgrps)
        {
            if (rollreihe.IsNullOrEmpty()) continue;

            int lastrolleix = rollreihe.LastIndex();
            // Only the first and last bars are swapped, so the lower one sits at index 0; the bars
            // between keep their order.
            if (rollreihe.Count > 1 && rollreihe[0].Axis.P0.Y > rollreihe[lastrolleix].Axis.P0.Y) rollreihe.Swap(0, lastrolleix);
            Stab3D unrolle = rollreihe[0], orolle = rollreihe[lastrolleix];
            BamStabgruppe stabgrpobj = new(unrolle.Dmsr, unrolle.Axis.P0.Y, orolle.Axis.P0.Y,
                unrolle.Axis.P0.X + unrolle.Laengenpuffer, unrolle.Axis.P0.X, orolle.Axis.P0.X + orolle.Laengenpuffer, orolle.Axis.P0.X, (ushort)rollreihe.Count, true, -1, teprot);
            result.Add(stabgrpobj);
        }
        return result;
    }

    /// <summary>
    /// Liefert die Maschinendateien eines Ordners.
    /// </summary>
    /// <param name="ordnerpfad">Absoluter Pfad</param>
    /// <param name="dateisuchmuster">Mit '|' getrennte Suchmuster wie z. B. "*.tec|*.pxml".</param>
    /// <param name="sortieren">Standard ist false. Soll hier nicht unnötig sortiert werden.</param>
    /// <param name="searchOption">Standard ist TopDirectoryOnly.</param>
    /// <param name="dateiNichtvorhandenseinMelden">Standard ist true. In Prozessen meist false, in Benutzerinteraktion meist true.</param>
    [return: NotNull]
    public static List<string> Maschinendateien(string ordnerpfad, [AllowNull] string dateisuchmuster = "*.tec|*.pxml", bool sortieren = false, SearchOption searchOption = SearchOption.TopDirectoryOnly, bool dateiNichtvorhandenseinMelden = true)
    {
        // A missing directory returns an empty list without any message.
        if (Directory.Exists(ordnerpfad) == false) return [];

        dateisuchmuster ??= "*.tec|*.pxml";
        var dateipfade = SystempfadMgr.GetFilesChSV(ordnerpfad, dateisuchmuster, searchOption, '|');
        if (dateipfade.Count == 0)
        {
            if (dateiNichtvorhandenseinMelden) MsgBox.Inform($"{BamSprache.Uebersetzung(1416, "Verzeichnis")} ( {ordnerpfad} ): {Environment.NewLine} {BamSprache.Uebersetzung(897, "Datei nicht gefunden.")}", BamSprache.Uebersetzung(1480, "Maschinendateien"));
            // The empty list from the search is returned; the message appears only when
            // dateiNichtvorhandenseinMelden is set.
            return dateipfade;
        }

        if (sortieren) dateipfade.Sort();
        return dateipfade;
    }

    [return: NotNull]
    public static List<string> EinformatigeMaschinendateien(string ordnerpfad, ListBis2<Maschinendateiformat> dateiformateInSuchreihenfolge, bool sortieren = false, SearchOption searchOption = SearchOption.TopDirectoryOnly, bool dateiNichtvorhandenseinMelden = true)
    {
        // The first format in the given order that has any files wins, so the result never mixes
        // formats; each format checked without files may show its own message.
        foreach (var dateiformat in dateiformateInSuchreihenfolge)
        {
            var dateien = Maschinendateien(ordnerpfad, dateiformat.Dateisuchmuster(), sortieren, searchOption, dateiNichtvorhandenseinMelden);
            if (!dateien.IsNullOrEmpty()) return dateien;
        }
        return [];
    }

    /// <summary>
    /// Erkennt TEC unabhängig von der Verzeichnispfad-Existenz.
    /// </summary>
    /// <returns>False auch wenn eine Zeichenfolge .tec in den Verzeichnispfaden vorkommt.</returns>
    public static bool DateipfadIsTEC(string dateipfad) => Dateiendungen.Equals(Dateiendungen.ParseAsSpan(dateipfad), ".tec".AsSpan(), false);

    public static Optional<Maschinendateiformat> MaschinendateiformatAusDateipfad(string dateipfad, out ReadOnlySpan<char> endung)
    {
        // endung is set for every path; any ending other than .tec or .pxml gives an empty
        // Optional.
        endung = Dateiendungen.ParseAsSpan(dateipfad);
        if (Dateiendungen.Equals(endung, ".tec".AsSpan(), false)) return Maschinendateiformat.TEC.OptionInstanz();
        else if (Dateiendungen.Equals(endung, ".pxml".AsSpan(), false)) return Maschinendateiformat.PXML.OptionInstanz();
        return default;
    }

    /// <summary>
    /// Any path not recognised as TEC goes to the PXML reader. The bands come from the TEC reader's
    /// band list or, for PXML, from the read carpet's Baender.
    /// </summary>
    public static Aufgabenbericht Dateilesen(string maschinendateipfad, out List<Stab3D> staebe, out Teppichdaten teppich, out IList baender, out BauteilDaten bauteil)
    {
        if (DateipfadIsTEC(maschinendateipfad))
        {
            var ergebnis = MelmeRen.Dateilesen(maschinendateipfad, out staebe, out teppich, out var bandliste, out bauteil);
            baender = bandliste;
            return ergebnis;
        }
        else
        {
            var ergebnis = BamPXML.Dateilesen(maschinendateipfad, out staebe, out _, out teppich, out bauteil);
            baender = teppich.Baender;
            return ergebnis;
        }
    }

    /// <summary>
    /// Leert die einformatigen Maschinenunterordner des übergeordneten Ordners.
    /// </summary>
    /// <param name="ubergeordneterOrdnerpfad">MaschinenExterneAuftragsart oder Benutzer-root</param>
    /// <returns>Die erste aufgetretene Ausnahme oder null.</returns>
    public static Exception? MaschinendateiordnerZumNeuschreibenBereiten(string ubergeordneterOrdnerpfad, ListBis2<Maschinendateiformat> dateiformate, bool sortieren = false, SearchOption searchOption = SearchOption.TopDirectoryOnly, bool dateiNichtvorhandenseinMelden = true)
    {
        // The format name is written into this 4-character buffer to form each subfolder name.
        Span<char> charsTmp = stackalloc char[4];
        Exception? result = null;
        foreach (var dateiformat in dateiformate)
        {
            var exc = new DirectoryInfo(Path.Join(ubergeordneterOrdnerpfad.AsSpan(), dateiformat.ToSpan(charsTmp))).Empty();
            // All folders are still emptied after a failure; only the first exception is kept and
            // returned.
            if (exc != null && result == null) result = exc;
        }
        return result;
    }

    /// <summary>
    /// Wer Dateipfade einer möglich defekten oder mehrformatigen Mechanik angibt, wird sich hiermit auch eine defekte Mechanik bereiten können da die Funktion (fast) nichts vorraussetzt.
    /// </summary>
    public static Kontaktdaten? ErstgueltigeBaubeteiligteradresse(ReadOnlySpan<string> maschinendateipfade, QuaternaryNumSys baubeteiligter)
    {
        try
        {
            // The enum value is used directly as the index into each read Addr.
            int baubeteiligterIx = (int)baubeteiligter;
            foreach (var dateipfad in maschinendateipfade)
            {
                Dateilesen(dateipfad, out var _, out var _, out var _, out var bauteilDabei);
                if (bauteilDabei.Addr[baubeteiligterIx].IsEmpty() == false) return bauteilDabei.Addr[baubeteiligterIx];
            }
        }
        catch { }
        return null;
    }

    /// <summary>
    /// Wer Dateipfade einer möglich defekten oder mehrformatigen Mechanik angibt, wird sich hiermit auch eine defekte Mechanik bereiten können da die Funktion (fast) nichts vorraussetzt.
    /// </summary>
    public static string? ErstgueltigeStahlguete(ReadOnlySpan<string> maschinendateipfade, out BauteilDaten? bauteilDabei)
    {
        bauteilDabei = null;
        try
        {
            foreach (var dateipfad in maschinendateipfade)
            {
                // On return, bauteilDabei belongs to the same file as the returned grade. If no
                // file has a grade, it holds the last file that was read.
                Dateilesen(dateipfad, out var _, out var teppichDabei, out var _, out bauteilDabei);
                if (String_.IsNullOrEmpty(teppichDabei.Stahlguetebez) == false) return teppichDabei.Stahlguetebez;
            }
        }
        catch { }
        return null;
    }

    /// <summary>
    /// Rollenstuetzteil.Ohne maps to text 857 and every other value to text 1805.
    /// </summary>
    public static string Formname_Uebersetzt(this Rollenstuetzteil rst) => rst switch
    {
        Rollenstuetzteil.Ohne => BamSprache.Uebersetzung(857),
        _ => BamSprache.Uebersetzung(1805)
    };
}
