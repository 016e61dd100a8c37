namespace Melmeren;

public static partial class BamStabgruppe_
{
    /// <summary>
    /// Fasst Einzelstab-Stabgruppen (<see cref="BamStabgruppe.Stabanzahl"/> 1, wie sie z. B. der IFC-Import liefert) zusammen: gleichartige
    /// Einzelstäbe (Durchmesser, Richtung, Offset, Längsgrenzen, Schenkelformen und Beschriftung gleich), die quer in gleichmäßigem Abstand
    /// aufeinander folgen, werden zu einer Stabgruppe. Die Liste wird an Ort und Stelle geändert; die übrigen Stabgruppen bleiben.
    /// </summary>
    public static void EinStabVorkommenKombinieren(List<BamStabgruppe> sgrpn)
    {
        // Lengths within the absolute length tolerance count as equal, or 0.1 where that tolerance is 0 (as in KombinierenLSKS).
        var tol = ErweiterungenBCL.ErsatzFallsGleich(BamGlo.Einstell.LaengenmaszGenakt.AbsToleranz, 0d, 0.1);
        bool Gleich(double a, double b) => Math.Abs(a - b) <= tol;
        bool Gleichartig(BamStabgruppe a, BamStabgruppe b)
            => a.Dmsr == b.Dmsr && a.IsVert == b.IsVert && Math.Abs(a.QuerrichtungsInklination - b.QuerrichtungsInklination) <= 1e-6
               && Gleich(a.Offset.X, b.Offset.X) && Gleich(a.Offset.Y, b.Offset.Y)
               && Gleich(a.LaengsminQmin, b.LaengsminQmin) && Gleich(a.LaengsmaxQmin, b.LaengsmaxQmin)
               && a.SchenkelformLmin == b.SchenkelformLmin && a.SchenkelformLmax == b.SchenkelformLmax && a.ManZuf == b.ManZuf
               && a.Zusatzbeschriftung == b.Zusatzbeschriftung && a.Verlegungskategorie == b.Verlegungskategorie && a.Kenner1 == b.Kenner1;

        var einzelne = sgrpn.FindAll(sg => sg is { Stabanzahl: 1 });
        if (einzelne.Count < 2) return;
        einzelne.Sort(Trapez.QuerminComparison);
        var verbraucht = new HashSet<BamStabgruppe>(ReferenceEqualityComparer.Instance);
        var neue = new List<BamStabgruppe>();
        for (int i = 0; i < einzelne.Count; i++)
        {
            var erster = einzelne[i];
            if (verbraucht.Contains(erster)) continue;
            var lauf = new List<BamStabgruppe> { erster };
            double abstand = double.NaN;
            for (int k = i + 1; k < einzelne.Count && lauf.Count < ushort.MaxValue; k++)
            {
                var kandidat = einzelne[k];
                if (verbraucht.Contains(kandidat) || !Gleichartig(erster, kandidat)) continue;
                var schritt = kandidat.Quermin - lauf[^1].Quermin;
                // A second bar at the same place stays on its own.
                if (schritt <= tol) continue;
                if (double.IsNaN(abstand)) abstand = schritt;
                // A different spacing ends the run.
                else if (!Gleich(schritt, abstand)) break;
                lauf.Add(kandidat);
            }
            if (lauf.Count < 2) continue;
            var gruppe = erster.Clone();
            gruppe.Quermax = lauf[^1].Quermax;
            gruppe.LaengsminQmax = erster.LaengsminQmin;
            gruppe.LaengsmaxQmax = erster.LaengsmaxQmin;
            gruppe.Stabanzahl = (ushort)lauf.Count;
            foreach (var sg in lauf) verbraucht.Add(sg);
            neue.Add(gruppe);
        }
        sgrpn.RemoveAll(verbraucht.Contains);
        sgrpn.AddRange(neue);
    }
}
