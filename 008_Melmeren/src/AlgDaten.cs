/*
 * Data carriers used when shifting mat edges and forming joints between bar groups.
 * TepStabgrpnFixRicht pairs bar groups with a fixed flag and a three-state shift direction and
 * tests parallel edge contact against another such set. QuerabstandUeberlappenderBewBuendelMgr
 * holds boundary lines with a fixed flag and an offset measure, and decides whether two bundles
 * overlap across and at which lengthwise end. TeppichStossbildung records per-leg fixation and
 * overlap direction, can be cloned with an optional replacement group list, and can be sorted by
 * the first group's Quermin.
 */
using System;
using System.Collections.Generic;

namespace Melmeren
{
    /// <summary>
    /// Fixierung der Richtung der Kantenverschiebung für Teppicher und zugehörige Stabgruppen
    /// </summary>
    internal class TepStabgrpnFixRicht
    {
        internal BamStabgruppe[] Stabgrpn;
        internal bool Fixiert;
        internal Bool3states SchiebeRichtNachMax;

        internal TepStabgrpnFixRicht() { }

        internal TepStabgrpnFixRicht(BamStabgruppe[] stabgrpn, bool fixiert = false, Bool3states schiebeRichtNachMax = Bool3states.Undef)
        {
            Stabgrpn = stabgrpn;
            Fixiert = fixiert;
            SchiebeRichtNachMax = schiebeRichtNachMax;
        }

        /// <summary>
        /// Returns true as soon as any of this instance's bar groups reports a parallel edge
        /// contact with any of tep2's groups, and false when Stabgrpn is empty.
        /// </summary>
        internal bool ParalelKantenKontaktLapsEinesVon(TepStabgrpnFixRicht tep2)
        {
            for (int i = 0; i < Stabgrpn.Length; i++)
                if (Stabgrpn[i].ParalelKantenKontaktLapsEinesVon(tep2.Stabgrpn))
                    return true;

            return false;
        }
    } // endof TepStabgrpnFixRicht

    /// <summary>
    /// input for MinimalenUeberlappenderQuerabstand()
    /// </summary>
    internal sealed partial class QuerabstandUeberlappenderBewBuendelMgr
    {
        /// <summary>
        /// kann mehr wie 1 sein in klebenden Stäben??????
        /// </summary>
        internal LinienParallelitaet[] StabgrpenRaender;
        internal bool Fixiert;
        internal byte Versatzmasz;

        internal QuerabstandUeberlappenderBewBuendelMgr() { }

        /// <summary>
        /// The third argument is stored as Versatzmasz. IsVersetzbar needs it to be non-zero and
        /// Fixiert to be false.
        /// </summary>
        internal QuerabstandUeberlappenderBewBuendelMgr(LinienParallelitaet[] stabgrpn, bool fixiert = false, byte schiebeRichtNachMax = 0)
        {
            StabgrpenRaender = stabgrpn;
            Fixiert = fixiert;
            Versatzmasz = schiebeRichtNachMax;
        }

        /// <summary>
        /// Pro Richtung (aktuell: rechts/links) ist auch nur ein Versatz um die Masche möglich<br></br>
        /// Eine Optimierung an Vergrößerung des Versatzes ist danach noch denkbar.
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal bool IsVersetzbar()
            => !Fixiert && Versatzmasz != 0;


        internal bool UeberlapBestehtMit(QuerabstandUeberlappenderBewBuendelMgr bundle2)
        {
            return UeberlapBestehtMit(bundle2, out _);
        }

        /// <summary>
        /// The out value defaults to Min and stays Min on every early false return. The first
        /// boundary pair whose touch test is computable and above 2 decides the result; otherwise
        /// the RandZwischenRaendern fallback decides.
        /// </summary>
        internal bool UeberlapBestehtMit(QuerabstandUeberlappenderBewBuendelMgr bundle2, out Extremum ueberlappendesLaengs)
        {
            ueberlappendesLaengs = Extremum.Min;
            // If either bundle has no boundaries, no overlap is possible.
            if (StabgrpenRaender.Length < 1 || bundle2.StabgrpenRaender.Length < 1)
                return false;

            // Only the first boundary of each bundle is compared for parallelity; bundles whose
            // first boundaries differ are never tested further.
            if (StabgrpenRaender[0].Parallelitaet != bundle2.StabgrpenRaender[0].Parallelitaet)
                return false;

            for (int a = 0; a < StabgrpenRaender.Length; a++)
            {
                ref LinienParallelitaet rand = ref StabgrpenRaender[a];
                for (int b = 0; b < bundle2.StabgrpenRaender.Length; b++)
                {
                    ref LinienParallelitaet rand2 = ref bundle2.StabgrpenRaender[b];

                    var (istErgBerechenbar, abstand) = Linie.ParallelenBeruehrenSich(rand.Linie, rand2.Linie);
                    if (istErgBerechenbar && abstand > 2)  // Punktberührungen (Überlappung = 0) möglich/zulässig
                    {
                        ueberlappendesLaengs = UeberlappendesLaengsEnde(rand, rand2);
                        return true;
                    }
                }
            }

            // Checked in both orders because RandZwischenRaendern takes one side as reference; the out value of the
            // second call wins if the first fails.
            return RandZwischenRaendern(StabgrpenRaender, bundle2.StabgrpenRaender, out ueberlappendesLaengs) ||
                   RandZwischenRaendern(bundle2.StabgrpenRaender, StabgrpenRaender, out ueberlappendesLaengs);
        }

        /// <summary>
        /// Compares the highest Y of both lines: a reference reaching higher returns Min, otherwise
        /// Max, ties included. Example: reference max Y 500 and participant 300 give Min; 300
        /// against 500 gives Max.
        /// </summary>
        internal static Extremum UeberlappendesLaengsEnde(in LinienParallelitaet referenzen, in LinienParallelitaet teilnehmer)
            => referenzen.Linie.MaxValueBy(Ebenenachse.Y) > teilnehmer.Linie.MaxValueBy(Ebenenachse.Y) ? Extremum.Min : Extremum.Max;
    } // endof QuerabstandUeberlappenderBewBuendelMgr

    /// <summary>
    /// Per-mat joint data: the bar groups it covers, whether each leg is fixed, and each leg's
    /// overlap direction. Both directions default to Konstante.
    /// </summary>
    internal sealed class TeppichStossbildung : ICloneable<TeppichStossbildung>
    {
        internal List<BamStabgruppe> Stabgruppen;
        internal bool MinSchenkelFixiert;
        internal bool MaxSchenkelFixiert;

        // Variabler Bereich für Schenkelversatz/Stossbildung
        internal Koordinatenbewegung UebergreifungsrichtMinSchenkel = Koordinatenbewegung.Konstante;
        internal Koordinatenbewegung UebergreifungsrichtMaxSchenkel = Koordinatenbewegung.Konstante;

        internal TeppichStossbildung() { }
        internal TeppichStossbildung(List<BamStabgruppe> stabgrpn, Koordinatenbewegung minKanteGestossen = Koordinatenbewegung.Konstante, Koordinatenbewegung maxKanteGestossen = Koordinatenbewegung.Konstante, bool minKanteFixiert = false, bool maxKanteFixiert = false)
        {
            Stabgruppen = stabgrpn;
            UebergreifungsrichtMinSchenkel = minKanteGestossen;
            UebergreifungsrichtMaxSchenkel = maxKanteGestossen;
            MinSchenkelFixiert = minKanteFixiert;
            MaxSchenkelFixiert = maxKanteFixiert;
        }

        /// <summary>
        /// The parameterless Clone passes null, so the group list comes from Stabgruppen.Clone(). A
        /// supplied list is used as given. Directions and fixed flags are carried over unchanged.
        /// </summary>
        public TeppichStossbildung Clone() => Clone(null);
        internal TeppichStossbildung Clone(List<BamStabgruppe> sgrpn)
            => new(sgrpn ?? Stabgruppen.Clone(),
                   UebergreifungsrichtMinSchenkel,
                   UebergreifungsrichtMaxSchenkel,
                   MinSchenkelFixiert,
                   MaxSchenkelFixiert);


        /// <summary>
        /// Extremum.Min checks the min leg; any other value checks the max leg. A leg can overlap
        /// only when it is not fixed.
        /// </summary>
        internal bool SchenkelKannUebergreifen(Extremum schenkel)
            => schenkel == Extremum.Min ? !MinSchenkelFixiert : !MaxSchenkelFixiert;
        /// <summary>
        /// Orders mats by the Quermin of their first bar group, so both mats need at least one
        /// group. Each read of the property creates a new delegate.
        /// </summary>
        internal static Comparison<TeppichStossbildung> Quermin0AufsteigendeComparison
            => (TeppichStossbildung a, TeppichStossbildung b) => a.Stabgruppen[0].Quermin.CompareTo(b.Stabgruppen[0].Quermin);

    } // endof TeppichStossbildung
}
