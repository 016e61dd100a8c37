using System.Runtime.Intrinsics;

namespace Melmeren;

/// <summary>
/// Datenmodell einer Stabgruppe: <see cref="Stabanzahl"/> gleich lange bzw. trapezförmig gestufte Stäbe gleichen
/// Durchmessers, gleichmäßig zwischen <see cref="Trapez.Quermin"/> und <see cref="Trapez.Quermax"/> verteilt.
/// Im lokalen Stabkoordinatensystem (LSKS) liegt quer auf X und längs (Stabrichtung) auf Y; die Lage im
/// Gesamtkoordinatensystem geben <see cref="Trapez.QuerrichtungsInklination"/> und <see cref="Trapez.Offset"/>.
/// </summary>
public partial class BamStabgruppe : Trapez, IStabdurchmesser
{
    public float Dmsr { get; set; }
    public ushort Stabanzahl;
    /// <summary>Manuelle Stabzuführung an der Maschine.</summary>
    public bool ManZuf;
    public TrapezSchenkelform SchenkelformLmax, SchenkelformLmin;
    public string Zusatzbeschriftung = "";
    public TernaryNumSys Verlegungskategorie;
    /// <summary>Gemeinsamer Kenner zweier abwechselnder Verteilungen (0 = ohne Partner).</summary>
    public int Kenner1;
    /// <summary>Ob der Min- (0) bzw. Max-Schenkel (1) übergreifen kann.</summary>
    public bool Markiert0, Markiert1;

    /// <summary>Achsabstand benachbarter Stäbe; 0 bei einem einzigen Stab.</summary>
    public double Stababstand => Stabanzahl > 1 ? (Quermax - Quermin) / (Stabanzahl - 1) : 0;

    public static string ZusatzbeschriftungSelektor(BamStabgruppe sg) => sg.Zusatzbeschriftung;

    #region Konstruktoren
    public BamStabgruppe() { }

    /// <param name="stababstand">Die <see cref="Stabanzahl"/> folgt aus dem Abstand und der Querausdehnung; 0 gibt einen Stab.</param>
    /// <param name="inklination">NaN behält die Inklination des <see cref="Trapez"/>-Konstruktors.</param>
    public BamStabgruppe(float dmsr, double quermin, double quermax, double laengsmaxQmin, double laengsminQmin, double laengsmaxQmax, double laengsminQmax,
        double stababstand, bool isVert, int id = -1, bool markiert1 = false, bool manZuf = false, Punkt offset = default, double inklination = double.NaN,
        string zusatzbeschriftung = "", TernaryNumSys verlegungskategorie = default)
        : base(quermin, quermax, laengsmaxQmin, laengsminQmin, laengsmaxQmax, laengsminQmax, isVert, id)
    {
        Dmsr = dmsr;
        Stabanzahl = (ushort)(stababstand > 0 ? AnzahlStaebe(stababstand, quermin, quermax) : 1);
        Markiert1 = markiert1;
        ManZuf = manZuf;
        Offset = offset;
        if (!double.IsNaN(inklination)) QuerrichtungsInklination = inklination;
        Zusatzbeschriftung = zusatzbeschriftung ?? "";
        Verlegungskategorie = verlegungskategorie;
    }
    public BamStabgruppe(float dmsr, double quermin, double quermax, double laengsmaxQmin, double laengsminQmin, double laengsmaxQmax, double laengsminQmax,
        ushort stabanzahl, bool isVert, int id, double inklination)
        : base(quermin, quermax, laengsmaxQmin, laengsminQmin, laengsmaxQmax, laengsminQmax, isVert, id)
    {
        Dmsr = dmsr;
        Stabanzahl = stabanzahl;
        if (!double.IsNaN(inklination)) QuerrichtungsInklination = inklination;
    }
    /// <summary>Übernimmt Form, Inklination und Offset des <paramref name="form"/>.</summary>
    public BamStabgruppe(Trapez form, float dmsr, ushort stabanzahl, bool isVert, int id, bool markiert1, bool manZuf, double inklination,
        string zusatzbeschriftung, TernaryNumSys verlegungskategorie)
        : base(form.Quermin, form.Quermax, form.LaengsmaxQmin, form.LaengsminQmin, form.LaengsmaxQmax, form.LaengsminQmax, isVert, id)
    {
        Dmsr = dmsr;
        Stabanzahl = stabanzahl;
        Markiert1 = markiert1;
        ManZuf = manZuf;
        Offset = form.Offset;
        QuerrichtungsInklination = double.IsNaN(inklination) ? form.QuerrichtungsInklination : inklination;
        Zusatzbeschriftung = zusatzbeschriftung ?? "";
        Verlegungskategorie = verlegungskategorie;
    }
    /// <summary>Rechteckige Stabgruppe über dem <paramref name="rechteck"/>; <paramref name="querbreite"/> ist seine Ausdehnung quer zur Stabrichtung.</summary>
    public BamStabgruppe(double querbreite, in Rechteck rechteck, float dmsr, bool isVert)
        : base(isVert ? rechteck.Xmin : rechteck.Ymin, (isVert ? rechteck.Xmin : rechteck.Ymin) + querbreite,
               isVert ? rechteck.Ymax : rechteck.Xmax, isVert ? rechteck.Ymin : rechteck.Xmin,
               isVert ? rechteck.Ymax : rechteck.Xmax, isVert ? rechteck.Ymin : rechteck.Xmin, isVert)
    {
        Dmsr = dmsr;
        Stabanzahl = 2;
    }
    /// <summary>Aus den beiden Randstäben im Gesamtkoordinatensystem.</summary>
    public BamStabgruppe(in GleichorientierteParallelen randstaebeGKS, float dmsr, ushort stabanzahl = 2, bool manZuf = false)
        : base(in randstaebeGKS)
    {
        Dmsr = dmsr;
        Stabanzahl = stabanzahl;
        ManZuf = manZuf;
    }

    public override BamStabgruppe Clone() => new()
    {
        Quermin = Quermin, Quermax = Quermax,
        LaengsmaxQmin = LaengsmaxQmin, LaengsminQmin = LaengsminQmin, LaengsmaxQmax = LaengsmaxQmax, LaengsminQmax = LaengsminQmax,
        IsVert = IsVert, Id = Id, Kenner0 = Kenner0, QuerrichtungsInklination = QuerrichtungsInklination, Offset = Offset,
        Dmsr = Dmsr, Stabanzahl = Stabanzahl, ManZuf = ManZuf, SchenkelformLmax = SchenkelformLmax, SchenkelformLmin = SchenkelformLmin,
        Zusatzbeschriftung = Zusatzbeschriftung, Verlegungskategorie = Verlegungskategorie, Kenner1 = Kenner1, Markiert0 = Markiert0, Markiert1 = Markiert1,
    };
    #endregion

    #region Stabanzahl und Querverteilung
    /// <summary>Anzahl der Stäbe mit dem Abstand über die Querausdehnung (auf ganze Abstände gerundet), mindestens 1.</summary>
    public static int AnzahlStaebe(double stababstand, double quermin, double quermax) => AnzahlStaebe(stababstand, Math.Abs(quermax - quermin));
    public static int AnzahlStaebe(double stababstand, double deltaQuer)
        => stababstand > 0 && !double.IsNaN(deltaQuer) ? (int)Math.Round(deltaQuer / stababstand, MidpointRounding.AwayFromZero) + 1 : 1;

    public int LetzterStabindex() => Math.Max(0, Stabanzahl - 1);
    /// <summary>Querstelle des Stabes <paramref name="i"/>.</summary>
    public double Quer(Index i) => Quermin + (int)i * Stababstand;

    /// <summary>
    /// Setzt das Quermaß der Gegenseite so, dass die Stäbe mit dem (gerundeten) Abstand liegen:
    /// anhand von Quermin wird Quermax neu gesetzt, sonst Quermin. NaN nimmt den derzeitigen Abstand.
    /// </summary>
    public void ResetQuermasze(bool anhandQuermin = true, double stababstand = double.NaN)
    {
        if (Stabanzahl <= 1) return;
        double abstand = double.IsNaN(stababstand) ? Math.Round(Stababstand, Flaechenbew.StababstDezimalstellen) : stababstand;
        if (anhandQuermin) QuerNeusetzen(Quermin + (Stabanzahl - 1) * abstand, false, true);
        else QuerNeusetzen(Quermax - (Stabanzahl - 1) * abstand, true, true);
    }
    /// <inheritdoc cref="ResetQuermasze(bool, double)"/>
    public void QuerNeusetzen(bool anhandQuermin, double stababstand) => ResetQuermasze(anhandQuermin, stababstand);
    /// <summary>Setzt beide Quermaße; die Stabanzahl folgt aus dem Abstand (NaN: derzeitiger Abstand).</summary>
    public void QuerNeusetzen(Grenzwerte<double> quer, double stababstand, bool andereWerteAnpassen)
    {
        double abstand = double.IsNaN(stababstand) ? Stababstand : stababstand;
        QuerNeusetzen(quer.Min, true, andereWerteAnpassen);
        QuerNeusetzen(quer.Max, false, andereWerteAnpassen);
        Stabanzahl = (ushort)(abstand > 0 ? AnzahlStaebe(abstand, quer.Min, quer.Max) : 1);
    }
    #endregion

    #region Schenkel
    public TrapezSchenkelform Schenkelform(bool laengsmax)
        => (laengsmax ? LaengsmaxQmin == LaengsmaxQmax : LaengsminQmin == LaengsminQmax) ? TrapezSchenkelform.Flach : TrapezSchenkelform.Schraeg;
    public Trapezschenkelneigung SchenkelTyp()
        => (LaengsmaxQmin != LaengsmaxQmax ? Trapezschenkelneigung.Laengsmax : Trapezschenkelneigung.Keine)
         | (LaengsminQmin != LaengsminQmax ? Trapezschenkelneigung.Laengsmin : Trapezschenkelneigung.Keine);
    #endregion

    #region Stablängen und Mengen
    /// <summary>Länge des Stabes <paramref name="i"/>; die Schenkeldreiecke (längsmin, längsmax) gibt <see cref="Trapez.Schenkeldreieck"/>.</summary>
    public double Stablaenge(Index i, in Rechtdreieck dreieckLaengsmin, in Rechtdreieck dreieckLaengsmax)
    {
        double dq = (int)i * Stababstand;
        double lmin = LaengsminQmin + (dreieckLaengsmin.AnKathete == 0 ? 0 : dreieckLaengsmin.GegenKathete * dq / dreieckLaengsmin.AnKathete);
        double lmax = LaengsmaxQmin + (dreieckLaengsmax.AnKathete == 0 ? 0 : dreieckLaengsmax.GegenKathete * dq / dreieckLaengsmax.AnKathete);
        return lmax - lmin;
    }
    public double Stablaenge(Index i) => Stablaenge(i, Schenkeldreieck(false), Schenkeldreieck(true));
    public double MinStablaenge() => Math.Min(Stablaenge(0), Stablaenge(LetzterStabindex()));
    public double MaxStablaenge() => Math.Max(Stablaenge(0), Stablaenge(LetzterStabindex()));
    public static Vector256<double> MaxStablaengen(BamStabgruppe s1, BamStabgruppe s2, BamStabgruppe s3, BamStabgruppe s4)
        => Vector256.Create(s1.MaxStablaenge(), s2.MaxStablaenge(), s3.MaxStablaenge(), s4.MaxStablaenge());
    /// <summary>Summe aller Stablängen (die Längen ändern sich linear über die Stäbe).</summary>
    public double GesamtStablaenge() => Stabanzahl * (Stablaenge(0) + Stablaenge(LetzterStabindex())) / 2;
    public double QuadratdmsrMalGesamtStabLaenge() => (double)Dmsr * Dmsr * GesamtStablaenge();
    public bool StablaengenEqualApprox(double guenstigeLaengentoleranz) => IsParallelogrammOrStabOrPunkt(guenstigeLaengentoleranz);
    public FlaechenbewDaten Bewehrungsdaten() => new(Dmsr, Stababstand);
    #endregion

    #region Lage im Raum
    public Matrix4x4 Orientierungsmatrix(in Punkt zusatzOffset)
        => Matrix4x4.DrehmatrixUm(Raumachse.Z, QuerrichtungsInklination, true, new Punkt(Offset.X + zusatzOffset.X, Offset.Y + zusatzOffset.Y).ToPunkt3D());

    /// <summary>Anfangs- und Endpunkt (längsmin, längsmax) des Stabes <paramref name="i"/> nach <paramref name="orient"/> transformiert.</summary>
    public (Punkt, Punkt) StabKnoten_GKS(Index i, in Matrix4x4 orient)
    {
        double q = Quer(i);
        Span<Punkt3D> p = [new(q, Laengs(q, false), 0), new(q, Laengs(q, true), 0)];
        orient.Transformiere(p);
        return (new(p[0].X, p[0].Y), new(p[1].X, p[1].Y));
    }
    public Linie Stabachse(Index i, in Matrix4x4 orient, byte dezimal = 15)
    {
        var (p0, p1) = StabKnoten_GKS(i, in orient);
        return dezimal >= 15 ? new(p0, p1) : new(Math.Round(p0.X, dezimal), Math.Round(p0.Y, dezimal), Math.Round(p1.X, dezimal), Math.Round(p1.Y, dezimal));
    }
    /// <summary>Die Randstäbe (erster und, falls vorhanden, letzter) mit ihrer Parallelität.</summary>
    internal LinienParallelitaet[] RandlinienGKS(in Punkt zusatzOffset, byte dezimal = 15)
    {
        var orient = Orientierungsmatrix(in zusatzOffset);
        var erster = Stabachse(0, in orient);
        if (Stabanzahl <= 1) return [new(in erster, erster.ParallelitaetIndex(dezimal))];
        var letzter = Stabachse(LetzterStabindex(), in orient);
        return [new(in erster, erster.ParallelitaetIndex(dezimal)), new(in letzter, letzter.ParallelitaetIndex(dezimal))];
    }
    public Punkt MitteLSKS() => new(Quermitte(), (Laengs(Quermitte(), false) + Laengs(Quermitte(), true)) / 2);

    /// <summary>Einheitsvektor der Stabrichtung (längs) im Gesamtkoordinatensystem.</summary>
    public Vektor StabrichtungAusSgrp_EV() => new(QuerrichtungsInklination + Math.PI / 2, true);
    /// <summary>Einheitsvektor der Verteilungsrichtung (quer) im Gesamtkoordinatensystem.</summary>
    public Vektor StabverteilungsrichtungAusSgrp_EV() => new(QuerrichtungsInklination, true);
    /// <summary>Stabrichtung und Querrichtung; am PXML-Ort liegt der Stabursprung an der Gegenseite.</summary>
    internal (Vektor staberstreckungsrichtung, Vektor querrichtung) Positionierungsdaten(bool pxmlOrt)
        => (pxmlOrt ? StabrichtungAusSgrp_EV().Umgekehrt() : StabrichtungAusSgrp_EV(), StabverteilungsrichtungAusSgrp_EV());

    /// <summary>
    /// Aus orthogonalen Gesamtkoordinaten (quer auf X bei <see cref="Trapez.IsVert"/>, sonst auf Y) ins LSKS:
    /// waagerechte Gruppen drehen um π/2, ihre Längsmaße wechseln dazu das Vorzeichen.
    /// </summary>
    public void TransformAusOrthoGKSImLSKSys()
    {
        if (IsVert) { QuerrichtungsInklination = 0; return; }
        LaengsmaxQmin *= -1; LaengsminQmin *= -1; LaengsmaxQmax *= -1; LaengsminQmax *= -1;
        Reset(true);
        QuerrichtungsInklination = Math.PI / 2;
        IsVert = true;
    }
    /// <summary>Verschiebt die Gruppe um ihren <see cref="Trapez.Offset"/> in ihr eigenes System (gedreht), so dass der Offset 0 wird.</summary>
    public void OffsetEntfernen(bool runden)
    {
        if (Offset.X == 0 && Offset.Y == 0) return;
        var lokal = new Punkt(Offset.X, Offset.Y).Gedreht(-QuerrichtungsInklination, false, default);
        VerschiebenUm(lokal.X, lokal.Y);
        Offset = default;
        if (runden) Runden(false);
    }
    public void Skalieren(MehrpraezisionsZahl<double, float> faktor)
    {
        double f = faktor.Angabe;
        Quermin *= f; Quermax *= f;
        LaengsmaxQmin *= f; LaengsminQmin *= f; LaengsmaxQmax *= f; LaengsminQmax *= f;
        Offset = new(Offset.X * f, Offset.Y * f);
        Dmsr = faktor.Konversum == 0 ? (float)(Dmsr * f) : Dmsr * faktor.Konversum;
    }
    #endregion

    #region Teilen und Schneiden
    /// <summary>Teil der Gruppe mit den Stäben zwischen <paramref name="von"/> und <paramref name="bis"/> (Stabindexe), oder null.</summary>
    private BamStabgruppe? Teil(int von, int bis)
    {
        von = Math.Max(von, 0); bis = Math.Min(bis, LetzterStabindex());
        if (von > bis) return null;
        var t = Clone();
        double abstand = Stababstand;
        double qmin = Quermin + von * abstand, qmax = Quermin + bis * abstand;
        t.QuerNeusetzen(qmin, true, true);
        t.QuerNeusetzen(qmax, false, true);
        t.Stabanzahl = (ushort)(bis - von + 1);
        return t;
    }
    private int ErsterStabAb(double quer, double toleranz) => Stabanzahl <= 1 ? (quer <= Quermin + toleranz ? 0 : 1) : (int)Math.Ceiling((quer - Quermin - toleranz) / Stababstand);
    private int LetzterStabBis(double quer, double toleranz) => Stabanzahl <= 1 ? (quer >= Quermin - toleranz ? 0 : -1) : (int)Math.Floor((quer - Quermin + toleranz) / Stababstand);

    /// <summary>
    /// Teilt die Gruppe am Querbereich: <paramref name="geschnitten"/> hält die Stäbe im Bereich (oder die Gruppe selbst,
    /// wenn alle darin liegen), <paramref name="rest"/> die Stäbe davor und dahinter.
    /// </summary>
    public void SchneidenDurch(Range querbereich, out BamStabgruppe geschnitten, out List<BamStabgruppe> rest)
    {
        rest = [];
        double tol = AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz;
        int a = Math.Max(0, ErsterStabAb(Math.Min(querbereich.Von, querbereich.Bis), tol));
        int b = Math.Min(LetzterStabindex(), LetzterStabBis(Math.Max(querbereich.Von, querbereich.Bis), tol));
        if (a == 0 && b == LetzterStabindex() || a > b) { geschnitten = this; return; }
        geschnitten = Teil(a, b)!;
        if (Teil(0, a - 1) is { } davor) rest.Add(davor);
        if (Teil(b + 1, LetzterStabindex()) is { } dahinter) rest.Add(dahinter);
    }
    /// <summary>Die Stäbe im Querfenster [Von, Bis) als eigene Gruppe, oder null wenn keiner darin liegt.</summary>
    public void SchneidenInQuerRichtDurch(in Range fenster, out BamStabgruppe[]? imFenster)
    {
        double tol = AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz;
        int a = Math.Max(0, ErsterStabAb(fenster.Von, tol));
        int b = Math.Min(LetzterStabindex(), LetzterStabBis(fenster.Bis, -tol));
        imFenster = Teil(a, b) is { } t ? [t] : null;
    }
    /// <summary>Zwei Verteilungen mit doppeltem Abstand: die geraden (N0) und die ungeraden Stäbe (N1).</summary>
    public ListBis2<BamStabgruppe> ZweiAbwechselndeVerteilungen()
    {
        int letzter = LetzterStabindex();
        BamStabgruppe gerade = Teil(0, letzter - letzter % 2)!, ungerade = Teil(1, letzter - (letzter + 1) % 2)!;
        gerade.Stabanzahl = (ushort)(letzter / 2 + 1);
        ungerade.Stabanzahl = (ushort)((letzter + 1) / 2);
        return new(in gerade, in ungerade);
    }
    /// <summary>
    /// Ob <paramref name="sg1"/> und <paramref name="sg2"/> zusammen eine Verteilung mit dem <paramref name="verteilungsanzahl"/>-ten Teil
    /// ihres (gleichen) Abstands bilden: gleicher Durchmesser, um einen Teilabstand versetzt, ggf. mit gemeinsamem Quer- und Längsbereich.
    /// </summary>
    public static bool SindAbwechsendeZweiVerteilungen(BamStabgruppe sg1, BamStabgruppe sg2, Vorzeichensoffenintervallstelle<double> toleranz,
        bool checkGemeinsamerQuerbereich, bool checkGemeinsamerLaengsbereich, QuaternaryNumSys verteilungsanzahl)
    {
        double tol = Math.Abs(toleranz.Wert);
        if (sg1.Dmsr != sg2.Dmsr || sg1.Stabanzahl < 2 && sg2.Stabanzahl < 2) return false;
        double abstand = sg1.Stabanzahl > 1 ? sg1.Stababstand : sg2.Stababstand;
        if (sg1.Stabanzahl > 1 && sg2.Stabanzahl > 1 && Math.Abs(sg1.Stababstand - sg2.Stababstand) > tol) return false;
        int n = Math.Max(1, (int)verteilungsanzahl);
        double versatz = Math.Abs(sg2.Quermin - sg1.Quermin) % abstand;
        if (Math.Abs(versatz - abstand / n) > tol && Math.Abs(abstand - versatz - abstand / n) > tol) return false;
        if (checkGemeinsamerQuerbereich && (Math.Min(sg1.Quermax, sg2.Quermax) + abstand / n + tol < Math.Max(sg1.Quermin, sg2.Quermin))) return false;
        return !checkGemeinsamerLaengsbereich || GemeinsamerLaengsbereichBesteht(sg1, sg2);
    }
    /// <summary>Ob die Stäbe beider Gruppen auf einem gemeinsamen Raster mit dem kleineren Abstand liegen (Querversatz ein Vielfaches davon).</summary>
    public static bool QuerStellenAusgerichtetBeiVielfachstababstandsfolge(BamStabgruppe sg1, BamStabgruppe sg2, Vorzeichensoffenintervallstelle<double> nullbereich)
    {
        double a1 = sg1.Stababstand, a2 = sg2.Stababstand;
        double raster = a1 > 0 && a2 > 0 ? Math.Min(a1, a2) : Math.Max(a1, a2);
        if (raster <= 0) return Math.Abs(sg1.Quermin - sg2.Quermin) <= Math.Abs(nullbereich.Wert);
        double rest = Math.Abs(sg2.Quermin - sg1.Quermin) % raster;
        return Math.Min(rest, raster - rest) <= Math.Abs(nullbereich.Wert);
    }
    /// <summary>Nächste Randstabstelle (Quermin oder Quermax) ab <paramref name="quer"/>, sonst <paramref name="defaultreturn"/>.</summary>
    internal double NaechstesGrenzteQuerAmOrNach(double quer, Vorzeichensoffenintervallstelle<double> versatz, PositivAlsAufgabenguenstig<double> toleranz, double defaultreturn)
    {
        quer += versatz.Wert;
        return Quermin >= quer - toleranz.Wert ? Quermin : Quermax >= quer - toleranz.Wert ? Quermax : defaultreturn;
    }
    /// <summary>Nächste Randstabstelle (Quermax oder Quermin) bis <paramref name="quer"/>, sonst <paramref name="defaultreturn"/>.</summary>
    internal double NaechstesGrenzteQuerAmOrVor(double quer, Vorzeichensoffenintervallstelle<double> versatz, PositivAlsAufgabenguenstig<double> toleranz, double defaultreturn)
    {
        quer += versatz.Wert;
        return Quermax <= quer + toleranz.Wert ? Quermax : Quermin <= quer + toleranz.Wert ? Quermin : defaultreturn;
    }
    /// <summary>
    /// Ob <paramref name="sg2"/> an einer Grundkante (Randstab) anliegt und sich längs überdeckt: True = dieses Quermin an dessen Quermax,
    /// Contra = dieses Quermax an dessen Quermin, Undef mit <paramref name="anBeidenGrundkanten"/> = gleicher Querbereich.
    /// </summary>
    public bool BeruhrtZweiteAnGrundkante(BamStabgruppe sg2, out Bool3states minAnMaxVomZweiten, out bool anBeidenGrundkanten)
    {
        double tol = AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz;
        minAnMaxVomZweiten = Bool3states.Undef;
        anBeidenGrundkanten = false;
        if (!GemeinsamerLaengsbereichBesteht(this, sg2, true)) return false;
        if (Math.Abs(Quermin - sg2.Quermin) <= tol && Math.Abs(Quermax - sg2.Quermax) <= tol) { anBeidenGrundkanten = true; return true; }
        if (Math.Abs(Quermin - sg2.Quermax) <= tol) { minAnMaxVomZweiten = Bool3states.True; return true; }
        if (Math.Abs(Quermax - sg2.Quermin) <= tol) { minAnMaxVomZweiten = Bool3states.Contra; return true; }
        return false;
    }
    /// <summary>
    /// Bei zu kurzen Stäben an einem Rand der Gruppe: die Stäbe mit mindestens <paramref name="zulMinStablaenge"/> bleiben
    /// (Rückgabe), die kurzen kommen nach <paramref name="hinten"/>. Null, wenn kein Stab lang genug ist.
    /// </summary>
    internal BamStabgruppe? TeilIntegrierbarImTeppich(out BamStabgruppe? hinten, double zulMinStablaenge)
    {
        hinten = null;
        int letzter = LetzterStabindex();
        bool anfangKurz = Stablaenge(0) < zulMinStablaenge;
        int lang = -1;
        for (int i = 0; i <= letzter; i++)
        {
            int k = anfangKurz ? i : letzter - i;
            if (Stablaenge(k) >= zulMinStablaenge) { lang = k; break; }
        }
        if (lang < 0) return null;
        if (anfangKurz) { hinten = Teil(0, lang - 1); return Teil(lang, letzter); }
        hinten = Teil(lang + 1, letzter);
        return Teil(0, lang);
    }
    #endregion

    #region Stöße
    /// <summary>Gemeinsamer Querbereich; bei bloßer Berührung der Querbereich der schmaleren Gruppe an der Berührstelle.</summary>
    private Range StossQuerbereichMit(BamStabgruppe partner)
    {
        double von = Math.Max(Quermin, partner.Quermin), bis = Math.Min(Quermax, partner.Quermax);
        return new(von, bis);
    }
    /// <summary>
    /// Übergreifungsstoß: der an der <paramref name="akzeptor"/> anliegende Schenkel (Max- bzw. Min-Schenkel) wird im gemeinsamen
    /// Querbereich um <paramref name="uebergreifungslaenge"/> in den Akzeptor verlängert (Rückgabe; null ohne gemeinsamen Querbereich).
    /// Der Akzeptor wird auf den gemeinsamen Querbereich zugeschnitten, seine Teile davor/dahinter kommen nach
    /// <paramref name="akzeptorReste"/>, die nicht stoßenden Teile dieser Gruppe nach <paramref name="uebergreiferReste"/>.
    /// </summary>
    internal BamStabgruppe? Bewehrungsstoss_UebergriefenIn(ref BamStabgruppe akzeptor, out List<BamStabgruppe> akzeptorReste, bool maxSchenkel,
        double uebergreifungslaenge, out List<BamStabgruppe> uebergreiferReste)
    {
        var bereich = StossQuerbereichMit(akzeptor);
        if (bereich.Bis < bereich.Von) { akzeptorReste = []; uebergreiferReste = []; return null; }
        SchneidenDurch(bereich, out var stossend, out uebergreiferReste);
        akzeptor.SchneidenDurch(bereich, out var akzeptorteil, out akzeptorReste);
        akzeptor = akzeptorteil;
        var verlaengert = stossend.Clone();
        if (maxSchenkel) { verlaengert.LaengsmaxQmin += uebergreifungslaenge; verlaengert.LaengsmaxQmax += uebergreifungslaenge; }
        else { verlaengert.LaengsminQmin -= uebergreifungslaenge; verlaengert.LaengsminQmax -= uebergreifungslaenge; }
        return verlaengert;
    }
    /// <summary>
    /// Versetzte Stöße: im gemeinsamen Querbereich wird jeder zweite Stab dieser Gruppe (am Max- bzw. Min-Schenkel) um die
    /// vorhandene Übergreifungslänge mal (1 + <see cref="BamBauteil.Stabstosslaengsversatzfaktor"/>) weitergeführt, die gegenüberliegenden
    /// Stäbe des Akzeptors entsprechend gekürzt; so liegen die Stöße benachbarter Stäbe längs auseinander.
    /// Null, wenn im gemeinsamen Bereich weniger als zwei Stäbe liegen.
    /// </summary>
    internal BamStabgruppe[]? ErzeugeLaengsabstZwischenVersatzstosse(BamStabgruppe akzeptor, bool maxSchenkel, out BamStabgruppe[]? versetzteAkzeptoren,
        out List<BamStabgruppe> uebergreiferReste, out List<BamStabgruppe> akzeptorReste)
    {
        versetzteAkzeptoren = null;
        var bereich = StossQuerbereichMit(akzeptor);
        SchneidenDurch(bereich, out var stossend, out uebergreiferReste);
        akzeptor.SchneidenDurch(bereich, out var akzeptorteil, out akzeptorReste);
        var uebergreifung = GemeinsameLaengsregionMit(akzeptorteil);
        double versatz = Math.Abs(uebergreifung.Bis - uebergreifung.Von) * (1 + (BamGlo.Bauteil?.Stabstosslaengsversatzfaktor ?? 0f));
        if (stossend.Stabanzahl < 2 || versatz <= 0) { uebergreiferReste = []; akzeptorReste = []; return null; }
        var eigene = stossend.ZweiAbwechselndeVerteilungen();
        var weiter = eigene[BinaryNumSys.N1];
        double v = maxSchenkel ? versatz : -versatz;
        if (maxSchenkel) { weiter.LaengsmaxQmin += v; weiter.LaengsmaxQmax += v; } else { weiter.LaengsminQmin += v; weiter.LaengsminQmax += v; }
        if (akzeptorteil.Stabanzahl >= 2 && SindAbwechsendeZweiVerteilungen(eigene[BinaryNumSys.N0], weiter, Math.Max(0.001, AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz), false, false, QuaternaryNumSys.N2))
        {
            var fremde = akzeptorteil.ZweiAbwechselndeVerteilungen();
            // Der Akzeptor beginnt am gegenüberliegenden Schenkel: dort wird der zum weitergeführten Stab gehörende Teil gekürzt.
            var gekuerzt = Math.Abs(fremde[BinaryNumSys.N0].Quermin - weiter.Quermin) <= Math.Abs(fremde[BinaryNumSys.N1].Quermin - weiter.Quermin) ? fremde[BinaryNumSys.N0] : fremde[BinaryNumSys.N1];
            if (maxSchenkel) { gekuerzt.LaengsminQmin += versatz; gekuerzt.LaengsminQmax += versatz; } else { gekuerzt.LaengsmaxQmin -= versatz; gekuerzt.LaengsmaxQmax -= versatz; }
            versetzteAkzeptoren = [fremde[BinaryNumSys.N0], fremde[BinaryNumSys.N1]];
        }
        return [eigene[BinaryNumSys.N0], weiter];
    }
    #endregion
}
