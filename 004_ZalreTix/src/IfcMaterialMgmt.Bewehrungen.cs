using Melmeren;

namespace ZalreTix;

internal static partial class IfcMaterialMgmt
{
    /// <summary>
    /// Makes the bars of one reinforcing element from its straight axes (consecutive start and end
    /// points) and one bar group per bar direction. Each bar is laid parallel to the nearer plan axis
    /// at the middle of its ends; its height is the mean height of the ends. A default (all zero)
    /// matrix means the points are not turned onto the x-y plane first. A NaN diameter gives nothing.
    /// </summary>
    internal static void ErstelleStaebe_gruppe(Span<Punkt3D> achsKnoten, float dmsr, Melmeren.Index gruppenindex, in Matrix4x4 drehungNachEbeneXY, List<Bewehrungshoehe<BamStabgruppe>> stabgruppen, List<Bewehrungshoehe<OrthoStab>> bewehrungshoehen)
    {
        if (achsKnoten.Length < 2 || float.IsNaN(dmsr))
            return;
        bool drehen = !drehungNachEbeneXY.Equals(default(Matrix4x4));
        int id = (int)gruppenindex;
        List<Bewehrungshoehe<OrthoStab>> waagrecht = [], senkrecht = [];
        for (int i = 0; i + 1 < achsKnoten.Length; i += 2)
        {
            Punkt3D a = achsKnoten[i], b = achsKnoten[i + 1];
            if (drehen)
            {
                a = drehungNachEbeneXY.Transformiere(in a);
                b = drehungNachEbeneXY.Transformiere(in b);
            }
            bool isVert = Math.Abs(b.Y - a.Y) > Math.Abs(b.X - a.X);
            var stab = isVert
                ? new OrthoStab(dmsr, (a.X + b.X) / 2, Math.Max(a.Y, b.Y), Math.Min(a.Y, b.Y), true, id)
                : new OrthoStab(dmsr, (a.Y + b.Y) / 2, Math.Max(a.X, b.X), Math.Min(a.X, b.X), false, id);
            (isVert ? senkrecht : waagrecht).Add(new Bewehrungshoehe<OrthoStab>(stab, (a.Z + b.Z) / 2));
        }
        foreach (var richtung in (ReadOnlySpan<List<Bewehrungshoehe<OrthoStab>>>)[waagrecht, senkrecht])
        {
            if (richtung.Count == 0)
                continue;
            richtung.Sort(static (p, q) => p.Bewehrung.Quer.CompareTo(q.Bewehrung.Quer));
            OrthoStab erster = richtung[0].Bewehrung, letzter = richtung[^1].Bewehrung;
            var gruppe = new BamStabgruppe(dmsr, erster.Quer, letzter.Quer, erster.Laengsmax, erster.Laengsmin, letzter.Laengsmax, letzter.Laengsmin, (ushort)richtung.Count, erster.IsVert, id, double.NaN);
            stabgruppen.Add(new Bewehrungshoehe<BamStabgruppe>(gruppe, richtung.Average(static s => s.Hoehe)));
            bewehrungshoehen.AddRange(richtung);
        }
    }

    /// <summary>
    /// Sorts the bar groups into the four layers: above or below the middle height, and by bar
    /// direction (see <see cref="ImportIFC.LageEinesOrthostabs"/>). Groups outside the slab are left
    /// out with the warning StabgruppenDraussen. Each layer gets its groups, their bars (one family per
    /// group) and its basic reinforcement: most frequent diameter, most frequent spacing and mean
    /// height. Bars closer across than <paramref name="auszurichtendesQuermasz"/> to the previous one
    /// of their layer are aligned with it.
    /// </summary>
    /// <param name="lagengruppierungsverfahren">N0 and N2 split at the middle of the largest slab, N1 and N3 at the largest
    /// gap between the bar heights; without a slab the gap is always used.</param>
    internal static void BewehrungenAnfertigen(IfcDateiliescontainer bamDaten, List<Bewehrungshoehe<BamStabgruppe>> stabgruppen, List<Bewehrungshoehe<OrthoStab>> staebe, QuaternaryNumSys lagengruppierungsverfahren, double auszurichtendesQuermasz)
    {
        if (stabgruppen.Count == 0)
            return;
        var platte = Plattenhoehen(bamDaten, stabgruppen, lagengruppierungsverfahren);
        for (int lage = 1; lage < 5; lage++)
        {
            var eisen = bamDaten.Bewehrungen[lage].Eisen;
            foreach (var gruppe in stabgruppen)
            {
                var richtung = gruppe.Bewehrung.IsVert ? RichtungIndex.Vertikal : RichtungIndex.Horizontal;
                if ((int)ImportIFC.LageEinesOrthostabs(gruppe.Hoehe, richtung, platte) != lage)
                    continue;
                var familie = staebe.Where(s => s.Bewehrung.Id == gruppe.Bewehrung.Id && s.Bewehrung.IsVert == gruppe.Bewehrung.IsVert).Select(static s => s.Bewehrung).ToList();
                eisen.Stabgruppen.Add(gruppe.Bewehrung);
                eisen.Staebe.AddRange(familie);
                eisen.Stabfamilien.Add(familie);
            }
            if (eisen.Stabgruppen.Count == 0)
                continue;
            QuerAusrichten(eisen.Staebe, auszurichtendesQuermasz);
            float dmsr = eisen.Staebe.GroupBy(static s => s.Dmsr).MaxBy(static g => g.Count())!.Key;
            var quer = eisen.Staebe.Select(static s => Math.Round(s.Quer, 3)).Distinct().Order().ToArray();
            double abstand = quer.Length < 2 ? 0d : quer.Zip(quer.Skip(1), static (p, q) => Math.Round(q - p, 1)).GroupBy(static d => d).MaxBy(static g => g.Count())!.Key;
            double hoehe = stabgruppen.Where(g => eisen.Stabgruppen.Contains(g.Bewehrung)).Average(static g => g.Hoehe);
            bamDaten.Bewehrungen[lage].Grundbew = new BamLageGrundbewParams(dmsr, (Lage2CharsEN)lage, abstand, Bool3states.Undef, default, hoehe);
            // The bars lie parallel to the plan axes, so the cross direction has no inclination.
            foreach (var bauteil in bamDaten.Bauteile)
                bauteil.StabQuerrichtungsInklinationen[lage] = 0d;
        }
        foreach (var gruppe in stabgruppen)
        {
            var richtung = gruppe.Bewehrung.IsVert ? RichtungIndex.Vertikal : RichtungIndex.Horizontal;
            if (ImportIFC.LageEinesOrthostabs(gruppe.Hoehe, richtung, platte) == LageDE.Keine)
                bamDaten.Setze(WarnungscodeIfcImport.StabgruppenDraussen);
        }
        ImportIFC.FillGanzaussen(bamDaten.Bewehrungen);
    }

    /// <summary>Bottom, middle and top height against which the bars are placed.</summary>
    private static (double zStart, double P2z, double zEnd) Plattenhoehen(IfcDateiliescontainer bamDaten, List<Bewehrungshoehe<BamStabgruppe>> stabgruppen, QuaternaryNumSys verfahren)
    {
        if (verfahren is QuaternaryNumSys.N0 or QuaternaryNumSys.N2 && bamDaten.Bauteile.Count > 0)
        {
            var platte = bamDaten.Bauteile[(int)bamDaten.Bauteile.IndexGroessterAusennmriss()];
            if (platte.Dicke > 0)
                return (platte.HkoteOK - platte.Dicke, platte.HkoteOK - platte.Dicke / 2d, platte.HkoteOK);
        }
        double[] hoehen = stabgruppen.Select(static g => g.Hoehe).Distinct().Order().ToArray();
        // A single height puts every bar on the upper side.
        double trennung = hoehen[0] - 1d;
        double groessteLuecke = 0d;
        for (int i = 1; i < hoehen.Length; i++)
        {
            if (hoehen[i] - hoehen[i - 1] > groessteLuecke)
            {
                groessteLuecke = hoehen[i] - hoehen[i - 1];
                trennung = (hoehen[i] + hoehen[i - 1]) / 2d;
            }
        }
        return (hoehen[0] - 1d, trennung, hoehen[^1] + 1d);
    }

    private static void QuerAusrichten(List<OrthoStab> staebe, double toleranz)
    {
        if (!(toleranz > 0d))
            return;
        foreach (var richtung in staebe.GroupBy(static s => s.IsVert))
        {
            OrthoStab? vorheriger = null;
            foreach (var stab in richtung.OrderBy(static s => s.Quer))
            {
                if (vorheriger is not null && stab.Quer - vorheriger.Quer <= toleranz)
                    stab.Quer = vorheriger.Quer;
                else
                    vorheriger = stab;
            }
        }
    }
}
