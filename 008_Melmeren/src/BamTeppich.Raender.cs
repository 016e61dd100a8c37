/*
 * Extracts the boundary chains of the carpet's outer polygon, checks the bar groups for
 * rollability and plausibility, and reads and writes the line format of the carpet file. The edge
 * extractors work the same way: they find the extreme edges at both ends of one axis, use
 * GrenzkonfliktAufloesen to trim any node the two edges share, collect the node runs lying between
 * the edges, and swap the two runs when the geometry shows min and max are reversed. The check
 * methods turn their findings into BamTepPruefungsbericht objects, and some of them also clear
 * Herstellbar. The last region turns a space-separated text line into a BamStabgruppe and writes
 * the header block and the additional-label line.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;
using LinkDotNet.StringBuilder;

namespace Melmeren
{

    public sealed partial class BamTeppich : ATeppichdaten, ICloneable<BamTeppich>
    {

        /// <param name="randStaebeInQuerSortiert">Die Randstäbe, in Querrichtung sortiert.</param>
        /// <param name="koordtoleranz">Die vergleichende Genauigkeit stellt diese positive Zahl dar.</param>
        /// <param name="sgrpnschenkel">Die Schenkel der Stabgruppen.</param>
        /// <param name="idZuIgnorePmin">Punkte, welche ignoriert werden sollen, um den ersten Reihenpunkt des Teilrandes herauszufinden.</param>
        /// <param name="hirnRandMin">Die Punkte des minimalen Hirnrandes.</param>
        /// <param name="idZuIgnorePmax">Punkte, welche ignoriert werden sollen, um den letzten Reihenpunkt des Teilrandes herauszufinden.</param>
        /// <param name="hirnRandMax">Die Punkte des maximalen Hirnrandes.</param>
        /// <returns>Tupel aus den Reihenpunktfolgen der beiden Teilränder.</returns>
        private static (List<Punkt_Index> teilrandmax, List<Punkt_Index> teilrandmin)
            Teppichbreitenentlangraender(Span<OrthoStab> randStaebeInQuerSortiert, PositivAlsAufgabenguenstig<double> koordtoleranz, Span<Linie> sgrpnschenkel,
            Span<Punkt_Index> hirnRandMin, ref List<Index<int>> idZuIgnorePmin, Span<Punkt_Index> hirnRandMax, ref List<Index<int>> idZuIgnorePmax)
        {
            // KOpie aller Randreihenpunkte:
            List<Punkt_Index> qrpktgpyKomplett = StirnpunkteSammeln(randStaebeInQuerSortiert, sgrpnschenkel,
                hirnRandMax, ref idZuIgnorePmax,
                hirnRandMin, ref idZuIgnorePmin,
                koordtoleranz.Wert);

            // Die Randreihenpunkte anordnen:
            Orientierung querorientierung = Polygonzug.OrientationT<Punkt_Index>(qrpktgpyKomplett.AsSpan());

            // Every edge row point is sorted by Y, with X breaking ties, before the
            // orientation-dependent pass and the merge step run; both steps are handed the list in
            // this order. The method then builds two chains, one per partial edge. Each chain
            // starts at an end point of the min head edge, picks up the connectable row points,
            // and ends at the matching end point of the max head edge: the last points for
            // teilrandmax and the first points for teilrandmin.
            qrpktgpyKomplett.AsSpan().SortBy(Punkt_Index.YKoordSelektor, Punkt_Index.YComparison, Punkt_Index.XComparison);
            AufsummiereOrientiert(qrpktgpyKomplett.AsSpan(), querorientierung, 1d);

            // Passed by ref, so this call may replace qrpktgpyKomplett with a different list; both
            // chains below are built from the list that results.
            ZsfgMoeglichePtsAnGleichemLaengsmassLTKS(ref qrpktgpyKomplett, randStaebeInQuerSortiert);

            
            // Erster LTKS-Hinterrandpunkt:
            List<Punkt_Index> teilrandmax = new(qrpktgpyKomplett.Count) { new(hirnRandMin.Last().P, hirnRandMin.Last().Index) };

            // Liste der genutzten Reihenpunkte erstellen:
            VerbindbareStirnpunkteAnfuegen(ref teilrandmax, randStaebeInQuerSortiert, qrpktgpyKomplett, 1);


            // Closes the max chain with the last point of the max head edge, so the chain joins
            // the min head edge's last point to the max head edge's last point.
            teilrandmax.Add(new(hirnRandMax.Last().P, hirnRandMax.Last().Index));


            // Start- und ende der Folge ggf. abtauschen:
            if (ZweiterIsDerIndexNaechstesEndesVomLTKS(teilrandmax[0], teilrandmax.Last()))
            {
                // Moves the closing point to the second slot. For example, [A, B, C, D] becomes
                // [A, D, B, C, D] after Insert and [A, D, B, C] after RemoveLast, so the head-edge
                // point follows the start point directly.
                teilrandmax.Insert(1, teilrandmax.Last());
                teilrandmax.RemoveLast();
            }

            // After the swap above, the second entry can be the max head-edge point itself. In
            // that case RemoveFrom(2) is applied, cutting the entries that follow the first two.
            if (teilrandmax.Count > 1 && teilrandmax[1].P.Equals(hirnRandMax.Last().P))
            {
                teilrandmax.RemoveFrom(2);
            }

            // Überflüssige Punkte, welche aus der Ortsselektierung am Rand stammen, herausfiltern bzw. ignorieren:
            KreuzendeStirnpunkteEntfernen(ref teilrandmax, randStaebeInQuerSortiert, 1);


            // Erster LTKS-Reihenpunkt:
            List<Punkt_Index> teilrandmin = new(qrpktgpyKomplett.Count) { new(hirnRandMin.First().P, hirnRandMin.First().Index) };

            // Liste der genutzten Reihenpunkte erstellen:
            VerbindbareStirnpunkteAnfuegen(ref teilrandmin, randStaebeInQuerSortiert, qrpktgpyKomplett, 1);
            // Closes the min chain with the first point of the max head edge, mirroring how the
            // max chain uses the last point.
            teilrandmin.Add(new(hirnRandMax.First().P, hirnRandMax.First().Index));

            // Start- und ende der Folge ggf. abtauschen:
            if (ZweiterIsDerIndexNaechstesEndesVomLTKS(teilrandmin[0], teilrandmin.Last()))
            {
                // Same rotation as for the max chain: the last entry moves to index 1 and the
                // duplicate at the end is dropped.
                teilrandmin.Insert(1, teilrandmin.Last());
                teilrandmin.RemoveLast();
            }


            // Compares against hirnRandMax[0], which is the point appended at the end of the
            // chain, so it plays the same role as the Last() check for the max chain.
            if (teilrandmin.Count > 1 && teilrandmin[1].P.Equals(hirnRandMax[0].P))
            {
                teilrandmin.RemoveFrom(2);
            }

            // Überflüssige Punkte, welche aus der Ortsselektierung am Rand stammen, herausfiltern bzw. ignorieren:
            KreuzendeStirnpunkteEntfernen(ref teilrandmin, randStaebeInQuerSortiert, 1);
            // Each chain has been trimmed on its own by KreuzendeStirnpunkteEntfernen, so the two
            // chains can differ in length.
            return (teilrandmax, teilrandmin);
        }


        /// <summary>
        /// Das Außenpolygon der Stabgruppen im LTKS erzeugen.
        /// </summary>
        /// <param name="transMatrix">Falls instanziiert, werden die Knoten mit dieser Matrix transformiert.</param>
        /// <returns>Die <i>Außenhaut des Teppichs</i>.</returns>
        public Polygon AussenPolygonLTKS(in Matrix4x4 transMatrix = default)
        {
            // The outline is built from all bar groups. The optional matrix is applied afterwards
            // to aussenhaut.Knoten, the node array of the polygon that is returned. With the
            // default matrix, Instanziiert is false and the LTKS coordinates are returned
            // untransformed.
            Span<BamStabgruppe> sgrpn = Stabgruppen.AsSpan();
            Polygon aussenhaut = AussenPolygonLTKS_Sub(in sgrpn);

            if (transMatrix.Instanziiert)
            {
                transMatrix.Transformiere2D(aussenhaut.Knoten);
            }

            return aussenhaut;
        }


        #region Ausrollbarkeit
        /// <summary>
        /// Prüft beide Längenentlangränder jeweils auf Ausrollbarkeit.
        /// </summary>
        /// <returns><see langword="false"/> falls einer der beiden Ränder nicht ausrollbar ist.</returns>
        internal static bool LaengenentlangrandIsAusrollbar(Polygon teppich, Hauptrichtung rollrichtung, out Index startknotenNichtAusRBkeitAmMinrand, out Index startknotenNichtAusRBkeitAmMaxrand, double gleichheitstoleranz)
        {
            // With fewer than four nodes no two separate edges along the length can be formed, so
            // the check passes and both start indices are reported as -1.
            if (teppich.Knoten.Length < 4)
            {
                startknotenNichtAusRBkeitAmMinrand = startknotenNichtAusRBkeitAmMaxrand = -1;
                return true;
            }

            // Each edge along the length is tested against the direction opposite to the roll
            // direction. A roll direction of XSI makes X the length axis for Laengenentlangrand.
            Hauptrichtung rollrichtungInvertiert = rollrichtung.Flipped();
            Laengenentlangrand(teppich, rollrichtung == Hauptrichtung.XSI, out Punkt_Index[] minLaengenentlangrand, out Punkt_Index[] maxLaengenentlangrand, gleichheitstoleranz);

            // The two out indices hold the Index of the point where each edge stops being
            // rollable. Both are set even when the edge passes.
            bool minLaengenentlandistAusrollbar = RandIsAusrollbar(minLaengenentlangrand, rollrichtungInvertiert, out var nichtAusrollbarePktMin);
            startknotenNichtAusRBkeitAmMinrand = nichtAusrollbarePktMin.Index;

            bool maxLaengenentlandistAusrollbar = RandIsAusrollbar(maxLaengenentlangrand, rollrichtungInvertiert, out var nichtAusrollbarePktMax);
            startknotenNichtAusRBkeitAmMaxrand = nichtAusrollbarePktMax.Index;

            // Both edges are always evaluated, so both out indices are filled, before the results
            // are combined.
            return minLaengenentlandistAusrollbar && maxLaengenentlandistAusrollbar;
        }

        /// <param name="teppichlaengenrichtX">Ob <see cref="Hauptrichtung.XSI"/> die Längsrichtung ist.</param>
        /// <param name="minLaengenentlangrand">Die minimalen Längenmaßpunkte entlang des Teppichrands.</param>
        /// <param name="maxLaengenentlangrand">Die maximalen Längenmaßpunkte entlang des Teppichrands.</param>
        /// <param name="gleichheitstoleranz">Alles kleinere wird als <b>gleich</b> interpretiert.</param>
        internal static void Laengenentlangrand(Polygon teppich, bool teppichlaengenrichtX, out Punkt_Index[] minLaengenentlangrand, out Punkt_Index[] maxLaengenentlangrand, double gleichheitstoleranz)
        {
            // The extreme edges on the length axis act as the two caps. The edges along the length
            // are the node runs between the caps: max runs from the max cap's end to the min cap's
            // start, and min runs from the min cap's end to the max cap's start.
            Span<Index> minStablaengskappe, maxStablaengskappe;

            if (teppichlaengenrichtX)
            {
                minStablaengskappe = teppich.LinkesteKante(gleichheitstoleranz);
                maxStablaengskappe = teppich.RechtesteKante(gleichheitstoleranz);
            }
            else
            {
                minStablaengskappe = teppich.UntersteKante(gleichheitstoleranz);
                maxStablaengskappe = teppich.ObersteKante(gleichheitstoleranz);
            }

            // Grenzkonflikte bei Längenmaßkanten aufräumen:
            GrenzkonfliktAufloesen(ref minStablaengskappe, ref maxStablaengskappe);

            // Only the first and last index of each cap are used, so a cap of several collinear
            // nodes is reduced to its end points.
            Indexfolge minStablaengskantenIndizes = new(minStablaengskappe[0], minStablaengskappe[^1]);
            Indexfolge maxStablaengskantenIndizes = new(maxStablaengskappe[0], maxStablaengskappe[^1]);

            maxLaengenentlangrand = teppich.KnotendatenSammeln(maxStablaengskantenIndizes.End, minStablaengskantenIndizes.Start);
            minLaengenentlangrand = teppich.KnotendatenSammeln(minStablaengskantenIndizes.End, maxStablaengskantenIndizes.Start);

            // If the min cap's start lies below its end on the cross axis (Y when X is the length
            // axis, otherwise X), the runs were assigned the wrong way round and are swapped.
            if (teppichlaengenrichtX ? teppich.Knoten[minStablaengskantenIndizes.Start].Y < teppich.Knoten[minStablaengskantenIndizes.End].Y
                                     : teppich.Knoten[minStablaengskantenIndizes.Start].X < teppich.Knoten[minStablaengskantenIndizes.End].X)
            {
                (minLaengenentlangrand, maxLaengenentlangrand) = (maxLaengenentlangrand, minLaengenentlangrand);
            }
        }


        // Kann bei den ungewöhnlichsten Stabordnungen auftreten.
        private static void GrenzkonfliktAufloesen(ref Span<Index> minStablaengskappe, ref Span<Index> maxStablaengskappe)
        {
            // Applies when the min cap starts at the node where the max cap ends. The shared node
            // is removed from the longer cap, or from the min cap on a tie, and only when at least
            // one cap has more than two indices. For example, min [5, 6, 7] and max [2, 3, 5] have
            // equal length, so min becomes [6, 7].
            if (minStablaengskappe[0] == maxStablaengskappe[^1] && Math.Max(maxStablaengskappe.Length, minStablaengskappe.Length) > 2)
            {
                if (maxStablaengskappe.Length > minStablaengskappe.Length)
                {
                    maxStablaengskappe = maxStablaengskappe[..^1];
                }
                else
                {
                    minStablaengskappe = minStablaengskappe[1..];
                }
            }

            // This is the mirror case, where the min cap's last node is the max cap's first node.
            // It runs after the first case, so both ends can be trimmed in one call.
            if (minStablaengskappe[^1] == maxStablaengskappe[0] && Math.Max(maxStablaengskappe.Length, minStablaengskappe.Length) > 2)
            {
                if (maxStablaengskappe.Length > minStablaengskappe.Length)
                {
                    maxStablaengskappe = maxStablaengskappe[1..];
                }
                else
                {
                    minStablaengskappe = minStablaengskappe[..^1];
                }
            }
        }

        /// <param name="stabrichtX">Ob <see cref="Hauptrichtung.XSI"/> die Stabrichtung ist.</param>
        /// <param name="gleichheitstoleranz">Alles kleinere wird als <b>gleich</b> interpretiert.</param>
        /// <param name="maxBreitenentlangrand">Die maximalen Randbreitenmaßpunkte.</param>
        /// <param name="minBreitenentlangrand">Die minimalen Randbreitenmaßpunkte.</param>
        internal static void Breitenentlangrand(Polygon teppich, bool stabrichtX, out Punkt_Index[] minBreitenentlangrand, out Punkt_Index[] maxBreitenentlangrand, double gleichheitstoleranz)
        {
            // Uses the same caps as Laengenentlangrand, but takes the runs the other way round:
            // max runs from the min cap's end to the max cap's start, and min runs from the max
            // cap's end to the min cap's start.
            Span<Index> minStablaengskappe, maxStablaengskappe;

            // Längenmaßkanten ansehen und sortierte Kantenindexliste erzeugen:
            if (stabrichtX)
            {
                minStablaengskappe = teppich.LinkesteKante(gleichheitstoleranz);
                maxStablaengskappe = teppich.RechtesteKante(gleichheitstoleranz);
            }
            else
            {
                minStablaengskappe = teppich.UntersteKante(gleichheitstoleranz);
                maxStablaengskappe = teppich.ObersteKante(gleichheitstoleranz);
            }

            // Grenzkonflikte bei Längenmaßkanten aufräumen:
            GrenzkonfliktAufloesen(ref minStablaengskappe, ref maxStablaengskappe);

            Indexfolge minKantenIndizes = new(minStablaengskappe[0], minStablaengskappe[^1]);
            Indexfolge maxKantenIndizes = new(maxStablaengskappe[0], maxStablaengskappe[^1]);

            // Polygonzug erzeugen:
            maxBreitenentlangrand = teppich.KnotendatenSammeln(minKantenIndizes.End, maxKantenIndizes.Start);
            // The runs are swapped when the min cap's end lies below its start on the cross axis.
            // This test is the reverse of the one in Laengenentlangrand, matching the reversed run
            // direction.
            minBreitenentlangrand = teppich.KnotendatenSammeln(maxKantenIndizes.End, minKantenIndizes.Start);

            if (stabrichtX ?
                teppich.Knoten[minKantenIndizes.End].Y < teppich.Knoten[minKantenIndizes.Start].Y :
                teppich.Knoten[minKantenIndizes.End].X < teppich.Knoten[minKantenIndizes.Start].X)
            {
                (minBreitenentlangrand, maxBreitenentlangrand) = (maxBreitenentlangrand, minBreitenentlangrand);
            }
        }


        /// <summary>
        /// Setzt den Prüfbericht für den Mindestbandoffset vom Stabende und die Herstellbarkeit.
        /// </summary>
        private void BandoffsetZustandSetzen(ref BamTepPruefungsbericht zustand, Angelegenheitstand minBandoffsetVomStabende, float minOffset = 30f)
        {
            // zustand is a ref parameter, so a report created here replaces the caller's null. An
            // existing report has its title, text and case overwritten.
            zustand ??= new BamTepPruefungsbericht();

            zustand.Titel = BamSprache.Uebersetzung(1007);

            // The minimum offset goes into the message text, formatted through Massangabe
            // according to BamGlo.Imperialeinheiten.
            Zeichenfolge offsetangabe = new(Massangabe(minOffset, BamGlo.Imperialeinheiten));
            zustand.Text = BamSprache.Uebersetzung(364, offsetangabe);
            zustand.Fall = new(minBandoffsetVomStabende, 102);

            // This always overwrites Herstellbar, so a non-faulty state sets it back to true.
            Herstellbar = !Enum_.IsFehlerhaft(minBandoffsetVomStabende);
        }


        /// <summary>
        /// Prüft, ob sich die Koordinatenbewegung entlang des Randes im LTKS umkehrt.
        /// </summary>
        /// <param name="massgebend">Die maßgebende Koordinatenbewegung des Randes.</param>
        internal static BamTepPruefungsbericht? RandLTKSPruefen(Span<Punkt> rand, out Koordinatenbewegung massgebend)
        {
            // The reference movement comes from the first two points on the ETA axis, with a
            // tolerance of 50. Each following pair of neighbouring points (1-2, 2-3, and so on) is
            // classified the same way.
            TasksunguenstigeToleranz<double> toleranz = new(50d);
            massgebend = Punkte_.Koordbewegung(rand, Hauptrichtung.ETA, 0, 1, toleranz);

            Koordinatenbewegung bewegung = Koordinatenbewegung.Konstante;
            int vorgaenger = 1;
            for (int nachfolger = vorgaenger + 1; nachfolger < rand.Length; nachfolger++)
            {
                bewegung = Punkte_.Koordbewegung(rand, Hauptrichtung.ETA, vorgaenger, nachfolger, toleranz);

                // A leading run of Konstante steps leaves the reference open until the first step
                // that moves.
                if (massgebend == Koordinatenbewegung.Konstante && bewegung != Koordinatenbewegung.Konstante)
                {
                    massgebend = bewegung;
                }

                // A moving step that disagrees with the reference means the coordinate reverses.
                // For example, the steps Auf, Konstante, Auf, Ab produce the warning at Ab.
                // Konstante steps never trigger the warning.
                if (bewegung != massgebend && bewegung != Koordinatenbewegung.Konstante)
                {
                    return new BamTepPruefungsbericht()
                    {
                        Fall = new(Angelegenheitstand.Warnung, 1101),
                        Titel = "CheckRandLTKS",
                        Text = BamSprache.Uebersetzung(610),
                    };
                }

                vorgaenger = nachfolger;
            }

            // null means the edge runs one way throughout. Here massgebend holds the direction
            // found, or Konstante if no step moved.
            return null;
        }


        /// <param name="breitNachSchmalNichteingehalten">Wenn breit zu schmal wird.</param>
        private Koordinatenbewegung Ausrollrichtung(out bool breitNachSchmalNichteingehalten)
        {
            // Die minimalen und maximalen Stabmaße zusammentragen:
            LaengsgrenzenAnQuerraendern(Stabgruppen, out var sgrpnQuermin, out var sgrpnQuermax);

            // Die Grenzabweichungen klären:
            double laengsDeltaMin = sgrpnQuermin.Laenge();
            // The length-wise limits at the min and max cross edges are compared through their
            // Laenge(). The longer side decides the direction, and ties are settled by position
            // below.
            double laengsDeltaMax = sgrpnQuermax.Laenge();

            // True only when neither interval, widened by 50, contains the other.
            breitNachSchmalNichteingehalten = !sgrpnQuermax.AusgedehntUm(50d).Miteinschliesst(sgrpnQuermin)
                                 && !sgrpnQuermin.AusgedehntUm(50d).Miteinschliesst(sgrpnQuermax);

            if (laengsDeltaMax > laengsDeltaMin)
            {
                return Koordinatenbewegung.Ab;
            }

            if (laengsDeltaMin > laengsDeltaMax)
            {
                return Koordinatenbewegung.Auf;
            }

            // With equal Laenge(), the max-side interval reaching past the min side at either end
            // gives Ab. For example, max [100, 1100] against min [0, 1000] has Max 1100 > 1000, so
            // the result is Ab.
            if (sgrpnQuermax.Max > sgrpnQuermin.Max || sgrpnQuermax.Min < sgrpnQuermin.Min)
            {
                return Koordinatenbewegung.Ab;
            }

            if (sgrpnQuermin.Max > sgrpnQuermax.Max || sgrpnQuermin.Min < sgrpnQuermax.Min)
            {
                return Koordinatenbewegung.Auf;
            }

            return Koordinatenbewegung.Konstante;
        }


        /// <summary>
        /// Collects one entry per edge bar. Every group adds its Quermin edge with the length-wise
        /// range there, and a group with more than one bar adds its Quermax edge as well. The
        /// stackalloc size from AnzahlRandstaebe must equal this count.
        /// </summary>
        internal static void LaengsgrenzenAnQuerraendern(List<BamStabgruppe> sgrpn, out Grenzwerte<double> laengsQmin, out Grenzwerte<double> laengsQmax)
        {
            int len = BamStabgruppe_.AnzahlRandstaebe(sgrpn);
            Span<OrthoGeradenkoordinaten> randkoordinaten = stackalloc OrthoGeradenkoordinaten[len];

            int index = 0;
            foreach (BamStabgruppe e in sgrpn)
            {
                randkoordinaten[index++] = new(e.Quermin, new(e.LaengsminQmin, e.LaengsmaxQmin));

                if (e.Stabanzahl > 1)
                {
                    randkoordinaten[index++] = new(e.Quermax, new(e.LaengsminQmax, e.LaengsmaxQmax));
                }
            }

            // Sorted ascending by cross position so that LaengsgrenzenAmQuerrand can walk inward
            // from either end and stop at the first entry outside the tolerance.
            randkoordinaten.Sort(QuerVergleich);


            laengsQmin = LaengsgrenzenAmQuerrand(randkoordinaten, Extremum.Min);
            laengsQmax = LaengsgrenzenAmQuerrand(randkoordinaten, Extremum.Max);
        }


        /// <summary>
        /// Orders by the Quer value alone, so entries at the same cross position keep no defined
        /// order.
        /// </summary>
        internal static int QuerVergleich(OrthoGeradenkoordinaten a, OrthoGeradenkoordinaten b)
        {
            return a.Quer.CompareTo(b.Quer);
        }


        /// <summary>
        /// Starts at the end that Schleifendaten selects for the requested extremum and steps
        /// inward by Inkrement. Every entry within 400 of the start's cross position widens the
        /// result to the smallest Laengs.Min and largest Laengs.Max. For example, the cross values
        /// 0, 150, 380, 900 merge the first three, and 900 stops the walk.
        /// </summary>
        internal static Grenzwerte<double> LaengsgrenzenAmQuerrand(Span<OrthoGeradenkoordinaten> randkoordinaten, Extremum _querstelle)
        {
            Schleifendaten schleifendaten = new(randkoordinaten.Anzahl(), _querstelle == Extremum.Min);

            OrthoGeradenkoordinaten ogk = randkoordinaten[schleifendaten.Start];

            double istgleichMin = ogk.Laengs.Min;
            double istgleichMax = ogk.Laengs.Max;

            // Toleranzbereich absuchen:
            Index j = schleifendaten.Start.Value + schleifendaten.Inkrement;
            while (schleifendaten.Fortfahren(j))
            {
                OrthoGeradenkoordinaten querdeckende = randkoordinaten[j];
                // Because the entries are sorted, the first entry beyond 400 ends the scan; every
                // later entry lies even farther away.
                if (Zahlen_.Abs(ogk.Quer - querdeckende.Quer) > 400d)
                {
                    break;
                }

                if (querdeckende.Laengs.Min < istgleichMin)
                {
                    istgleichMin = querdeckende.Laengs.Min;
                }

                if (querdeckende.Laengs.Max > istgleichMax)
                {
                    istgleichMax = querdeckende.Laengs.Max;
                }

                j += schleifendaten.Inkrement;
            }

            return new(istgleichMin, istgleichMax);
        }
        #endregion

        /// <summary>
        /// The vector pre-scan tests four groups at a time for LaengsminQmin &gt; LaengsmaxQmin.
        /// Blocks found clean advance i by 4, and the first block with a hit stops the pre-scan.
        /// The scalar loop then resumes at i and finds the exact group. For example, with 10 groups
        /// and group 6 faulty, block 0-3 passes (i = 4) and block 4-7 breaks, so the scalar loop
        /// finds group 6.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private BamTepPruefungsbericht? LaengsminPruefen()
        {
            Index i = 0;
            if (Stabgruppen.Count > 3 && Vector256.IsHardwareAccelerated)
            {
                // Together with the three ++v, the loop's v++ steps by four. The v + 3 < Count
                // bound ensures all four reads exist.
                for (int v = 0; v + 3 < Stabgruppen.Count; v++)
                {
                    var sgrp1 = Stabgruppen[v];
                    var sgrp2 = Stabgruppen[++v];
                    var sgrp3 = Stabgruppen[++v];
                    var sgrp4 = Stabgruppen[++v];

                    if (Vector256.GreaterThanAny(Vector256.Create(sgrp1.LaengsminQmin, sgrp2.LaengsminQmin, sgrp3.LaengsminQmin, sgrp4.LaengsminQmin),
                        Vector256.Create(sgrp1.LaengsmaxQmin, sgrp2.LaengsmaxQmin, sgrp3.LaengsmaxQmin, sgrp4.LaengsmaxQmin)))
                    {
                        break;
                    }
                    else
                    {
                        i += 4;
                    }
                }
            }

            for (int v = i; v < Stabgruppen.Count; v++)
            {
                var sgrp = Stabgruppen[v];
                if (sgrp.LaengsminQmin > sgrp.LaengsmaxQmin)
                {
                    // A reversed length-wise range at the min cross edge marks the carpet as not
                    // producible. The reported number is the zero-based position v.
                    Herstellbar = false;
                    BamTepPruefungsbericht g = new()
                    {
                        Fall = new(Angelegenheitstand.Fehler, 204),
                        Titel = "CheckLaengsmin",
                    };

                    Zeichenfolge stabnummer = new(v.ToString());
                    g.Text = BamSprache.Uebersetzung(549, stabnummer) + Environment.NewLine + BamSprache.Uebersetzung(256);

                    return g;
                }
            }

            return null;
        }

        #region Zeileninterpretation
        /// <summary>
        /// The line is split on spaces with empty entries dropped. Field 2 is never read, and
        /// fields 5 and 6 hold the max value before the min value at the min cross edge.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private BamStabgruppe StabgruppeAusZeile(ReadOnlySpan<char> formatOhnePraefix, Span<System.Range> puffer, string zusatzbeschriftung = "")
        {
            Span<System.Range> tuber = puffer[..formatOhnePraefix.Split(puffer, BamGlo.EinLeerzeichenArr, StringSplitOptions.RemoveEmptyEntries)];

            // When the line has fewer than 16 fields, the ranges are copied into a new 16-slot
            // array so that indices up to 0xF stay in bounds. The unused slots keep the default
            // Range.
            if (tuber.Length < 0x10)
            {
                puffer = tuber;
                tuber = new System.Range[0x10];
                puffer.CopyTo(tuber);
            }

            // Verlegungskategorie is read only when a 17th field exists, otherwise it defaults to
            // N0. IsVert comes from this carpet's NennstabrichtungGR, not from the line.
            BamStabgruppe b = new()
            {
                Stabanzahl = Zahlen_.ParseGanzzahl<ushort>(formatOhnePraefix[tuber[0x0]]),
                Dmsr = Zahlen_.Parse<float>(formatOhnePraefix[tuber[0x1]]),
                Quermin = Zahlen_.Parse<double>(formatOhnePraefix[tuber[0x3]]),
                Quermax = Zahlen_.Parse<double>(formatOhnePraefix[tuber[0x4]]),
                LaengsmaxQmin = Zahlen_.Parse<double>(formatOhnePraefix[tuber[0x5]]),
                LaengsminQmin = Zahlen_.Parse<double>(formatOhnePraefix[tuber[0x6]]),
                LaengsminQmax = Zahlen_.Parse<double>(formatOhnePraefix[tuber[0x7]]),
                LaengsmaxQmax = Zahlen_.Parse<double>(formatOhnePraefix[tuber[0x8]]),
                Id = Zahlen_.ParseGanzzahl<short>(formatOhnePraefix[tuber[0x9]]),
                ManZuf = Zahlen_.IntToBool(Zahlen_.ParseGanzzahl<int>(formatOhnePraefix[tuber[0xa]])),
                SchenkelformLmax = (TrapezSchenkelform)(byte)Zahlen_.ParseGanzzahl<int>(formatOhnePraefix[tuber[0xb]]),
                SchenkelformLmin = (TrapezSchenkelform)(byte)Zahlen_.ParseGanzzahl<int>(formatOhnePraefix[tuber[0xc]]),
                QuerrichtungsInklination = Zahlen_.Parse<float>(formatOhnePraefix[tuber[0xd]]),
                Offset = new(Zahlen_.Parse<double>(formatOhnePraefix[tuber[0xe]]), Zahlen_.Parse<double>(formatOhnePraefix[tuber[0xf]])),
                Verlegungskategorie = tuber.Length > 0x10 ? Enum_.Parse(formatOhnePraefix[tuber[0x10]], TernaryNumSys.N0) :
                    TernaryNumSys.N0,
                IsVert = NennstabrichtungGR == Hauptrichtung.ETA,
                Zusatzbeschriftung = zusatzbeschriftung
            };


            return b;
        }
        #endregion

        #region Zeilengenerierung
        /// <summary>
        /// Writes the header as one value per line in a fixed order, so a reader must expect
        /// exactly this sequence. Writing also sets Schreibdatum to today's date as a side effect.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void KopfdatenSchreiben(ref ValueStringBuilder sb)
        {
            // Bibliotheksversion:
            sb.Append(DateizeilenpraefixC);
            sb.AppendZahlLineEN(Builddaten.LibraryVersion.Zahl, 18);

            sb.Append(DateizeilenpraefixC);
            sb.AppendNumLine<short>(Bandabstand, 11);

            // 'Bandoffset0'
            sb.Append(DateizeilenpraefixC);
            sb.AppendZahlLineEN(Bandoffset0.Offset, 18);

            // Druckdatum:
            Schreibdatum = DatumZeit.HeuteTagDE();
            sb.Append(DateizeilenpraefixC);
            sb.AppendLine(Schreibdatum);

            // 'Rolloutrichtung':
            sb.Append(DateizeilenpraefixC);
            sb.AppendRundzahlEN(Rolloutrichtung.Xratio);
            sb.Append(' ');
            sb.AppendRundzahlLineEN(Rolloutrichtung.Yratio);

            // Anzahl Stabgruppen
            sb.Append(DateizeilenpraefixC);
            sb.AppendNumLine(AnzahlStabgruppen, 11);

            // Revisionsindex
            sb.Append(DateizeilenpraefixC);
            sb.AppendLine(Revisionsindex);

            // LageSeitenBezeichnung
            sb.Append(DateizeilenpraefixSPC);
            sb.AppendLine(LageSeitenBezDE);

            // Lage-, Revisions- oder Arbeitgangsnr.
            sb.Append(DateizeilenpraefixC);
            sb.AppendNumLine(LfdNr, 11);

            // Name des Aufstellers
            sb.Append(DateizeilenpraefixC);
            sb.AppendLine(Bearbeiter);

            // Rollrichtung
            sb.Append(DateizeilenpraefixC);
            sb.AppendLine(BamLage.ToStr(NennstabrichtungGR));

            // Logikstatus Herstellbarkeit
            sb.Append(DateizeilenpraefixC);
            sb.AppendLine(Logikstatus_.ToBinaryNumStr(Herstellbar));

            // Rolloutsymbolachsenverschiebungsanteil
            sb.Append(DateizeilenpraefixC);
            sb.AppendZahlLineEN(RollsymbolachsenMittenabweichungsanteil.Wert, 36);

            // Lageeinbaurangstelle
            sb.Append(DateizeilenpraefixC);
            sb.AppendNumLine(LageEinbaurangstelle.Wert, 3);

            // x-Ordinate des Ortspunktes
            sb.Append(DateizeilenpraefixSPC);
            sb.AppendZahlLineEN(Ort.X, 36);

            // y-Ordinate des Ortspunktes
            sb.Append(DateizeilenpraefixSPC);
            sb.AppendZahlLineEN(Ort.Y, 36);

            // Logikstatus Plusrichtung
            sb.Append(DateizeilenpraefixSPC);
            sb.AppendLine(Logikstatus_.ToBinaryNumStr(PlusRichtung));

            // Markierung
            sb.Append(DateizeilenpraefixSPC);
            sb.AppendNumLine(Mark, 3);

            // Bauteilbezeichnung
            sb.Append(DateizeilenpraefixSPC);
            sb.AppendLine(Bauteilbez);

            // Projektbezeichnung
            sb.Append(DateizeilenpraefixSPC);
            sb.AppendLine(Projektbez);

            // Offset der Lageeinbaurangstelle
            sb.Append(DateizeilenpraefixSPC);
            sb.AppendNumLine(OffsetLageEinbaurangstelle, 11);

            // Bandstatus
            sb.Append(DateizeilenpraefixSPC);
            // A null band status is still written as an empty line, so the header keeps its line
            // count.
            sb.AppendLine(BandstatusChSV ?? "");

            // Teppichtype
            sb.Append(DateizeilenpraefixSPC);
            sb.AppendNumLine(Enum_.Integralwert(MelmerenType), 11);
        }


        /// <summary>
        /// The prefix and the closing line break are always written. The labels are joined with
        /// trennzeichen only when at least one of them is non-empty, so empty slots keep their
        /// positions. For example, the labels "", "A", "" give "`|A`|" after the prefix.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void ZusatzbeschriftungenSchreiben(Span<BamStabgruppe> sgrpn, string prefix, ref ValueStringBuilder sb, string trennzeichen = "`|")
        {
            sb.Append(prefix);

            if (sgrpn.Length > 0)
            {
                if (sgrpn.Any(e => e.Zusatzbeschriftung.Length > 0))
                {
                    sb.Append(sgrpn[0].Zusatzbeschriftung);
                    for (int v = 1; v < sgrpn.Length; v++)
                    {
                        sb.Append(trennzeichen);
                        sb.Append(sgrpn[v].Zusatzbeschriftung);
                    }
                }
            }

            sb.AppendLine();

        }
        #endregion
    }
}
