namespace Melmeren;

// Zerlegung der Umrisse in Teppichflächen. Längs ist die Stabrichtung, quer die Richtung, in der die Stäbe aufeinander folgen
// (bei Stabrichtung X: längs = X, quer = Y). Ein Teppich braucht durchgehende Stäbe (jede Querlage schneidet die Fläche in einem
// Stück, „quermonoton“) und durchgehende Bänder (jede Längslage ebenso).

public partial class Polygon
{
    const double Cusptoleranz = 1e-6;

    static double Koord(in Punkt p, bool x) => x ? p.X : p.Y;

    /// <summary>
    /// Sucht den ersten Cusp bezüglich der Koordinate Y (<paramref name="querIsY"/>) bzw. X: einen Knoten oder eine Folge gleich hoher
    /// Knoten (<paramref name="anfang"/> bis <paramref name="ende"/>), deren Nachbarn beide auf derselben Seite liegen, während das Innere
    /// auf der anderen Seite liegt. Dort schneiden zwei Lagen der Koordinate die Fläche in getrennten Stücken.
    /// </summary>
    bool FindeCusp(bool querIsY, out int anfang, out int ende)
    {
        int n = Knoten.Length;
        anfang = ende = -1;
        if (n < Polygonzug.MinKnotenanzahl) return false;
        int umlauf = Math.Sign(Vorzeichenbehaftete2malFlaeche(Knoten));
        double Q(int i) => Koord(Knoten[(i % n + n) % n], !querIsY);
        double L(int i) => Koord(Knoten[(i % n + n) % n], querIsY);
        for (int i = 0; i < n; i++)
        {
            if (Math.Abs(Q(i - 1) - Q(i)) <= Cusptoleranz) continue;
            int j = i, laenge = 0;
            while (laenge < n - 1 && Math.Abs(Q(j + 1) - Q(i)) <= Cusptoleranz) { j++; laenge++; }
            int seiteVor = Math.Sign(Q(i - 1) - Q(i)), seiteNach = Math.Sign(Q(j + 1) - Q(i));
            if (seiteVor != seiteNach) continue;
            bool cusp;
            if (i == j)
            {
                Punkt v = Knoten[(i - 1 + n) % n], p = Knoten[i], w = Knoten[(i + 1) % n];
                double kreuz = (p.X - v.X) * (w.Y - p.Y) - (p.Y - v.Y) * (w.X - p.X);
                cusp = kreuz * umlauf < 0;
            }
            else
            {
                // Links der Laufrichtung liegt bei positivem Umlauf das Innere.
                int lauf = Math.Sign(L(j) - L(i)), innenseite = querIsY ? lauf * umlauf : -lauf * umlauf;
                cusp = innenseite == -seiteVor;
            }
            if (cusp) { anfang = i; ende = j % n; return true; }
        }
        return false;
    }

    /// <summary>Teilt am ersten Cusp bezüglich quer (Y bei <paramref name="querIsY"/>) mit einer Sehne in Längsrichtung; ohne Cusp ungeteilt.</summary>
    ListBis2<Punkt[]> AmCuspTeilen(bool querIsY)
    {
        if (!FindeCusp(querIsY, out int anfang, out int ende)) return new((Punkt[])Knoten.Clone());
        if (anfang == ende) return AmKnotenTeilen(anfang, querIsY, null, out _);
        // Vom Ende der gleich hohen Folge weg, in ihrer Laufrichtung weiter; sonst vom Anfang in Gegenrichtung.
        bool laufNachMin = Koord(Knoten[ende], querIsY) < Koord(Knoten[anfang], querIsY);
        var teile = AmKnotenTeilen(ende, querIsY, laufNachMin, out _);
        return teile.Length > 1 ? teile : AmKnotenTeilen(anfang, querIsY, !laufNachMin, out _);
    }

    /// <summary>
    /// Schneidet am ersten Cusp quer zur Stabrichtung (Lagen gleicher Querkoordinate, die die Fläche mehrfach schneiden) mit einer Sehne in
    /// Stabrichtung (<paramref name="stabrichtXSI"/>: X) heraus. Ohne Cusp ist das Ergebnis dieses Polygon allein.
    /// </summary>
    internal ListBis2<Polygon> AmCuspOrthoTeilen(bool stabrichtXSI)
    {
        var teile = AmCuspTeilen(stabrichtXSI);
        return teile.Length > 1 ? teile.ToPolygone(this) : new(this);
    }

    /// <summary>
    /// Wie <see cref="AmCuspOrthoTeilen"/> als Liste; mit <paramref name="inStabrichtungSchneiden"/> False werden stattdessen Cusps in
    /// Stabrichtung mit einer Sehne quer dazu geschnitten.
    /// </summary>
    internal List<Polygon> AnEinemCuspsTeilen(bool stabrichtX, bool inStabrichtungSchneiden)
    {
        var teile = AmCuspTeilen(inStabrichtungSchneiden ? stabrichtX : !stabrichtX);
        return teile.Length > 1 ? [.. teile.ToPolygone(this)] : [this];
    }

    /// <summary>
    /// Teilt so lange an Cusps in Stabrichtung (<paramref name="stabrichtX"/>: X) mit Sehnen quer dazu, bis jede Längslage jedes Teil in
    /// einem Stück schneidet: dann laufen die Bänder beim Ausrollen durch.
    /// </summary>
    internal List<Polygon> ZurAusrollbarkeitTeilen(bool stabrichtX)
    {
        var fertig = new List<Polygon>();
        var offen = new Stack<Polygon>();
        offen.Push(this);
        // Jede Teilung entfernt einen Cusp; die Schranke fängt nur Entartungen ab.
        for (int schritte = 0; offen.Count > 0 && schritte < 4 * Knoten.Length + 16; schritte++)
        {
            var poly = offen.Pop();
            var teile = poly.AmCuspTeilen(!stabrichtX);
            if (teile.Length < 2) { fertig.Add(poly); continue; }
            foreach (var teil in teile.ToPolygone(poly)) offen.Push(teil);
        }
        fertig.AddRange(offen);
        return fertig;
    }

    /// <summary>Die beiden Ketten zwischen kleinster und größter Querkoordinate: die mit den kleineren Längskoordinaten zuerst.</summary>
    (List<Punkt> MinKette, List<Punkt> MaxKette) Laengsketten(bool querIsY)
    {
        int n = Knoten.Length;
        int iMin = Extrempunkt(Knoten, Extremum.Min, querIsY ? Hauptrichtung.ETA : Hauptrichtung.XSI, Extremum.Min).Wert;
        int iMax = Extrempunkt(Knoten, Extremum.Max, querIsY ? Hauptrichtung.ETA : Hauptrichtung.XSI, Extremum.Min).Wert;
        List<Punkt> a = [], b = [];
        for (int i = iMin; ; i = (i + 1) % n) { a.Add(Knoten[i]); if (i == iMax) break; }
        for (int i = iMax; ; i = (i + 1) % n) { b.Add(Knoten[i]); if (i == iMin) break; }
        double mA = 0, mB = 0;
        foreach (var p in a) mA += Koord(p, querIsY);
        foreach (var p in b) mB += Koord(p, querIsY);
        return mA / a.Count <= mB / b.Count ? (a, b) : (b, a);
    }

    static bool IstGerade(List<Punkt> kette)
    {
        for (int i = 1; i + 1 < kette.Count; i++)
            if (kette[i].AbstandsquadratZur(new Linie(kette[0], kette[^1])) > Cusptoleranz) return false;
        return true;
    }

    /// <summary>
    /// Zerlegt ein quermonotones Polygon in „Monotonberge“: Teile, bei denen eine der beiden Längsketten (Stabanfänge bzw. Stabenden) eine
    /// Gerade ist. Sind beide gekrümmt und trennt sie ein Streifen, wird in dessen Mitte quer zur Stabrichtung geschnitten.
    /// </summary>
    internal Polygon[] MonotonMountains(bool stabrichtY)
    {
        bool querIsY = !stabrichtY;
        if (Knoten.Length < Polygonzug.MinKnotenanzahl) return [this];
        var (minKette, maxKette) = Laengsketten(querIsY);
        if (IstGerade(minKette) || IstGerade(maxKette)) return [this];
        // Der Schnitt muss zwischen den inneren Knoten beider Ketten und innerhalb der untersten und obersten Kante liegen.
        double innenMin = double.NegativeInfinity, innenMax = double.PositiveInfinity, qMin = double.PositiveInfinity, qMax = double.NegativeInfinity;
        for (int i = 1; i + 1 < minKette.Count; i++) innenMin = Math.Max(innenMin, Koord(minKette[i], querIsY));
        for (int i = 1; i + 1 < maxKette.Count; i++) innenMax = Math.Min(innenMax, Koord(maxKette[i], querIsY));
        foreach (var p in Knoten) { qMin = Math.Min(qMin, Koord(p, !querIsY)); qMax = Math.Max(qMax, Koord(p, !querIsY)); }
        foreach (double q in (ReadOnlySpan<double>)[qMin, qMax])
        {
            double von = double.PositiveInfinity, bis = double.NegativeInfinity;
            foreach (var p in Knoten)
                if (Math.Abs(Koord(p, !querIsY) - q) <= Cusptoleranz) { von = Math.Min(von, Koord(p, querIsY)); bis = Math.Max(bis, Koord(p, querIsY)); }
            (innenMin, innenMax) = (Math.Max(innenMin, von), Math.Min(innenMax, bis));
        }
        if (innenMin >= innenMax - Cusptoleranz) return [this];
        Rechteck r = Rahmen();
        double mitte = (innenMin + innenMax) / 2;
        // Die Schnittlinie liegt quer zur Stabrichtung: bei Stabrichtung X senkrecht.
        var linie = querIsY ? new OrthoLinie(mitte, r.Ymax + 1, r.Ymin - 1, true) : new OrthoLinie(mitte, r.Xmax + 1, r.Xmin - 1, false);
        var teile = Teilen(linie, out _);
        return teile.Length > 1 ? teile.ToPolygonArray(this) : [this];
    }

    /// <summary>
    /// Legt Kanten, die bis auf 1e-3 in Stabrichtung verlaufen (<paramref name="stabrichtX"/>: X), exakt in diese Richtung (beide Knoten
    /// auf die Querkoordinate des ersten) und entfernt doppelte und fluchtende Knoten. False, wenn dabei keine Fläche bleibt.
    /// </summary>
    internal bool OrthoGrenzenSicherstellen(bool stabrichtX)
    {
        for (int i = 0; i < Knoten.Length; i++)
        {
            ref Punkt a = ref Knoten[i];
            ref Punkt b = ref Knoten[(i + 1) % Knoten.Length];
            double dq = stabrichtX ? b.Y - a.Y : b.X - a.X;
            if (dq != 0 && Math.Abs(dq) <= 1e-3) b = stabrichtX ? new Punkt(b.X, a.Y) : new Punkt(a.X, b.Y);
        }
        if (Knoten.Length >= Polygonzug.MinKnotenanzahl) JedeKanteAlsLinieErzwingen();
        return Knoten.Length >= Polygonzug.MinKnotenanzahl && Math.Abs(Vorzeichenbehaftete2malFlaeche(Knoten)) > Teilungstoleranz;
    }

    /// <summary>
    /// Die konkaven Abschnitte des Umrisses: je Folge einspringender Knoten diese samt ihren beiden Nachbarn. Die Wendepunkte beziehen sich
    /// auf die Stabrichtung (bei <paramref name="isVert"/> Y, sonst X).
    /// </summary>
    internal List<KonkaverStreckenzug> KonkavePolylinien(bool isVert)
    {
        var ergebnis = new List<KonkaverStreckenzug>();
        int n = Knoten.Length;
        if (n < Polygonzug.MinKnotenanzahl) return ergebnis;
        int umlauf = Math.Sign(Vorzeichenbehaftete2malFlaeche(Knoten));
        bool Einspringend(int i)
        {
            Punkt v = Knoten[(i - 1 + n) % n], p = Knoten[i], w = Knoten[(i + 1) % n];
            return ((p.X - v.X) * (w.Y - p.Y) - (p.Y - v.Y) * (w.X - p.X)) * umlauf < -Teilungstoleranz;
        }
        // Beginnt der Umlauf mitten in einer Folge, wird beim ersten nicht einspringenden Knoten angefangen.
        int start = 0;
        while (start < n && Einspringend(start)) start++;
        if (start == n) return ergebnis;
        for (int k = 1; k <= n; k++)
        {
            int i = (start + k) % n;
            if (!Einspringend(i)) continue;
            var folge = new List<Index> { new((i - 1 + n) % n) };
            while (Einspringend(i)) { folge.Add(new(i)); i = (i + 1) % n; k++; }
            folge.Add(new(i));
            ergebnis.Add(new KonkaverStreckenzug([.. folge], Knoten, !isVert));
        }
        return ergebnis;
    }

    /// <summary>
    /// Teilt quer zur Stabrichtung in Streifen, deren Ausdehnung in Stabrichtung (bei <paramref name="isVert"/> Y, sonst X) höchstens
    /// <paramref name="zulBreite"/> ist: mit <paramref name="moeglichstMax"/> volle Breiten und ein Rest, sofern dieser mindestens
    /// <paramref name="minStablaenge"/> lang ist, sonst gleich breite Streifen.
    /// </summary>
    internal List<Polygon> TeilenInSegmente(double zulBreite, bool isVert, double minStablaenge, bool moeglichstMax)
    {
        Range bereich = Koordinatenbereich(!isVert);
        double ausdehnung = bereich.Bis - bereich.Von;
        int anzahl = (int)Math.Ceiling(ausdehnung / zulBreite - 1e-9);
        if (anzahl <= 1 || zulBreite <= 0) return [this];
        double rest = ausdehnung - (anzahl - 1) * zulBreite;
        bool volle = moeglichstMax && rest >= minStablaenge;
        var teile = new List<Polygon> { this };
        var schneider = new Polygonschneider();
        for (int k = 1; k < anzahl; k++)
        {
            double stelle = bereich.Von + k * (volle ? zulBreite : ausdehnung / anzahl);
            // Die Schnittgerade reicht über den ganzen Umriss.
            Rechteck r = Rahmen(1);
            Linie gerade = isVert ? new Linie(r.Xmin, stelle, r.Xmax, stelle) : new Linie(stelle, r.Ymin, stelle, r.Ymax);
            var neu = new List<Polygon>();
            foreach (var teil in teile)
            {
                var stuecke = schneider.Teile(teil.Knoten, in gerade);
                if (stuecke.Count < 2) { neu.Add(teil); continue; }
                foreach (var stueck in stuecke) neu.Add(teil.Clone(stueck));
            }
            teile = neu;
        }
        return teile;
    }

    /// <summary>
    /// Zerlegt in Trapeze, deren Grundseiten in Stabrichtung (<paramref name="stabrichtX"/>: X) liegen: die Fläche wird bei jeder
    /// Querkoordinate eines Knotens (auch der Überrolllöcher) geschnitten; je Streifen und innenliegendem Abschnitt ein Trapez.
    /// </summary>
    internal List<Trapez> TrapezZerlegungOL(bool stabrichtX, List<Polygon>? ueberrollloecher)
    {
        bool querIsY = stabrichtX;
        var lagen = new List<double>();
        foreach (var p in Knoten) lagen.Add(Koord(p, !querIsY));
        double qMin = lagen.Min(), qMax = lagen.Max();
        if (ueberrollloecher is not null)
            foreach (var loch in ueberrollloecher)
                foreach (var p in loch.Knoten)
                    if (Koord(p, !querIsY) > qMin && Koord(p, !querIsY) < qMax) lagen.Add(Koord(p, !querIsY));
        lagen.Sort();
        var trapeze = new List<Trapez>();
        int n = Knoten.Length;
        for (int s = 0; s + 1 < lagen.Count; s++)
        {
            double q0 = lagen[s], q1 = lagen[s + 1];
            if (q1 - q0 <= Cusptoleranz) continue;
            double qm = (q0 + q1) / 2;
            // Die Kanten, die die Streifenmitte kreuzen, begrenzen den Streifen; ihre Längskoordinaten bei q0 und q1.
            var grenzen = new List<(double beiMitte, double bei0, double bei1)>();
            for (int i = 0; i < n; i++)
            {
                Punkt a = Knoten[i], b = Knoten[(i + 1) % n];
                double qa = Koord(a, !querIsY), qb = Koord(b, !querIsY);
                if ((qa - qm) * (qb - qm) >= 0) continue;
                double la = Koord(a, querIsY), lb = Koord(b, querIsY);
                double L(double q) => la + (lb - la) * (q - qa) / (qb - qa);
                grenzen.Add((L(qm), L(q0), L(q1)));
            }
            grenzen.Sort((u, v) => u.beiMitte.CompareTo(v.beiMitte));
            for (int g = 0; g + 1 < grenzen.Count; g += 2)
                trapeze.Add(new Trapez(q0, q1, grenzen[g + 1].bei0, grenzen[g].bei0, grenzen[g + 1].bei1, grenzen[g].bei1, !stabrichtX, Id));
        }
        return trapeze;
    }
}
