namespace Melmeren;

// Lage-, Extrem- und Kantenabfragen sowie Transformationen der Polygone, wie ihre Aufrufer sie voraussetzen.

public partial class Polygon
{
    #region Lage zu anderen Umrissen
    /// <summary>Ob alle Knoten im Umriss <paramref name="container"/> liegen (Strahlverfahren, ohne Kantenschnittprüfung).</summary>
    internal bool IstLautEinfachemCheckIm(Polygon container, in Rechteck rahmen, bool checkPointOnPoly = true)
    {
        foreach (Punkt p in Knoten)
            if (!p.IstIm(container.Knoten, checkPointOnPoly, false, in rahmen)) return false;
        return true;
    }

    /// <summary>
    /// Wie <see cref="IstLautEinfachemCheckIm(Polygon, in Rechteck, bool)"/> gegen die Kanten eines Umrisses; ist dieser ein
    /// achsparalleles Rechteck (<paramref name="containerIsRechteck"/> True), genügt der Rahmen.
    /// </summary>
    internal bool IstLautEinfachemCheckIm(Span<Linie> containerKanten, in Rechteck rahmen, bool checkPointOnPoly, Bool3states containerIsRechteck, RayCastingTools ray)
    {
        foreach (Punkt p in Knoten)
        {
            if (containerIsRechteck == Bool3states.True)
            {
                if (!p.IsIm(in rahmen, checkPointOnPoly)) return false;
                continue;
            }
            ray.StrahlUpdatenFuer(p, containerKanten);
            if (!p.IstIm(containerKanten, in rahmen, false, checkPointOnPoly, ray)) return false;
        }
        return true;
    }

    /// <summary>Ob <paramref name="loch"/> völlig in diesem Umriss liegt: alle Knoten innen (nicht auf dem Rand) und keine Kante schneidet den Umriss.</summary>
    internal bool UmschliesstVoellig(Polygon loch)
    {
        foreach (Punkt p in loch.Knoten)
            if (!LiegtInnen(Knoten, p)) return false;
        for (int i = 0; i < loch.Knoten.Length; i++)
        {
            Linie l = new(loch.Knoten[i], loch.Knoten[(i + 1) % loch.Knoten.Length]);
            for (int j = 0; j < Knoten.Length; j++)
                if (l.Schneidet(new Linie(Knoten[j], Knoten[(j + 1) % Knoten.Length]))) return false;
        }
        return true;
    }

    /// <summary>Die Löcher aus <paramref name="loecher"/>, die völlig in diesem Umriss liegen (<see cref="UmschliesstVoellig"/>).</summary>
    internal Polygone VolligInnenliegendenAus_(List<Polygon>? loecher)
    {
        var drinnen = new Polygone();
        if (loecher is null) return drinnen;
        foreach (var loch in loecher)
            if (UmschliesstVoellig(loch)) drinnen.Add(loch);
        return drinnen;
    }

    /// <summary>Wie <see cref="VolligInnenliegendenAus_"/>; die gefundenen Löcher werden dabei aus <paramref name="loecher"/> entfernt.</summary>
    internal Polygone VolligInnenliegendenExtrahieren(ref List<Polygon> loecher)
    {
        var drinnen = VolligInnenliegendenAus_(loecher);
        foreach (var loch in drinnen) loecher.Remove(loch);
        return drinnen;
    }
    #endregion

    #region Extrempunkte und -kanten
    /// <summary>Bei Gleichstand entscheidet die andere Koordinate: True der größte, sonst der kleinste Wert.</summary>
    static Extremum Sekundaer(Bool3states beiGleichstandGroesster) => beiGleichstandGroesster == Bool3states.True ? Extremum.Max : Extremum.Min;

    internal int IndexLinkesterPt(Bool3states beiGleichstandOberster = Bool3states.Undef) => Extrempunkt(Knoten, Extremum.Min, Hauptrichtung.XSI, Sekundaer(beiGleichstandOberster)).Wert;
    internal int IndexRechtersterPt(Bool3states beiGleichstandOberster = Bool3states.Undef) => Extrempunkt(Knoten, Extremum.Max, Hauptrichtung.XSI, Sekundaer(beiGleichstandOberster)).Wert;
    internal int IndexUntersterPt(Bool3states beiGleichstandRechtester = Bool3states.Undef) => Extrempunkt(Knoten, Extremum.Min, Hauptrichtung.ETA, Sekundaer(beiGleichstandRechtester)).Wert;
    internal int IndexObersterPt(Bool3states beiGleichstandRechtester = Bool3states.Undef) => Extrempunkt(Knoten, Extremum.Max, Hauptrichtung.ETA, Sekundaer(beiGleichstandRechtester)).Wert;
    internal Punkt RechtesterPt() => Knoten[IndexRechtersterPt()];
    internal Punkt ObersterPt() => Knoten[IndexObersterPt()];

    internal Span<Index> LinkesteKante(double gleichheitstoleranz, Bool3states aufsteigend = Bool3states.Undef) => Extremkante(Extremum.Min, true, gleichheitstoleranz, aufsteigend);
    internal Span<Index> RechtesteKante(double gleichheitstoleranz, Bool3states aufsteigend = Bool3states.Undef) => Extremkante(Extremum.Max, true, gleichheitstoleranz, aufsteigend);
    internal Span<Index> UntersteKante(double gleichheitstoleranz, Bool3states aufsteigend = Bool3states.Undef) => Extremkante(Extremum.Min, false, gleichheitstoleranz, aufsteigend);
    internal Span<Index> ObersteKante(double gleichheitstoleranz, Bool3states aufsteigend = Bool3states.Undef) => Extremkante(Extremum.Max, false, gleichheitstoleranz, aufsteigend);

    /// <summary>
    /// Die Indizes der im Umlauf aufeinanderfolgenden Knoten, deren X- (<paramref name="inX"/>) bzw. Y-Koordinate bis auf
    /// <paramref name="toleranz"/> das Extremum ist, in Umlaufreihenfolge; ein einzelner Extremknoten ergibt ihn zweimal.
    /// <paramref name="aufsteigend"/> True ordnet sie nach wachsender, Contra nach fallender anderer Koordinate.
    /// </summary>
    Span<Index> Extremkante(Extremum extremum, bool inX, double toleranz, Bool3states aufsteigend)
    {
        int n = Knoten.Length;
        double K(int i) => inX ? Knoten[i].X : Knoten[i].Y;
        double A(int i) => inX ? Knoten[i].Y : Knoten[i].X;
        int iExtrem = Extrempunkt(Knoten, extremum, inX ? Hauptrichtung.XSI : Hauptrichtung.ETA, Extremum.Min).Wert;
        double grenze = K(iExtrem);
        bool Dabei(int i) => Math.Abs(K(i) - grenze) <= toleranz;
        int anfang = iExtrem, ende = iExtrem, anzahl = 1;
        while (anzahl < n && Dabei((anfang - 1 + n) % n)) { anfang = (anfang - 1 + n) % n; anzahl++; }
        while (anzahl < n && Dabei((ende + 1) % n)) { ende = (ende + 1) % n; anzahl++; }
        var ergebnis = new Index[Math.Max(anzahl, 2)];
        for (int k = 0; k < anzahl; k++) ergebnis[k] = new((anfang + k) % n);
        if (anzahl == 1) ergebnis[1] = ergebnis[0];
        if (aufsteigend != Bool3states.Undef && (A(ergebnis[0].Wert) > A(ergebnis[^1].Wert)) == (aufsteigend == Bool3states.True))
            Array.Reverse(ergebnis);
        return ergebnis;
    }
    #endregion

    #region Kanten
    /// <summary>Die Kanten ab Kante <paramref name="ab"/> mit ihrem Parallelitätsindex (<see cref="Linie.ParallelitaetIndex(byte)"/>).</summary>
    public LinienParallelitaet[] Kantendaten(int id = -1, byte winkelDezimal = 3, int ab = 0)
    {
        var kanten = new LinienParallelitaet[Math.Max(0, Knoten.Length - ab)];
        for (int i = ab; i < Knoten.Length; i++)
        {
            Linie kante = new(Knoten[i], Knoten[(i + 1) % Knoten.Length], id);
            kanten[i - ab] = new(in kante, kante.ParallelitaetIndex(winkelDezimal));
        }
        return kanten;
    }

    /// <summary>Ob das Polygon wenigstens drei Knoten (eine Fläche) hat.</summary>
    public bool HatMin3Ecken() => Knoten.Length >= Polygonzug.MinKnotenanzahl;

    /// <summary>Ob das Polygon ein achsparalleles Rechteck ist (<see cref="Rechteck.IsRechteck(Span{Punkt})"/>).</summary>
    public bool IsRechteck() => Rechteck.IsRechteck(Knoten);

    /// <summary>Erzwingt, dass aufeinanderfolgende Kanten keine Geraden fortsetzen und keine Knoten doppelt sind (<see cref="Polygonzug.JedeKanteAlsLinieErzwingen(Punkt[], Streckenzugende, double)"/>).</summary>
    public void JedeKanteAlsLinieErzwingen(double gleichheitstoleranz = .001)
        => Knoten = Polygonzug.JedeKanteAlsLinieErzwingen(Knoten, Streckenzugende.Geschlossen, gleichheitstoleranz);
    #endregion

    #region Transformationen
    /// <summary>Dreht die Knoten mit dem Drehteil von <paramref name="drehmat"/> um <paramref name="basisPt"/>; deren Verschiebung zählt nicht.</summary>
    public void DrehenUm(in Matrix4x4 drehmat, in Punkt3D basisPt = default) => Knoten.AsSpan().DrehenUm(in drehmat, in basisPt);

    /// <summary>Skaliert die Koordinaten (z.B. Zoll in Millimeter) und rundet sie auf <paramref name="dezimal"/> Nachkommastellen.</summary>
    public void EinheitenUmrechnen(double faktor, byte dezimal)
    {
        for (int i = 0; i < Knoten.Length; i++) Knoten[i] = Knoten[i].Skaliert(faktor, dezimal);
    }
    #endregion
}

public static partial class Punkte_
{
    /// <summary>Kleinster und größter Wert der Koordinate; leer: beide <paramref name="defaultwert"/>.</summary>
    public static unsafe Grenzwerte<double> Koordinatengrenze<T>(this ReadOnlySpan<T> span, delegate*<T, double> koordSelektor, double defaultwert = double.NaN)
    {
        if (span.IsEmpty) return new(defaultwert, defaultwert);
        double min = double.PositiveInfinity, max = double.NegativeInfinity;
        foreach (var p in span)
        {
            double k = koordSelektor(p);
            if (k < min) min = k;
            if (k > max) max = k;
        }
        return new(min, max);
    }

    /// <summary>Der Index des ersten Punktes, der <paramref name="pt"/> bis auf <paramref name="absToleranz"/> gleicht; sonst −1.</summary>
    internal static int IndexOf(this ReadOnlySpan<Punkt> punkte, in Punkt pt, double absToleranz)
    {
        for (int i = 0; i < punkte.Length; i++)
            if (punkte[i].Equals(in pt, absToleranz)) return i;
        return -1;
    }

    /// <summary>Ob der geschlossene Knotenzug im Uhrzeigersinn läuft (<see cref="Polygonzug.IsImUZS(Span{Punkt})"/>).</summary>
    public static bool IsImUZS(this Punkt[] polygon) => Polygonzug.IsImUZS(polygon);

    /// <summary>Die Kanten des geschlossenen Knotenzugs (<see cref="Polygon.Kanten{T}(Span{T}, ref Span{Linie}, int)"/>).</summary>
    public static void Kanten<T>(this ReadOnlySpan<T> knoten, ref Span<Linie> kanten, int id = -1) where T : IPunkt
    {
        if (kanten.Length < knoten.Length) kanten = new Linie[knoten.Length];
        kanten = kanten[..knoten.Length];
        for (int i = 0; i < knoten.Length; i++)
            kanten[i] = new Linie(knoten[i].Point, knoten[(i + 1) % knoten.Length].Point, id);
    }

    /// <summary>
    /// Der Winkel an der Ecke <see cref="Indexfolge3.Vorfolger"/> zwischen den Kanten von <see cref="Indexfolge3.Vorvorfolger"/> und zu
    /// <see cref="Indexfolge3.Stand"/>: die Richtungsänderung (Atan2, links positiv), umgerechnet durch <paramref name="zuv"/> je Umlaufsinn.
    /// </summary>
    internal static unsafe double WinkelAnEckeRad(this Indexfolge3 ecke, ReadOnlySpan<Punkt> polygonzug, delegate*<double, double> zuv)
    {
        Punkt a = polygonzug[ecke.Vorvorfolger.Wert], b = polygonzug[ecke.Vorfolger.Wert], c = polygonzug[ecke.Stand.Wert];
        double ux = b.X - a.X, uy = b.Y - a.Y, vx = c.X - b.X, vy = c.Y - b.Y;
        return zuv(Math.Atan2(ux * vy - uy * vx, ux * vx + uy * vy));
    }

    /// <summary>Dreht die Punkte mit dem Drehteil (obere 2×3) von <paramref name="drehmat"/> um <paramref name="basisPt"/>.</summary>
    public static void DrehenUm(this Span<Punkt> punkte, in Matrix4x4 drehmat, in Punkt3D basisPt)
    {
        for (int i = 0; i < punkte.Length; i++)
        {
            double x = punkte[i].X - basisPt.X, y = punkte[i].Y - basisPt.Y, z = -basisPt.Z;
            punkte[i] = new(drehmat.M00 * x + drehmat.M01 * y + drehmat.M02 * z + basisPt.X, drehmat.M10 * x + drehmat.M11 * y + drehmat.M12 * z + basisPt.Y);
        }
    }
}
