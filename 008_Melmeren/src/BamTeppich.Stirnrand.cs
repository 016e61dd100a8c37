/*
 * Collects a mat's bars from its bar groups, searches a band offset that passes the band checks,
 * and derives the contour points at the mat's ends. StaebeSammeln yields the bars, the edge bars
 * and a copy sorted across the mat. BandoffsetSuchen consumes these, stepping the offset and
 * storing the chosen one in Bandoffset0. The contour helpers prune sunk edge bars, build head-edge
 * polylines, collect end points and fix four-point windows. They share ignore lists passed by ref,
 * so ids added by one call are skipped by later ones. Nested static classes hold diameter limits
 * and mass tolerances.
 */
#pragma warning disable CS8618 // Nicht NULL-fähiges Feld muss beim Beenden des Konstruktors einen Wert enthalten. Erwägen Sie die Deklaration als Nullable.
using LinkDotNet.StringBuilder;
using Microsoft.Extensions.Logging;
using System.Buffers;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using static Melmeren.BamTeppich;
using static Melmeren.BamTeppich_;
using JsonNames = System.Text.Json.Serialization.JsonPropertyNameAttribute;
namespace Melmeren
{
    public sealed partial class BamTeppich : ATeppichdaten, ICloneable<BamTeppich>
    {
        internal static Span<OrthoStab> StaebeSammeln(List<BamStabgruppe> Stabgruppen, out Span<OrthoStab> inQuerSortierteSammlung, out Span<OrthoStab> randstaebe, Span<OrthoStab> pufferStaebe = default, Span<OrthoStab> pufferInQuerSortierteSammlung = default, Span<OrthoStab> pufferRandstaebe = default)
        {
            var fundStaebe = BamStabgruppe_.Staebe_NurRaenderBeiRechteckigem(Stabgruppen, out var unpassbarRechteckigVollkommenSchraeg, out randstaebe, 1, pufferStaebe, pufferRandstaebe, 0.000001);
            // The caller's buffer is reused when it is long enough, otherwise a new array is
            // allocated. For example, a buffer of 10 with 6 bars yields its first 6 slots.
            inQuerSortierteSammlung = pufferInQuerSortierteSammlung.Length >= fundStaebe.Length ? pufferInQuerSortierteSammlung.Slice(0, fundStaebe.Length) : new OrthoStab[fundStaebe.Length];
            fundStaebe.CopyTo(inQuerSortierteSammlung);
            // Only the copy is sorted; the returned span keeps the order from
            // Staebe_NurRaenderBeiRechteckigem.
            inQuerSortierteSammlung.Sort(OrthoLinie.QuerComparison);
            return fundStaebe;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        BamTepPruefungsbericht BandoffsetSuchen(Span<OrthoStab> bars, Span<OrthoStab> randstaebe, Span<OrthoStab> inQuerSortierteStaebe, ref OrthoBand[] bands, string bandStatusAlleAktiv, float deltaOffset1, Angelegenheitstand fallbehandlungMinBandoffsetVomStabende, BamTepPruefungsbericht berichtpuffer)
        {
            // The search starts at the current Bandoffset0 and grows by deltaOffset1 while the
            // value stays within Bandoffset.ErstesInnenextreme.
            var bandoffsetLaufvariable = (float)Bandoffset0;
            BamTepPruefungsbericht result = null;
            float erstesTeppichoffset = float.NaN;
            while (Bandoffset.ErstesInnenextreme.Miteinschliesst(bandoffsetLaufvariable))
            {
                bands = GetBands(inQuerSortierteStaebe, false, true, false, (bandoffsetLaufvariable, true));
                // Edge bars are checked first, then all bars with the report buffer, and the width
                // check runs only if both report no error. A false width check accepts the current
                // offset and ends the loop. A true result only records the first such offset, and
                // the search continues.
                if (Validierung.IsNullOrKeinFehler(result = Check2Bands(ref bands, randstaebe, bandStatusAlleAktiv, fallbehandlungMinBandoffsetVomStabende)))
                    if (Validierung.IsNullOrKeinFehler(result = Check2Bands(ref bands, bars, bandStatusAlleAktiv, fallbehandlungMinBandoffsetVomStabende, berichtpuffer)))
                        if (BreitenpassbarkeitAnMaschPruefen(bandoffsetLaufvariable))
                            erstesTeppichoffset = float.IsNaN(erstesTeppichoffset) ? bandoffsetLaufvariable : erstesTeppichoffset;
                        else
                        {
                            Herstellbar = true;
                            break;
                        }
                bandoffsetLaufvariable += deltaOffset1;
            }
            // If the loop ended without accepting, the first recorded offset is used. If
            // Herstellbar was already true on entry, this step is skipped and the value left after
            // the loop stands.
            if (!Herstellbar)
                if (!float.IsNaN(erstesTeppichoffset))
                {
                    Herstellbar = true;
                    bandoffsetLaufvariable = erstesTeppichoffset;
                }
            // Bandoffset0 is overwritten in every case. When nothing passed, it holds the first
            // value past the range.
            Bandoffset0 = Bandoffset0.NeuesMit(bandoffsetLaufvariable);

            // This is the report of the last check actually run. It is null if the loop body never
            // executed.
            return result;
        }

        internal static void VersenkteRandstaebeEntfernen(ref List<OrthoStab> randStaebe, bool max, ref List<Index<int>> ignorierteRandStaebe)
        {
            // Index 0 is never removed. After a removal, i stays put so the element shifted into
            // position i is tested again.
            for (var i = 1; i < randStaebe.Count;)
            {
                var v1 = randStaebe[i];
                if (StabInVersenkterStellungZwFremdenNachbarnLTKS(max, randStaebe, i, out var zuIgnorieren))
                {
                    // A single sunk bar is always removed, but its id is recorded only when the
                    // helper asks for it.
                    if (zuIgnorieren)
                        ignorierteRandStaebe.Add(v1.Identifizierung);
                    randStaebe.RemoveAt(i);
                }
                else if (SchmaleSgrpInVersenkterStellungLTKS(max, CollectionExts.AsSpan(randStaebe), i))
                {
                    // A narrow sunk group removes the bar at i and its successor, and records both
                    // ids.
                    var i1 = i + 1;
                    ignorierteRandStaebe.Add(v1.Identifizierung);
                    ignorierteRandStaebe.Add(randStaebe[i1].Identifizierung);
                    randStaebe.RemoveRange(i, 2);
                }
                else
                    i++;
            }
        }

        internal static List<Punkt_Index> Hirnrandknoten(bool max, List<OrthoStab> randStaebe, Func<OrthoLinie, Punkt> punktSelektor, ref List<Index<int>> ignorierteRandStaebe, Func<OrthoLinie, double> laengsSelektor)
        {
            // The polyline runs from the start index to the end index returned by the two LTKS
            // helpers, and the start bar is always the first vertex.
            var erstdefiniert = StartIndexHirnRandLTKS(max, randStaebe);
            int i = erstdefiniert;
            var vertexe = new List<Punkt_Index>(randStaebe.Count);
            vertexe.Add(new Punkt_Index(punktSelektor(randStaebe[i]), randStaebe[i].Id));
            // The direction of the first step is the reference for the change test below.
            var oldRechtsowieId = RandRichtVonRecht(laengsSelektor(randStaebe[i]), laengsSelektor(randStaebe.Next(i, true)));
            var letztdefiniert = EndIndexHirnRandLTKS(max, randStaebe);
            var q = randStaebe.NextIndex(i, true);
            for (; q < randStaebe.Count; q++)
            {
                if (q > letztdefiniert) break;
                var current = randStaebe[q];

                var ptsHilfsstabInNominanz = randStaebe[i];
                var rechtsowieId = RandRichtVonRecht(laengsSelektor(ptsHilfsstabInNominanz), laengsSelektor(current));
                // A skip is considered only when the direction of the new step differs from the old
                // step.
                if (rechtsowieId != oldRechtsowieId)
                {
                    // A bar is dropped and recorded as ignored when a rising step is followed by a
                    // lower value, or a falling step by a higher one. The reference i then stays
                    // at the last kept bar. Other directions always keep the bar.
                    var sollIgnorieren = true;
                    if (oldRechtsowieId == Koordinatenbewegung.Auf)
                        sollIgnorieren = laengsSelektor(current) >= laengsSelektor(ptsHilfsstabInNominanz);
                    else if (oldRechtsowieId == Koordinatenbewegung.Ab)
                        sollIgnorieren = laengsSelektor(current) <= laengsSelektor(ptsHilfsstabInNominanz);
                    if (!sollIgnorieren)
                    {
                        ignorierteRandStaebe.Add(current.Identifizierung);
                        continue;
                    }
                }
                // The previously kept bar becomes a vertex only now, and never twice for the start
                // bar, which was added before the loop.
                if (i != erstdefiniert)
                    vertexe.Add(new Punkt_Index(punktSelektor(ptsHilfsstabInNominanz), ptsHilfsstabInNominanz.Id));
                i = q;
                oldRechtsowieId = rechtsowieId;
            }
            // The last kept bar is added unless it sits directly before q.
            if (q - i != 1)
                vertexe.Add(new Punkt_Index(punktSelektor(randStaebe[i]), randStaebe[i].Id));
            var letzterpt = vertexe.Last();
            // The end-index bar closes the polyline unless it already equals the last vertex. The
            // step below guarantees at least two vertices by appending the list's last bar.
            if (!letzterpt.P.Equals(punktSelektor(randStaebe[letztdefiniert])))
                vertexe.Add(new Punkt_Index(punktSelektor(randStaebe[letztdefiniert]), randStaebe[letztdefiniert].Id));
            if (vertexe.Count == 1)
                vertexe.Add(new Punkt_Index(punktSelektor(randStaebe.Last()), randStaebe.Last().Id));
            return vertexe;
        }

        internal static Index Partnerindex(Span<OrthoStab> randStaebeInQuerSortiert, Index anfangstabDerSgrp, bool versenkstellungDerRandstaebeGgfEinzelnPruefen)
        {
            OrthoStab aSt = randStaebeInQuerSortiert[anfangstabDerSgrp];
            Index i1 = anfangstabDerSgrp + 1;
            // The partner is the next bar with the same Id, and the adjacent one is tried first.
            if (aSt.Id == randStaebeInQuerSortiert[i1].Id)
                return i1;
            else if (versenkstellungDerRandstaebeGgfEinzelnPruefen)
            {
                var exclLetzterIndex = randStaebeInQuerSortiert.Length - 1;
                // The scan starts two after the start and stops before the last element, so the
                // last bar is never examined. For example, with length 6 and start 1 it checks 3
                // and 4. Without a match it returns the adjacent index.
                for (int i = (int)(anfangstabDerSgrp + 2); i < exclLetzterIndex; i++)
                {
                    if (aSt.Id == randStaebeInQuerSortiert[i].Id)
                        return i;
                }
            }
            return i1;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static bool ProbeImGemeinsamenLaengsbereich((double, double) probelaengs, OrthoStab grenzedavor, OrthoStab grenzedanach)
        {
            // An empty intersection of both bars' lengthwise ranges is signalled by NaN in Von.
            var bereichLSKS = Range.Schnittmenge(grenzedavor.Laengsbereich(), grenzedanach.Laengsbereich(), double.NaN);
            if (double.IsNaN(bereichLSKS.Von))
                return false;
            // The first value is tested with UmSchliesst and the second with Miteinschliesst.
            return bereichLSKS.UmSchliesst(probelaengs.Item1) && bereichLSKS.Miteinschliesst(probelaengs.Item2);
        }

        internal static void SchraegkantenAufMitteRuecken(Span<Punkt_Index> vertexe, ReadOnlySpan<BamStabgruppe> stabgruppen)
        {
            // Vertices form a closed ring: the first edge runs from the last vertex to vertex 0.
            // pt1 and pt2 are refs, so moved points are written back and seen by the next edge.
            for (int i = 0, previ = vertexe.Length - 1; i < vertexe.Length; previ = i++)
            {
                ref var pt1 = ref vertexe[previ];
                ref var pt2 = ref vertexe[i];
                if (pt1.Index == pt2.Index) continue;
                else if (pt1.P.Y == pt2.P.Y) continue;
                else if (pt1.P.X == pt2.P.X) continue;
                // Only diagonal edges between different groups are considered. Both ends move to
                // the mean X and keep their Y, so (0,10)–(100,20) becomes (50,10)–(50,20).
                var mid = (pt1.P.X + pt2.P.X) / 2;
                var sgr1 = stabgruppen[pt1.Index];
                var sgr2 = stabgruppen[pt2.Index];
                // The move is skipped when the midpoint lies in either group's cross range or when
                // a neighbouring edge is not horizontal. Each vertex Index must be a valid
                // position in stabgruppen.
                if (sgr1.QuerBereich().Miteinschliesst(mid)) continue;
                else if (sgr2.QuerBereich().Miteinschliesst(mid)) continue;
                else if (previ > 0 && vertexe[previ - 1].P.Y != pt1.P.Y) continue;
                else if (i + 1 < vertexe.Length && pt2.P.Y != vertexe[i + 1].P.Y) continue;
                pt1 = new(new Punkt(mid, pt1.P.Y), pt1.Index);
                pt2 = new(new Punkt(mid, pt2.P.Y), pt2.Index);
            }
        }

        /// <param name="stabgruppen">Achtung: <see cref="BamStabgruppe.Id"/> wird überschrieben.</param>
        internal static void StabgruppenIdsSetzen(Span<BamStabgruppe> stabgruppen, ReadOnlySpan<int> grpIds)
        {
            // Ids are assigned by position for grpIds.Length entries. Extra groups keep their Ids,
            // and stabgruppen must be at least that long.
            for (int i = 0; i < grpIds.Length; i++)
                stabgruppen[i].Id = grpIds[i];
        }

        internal static void EntarteteRechteckeBeheben(Span<Punkt_Index> stirnknoten, Orientierung urspruenglicheStrecke, double laengstoleranz = 1)
        {
            Span<Punkt> pkete = stackalloc Punkt[4];
            // Windows of four consecutive points are tested while b+3 is in range; with 6 points,
            // b is at most 2.
            for (int b = 0; b + 4 - 1 < stirnknoten.Length;)
            {
                pkete[0] = stirnknoten[b].P;
                pkete[1] = stirnknoten[b + 1].P;
                pkete[2] = stirnknoten[b + 2].P;
                pkete[3] = stirnknoten[b + 3].P;
                var rechteckig = Rechteck.IsRechteckig(pkete, laengstoleranz, out var entartung);
                if (!entartung.Ungueltig())
                {
                    // The two reported positions are swapped in stirnknoten itself. The
                    // orientation test below uses pkete, which still holds the points as read
                    // before the swap.
                    stirnknoten.Swap(b + (int)entartung.Start, b + (int)entartung.End);
                    if (Polygonzug.Orientation(pkete, Orientierung.Kollinear) == urspruenglicheStrecke)
                        Rechteck.AnSymmetrieachseSpiegeln(stirnknoten.Slice(b, 4), false);
                }
                // A rectangular window is consumed whole; otherwise the window slides by one.
                b = rechteckig ? b + 4 : b + 1;
            }
        }

        internal static List<Punkt_Index> StirnpunkteSammeln(Span<OrthoStab> randStaebeInQuerSortiert, Span<Linie> npKanten, ReadOnlySpan<Punkt_Index> hirnRandMax, ref List<Index<int>> idZuIgnorePmax, ReadOnlySpan<Punkt_Index> hirnRandMin, ref List<Index<int>> idZuIgnorePmin, double toleranzPunktAnLinie)
        {
            // The capacity estimate is two ends per bar minus the head-edge vertices, at least 2.
            // For example, 5 bars and 3+3 vertices give 4.
            var elemente = new List<Punkt_Index>(Math.Max(2, randStaebeInQuerSortiert.Length * 2 - hirnRandMax.Length - hirnRandMin.Length));
            for (int i = 0; i < randStaebeInQuerSortiert.Length; i++)
            {
                var current = randStaebeInQuerSortiert[i];
                var idDiesesStabs = current.Identifizierung;
#pragma warning disable IDE0018 // Inlinevariable deklarieren
                Punkt pmax = current.PmaxLSKS();
                // The max end is kept only if its id is not ignored and the point lies on no
                // npKanten line and on neither head-edge polyline. A narrow sunk group instead
                // adds the id to the ignore list, so later calls skip it too.
                if (!idZuIgnorePmax.Contains(idDiesesStabs))
                    if (!pmax.IsAnEinerVon(npKanten, current.Id, toleranzPunktAnLinie))
                        if (!pmax.IsAm(hirnRandMax, Streckenzugende.Offen, toleranzPunktAnLinie))
                            if (!pmax.IsAm(hirnRandMin, Streckenzugende.Offen, toleranzPunktAnLinie))
                                if (SchmaleSgrpInVersenkterStellungLTKS(true, randStaebeInQuerSortiert, i))
                                    idZuIgnorePmax.Add(idDiesesStabs);
                                else
                                    elemente.Add(new Punkt_Index(in pmax, current.Id));
                Punkt pmin = current.PminLSKS();
                // The min end follows the same rules with its own ignore list.
                if (!idZuIgnorePmin.Contains(idDiesesStabs))
                    if (!pmin.IsAnEinerVon(npKanten, current.Id, toleranzPunktAnLinie))
                        if (!pmin.IsAm(hirnRandMax, Streckenzugende.Offen, toleranzPunktAnLinie))
                            if (!pmin.IsAm(hirnRandMin, Streckenzugende.Offen, toleranzPunktAnLinie))
                                if (SchmaleSgrpInVersenkterStellungLTKS(false, randStaebeInQuerSortiert, i))
                                    idZuIgnorePmin.Add(idDiesesStabs);
                                else
                                    elemente.Add(new Punkt_Index(in pmin, current.Id));
#pragma warning restore IDE0018 // Inlinevariable deklarieren
            }
            return elemente;
        }

        /// <summary>
        /// Works like EntarteteRechteckeBeheben but for trapezoids. The first two original points of a window are
        /// remembered, so that after swapping and mirroring the four points are rotated to start at
        /// that adjacent pair.
        /// </summary>
        internal static void EntarteteTrapezeBeheben(Span<Punkt_Index> stirnknoten, Orientierung urspruenglicheStrecke, double laengstoleranz = 1)
        {
            Span<Punkt> pkets = stackalloc Punkt[4];
            for (int b = 0; b + 4 - 1 < stirnknoten.Length;)
            {
                pkets[0] = stirnknoten[b].P;
                pkets[1] = stirnknoten[b + 1].P;
                pkets[2] = stirnknoten[b + 2].P;
                pkets[3] = stirnknoten[b + 3].P;

                // The first two original entries are remembered so the window can be rotated back
                // to start at them afterwards.
                var notPresent = stirnknoten[b];
                var notPresent2nd = stirnknoten[b + 1];
                // The trapezoid test uses its own fixed tolerance 0.001, independent of
                // laengstoleranz.
                var bOk = Trapez.IsTrapezfoermigImGKS(in pkets, 0.001, out var b1);
                if (!b1.IsEmpty)
                {
                    foreach (var entartung in b1)
                        pkets.Swap((int)entartung.Start, (int)entartung.End);
                    var l0 = new Linie(pkets[0], pkets[1]);
                    if (l0.IsVertical(laengstoleranz) || (l0 = new Linie(pkets[0], pkets[3])).IsVertical(laengstoleranz))
                    {
                        var tmp = stirnknoten.Slice(b, 4);
                        // Only when an edge becomes vertical are the same swaps applied to the
                        // real slice.
                        foreach (var entartung in b1)
                            tmp.Swap((int)entartung.Start, (int)entartung.End);
                        // Mirroring happens when the orientation differs from
                        // urspruenglicheStrecke. The flag passed is whether the first two points
                        // share Y within laengstoleranz.
                        if (Polygonzug.OrientationT(tmp, Orientierung.Kollinear) != urspruenglicheStrecke)
                            Trapez.AchsengeteiltesAnSymmetrieachseSpiegeln(tmp, tmp[0].P.Y.EqualsApprox(tmp[1].P.Y, laengstoleranz));
                        var darzustellen = new Indexfolge(tmp.IndexOf(notPresent), tmp.IndexOf(notPresent2nd));
                        // If the remembered entries are neighbours in the window, the slice is
                        // rotated to begin at one of them; otherwise the order is left as is.
                        if (darzustellen.Start.Naechster(true, 4) == darzustellen.End)
                            tmp.ReorderFrom((int)darzustellen.Start);
                        else if (darzustellen.Start.Naechster(false, 4) == darzustellen.End)
                            tmp.ReorderFrom((int)darzustellen.End);
                    }
                    else
                        bOk = false;
                }
                b = bOk ? b + 4 : b + 1;
            }
        }

        internal static void VerbindbareStirnpunkteAnfuegen(ref List<Punkt_Index> stirnPtsEinerSeite, Span<OrthoStab> randStaebeInQuerSortiert, List<Punkt_Index> stirnPts, ushort laengstoleranz = 1)
        {
            // Each point is appended at most once, as soon as a segment from any point already in
            // the side list crosses no edge bar. Points appended earlier serve as anchors for
            // later ones, so the order of stirnPts matters.
            for (int i = 0; i < stirnPts.Count; i++)
            {
                var element = stirnPts[i];
                for (int j = 0; j < stirnPtsEinerSeite.Count; j++)
                {
                    Linie lineTmp;
                    var stirnpt_j = stirnPtsEinerSeite[j];
                    lineTmp = new Linie(stirnpt_j.P, element.P);
                    if (!lineTmp.SchneidetEineVon(randStaebeInQuerSortiert, out var _, (true, laengstoleranz)))
                    {
                        stirnPtsEinerSeite.Add(element);
                        // The helper may insert a preceding sibling of point i into the side list.
                        GgfProspektiverGeschwisterDavorInBestaetigteStirnPtsEinfLTKS(i, stirnPts, ref stirnPtsEinerSeite);
                        break;
                    }
                }
            }
        }

        internal static void KreuzendeStirnpunkteEntfernen(ref List<Punkt_Index> stirnPtsEinerSeite, Span<OrthoStab> randStaebeInQuerSortiert, ushort laengstoleranz = 1)
        {
            // Lists with fewer than four entries are left unchanged, and entry 0 is never removed.
            for (int i = 3; i < stirnPtsEinerSeite.Count;)
            {
                // Two consecutive points with equal Y are swapped when the later one is nearer in
                // X to the point two back. For example, with X=0 two back, (10,5) and (4,5) are
                // swapped.
                if (stirnPtsEinerSeite[i - 1].P.Y == stirnPtsEinerSeite[i].P.Y && Math.Abs(stirnPtsEinerSeite[i - 2].P.X - stirnPtsEinerSeite[i].P.X) < Math.Abs(stirnPtsEinerSeite[i - 2].P.X - stirnPtsEinerSeite[i - 1].P.X))
                    stirnPtsEinerSeite.Swap(i - 1, i);
                // If the segment from i−2 to i−1 crosses an edge bar, entry i−1 is removed and the
                // same i is checked again.
                if (new Linie(stirnPtsEinerSeite[i - 2].P, stirnPtsEinerSeite[i - 1].P).SchneidetEineVon(randStaebeInQuerSortiert, out var _, (true, laengstoleranz)))
                    stirnPtsEinerSeite.RemoveAt(i - 1);
                else
                    ++i;
            }
        }

        /// <summary>
        /// The explicit parameterless constructor is a compile error, so only the static members
        /// are used.
        /// </summary>
        public struct Dmsrbereich
        {
            internal const float MinKgProMLaenge = 0.39458406f;
            public const byte Min = 8;
            public const byte Max = 32;
            public const byte AutoStabzufuehrungMax = 20;
            [Obsolete("Konstruktor von static struct ist ungültig", true)] public Dmsrbereich() { }
            /// <summary>
            /// The tolerant range widens both ISO limits by Grenzabmasz.Item2.
            /// </summary>
            public static readonly Grenzwerte<byte> ISO = new(Min, Max);
            [Anwendungskontext("Bar #10 = 1.27 inch = 32.258 mm. 32.258 > Max")]
            public static readonly Grenzwerte<float> ISO_Tolerant = new(ISO.Min - Rundstahlmasz.Grenzabmasz.Item2, ISO.Max + Rundstahlmasz.Grenzabmasz.Item2);
            /// <summary>
            /// Static initializers run in textual order: ASTM reads ISO, and BarNrASTM reads ASTM,
            /// so moving a declaration above its source would read unset values. Each ISO limit is
            /// converted to inches, matched to the nearest bar size, then mapped back to its
            /// imperial equivalent.
            /// </summary>
            public static Grenzwerte<float> ASTM { get; } = new(Rundstahlmasz.FindImperialEquivOf(ISO.Min, Rundstahlmasz.AmNaechstenStabgrosseZum(ISO.Min * Einheiten.FLT_FactorMmToIn)), Rundstahlmasz.FindImperialEquivOf(ISO.Max, Rundstahlmasz.AmNaechstenStabgrosseZum(ISO.Max * Einheiten.FLT_FactorMmToIn)));
            public static Grenzwerte<byte> BarNrASTM { get; } = new(Rundstahlmasz.ImperialBarNrOf(ASTM.Min), Rundstahlmasz.ImperialBarNrOf(ASTM.Max));
            public static RebarMapAstmToISO AutoStabzufuehrungMaxMap { get; } = Rundstahlmasz.AmNaechstenStabgrosseZum(AutoStabzufuehrungMax * Einheiten.FLT_FactorMmToIn);
        }
        private static class ZulAbweichungRollenmasseProLaenge
        {
            [Ermittlung("ZulMinstabanzahlmasseProMlaengeAbweichung")]
            internal const double _ZulMinstabanzahlmasseProMlaengeAbweichung = 0.29988399147987366;
            internal const double _ZulBandstellenmasseProMlaengeAbweichung = 0.14380566035507356;

            [Ermittlung("Alternative wäre mit _ZulProzentabweichungFuerStabKgProMeter.")]
            internal const double KgProMeter = 0.44368965183494724;

            /// <summary>
            /// The formula reduces to 4·c·(1.6d − 0.64), computed in float. For d = 10: 100 − 84.64
            /// = 15.36, × 0.0061653764 ≈ 0.0947, × 4 ≈ 0.3788.
            /// </summary>
            internal static double ZulMinstabanzahlmasseProMlaengeAbweichung(float stabdmsr) => 4 * (0.0061653764f * (Zahlen_.Quadrat(stabdmsr) - Zahlen_.Quadrat(stabdmsr - 0.8f)));
        }
    }
}
