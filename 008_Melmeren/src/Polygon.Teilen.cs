namespace Melmeren;

// Teilen eines Polygons an einer Sehne: einer Strecke bzw. einem Streckenzug innen zwischen zwei Randpunkten.
// Beide Teile behalten den Umlaufsinn des Polygons.

public partial class Polygon
{
    const double Teilungstoleranz = 1e-9;

    /// <summary>Ein Schnitt der Geraden a→b mit Kante <paramref name="Kante"/> beim Geradenparameter <paramref name="T"/> (0 bei a, 1 bei b).</summary>
    internal readonly record struct Randschnitt(double T, int Kante, Punkt P);

    /// <summary>Die Schnitte der Geraden durch <paramref name="a"/> und <paramref name="b"/> mit den Kanten (ohne die an Knoten <paramref name="ohneKnoten"/>), nach T sortiert.</summary>
    internal static List<Randschnitt> Geradenschnitte(ReadOnlySpan<Punkt> knoten, in Punkt a, in Punkt b, int ohneKnoten = -1)
    {
        var schnitte = new List<Randschnitt>();
        int n = knoten.Length;
        double dx = b.X - a.X, dy = b.Y - a.Y;
        for (int i = 0; i < n; i++)
        {
            if (ohneKnoten >= 0 && (i == ohneKnoten || i == (ohneKnoten - 1 + n) % n)) continue;
            Punkt p = knoten[i], q = knoten[(i + 1) % n];
            double ex = q.X - p.X, ey = q.Y - p.Y, nenner = dx * ey - dy * ex;
            if (Math.Abs(nenner) <= Teilungstoleranz * (Math.Abs(dx) + Math.Abs(dy)) * (Math.Abs(ex) + Math.Abs(ey))) continue;
            double t = ((p.X - a.X) * ey - (p.Y - a.Y) * ex) / nenner, s = ((p.X - a.X) * dy - (p.Y - a.Y) * dx) / nenner;
            if (s < -1e-9 || s > 1 + 1e-9) continue;
            schnitte.Add(new(t, i, new Punkt(a.X + t * dx, a.Y + t * dy)));
        }
        schnitte.Sort((u, v) => u.T.CompareTo(v.T));
        return schnitte;
    }

    /// <summary>Die Kante, der <paramref name="p"/> am nächsten liegt.</summary>
    internal static int NaechsteKante(ReadOnlySpan<Punkt> knoten, in Punkt p)
    {
        int beste = 0;
        double min = double.PositiveInfinity;
        for (int i = 0; i < knoten.Length; i++)
        {
            double d = p.AbstandsquadratZur(new Linie(knoten[i], knoten[(i + 1) % knoten.Length]));
            if (d < min) (min, beste) = (d, i);
        }
        return beste;
    }

    /// <summary>
    /// Teilt den Umriss an der Sehne von <paramref name="pA"/> (auf Kante <paramref name="kanteA"/>) über <paramref name="innenweg"/> nach
    /// <paramref name="pB"/> (auf Kante <paramref name="kanteB"/>): Teil 0 läuft am Rand von A nach B und über die Sehne zurück, Teil 1 von B nach A
    /// und die Sehne entlang. Entartete Teile (weniger als drei Knoten) entfallen.
    /// </summary>
    internal static ListBis2<Punkt[]> SehnenTeilung(ReadOnlySpan<Punkt> knoten, int kanteA, in Punkt pA, int kanteB, in Punkt pB, ReadOnlySpan<Punkt> innenweg)
    {
        var teil0 = new List<Punkt> { pA };
        RandBogen(knoten, kanteA, pA, kanteB, pB, teil0);
        teil0.Add(pB);
        for (int i = innenweg.Length - 1; i >= 0; i--) teil0.Add(innenweg[i]);
        var teil1 = new List<Punkt> { pB };
        RandBogen(knoten, kanteB, pB, kanteA, pA, teil1);
        teil1.Add(pA);
        teil1.AddRange(innenweg);
        Punkt[]? a = Bereinigt(teil0), b = Bereinigt(teil1);
        if (a is null) return b is null ? default : new(b);
        return b is null ? new(a) : new(in a, in b);

        static void RandBogen(ReadOnlySpan<Punkt> k, int von, in Punkt pVon, int bis, in Punkt pBis, List<Punkt> ziel)
        {
            // Liegen beide Punkte auf derselben Kante und pBis hinter pVon, führt der Bogen direkt dahin.
            if (von == bis && k[von].AbstandsquadratZum(pVon) <= k[von].AbstandsquadratZum(pBis)) return;
            for (int i = (von + 1) % k.Length; ; i = (i + 1) % k.Length)
            {
                ziel.Add(k[i]);
                if (i == bis) break;
            }
        }

        static Punkt[]? Bereinigt(List<Punkt> punkte)
        {
            var ergebnis = new List<Punkt>(punkte.Count);
            foreach (var p in punkte)
                if (ergebnis.Count == 0 || !ergebnis[^1].Equals(in p, 1e-9)) ergebnis.Add(p);
            while (ergebnis.Count > 1 && ergebnis[^1].Equals(ergebnis[0], 1e-9)) ergebnis.RemoveAt(ergebnis.Count - 1);
            if (ergebnis.Count < Polygonzug.MinKnotenanzahl || Math.Abs(Vorzeichenbehaftete2malFlaeche(ergebnis.ToArray())) <= Teilungstoleranz) return null;
            // Auf der Sehne fluchtende Knoten (z.B. ein Sehnenende auf einer Kante in Sehnenrichtung) fallen weg.
            return OhneFluchtendeKnoten(ergebnis);
        }
    }

    /// <summary>Der geschlossene Knotenzug ohne die Knoten, die mit ihren beiden Nachbarn auf einer Geraden liegen (auch über das Ende hinweg).</summary>
    internal static Punkt[] OhneFluchtendeKnoten(List<Punkt> knoten)
    {
        for (int i = 0; knoten.Count > Polygonzug.MinKnotenanzahl && i < knoten.Count;)
        {
            int n = knoten.Count;
            Punkt v = knoten[(i - 1 + n) % n], p = knoten[i], w = knoten[(i + 1) % n];
            double ux = p.X - v.X, uy = p.Y - v.Y, wx = w.X - p.X, wy = w.Y - p.Y;
            if (Math.Abs(ux * wy - uy * wx) <= 1e-9 * Math.Sqrt((ux * ux + uy * uy) * (wx * wx + wy * wy))) { knoten.RemoveAt(i); i = Math.Max(0, i - 1); }
            else i++;
        }
        return [.. knoten];
    }

    /// <summary>Ob die Strecke <paramref name="a"/>–<paramref name="b"/> innen verläuft (ihre Mitte liegt im Umriss, nicht auf dem Rand).</summary>
    bool StreckeInnen(in Punkt a, in Punkt b) => LiegtInnen(Knoten, a.MitteZu(b));

    /// <summary>Ob <paramref name="p"/> echt im geschlossenen Knotenzug liegt (gerade/ungerade-Regel); Punkte auf dem Rand liegen nicht innen.</summary>
    internal static bool LiegtInnen(ReadOnlySpan<Punkt> knoten, in Punkt p)
    {
        bool innen = false;
        for (int i = 0, j = knoten.Length - 1; i < knoten.Length; j = i++)
        {
            Punkt a = knoten[j], b = knoten[i];
            if (p.AbstandsquadratZur(new Linie(a, b)) <= 1e-18) return false;
            if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < a.X + (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y)) innen = !innen;
        }
        return innen;
    }

    /// <summary>Die Indizes der Löcher, deren Rand die Strecke <paramref name="a"/>–<paramref name="b"/> schneidet.</summary>
    static List<int> GeschnitteneLoecher(List<Polygon>? loecher, in Punkt a, in Punkt b)
    {
        var ergebnis = new List<int>();
        if (loecher is null) return ergebnis;
        Linie sehne = new(a, b);
        for (int i = 0; i < loecher.Count; i++)
        {
            var k = loecher[i].Knoten;
            for (int j = 0; j < k.Length; j++)
                if (sehne.Schneidet(new Linie(k[j], k[(j + 1) % k.Length]))) { ergebnis.Add(i); break; }
        }
        return ergebnis;
    }

    static List<Index> AlsIndexe(List<int> indexe) => indexe.ConvertAll(i => new Index(i));

    /// <summary>Die Teilung durch die Sehne vom Knoten aus entlang der Achse; ohne innenliegende Richtung bleibt das Polygon ungeteilt.</summary>
    ListBis2<Punkt[]> AmKnotenTeilen(int iKnoten, bool horizontally, bool? nachMin, out Punkt sehnenende)
    {
        Punkt v = Knoten[iKnoten];
        var schnitte = Geradenschnitte(Knoten, v, horizontally ? new Punkt(v.X + 1, v.Y) : new Punkt(v.X, v.Y + 1), iKnoten);
        Randschnitt? vor = null, zurueck = null;
        foreach (var s in schnitte)
        {
            if (s.T > 1e-9 && vor is null && StreckeInnen(v, s.P)) vor = s;
            if (s.T < -1e-9 && StreckeInnen(v, s.P)) zurueck = s;
        }
        // Nur der jeweils nächste Randschnitt je Richtung gilt.
        if (vor is { } vs && schnitte.Exists(s => s.T > 1e-9 && s.T < vs.T - 1e-9)) vor = null;
        if (zurueck is { } zs && schnitte.Exists(s => s.T < -1e-9 && s.T > zs.T + 1e-9)) zurueck = null;
        Randschnitt? wahl = nachMin switch
        {
            true => zurueck ?? vor,
            false => vor ?? zurueck,
            null => vor is null ? zurueck : zurueck is null ? vor : (Math.Abs(vor.Value.T) <= Math.Abs(zurueck.Value.T) ? vor : zurueck),
        };
        sehnenende = wahl?.P ?? v;
        return wahl is { } w ? SehnenTeilung(Knoten, iKnoten, v, w.Kante, w.P, []) : new((Punkt[])Knoten.Clone());
    }

    /// <summary>Teilt an der waagerechten (<paramref name="horizontally"/>) bzw. senkrechten Sehne durch Knoten <paramref name="iKnoten"/> (die kürzere innenliegende Richtung).</summary>
    public ListBis2<Punkt[]> TeilenAm(int iKnoten, bool horizontally, out List<int> iGeschnitteneLocher, List<Polygon>? loecher = null)
    {
        var teile = AmKnotenTeilen(iKnoten, horizontally, null, out Punkt ende);
        iGeschnitteneLocher = GeschnitteneLoecher(loecher, Knoten[iKnoten], ende);
        return teile;
    }

    /// <summary>Wie <see cref="TeilenAm(int, bool, out List{int}, List{Polygon})"/>; die Sehne läuft vom Knoten zur kleineren (<paramref name="linieVomKnotenNachMin"/>) bzw. größeren Koordinate.</summary>
    public ListBis2<Punkt[]> TeilenAm(Index iKnoten, bool horizontally, bool linieVomKnotenNachMin, out List<int> iGeschnitteneLocher, List<Polygon>? loecher)
    {
        var teile = AmKnotenTeilen(iKnoten.Wert, horizontally, linieVomKnotenNachMin, out Punkt ende);
        iGeschnitteneLocher = GeschnitteneLoecher(loecher, Knoten[iKnoten.Wert], ende);
        return teile;
    }

    /// <summary>Teilt an der Ortholinie: die Sehne zwischen ihren ersten beiden Randschnitten, zwischen denen sie innen verläuft.</summary>
    public ListBis2<Punkt[]> Teilen(OrthoLinie schnittOrthoLinie, out List<int> iGeschnitteneLocher, List<Polygon>? loecher = null)
    {
        iGeschnitteneLocher = [];
        Punkt a = schnittOrthoLinie.IsVert ? new(schnittOrthoLinie.Quer, schnittOrthoLinie.Laengsmin) : new(schnittOrthoLinie.Laengsmin, schnittOrthoLinie.Quer);
        Punkt b = schnittOrthoLinie.IsVert ? new(schnittOrthoLinie.Quer, schnittOrthoLinie.Laengsmax) : new(schnittOrthoLinie.Laengsmax, schnittOrthoLinie.Quer);
        var schnitte = Geradenschnitte(Knoten, a, b).FindAll(s => s.T >= -1e-9 && s.T <= 1 + 1e-9);
        for (int i = 0; i + 1 < schnitte.Count; i++)
        {
            Randschnitt s0 = schnitte[i], s1 = schnitte[i + 1];
            if (s1.T - s0.T <= 1e-9 || !StreckeInnen(s0.P, s1.P)) continue;
            iGeschnitteneLocher = GeschnitteneLoecher(loecher, s0.P, s1.P);
            return SehnenTeilung(Knoten, s0.Kante, s0.P, s1.Kante, s1.P, []);
        }
        return new((Punkt[])Knoten.Clone());
    }

    /// <summary>
    /// Teilt am Streckenzug: zwischen dem ersten Randschnitt, nach dem er innen verläuft, und dem nächsten Randschnitt. Bei
    /// <paramref name="richtOrtho2SchnittPolyLine"/> Ab kommt das Teil auf der anderen Seite zuerst. Ist
    /// <paramref name="zuEntfernendeKurzkantenlaengeOberschwelle"/> gegeben, fallen kürzere Kanten der Teile weg.
    /// </summary>
    public ListBis2<Punkt[]> Teilen(Span<Punkt> schnittOrthoPolylinie, out List<Index> iGeschnitteneLocher, List<Polygon>? loecher = null,
        Koordinatenbewegung richtOrtho2SchnittPolyLine = Koordinatenbewegung.Konstante, double zuEntfernendeKurzkantenlaengeOberschwelle = double.NaN)
    {
        iGeschnitteneLocher = [];
        // Alle Randschnitte entlang des Streckenzugs in Laufreihenfolge.
        var ereignisse = new List<(int Segment, Randschnitt Schnitt)>();
        for (int j = 0; j + 1 < schnittOrthoPolylinie.Length; j++)
            foreach (var s in Geradenschnitte(Knoten, schnittOrthoPolylinie[j], schnittOrthoPolylinie[j + 1]))
                if (s.T >= -1e-9 && s.T <= 1 + 1e-9) ereignisse.Add((j, s));
        for (int e = 0; e + 1 < ereignisse.Count; e++)
        {
            var (j0, s0) = ereignisse[e];
            var (j1, s1) = ereignisse[e + 1];
            Punkt naechster = j0 == j1 ? s1.P : schnittOrthoPolylinie[j0 + 1];
            if (s0.P.Equals(in naechster, 1e-9) || !StreckeInnen(s0.P, naechster)) continue;
            Punkt[] innenweg = schnittOrthoPolylinie[(j0 + 1)..(j1 + 1)].ToArray();
            if (j0 == j1) innenweg = [];
            iGeschnitteneLocher = AlsIndexe(GeschnitteneLoecherEntlang(loecher, s0.P, innenweg, s1.P));
            return Nachbereitet(SehnenTeilung(Knoten, s0.Kante, s0.P, s1.Kante, s1.P, innenweg), richtOrtho2SchnittPolyLine, zuEntfernendeKurzkantenlaengeOberschwelle);
        }
        return new((Punkt[])Knoten.Clone());
    }

    /// <summary>
    /// Teilt am Streckenzug <paramref name="schnittOrthoPolylinie"/>, der innen verläuft und mit erstem und letztem Knoten auf dem Rand
    /// liegt. Ohne <paramref name="polyOrientStimmt"/> werden die Teile auf den Umlaufsinn dieses Polygons gebracht.
    /// </summary>
    public ListBis2<Punkt[]> TeilenSchnittPolylinieDrinnen(Punkt[] schnittOrthoPolylinie, Koordinatenbewegung richtOrtho2SchnittPolyLine, out List<Index> iGeschnitteneLocher,
        List<Polygon>? loecher = null, bool polyOrientStimmt = false)
    {
        Punkt a = schnittOrthoPolylinie[0], b = schnittOrthoPolylinie[^1];
        var innen = schnittOrthoPolylinie.AsSpan(1, schnittOrthoPolylinie.Length - 2);
        iGeschnitteneLocher = AlsIndexe(GeschnitteneLoecherEntlang(loecher, a, [.. innen], b));
        var teile = Nachbereitet(SehnenTeilung(Knoten, NaechsteKante(Knoten, a), a, NaechsteKante(Knoten, b), b, innen), richtOrtho2SchnittPolyLine, double.NaN);
        if (!polyOrientStimmt)
            foreach (var teil in teile)
                if (Polygonzug.IsImUZS(teil) != IsImUZS()) Array.Reverse(teil);
        return teile;
    }

    /// <summary>
    /// Teilt am Schneider-Streckenzug, der mit seinem ersten Knoten auf dem Rand beginnt und nach Knoten
    /// <paramref name="iSchneiderVorSchnittPt"/> die Kante von <paramref name="iOpferVorSchnittPt"/> nach <paramref name="iOpferNachSchnittPt"/>
    /// in <paramref name="schnittPt"/> kreuzt.
    /// </summary>
    public ListBis2<Punkt[]> TeilenSchnittKreuzt1Kante(Punkt[] schneiderOrthoPolylinie, int iSchneiderVorSchnittPt, Koordinatenbewegung richtOrthoZuSchneiderPolylinie,
        in Punkt schnittPt, int iOpferVorSchnittPt, int iOpferNachSchnittPt, out List<Index> iGeschnitteneLocher, List<Polygon>? loecher = null)
    {
        Punkt a = schneiderOrthoPolylinie[0];
        var innen = schneiderOrthoPolylinie.AsSpan(1, Math.Max(0, iSchneiderVorSchnittPt));
        // Die gekreuzte Kante führt von iOpferVorSchnittPt zu iOpferNachSchnittPt; in Gegenrichtung beginnt sie beim anderen Knoten.
        int kanteB = (iOpferVorSchnittPt + 1) % Knoten.Length == iOpferNachSchnittPt ? iOpferVorSchnittPt : iOpferNachSchnittPt;
        iGeschnitteneLocher = AlsIndexe(GeschnitteneLoecherEntlang(loecher, a, [.. innen], schnittPt));
        return Nachbereitet(SehnenTeilung(Knoten, NaechsteKante(Knoten, a), a, kanteB, schnittPt, innen), richtOrthoZuSchneiderPolylinie, double.NaN);
    }

    static List<int> GeschnitteneLoecherEntlang(List<Polygon>? loecher, in Punkt a, Punkt[] innenweg, in Punkt b)
    {
        var ergebnis = new List<int>();
        Punkt vor = a;
        foreach (var p in (Punkt[])[.. innenweg, b])
        {
            foreach (int i in GeschnitteneLoecher(loecher, vor, p))
                if (!ergebnis.Contains(i)) ergebnis.Add(i);
            vor = p;
        }
        return ergebnis;
    }

    static ListBis2<Punkt[]> Nachbereitet(ListBis2<Punkt[]> teile, Koordinatenbewegung richt, double kurzkantenschwelle)
    {
        if (!double.IsNaN(kurzkantenschwelle))
        {
            var bereinigt = new List<Punkt[]>();
            foreach (var teil in teile) bereinigt.Add(Polygonzug.JedeKanteAlsLinieErzwingen(teil, Streckenzugende.Geschlossen, kurzkantenschwelle));
            teile = ListBis2<Punkt[]>.Selekt(bereinigt);
        }
        return richt == Koordinatenbewegung.Ab && teile.Length == 2 ? new(teile[BinaryNumSys.N1], teile[BinaryNumSys.N0]) : teile;
    }
}
