/*
 * Splits, trims and re-arranges a carpet of bar groups (`Stabgruppen`), reading and writing its
 * strap offset `Bandoffset0` and location `Ort`. `FixBandOffsetZur2Baender` searches a strap
 * offset and, while the check keeps failing, moves the bar groups it reports into a two-strap list
 * that is handed to `nbb`. The cut methods split the groups along a line or at a length coordinate
 * into at most two cloned carpets, then call the shared post-processing.
 * `AbgeschnittenZurZulMasse` repeats length cuts until a piece meets the mass check. The private
 * helpers derive the outer-edge trapezoid and edge points from edge bars sorted across the carpet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;
using Microsoft.CodeAnalysis;

namespace Melmeren;

public sealed partial class BamTeppich : ATeppichdaten, ICloneable<BamTeppich>
{
    /// <summary>
    /// Returns true only when bar groups remain and the last offset search ended with no error
    /// report. A null buffer gets a local list, so in that case moved groups reach the caller only
    /// through `nbb`.
    /// </summary>
    public bool FixBandOffsetZur2Baender(ref NichtBamBewEinerLage nbb, List<BamStabgruppe> pufferZur2Baenderanforderung,
        Angelegenheitstand fallbehandlungMinBandoffsetVomStabende = Angelegenheitstand.Warnbar, BamTepPruefungsbericht? berichtpuffer = null)
    {
        LokalerOrt();
        Breite();
        // The location is captured before any group is removed, because the groups moved out later
        // and the remaining carpet are both re-placed relative to it.
        var tel0 = OrtImLTKS();
        // The first call passes default buffers; the rerun after groups are removed passes the
        // previous results back in.
        var prioVors = StaebeSammeln(Stabgruppen, out Span<OrthoStab> vCent, out Span<OrthoStab> vOspan, default, default, default);
        OrthoBand[]? bandlagen_ = null;
        // A supplied buffer is cleared so that groups from an earlier call are not handed on to
        // `nbb` again.
        if (pufferZur2Baenderanforderung is null) pufferZur2Baenderanforderung = new List<BamStabgruppe>();
        else pufferZur2Baenderanforderung.Clear();
        BamTepPruefungsbericht? pruefberpuffer = null;
        var schaltzustand = Bandstelledaten.Schaltungszustand.ChSV_AlleAktiv();
        // Its sign is flipped on the first failure for each set of groups and stays flipped for
        // later searches; it flips back only after a group removal resets the flag.
        float deltaBisMinb = Bandoffset.AllermindestAchsoffset();
        // Limits the mirrored offset retry to once per set of groups. It is reset after groups are
        // removed, because the smaller set may pass with the other sign.
        bool prospekttrapezneigungsausgleichVersuchtMachen = false;
        float ogBandoffs;

        // Runs until the check passes, every bar group has been moved to two-strap handling, or no
        // further group can be moved.
        while (Stabgruppen.Count > 0)
        {
            // Records the offset before the search, so the retry below is measured from it and not
            // from whatever the search left behind.
            ogBandoffs = (float)Bandoffset0;
            pruefberpuffer = BandoffsetSuchen(prioVors, vOspan, vCent, ref bandlagen_, schaltzustand, deltaBisMinb, fallbehandlungMinBandoffsetVomStabende, berichtpuffer);
            if (Validierung.IsNullOrKeinFehler(pruefberpuffer)) break;
            if (!prospekttrapezneigungsausgleichVersuchtMachen)
            {
                // Example: a minimum offset of 5 becomes -5, so an original offset of 40 is
                // retried at 35, but only if 35 lies inside `ErstesInnenextreme`.
                deltaBisMinb *= -1;
                prospekttrapezneigungsausgleichVersuchtMachen = true;
                float bandoffsVersuch = ogBandoffs + deltaBisMinb;
                if (Bandoffset.ErstesInnenextreme.Miteinschliesst(bandoffsVersuch))
                {
                    Bandoffset0 = Bandoffset0.NeuesMit(bandoffsVersuch);
                    pruefberpuffer = BandoffsetSuchen(prioVors, vOspan, vCent, ref bandlagen_, schaltzustand, deltaBisMinb, fallbehandlungMinBandoffsetVomStabende, berichtpuffer);
                    if (Validierung.IsNullOrKeinFehler(pruefberpuffer)) break;
                }
            }
            // Only groups that the report lists with bars are moved out. If no group has any, the
            // loop stops with the failing report still held.
            if (pruefberpuffer.StabVorhanden())
            {
                // Sorting by group index in descending order lets `RemoveAt` run in one pass.
                // Removing index 5 before index 2 keeps 2 pointing at the same group, while
                // ascending order would shift it.
                pruefberpuffer.Stabgruppen.Sort(Stabgruppenindexdarstellung.AbsteigenderStabgruppenvergleich);
                bool betroffEin = false;
                foreach (var sgp in pruefberpuffer.Stabgruppen)
                {
                    if (sgp.Staebe.Count > 0)
                    {
                        // The group is taken from `Stabgruppen` before `RemoveAt`, because the
                        // report's index refers to the list as it stands.
                        pufferZur2Baenderanforderung.Add(Stabgruppen[(int)sgp.Stabgruppe]);
                        Stabgruppen.RemoveAt((int)sgp.Stabgruppe);
                        betroffEin = true;
                    }
                }
                if (betroffEin)
                {
                    // The smaller set needs a fresh trial offset and fresh bar collections before
                    // the next search.
                    SetzeVersuchBandoffset();
                    prospekttrapezneigungsausgleichVersuchtMachen = false;
                    prioVors = StaebeSammeln(Stabgruppen, out vCent, out vOspan, prioVors, vCent, vOspan);
                }
                else break;
            }
            else break;
        }

        // If the remaining groups are too few to form a carpet, they all go to two-strap handling.
        // `Stabgruppen` is then empty and the method returns false.
        if (BamPlattenzerlegung.QuerbelegungNichtgenugTeppichZuWerden(Stabgruppen))
        {
            pufferZur2Baenderanforderung.AddRange(Stabgruppen);
            Stabgruppen.Clear();
        }

        if (pufferZur2Baenderanforderung.Count > 0)
        {
            // Moved groups are detached relative to the location captured at the start, then
            // appended to the non-carpet layer.
            BamPlattenzerlegung.SgrpnUnabhaengigVomTeppichMachen(pufferZur2Baenderanforderung, tel0, Ort);
            nbb.Stabgruppen.AddRange(pufferZur2Baenderanforderung);
            if (Stabgruppen.Count > 0)
            {
                BamTeppich_.OrtAnpassenNachAnderungVonSgrpnAnzahl(this, tel0);
                BamStabgruppe_.LueckeInLTKoordEntf(Stabgruppen, out var qminmax);
                // Removing the gap shifts the coordinates of the remaining groups, so the offset
                // is reduced by the returned second value. Example: offset 40 and a value of 12
                // give a rounded 28.
                Bandoffset0 = Bandoffset0.NeuesMit(Bandoffset.Runden(Bandoffset0.Offset - (float)qminmax.Item2));
                List<BamStabgruppe>? sgrpn0_ = null;
                // A null list is passed by reference so the check can fill it.
                if (RollrichtungsumkehrungNoetig(ref sgrpn0_)) RollrichtungUmkehren(default, true);
            }
        }
        return Stabgruppen.Count > 0 && Validierung.IsNullOrKeinFehler(pruefberpuffer);
    }
    /// <summary>
    /// Computes the overhang at the far bar end from the allowed bar-end offset and the strap count
    /// for the current width. It uses that value only if it lies inside `ErstesInnenextreme`, and
    /// otherwise falls back to `Bandoffset.Erstes.Ideal`.
    /// </summary>
    public void SetzeVersuchBandoffset()
    {
        var breite = Breite();
        var idealBtrOfFt = Bandoffset.Runden(UeberstandAmAnderenEnde<float>(BamGlo.Bauteil.ZulStabendeBandoffset, Bandanzahl(BamGlo.Bauteil.ZulStabendeBandoffset, breite), breite),
            MidpointRounding.ToZero);
        Bandoffset0 = new Bandoffset(Bandoffset.ErstesInnenextreme.Miteinschliesst(idealBtrOfFt) ? idealBtrOfFt : Bandoffset.Erstes.Ideal, false);
    }

    internal static double AbsAllerminDiagonalwinkel { get; } = Math.Sin(BamBauteil.QuerabweichendeLaengsmassanknupfunggenugtun * 2);
    public static float MinMasse { get; } = CollectionExts.First(BamBauteil.ZulStabanzByMasse).Mi * BamBauteil.StabMinimalIdealgewicht;
    /// <summary>
    /// The byte upper limit is the rounded-up allowed maximum minus one, but never below 1.
    /// Example: 20.3 becomes 21 and then 20, and a rounded-up 1 gives 0 and then 1. This property
    /// must stay above `_RollenmasseProFtlenBereich`, because static initializers run in textual
    /// order and that property reads this one.
    /// </summary>
    public static IdealGrenzwerte</*kg/m*/byte> RollenmasseProMlenBereich { get; } =
                                             new((byte)Math.Ceiling(BamBauteil.MindestRollenmasseProLaenge),
                                                 (byte)Math.Ceiling(BamBauteil.IdealRollenmasseProLaenge),
                                                 (byte)Math.Max(1, (((byte)Math.Ceiling(BamBauteil.ZulMaxRollenmasseProLaenge)) - 1)));
    /// <summary>
    /// The per-metre range in lb/ft, as the settings show and check it (kg/m divided by 1.4882).
    /// </summary>
    public static IdealGrenzwerte<float> /*lb/ft*/ _RollenmasseProFtlenBereich { get; } = new(RollenmasseProMlenBereich * (1 / Einheiten.FactorLbPerFtToKgPerM));
    public static IdealGrenzwerte<short> /*kg*/ Massenbereich { get; } = new(BamBauteil.MindestTeppichmasse, BamBauteil.IdealTeppichmasse, BamBauteil.ZulMaxTeppichmasse);
    public static IdealGrenzwerte<float> /*m*/ Laengenbereich { get; } = new(BamBauteil.MinTeppichlaenge, BamBauteil.IdealTeppichlaenge, BamBauteil.ZulTeppichlaenge);

    /// <summary>
    /// Returns 0 for a carpet without groups and reads only the first group's `Dmsr`. Otherwise the
    /// sum is capped at 0.94. Example: 0.5 gives 0.6438, while 0.9 gives 1.0438, which is capped to
    /// 0.94.
    /// </summary>
    internal double ZulRollenmasseProMlaengeAbweichung()
    {
        if (Stabgruppen.Count == 0) return 0d;
        var dar = Stabgruppen[0].Dmsr;
        if (dar == 8) return 0.44368965183494724;
        return Math.Min(ZulAbweichungRollenmasseProLaenge.ZulMinstabanzahlmasseProMlaengeAbweichung(dar) +
                        0.14380566035507356, 0.94);
    }
    internal static bool AussenTrapezFastRechteckigLTKS(Trapez hirnRandTaper) => hirnRandTaper.IsRechteckig((byte)50, (byte)50, false);

    /// <summary>
    /// Builds the edge trapezoid from the given or freshly collected edge bars, then applies the
    /// static test.
    /// </summary>
    internal bool AussenTrapezFastRechteckigLTKS(OrthoStab[]? randStaebeLTKS_QuerSortiert = null) => AussenTrapezFastRechteckigLTKS(ReprHirnRandTaperShapeLTKS(randStaebeLTKS_QuerSortiert));

    /// <summary>
    /// Expects at least one edge bar, since `qmin` and `qmax` come from the first and last entries
    /// of the list sorted across the carpet.
    /// </summary>
    internal Trapez ReprHirnRandTaperShapeLTKS(OrthoStab[]? randStaebeLTKS_QuerSortiert = null)
    {
        if (randStaebeLTKS_QuerSortiert is null)
        {
            randStaebeLTKS_QuerSortiert = BamStabgruppe_.RandStaebeLSKS(Stabgruppen);
            randStaebeLTKS_QuerSortiert.Sort(OrthoLinie.QuerComparison);
        }
        var qmin = randStaebeLTKS_QuerSortiert.First().Quer; var qmax = randStaebeLTKS_QuerSortiert.Last().Quer;
        List<OrthoStab> kuerzestDummis = new(), kuerzestRaus = new();
        Vector128<double> differnzverstarkt;
        foreach (var randstab in randStaebeLTKS_QuerSortiert)
        {
            // Measures each bar's distance from both outer cross edges. In a carpet narrower than
            // twice `MinAufzuklappenderLaengenteil`, a bar can fall into both lists.
            differnzverstarkt = Vector128.Abs(Vector128.Create(randstab.Quer - qmin, qmax - randstab.Quer));

            if (differnzverstarkt[0] < BamTeppich.MinAufzuklappenderLaengenteil) kuerzestDummis.Add(randstab);
            if (differnzverstarkt[1] < BamTeppich.MinAufzuklappenderLaengenteil) kuerzestRaus.Add(randstab);
        }
        // The length extents of the bars near each cross edge become the trapezoid's two short
        // sides, read as max then min.
        var linksDummi = Linien_.Laengsgrenze(kuerzestDummis, double.NaN);
        var rechtsDummi = Linien_.Laengsgrenze(kuerzestRaus, double.NaN);
        // The trapezoid is always built with quer along X (isVert), and the last two values are -1.
        return new(qmin, qmax,
            linksDummi.Max, linksDummi.Min, rechtsDummi.Max, rechtsDummi.Min, isVert: true, -1, -1);
    }

    /// <summary>
    /// Needs a neighbour on each side, so the first and last entries return false. A bar counts as
    /// recessed when both neighbours reach further out at the chosen end and carry a different
    /// `Id`. Example (max end): neighbours at 300 and 280 and the bar at 250 give min 280 &gt; 250,
    /// so the bar is recessed. The out flag is set regardless of that result.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool StabInVersenkterStellungZwFremdenNachbarnLTKS(bool laengsmax, List<OrthoStab> randStaebeInQuerSortiert, Index iStab,
        out bool recessPtIsBtwAllLaengsOfNeigbours)
    {
        if (iStab > (Index)0 && iStab + 1 < (Index)randStaebeInQuerSortiert.Count)
        {
            var vorgaenger = randStaebeInQuerSortiert[(int)(iStab - 1)];
            var stab = randStaebeInQuerSortiert[(int)iStab];
            var nachfolger = randStaebeInQuerSortiert[(int)(iStab + 1)];
            bool versenkt;
            if (laengsmax)
            {
                recessPtIsBtwAllLaengsOfNeigbours = vorgaenger.LaengsMiteinschliesst(stab.Laengsmax) && nachfolger.LaengsMiteinschliesst(stab.Laengsmax);
                versenkt = Math.Min(vorgaenger.Laengsmax, nachfolger.Laengsmax) > stab.Laengsmax;
            }
            else
            {
                recessPtIsBtwAllLaengsOfNeigbours = vorgaenger.LaengsMiteinschliesst(stab.Laengsmin) && nachfolger.LaengsMiteinschliesst(stab.Laengsmin);
                versenkt = Math.Max(vorgaenger.Laengsmin, nachfolger.Laengsmin) < stab.Laengsmin;
            }
            return versenkt && nachfolger.Id != stab.Id && vorgaenger.Id != stab.Id;
        }
        recessPtIsBtwAllLaengsOfNeigbours = false;
        return false;
    }

    /// <summary>
    /// Removes narrow groups whose close neighbours enclose them. After a removal, `i` is not
    /// advanced, because the next entry has moved into that slot.
    /// </summary>
    private static void SchmaleDurchEngeGrenznachbarnUmgeschlossenEntfernenLTKS(ref Span<OrthoStab> randStaebeInQuerSortiert, ReadOnlySpan<BamStabgruppe> sgrp,
        PositivAlsAufgabenguenstig<double> grenzenanpassungToleranz)
    {
        Span<int> tiefe = stackalloc int[1];
        var staebe = new RemoveCollItemWrapper<OrthoStab>(randStaebeInQuerSortiert, tiefe);
        int tiefeVorher = staebe.Depth;
        int i = 0;
        while (i < staebe.Depth)
        {
            if (SchmaleSgrpSindDurchEngeGrenznachbarnUmgeschlossenLTKS(staebe.Stand(), sgrp, (Index)i, out var endstab, grenzenanpassungToleranz))
            {
                // The end bar is always found after `i`, so removing it first leaves `i` valid.
                if (endstab.IsValid()) staebe.WegschiebenAn((int)endstab);
                staebe.WegschiebenAn(i);
            }
            else i++;
        }
        // The caller's span is re-sliced only when something was removed.
        if (tiefeVorher > staebe.Depth) randStaebeInQuerSortiert = CollectionExts.Slice(randStaebeInQuerSortiert, staebe.Standbereich());
    }

    /// <summary>
    /// A group is narrow when its first and last edge bar, matched by equal `Id`, lie at most
    /// `MinAufzuklappenderLaengenteil` apart across the carpet. It is then enclosed when the
    /// nearest length-covering neighbour outside each end has a group border within that distance.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [Ermittlung("Schmal bzw Eng: Querbereich < MinAufzuklappenderLaengenteil")]
    private static bool SchmaleSgrpSindDurchEngeGrenznachbarnUmgeschlossenLTKS(Span<OrthoStab> randStaebeInQuerSortiert, ReadOnlySpan<BamStabgruppe> sgrpn,
        Index anfangstabDerSgrp, out Index endstabDerGruppe, PositivAlsAufgabenguenstig<double> grenzenanpassungToleranz)
    {
        // Returns an invalid index when the group has only this one edge bar in the list.
        static Index Probeendstabstelle(Span<OrthoStab> staebe, Index anfang)
        {
            var anfangstab = staebe[(int)anfang];
            for (int i = (int)(anfang + 1); i < staebe.Length; i++)
                if (anfangstab.Id == staebe[i].Id) return (Index)i;
            return Index.DefaultUngueltig();
        }
        // The border is searched on the side facing the reference bar: at or after it when the
        // candidate lies further on, otherwise at or before it. An invalid candidate or `Id`
        // yields false.
        static bool NachbarnSindNahGenug(Index referenznachbar, Index andererNachbarkandidat, Span<OrthoStab> quelle, ReadOnlySpan<BamStabgruppe> quelle_,
            PositivAlsAufgabenguenstig<double> toleranz)
        {
            if (andererNachbarkandidat.Ungueltig(quelle.Length)) return false;
            var nachbar = quelle[(int)andererNachbarkandidat];
            if (new Index(nachbar.Id).Ungueltig(quelle_.Length)) return false;
            var nachbarSgrp = quelle_[nachbar.Id];
            var referenz = quelle[(int)referenznachbar];
            double grenzQuer = !(referenznachbar > andererNachbarkandidat)
                ? nachbarSgrp.NaechstesGrenzteQuerAmOrNach(referenz.Quer, default(Vorzeichensoffenintervallstelle<double>), toleranz, double.NaN)
                : nachbarSgrp.NaechstesGrenzteQuerAmOrVor(referenz.Quer, default(Vorzeichensoffenintervallstelle<double>), toleranz, double.NaN);
            return Math.Abs(grenzQuer - referenz.Quer) <= MinAufzuklappenderLaengenteil;
        }

        endstabDerGruppe = Probeendstabstelle(randStaebeInQuerSortiert, anfangstabDerSgrp);
        var anfangstab = randStaebeInQuerSortiert[(int)anfangstabDerSgrp];
        OrthoStab? endstab = endstabDerGruppe.IsValid() ? randStaebeInQuerSortiert[(int)endstabDerGruppe] : null;
        if (endstab is not null && endstab.Quer - anfangstab.Quer > MinAufzuklappenderLaengenteil) return false;
        if (!NachbarnSindNahGenug(anfangstabDerSgrp, Linien_.NaechsterLaengsumschliessendeNachbarnVon(anfangstabDerSgrp, randStaebeInQuerSortiert, -1),
                randStaebeInQuerSortiert, sgrpn, grenzenanpassungToleranz)) return false;
        // With no end bar, the check at the start bar alone decides.
        return endstab is null || NachbarnSindNahGenug(endstabDerGruppe, Linien_.NaechsterLaengsumschliessendeNachbarnVon(endstabDerGruppe, randStaebeInQuerSortiert, 1),
                   randStaebeInQuerSortiert, sgrpn, grenzenanpassungToleranz);
    }

    private static int StartIndexHirnRandLTKS(bool max, List<OrthoStab> randStaebeInQuerSortiert) => Grenzindex(max, randStaebeInQuerSortiert, Ablaufgrenze.Start);

    private static int EndIndexHirnRandLTKS(bool max, List<OrthoStab> randStaebeInQuerSortiert) => Grenzindex(max, randStaebeInQuerSortiert, Ablaufgrenze.Ende);

    /// <summary>
    /// Acts only with at least two confirmed points, a prospective predecessor that shares the
    /// current point's `Index`, and two last confirmed points of differing `Index`. The sibling is
    /// inserted before the last point when Y rises and appended when Y falls; with equal Y, nothing
    /// is added.
    /// </summary>
    private static void GgfProspektiverGeschwisterDavorInBestaetigteStirnPtsEinfLTKS(int iAktProspektiveStirnPts, List<Punkt_Index> prospektiveStirnPts,
        ref List<Punkt_Index> bestaetigteStirnPts)
    {
        int iLetzter = bestaetigteStirnPts.Count - 1;
        if (iLetzter > 0 && iAktProspektiveStirnPts > 0 &&
            prospektiveStirnPts[iAktProspektiveStirnPts - 1].Index == prospektiveStirnPts[iAktProspektiveStirnPts].Index &&
            bestaetigteStirnPts[iLetzter - 1].Index != bestaetigteStirnPts[iLetzter].Index)
        {
            var geschwister = prospektiveStirnPts[iAktProspektiveStirnPts - 1];
            if (bestaetigteStirnPts[iLetzter - 1].P.Y < bestaetigteStirnPts[iLetzter].P.Y)
                bestaetigteStirnPts.Insert(iLetzter, new(geschwister.P, prospektiveStirnPts[iAktProspektiveStirnPts].Index));
            else if (bestaetigteStirnPts[iLetzter - 1].P.Y > bestaetigteStirnPts[iLetzter].P.Y)
                bestaetigteStirnPts.Add(new(geschwister.P, prospektiveStirnPts[iAktProspektiveStirnPts].Index));
        }
    }

    /// <summary>
    /// Expects points sorted so that equal Y values are adjacent. For each run, it tries the test
    /// line from the run's first X to its farthest X, and pulls the far end inwards while that line
    /// crosses an edge bar.
    /// </summary>
    private static void ZsfgMoeglichePtsAnGleichemLaengsmassLTKS(ref List<Punkt_Index> prospektiveStirnPtsSorted, ReadOnlySpan<OrthoStab> randStaebeInQuerSortiert)
    {
        var pruefLinie = new OrthoLinie(0d, 0d, 0d, false, -1);
        var pts = CollectionExts.AsSpan(prospektiveStirnPtsSorted);
        for (int i = 1; i < prospektiveStirnPtsSorted.Count; i++)
        {
            var vorgaenger = prospektiveStirnPtsSorted[i - 1];
            if (vorgaenger.P.Y != prospektiveStirnPtsSorted[i].P.Y) continue;
            int iLetzterGleicher = Punkte_.IndexLastSameKoord(pts, Punkt_Index.YKoordSelektor, i, true);
            if (iLetzterGleicher <= i) continue;
            pruefLinie.Quer = vorgaenger.P.Y;
            pruefLinie.Laengsmax = prospektiveStirnPtsSorted[iLetzterGleicher].P.X;
            pruefLinie.Laengsmin = vorgaenger.P.X;
            while (iLetzterGleicher > i)
            {
                pruefLinie.Laengsmax = prospektiveStirnPtsSorted[iLetzterGleicher].P.X;
                if (pruefLinie.SchneidetEineVon(randStaebeInQuerSortiert, out Punkt _, true)) iLetzterGleicher--;
                else
                {
                    // Once the line is clear, the points between the run's first and far point are
                    // removed starting at `i`.
                    prospektiveStirnPtsSorted.RemoveRange(i, CollectionExts.Count((IList<Punkt_Index>)prospektiveStirnPtsSorted, i, iLetzterGleicher - 1));
                    // The span is taken again so that later lookups see the shortened list.
                    pts = CollectionExts.AsSpan(prospektiveStirnPtsSorted);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Finds the other end of the same edge bar: same `Index` and X but a different Y. Returns -1
    /// if there is none.
    /// </summary>
    private static int IndexNaechstesEndesVomLTKS(Punkt_Index randstabEnde, List<Punkt_Index> endenAllerRandstaebe)
    {
        for (int i = 0; i < endenAllerRandstaebe.Count; i++)
        {
            var ende = endenAllerRandstaebe[i];
            if (ende.Index == randstabEnde.Index && ende.P.X == randstabEnde.P.X && ende.P.Y != randstabEnde.P.Y) return i;
        }
        return -1;
    }

    private static bool ZweiterIsDerIndexNaechstesEndesVomLTKS(Punkt_Index randstabEnde, Punkt_Index zweiter) =>
        zweiter.Index == randstabEnde.Index && zweiter.P.X == randstabEnde.P.X && zweiter.P.Y != randstabEnde.P.Y;

    /// <summary>
    /// Each group yields two legs, so a buffer shorter than twice the id count is replaced by a new
    /// array.
    /// </summary>
    private static Span<Linie> StabgruppenschenkelVon(ReadOnlySpan<int> relevanteSgrpIds, ReadOnlySpan<BamStabgruppe> stabgruppen, Span<Linie> puffer)
    {
        if (puffer.Length < relevanteSgrpIds.Length * 2) puffer = new Linie[relevanteSgrpIds.Length * 2];
        int anzahl = 0;
        foreach (var sgrpId in relevanteSgrpIds)
            (puffer[anzahl++], puffer[anzahl++]) = stabgruppen[sgrpId].Schenkel_minmax();
        return puffer.Slice(0, anzahl);
    }

    /// <summary>
    /// If the first mass check already passes, no cut is made and a clone is returned with
    /// `restTeppich` null.
    /// </summary>
    internal BamTeppich AbgeschnittenZurZulMasse(int iLage, out BamTeppich? restTeppich, byte massZuschlag = 0)
    {
        ListBis2<BamTeppich> versuch = default;
        double masse = Clone().CircaGesamtmasse(out var laengenkorr, out _, massZuschlag);
        restTeppich = null;
        double laenge = laengenkorr.Laenge();
        if (laenge < BamGlo.Einstell.LaengenmaszGenakt.AbsToleranz) return Clone();
        // The first cut is the length divided by the rounded-up ratio of mass to allowed mass.
        // Example: a mass of twice the allowed value puts the cut at half the length.
        double d0 = laenge / Zahlen_.Aufgerundet(masse / BamGlo.Bauteil.ZulTeppichmasse, 2, Aufrundungsstrategie.AwayFromZero);
        // A first cut outside the corrected length falls back to half the length.
        if (!laengenkorr.UmSchliesst(d0, BamGlo.Einstell.LaengenmaszGenakt.AbsToleranz)) d0 = laenge * 0.5;
        // Each failing round moves the cut by twice the bar spacing of layer `iLage`. Example: a
        // spacing of 0.15 gives a step of -0.3.
        double d1 = -2d * BamGlo.Bauteil.Grundbew[iLage].Stababstand;
        while (!MasseOk(masse, out _, out _, (TasksguenstigeToleranz<double>)0.44368965183494724, true))
        {
            versuch = TeilenBeiLaenge(d0, true);
            masse = versuch[BinaryNumSys.N0].CircaGesamtmasse(out _, out _, massZuschlag);
            d0 += d1; // Weniger abschneiden
        }
        if (versuch.Length > 0)
        {
            if (versuch.Length > 1) restTeppich = versuch[BinaryNumSys.N1];
            return versuch[BinaryNumSys.N0];
        }
        return Clone();
    }
    /// <summary>
    /// Cuts the rest again and again until a call returns no rest, so each returned piece has
    /// passed the mass check or could not be cut.
    /// </summary>
    internal List<BamTeppich> AbgeschnittenZurZulMasse(int iLage, byte massZuschlag = 0)
    {
        List<BamTeppich> rtrn = new(4);
        BamTeppich? reststueck = Clone();
        while (reststueck is not null) rtrn.Add(reststueck.AbgeschnittenZurZulMasse(iLage, out reststueck, massZuschlag));
        return rtrn;
    }

    /// <summary>
    /// With three or fewer straps, no split is made and an empty result is returned. If a
    /// collection is given, all groups are detached into it first, leaving this carpet empty.
    /// </summary>
    internal ListBis2<BamTeppich> MittigZwInnerenBaenderTeilen(int freieLfdnr, bool stossInQuerrichtungVersetzen, float stosslaenge, NichtBamBewEinerLage? kurzeStablaengenHierSammeln = null)
    {
        var BanAnz = BandAnzahl(); // z.B. 8
        if (BanAnz <= 3) // z.B. Bandanzahl 2, 3
        {
            if (kurzeStablaengenHierSammeln is not null)
            {
                BamPlattenzerlegung.SgrpnUnabhaengigVomTeppichMachen(Stabgruppen, OrtImLTKS(), Ort);
                kurzeStablaengenHierSammeln.Stabgruppen.AddRange(Stabgruppen);
                Stabgruppen.Clear();
            }
            return default;
        }
        int midInd = BanAnz >> 1; // Divisionsdurchführung mit Rundung zu -∞ 
        // The cut lies halfway between straps `midInd - 1` and `midInd`. Example: 8 straps cut
        // between straps 3 and 4, and 5 straps between 1 and 2.
        var mitte = (Bandlage(midInd - 1, float.NaN) + Bandlage(midInd, float.NaN)) * 0.5f;
        var qminmax = BamStabgruppe_.Bereich(Stabgruppen);
        // The cut line extends 1 beyond the group range at each side, so every group is crossed.
        Linie schnitt = (new(qminmax.Von - 1d, mitte, qminmax.Bis + 1d, mitte, -1));
        // The cross shift of 26 applies only when shifting is requested. The length shift is 0
        // unless the component sets a shift factor.
        Uebergreifungstosslayout<float> stoss = new(stosslaenge, stossInQuerrichtungVersetzen ? 26 : 0,
            BamGlo.Bauteil.UebergreifungsstosslaengsversatzFallszutreffend is { } versatzfaktor ? ABaunorm.LaengsabstandZweierVersatzstosse(stosslaenge, versatzfaktor.Wert) : 0f);
        return Teilen(in schnitt, in stoss, freieLfdnr, false, kurzeStablaengenHierSammeln);
    }

    internal void LueckeInLTKoordEntf() => BamStabgruppe_.LueckeInLTKoordEntf(Stabgruppen);

    /// <summary>
    /// Example: the default of 30 gives 60 plus `Bandabstand`.
    /// </summary>
    internal static float MinBreite_(float bandoffsetVomStabende = 30) => 2 * bandoffsetVomStabende + Bandabstand;

    /// <summary>
    /// Splits every group at the given cross coordinate. If no group is split, it still splits when
    /// the coordinate falls between distinct group coordinates; that scan skips the first and last
    /// interval. Otherwise a single clone is returned.
    /// </summary>
    internal ListBis2<BamTeppich> TeilenBeiLaenge(double maszEntlangLaenge, bool offsetAnpassen = true)
    {
        var neueSgrps = new List<BamStabgruppe>(Stabgruppen.Count * 2);
        for (int i = 0; i < Stabgruppen.Count; i++) neueSgrps.AddRange(Stabgruppen[i].TeilenBeimQuer(maszEntlangLaenge));
        if (neueSgrps.Count == Stabgruppen.Count)
        {
            bool maszNichtInMassstabsschnittpunkt = true;

            // Two coordinates per group, sorted ascending, with duplicates moved to the front of
            // `versch`.
            Span<double> alleMaasseInAufsteigendemFeld = stackalloc double[Stabgruppen.Count * 2];
            BamStabgruppe_.Quermasze(Stabgruppen, ref alleMaasseInAufsteigendemFeld);
            alleMaasseInAufsteigendemFeld.Sort_MoveDistinctsForward(out var versch, true); // Aufsteigend sortiert
            for (int i = 2; i < versch.Length - 1; i++)
                if (maszEntlangLaenge.IsZwischenT(versch[i - 1], versch[i])) { maszNichtInMassstabsschnittpunkt = false; break; }

            if (maszNichtInMassstabsschnittpunkt) return new(Clone());
        }
        {
            BamTeppich ninsA = Clone(), ninsB = Clone();
            var duo = new ListBis2<BamTeppich>(in ninsA, in ninsB);
            duo[BinaryNumSys.N0].Stabgruppen.Clear(); duo[BinaryNumSys.N1].Stabgruppen.Clear();
            // The margin of 1 keeps groups that end at or just past the cut on the first side.
            var maxax = maszEntlangLaenge + 1;
            for (int i = 0; i < neueSgrps.Count; i++)
            {
                var sgrpA = neueSgrps[i];
                if (sgrpA.Quermax <= maxax) duo[BinaryNumSys.N0].Stabgruppen.Add(sgrpA);
                else duo[BinaryNumSys.N1].Stabgruppen.Add(sgrpA);
            }
            AnpassungNachTeilen(in duo, offsetAnpassen, true, default);
            return duo;
        }
    }
    /// <param name="kurzeStablaengenHierSammeln"> Sammelbecken für durch den Teilungsprozess abgetrennte kurze Stablängenüberreste. </param>
    public ListBis2<BamTeppich> Teilen(in Linie schneiderImLTKS, in Uebergreifungstosslayout<float> stoss = default, int freieLfdnr = -1, bool offsetAnpassen = true, NichtBamBewEinerLage? kurzeStablaengenHierSammeln = null)
    {
        var neueSgrps = new List<BamStabgruppe>(Stabgruppen.Count * 2);
        var verschobeneSgrpIndices = new List<(int I, bool Anfang)>();
        for (int i = 0; i < Stabgruppen.Count; i++)
        {
            var sgrp = Stabgruppen[i];
            var teil = sgrp.Teilen(in schneiderImLTKS, out var ptIs, (stoss.Laenge, false));
            if (ptIs.Item1 > -1) verschobeneSgrpIndices.Add((neueSgrps.Count + ptIs.Item1, true));
            if (ptIs.Item2 > -1) verschobeneSgrpIndices.Add((neueSgrps.Count + ptIs.Item2, false));

            neueSgrps.AddRange(teil);
        }
        if (neueSgrps.Count == Stabgruppen.Count) return new ListBis2<BamTeppich>(Clone()); // Es gab überhaupt keine Teilung
        var A = Clone();
        var B = Clone();
        var duo = new ListBis2<BamTeppich>(in A, in B);
        duo[BinaryNumSys.N0].Stabgruppen.Clear(); // Zuweisung neuer Stabgruppen passiert in foreach
        duo[BinaryNumSys.N1].Stabgruppen.Clear();
        foreach (var sgrpA in neueSgrps)
        {
            // Each piece is sorted by the side of the cut line on which its midpoint lies. A point
            // on the line goes to the first carpet unless the orientation is the counter-clockwise
            // one, where the flag alone decides.
            var testPt = sgrpA.MitteLSKS();
            var seite = testPt.StandortseiteVon(in schneiderImLTKS, out bool aufOderNichtGerundeterV, default);
            bool in1 = seite == Halbebenenorientierung.VonMinXNachMaxXDannGUZS
                ? !aufOderNichtGerundeterV
                : (seite == Halbebenenorientierung.Randgerade) | aufOderNichtGerundeterV;
            duo[(BinaryNumSys)(in1 ? 0 : 1)].Stabgruppen.Add(sgrpA);
        }
        // Room for a length-staggered splice is made only for such splices, and short leftover
        // bars may go into the given collection.
        if (stoss.LaengsversetzterStoss && duo.Length > 0) ErzeugeStossPlatzUndVerlagerungenBeiTeilung(in duo, in stoss, in Ort, kurzeStablaengenHierSammeln);

        AnpassungNachTeilen(in duo, offsetAnpassen, true, default);
        WaehleTeppichb(stoss, duo);

        // Only the second carpet gets the free running number and a new label.
        if (freieLfdnr > -1)
        {
            duo[BinaryNumSys.N1].LfdNr = freieLfdnr;
            duo[BinaryNumSys.N1].Bezeichnung(true);
        }
        return duo;
    }
}
