using System.Runtime.InteropServices;

namespace Melmeren;

/// <summary>
/// Hilfsroutinen des Teppichs, die seine Prüf-, Teil- und Umrissroutinen rufen: Rand- und Abstandsprüfungen, Anpassung nach dem Teilen,
/// versetzte Stöße, Schwerpunkt der Stäbe und der Außenumriss im LTKS.
/// </summary>
public sealed partial class BamTeppich
{
    /// <summary>Maßtext des Wertes in mm, bei imperialen Einheiten in Zoll.</summary>
    private static string Massangabe(float wertMM, bool imperial)
        => imperial ? LaengeIn2Einheiten.ImperialLaengenformat_Zolleingabe(wertMM / Einheiten.FLT_FactorInToMm) : $"{wertMM.ToStringEN()} mm";

    private static double Rnd(double wert, byte nkommastellen = MassenNkommastellen) => Math.Round(wert, nkommastellen, MidpointRounding.AwayFromZero);

    /// <summary>Zulässiger Bereich des ersten Bandoffsets, in Zoll bei imperialen Einheiten.</summary>
    private static Grenzwerte<float> BandoffsetGrenzwerte_(bool imperial) => imperial ? Bandoffset._ErstesZoll.Extreme() : Bandoffset.ErstesInnenextreme;

    /// <summary>Massengewichteter Schwerpunkt der Stäbe; eine positive <paramref name="bewehrungsmasse"/> ersetzt die aufsummierte Masse.</summary>
    private static Massenbezug<Punkt> StabSchwerpunkt<T>(ReadOnlySpan<T> staebe, double bewehrungsmasse = 0) where T : IStab
    {
        double masse = 0, x = 0, y = 0;
        foreach (var stab in staebe)
        {
            var m = Rundstahlmasz.MasseKg(stab.Dmsr, stab.Laenge());
            var s = stab.OrthoSchwerpunkt();
            masse += m; x += m * s.X; y += m * s.Y;
        }
        return new(bewehrungsmasse > 0 ? bewehrungsmasse : masse, new Punkt(x / masse, y / masse));
    }

    /// <summary>Erster (<see cref="Ablaufgrenze.Start"/>) bzw. letzter Randstab, dessen Ende am Hirnrand (<paramref name="max"/>) definiert ist.</summary>
    private static int Grenzindex(bool max, List<OrthoStab> randStaebeInQuerSortiert, Ablaufgrenze grenze)
    {
        static bool Definiert(OrthoStab s, bool max) => double.IsFinite(max ? s.Laengsmax : s.Laengsmin);
        if (grenze == Ablaufgrenze.Start)
        {
            for (int i = 0; i < randStaebeInQuerSortiert.Count; i++)
                if (Definiert(randStaebeInQuerSortiert[i], max)) return i;
            return 0;
        }
        for (int i = randStaebeInQuerSortiert.Count - 1; i >= 0; i--)
            if (Definiert(randStaebeInQuerSortiert[i], max)) return i;
        return randStaebeInQuerSortiert.Count - 1;
    }

    /// <summary>
    /// Eine schmale Stabgruppe (ihre beiden Randstäbe liegen näher als <see cref="MinAufzuklappenderLaengenteil"/> beieinander), deren Enden am
    /// Hirnrand (<paramref name="max"/>) hinter beiden fremden Nachbarn zurückliegen.
    /// </summary>
    private static bool SchmaleSgrpInVersenkterStellungLTKS(bool max, Span<OrthoStab> randStaebeInQuerSortiert, int i)
    {
        var stab = randStaebeInQuerSortiert[i];
        int partner = i + 1 < randStaebeInQuerSortiert.Length && randStaebeInQuerSortiert[i + 1].Id == stab.Id ? i + 1
                    : i > 0 && randStaebeInQuerSortiert[i - 1].Id == stab.Id ? i - 1 : -1;
        if (partner < 0) return false;
        int a = Math.Min(i, partner), b = Math.Max(i, partner);
        if (a == 0 || b + 1 >= randStaebeInQuerSortiert.Length) return false;
        OrthoStab sa = randStaebeInQuerSortiert[a], sb = randStaebeInQuerSortiert[b];
        if (Math.Abs(sb.Quer - sa.Quer) >= MinAufzuklappenderLaengenteil) return false;
        OrthoStab davor = randStaebeInQuerSortiert[a - 1], danach = randStaebeInQuerSortiert[b + 1];
        return max ? Math.Min(davor.Laengsmax, danach.Laengsmax) > Math.Max(sa.Laengsmax, sb.Laengsmax)
                   : Math.Max(davor.Laengsmin, danach.Laengsmin) < Math.Min(sa.Laengsmin, sb.Laengsmin);
    }

    /// <summary>
    /// Ordnet die nach Y (dann X) sortierten Randpunkte entlang der Umlaufrichtung: Punkte auf gleicher Höhe (innerhalb <paramref name="toleranz"/>)
    /// laufen bei Uhrzeigersinn mit fallendem X, sonst mit steigendem.
    /// </summary>
    private static void AufsummiereOrientiert(Span<Punkt_Index> pts, Orientierung orientierung, double toleranz)
    {
        if (orientierung != Orientierung.UZS) return;
        for (int i = 0; i < pts.Length;)
        {
            int j = i + 1;
            while (j < pts.Length && Math.Abs(pts[j].P.Y - pts[i].P.Y) <= toleranz) j++;
            pts[i..j].Reverse();
            i = j;
        }
    }

    /// <summary>
    /// Ob sich die Koordinate in <paramref name="stabrichtung"/> entlang der Randstrecke nur in einer Richtung bewegt.
    /// <paramref name="startNichtausrollbar"/> ist der Anfang des ersten Schritts in Gegenrichtung, sonst ungültig.
    /// </summary>
    internal static bool RandIsAusrollbar<T>(Span<T> randstrecke, Hauptrichtung stabrichtung, out Koordinatenbewegung massgebend, out Index startNichtausrollbar)
        where T : IPunkt
    {
        massgebend = Koordinatenbewegung.Konstante;
        startNichtausrollbar = Index.DefaultUngueltig();
        for (int i = 1; i < randstrecke.Length; i++)
        {
            Punkt a = randstrecke[i - 1].Point, b = randstrecke[i].Point;
            double delta = stabrichtung == Hauptrichtung.XSI ? b.X - a.X : b.Y - a.Y;
            var bewegung = delta > 0 ? Koordinatenbewegung.Auf : delta < 0 ? Koordinatenbewegung.Ab : Koordinatenbewegung.Konstante;
            if (bewegung == Koordinatenbewegung.Konstante) continue;
            if (massgebend == Koordinatenbewegung.Konstante) massgebend = bewegung;
            else if (bewegung != massgebend)
            {
                startNichtausrollbar = i - 1;
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Prüft die Hirnränder im LTKS: die Stabenden an jedem Rand dürfen ihre Richtung nicht umkehren (1101), und ein nicht fast rechteckiger
    /// Teppich muss von breit nach schmal rollen (<see cref="BamTepPruefungsbericht.Anliegen.SchmalNachBreit"/>).
    /// </summary>
    /// <param name="staebe">Die Stäbe, deren Enden geprüft werden; ohne sie die Randstäbe.</param>
    public BamTepPruefungsbericht? CheckRandLTKS(OrthoStab[]? randStaebeQuerSortiert = null, Trapez? hirnRandTaper = null, OrthoStab[]? staebe = null)
    {
        if (Stabgruppen.Count == 0) return null;
        if (randStaebeQuerSortiert is null)
        {
            randStaebeQuerSortiert = BamStabgruppe_.RandStaebeLSKS(Stabgruppen);
            Array.Sort(randStaebeQuerSortiert, OrthoLinie.QuerComparison);
        }
        OrthoStab[] pruefstaebe = randStaebeQuerSortiert;
        if (staebe is { Length: > 0 })
        {
            pruefstaebe = (OrthoStab[])staebe.Clone();
            Array.Sort(pruefstaebe, OrthoLinie.QuerComparison);
        }
        var rand = new Punkt[pruefstaebe.Length];
        for (int seite = 0; seite < 2; seite++)
        {
            for (int i = 0; i < rand.Length; i++)
                rand[i] = new(pruefstaebe[i].Quer, seite == 0 ? pruefstaebe[i].Laengsmax : pruefstaebe[i].Laengsmin);
            if (RandLTKSPruefen(rand, out _) is { } umkehr) return umkehr;
        }
        hirnRandTaper ??= ReprHirnRandTaperShapeLTKS(randStaebeQuerSortiert);
        List<BamStabgruppe>? keineSeparierung = null;
        if (!AussenTrapezFastRechteckigLTKS(hirnRandTaper) && RollrichtungsumkehrungNoetig(ref keineSeparierung))
            return new()
            {
                Fall = new(Angelegenheitstand.Warnung, BamTepPruefungsbericht.Anliegen.SchmalNachBreit),
                Titel = nameof(CheckRandLTKS),
                Text = BamSprache.Uebersetzung(610),
            };
        return null;
    }

    /// <summary>
    /// Ob zwischen den Stäben zweier Gruppen, deren Längsbereiche sich überdecken, der Mindestabstand quer eingehalten ist.
    /// <paramref name="seitenOk"/>: Item1 für Stäbe von <paramref name="b"/> an oder unter, Item2 über den Stäben von <paramref name="a"/>.
    /// Mit <see cref="Vorgangssteuerung.Abbrechen"/> endet die Prüfung beim ersten Verstoß.
    /// </summary>
    internal static bool MinZwischenstababstandOK(BamStabgruppe a, BamStabgruppe b, out Tupel<bool> seitenOk, Vorgangssteuerung steuerung)
    {
        var schwelle = Stababstandpruefungsdaten();
        bool unten = true, oben = true;
        var staebeA = BamStabgruppe_.OrthoStaebe(new List<BamStabgruppe> { a });
        var staebeB = BamStabgruppe_.OrthoStaebe(new List<BamStabgruppe> { b });
        foreach (var sa in staebeA)
        {
            foreach (var sb in staebeB)
            {
                if (!sa.Uebergreift(sb, true)) continue;
                if (Math.Abs(sb.Quer - sa.Quer) >= schwelle.Schwelle) continue;
                if (sb.Quer <= sa.Quer) unten = false; else oben = false;
                if (steuerung == Vorgangssteuerung.Abbrechen) goto ende;
            }
        }
    ende:
        seitenOk = new(unten, oben);
        return unten && oben;
    }

    /// <summary>
    /// Nach einer Änderung der Stabgruppen liegt der kleinste LTKS-Punkt bei <paramref name="ortImLTKSnachher"/> statt bei
    /// <paramref name="ortImLTKSvorher"/>; der Ort rückt um diese Verschiebung (gedreht mit <paramref name="orientierung"/>) nach.
    /// </summary>
    /// <summary>Verschiebt den Teppich im globalen System um (<paramref name="dx"/>, <paramref name="dy"/>); die Stabgruppen liegen im LTKS und bleiben.</summary>
    public void VerschiebenUm(double dx, double dy) => Ort = new Punkt(Ort.X + dx, Ort.Y + dy);

    internal void OrtAnpassenNachAnderungVonSgrpnAnzahl(in Punkt ortImLTKSvorher, in Punkt ortImLTKSnachher, in Matrix3x3 orientierung)
    {
        Span<Punkt> delta = [ortImLTKSnachher - ortImLTKSvorher];
        orientierung.Transformiere2D(delta);
        Ort = Ort + delta[0];
    }

    /// <summary>
    /// Passt die Teile nach dem Teilen an: Ort nachführen, die Lücke zum LTKS-Ursprung entfernen und (<paramref name="offsetAnpassen"/>) das
    /// Bandoffset mitverschieben, damit die Bänder auf denselben Stäben bleiben; auf Wunsch die Rollrichtung nach der Breit-nach-schmal-Regel prüfen.
    /// </summary>
    /// <param name="ortImLTKSvorTeilung">LTKS-Ursprung vor dem Teilen; ohne Angabe der dieses Teppichs.</param>
    internal void AnpassungNachTeilen(in ListBis2<BamTeppich> teile, bool offsetAnpassen, bool rollrichtungPruefen, in Microsoft.CodeAnalysis.Optional<Punkt> ortImLTKSvorTeilung)
    {
        var vorTeilung = ortImLTKSvorTeilung.HasValue ? ortImLTKSvorTeilung.Value : Stabgruppen.Count > 0 ? OrtImLTKS() : default;
        foreach (var teil in teile)
        {
            if (teil is null || teil.Stabgruppen.Count == 0) continue;
            teil.OrtAnpassenNachAnderungVonSgrpnAnzahl(vorTeilung);
            BamStabgruppe_.LueckeInLTKoordEntf(teil.Stabgruppen, out var delta);
            if (offsetAnpassen)
                teil.Bandoffset0 = teil.Bandoffset0.NeuesMit(Bandoffset.Runden(teil.Bandoffset0.Offset - (float)delta.laengs));
            List<BamStabgruppe>? keineSeparierung = null;
            if (rollrichtungPruefen && teil.RollrichtungsumkehrungNoetig(ref keineSeparierung)) teil.RollrichtungUmkehren(default, true);
        }
    }

    /// <summary>
    /// Längsversetzter Stoß: an der Teilung wird jeder zweite Stab beider Teile um <see cref="Uebergreifungstosslayout{T}.Stablaengsversatz"/>
    /// verlagert, im ersten Teil verlängert, im zweiten verkürzt. Was dabei kürzer als <see cref="BamBauteil.MinStablaenge"/> wird, kommt in
    /// <paramref name="kurzeStablaengenHierSammeln"/> (ohne Sammelbecken bleibt die Gruppe unverlagert).
    /// </summary>
    private static void ErzeugeStossPlatzUndVerlagerungenBeiTeilung(in ListBis2<BamTeppich> teile, in Uebergreifungstosslayout<float> stoss, in Punkt ort,
        NichtBamBewEinerLage? kurzeStablaengenHierSammeln)
    {
        if (teile.Length < 2 || teile[BinaryNumSys.N0].Stabgruppen.Count == 0 || teile[BinaryNumSys.N1].Stabgruppen.Count == 0) return;
        double versatz = stoss.Stablaengsversatz;
        List<BamStabgruppe> vorn = teile[BinaryNumSys.N0].Stabgruppen, hinten = teile[BinaryNumSys.N1].Stabgruppen;
        // Die Stoßzone reicht vom kleinsten Längsmaß des hinteren bis zum größten des vorderen Teils.
        double zoneMin = hinten.MindestLaengs(), zoneMax = vorn.HoechstLaengs();
        for (int i = vorn.Count - 1; i >= 0; i--)
        {
            var sg = vorn[i];
            if (sg.Stabanzahl < 2 || Math.Max(sg.LaengsmaxQmin, sg.LaengsmaxQmax) < zoneMin) continue;
            var verteilungen = sg.ZweiAbwechselndeVerteilungen();
            BamStabgruppe gerade = verteilungen[BinaryNumSys.N0], ungerade = verteilungen[BinaryNumSys.N1];
            ungerade.LaengsmaxQmin += versatz; ungerade.LaengsmaxQmax += versatz;
            vorn[i] = gerade;
            vorn.Insert(i + 1, ungerade);
        }
        var kurze = new List<BamStabgruppe>();
        for (int i = hinten.Count - 1; i >= 0; i--)
        {
            var sg = hinten[i];
            if (sg.Stabanzahl < 2 || Math.Min(sg.LaengsminQmin, sg.LaengsminQmax) > zoneMax) continue;
            var verteilungen = sg.ZweiAbwechselndeVerteilungen();
            BamStabgruppe gerade = verteilungen[BinaryNumSys.N0], ungerade = verteilungen[BinaryNumSys.N1];
            ungerade.LaengsminQmin += versatz; ungerade.LaengsminQmax += versatz;
            hinten[i] = gerade;
            if (ungerade.MinStablaenge() < BamBauteil.MinStablaenge) kurze.Add(ungerade);
            else hinten.Insert(i + 1, ungerade);
        }
        if (kurze.Count > 0)
        {
            if (kurzeStablaengenHierSammeln is null) { hinten.AddRange(kurze); return; }
            BamPlattenzerlegung.SgrpnUnabhaengigVomTeppichMachen(kurze, teile[BinaryNumSys.N1].OrtImLTKS(), ort);
            kurzeStablaengenHierSammeln.Stabgruppen.AddRange(kurze);
        }
    }

    /// <summary>
    /// Wählt den Teppich b, der in der Stoßzone neben dem anderen liegt (den weiter längs liegenden Teil), und versetzt seine Stabgruppen um den
    /// <see cref="Uebergreifungstosslayout{T}.Querversatz"/>, damit die gestoßenen Stäbe nebeneinander statt aufeinander liegen.
    /// </summary>
    private static void WaehleTeppichb(in Uebergreifungstosslayout<float> stoss, in ListBis2<BamTeppich> teile)
    {
        if (stoss.Querversatz == 0 || teile.Length < 2) return;
        BamTeppich a = teile[BinaryNumSys.N0], b = teile[BinaryNumSys.N1];
        if (a.Stabgruppen.Count == 0 || b.Stabgruppen.Count == 0) return;
        if (b.Stabgruppen.MindestLaengs() < a.Stabgruppen.MindestLaengs()) (a, b) = (b, a);
        foreach (var sg in b.Stabgruppen) sg.VerschiebenUm(stoss.Querversatz, 0);
    }

    /// <summary>
    /// Außenumriss der Stabgruppen im LTKS: der untere Hirnrand (Stabanfänge) quer aufsteigend, dann der obere (Stabenden) quer absteigend.
    /// Zurückliegende Randstäbe, die keine Ecke des Umrisses bilden, bleiben außen vor.
    /// </summary>
    private static Polygon AussenPolygonLTKS_Sub(in Span<BamStabgruppe> sgrpn)
    {
        if (sgrpn.IsEmpty) return new Polygon(0);
        var liste = new List<BamStabgruppe>(sgrpn.ToArray());
        List<OrthoStab> randMax = BamStabgruppe_.RandStaebeLSKSListe(liste);
        randMax.Sort(OrthoLinie.QuerComparison);
        List<OrthoStab> randMin = new(randMax);
        List<Index<int>> ignoriertMax = [], ignoriertMin = [];
        VersenkteRandstaebeEntfernen(ref randMax, true, ref ignoriertMax);
        VersenkteRandstaebeEntfernen(ref randMin, false, ref ignoriertMin);
        var hirnRandMin = Hirnrandknoten(false, randMin, OrthoLinie.PminLSKSSelektor, ref ignoriertMin, OrthoLinie.LaengsminSelektor);
        var hirnRandMax = Hirnrandknoten(true, randMax, OrthoLinie.PmaxLSKSSelektor, ref ignoriertMax, OrthoLinie.LaengsmaxSelektor);
        var knoten = new List<Punkt>(hirnRandMin.Count + hirnRandMax.Count);
        foreach (var p in hirnRandMin) knoten.Add(p.P);
        for (int i = hirnRandMax.Count - 1; i >= 0; i--) knoten.Add(hirnRandMax[i].P);
        return new Polygon(knoten);
    }
}
