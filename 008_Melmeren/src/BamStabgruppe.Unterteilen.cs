namespace Melmeren;

public partial class BamStabgruppe
{
    /// <summary>
    /// <paramref name="anzahl"/> Verteilungen mit dem <paramref name="anzahl"/>-fachen Abstand: die k-te hat die Stäbe k, k + anzahl, …
    /// Verteilungen ohne Stab entfallen.
    /// </summary>
    public BamStabgruppe[] AbwechselndeVerteilungen(int anzahl)
    {
        int letzter = LetzterStabindex();
        var erg = new List<BamStabgruppe>(anzahl);
        for (int k = 0; k < anzahl && k <= letzter; k++)
        {
            if (Teil(k, letzter - (letzter - k) % anzahl) is not { } t) continue;
            t.Stabanzahl = (ushort)((letzter - k) / anzahl + 1);
            erg.Add(t);
        }
        return erg.ToArray();
    }

    /// <summary>Querstelle des Stabes an oder vor <paramref name="quer"/> (bei einem Stab dessen Querstelle).</summary>
    public double NextQuerAmOrVor(double quer)
        => Stabanzahl <= 1 || Stababstand <= 0 ? Quermin : Quermin + Math.Floor((quer - Quermin) / Stababstand) * Stababstand;

    /// <summary>
    /// Ob die Gruppe allein ein Teppich werden kann: mindestens <paramref name="minStabanzahl"/> Stäbe, jeder lang genug für die
    /// Bänder (<paramref name="zulStabendeBandoffset"/> an beiden Enden, dazwischen 1550 wie <see cref="BamBauteil.ZulMinBamStablaenge"/>).
    /// </summary>
    public bool IsGenugTeppichZuWerden(float zulStabendeBandoffset, int minStabanzahl)
        => Stabanzahl >= minStabanzahl && MinStablaenge() >= zulStabendeBandoffset + BamTeppich.Bandabstand + zulStabendeBandoffset;

    /// <summary>Masse aller Stäbe, in kg oder (bei Zollmaßen der Gruppe) in lb.</summary>
    public double Masse(bool imperial)
    {
        if (!imperial) return MasseKg();
        var mm = Clone();
        mm.Skalieren(new MehrpraezisionsZahl<double, float>(Einheiten.FactorInToMm));
        return mm.MasseKg() * 2.20462262185;
    }

    /// <summary>Flächenbewehrungsmenge der Gruppe (Durchmesser und Abstand) mit ihrer <paramref name="einheit"/>.</summary>
    public double MaxBewehrungsmenge(out string einheit) => Flaechenbew.Bewehrungsmenge(Dmsr, Stababstand, out einheit);

    /// <summary>
    /// Die Teile der Stäbe außerhalb des <paramref name="loch"/> (im GKS) als neue Gruppen gleicher Inklination und gleichen Offsets;
    /// Stäbe mit gleich vielen Teilen, deren Enden linear verlaufen, bilden je Teil eine Gruppe. Leer, wenn kein Stab das Loch berührt.
    /// </summary>
    public List<BamStabgruppe> UnterteilenUm(Polygon loch, bool laengsRunden)
    {
        double tol = AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz;
        var knoten = new Punkt[loch.Knoten.Length];
        for (int i = 0; i < knoten.Length; i++)
            knoten[i] = new Punkt(loch.Knoten[i].X - Offset.X, loch.Knoten[i].Y - Offset.Y).Gedreht(-QuerrichtungsInklination, false, default);

        var teile = new List<(double von, double bis)>[Stabanzahl];
        bool beruehrt = false;
        for (int s = 0; s < Stabanzahl; s++)
        {
            double q = Quer((Index)s), lmin = Laengs(q, false), lmax = Laengs(q, true);
            var schnitte = new List<double>();
            for (int k = 0; k < knoten.Length; k++)
            {
                Punkt a = knoten[k], b = knoten[(k + 1) % knoten.Length];
                if ((a.X <= q) != (b.X <= q)) schnitte.Add(a.Y + (q - a.X) * (b.Y - a.Y) / (b.X - a.X));
            }
            schnitte.Sort();
            var aussen = new List<(double, double)>();
            double start = lmin;
            for (int k = 0; k + 1 < schnitte.Count; k += 2)
            {
                double innenVon = Math.Max(schnitte[k], lmin), innenBis = Math.Min(schnitte[k + 1], lmax);
                if (innenBis <= innenVon) continue;
                beruehrt = true;
                if (innenVon - start > tol) aussen.Add((start, innenVon));
                start = Math.Max(start, innenBis);
            }
            if (lmax - start > tol) aussen.Add((start, lmax));
            teile[s] = aussen;
        }
        var erg = new List<BamStabgruppe>();
        if (!beruehrt) return erg;

        int anfang = 0;
        for (int s = 1; s <= Stabanzahl; s++)
        {
            bool fortsetzbar = s < Stabanzahl && teile[s].Count == teile[anfang].Count && (s - anfang < 2 || Linear(anfang, s));
            if (fortsetzbar) continue;
            for (int j = 0; j < teile[anfang].Count; j++)
            {
                var (v0, b0) = teile[anfang][j];
                var (v1, b1) = teile[s - 1][j];
                var g = new BamStabgruppe(Dmsr, Quer((Index)anfang), Quer((Index)(s - 1)), b0, v0, b1, v1, (ushort)(s - anfang), true, -1, QuerrichtungsInklination)
                {
                    Offset = Offset, ManZuf = ManZuf, Zusatzbeschriftung = Zusatzbeschriftung, Verlegungskategorie = Verlegungskategorie,
                };
                if (laengsRunden) g.LaengsmaszeRunden();
                erg.Add(g);
            }
            anfang = s;
        }
        return erg;

        // Whether bar s continues the straight ends of the run from anfang (checked against its first two bars).
        bool Linear(int a, int s)
        {
            for (int j = 0; j < teile[a].Count; j++)
            {
                double f = (double)(s - a);
                var (v0, b0) = teile[a][j];
                var (v1, b1) = teile[a + 1][j];
                var (vs, bs) = teile[s][j];
                if (Math.Abs(v0 + f * (v1 - v0) - vs) > tol || Math.Abs(b0 + f * (b1 - b0) - bs) > tol) return false;
            }
            return true;
        }
    }
}

public partial class BamStabgruppe
{
    /// <summary>Setzt ein Quermaß neu; die Stabanzahl folgt dann aus <paramref name="stababstand"/> und der Querausdehnung.</summary>
    public void QuerNeusetzen(double neuesQuermasz, bool querIsMin, double stababstand, bool andereWerteAnpassen)
    {
        QuerNeusetzen(neuesQuermasz, querIsMin, andereWerteAnpassen);
        Stabanzahl = (ushort)AnzahlStaebe(stababstand, Quermin, Quermax);
    }
}
