/*
 * Tests whether any participant edge lies strictly inside the cross-band spanned by the reference
 * edges and shares more than 2 along their direction. All points are projected onto the unit axis
 * of the first reference line. Cross and along ranges of the references are gathered first, then
 * each participant is checked against them.
 */
namespace Melmeren
{
    internal sealed partial class QuerabstandUeberlappenderBewBuendelMgr
    {
        /// <summary>
        /// Ob ein Rand der <paramref name="teilnehmer"/> quer zwischen den Rändern der <paramref name="referenzen"/> liegt (mehr als 2 von jedem
        /// entfernt) und sich längs mit ihnen um mehr als 2 überschneidet; dann gibt <paramref name="ueberlappendesLaengs"/> das überlappende Ende.
        /// </summary>
        private static bool RandZwischenRaendern(LinienParallelitaet[] referenzen, LinienParallelitaet[] teilnehmer, out Extremum ueberlappendesLaengs)
        {
            // Assigned first so the out value is set on every false return.
            ueberlappendesLaengs = Extremum.Min;
            if (referenzen.Length < 2 || teilnehmer.Length < 1) return false;
            Linie basis = referenzen[0].Linie;
            double lx = basis.P1.X - basis.P0.X, ly = basis.P1.Y - basis.P0.Y, l = Math.Sqrt(lx * lx + ly * ly);
            // A zero-length base line has no direction, so nothing can be tested.
            if (l == 0) return false;
            double dx = lx / l, dy = ly / l;
            double Laengs(in Punkt p) => (p.X - basis.P0.X) * dx + (p.Y - basis.P0.Y) * dy;
            // Signed perpendicular offset from the base start.
            double Quer(in Punkt p) => -(p.X - basis.P0.X) * dy + (p.Y - basis.P0.Y) * dx;
            double qmin = double.MaxValue, qmax = double.MinValue, amin = double.MaxValue, amax = double.MinValue;
            foreach (var r in referenzen)
            {
                qmin = Math.Min(qmin, Quer(r.Linie.P0)); qmax = Math.Max(qmax, Quer(r.Linie.P0));
                amin = Math.Min(amin, Math.Min(Laengs(r.Linie.P0), Laengs(r.Linie.P1)));
                amax = Math.Max(amax, Math.Max(Laengs(r.Linie.P0), Laengs(r.Linie.P1)));
            }
            foreach (var t in teilnehmer)
            {
                double q = Quer(t.Linie.P0);
                // Example: qmin 0, qmax 10 admits only q strictly between 2 and 8.
                if (q <= qmin + 2 || q >= qmax - 2) continue;
                double a0 = Math.Min(Laengs(t.Linie.P0), Laengs(t.Linie.P1)), a1 = Math.Max(Laengs(t.Linie.P0), Laengs(t.Linie.P1));
                // Overlap length: reference 0..100 and participant 95..150 give 5, which passes.
                if (Math.Min(a1, amax) - Math.Max(a0, amin) <= 2) continue;
                // The first participant that passes decides the result.
                ueberlappendesLaengs = UeberlappendesLaengsEnde(in referenzen[0], in t);
                return true;
            }
            return false;
        }
    }
}
