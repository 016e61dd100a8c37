namespace Melmeren;

/// <summary>
/// Geschlossener Streckenzug (Umriss, Loch, Bewehrungsfeld): die letzte Kante führt vom letzten zum ersten Knoten.
/// Flächen sind vorzeichenbehaftet wie in <see cref="Dreieck.Flaeche(in Punkt, in Punkt, in Punkt)"/>: positiv bei
/// Umlauf gegen den Uhrzeigersinn (<see cref="Orientierung.GUZS"/>), negativ im Uhrzeigersinn (<see cref="Orientierung.UZS"/>).
/// </summary>
public partial class Polygon : IKnoten, ICloneable<Polygon>
{
    public Punkt[] Knoten { get; set; }

    /// <summary>Liegt das Polygon in einem größeren Verbund, ist Id der Index im Verbund; sonst -1.</summary>
    public int Id;
    public Bool IsKreisformig;
    public bool Markiert;

    /// <summary>Die zuletzt mit <see cref="SetZerlegungsorient"/> gesetzte Stabrichtung X (Yes) bzw. Y (No); Undef = unbestimmt.</summary>
    public Bool3states Zerlegungsorient;

    public Polygon() : this(0, Bool.No, false) { }

    public Polygon(int anzKnoten = 0, Bool isKreisformig = Bool.No, bool marked = false)
        : this(new Punkt[anzKnoten], -1, isKreisformig, marked) { }

    public Polygon(Punkt[] knoten, int id = -1, Bool isKreisformig = Bool.No, bool marked = false)
    {
        Knoten = knoten;
        Id = id;
        IsKreisformig = isKreisformig;
        Markiert = marked;
    }

    public Polygon(List<Punkt> knoten, int id = -1) : this(knoten.ToArray(), id) { }

    /// <summary>Ein neues Polygon des Typs <typeparamref name="T"/> mit <paramref name="anzKnoten"/> (noch leeren) Knoten.</summary>
    public static T New<T>(int anzKnoten = 0, bool marked = false) where T : Polygon
    {
        var neu = (T)Activator.CreateInstance(typeof(T), nonPublic: true)!;
        neu.Knoten = new Punkt[anzKnoten];
        neu.Markiert = marked;
        return neu;
    }

    public Punkt this[int index]
    {
        get => Knoten[index];
        set => Knoten[index] = value;
    }

    public int Knotenanzahl => Knoten.Length;

    #region Kopien
    /// <summary>Kopie desselben Typs mit eigenem Knotenarray; übrige Felder werden übernommen.</summary>
    public Polygon Clone() => Clone((Punkt[])Knoten.Clone());

    /// <summary>Kopie desselben Typs mit den gegebenen Knoten (übernommen, nicht kopiert); übrige Felder werden übernommen.</summary>
    public virtual Polygon Clone(Punkt[] neueKnoten)
    {
        var kopie = (Polygon)MemberwiseClone();
        kopie.Knoten = neueKnoten;
        return kopie;
    }
    #endregion

    #region Flächen, Umfang, Orientierung
    /// <summary>Zweifache vorzeichenbehaftete Fläche nach der Gaußschen Trapezformel.</summary>
    public static double Vorzeichenbehaftete2malFlaeche(ReadOnlySpan<Punkt> knoten)
    {
        double summe = 0d;
        for (int i = 0, j = knoten.Length - 1; i < knoten.Length; j = i++)
            summe += knoten[j].X * knoten[i].Y - knoten[i].X * knoten[j].Y;
        return summe;
    }

    /// <summary>Vorzeichenbehaftete Fläche (Rohwert), Faktor positiv.</summary>
    public static WertvorzeichenAngabe<double> Flaeche(ReadOnlySpan<Punkt> knoten)
        => new(Vorzeichenbehaftete2malFlaeche(knoten) * 0.5, Vorzeichen.Positiv);

    /// <inheritdoc cref="Flaeche(ReadOnlySpan{Punkt})"/>
    public virtual WertvorzeichenAngabe<double> Flaeche() => Flaeche(Knoten);

    /// <summary>Summe der Kantenlängen einschließlich der schließenden Kante.</summary>
    public virtual double Umfang()
    {
        double u = 0d;
        for (int i = 0, j = Knoten.Length - 1; i < Knoten.Length; j = i++)
            u += Knoten[j].AbstandZum(Knoten[i]);
        return u;
    }

    public bool IsImUZS() => Polygonzug.IsImUZS(Knoten);

    /// <summary>Kehrt den Umlaufsinn um.</summary>
    public void Umkehren() => Array.Reverse(Knoten);

    /// <summary>
    /// Richtet den Umlaufsinn für die Plattenzerlegung aus: der Außenumriss läuft bei Stabrichtung X im Uhrzeigersinn,
    /// bei Stabrichtung Y gegen ihn; Löcher laufen jeweils umgekehrt zum Außenumriss.
    /// </summary>
    public void SetZerlegungsorient(Bool stabrichtX, bool isLoch = false)
    {
        bool imUZS = (stabrichtX == Bool.Yes) != isLoch;
        if (Knoten.Length >= Polygonzug.MinKnotenanzahl && IsImUZS() != imUZS) Umkehren();
        Zerlegungsorient = stabrichtX == Bool.Yes ? Bool3states.True : Bool3states.Contra;
    }

    /// <summary>Die Innenwinkel je Knoten eines geschlossenen Streckenzugs im Umlaufsinn <paramref name="orient"/>.</summary>
    public static void EingeschlosseneWinkelRad(ReadOnlySpan<Punkt> knoten, ref Span<double> winkel, Orientierung orient)
        => winkel = Polygonzug.EingeschlosseneWinkelRad(knoten, Streckenzugende.Geschlossen, winkel, orient);
    #endregion

    #region Rahmen, Bereiche, Extrempunkte
    /// <summary>Das achsparallele umschließende Rechteck, um <paramref name="offsetmasz"/> erweitert.</summary>
    public Rechteck Rahmen(double offsetmasz = 0) => new(Knoten.AsSpan(), offsetmasz);

    /// <summary>Von kleinster bis größter X- (<paramref name="inX"/>) bzw. Y-Koordinate.</summary>
    public Range Koordinatenbereich(bool inX)
    {
        double min = double.PositiveInfinity, max = double.NegativeInfinity;
        foreach (var p in Knoten)
        {
            double k = inX ? p.X : p.Y;
            if (k < min) min = k;
            if (k > max) max = k;
        }
        return new(min, max);
    }

    /// <summary>
    /// Index des Knotens mit dem <paramref name="primaer"/>-Wert der Koordinate <paramref name="koord"/>; bei Gleichstand
    /// entscheidet der <paramref name="sekundaer"/>-Wert der anderen Koordinate. Leer: ungültiger Index.
    /// </summary>
    public static Index Extrempunkt(ReadOnlySpan<Punkt> knoten, Extremum primaer, Hauptrichtung koord, Extremum sekundaer)
    {
        int best = -1;
        for (int i = 0; i < knoten.Length; i++)
        {
            if (best < 0) { best = i; continue; }
            double a = koord == Hauptrichtung.ETA ? knoten[i].Y : knoten[i].X, b = koord == Hauptrichtung.ETA ? knoten[best].Y : knoten[best].X;
            double a2 = koord == Hauptrichtung.ETA ? knoten[i].X : knoten[i].Y, b2 = koord == Hauptrichtung.ETA ? knoten[best].X : knoten[best].Y;
            int vergleich = a != b ? a.CompareTo(b) : a2.CompareTo(b2) * (primaer == sekundaer ? 1 : -1);
            if (primaer == Extremum.Min ? vergleich < 0 : vergleich > 0) best = i;
        }
        return new(best);
    }
    #endregion

    #region Kanten und Knoten
    /// <summary>
    /// Kante i führt von Knoten i zu Knoten i+1, die letzte zurück zum ersten. <paramref name="kanten"/> wird bei zu kleiner
    /// Länge neu angelegt und auf die Knotenanzahl gekürzt.
    /// </summary>
    public static void Kanten<T>(Span<T> polygon, ref Span<Linie> kanten, int id = -1) where T : IPunkt
    {
        if (kanten.Length < polygon.Length) kanten = new Linie[polygon.Length];
        kanten = kanten[..polygon.Length];
        for (int i = 0; i < polygon.Length; i++)
            kanten[i] = new Linie(polygon[i].Point, polygon[(i + 1) % polygon.Length].Point, id);
    }

    /// <inheritdoc cref="Kanten{T}(Span{T}, ref Span{Linie}, int)"/>
    public void Kanten(ref Span<Linie> kanten, int kantenbesitzer = -1) => Kanten<Punkt>(Knoten, ref kanten, kantenbesitzer);

    /// <summary>Die Knoten mit ihren Indizes von <paramref name="von"/> vorwärts (über das Ende hinweg) bis einschließlich <paramref name="bis"/>.</summary>
    public Punkt_Index[] KnotendatenSammeln(Index von, Index bis)
    {
        int n = Knoten.Length, anzahl = ((bis.Wert - von.Wert) % n + n) % n + 1;
        var ergebnis = new Punkt_Index[anzahl];
        for (int k = 0, i = von.Wert; k < anzahl; k++, i = (i + 1) % n)
            ergebnis[k] = new Punkt_Index(Knoten[i], i);
        return ergebnis;
    }
    #endregion

    #region Lage zu anderen Polygonen
    /// <summary>
    /// Ob ein Stück einer Kante dieses Polygons in <paramref name="anderes"/> liegt. <paramref name="schneidet"/> meldet,
    /// dass dabei nicht alle Kanten völlig darin liegen, die Umrisse sich also kreuzen.
    /// </summary>
    public bool HatEinSegmentIm(Polygon anderes, out bool schneidet)
    {
        bool einSegment = false, alleVoelligDrin = true;
        for (int i = 0; i < Knoten.Length; i++)
        {
            var kante = new Linie(Knoten[i], Knoten[(i + 1) % Knoten.Length]);
            einSegment |= kante.HatEinSegmentIm(anderes.Knoten, out bool voellig);
            alleVoelligDrin &= voellig;
        }
        schneidet = einSegment && !alleVoelligDrin;
        return einSegment;
    }

    /// <summary>
    /// Schneidet die Polygone <paramref name="probe"/> und <paramref name="fenster"/> (Weiler-Atherton) und gibt die Knoten
    /// des ersten Schnittstücks zurück. Liegen alle Probeknoten im Fenster, ist <paramref name="probeIsImFenster"/> True
    /// und das Ergebnis leer; liegt keiner darin und kreuzt sich nichts, Contra.
    /// </summary>
    public static List<Punkt> Polygonclipping(Punkt[] probe, Span<Punkt> fenster, out Bool3states probeIsImFenster)
    {
        var fensterPolygon = new Polygon(fenster.ToArray());
        int drinnen = 0;
        foreach (var p in probe) if (p.IsIm(fensterPolygon, true)) drinnen++;
        probeIsImFenster = drinnen == probe.Length ? Bool3states.True : Bool3states.Undef;
        if (probeIsImFenster == Bool3states.True) return [];
        var stuecke = new WeilerAthertonClipping(new Polygon((Punkt[])probe.Clone()), fensterPolygon).GetClippedPolygon();
        if (stuecke.Count == 0)
        {
            if (drinnen == 0) probeIsImFenster = Bool3states.Contra;
            return [];
        }
        return [.. stuecke[0].Knoten];
    }
    #endregion
}
