/*
 * Models a reinforcement carpet whose bars, bands and optional component carpets are loaded from
 * and saved to two machine-file formats, PXML and TEC, with Ispxml choosing the format. Each bar's
 * X is added to MaschinenProduktionslaengskoord, which depends on Ispxml and that format's band
 * offset. For that reason, moving bars and changing the offset are done together in ShiftBarsby,
 * and BandoffsetAmTeppichendeNeusetzen then derives the other format's offset. Reading fills
 * Staebe, the component list and the offsets, then builds bands (TEC) or recomputes them from the
 * bars (PXML). Writing stores the RED designation in Bez, pushes data into BamGlo.Projekt, and for
 * TEC rewrites bar axes into TEC coordinates for the duration of the write. The readers append to
 * the lists, so Reset or Init must clear them first.
 */
using Melmeren;
using LinkDotNet.StringBuilder;
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Index = Melmeren.Index;

namespace BamRED;

public partial class REDteppichenzug : Teppichdaten
{
    /// <summary>
    /// Component data filled by the readers. Reset blanks its first four address entries, and
    /// Adressen exposes its Addr.
    /// </summary>
    public BauteilDaten Bauteil;
    /// <summary>
    /// Each bar starts at Axis.P0.X and extends Laengenpuffer in X. Component splitting, Laenge and
    /// the 400 cutoff all assume the bars are in ascending Y order.
    /// </summary>
    public List<Stab3D> Staebe;
    /// <summary>
    /// Each component owns the bar index range from StartstabImRED up to, but not including,
    /// StabbereichsExklusivendeImRED. The designation strings list the components from last to
    /// first.
    /// </summary>
    public List<REDkomponentteppich> Komponentteppiche;
    /// <summary>
    /// Only the offset matching Ispxml feeds the production coordinate.
    /// BandoffsetAmTeppichendeNeusetzen derives the other offset from it and Breite.
    /// </summary>
    public float Bandoffset0TEC;
    public float Bandoffset0PXML;
    /// <summary>
    /// Taken from the file's HkoteGrundbew by either reader; ReadPXML zeroes it first.
    /// </summary>
    public double HkoteGrundBew_tec;
    /// <summary>
    /// Reset sets this to the path being read; the merge constructor copies it from the outer
    /// carpet.
    /// </summary>
    public string Quellmaschinendateipfad;
    public bool Ispxml;
    /// <summary>
    /// The library's total band length divided by 1000, refreshed by BandstelledatenAktualisieren.
    /// </summary>
    public double GesamtbandlaengeM;
    /// <summary>
    /// Bar mass from the last band refresh run with restmassenAnpassen; it is one part of
    /// Gesamtmasse.
    /// </summary>
    public double BewehrungsmassePuffer;
    /// <summary>
    /// Set by both readers after the file data have been transferred.
    /// </summary>
    public string LfdnrMitLagenbezeichnung { get; private set; }


    /// <summary>
    /// Init sets it to -1, and the merge constructor copies it from the inner carpet.
    /// </summary>
    public int indexToList;
    /// <summary>
    /// A Y gap of exactly this size between consecutive bars, after truncation to int, marks the
    /// first bar of the next component.
    /// </summary>
    internal const int KomponentenTrennungsabstand = 300;
    /// <summary>
    /// '+' joins component numbers and designations. The space separates the last component's
    /// designation from the appended numbers.
    /// </summary>
    public const char
        Komponentbezeichnungentrennzeichen = '+',
        KomponentLfdnrTrenner = '+',
        CharakteristischeBez_AngehaengteLfdNrTrenner = ' ';

    /// <summary>
    /// Upper bound, in metres, of LaengenbereichM.
    /// </summary>
    public const byte MaxLaengeM = 50;

    /// <summary>
    /// Produces a copy of inner by a file round trip: inner is written to filerpth in its own
    /// format and read back into this fresh instance. Numbering, source path, placement and bands
    /// then come from outher. Writing also sets inner.Bez to its RED designation.
    /// </summary>
    public REDteppichenzug(REDteppichenzug inner, REDteppichenzug outher, string filerpth)
    {
        Init();
        inner.WriteXMLorTec(filerpth);
        if (inner.Ispxml)
            ReadPXML(filerpth);
        else
            ReadTec(filerpth);


        indexToList = inner.indexToList;
        // Adds rather than assigns, so the result is the mass read from the file plus outher's
        // mass.
        Gesamtmasse += outher.Gesamtmasse;
        LfdNr = outher.LfdNr;
        Quellmaschinendateipfad = outher.Quellmaschinendateipfad;
        Placement = outher.Placement;

        // The bands read from the file are discarded and replaced by clones of outher's bands.
        Baender.Clear();
        foreach (BandPXML t in outher.Baender)
        {
            Baender.Add(t.Clone());
        }
    }

    public REDteppichenzug()
    {
        Init();
    }
    public Baubeteiligtenkontaktinfo Adressen { get => Bauteil.Addr; }

    /// <summary>
    /// True only when both the layer and the running number match the key.
    /// </summary>
    public bool Entspricht(Teppicheinbaurangkenner kenner)
    {
        return LageEinbaurangstelle == kenner.Lage && LfdNr == kenner.Teppich;
    }

    /// <summary>
    /// Moves every bar by shiftdist in X and stores newoffset for the current format only. The
    /// derived offset for the other format is then refreshed.
    /// </summary>
    public void ShiftBarsby(double shiftdist, float newoffset)
    {
        foreach (Stab3D bar in Staebe)
        {
            bar.Axis = bar.Axis.VerschobenUm(new(shiftdist, 0, 0));
        }
        if (Ispxml)
            Bandoffset0PXML = newoffset;
        else
            Bandoffset0TEC = newoffset;
        BandoffsetAmTeppichendeNeusetzen();
    }
    /// <summary>
    /// For each bar up to 3100 long, takes its end in production coordinates relative to Bandlage0,
    /// reduces it below one band spacing, subtracts 50, and keeps the smallest value, which is
    /// capped at Bandabstand. Example with a spacing of 500: an end 1320 past Bandlage0 reduces to
    /// 320 and gives 270.
    /// </summary>
    public double MaxBarShiftFromCenter()
    {
        float produktionlenkoord = MaschinenProduktionslaengskoord();
        double maxBarShiftFromCenter = BamTeppich.Bandabstand;
        foreach (Stab3D stab in Staebe)
        {
            if (stab.Laengenpuffer > 3100) continue;
            var start = stab.Axis.P0.X + produktionlenkoord + stab.Laengenpuffer - BamMaschinendaten.Bandlage0;
            // Repeated subtraction acts as a modulo only for non-negative values; a negative start
            // stays negative and becomes the minimum.
            while (start >= BamTeppich.Bandabstand)
            {
                start -= BamTeppich.Bandabstand;
            }
            var tmp = start - 50;
            if (tmp < maxBarShiftFromCenter) maxBarShiftFromCenter = tmp;
        }
        return maxBarShiftFromCenter;
    }

    /// <summary>
    /// Both constructors call this before anything else. Unlike Reset, it replaces the containers,
    /// Bauteil and Placement.
    /// </summary>
    public void Init()
    {
        Bauteil = new BauteilDaten();
        Baender = [];
        Staebe = [];
        Komponentteppiche = [];
        Placement = new();
        indexToList = -1;
    }

    public void AktualisiereREDteppichkomponentenExtremstabindexe()
    {
        if (Komponentteppiche.Count == 0) return;
        var lastFields = Komponentteppiche.Last();
        // A zero start on the last component means the starts were never assigned. They are then
        // derived from Y gaps, which requires a non-empty Staebe in Y order, because First()
        // throws on an empty list.
        if (lastFields.StartstabImRED == 0)
        {
            var komponenteindex0 = 0;
            Komponentteppiche[komponenteindex0++].SezeStartstabImRED(0);
            var lastStabY = (int)Staebe.First().Axis.P0.Y;
            for (var i = 1; i < Staebe.Count; i++)
            {
                var stabY = (int)Staebe[i].Axis.P0.Y;
                // Example: Y values 0, 150, 300, 600 give gaps 150, 150 and 300, so the second
                // component starts at bar index 3.
                if (stabY - lastStabY == KomponentenTrennungsabstand)
                {
                    // A 300 gap found after all components already have starts is ignored.
                    if (komponenteindex0 == Komponentteppiche.Count) break;
                    Komponentteppiche[komponenteindex0++].SezeStartstabImRED(i);
                }

                lastStabY = stabY;
            }
        }

        // Ends are always recomputed, even when the starts already existed: each range ends where
        // the next begins, and the last ends at Staebe.Count.
        for (var i = 1; i < Komponentteppiche.Count; i++)
        {
            Komponentteppiche[i - 1].StabbereichsExklusivendeImRED = Komponentteppiche[i].StartstabImRED;
        }
        lastFields.StabbereichsExklusivendeImRED = Staebe.Count;
    }

    /// <summary>
    /// Delegates to the machine data reference, passing the current format.
    /// </summary>
    public T VonlinksgemesseneEntfernungNormalisiert<T>(T entfernungVonLinks) where T : IFloatingPoint<T>
    {
        return REDteppicheMgr.Maschinendatenreferenz.VonlinksgemesseneEntfernungNormalisiertFuer(Ispxml,entfernungVonLinks);
    }
    /// <summary>
    /// PXML: Lage der Zähler von links (0 - 1549,..) TEC: Laufmeterkoordinate (0 - 49999,..)
    /// </summary>
    public int Bandstellenentfernung(ZahlensinnLinksNachRechts<Index> i)
    {
        return REDteppicheMgr.Maschinendatenreferenz.Bandstellenentfernung(i, Ispxml);
    }

    /// <summary>
    /// Breite is the span from the leftmost bar start to the rightmost bar end, with X truncated to
    /// int. Example: production coordinate 100, bars at X 10 (length 1000) and X 200 (length 1500)
    /// give 110..1800, so Breite is 1690.
    /// </summary>
    public void Recalc_Wi_Le()
    {
        float produktionlenkevector2 = MaschinenProduktionslaengskoord();
        var xMin = 2147483647.0;
        var xMax = -2147483648.0;
        foreach (Stab3D bar in Staebe)
        {
            var ansatz = produktionlenkevector2 + (int)bar.Axis.P0.X;
            var ende = ansatz + (int)bar.Laengenpuffer;
            if (ansatz < xMin) xMin = ansatz;
            if (ende > xMax) xMax = ende;
        }
        Breite = xMax - xMin;
        // Laenge is the Y of the last bar, so Staebe must be non-empty; Last() throws otherwise.
        Laenge = (int)Staebe.Last().Axis.P0.Y;
    }

    /// <summary>
    /// For PXML the first band is skipped when the offset is negative or beyond Bandlage0; for TEC
    /// only when it is negative.
    /// </summary>
    public bool SkipFirstBand()
    {
        if (Ispxml)
        {
            return Bandoffset0PXML < 0 || Bandoffset0PXML > BamMaschinendaten.Bandlage0;
        }

        return Bandoffset0TEC < 0;
    }



    /// <summary>
    /// Leftmost bar start in production coordinates. With no bars it returns int.MaxValue as a
    /// double.
    /// </summary>
    public double BarMinX()
    {
        float produktionlenkevector2 = MaschinenProduktionslaengskoord();
        var rv = 2147483647.0;

        foreach (Stab3D bar in Staebe)
        {
            float ansatz = produktionlenkevector2 + (int)bar.Axis.P0.X;
            if (ansatz < rv)
                rv = ansatz;
        }
        return rv;
    }

    public void BandstelledatenAktualisieren(bool shiftpossible, Bool restmassenAnpassen = Bool._true)
    {
        // For PXML with shiftpossible, this may first move the bars so they line up with the
        // bands. stablaengsverschiebung is the production coordinate after any such move.
        StablaengsdatenErmitteln(shiftpossible, out var stablaengsverschiebung, out var stabsmindestlaengsstelle);

        void BandkoordinatenAnpassen()
        {
            // Offset of the first band from the leftmost bar, raised by one spacing if negative.
            // Example with Bandlage0 100 and a spacing of 500: a leftmost bar at 130 gives -30 +
            // 500 = 470.
            var stabsoffset = MittelbandabstandVon(stabsmindestlaengsstelle);
            if (stabsoffset < 0)
                stabsoffset += BamTeppich.Bandabstand;

            // When the bars begin past Bandlage0, the first band position moves one spacing
            // further, matching the raised offset.
            var TeppichmitteAbstandVonStabsanfang = stabsmindestlaengsstelle > BamMaschinendaten.Bandlage0;
            int mittelbandlaufmeterstelle = BamMaschinendaten.Bandlage0;
            if (TeppichmitteAbstandVonStabsanfang)
                mittelbandlaufmeterstelle += BamTeppich.Bandabstand;
            // Bands are taken in list order at positions one Bandabstand apart.
            foreach (BandPXML band in Baender)
            {
                band.BewQuerschnitteAmBand = 0;
                float max = float.MinValue;
                float min = float.MaxValue;
                band.Y1 = 0;
                band.Y2 = 0;
                var schnittmenge = 0;
                foreach (var bewstab in Staebe)
                {
                    var i = stablaengsverschiebung + bewstab.Axis.P0.X;//Anfang
                    var j = i + bewstab.Laengenpuffer;//Ende
                    // A bar crosses the band when the band position lies within its start and end,
                    // with a tolerance of 0.01 at both ends.
                    if (mittelbandlaufmeterstelle >= i - .01 && mittelbandlaufmeterstelle <= j + .01)
                    {
                        schnittmenge++;
                        band.BewQuerschnitteAmBand += bewstab.Querschnittsflaeche();
                        float val = (float)bewstab.Axis.P0.Y;
                        if (val > max) max = val;
                        if (val < min) min = val;
                    }
                }
                // The Y edges are set only when at least one bar crosses; otherwise Y1 and Y2 stay
                // 0 as reset above.
                if (schnittmenge != 0)
                {
                    band.Y3 = max;
                    band.Y2 = max;
                    band.Y4 = min;
                    band.Y1 = min;
                }

                // The offset is truncated to short.
                band.Offset = (short)stabsoffset;
                stabsoffset += BamTeppich.Bandabstand;
                mittelbandlaufmeterstelle += BamTeppich.Bandabstand;
            }
        }
        BandkoordinatenAnpassen();


        var staebe = Staebe.AsSpan();
        // Finishing the bands replaces BandstatusChSV through the out argument.
        BamTeppich.NeugenerierteBaenderFertigstellen(Baender.AsSpan(), staebe, (BandstatusChSV, Ispxml ? Maschinendateiformat.PXML : Maschinendateiformat.TEC), out BandstatusChSV, Rollenstuetzkorb.OptionInstanz());

        var gesbndlae = Baender.AsSpan().Gesamtlaenge(out _);
        GesamtbandlaengeM = (gesbndlae / 1000);
        Bandmasse = Bandstelledaten.MasseKg(gesbndlae);
        Rollenstuetzteilmasse = Baender.AsSpan().RollenstuetzteilMasseKg(Rollenstuetzkorb.Stabdmsr.Dmsr, out var anzahlderbaendermt);
        // Without restmassenAnpassen, the band and roll-support masses are refreshed but
        // BewehrungsmassePuffer and Gesamtmasse keep their old values.
        if (restmassenAnpassen == Bool._true)
        {
            BewehrungsmassePuffer = Staebe_.Gesamtmasse(staebe);
            Gesamtmasse = BewehrungsmassePuffer + Bandmasse + Rollenstuetzteilmasse;
        }
    }

    /// <summary>
    /// Prepares for a new read. Bauteil.Addr needs at least four entries, and Bauteil and Placement
    /// objects are kept.
    /// </summary>
    public void Reset(string path)
    {
        for (var i = 0; i < 4; i++)
        {
            Bauteil.Addr[i].Neusetzen("");
        }
        Staebe.Clear();
        Baender.Clear();
        Komponentteppiche.Clear();
        Quellmaschinendateipfad = path;
    }


    /// <returns>in Koordinaten der Dateien</returns>
    public Grenzwerte<double> MaschinenProduktionslaengsbereich()
    {
        // The range starts at the production coordinate and spans Breite, so Breite must be
        // current.
        var centerLaengskoord = MaschinenProduktionslaengskoord().Identity(out var anfang);
        return new Grenzwerte<double>(centerLaengskoord, anfang + Breite);
    }


    public float MaschinenProduktionslaengskoord()
    {
        // Uses the offset of the current format only.
        return BamMaschinendaten.Teppichproduktionslage(Ispxml ? Bandoffset0PXML : Bandoffset0TEC);
    }


    /// <returns>Positive koordinate im Koordinatensystem der REDmaschinendatensätze</returns>
    public static float Produktionslaengskoord(float bandoffset0)
    {
        // Static form that gives the production coordinate a target offset would produce.
        return BamMaschinendaten.Teppichproduktionslage(bandoffset0);
    }

    private void StablaengsdatenErmitteln(bool shiftpossible, out double stablaengsverschiebung, out double stabsmindestlaengsstelle)
    {
        stablaengsverschiebung = MaschinenProduktionslaengskoord();
        stabsmindestlaengsstelle = BarMinX();
        // Only PXML bars are ever moved here, and only when shifting is allowed.
        if (!shiftpossible || !Ispxml) return;
        // Example with Bandlage0 100: a leftmost bar at 80 targets 20, while one at 130 targets
        // -30 plus one spacing.
        var sollbandoffset = (float)MittelbandabstandVon(stabsmindestlaengsstelle);
        if (stabsmindestlaengsstelle > BamMaschinendaten.Bandlage0)
            sollbandoffset += BamTeppich.Bandabstand;
        // Exact float comparison; a carpet already on the target offset returns unchanged.
        if (Bandoffset0PXML == sollbandoffset) return;
        var neueProduktionslaengskoord = Produktionslaengskoord(sollbandoffset);
        // The shift is the old production coordinate minus the new one. Bars therefore keep their
        // absolute production positions while the offset changes.
        ShiftBarsby(stablaengsverschiebung - neueProduktionslaengskoord, sollbandoffset);
        stablaengsverschiebung = MaschinenProduktionslaengskoord();
        BandoffsetAmTeppichendeNeusetzen();
    }

    /// <summary>
    /// Positive when the leftmost bar starts before Bandlage0.
    /// </summary>
    internal static double MittelbandabstandVon(double stabsmindestlaengsstelle)
    {
        return BamMaschinendaten.Bandlage0 - stabsmindestlaengsstelle;
    }

    private string Maschinendateikennung(bool forceTEC)
    {
        // Returns "Red_TEC" when forced or when the carpet is TEC, otherwise "Red_PXML".
        if (forceTEC || !Ispxml) return "Red_TEC";
        return Ispxml ? "Red_PXML" : "Red";
    }

    public Grenzwerte<double> ProduktionslaengskoordLaengstesStabsImAnfangsbereich()
    {
        double x;
        double length;
        if (Staebe.Count > 0)
        {
            var stabzero = Staebe[0];
            length = stabzero.Laengenpuffer;
            x = stabzero.Axis.P0.X;
        }
        else
        {
            // With no bars the range is empty at 0.
            length = 0;
            x = 0;
        }
        foreach (Stab3D stab in Staebe)
        {
            // The loop stops at the first bar with Y beyond 400, so only the leading bars in Y
            // order count; on equal lengths the earlier bar wins.
            if (stab.Axis.P0.Y>400)
                break;
            if (stab.Laengenpuffer > length)
            {
                x = stab.Axis.P0.X;
                length = stab.Laengenpuffer;
            }
        }
        return BamMaschinendaten.Stabproduktionslage(new Grenzwerte<double>(x, x + length), Ispxml ? Bandoffset0PXML : Bandoffset0TEC);
    }
    public void BandoffsetAmTeppichendeNeusetzen()
    {
        // The other format measures from the opposite carpet end: the current offset is
        // re-expressed across Breite, so Breite must be current.
        var altoffset = Ispxml ? Bandoffset0PXML : Bandoffset0TEC;
        Bandoffset bosuch = new(altoffset, Ispxml);
        bosuch = bosuch.AmGewechseltenUrsprungsort(Breite, true);
        if (Ispxml)
            Bandoffset0TEC = bosuch.Offset;
        else
            Bandoffset0PXML = bosuch.Offset;
    }
    /// <param name="onebar">DMSR-Daten</param>
    /// <returns>Positive Koordinate im Koordinatensystem der TEC-Datei</returns>
    public double TecQuerMass(Stab3D onebar)
    {
        // PXML X is mirrored across the width. Example: Breite 2000 and a bar at X 300 of length
        // 1000 give 700; TEC X passes through unchanged.
        if (Ispxml)
            return (Breite - onebar.Laengenpuffer) - onebar.Axis.P0.X;
        else
            return onebar.Axis.P0.X;
    }


    private void MelmerenTypenKontrollieren()
    {
        if (Komponentteppiche.Count == 0)
            MelmerenType.RHS_Entfernen(Melmeren.MelmerenArten.Red_Komponente);
        else
            MelmerenType.RHS_Hinzufuegen(Melmeren.MelmerenArten.Red_Komponente);
        // Bauteil receives the type after the component flag has been added or removed.
        Bauteil.Typ = MelmerenType;
    }


    List<REDkomponentteppichdaten> RedKomponentdatenSammeln()
    {
        var result = new List<REDkomponentteppichdaten>(Komponentteppiche.Count);
        foreach (REDkomponentteppich i in Komponentteppiche)
        {
            // The start index passes through ushort, so only indices up to 65535 survive
            // unchanged.
            result.Add(new(i.LfdNr, (Index)(ushort)i.StartstabImRED, i.Bez));
        }
        return result;
    }


    /// <summary>
    /// Prüfung/Korrektur der Einbaulage des Teppichs.
    /// </summary>
    public void CorrigateTec()
    {
        // Finds the smallest TEC cross position over all bars; with no bars it stays at
        // int.MaxValue and nothing moves.
        var xMin = 2147483647.0;
        foreach (Stab3D stab in Staebe)
        {
            var max = TecQuerMass(stab);
            if (max < xMin) xMin = max;
        }
        if (xMin < 0)
        {
            // Example: a smallest position of -40 moves the bars 40 to the right and raises
            // Bandoffset0TEC by 40.
            var moveby = xMin * -1;
            float oldproduktionlenkoord = MaschinenProduktionslaengskoord();
            // Nothing moves unless the production coordinate is at least the shift and the TEC
            // offset is still below Bandlage0.
            if (oldproduktionlenkoord >= moveby) if (Bandoffset0TEC < BamMaschinendaten.Bandlage0)
                    ShiftBarsby(moveby, (float)(Bandoffset0TEC + moveby));
        }
    }

    /// <summary>
    /// Each data item becomes a component tied to this carpet; null adds nothing.
    /// </summary>
    void HinzufuegeREDkomponentteppiche(List<REDkomponentteppichdaten>? redkomponentteppiche)
    { if (redkomponentteppiche == null) return; foreach (var item in redkomponentteppiche) Komponentteppiche.Add(new(this, item)); }

    /// <param name="startstabindexverschiebung"><inheritdoc cref="REDkomponentteppich(REDteppichenzug, ushort)" path="param[not(@name='startstabindex')]"/></param>
    internal void HinzufuegeREDkomponentteppiche(REDteppichenzug komponentenquelle, int startstabindexverschiebung)
    {
        // A source without components becomes one component starting at the given bar index.
        // Otherwise the source's components are copied with their starts moved by the same amount,
        // so their ranges point into this carpet's bar list.
        if (komponentenquelle.Komponentteppiche.Count == 0)
        {
            REDkomponentteppich slevzug = new(this, komponentenquelle);
            slevzug.SezeStartstabImRED(startstabindexverschiebung);
            Komponentteppiche.Add(slevzug);
        }
        else
            foreach (REDkomponentteppich item in komponentenquelle.Komponentteppiche)
            {
                REDkomponentteppich kopie = new(this, item);
                kopie.StartstabImREDVerschiebenUm(startstabindexverschiebung);
                Komponentteppiche.Add(kopie);
            }
    }


    /// <summary>
    /// Appends shifted clones; the source bars' axes are not changed here.
    /// </summary>
    internal void HinzufuegeStabknonen(Span<Stab3D> staebe, in Punkt3D stabverschiebung)
    {
        foreach (var s in staebe)
        {
            var stab3d = s.Clone();
            stab3d.Axis = stab3d.Axis.VerschobenUm(stabverschiebung);
            Staebe.Add(stab3d);
        }
    }

    public bool WriteTec(string path)
    {
        // Captured before the try, so the finally block can restore the axes even if an early step
        // throws.
        var pxmlAchsen = Ispxml ? Staebe.ConvertAll(s => s.Axis) : null;
        try
        {
            // Also stores the RED designation in Bez.
            RedTeppichbezeichnung();
            Bandoffset0 = new(Bandoffset0TEC, false);
            Baender.SetzeRollenstuetzteilFormdmsr<BandPXML, Stab3D>(Rollenstuetzkorb.OptionInstanz());

            // The first write creates the global project from Bauteil; later writes push this
            // carpet's data into the existing project.
            if (BamGlo.Projekt is null)
                BamGlo.Projekt = Bauteil.ProjektDaten(this);
            else
            {
                Bauteil.UebertragenAn(BamGlo.Projekt);
                UebertragenAns(BamGlo.Projekt);

            }
            var laengentoleranz = BamGlo.Projekt.StabpositionLaengentoleranzGR();
            Staebe.SetPositionen(in laengentoleranz);
            // Recaptured after SetPositionen, so restoration returns the axes as they stood just
            // before conversion.
            pxmlAchsen = Ispxml ? Staebe.ConvertAll(s => s.Axis) : null;
            foreach (Stab3D stab in Staebe)
            {
                // Bars are rewritten in TEC coordinates in place; a PXML carpet gets its PXML
                // axes back after writing.
                stab.Axis = new(new Punkt3D(TecQuerMass(stab), stab.Axis.P0.Y, 0), default(Punkt3D), -1);
            }
            MelmerenTypenKontrollieren();
            // Component numbers, starts and designations reach the writer through
            // BamRedKomponente.
            BamRedKomponente = RedKomponentdatenSammeln();
            // The writer catches its own failures into its report, which is shown here.
            return MelmeRen.Dateischreiben(this, Maschinendateiformat.TEC, Bauteil, Staebe, path, BamGlo.Projekt).GgfMelden() == Vorgangssteuerung.Fortfahren;
        }
        catch (Exception e)
        {
            MsgBox.InformError(e, nameof(WriteTec));
            return false;

        }
        finally
        {
            // Restores by index up to the shorter list. For a TEC carpet pxmlAchsen is null, so
            // the rewritten axes stay.
            if (pxmlAchsen != null)
                for (var i = 0; i < Staebe.Count && i < pxmlAchsen.Count; i++)
                    Staebe[i].Axis = pxmlAchsen[i];
        }

    }


    public bool ReadTec(string path)
    {
        // Switches to TEC before anything can fail, so Ispxml is false even after a failed read.
        Ispxml = false;
        Bandmasse = 0;
        Rollenstuetzteilmasse = 0;
        Placement = new();
        if (!File.Exists(path))
            return false;

        List<Stab3D> staebe;
        Teppichdaten teppichdaten;
        List<Bandstelledaten> rollenstuetzeinheiten;
        try
        {
            MelmeRen.Dateilesen(path, out staebe, out teppichdaten, out rollenstuetzeinheiten, out Bauteil);
            // A missing running number triggers a warning and an attempt to parse it from the
            // designation. If it is still invalid, the throw below lands in the catch.
            if (!LaufendeNr<int>.IsValid(teppichdaten.LfdNr))
            {
                MessageBox.Show(BamSprache.Uebersetzung(276, "Laufende Element-Nr. fehlt.\r\nBitte eingeben!\r\n"), BamSprache.Uebersetzung(758, "Elementnummer"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
               teppichdaten.LfdNr = Teppichbezeichnung.ParseFuerLfdNr_FuerAlleQuelle(teppichdaten.Bez);
            }

            if (!LaufendeNr<int>.IsValid(teppichdaten.LfdNr))
            {
                throw new ArgumentOutOfRangeException(BamSprache.Uebersetzung(758, "Elementnummer"));
            }
        }
        catch (Exception e)
        {
            // Any read failure shows the stack trace of the inner exception, or of the exception
            // itself if there is none, and returns false.
            MessageBox.Show((e.InnerException ?? e).StackTrace);
            return false;
        }

        teppichdaten.UebertragenAn(this, false);

        NennstabrichtungGR = teppichdaten.NennstabrichtungGR;

        HkoteGrundBew_tec = teppichdaten.HkoteGrundbew;
        Bandoffset0TEC = teppichdaten.Bandoffset0.Offset;

        // Appends, so the caller must have cleared Staebe with Reset or Init.
        Staebe.AddRange(staebe);
 
        HinzufuegeREDkomponentteppiche(teppichdaten.BamRedKomponente);
      
        LfdnrMitLagenbezeichnung = LaufendeNrMitLagebez();
        // Components must be added before their bar ranges can be computed.
        AktualisiereREDteppichkomponentenExtremstabindexe();
        BandoffsetAmTeppichendeNeusetzen();
        // Bands are regenerated from the bars, the band count, Laenge and the file's band offset
        // taken at Breite. Roll-support data read from the file are then copied onto them.
        Baender = BamProduktion.Baender((int)Bandanzahl, CollectionsMarshal.AsSpan(Staebe), Laenge, new Bandoffset(teppichdaten.MaschinendateiBandoffset(false, Breite),false), (teppichdaten.BandstatusChSV, Maschinendateiformat.TEC), teppichdaten.Rollenstuetzkorb.OptionInstanz());
        BandExts.RollenstuetzkorbdatenGgfUebertragenAn(rollenstuetzeinheiten.AsSpan(), Baender.AsSpan(), teppichdaten.Rollenstuetzkorb);
        // With no bars, everything else stays loaded but the read reports failure.
        if (Staebe.Count == 0) return false;
        return true;
    }
    public bool ReadXMLorTEC(string path)
    {
        void MeldeDataeiliesFehler(string dateipfad)
        {
            var zeichenfolge = dateipfad.ToZeichenfolge();
            var message = BamSprache.Uebersetzung(1667, new ReadOnlySpan<Zeichenfolge>(in zeichenfolge));
            MessageBox.Show(message, nameof(ReadXMLorTEC), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        // Any path not recognised as TEC is read as PXML; Reset records the path as the source.
        var dateiendungIstTEC = BamProduktion.DateipfadIsTEC(path);
        Reset(path);
        if (!dateiendungIstTEC)
        {
            if (!ReadPXML(path))
            {
                // Shows a message built from text 1667 with the path inserted.
                MeldeDataeiliesFehler(path);
                return false;
            }
        }
        else
        if (!ReadTec(path))
        {
            MeldeDataeiliesFehler(path);
            return false;
        }
        return true;
    }
    public bool ReadPXML(string path)
    {
        // Switches to PXML and clears the fields the file may not set.
        Ispxml = true;
        Stahlguetebez = "";
        HkoteGrundBew_tec = 0;
        LfdNr = 0;
        List<Stab3D> staebe;
        Teppichdaten? teppichdaten;

        try
        {
            BamPXML.Dateilesen(path, out staebe, out List<ValueTuple<float, float, float>> _, out teppichdaten, out Bauteil, false);
        }
        catch (Exception e)
        {
            MsgBox.InformError(e, nameof(ReadPXML));
            return false;
        }
        teppichdaten.UebertragenAn(this, false);
        HinzufuegeREDkomponentteppiche(teppichdaten.BamRedKomponente);

        HkoteGrundBew_tec = teppichdaten.HkoteGrundbew;
        // The file's band offset is narrowed to float.
        Bandoffset0PXML = (float)teppichdaten.Bandoffset0;

        Staebe.AddRange(staebe);
        LfdnrMitLagenbezeichnung = LaufendeNrMitLagebez();
        BandoffsetAmTeppichendeNeusetzen();
        // With no bars it returns before bands or component ranges are computed.
        if (Staebe.Count == 0) return false;
        // Bands are recomputed without shifting, so bar positions from the file are kept.
        BandstelledatenAktualisieren(false);
        // Runs after the bands have been refreshed, and needs a non-empty Staebe.
        AktualisiereREDteppichkomponentenExtremstabindexe();
        return true;
    }


    /// <summary>
    /// Format: L/S Nr
    /// </summary>
    public string LaufendeNrMitLagebez()
    {
        // The layer and running number come from Installationsrangstelle.
        return Installationsrangstelle().ToString();
    }


    public bool WriteXMLorTec(string path)
    {
        if (Ispxml) return WritePXML(path);
        return WriteTec(path);
    }

    /// <summary>
    /// The path of the RED file written; empty when it could not be written (the writer has shown why).
    /// </summary>
    public string WriteAsRed(ReadOnlySpan<char> stammdateinamensanhang)
    {
        // The RED path for the current format; the extra TEC copy uses the forced-TEC variant of
        // the path.
        var path = Maschinendateipfad(stammdateinamensanhang, false);
        if (Ispxml)
        {
            // Shifting is allowed here, so PXML bars may move into band alignment before writing.
            BandstelledatenAktualisieren(true);
            if (!WritePXML(path))
                return "";
            // The TEC copy's result is not used; the method still returns the PXML path.
            if (BamGlo.Einstell.SchreibTEC)
                WriteTec(Maschinendateipfad(stammdateinamensanhang, true));
        }
        else
        {
            // Moves the bars right when any TEC cross position is negative.
            CorrigateTec();
            if (!WriteTec(path))
                return "";
        }

        return path;
    }


    public bool WritePXML(string path)
    {
        // Same preparation as WriteTec, but the bars keep their own axes.
        try
        {
            RedTeppichbezeichnung();
            Bandoffset0 = new(Bandoffset0PXML, true);
            Baender.SetzeRollenstuetzteilFormdmsr<BandPXML, Stab3D>(Rollenstuetzkorb.OptionInstanz());
            if (BamGlo.Projekt is null)
                BamGlo.Projekt = Bauteil.ProjektDaten(this);
            else
            {
                Bauteil.UebertragenAn(BamGlo.Projekt);
                UebertragenAns(BamGlo.Projekt);

            }
            var laengentoleranz = BamGlo.Projekt.StabpositionLaengentoleranzGR();
            Staebe.SetPositionen(in laengentoleranz);
            MelmerenTypenKontrollieren();
            BamRedKomponente = RedKomponentdatenSammeln();
            // The writer catches its own failures into its report, which is shown here.
            return BamPXML.DateiSchreibe(this, Bauteil, BamGlo.Einstell.AnzahlHelixwindung, Staebe.AsSpan(), new(path.ToZeichenfolge(), false), false, 0, BamGlo.Projekt).GgfMelden() == Vorgangssteuerung.Fortfahren;
        }
        catch (Exception e)
        {
            MsgBox.InformError(e, nameof(WritePXML));
            return false;
        }

    }

    internal static void Append_LfdNr(scoped ref ValueStringBuilder chSV, int lfdNr)
    {
        // Appends '+' followed by the number.
        chSV.Append(KomponentLfdnrTrenner);
        chSV.Append(lfdNr);
    }
    public string KomponentteppicheLfdnrChSV(char trennzeichen = Komponentbezeichnungentrennzeichen)
    {
        // Without components this is the carpet's own number. Otherwise numbers run from the last
        // component to the first, so components numbered 3, 5, 7 give "7+5+3".
        if (Komponentteppiche.Count == 0)
            return LfdNr.ToString();
        // The stack buffer reserves one separator plus the maximum Int32 digits per component.
        var vsv = new ValueStringBuilder(stackalloc char[Komponentteppiche.Count * (1 + ByteHilfe.MaximalstellenInt32)]);
        try
        {
            vsv.Append(Komponentteppiche.Last().LfdNr);
            for (int i = Komponentteppiche.IndexB4Last(); i > -1; i--)
            {
                vsv.Append(trennzeichen);
                vsv.Append(Komponentteppiche[i].LfdNr);
            }
            return vsv.ToString();
        }
        finally
        {
            vsv.Dispose();
        }

    }
    public string KomponentteppichbezeichnungenChSV()
    {
        if (Komponentteppiche.Count == 0)
            return Bez;
        // The buffer is sized exactly to the sum of the designation lengths plus the separators.
        var vsv = new ValueStringBuilder(stackalloc char[Komponentteppiche.SumBy(t => t.Bez.Length) + String_.TrennzeichenanzahlDSV(Komponentteppiche.Count, [Komponentbezeichnungentrennzeichen])]);
        try
        {
            vsv.Append(Komponentteppiche.Last().Bez);
            for (int i = Komponentteppiche.IndexB4Last(); i > -1; i--)
            {
                vsv.Append(Komponentbezeichnungentrennzeichen);
                vsv.Append(Komponentteppiche[i].Bez);
            }
            return vsv.ToString();
        }
        finally
        {
            vsv.Dispose();
        }

    }

    /// <returns>
    /// Redteppichbezeichnung mit angehängtn laufenden Nnummern (wobei der Nichtredteppich vorn steht). Die angehängten lfdnrs fallen unter 'charakteristische Bezeichnung', da sie verwendet werden, um Redteppiche zu identifizieren.
    /// </returns>
    public string RedTeppichbezeichnung(bool setzen = true)
    {
        if (Komponentteppiche.Count == 0)
            return Bez;
        // The last component's designation, a space, then '+' and the number of each earlier
        // component, from the next-to-last down to the first. Example: designation "A" and numbers
        // 3, 5, 7 give "A +5+3".
        REDkomponentteppich lastkomponentfelder = Komponentteppiche.Last();
        var vsv = new ValueStringBuilder(stackalloc char[lastkomponentfelder.Bez.Length + 1 + (Komponentteppiche.Count * (ByteHilfe.MaximalstellenInt32 + 1))]);
        try
        {

            vsv.Append(lastkomponentfelder.Bez);
            vsv.Append(CharakteristischeBez_AngehaengteLfdNrTrenner);
            for (int i = Komponentteppiche.IndexB4Last(); i > -1; i--)
            {
                Append_LfdNr(ref vsv, Komponentteppiche[i].LfdNr);
            }
            var rv = vsv.ToString();
            // With setzen, Bez holds the result; the writers rely on this. Because the text is
            // built from the last component's designation and not from Bez, repeated calls give
            // the same result.
            if (setzen) Bez = rv;
            return rv;
        }
        finally
        {
            vsv.Dispose();
        }

    }
    public string RedkomponentenLaufenderNummernbereich(string trennzeichen = "...")
    {
        if (Komponentteppiche.Count == 0)
            return LfdNr.ToString();
        // Last component's number, the separator, then the first's; numbers 3, 5, 7 give "7...3".
        return $"{Komponentteppiche[^1].LfdNr}{trennzeichen}{Komponentteppiche[0].LfdNr}";
    }
    #region Größenbeschränkungen in verschiedenen Einheiten

    /// <summary>
    /// ft
    /// </summary>
    public static float MaxLaengeFt { get => _LaengenbereichFt.Max; }

    /// <value>m</value>
    public static IdealGrenzwerte<float> LaengenbereichM { get; } = new(2.02f, MaxLaengeM, MaxLaengeM);

    /// <summary>
    /// ft
    /// </summary>
    public static IdealGrenzwerte<float> _LaengenbereichFt { get; } = LaengenbereichM * (1 / Einheiten.FLT_FactorFtToM);
    #endregion
}
