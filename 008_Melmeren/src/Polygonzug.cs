/*
 * Static helpers for polylines and polygons of Punkt, where Streckenzugende tells whether the wrap
 * edge from the last vertex back to vertex 0 counts. Index cursors (Indexfolge for vertex pairs,
 * Indexfolge3 for triples) walk the vertices; SchleifenweiseInkrementiert advances them, and each
 * loop ends once the leading index reaches the current length. The cleanup routines work on a
 * RemoveCollItemWrapper laid over the caller's storage, whose Depth shrinks as items are removed.
 * Their List, array and Span overloads record the starting Depth, run the shared core, and then
 * trim the list, copy the array or slice the span only when Depth has dropped. The rest derives
 * edge and vertex counts, orientation, convexity and corner angles from determinants and shoelace
 * sums.
 */
using System.Runtime.InteropServices;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;
using Melmeren;
using static System.Math;

namespace Melmeren;

public static partial class Polygonzug
{
    /// <summary>
    /// Orientation returns its default for fewer vertices than this.
    /// </summary>
    public const byte MinKnotenanzahl = 3;

    /// <summary>
    /// Kanten sind zwischen Polylinienknoten.
    /// </summary>
    /// <param name="knotenanzahl">&lt;-&gt;2</param>
    public static int Kantenanzahl(this Streckenzugende typ, Anzahl<int> knotenanzahl)
    {
        // Up to two vertices the end type makes no difference: two vertices give one edge, and
        // zero or one give none.
        if(knotenanzahl.Wert <= 2)
            return knotenanzahl == 2 ? 1 : 0;

        // Otherwise the integral value of the flipped end type is subtracted; Knotenanzahl adds
        // the same term back, so outside the small cases the two methods undo each other.
        return knotenanzahl.Wert - typ.Flipped().Integralwert<Streckenzugende>();
    }

    /// <summary>
    /// Inverse of Kantenanzahl: turns an edge count back into the vertex count for the given end
    /// type.
    /// </summary>
    internal static int Knotenanzahl(this Streckenzugende typ, Anzahl<int> kantenanzahl)
    {
        if(kantenanzahl.Wert <= 2)
        {
            // A closed chain with at most two edges, or any chain with no edges, yields 0
            // vertices; an open chain with one or two edges falls through to the general formula.
            if(typ == Streckenzugende.Geschlossen || kantenanzahl.Wert < 1)
                return 0;
        }

        // Same flipped-type term that Kantenanzahl subtracts.
        return kantenanzahl.Wert + typ.Flipped().Integralwert<Streckenzugende>();
    }

    /// <summary>
    /// Returns the first vertex pair to visit. A closed chain starts on its wrap edge (with 5
    /// vertices that is (4, 0)); an open chain starts on (0, 1).
    /// </summary>
    public static Indexfolge ErsteKante(this Streckenzugende typ, int knotenanzahl)
    {
        if(typ == Streckenzugende.Geschlossen)
            return new(knotenanzahl - 1, 0);
        else
            return new(0, 1);
    }

    /// <summary>
    /// Entspricht einem Iterator für die <see cref="Streckenzugende"/>.<br/>
    /// Start der Iteration gegebenenfalls vor Wert 0.
    /// </summary>
    internal static Indexfolge3 ErsteKanten(this Streckenzugende typ, int knotenanzahl)
        => typ.ErsteKante(knotenanzahl).NaechstenInkrementiertenAngehaengt();

    /// <param name="gesamtzugsknotenanzahl">Anzahl</param>
    /// <param name="gesamtzug">Streckenzugende von einer größeren Menge an Knoten (Dientet für Rekursion)</param>
    internal static Indexfolge3 ErsterStreckenzug(this Streckenzugende gesamtzug, int gesamtzugsknotenanzahl)
        => Indexfolge3.Create(gesamtzugsknotenanzahl, gesamtzug == Streckenzugende.Geschlossen ? new(1) : new(2));


    /// <summary>
    /// Reorders vertices in place so that more edges become axis-parallel. For each triple vv, v, j
    /// it checks the edges vv→v and v→j. If neither is horizontal or vertical within the tolerance,
    /// but the chord vv→j is, it swaps v and j so the chord becomes a real edge. With
    /// nurVertikalisieren the second edge and the chord are tested only for vertical; the first
    /// edge is always tested against both axes. Later triples see the order left by earlier swaps.
    /// </summary>
    internal static void DurchKnotenaustauschAchsparallelisieren(Span<Punkt> poly, Streckenzugende typ, [Optional, DefaultParameterValue(0.001)] RechtsoffenIntervall01stelle<double> winkelgleichheitstoleranz, bool nurVertikalisieren = false)
    {
        // The two lanes hold the reference angles 0 and π/2. The absolute slope angle is broadcast
        // into both lanes, so one SIMD compare tests "horizontal or vertical" at once.
        Vector128<double> vergl = Vector128.Create(0, PI / 2);
        // Per-lane tolerance for that compare, the same value in both lanes.
        Vector128<double> vec = Vector128.Create(winkelgleichheitstoleranz.Wert);

        // The starting triple depends on the end type. The loop stops when Stand reaches the span
        // length.
        for(Indexfolge3 i = typ.ErsterStreckenzug(poly.Length); i.Stand < poly.Length; i = i.SchleifenweiseInkrementiert())
        {
            Punkt vv = poly[i.Vorvorfolger];
            Punkt v = poly[i.Vorfolger];
            Punkt j = poly[i.Stand];
            var einewinkelanzeige = Winkel.Tangentenneigung(vv, v);

            // The absolute value makes slopes of +θ and −θ compare alike, so only 0 and π/2 are
            // needed as references.
            Vector128<double> tangs = Vector128.Create(Abs(einewinkelanzeige.Wert));

            // If the incoming edge vv→v is already axis-parallel, the triple is left alone.
            if(!SIMD.AnyEqualsApprox(tangs, vergl, default, vec))
            {
                einewinkelanzeige = Winkel.Tangentenneigung(v, j);
                tangs = Vector128.Create(Abs(einewinkelanzeige.Wert));

                // If the outgoing edge v→j already passes the test, nothing is swapped.
                if(!(nurVertikalisieren ? Abs(einewinkelanzeige.Wert).EqualsApprox(PI / 2, winkelgleichheitstoleranz.Wert) : SIMD.AnyEqualsApprox(tangs, vergl, default, vec)))
                {
                    einewinkelanzeige = Winkel.Tangentenneigung(vv, j);
                    tangs = Vector128.Create(Abs(einewinkelanzeige.Wert));

                    // Only the chord vv→j decides the swap. Afterwards the old j sits at
                    // Vorfolger, so vv→(old j) is now an edge.
                    if(nurVertikalisieren ? Abs(einewinkelanzeige.Wert).EqualsApprox(PI / 2, winkelgleichheitstoleranz.Wert) : SIMD.AnyEqualsApprox(tangs, vergl, default, vec))
                        poly.Swap(i.Vorfolger, i.Stand);
                }
            }
        }
    }

    /// <summary>
    /// Removes vertices until no edge is at most kurzsegmentlaenge long, or until one vertex
    /// remains. Closed chains also check the wrap edge, because the pair cursor starts at index 0
    /// rather than 1.
    /// </summary>
    internal static void KurzsegmenteEntfernen(RemoveCollItemWrapper<Punkt> polyline, double kurzsegmentlaenge, Streckenzugende typ)
    {
        // Comparing squared distances avoids a square root per edge; for example a limit of 0.5
        // becomes 0.25.
        double laengenausgabe = kurzsegmentlaenge.Quadrat();

        Indexfolge i = Indexfolge.Create(polyline.Depth, typ == Streckenzugende.Geschlossen ? 0 : 1);

        while(polyline.Depth > 1 && i.Leiter < polyline.Depth)
        {
            Punkt v = polyline[i.Vorfolger];
            Punkt j = polyline[i.Leiter];

            if(v.AbstandsquadratZum(j) <= laengenausgabe)
            {
                // Chooses what to cut. If the short edge starts at vertex 0 or is the wrap edge
                // (Vorfolger > Leiter), only the vertex at Leiter goes, so vertex 0 stays. If it
                // ends at the last vertex, only Vorfolger goes, so the end point stays. Otherwise
                // an offset of width 2 starting at Vorfolger is used; for example edge 3→4 of a
                // 7-vertex chain gives (3, 2).
                Indexoffset ausz = 
                    i.Vorfolger == 0 || i.Vorfolger > i.Leiter ?
                    new(i.Leiter, 1) :
                    i.Leiter == polyline.LastIndex() ? new Indexoffset(i.Vorfolger, 1) : new(i.Vorfolger, 2);

                polyline.Wegschiebe(ausz);

                // The cursor is rebuilt at the same Leiter index on the shorter collection instead
                // of advancing. The element that moved into that slot is then tested against its
                // new predecessor.
                i = Indexfolge.Create(polyline.Depth, i.Leiter);
            }
            else
                i = i.SchleifenweiseInkrementiert();
        }
    }

    /// <summary>
    /// List overload. The wrapper compacts the list's backing span in place, so after the core runs
    /// only the tail beyond the new Depth must be cut off.
    /// </summary>
    internal static void KurzsegmenteEntfernen(List<Punkt> polyline, double kurzsegmentlaenge, Streckenzugende typ)
    {
        RemoveCollItemWrapper<Punkt> coll = new(polyline.AsSpan(), stackalloc int[1]);
        int tiefeAnf = coll.Depth;
        KurzsegmenteEntfernen(coll, kurzsegmentlaenge, typ);

        if(tiefeAnf > coll.Depth)
            polyline.RemoveFrom(coll.Depth);
    }

    /// <summary>
    /// Array overload: returns a new array of the kept prefix when something was removed, otherwise
    /// the same instance.
    /// </summary>
    internal static Punkt[] KurzsegmenteEntfernen(Punkt[] polyline, double kurzsegmentlaenge, Streckenzugende typ)
    {
        RemoveCollItemWrapper<Punkt> coll = new(polyline, stackalloc int[1]);
        int tiefeAnf = coll.Depth;
        KurzsegmenteEntfernen(coll, kurzsegmentlaenge, typ);

        return tiefeAnf > coll.Depth ? coll.Stand().ToArray() : polyline;
    }

    /// <summary>
    /// Drops the middle vertex vf of a triple when it adds no real corner. That is the case when
    /// both edges are horizontal or both vertical, vv and vf share both coordinates, vf equals st,
    /// or both edges have equal inclination. The loop keeps at least two vertices.
    /// </summary>
    private static void JedeKanteAlsLinieErzwingen(RemoveCollItemWrapper<Punkt> polyline, Streckenzugende typ = Streckenzugende.Geschlossen, double gleichheitstoleranz = .001)
    {
        Indexfolge3 i = typ.ErsterStreckenzug(polyline.Depth);

        while(polyline.Depth > 2 && i.Stand < polyline.Depth)
        {
            Punkt vv = polyline[i.Vorvorfolger];
            Punkt vf = polyline[i.Vorfolger];
            Punkt st = polyline[i.Stand];

            // kolly means the edge vv→vf is horizontal within tolerance; kollx means it is
            // vertical.
            bool kolly = vv.Y.EqualsApprox(vf.Y, gleichheitstoleranz), kollx = vv.X.EqualsApprox(vf.X, gleichheitstoleranz);

            if
            (
                (kolly && vf.Y.EqualsApprox(st.Y, gleichheitstoleranz))
                || (kollx && vf.X.EqualsApprox(st.X, gleichheitstoleranz))
                || (kollx && kolly)
                || vf.Equals(st, gleichheitstoleranz)
                || Winkel.EqualsApprox(Winkel.Inklination(vv, vf), Winkel.Inklination(vf, st))
            )
            {
                // After the removal the cursor is rebuilt from the old Stand value for the reduced
                // Depth instead of advancing, so the neighbourhood of the removed vertex is
                // examined again.
                polyline.WegschiebenAn(i.Vorfolger);
                i = Indexfolge3.Create(polyline.Depth, i.Stand);
            }
            else
                i = i.SchleifenweiseInkrementiert();
        }
    }

    /// <summary>
    /// List overload: trims the list to the reduced Depth when vertices were removed. By default
    /// the chain is treated as closed with tolerance 0.001.
    /// </summary>
    public static void JedeKanteAlsLinieErzwingen(List<Punkt> polyline, Streckenzugende typ = Streckenzugende.Geschlossen, double gleichheitstoleranz = .001)
    {
        RemoveCollItemWrapper<Punkt> coll = new(polyline.AsSpan(), stackalloc int[1]);

        int tiefeAnf = coll.Depth;
        JedeKanteAlsLinieErzwingen(coll, typ, gleichheitstoleranz);

        if(tiefeAnf > coll.Depth)
            polyline.RemoveFrom(coll.Depth);
    }

    /// <summary>
    /// Array overload: returns a copy of the kept prefix only if something was removed.
    /// </summary>
    public static Punkt[] JedeKanteAlsLinieErzwingen(Punkt[] polyline, Streckenzugende typ = Streckenzugende.Geschlossen, double gleichheitstoleranz = .001)
    {
        RemoveCollItemWrapper<Punkt> coll = new(polyline, stackalloc int[1]);

        int tiefeAnf = coll.Depth;
        JedeKanteAlsLinieErzwingen(coll, typ, gleichheitstoleranz);

        return tiefeAnf > coll.Depth ? coll.Stand().ToArray() : polyline;
    }

    /// <summary>
    /// Span overload: returns a slice of the caller's span, because the kept vertices were
    /// compacted into its front.
    /// </summary>
    public static Span<Punkt> JedeKanteAlsLinieErzwingen(Span<Punkt> polyline, Streckenzugende typ = Streckenzugende.Geschlossen, double gleichheitstoleranz = .001)
    {
        RemoveCollItemWrapper<Punkt> coll = new(polyline, stackalloc int[1]);

        int tiefeAnf = coll.Depth;
        JedeKanteAlsLinieErzwingen(coll, typ, gleichheitstoleranz);
        
        return tiefeAnf > coll.Depth ? polyline.Slice(0, coll.Depth) : polyline;
    }

    /// <summary>
    /// Variant for plain Punkt spans; it passes the identity as the point selector.
    /// </summary>
    internal static bool IsGestuft(ReadOnlySpan<Punkt> polyline, bool inXSI)
        => IsGestuft<Punkt>(polyline, inXSI, Delegaten.Identity);

    /// <summary>
    /// Takes the coordinate movement from element 0 to 1 along XSI or ETA as the reference. It
    /// returns true as soon as any later consecutive pair shows the same movement. Fewer than three
    /// elements always give false, because the loop never runs.
    /// </summary>
    internal static bool IsGestuft<T>(ReadOnlySpan<T> polyline, bool inXSI, Func<T, Punkt> punktSelektor)
    {
        if(polyline.Length < 2)
            return false;

        var vaR = inXSI ? Hauptrichtung.XSI : Hauptrichtung.ETA;

        var richt = polyline.Koordbewegung(0, 1, vaR, punktSelektor);

        for(int i = 2; i < polyline.Length; i++)
            if(polyline.Koordbewegung(i - 1, i, vaR, punktSelektor) == richt)
                return true;

        return false;
    }

    /// <summary>
    /// Checks each consecutive edge, including the wrap edge when geschlossen is set, and returns
    /// true at the first edge that is neither horizontal nor vertical.
    /// </summary>
    public static bool HatSchraegeKante(List<Punkt> polyline, bool geschlossen = true)
    {
        for(Indexfolge i = geschlossen ? new(polyline.LastIndex(), 0) : new(0, 1); i.Leiter < polyline.Count; i = i.SchleifenweiseInkrementiert())
        {
            Linie k = new(polyline[i.Vorfolger], polyline[i.Leiter]);

            if(!k.IsHorizontal() && !k.IsVertical())
                return true;
        }

        return false;
    }

    /// <summary>
    /// Chooses between the start and end vertex of an edge for a point lying on that edge. If the
    /// edge runs perpendicular to the requested axis (same X when inXSI, same Y otherwise), the
    /// axis is switched first. The end index is returned when the movement between the point and
    /// the start vertex differs from richt; otherwise the start index is returned.
    /// </summary>
    internal static int NextKnotenIndexInEineRichtung(Punkt[] polyline, int iStartKnotenDerKante, int iEndKnotenDerKante, in Punkt ptAnKanteZwischenStartUndEnd, Koordinatenbewegung richt, bool inXSI)
    {
        if(inXSI)
        {
            // Exact equality with no tolerance, so nearly vertical edges keep the requested axis.
            if(polyline[iStartKnotenDerKante].X == polyline[iEndKnotenDerKante].X)
                inXSI = !inXSI;

        }
        else if(polyline[iStartKnotenDerKante].Y == polyline[iEndKnotenDerKante].Y)
            inXSI = !inXSI;

        return polyline.Koordbewegung(ptAnKanteZwischenStartUndEnd, iStartKnotenDerKante, inXSI) != richt ? iEndKnotenDerKante : iStartKnotenDerKante;
    }


    /// <summary>
    /// Runs the Span version directly on the list's backing storage.
    /// </summary>
    internal static int IndexEndKnotenEinerKante(List<Punkt> polyline, int iStartKnoten, in Punkt ptAnKanteZwischenStartUndEnd)
        => IndexEndKnotenEinerKante(polyline.AsSpan(), iStartKnoten, ptAnKanteZwischenStartUndEnd);

    /// <summary>
    /// Finds which neighbour of iStartKnoten forms, with it, the edge that contains the point. It
    /// tests collinearity of start, point and each neighbour (tolerance argument 2). With no match
    /// it returns -1; with exactly one match it returns that neighbour. With both matching, it
    /// returns the neighbour whose line from the start makes the smaller absolute angle with
    /// start→point.
    /// </summary>
    internal static int IndexEndKnotenEinerKante(Span<Punkt> polyline, int iStartKnoten, in Punkt ptAnKanteZwischenStartUndEnd)
    {
        bool kolli = Punkt.KollinearitaetBesteht(polyline[iStartKnoten], ptAnKanteZwischenStartUndEnd, polyline.Next(iStartKnoten), 2),
             khinterher = Punkt.KollinearitaetBesteht(polyline[iStartKnoten], ptAnKanteZwischenStartUndEnd, polyline.Next(iStartKnoten, false), 2);

        if(!kolli && !khinterher)
            return -1;
        else if(kolli && !khinterher)
            return polyline.NextIndex(iStartKnoten);
        else if(!kolli && khinterher)
            return polyline.NextIndex(iStartKnoten, false);

        Linie linie = new(polyline[iStartKnoten], ptAnKanteZwischenStartUndEnd);

        return linie.AbsRadwinkelMit(new Linie(polyline[iStartKnoten], polyline.Next(iStartKnoten))) < linie.AbsRadwinkelMit(new Linie(polyline[iStartKnoten], polyline.Next(iStartKnoten, false)))
            ? polyline.NextIndex(iStartKnoten) : polyline.NextIndex(iStartKnoten, false);
    }

    /// <summary>
    /// Same three-way test with tolerance argument 1. Each outcome maps to the neighbour reached
    /// with the opposite direction flag from the one IndexEndKnotenEinerKante returns for that
    /// outcome.
    /// </summary>
    internal static int IndxEndKnotenEinerKante(int iStartKnoten, in Punkt ptAnNxtKanteVomStartKnoten, Punkt[] polyline)
    {
        bool kolli = Punkt.KollinearitaetBesteht(polyline[iStartKnoten], ptAnNxtKanteVomStartKnoten, polyline.Next(iStartKnoten), 1),
             khinterher = Punkt.KollinearitaetBesteht(polyline[iStartKnoten], ptAnNxtKanteVomStartKnoten, polyline.Next(iStartKnoten, false), 1);

        if(!kolli && !khinterher)
            return -1;
        else if(kolli && !khinterher)
            return polyline.NextIndex(iStartKnoten, false);
        else if(!kolli && khinterher)
            return polyline.NextIndex(iStartKnoten, true);

        Linie linie = new(polyline[iStartKnoten], ptAnNxtKanteVomStartKnoten);

        return linie.AbsRadwinkelMit(new Linie(polyline[iStartKnoten], polyline.Next(iStartKnoten))) < linie.AbsRadwinkelMit(new Linie(polyline[iStartKnoten], polyline.Next(iStartKnoten, false))) ? polyline.NextIndex(iStartKnoten, false) : polyline.NextIndex(iStartKnoten);
    }


    /// <summary>
    /// Splits an open chain at its shortest edge; the wrap edge is never considered. Each
    /// consecutive distance is stored with the index of the edge's later vertex, and the pairs are
    /// sorted ascending so the first index is the split point. For A,B,C,D with B–C shortest, the
    /// index is 2, giving [A,B] and [C,D].
    /// </summary>
    internal static List<Punkt[]> SplitAtShortestEdge(Punkt[] polyline)
    {
        List<(double AbsAbstand, int Index)> knotenabAbstaende = new(polyline.Length - 1);

        for(int i = 0; i < polyline.Length - 1; i++)
            knotenabAbstaende.Add((polyline[i].AbstandZum(polyline[i + 1]), i + 1));

        knotenabAbstaende.SortBy(i => i.AbsAbstand);

        var knotendrehpunktReiht = knotenabAbstaende.Select_(k => k.Index);

        return SplitAt(polyline, knotendrehpunktReiht.First());
    }

    /// <summary>
    /// Copies the list into an array first.
    /// </summary>
    internal static List<Punkt[]> SplitAtShortestEdge(List<Punkt> polyline) => SplitAtShortestEdge(polyline.ToArray());

    /// <param name="polyline"/>
    /// <param name="index">index des Zieles. Enden am Start oder Ziel liefern die polyline</param>
    public static List<Punkt[]> SplitAt(Punkt[] polyline, int index)
    {
        // A split at 0 or past the end returns the original array itself, not a copy.
        if(index == 0 || index >= polyline.Length)
            return new() { polyline };

        List<Punkt[]> result = new(2);

        // The first part holds vertices 0..index-1 and the second part holds index..end. The split
        // vertex is not duplicated, so the edge between the two parts disappears; with length 5
        // and index 2 the parts are [0,1] and [2,3,4].
        Punkt[] part1 = new Punkt[CollectionExts.Count_minTOmax(0, index - 1)];

        for(int i = 0; i <= index - 1; i++)
            part1[i] = polyline[i];

        result.Add(part1);

        // The variable is reused for the second array; the first one is already stored in result.
        part1 = new Punkt[CollectionExts.Count_minTOmax(index, polyline.Length - 1)];

        for(int i = index; i < polyline.Length; i++)
            part1[i - index] = polyline[i];

        result.Add(part1);

        return result;
    }

    /// <summary>
    /// Removes every element whose point equals its predecessor at the given precision. The index
    /// does not advance after a removal, so runs collapse to their first element: A,A,A,B becomes
    /// A,B. A last point equal to the first is then dropped as a closing duplicate.
    /// </summary>
    public static void DuplikatNachbarnEntfernen<T>(List<T> polyline, Func<T, Punkt> punktSelector, HexadezNumSys dezimal = HexadezNumSys.N15)
    {
        int i = 1;

        Punkt val, val2;

        while(i < polyline.Count)
        {
            val = punktSelector(polyline[i - 1]);
            val2 = punktSelector(polyline[i]);

            if(val.Equals(val2, dezimal))
                polyline.RemoveAt(i);
            else
                i++;
        }

        // The closing check needs at least two elements, so that the first and last are distinct
        // entries.
        if(polyline.Count > 1)
        {
            val2 = punktSelector(polyline[0]);
            val = punktSelector(polyline[polyline.Count - 1]);

            if(val2.Equals(val, dezimal))
                polyline.RemoveAt(polyline.Count - 1);
        }
    }

    /// <summary>
    /// Tolerance variant: equality comes from CircaGleichheit.Punktrechner with the given
    /// tolerance.
    /// </summary>
    public static void EntferneBenachbarteDuplikate(List<Punkt> polyline, double toleranz)
    {
        RemoveCollItemWrapper<Punkt> coll = new(polyline.AsSpan(), stackalloc int[1]);

        int tiefeAnf = coll.Depth;
        EntferneBenachbarteDuplikate<Punkt, CircaGleichheit<Punkt, double>>(coll, CircaGleichheit<Punkt, double>.Punktrechner(toleranz));

        if(tiefeAnf > coll.Depth)
            polyline.RemoveFrom(coll.Depth);
    }

    /// <summary>
    /// Exact variant using Gleichheitsrechner.
    /// </summary>
    public static void EntferneBenachbarteDuplikate(List<Punkt> polyline)
    {
        RemoveCollItemWrapper<Punkt> coll = new(polyline.AsSpan(), stackalloc int[1]);

        int tiefeAnf = coll.Depth;
        EntferneBenachbarteDuplikate(coll);

        if(tiefeAnf > coll.Depth)
            polyline.RemoveFrom(coll.Depth);
    }

    /// <summary>
    /// A tolerance of exactly 0 selects the exact comparer; any other value selects the approximate
    /// one.
    /// </summary>
    public static void EntferneBenachbarteDuplikate<T>(List<T> polyline, double toleranz) where T : Melmeren.IPunkt
    {
        RemoveCollItemWrapper<T> coll = new(polyline.AsSpan(), stackalloc int[1]);

        int tiefeAnf = coll.Depth;

        if(toleranz == 0)
            EntferneBenachbarteDuplikate<T, Gleichheitsrechner<Punkt>>(coll, new());
        else
            EntferneBenachbarteDuplikate<T, CircaGleichheit<Punkt, double>>(coll, CircaGleichheit<Punkt, double>.Punktrechner(toleranz));

        if(tiefeAnf > coll.Depth)
            polyline.RemoveFrom(coll.Depth);
    }

    /// <summary>
    /// Default tolerance 0 means exact comparison. A new array is returned only when something was
    /// removed.
    /// </summary>
    public static Punkt[] EntferneBenachbarteDuplikate(Punkt[] polyline, double toleranz = 0)
    {
        RemoveCollItemWrapper<Punkt> coll = new(polyline, stackalloc int[1]);

        int tiefeAnf = coll.Depth;

        if(toleranz == 0)
            EntferneBenachbarteDuplikate<Punkt, Gleichheitsrechner<Punkt>>(coll, new());
        else
            EntferneBenachbarteDuplikate<Punkt, CircaGleichheit<Punkt, double>>(coll, CircaGleichheit<Punkt, double>.Punktrechner(toleranz));

        return tiefeAnf > coll.Depth ? coll.Stand().ToArray() : polyline;
    }

    private static void EntferneBenachbarteDuplikate(RemoveCollItemWrapper<Punkt> polyline) => EntferneBenachbarteDuplikate<Punkt, Gleichheitsrechner<Punkt>>(polyline, new());

    /// <summary>
    /// Shared core. key is always the last kept point, not the last visited one, so removals cannot
    /// drift. For example, if the comparer treats points within 1 unit as equal and x runs 0, 0.8,
    /// 1.6, then 0.8 is removed and 1.6 is compared with 0 and kept. The comparer type is a generic
    /// parameter, so exact and approximate equality share this single loop.
    /// </summary>
    private static void EntferneBenachbarteDuplikate<T, F>(RemoveCollItemWrapper<T> polyline, F gleichheitrechner) where F : IGleichheitsrechner<Punkt> where T:IPunkt
    {
        if(polyline.Depth == 0)
            return;

        int vgl = 1;
        Punkt key = polyline[vgl - 1].Point;
        Punkt val;

        while(vgl < polyline.Depth)
        {
            val = polyline[vgl].Point;

            if(gleichheitrechner.Equals(key, val))
            {
                // No advance after removal: the next element has moved into slot vgl.
                polyline.WegschiebenAn(vgl);
                continue;
            }

            key = val;

            vgl++;
        }

        // A last index above 0 means at least two points remain for the closing comparison.
        int orientationslos = polyline.LastIndex();
        if(orientationslos > 0)
        {
            var anfangUndEnde = polyline[0].Point;

            if(gleichheitrechner.Equals(anfangUndEnde, polyline[orientationslos].Point))
                polyline.WegschiebenAn(orientationslos);
        }
    }

    /// <summary>
    /// Returns true if the point lies on any edge within absToleranz. Closed chains start with pt1
    /// at the last vertex and i at 0, which includes the wrap edge. Open chains start at vertex 0
    /// and i at 1. An empty span gives false.
    /// </summary>
    public static bool IsAm<T>(this in Punkt punkt, ReadOnlySpan<T> streckenzug, Streckenzugende typ, double absToleranz = .01) where T:Melmeren.IPunkt
    {
        if(streckenzug.Length == 0)
            return false;

        Indexfolge reihung = typ.ErsteKante(streckenzug.Length);

        Punkt pt1 = streckenzug[reihung.Start].Point;

        for(int i = reihung.End; i < streckenzug.Length; i++)
        {
            Punkt pt2 = streckenzug[i].Point;

            if(punkt.IsAn(pt1, pt2, absToleranz))
                return true;

            pt1 = pt2;
        }

        return false;
    }

    /// <summary>
    /// Returns the smallest distance from the point to the line equation of any edge, measured with
    /// AbsAbstandZurGleichungVon. An empty list gives NaN, and a single vertex gives the plain
    /// point distance.
    /// </summary>
    internal static double KurzesterAbsAbstandVomPunktZur(List<Punkt> polyline, in Punkt punkt, bool polylinieIsGeschlossen = false)
    {
        if(polyline.Count == 0)
            return double.NaN;
        else if(polyline.Count == 1)
            return punkt.AbstandZum(polyline[0]);

        double deckenbelagsabstand;
        {
            // The first edge seeds the minimum: the wrap edge for closed chains, or 0→1 for open
            // ones. The loop start (1 or 2) then makes sure each edge is visited exactly once.
            Linie obkante = polylinieIsGeschlossen ? new(polyline.Last(), polyline[0]) : new(polyline[0], polyline[1]);
            deckenbelagsabstand = punkt.AbsAbstandZurGleichungVon (obkante);
        }

        for(int i = polylinieIsGeschlossen ? 1 : 2; i < polyline.Count; i++)
        {
            Linie val5 = new(polyline[i - 1], polyline[i]);

            var deckenbelagsabstandistgrau = punkt.AbsAbstandZurGleichungVon(val5);

            if(deckenbelagsabstandistgrau < deckenbelagsabstand)
                deckenbelagsabstand = deckenbelagsabstandistgrau;
        }
        return deckenbelagsabstand;
    }
    /// <summary>
    /// Treats the chain as convex when the determinant of consecutive vertex triples never changes
    /// sign. Determinants within nullgleichheitsobergrenze of zero are skipped, so straight runs
    /// are ignored. Up to two vertices the caller's default is returned, and a triangle is always
    /// convex. For closed chains the loop runs one step further and wraps to vertex 0 through i %
    /// Length.
    /// </summary>
    [NichtGetestet("")]
    internal static bool NichtselbstkreuzenderIsKonvex(ReadOnlySpan<Punkt> poly, Streckenzugende typ, [Optional, DefaultParameterValue(1e-6)] RechtsoffenIntervall01stelle<double> nullgleichheitsobergrenze, bool knotenanzahldefaultRueckgabe = false)
    {
        if(poly.Length <= 2)
            return knotenanzahldefaultRueckgabe;
        else if(poly.Length == 3)
            return true;

        Indexfolge3 ii = typ.ErsteKanten(poly.Length);
        Punkt v0 = poly[ii.Vorvorfolger], v1 = poly[ii.Vorfolger];

        // Holds the sign of the first determinant that is not near zero and stays null until one
        // appears. If every triple is collinear, the method returns true.
        bool? kzstug = null;

        for(int i = ii.Stand; i < poly.Length + (typ == Streckenzugende.Geschlossen ? 1 : 0); i++)
        {
            Punkt ptKante = poly[i % poly.Length];
            double det = Linie.Determinante(v0, v1, ptKante);

            if(!det.EqualsApprox(nullgleichheitsobergrenze))
            {
                if(kzstug == null)
                    kzstug = det > 0;
                else if(det > 0 != kzstug.Value)
                    return false;
            }

            v0 = v1;
            v1 = ptKante;
        }
        return true;
    }

    /// <summary>
    /// Passes Kollinear as the default, so chains with fewer than three vertices report false.
    /// </summary>
    public static bool IsImUZS(Span<Punkt> poly) => Orientation(poly, Orientierung.Kollinear) == Orientierung.UZS;

    /// <param name="defaultreturn">Dieser Wert wird im fehlerfall geliefert.</param>
    [OverloadResolutionPriority(0)]
    public static Orientierung Orientation(ReadOnlySpan<Punkt> polygonzug, Orientierung defaultreturn = Orientierung.Kollinear)
    {
        if(polygonzug.Length < MinKnotenanzahl)
            return defaultreturn;

        // The extreme point picked by Polygon.Extrempunkt, together with its two neighbours,
        // decides the orientation of the whole chain.
        int indLowerLeftMin = IndexLinksUnten(polygonzug);
        int iNext = polygonzug.NextIndex(indLowerLeftMin, false);
        int iLast = polygonzug.NextIndex(indLowerLeftMin, true);

        Punkt A = polygonzug[indLowerLeftMin];
        Punkt B = polygonzug[iNext];
        Punkt C = polygonzug[iLast];

        // Cross product of A−B and C−B, compared with zero without tolerance. For A=(0,0),
        // B=(1,0), C=(0,1): (0−1)(1−0) − (0−1)(0−0) = −1, so UZS.
        double det = (A.X - B.X) * (C.Y - B.Y) - (C.X - B.X) * (A.Y - B.Y);

        return det < 0d ? Orientierung.UZS : det > 0d ? Orientierung.GUZS : Orientierung.Kollinear;
    }

    /// <summary>
    /// Shoelace sum over all vertices, which equals twice the signed area. When its absolute value
    /// is at or below the tolerance the result is Kollinear; otherwise a negative sum gives UZS and
    /// a positive one GUZS. For (0,0), (1,0), (0,1) the terms are 0, 0 and 1, giving 1, hence GUZS.
    /// </summary>
    [Ermittlung("Vorzeichenbehaftete2malFlaeche hier nie verwenden!!!")]
    [Ermittlung("kollinearitaetsbegünstigende_2malFlaechentoleranz: idealerweise für Kollinearität dreier Knoten (Dreieck) = 2*VernuenftigeToleranzFuerMMorZollorMorFt*VernuenftigeToleranzFuerMMorZollorMorFt/2")]
    internal static Orientierung Gesamtorientierung([Optional, DefaultParameterValue(1e-6)] TasksunguenstigeToleranz<double> kollinearitaetsbegünstigende_2malFlaechentoleranz, params ReadOnlySpan<Punkt> streckenzug)
    {
        if(streckenzug.Length < 3)
            return Orientierung.Kollinear;

        double flche = 0;

        // Starting from the last point closes the ring, so the wrap edge's term is included.
        Punkt pt1 = streckenzug[^1];

        for(int i = 0; i < streckenzug.Length; i++)
        {
            Punkt pt2 = streckenzug[i];

            flche += pt1.X * pt2.Y - pt2.X * pt1.Y;

            pt1 = pt2;
        }

        return
            flche.Abs() <= kollinearitaetsbegünstigende_2malFlaechentoleranz.Tolerance ? Orientierung.Kollinear :
            flche < 0d ? Orientierung.UZS : Orientierung.GUZS;
    }

    /// <summary>
    /// Copies each element's Point into a stack buffer of the same length and then delegates to
    /// Orientation.
    /// </summary>
    public static Orientierung OrientationT<T>(ReadOnlySpan<T> polygon, Orientierung defaultreturn = Orientierung.Kollinear) where T : Melmeren.IPunkt
    {
        Span<Punkt> poly = stackalloc Punkt[polygon.Length];

        for(int i = 0; i < polygon.Length; i++)
            poly[i] = polygon[i].Point;

        return Orientation(poly, defaultreturn);
    }

    /// <summary>
    /// Considers only the first three vertices, so the result describes how the chain starts,
    /// whatever its overall shape.
    /// </summary>
    public static Orientierung Eingangsorientierung(params ReadOnlySpan<Punkt> streckenzug)
    {
        if(streckenzug.Length < 3)
            return Orientierung.Kollinear;

        InlineArray3<Punkt> puffer = new();
        puffer[0] = streckenzug[0];
        puffer[1] = streckenzug[1];
        puffer[2] = streckenzug[2];

        return Orientation(puffer, Orientierung.Kollinear);
    }

    /// <summary>
    /// Shoelace orientation of the first three vertices plus the last one, when there are more than
    /// three; this links how the chain starts with how it ends.
    /// </summary>
    internal static Orientierung Ein_AusgangOrientierung([Optional, DefaultParameterValue(1e-6)] TasksunguenstigeToleranz<double> kollinearitaetsbegünstigende_2malFlaechentoleranz, params ReadOnlySpan<Punkt> streckenzug)
    {
        if(streckenzug.Length < 3)
            return Orientierung.Kollinear;

        bool wg4 = streckenzug.Length > 3;

        Span<Punkt> puffer = stackalloc Punkt[3 + (wg4 ? 1 : 0)];
        puffer[0] = streckenzug[0];
        puffer[1] = streckenzug[1];
        puffer[2] = streckenzug[2];

        if(wg4)
            puffer[3] = streckenzug[^1];

        return Gesamtorientierung(kollinearitaetsbegünstigende_2malFlaechentoleranz, puffer);
    }


    /// <summary>
    /// Errechnung des Punktes der links und unten ist.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int IndexLinksUnten(ReadOnlySpan<Punkt> poly) => (int)Polygon.Extrempunkt(poly, Extremum.Min, Hauptrichtung.XSI, Extremum.Min);

    /// <summary>
    /// Rebuilds vertices from edges. The array is sized by Knotenanzahl for the given end type and
    /// filled by the span overload.
    /// </summary>
    internal static Punkt[] Knoten(this ReadOnlySpan<Linie> kanten, Streckenzugende zustand)
    {
        Punkt[] knotenpool = new Punkt[zustand.Knotenanzahl(kanten.Anzahl())];
        Span<Punkt> speicherpool = knotenpool.AsSpan();
        kanten.Knoten(ref speicherpool, zustand == Streckenzugende.Geschlossen);
        return knotenpool;
    }

    /// <summary>
    /// Assumes each edge starts where the previous one ended. Closed chains take P0 of every edge;
    /// open chains also append the last edge's P1. A buffer that is too short is replaced, and the
    /// ref parameter hands the new one back to the caller.
    /// </summary>
    internal static void Knoten(this ReadOnlySpan<Linie> kanten, ref Span<Punkt> speicherpool, bool geschlossen)
    {
        int p = kanten.Length;

        if(!geschlossen)
            p++;

        if(speicherpool.Length < p)
            speicherpool = new Punkt[p];

        if(geschlossen)
            for(int i = 0; i < kanten.Length; i++)
                speicherpool[i] = kanten[i].P0;
        else
        {
            for(int i = 0; i < kanten.Length; i++)
                speicherpool[i] = kanten[i].P0;

            speicherpool[^1] = kanten[^1].P1;
        }
    }

    /// <summary>
    /// Builds the edges between consecutive vertices. For open chains edge k runs from vertex k to
    /// k+1; closed chains delegate to Kanten. If the vertex count yields no edge, an empty span is
    /// returned; a buffer that is too short is replaced by a new array.
    /// </summary>
    internal static Span<Linie> Streckenzug<T>(this ReadOnlySpan<T> knoten, Span<Linie> puffer, Streckenzugende typ) where T:Melmeren.IPunkt
    {
        int p = typ.Kantenanzahl(knoten.Anzahl());

        if(p < 1)
            return default;

        if(puffer.Length < p)
            puffer = new Linie[p];

        if(typ == Streckenzugende.Geschlossen)
            knoten.Kanten<T>(ref puffer, -1);
        else
        {
            Index n = 0;
            Punkt val = knoten[n].Point;
            for(int i = 1; i <= p; i++)
            {
                Punkt p1 = knoten[i].Point;
                puffer[n] = new(val, p1);
                val = p1;
                n = i;
            }
        }

        return puffer[0..p];
    }

    /// <summary>
    /// Makes Length−1 orthogonal edges between consecutive vertices, with no wrap edge.
    /// </summary>
    internal static OrthoLinie[] ToOrthoLinien(Punkt[] polylinie)
    {
        var kanten = new OrthoLinie[polylinie.Length - 1];

        for(int i = 1; i < polylinie.Length; i++)
            kanten[i - 1] = new(polylinie[i - 1], polylinie[i]);

        return kanten;
    }

    /// <summary>
    /// Computes the corner angle in radians at each corner. Kollinear in orient means "not given",
    /// and the orientation is then computed first. The orientation chooses the conversion applied
    /// to each atan2 result: PI + value for UZS, PI − value otherwise. Closed chains return as many
    /// angles as edges; open chains return one fewer.
    /// </summary>
    internal static unsafe Span<double> EingeschlosseneWinkelRad(ReadOnlySpan<Punkt> polygonzug, Streckenzugende typ, Span<double> puffer = default, Orientierung orient = Orientierung.Kollinear)
    {
        if(polygonzug.Length < 3)
            return default;

        if(orient == Orientierung.Kollinear)
            orient = Orientation(polygonzug);

        // Function pointers to the two static converters require this method to be unsafe.
        delegate* <double, double> zuv = orient == Orientierung.UZS ? &ABRechner_ : &ABGRechner_;
        int ank = typ.Kantenanzahl(polygonzug.Anzahl());
        int winkanz = typ == Streckenzugende.Geschlossen ? ank : ank - 1;

        if(puffer.Length < ank)
            puffer = new double[ank];

        int belof = 0;

        for(Indexfolge3 ii = typ.ErsterStreckenzug(polygonzug.Length); ii.Stand < polygonzug.Length; ii = ii.SchleifenweiseInkrementiert())
            puffer[belof++] = ii.WinkelAnEckeRad(polygonzug, zuv);

        // For closed chains the corner at the last vertex, the triple (n−2, n−1, 0), is added when
        // the buffer still has room.
        if(typ == Streckenzugende.Geschlossen && belof < puffer.Length)
            puffer[belof++] = new Indexfolge3(polygonzug.Length - 2, polygonzug.Length - 1, 0).WinkelAnEckeRad(polygonzug, zuv);

        return puffer[0..winkanz];
    }

    /// <summary>
    /// Returns the same starting pairs as ErsteKante, taken as a plain static argument rather than
    /// an extension.
    /// </summary>
    internal static Indexfolge ErsteKantenfolge(Streckenzugende typ, int knotenanzahl)
    {
        if(typ == Streckenzugende.Geschlossen)
            return new(knotenanzahl - 1, 0);
        else
            return new(0, 1);
    }
    /// <summary>
    /// math.atan2 liefert symmetrische Achse, aber physikalisch muss der Winkel Summen 2*Pi + Winkelsumme(Innenwinkel) ergeben.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double ABRechner_(double winkelAusAtan2) => PI + winkelAusAtan2;
    /// <summary>
    /// Winkel ab einem bestimmen Ausgangswinkel in Grobanzeigerichtung zu ermitteln
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double ABGRechner_(double winkelAusAtan2) => PI - winkelAusAtan2;
}
