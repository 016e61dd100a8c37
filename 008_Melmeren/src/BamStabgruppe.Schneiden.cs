namespace Melmeren;

public partial class BamStabgruppe
{
    /// <summary>
    /// Schneidet die Gruppe durch die (rechteckige) Gruppe <paramref name="schneider"/>: <paramref name="ausgeschnitten"/> hält die Stäbe in
    /// ihrem Quer- und Längsbereich (auf diesen gekürzt, null wenn keiner darin liegt), <paramref name="uebrige"/> die Stäbe quer davor und dahinter
    /// sowie die Stabteile längs darunter und darüber. <paramref name="vollstaendig"/> ist <see cref="Bool.Yes"/>, wenn nichts übrig bleibt.
    /// </summary>
    public void SchneidenDurch(BamStabgruppe schneider, out Bool vollstaendig, out BamStabgruppe? ausgeschnitten, out List<BamStabgruppe> uebrige)
    {
        uebrige = [];
        ausgeschnitten = null;
        double qmin = Math.Min(schneider.Quermin, schneider.Quermax), qmax = Math.Max(schneider.Quermin, schneider.Quermax);
        if (qmax < Quermin || qmin > Quermax)
        {
            uebrige.Add(this);
            vollstaendig = Bool.No;
            return;
        }
        SchneidenDurch(new Range(qmin, qmax), out var querinnen, out var querrest);
        uebrige.AddRange(querrest);
        double lmin = Math.Min(schneider.LaengsminQmin, schneider.LaengsminQmax), lmax = Math.Max(schneider.LaengsmaxQmin, schneider.LaengsmaxQmax);
        if (Math.Min(querinnen.LaengsminQmin, querinnen.LaengsminQmax) < lmin)
        {
            var unten = querinnen.Clone();
            unten.LaengsmaxQmin = Math.Min(unten.LaengsmaxQmin, lmin);
            unten.LaengsmaxQmax = Math.Min(unten.LaengsmaxQmax, lmin);
            if (unten.LaengsmaxQmin > unten.LaengsminQmin || unten.LaengsmaxQmax > unten.LaengsminQmax) uebrige.Add(unten);
        }
        if (Math.Max(querinnen.LaengsmaxQmin, querinnen.LaengsmaxQmax) > lmax)
        {
            var oben = querinnen.Clone();
            oben.LaengsminQmin = Math.Max(oben.LaengsminQmin, lmax);
            oben.LaengsminQmax = Math.Max(oben.LaengsminQmax, lmax);
            if (oben.LaengsmaxQmin > oben.LaengsminQmin || oben.LaengsmaxQmax > oben.LaengsminQmax) uebrige.Add(oben);
        }
        var innen = querinnen.Clone();
        innen.LaengsminQmin = Math.Max(innen.LaengsminQmin, lmin); innen.LaengsminQmax = Math.Max(innen.LaengsminQmax, lmin);
        innen.LaengsmaxQmin = Math.Min(innen.LaengsmaxQmin, lmax); innen.LaengsmaxQmax = Math.Min(innen.LaengsmaxQmax, lmax);
        if (innen.LaengsmaxQmin > innen.LaengsminQmin || innen.LaengsmaxQmax > innen.LaengsminQmax) ausgeschnitten = innen;
        else uebrige.Add(querinnen);
        vollstaendig = uebrige.Count == 0 ? Bool.Yes : Bool.No;
    }
}

public partial class BamStabgruppe
{
    /// <inheritdoc cref="Trapez.ParalelKantenKontaktLapsEinesVon(Span{Trapez})"/>
    internal bool ParalelKantenKontaktLapsEinesVon(BamStabgruppe[] gruppen)
    {
        foreach (var g in gruppen)
            if (ParalelKantenKontaktLaps(g)) return true;
        return false;
    }
}

public partial class BamStabgruppe
{
    /// <summary>
    /// Teilt die Stäbe an der Querstelle: Teil 0 hält die Stäbe bis <paramref name="quermasz"/>, Teil 1 die dahinter. Liegt die Stelle nicht
    /// zwischen zwei Stäben der Gruppe, bleibt die Gruppe ganz (ein Teil).
    /// </summary>
    internal new ListBis2<BamStabgruppe> TeilenBeimQuer(double quermasz)
    {
        int letzter = LetzterStabBis(quermasz, AppGlobals.Einstell.LaengenmaszGenakt.AbsToleranz);
        if (letzter < 0 || letzter >= LetzterStabindex()) return new(this);
        return new(Teil(0, letzter)!, Teil(letzter + 1, LetzterStabindex())!);
    }

    /// <summary>
    /// Teilt die Stäbe an der (quer laufenden) Linie <paramref name="schneider"/> (im LSKS: X quer, Y längs) in den Teil davor und den
    /// dahinter; der vordere reicht um die Stoßlänge über die Linie hinaus (mit <c>stoss.mittig</c> beide um die halbe). Kreuzt die Linie die
    /// Gruppe nicht, bleibt sie ganz. <paramref name="verschoben"/>: Index des Teils, dessen Anfang, und des Teils, dessen Ende verlegt
    /// wurde (-1: keiner).
    /// </summary>
    internal List<BamStabgruppe> Teilen(in Linie schneider, out (int anfang, int ende) verschoben, (float laenge, bool mittig) stoss)
    {
        verschoben = (-1, -1);
        double dx = schneider.P1.X - schneider.P0.X;
        double LinieBei(double q, Linie l) => dx == 0 ? l.P0.Y : l.P0.Y + (q - l.P0.X) * (l.P1.Y - l.P0.Y) / dx;
        double cMin = LinieBei(Quermin, schneider), cMax = LinieBei(Quermax, schneider);
        double untenMin = Math.Min(LaengsminQmin, LaengsminQmax), obenMax = Math.Max(LaengsmaxQmin, LaengsmaxQmax);
        if (Math.Max(cMin, cMax) <= untenMin || Math.Min(cMin, cMax) >= obenMax) return [this];
        double vor = stoss.mittig ? stoss.laenge / 2d : stoss.laenge, nach = stoss.mittig ? stoss.laenge / 2d : 0;
        var vorn = Clone();
        vorn.LaengsmaxQmin = Math.Min(LaengsmaxQmin, cMin + vor);
        vorn.LaengsmaxQmax = Math.Min(LaengsmaxQmax, cMax + vor);
        var hinten = Clone();
        hinten.LaengsminQmin = Math.Max(LaengsminQmin, cMin - nach);
        hinten.LaengsminQmax = Math.Max(LaengsminQmax, cMax - nach);
        verschoben = (1, 0);
        return [vorn, hinten];
    }
}
