/*
 * Checks the bar groups in Stabgruppen against spacing, diameter, mass, per-length mass and count
 * limits, and derives bars, bar positions, edge shapes and a rolling direction from them. Each
 * Check method returns null, or a report with no entries, when it finds no problem. Otherwise it
 * returns a BamTepPruefungsbericht carrying a case number, title and text, and most of these error
 * paths also set Herstellbar to false. The mass check only yields a warning. CheckMinStababstand
 * runs its own pairwise test first and hands over to CheckNormMinAbstandRandStaebe only when that
 * test found nothing. The spacing tests work on bars sorted by their Quer coordinate and read
 * shared state from BamGlo.Projekt and BamGlo.Bauteil.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Melmeren;

public sealed partial class BamTeppich : ATeppichdaten, ICloneable<BamTeppich>
{
    #region Stababstand

    /// <summary>
    /// Runs two passes. The first pass checks each group's own spacing against the building
    /// standard. The second compares neighbouring edge bars across all groups. The first report
    /// found wins, and it flags exactly two bars.
    /// </summary>
    private BamTepPruefungsbericht CheckNormMinAbstandRandStaebe()
    {
        var minAbstandToler = Stababstandpruefungsdaten().AngewendeteToleranz;
        BamTepPruefungsbericht? erg = null;
        for (int i = 0; i < Stabgruppen.Count; i++)
        {
            var gr = Stabgruppen[i];
            // Groups with a single bar have no spacing to test. The first failing group flags bar
            // positions 0 and 1 and ends the loop.
            if (gr.Stabanzahl > 1 && !BamGlo.Projekt.Baunorm.MinLichterStababstandOk(
                    new(gr.Dmsr, gr.Stababstand), false, Bool.No, out _))
            {
                erg = BamTepPruefungsbericht.NormMinLichterStababstandFehler(gr.Dmsr);
                erg.SetzeAnliegen(this, i, 0, Angelegenheitstand.Fehler);
                erg.SetzeAnliegen(this, i, 1, Angelegenheitstand.Fehler);
                break;
            }
        }
        // The edge-bar pass runs when the first pass found nothing. It also runs when the first
        // report is not an error and there is more than one group.
        if (erg == null || (!erg.IsFehler() && Stabgruppen.Count > 1))
        {
            var randi = BamStabgruppe_.Randstaebe(Stabgruppen);

            // Sorting by Quer makes array neighbours the closest bars across the width, so each
            // bar only needs to be compared with the bars directly before and after it.
            Array.Sort(randi, OrthoLinie.QuerComparison);

            int len1 = randi.Length - 1;
            for (int i = 0; i < randi.Length; i++)
            {
                OrthoStab staub = randi[i], staob;
                if (i < len1)
                {
                    staob = randi[i + 1];
                    // The required clear distance is taken at the mean diameter of the two bars.
                    // For example, diameters 12 and 16 use the standard's minimum for 14.
                    if (staob.Quer - staub.Quer < BamGlo.Projekt.Baunorm.MinLichterStababstand(
                            (staub.Dmsr + staob.Dmsr) * 0.5f, false))
                    {
                        var v = Fehlausrichtung(staub, minAbstandToler, staob);
                        if (v == null)
                        {
                            // A gap that is too small but tolerated continues with the next bar.
                            // This also skips the comparison with the previous bar for this index.
                            continue;
                        }
                        erg = v;
                        break;
                    }
                }
                if (i > 0)
                {
                    staob = randi[i - 1];
                    if (staub.Quer - staob.Quer < BamGlo.Projekt.Baunorm.MinLichterStababstand(
                            (staob.Dmsr + staub.Dmsr) * 0.5f, false) &&
                        Fehlausrichtung(staob, minAbstandToler, staub) is var v &&
                        v != null)
                    {
                        erg = v;
                        break;
                    }
                }
                // A gap that is below the standard but no larger than the tolerance, with the bars
                // not overlapping per Uebergreift, is not reported. For example, with a tolerance
                // of 5 and a required gap of 40, a gap of 3 passes and a gap of 20 fails.
                BamTepPruefungsbericht? Fehlausrichtung(
                    OrthoStab lhs, double abstandstoleranz,
                    OrthoStab rhs)
                {
                    if (rhs.Quer - lhs.Quer > abstandstoleranz || rhs.Uebergreift(lhs))
                    {
                        var ergInn = BamTepPruefungsbericht.NormMinLichterStababstandFehler((rhs.Dmsr + lhs.Dmsr) * 0.5f);
                        ergInn.SetzeAnliegen(this, rhs.Id, rhs.PlatzInGruppe,
                            Angelegenheitstand.Fehler);
                        ergInn.SetzeAnliegen(this, lhs.Id, lhs.PlatzInGruppe,
                            Angelegenheitstand.Fehler);
                        return ergInn;
                    }
                    return null;
                }
            }
        }
        // Only a report that actually names bar groups gets the error case 103 and the title, and
        // makes the object non-manufacturable.
        if (erg != null && erg.AnzStabgrpn > 0)
        {
            erg.Fall = new(Angelegenheitstand.Fehler, 103);
            erg.Titel = BamSprache.Uebersetzung(1419);
            Herstellbar = false;
        }
        return erg;
    }
    /// <summary>
    /// Returns at the first group whose diameter lies outside the tolerant ISO bounds. Returns null
    /// when every group is inside them.
    /// </summary>
    public BamTepPruefungsbericht CheckStababdmsrbereich()
    {
        Grenzwerte<float> inBewusstenGrenzen = Dmsrbereich.ISO_Tolerant;

        for (int i = 0; i < Stabgruppen.Count; i++)
        {
            BamStabgruppe gr = Stabgruppen[i];
            if (!inBewusstenGrenzen.Miteinschliesst(gr.Dmsr))
            {
                // The message shows the nominal range, either as ASTM bar numbers prefixed with
                // '#' or as ISO diameters prefixed with 'Ø'. This range is narrower than the
                // tolerant bounds used for the test itself.
                var (symbol, grenzen) = BamGlo.Imperialeinheiten ? ('#', Dmsrbereich.BarNrASTM) : ('Ø', Dmsrbereich.ISO);
                Herstellbar = false;
                return new(206,
                    BamSprache.Uebersetzung(1783,
                    [
                        BamSprache.Stabgroesse.ToZeichenfolge(),
                        new Zeichenfolge($"{symbol}{grenzen.Min}"),
                        new Zeichenfolge($"{symbol}{grenzen.Max}"),
                        Zeichenfolge.Empty
                    ]),
                    BamSprache.Stabgroesse);
            }
        }
        return null;
    }

    /// <summary>
    /// Handles a single group by checking its spacing value directly. With several groups it checks
    /// the gap between each pair of Quer-neighbour bars. When neither test finds a problem, the
    /// result comes from CheckNormMinAbstandRandStaebe.
    /// </summary>
    public BamTepPruefungsbericht CheckMinStababstand(OrthoStab[]? staebe = null, bool staebeNachQuerSortiert = false)
    {
        BamTepPruefungsbericht erg = null;
        Toleranzschwelle<double> pDings = Stababstandpruefungsdaten();
        if (Stabgruppen.Count == 1)
        {
            var stabaGr = Stabgruppen[0];
            // Fewer than two bars means there is no spacing at all, so even the edge-bar standard
            // check is skipped.
            if (stabaGr.Stabanzahl < 2)
            {
                return null;
            }
            // A spacing below the threshold flags bar positions 0 and 1 of group 0. The report is
            // finished in the common block further down.
            if (stabaGr.Stababstand < pDings.Schwelle)
            {
                erg = new();
                erg.SetzeAnliegen(this, 0, 0, Angelegenheitstand.Fehler);
                erg.SetzeAnliegen(this, 0, 1, Angelegenheitstand.Fehler);
            }
            else if (!BamGlo.Projekt.Baunorm.MinLichterStababstandOk(new(stabaGr.Dmsr, stabaGr.Stababstand), false,
                         Bool.No, out _))
            {
                // This standard failure returns at once with its own report, so it does not get
                // case 103 or the common error text.
                erg = BamTepPruefungsbericht.NormMinLichterStababstandFehler(stabaGr.Dmsr);
                Herstellbar = false;
                return erg;
            }
        }
        else
        {
            // Without supplied bars, the bars are generated in LTKS and are always unsorted, so
            // any caller flag is overridden.
            if (staebe == null)
            {
                staebe = GetStaebeImLTKS(out _, out _);
                staebeNachQuerSortiert = false;
            }
            if (staebe.Length > 1)
            {
                // Array.Sort works in place, so a caller-supplied array comes back reordered by
                // Quer.
                if (!staebeNachQuerSortiert)
                {
                    Array.Sort(staebe, OrthoLinie.QuerComparison);
                }
                OrthoStab lhs = staebe[0];
                for (var i = 1; i < staebe.Length; i++)
                {
                    var rhs = staebe[i];
                    // Only the first insufficient offset is flagged, with both bars of the pair.
                    if (lhs.VersatzZumNachfolgerIsUnzureichend(rhs, pDings))
                    {
                        erg = new();
                        erg.SetzeAnliegen(this, lhs.Id, lhs.PlatzInGruppe, Angelegenheitstand.Fehler);
                        erg.SetzeAnliegen(this, rhs.Id, rhs.PlatzInGruppe, Angelegenheitstand.Fehler);
                        break;
                    }
                    lhs = rhs;
                }
            }
        }
        // The common error text is built from number 280, the value 50 and a unit pair, and the
        // object is marked non-manufacturable.
        if (erg != null && erg.AnzStabgrpn > 0)
        {
            erg.Fall = new(Angelegenheitstand.Fehler, 103);
            erg.Titel = BamSprache.Uebersetzung(1419);
            erg.Text = Aufgabenbericht.ErrorInfo(280,
                50d,
                Einheiten.LaengeneinheitStufePaar(iStufe: 1));
            Herstellbar = false;
        }
        else
        {
            // When no report names a group, including the case of zero or one bar in LTKS, the
            // standard edge-bar check decides the result.
            return CheckNormMinAbstandRandStaebe();
        }
        return erg;
    }

    /// <summary>
    /// Compares every unordered pair of groups once. Four groups give six pairs. The method returns
    /// false on the first pair that fails.
    /// </summary>
    public static bool MinStababstandOK(List<BamStabgruppe> teppich)
    {
        for (var i = 0; i < teppich.Count; i++)
        {
            BamStabgruppe t1 = teppich[i];
            for (var j = i + 1; j < teppich.Count; j++)
            {
                BamStabgruppe next = teppich[j];
                // A pair also fails when any value of the returned result, read as a tuple, equals
                // false.
                if (!MinZwischenstababstandOK(t1, next, out var eins,
                        Vorgangssteuerung.Abbrechen) || Itemsgruppen.AnyEquals_(eins.AsTuple(), false))
                {
                    return false;
                }
            }
        }
        return true;
    }
    #endregion

    /// <summary>
    /// Adds band mass, bar mass and roll support part mass into one total. When the limits are
    /// exceeded it returns a warning report, and it does not change Herstellbar.
    /// </summary>
    private BamTepPruefungsbericht CheckMasse(OrthoStab[] staebe, double masseStaebe = -1.0, OrthoBand[] baender = null,
        bool setGesamtMasse = true)
    {
        baender ??= GetBands(staebe, true, false, false, default);
        var bands = baender.AsSpan();
        // A value of -1.0 means that the caller did not supply a bar mass, so it is computed from
        // the bars.
        if (masseStaebe == -1.0)
        {
            masseStaebe = Bewehrungsmasse<OrthoStab>(staebe);
        }
        var masse = bands.MasseKg(out _, out _)
                    + masseStaebe
                    + bands.RollenstuetzteilMasseKg(BamGlo.Projekt, out _);
        if (setGesamtMasse)
        {
            TotaleMasse = masse;
        }
        if (!MasseOk(masse, out string text, out ushort nr))
        {
            return new()
            {
                Fall = new(Angelegenheitstand.Warnung, nr),
                Titel = BamSprache.Uebersetzung(1721),
                Text = text
            };
        }
        return null;
    }

    /// <summary>
    /// Checks the total mass first and the mass per metre only when the total passes, so errNr is
    /// 0, 1201 or 1204. Success is signalled by errTxt staying null.
    /// </summary>
    internal bool MasseOk(double masse, out string errTxt, out ushort errNr,
        TasksguenstigeToleranz<double> toleranzKgProMtrRolllaenge = default,
        bool pauschalBeiRollenmasse = false)
    {
        errNr = 0;
        errTxt = null;
        // The per-metre tolerance is scaled by 1610 × 0.001. A tolerance of 10 therefore raises
        // the limit by 16.1.
        if (masse > BamGlo.Bauteil.ZulTeppichmasse + toleranzKgProMtrRolllaenge.Tolerance * 1610 * 0.001)
        {
            var einh = " kg";
            var faktor = 1f;
            Span<char> zL = stackalloc char[36];
            if (BamGlo.Imperialeinheiten)
            {
                einh = " lb";
                // In imperial mode both numbers are shown in pounds. For example, 2000 kg appears
                // as 4409.25 lb.
                faktor = 2.2046227f;
            }
            errTxt = BamSprache.Uebersetzung(289,
            [
                new Zeichenfolge($"{(masse * faktor).Round(2).ToSpanEN(zL)}{einh}"),
                new Zeichenfolge($"{(BamGlo.Bauteil.ZulTeppichmasse * faktor).Round(2).ToSpanEN(zL)}{einh}")
            ]);
            errNr = 1201;
        }
        else
        {
            var toleranzKgProMtrRolllaenge1 = toleranzKgProMtrRolllaenge;
            // With pauschalBeiRollenmasse set, the whole mass is spread over the width. Otherwise
            // the densest longitudinal window across all groups decides the result.
            if (pauschalBeiRollenmasse
                    ? !RollenmasseProMLaengeOK(masse, out var rollenmasseKgProLaengeM,
                        toleranzKgProMtrRolllaenge1)
                    : !RollenmasseProMlenOk(out rollenmasseKgProLaengeM, toleranzKgProMtrRolllaenge1))
            {
                string einh = "kg/m";
                float faktor = 1;
                Span<char> zL = stackalloc char[36];
                if (BamGlo.Imperialeinheiten)
                {
                    einh = "lb/ft";
                    // In imperial mode the per-metre values are converted with this factor and
                    // shown as lb/ft.
                    faktor = 0.6719527f;
                }
                errTxt = BamSprache.Uebersetzung(1735,
                [
                    new Zeichenfolge($"{(rollenmasseKgProLaengeM * faktor).Round(2).ToSpanEN(zL)} {einh}"),
                    new Zeichenfolge($"{(BamGlo.Bauteil.ZulRollenmasseProMlen * faktor).Round(2).ToSpanEN(zL)} {einh}")
                ]);
                errNr = 1204;
            }
        }
        return errTxt == null;
    }
    /// <summary>
    /// Breite() is in millimetres and is converted to metres. For example, 1200 kg over a width of
    /// 2400 mm gives 500 kg/m.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private bool RollenmasseProMLaengeOK(double masseKg, out double rollenmasseKgProLaengeM,
        TasksguenstigeToleranz<double> toleranz = default)
    {
        rollenmasseKgProLaengeM = masseKg / (Breite() * 0.001);
        return rollenmasseKgProLaengeM <= BamGlo.Bauteil.ZulRollenmasseProMlen + toleranz.Tolerance;
    }
    /// <summary>
    /// "Total continuous weight per unit length" is enough to abort immediately if not met
    /// </summary>
    /// <returns><see langword="false"/> if failed</returns>
    public bool RollenmasseProMlenOk(out double rollenmasseProMlen,
        TasksguenstigeToleranz<double> toleranz = default)
    {
        // With no groups there is no mass, so the check passes and reports 0.
        if (Stabgruppen.Count < 1)
        {
            rollenmasseProMlen = 0;
            return true;
        }
        switch (Stabgruppen.Count)
        {
            // A single rectangular group has one uniform cross-section, so its whole mass over
            // Breite() is enough.
            case 1 when Stabgruppen[0].IsRechteckig():
                return RollenmasseProMLaengeOK(Stabgruppen[0].MasseKg(), out rollenmasseProMlen, toleranz);
        }
        // Each group contributes four longitudinal coordinates, which are written through the ref
        // index.
        Span<double> points = stackalloc double[Stabgruppen.Count * 4];
        Index pointsLen = 0;
        for (int i = 0; i < Stabgruppen.Count; i++)
        {
            Stabgruppen[i].SetzeLaengs(ref points, ref pointsLen);
        }
        // The coordinates are sorted and reduced to distinct values. Each consecutive pair of
        // these values bounds a window in which the set of cut groups stays constant.
        _= CollectionExts.Sort_MoveDistinctsForward(points, out var distincts,
            false/*this method considers groups, no applying of special logic*/);
        var currMaxRollenmasseProMlen = -1.0;
        var bMax = BamGlo.Bauteil.ZulRollenmasseProMlen + toleranz.Tolerance;
        // For example, windows of 0–1000 mm holding 300 kg and 1000–3000 mm holding 400 kg give
        // 300 kg/m and 200 kg/m, so the maximum is 300 kg/m.
        for (var i_ = 1; i_ < distincts.Length; i_++)
        {
            Range wndEckpunkte = new(distincts[i_ - 1], distincts[i_]);
            double masseKgKonstanterQuerkeilQuerschnitt = 0;
            for (int i = 0; i < Stabgruppen.Count; i++)
            {
                Stabgruppen[i].SchneidenInQuerRichtDurch(in wndEckpunkte, out BamStabgruppe[]? transientes);
                if (transientes != null)
                {
                    masseKgKonstanterQuerkeilQuerschnitt += BamStabgruppe_.GesamtmasseKg(transientes);
                }
            }
            // The window length is converted from millimetres to metres before dividing.
            rollenmasseProMlen = masseKgKonstanterQuerkeilQuerschnitt / (wndEckpunkte.Betrag() * 0.001);
            if (rollenmasseProMlen > bMax)
            {
                return false;
            }
            // On failure, the out value holds the offending window's density. On success, it holds
            // the largest density found.
            if (rollenmasseProMlen > currMaxRollenmasseProMlen)
            {
                currMaxRollenmasseProMlen = rollenmasseProMlen;
            }
        }
        // With fewer than two distinct coordinates no window exists, and the method returns true
        // with -1.
        rollenmasseProMlen = currMaxRollenmasseProMlen;
        return true;
    }

    internal static bool RandIsAusrollbar(Span<Punkt_Index> randstrecke, Hauptrichtung stabrichtung,
        out Punkt_Index startBeiNichtausrollbarkeit)
    {
        Index angelegenheitSuchbeginn;
        var erg = RandIsAusrollbar<Punkt_Index>(randstrecke, stabrichtung, out _, out angelegenheitSuchbeginn);
        // An invalid search index is reported as a point with index -1. Otherwise the point at
        // that index is returned.
        startBeiNichtausrollbarkeit = angelegenheitSuchbeginn.Ungueltig()
                                          ? new(default, -1)
                                          : randstrecke[angelegenheitSuchbeginn];
        return erg;
    }

    /// <summary>
    /// When a further pass is needed and the caller passed a non-null list, groups are split off
    /// one at a time from one end until Ausrollrichtung no longer asks for that pass. If splitting
    /// never helps, every group is put back and the list is left empty. Passing null disables
    /// splitting. A non-null list is replaced by a new one.
    /// </summary>
    internal Koordinatenbewegung Ausrollrichtungsauswahl(ref List<BamStabgruppe>? zumSeparierenFuerBreitNachSchmal)
    {
        if (Stabgruppen.Count == 0)
        {
            return Koordinatenbewegung.Konstante;
        }
        var erg = Ausrollrichtung(out var zusatzablaufNötig);
        var split = erg;
        if (zusatzablaufNötig && Stabgruppen.Count > 1 && zumSeparierenFuerBreitNachSchmal != null)
        {
            zumSeparierenFuerBreitNachSchmal = new(Stabgruppen.Count / 2);
            while (Stabgruppen.Count > 1 & zusatzablaufNötig)
            {
                // The end to split from is fixed by the first result, split, and not by later
                // results. With Ab the last group is removed, otherwise the first.
                Index ix =
                    split == Koordinatenbewegung.Ab ? Stabgruppen.Count - 1 : 0;
                zumSeparierenFuerBreitNachSchmal.Add(Stabgruppen[ix]);
                Stabgruppen.RemoveAt(ix);
                erg = Ausrollrichtung(out zusatzablaufNötig);
            }
            // With one group left, the direction is evaluated once more before giving up.
            if (zusatzablaufNötig && Stabgruppen.Count == 1)
            {
                erg = Ausrollrichtung(out zusatzablaufNötig);
            }
            // The removed groups are restored in reverse removal order. For example, [A,B,C,D]
            // with Ab removes D and then C, reverses [D,C] to [C,D], and appends it to get
            // [A,B,C,D] again.
            if (zusatzablaufNötig)
            {
                erg = split;
                zumSeparierenFuerBreitNachSchmal.Reverse();
                if (split == Koordinatenbewegung.Ab)
                {
                    Stabgruppen.AddRange(zumSeparierenFuerBreitNachSchmal);
                }
                else
                {
                    Stabgruppen.PrependRange(zumSeparierenFuerBreitNachSchmal);
                }

                zumSeparierenFuerBreitNachSchmal.Clear();
            }
        }
        // The chosen direction is inverted when PlusRichtung is set, unless it is Konstante.
        if (erg == Koordinatenbewegung.Konstante || !PlusRichtung)
        {
            return erg;
        }
        return Enum_.Umgekehrt(erg);
    }
    #region Pruefroutinen
    /// <summary>
    /// Flags the first group whose longitudinal extent, in LTKS, reaches beyond the edge taper at
    /// either end. The same report object is returned in both cases, so callers must test
    /// IsProblemlos.
    /// </summary>
    internal BamTepPruefungsbericht CheckInnereStabgruppeHerausragenLTKS()
    {
        var fehlreport = new BamTepPruefungsbericht();
        Trapez hirnRandTaper = ReprHirnRandTaperShapeLTKS();
        for (int i = 0; i < Stabgruppen.Count; i++)
        {
            var stabaGruppe = Stabgruppen[i];
            // The group's largest longitudinal end on either Quer edge is compared with the
            // taper's largest end, and the smallest start with the taper's smallest start.
            if (Math.Max(stabaGruppe.LaengsmaxQmin, stabaGruppe.LaengsmaxQmax)
                > Math.Max(hirnRandTaper.LaengsmaxQmin, hirnRandTaper.LaengsmaxQmax) ||
                Math.Min(stabaGruppe.LaengsminQmin, stabaGruppe.LaengsminQmax)
                < Math.Min(hirnRandTaper.LaengsminQmin, hirnRandTaper.LaengsminQmax))
            {
                // The bar position -1 is passed, and the loop stops after the first group that
                // protrudes.
                fehlreport.SetzeAnliegen(this, i, -1, Angelegenheitstand.Fehler);
                break;
            }
        }
        if (!fehlreport.IsProblemlos())
        {
            fehlreport.Fall = new(Angelegenheitstand.Fehler, 1101);
            fehlreport.Titel = nameof(CheckInnereStabgruppeHerausragenLTKS);
            fehlreport.Text = BamSprache.Uebersetzung(610);
            return fehlreport;
        }

        return fehlreport;
    }
    #endregion
    /// <summary>
    /// Uses the project's length tolerance when no comparer is set. Without a bar list, positions
    /// are derived from the groups themselves.
    /// </summary>
    public List<Stabposition> StabpositionenGenerieren(List<OrthoStab> staebe = null, CircaGleichheit<double, double> laengenvergleichZurPositionierung = default)
    {
        if (laengenvergleichZurPositionierung.RechnerIsNull)
        {
            laengenvergleichZurPositionierung = BamGlo.Projekt.StabpositionLaengentoleranzGR();
        }
        if (staebe == null)
        {
            BamStabgruppe_.OrthoStaebe(Stabgruppen, laengenvergleichZurPositionierung, out List<Stabposition>? staebeFR);
            return staebeFR;
        }
        return Stabposition.Generieren(staebe, laengenvergleichZurPositionierung, out _);
    }

    public OrthoStab[] GetStaebe()
    {
        return BamStabgruppe_.OrthoStaebe(Stabgruppen);
    }
    public OrthoStab[] GetStaebe(out double masseBew, out List<Stabposition> barPos)
    {
        masseBew = BamStabgruppe_.GesamtmasseKg(Stabgruppen);
        return BamStabgruppe_.OrthoStaebe(Stabgruppen, BamGlo.Projekt.StabpositionLaengentoleranzGR(), out barPos);
    }

    /// <summary>
    /// Bars are generated from the groups and then converted to LTKS in place before being
    /// returned.
    /// </summary>
    public OrthoStab[] GetStaebeImLTKS()
    {
       OrthoStab[] erg = BamStabgruppe_.OrthoStaebe(Stabgruppen);

        BamStabgruppe_.StaebeZuLTKS(erg);

        return erg;
    }
    public OrthoStab[] GetStaebeImLTKS(out double masseBew, out List<Stabposition> barPos)
    {
       OrthoStab[] erg = BamStabgruppe_.OrthoStaebe(Stabgruppen, BamGlo.Projekt.StabpositionLaengentoleranzGR(), out barPos);
        masseBew = BamStabgruppe_.GesamtmasseKg(Stabgruppen);

        BamStabgruppe_.StaebeZuLTKS(erg);

        return erg;
    }

    public Stab3D[] GetProdStaebe(out double masseBew, bool pxml, out Teppichdaten elemDaten)
    {
        return BamStabgruppe_.ProdBars(Stabgruppen, out elemDaten, out masseBew, pxml);
    }
    public OrthoStab[] ProdStaebe(out double masseBew, bool pxml, out double teppichBreite)
    {
        return BamStabgruppe_.ProdStaebe(Stabgruppen, out _, out teppichBreite, out masseBew, pxml);
    }
    public OrthoStab[] ProdStaebe(out double masseBew, bool pxml, out Stabmaszen[] zusammenstellungNachDmsr, out double teppichBreite)
    {
        return BamStabgruppe_.ProdStaebe(Stabgruppen, out zusammenstellungNachDmsr, out teppichBreite, out masseBew, pxml);
    }
    #region LTKS
    /// <summary>
    /// With both edges constant the result is true. Otherwise the edge directions, or when needed
    /// the taper's base lengths, give a sign, fakBreite, which is compared with the sign derived
    /// from PlusRichtung.
    /// </summary>
    private bool BreitNachSchmalVomXmin(Koordinatenbewegung richtObererRand, Koordinatenbewegung richtUntererRand, Trapez hirnRandTaper = null)
    {
        if (richtObererRand == Koordinatenbewegung.Konstante && richtUntererRand == Koordinatenbewegung.Konstante)
        {
            return true;
        }
        // In the plus direction the roles of the upper and lower edges are swapped before the
        // table below is applied.
        if (PlusRichtung)
        {
            (richtObererRand, richtUntererRand) = (richtUntererRand, richtObererRand);
        }
        short fakBreite;
        if (richtObererRand == Koordinatenbewegung.Ab && richtUntererRand == Koordinatenbewegung.Auf)
        {
            fakBreite = 1;
        }
        else if (richtObererRand == Koordinatenbewegung.Auf && richtUntererRand == Koordinatenbewegung.Ab)
        {
            fakBreite = -1;
        }
        else if (richtObererRand == Koordinatenbewegung.Ab && richtUntererRand == Koordinatenbewegung.Konstante)
        {
            fakBreite = 1;
        }
        else if (richtObererRand == Koordinatenbewegung.Auf && richtUntererRand == Koordinatenbewegung.Konstante)
        {
            fakBreite = -1;
        }
        else if (richtObererRand == Koordinatenbewegung.Konstante && richtUntererRand == Koordinatenbewegung.Auf)
        {
            fakBreite = 1;
        }
        else if (richtObererRand == Koordinatenbewegung.Konstante && richtUntererRand == Koordinatenbewegung.Ab)
        {
            fakBreite = -1;
        }
        else
        {
            // This branch handles the remaining combinations, such as both edges Ab or both Auf.
            // Here the lengths of the two base sides of the taper decide the result.
            hirnRandTaper ??= ReprHirnRandTaperShape();
            double kurz = hirnRandTaper.Grundseitenlaenge(true)
                , lang = hirnRandTaper.Grundseitenlaenge(false);
            // Base sides within 50 of each other count as equal. For example, 1000 and 1030 give
            // true.
            if (Math.Abs(lang - kurz) <= 50)
            {
                return true;
            }

            if (PlusRichtung && kurz < lang)
            {
                fakBreite = 1;
            }
            else if (!PlusRichtung && kurz > lang)
            {
                fakBreite = 1;
            }
            else
            {
                fakBreite = -1;
            }
        }
        return Logikstatus_.NonzeroSign(PlusRichtung) == fakBreite;
    }
    internal static bool AussenTrapezFastRechteckig(Trapez hirnRandTaper)
    {
        return hirnRandTaper.IsRechteckig();
    }
    internal bool AussenTrapezFastRechteckig(OrthoStab[]? randStaebeLTKS_QuerSortiert = null)
    {
        return AussenTrapezFastRechteckig(ReprHirnRandTaperShape(randStaebeLTKS_QuerSortiert));
    }
    /// <summary>
    /// Requires at least one edge bar, because First and Last are read. A supplied array must
    /// already be sorted by Quer, since its first and last bars give yMin and yMax.
    /// </summary>
    internal Trapez ReprHirnRandTaperShape(OrthoStab[]? randStaebeInQuerSortiert = null)
    {
        if (randStaebeInQuerSortiert == null)
        {
            randStaebeInQuerSortiert = BamStabgruppe_.Randstaebe(Stabgruppen);

            randStaebeInQuerSortiert.Sort(OrthoLinie.QuerComparison);
        }
        double yMin = randStaebeInQuerSortiert.First().Quer;
        double yMax = randStaebeInQuerSortiert.Last().Quer;
        List<OrthoStab> unterern = new List<OrthoStab>();
        List<OrthoStab> oberern = new List<OrthoStab>();
        foreach (OrthoStab stab in randStaebeInQuerSortiert)
        {
            // Bars within 400 of the lowest or highest Quer form the lower and upper edge. When
            // the whole span is under 400, a bar belongs to both edges.
            if (Math.Abs(stab.Quer - yMin) < 400)
            {
                unterern.Add(stab);
            }

            if (Math.Abs(yMax - stab.Quer) < 400)
            {
                oberern.Add(stab);
            }
        }
        // The longitudinal bounds of each edge give the taper's Max and Min ends on that side.
        var innenhaut = unterern.Laengsgrenze(double.NaN);
        var innenhautob = oberern.Laengsgrenze(double.NaN);
        return new(yMin, yMax, innenhaut.Max, innenhaut.Min, innenhautob.Max, innenhautob.Min,
            BamLage.IsETA(ILage));
    }
    /// <param name="referenzstab">
    /// <see cref="Ablaufgrenze.Vorgaenger"/>
    ///  Referenz ist der unterste Stab ansteigend angeordnet.
    ///  <br />========<br />
    /// <see cref="Ablaufgrenze.Nachfolger"/>
    ///   desc
    /// </param>
    public static (Verlegeabstand innerhalbReferenz, double maxAbstand, double gp)
        MaxStababstandInnerhalbReferenzlaengsbereichs(ReadOnlySpan<OrthoLinie> staebe,
            Ablaufgrenze referenzstab, Anzahl<int> bisStabtiefeImReferenzlaengsbereich,
            out int anzahlAllerStaebeBisAbbruch, double defaultreturn = double.NaN)
    {
        // A non-default reference starts at the last bar and steps downward. The default starts at
        // the first bar and steps upward. The span must not be empty.
        Index eckstabNr;
        AnsonstenInkrement lz;
        if (referenzstab != default)
        {
            eckstabNr = staebe.Length - 1;
            lz = AnsonstenInkrement.Dekrement;
        }
        else
        {
            eckstabNr = 0;
            lz = AnsonstenInkrement.Inkrement;
        }

        (Grenzwerte<double> ecken, Index<AnsonstenInkrement> iTaperEck) eck =
            (staebe[eckstabNr].Laengsgrenze(), new(lz, eckstabNr));
        return MaxStababstandInnerhalbReferenzlaengsbereichs(staebe, eck,
            bisStabtiefeImReferenzlaengsbereich, out anzahlAllerStaebeBisAbbruch, defaultreturn);
    }
    #endregion

    /// <summary>
    /// Zero groups is reported first as error 205. The bar count check, error 207, can be turned
    /// off with stabanzahlChecken.
    /// </summary>
    private BamTepPruefungsbericht CheckStabgruppenanzahl(bool stabanzahlChecken = true)
    {
        if (AnzahlStabgruppen == 0)
        {
            Herstellbar = false;
            return new()
            {
                Fall = new(Angelegenheitstand.Fehler, 205),
                Titel = BamSprache.Uebersetzung(1270, "Stabgruppe"),
                Text = BamSprache.Uebersetzung(299, "Noch keine Stabgruppe vorhanden!")
            };
        }

        // The minimum of four bars is both checked and inserted into the message text.
        if (stabanzahlChecken && !BamStabgruppe_.MinTeppichstabanzahlErreicht(Stabgruppen, 4))
        {
            Herstellbar = false;
            BamTepPruefungsbericht erg = new()
            {
                Fall = new(Angelegenheitstand.Fehler, 207),
                Titel = BamSprache.Uebersetzung(662, "Stabanzahl"),
                Text = BamSprache.Uebersetzung<short>(1854, [4])
            };
            return erg;
        }
        return null;
    }
}
