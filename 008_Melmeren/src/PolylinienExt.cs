/*
 * Provides extension methods for polygons, reinforcement fields, polygon families and rectangles.
 * Several methods fill a caller's speicherpool span and allocate a fresh array only when that span
 * is too short; the buffer they fill is what they return or hand back through ref. The Teilen
 * wrappers turn the at most two point-array fragments of a split into polygons or reinforcement
 * fields that copy metadata from the source. InFamilienKlassifizieren groups a polygon list into
 * outlines with their holes and changes the list it is given. Rechtecke_ adds size, centre and
 * inset helpers for System.Drawing rectangles and merges Rechteck boxes into one enclosing box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using static System.MathF;

namespace Melmeren;

public static class Polygon_
{
    /// <summary>
    /// A null polygon and a polygon with an empty node array give the same result, so callers need
    /// only one check.
    /// </summary>
    internal static bool IsNullOrEmpty(this Polygon? polygon) => polygon == null || ((ReadOnlySpan<Punkt>)polygon.Knoten).IsNullOrEmpty();

    /// <summary>Selbe Reihenfolge wie in der eingegebenen Liste. Ids starten dann ggf. nicht von 0, wenn die Liste nicht von 0 anfing.</summary>
    public static void SetIds(this Span<Polygon> polygone, short startId = 0)
    {
        // Polygons are reference objects, so setting Id changes the shared instances in place. For
        // example, three polygons with startId 5 get 5, 6 and 7. The counter is a short, so it
        // cannot hand out distinct ids to more than 65536 polygons.
        foreach (var poly in polygone)
            poly.Id = startId++;
    }

    /// <summary>Selbe Reihenfolge wie in der eingegebenen Liste. Ids starten dann ggf. nicht von 0, wenn die Liste nicht von 0 anfing.</summary>
    public static void SetIds(this List<Polygon> polygone) => polygone.AsSpan().SetIds();

    /// <summary>
    /// Only polygons whose current winding from IsImUZS differs from the wanted direction are
    /// reversed. A second call with the same flag changes nothing.
    /// </summary>
    public static void SetUmlaufSinn(this List<Polygon> polys, bool uhrzeiger)
    {
        foreach (Polygon poly in polys)
            if (poly.IsImUZS() != uhrzeiger)
                poly.Umkehren();
    }

    /// <summary>
    /// CollectionsMarshal.AsSpan exposes the list's backing array without copying it, so the list
    /// must not grow or shrink while the span is in use.
    /// </summary>
    public static Span<Rechteck> EinzelneRahmen(this List<Polygon> polys, Span<Rechteck> speicherpool = default)
                                        => CollectionsMarshal.AsSpan(polys).EinzelneRahmen(speicherpool);
    public static Span<Rechteck> EinzelneRahmen(this Polygon[] polys, Span<Rechteck> speicherpool = default)
                                        => polys.AsSpan().EinzelneRahmen(speicherpool);
    /// <summary>
    /// Each entry is the polygon's frame from Rahmen(0), in the same order as the input. The
    /// returned span is the entire pool. For example, three polygons written into a pool of five
    /// give a span of length 5 in which only entries 0 to 2 are new. With the default empty pool, a
    /// new array of exactly polys.Length is allocated.
    /// </summary>
    public static Span<Rechteck> EinzelneRahmen(this Span<Polygon> polys, Span<Rechteck> speicherpool = default)
    {
        if (speicherpool.Length < polys.Length)
            speicherpool = new Rechteck[polys.Length];

        for (int i = 0; i < polys.Length; i++)
            speicherpool[i] = polys[i].Rahmen(0);
        return speicherpool;
    }

    /// <summary>
    /// Works like EinzelneRahmen, but each entry is the frame of the family's outer outline only,
    /// so holes do not affect it.
    /// </summary>
    public static Span<Rechteck> EinzelneAussenrahmen<T, TAussen>(this Span<T> polyfamilien, Span<Rechteck> speicherpool = default)
                                        where T : Polyfamilie<TAussen> where TAussen : Polygon
    {
        if (speicherpool.Length < polyfamilien.Length)
            speicherpool = new Rechteck[polyfamilien.Length];

        for (int i = 0; i < polyfamilien.Length; i++)
            speicherpool[i] = polyfamilien[i].Aussenumriss.Rahmen(0);
        return speicherpool;
    }

    /// <summary>
    /// Every closed generic type gets its own static field. The selector delegate is therefore
    /// fetched once per T/TAussen pair and reused on later calls.
    /// </summary>
    static class gk<T, TAussen> where T : Polyfamilie<TAussen> where TAussen : Polygon
    {
        public static Func<T, int>? avv = null;
    }
    /// <summary>
    /// Writes the edges of every family's outer outline one after another into one shared edge
    /// buffer. bereiche[i] records where family i's edges sit in that buffer. Both buffers are
    /// passed by ref, so any replacement array reaches the caller. Each outline gets as many edge
    /// slots as it has nodes.
    /// </summary>
    public static void GesamtAussenkanten<T, TAussen>(this Span<T> polyfamilie, ref Span<Linie> speicherpool, ref Span<Indexoffset> bereiche, int gesamtknotenanz = 0)
                                                                                where T : Polyfamilie<TAussen> where TAussen : Polygon
    {
        // A positive gesamtknotenanz is used as given and skips the summing pass over all
        // families.
        if (gesamtknotenanz < 1)
            gesamtknotenanz = polyfamilie.SumBy(gk<T, TAussen>.avv ??= Polyfamilie<TAussen>.AussenknotenanzahlSelektor);
        if (speicherpool.Length < gesamtknotenanz)
            speicherpool = new Linie[gesamtknotenanz];

        if (bereiche.Length < polyfamilie.Length)
            bereiche = new Indexoffset[polyfamilie.Length];

        // Running start position in the edge buffer; it begins at 0 for the first family.
        var verarbeiteterBereichsDanach = (Index)0;
        for (int i = 0; i < polyfamilie.Length; i++)
        {
            TAussen aussenumr = polyfamilie[i].Aussenumriss;
            // The range is stored in bereiche and kept locally. Its Danach value becomes the next
            // family's start, so the ranges follow each other without gaps.
            var bereich = bereiche[i] = new(verarbeiteterBereichsDanach, aussenumr.Knoten.Length);
            verarbeiteterBereichsDanach = bereich.Danach;

            // The slice covers only this family's range, so Kanten cannot write into another
            // family's slots.
            var umrKanten = speicherpool.Slice(bereich);
            // The family's position i is passed as kantenbesitzer for the edges written into this
            // slice.
            aussenumr.Kanten(ref umrKanten, kantenbesitzer: i);
        }
    }

    /// <summary>
    /// The split returns point-array fragments, and ToPolygonArray turns them into polygons with
    /// the source polygon's Id and flags.
    /// </summary>
    public static Polygon[] Teilen_(this Polygon poly, OrthoLinie schnittOrthoLinie,
                                              out List<int> iGeschnitteneLocher, List<Polygon>? loecher = null)
        => poly.Teilen(schnittOrthoLinie, out iGeschnitteneLocher, loecher).ToPolygonArray(poly);
    /// <summary>
    /// Unlike the polygon overload, this one returns the fragments as a ListBis2 instead of an
    /// array.
    /// </summary>
    public static ListBis2<Bewehrungsfeld> Teilen_(this Bewehrungsfeld bewF, OrthoLinie schnittOrthoLinie,
                                              out List<int> iGeschnitteneLocher, List<Polygon>? loecher = null)
        => bewF.Teilen(schnittOrthoLinie, out iGeschnitteneLocher, loecher).ToBewehrungsfelder(bewF);

    /// <summary>
    /// Passes iKnoten straight through to TeilenAm and converts the fragments into polygons taken
    /// from the source.
    /// </summary>
    public static Polygon[] TeilenAm_(this Polygon poly, int iKnoten, bool horizontally,
                              out List<int> iGeschnitteneLocher, List<Polygon>? loecher = null)
        => poly.TeilenAm(iKnoten, horizontally, out iGeschnitteneLocher, loecher).ToPolygonArray(poly);
    /// <summary>
    /// The resulting fields keep the source field's inclination, reinforcement and lap length as
    /// well as its polygon metadata.
    /// </summary>
    public static Bewehrungsfeld[] TeilenAm(this Bewehrungsfeld bewF, int iKnoten, bool horizontally,
                              out List<int> iGeschnitteneLocher, List<Polygon>? loecher = null)
        => bewF.TeilenAm(iKnoten, horizontally, out iGeschnitteneLocher, loecher).ToBewehrungsfelderArray(bewF);

    /// <summary>
    /// The cast to Index picks the TeilenAm overload that also takes linieVomKnotenNachMin.
    /// </summary>
    public static Polygon[] TeilenAm_(this Polygon poly, int iKnoten, bool horizontally, bool linieVomKnotenNachMin, out List<int> iGeschnitteneLocher, List<Polygon>? loecher)
        => poly.TeilenAm((Index)iKnoten, horizontally, linieVomKnotenNachMin, out iGeschnitteneLocher, loecher).ToPolygonArray(poly);
    public static Bewehrungsfeld[] TeilenAm_(this Bewehrungsfeld poly, int iKnoten, bool horizontally, bool linieVomKnotenNachMin, out List<int> iGeschnitteneLocher, List<Polygon>? loecher)
        => poly.TeilenAm((Index)iKnoten, horizontally, linieVomKnotenNachMin, out iGeschnitteneLocher, loecher).ToBewehrungsfelderArray(poly);

    /// <summary>Prüft nicht die Gitterkanten-Unterschnitte, nur das Polygon vor und nach dem Loch.Teile(). Ist der SchnittPunkt außerhalb oder auf einem des Polygons?</summary>
    public static Polygon[] Teilen_(this Polygon poly, Span<Punkt> schnittOrthoPolylinie,
            out List<Index> iGeschnitteneLocher, List<Polygon>? loecher = null, Koordinatenbewegung richtOrtho2SchnittPolyLine = Koordinatenbewegung.Konstante)
                        => poly.Teilen(schnittOrthoPolylinie, out iGeschnitteneLocher, loecher, richtOrtho2SchnittPolyLine).ToPolygonArray(poly);
    /// <summary>Prüft nicht die Gitterkanten-Unterschnitte, nur das Polygon vor und nach dem Loch.Teile(). Ist der SchnittPunkt außerhalb oder auf einem des Polygons?</summary>
    public static Bewehrungsfeld[] Teilen_(this Bewehrungsfeld bewF, Span<Punkt> schnittOrthoPolylinie,
            out List<Index> iGeschnitteneLocher, List<Polygon>? loecher = null, Koordinatenbewegung richtOrtho2SchnittPolyLine = Koordinatenbewegung.Konstante, double zuEntfernendeKurzkantenlaengeOberschwelle = double.NaN)
                    => bewF.Teilen(schnittOrthoPolylinie, out iGeschnitteneLocher, loecher, richtOrtho2SchnittPolyLine, zuEntfernendeKurzkantenlaengeOberschwelle).ToBewehrungsfelderArray(bewF);

    /// <summary>
    /// Forwards polyOrientStimmt unchanged. Its default of false means the caller makes no claim
    /// about the polygon's orientation.
    /// </summary>
    public static Polygon[] TeilenSchnittPolylinieDrinnen_(this Polygon poly, Punkt[] schnittOrthoPolylinie, Koordinatenbewegung richtOrtho2SchnittPolyLine, out List<Index> iGeschnitteneLocher, List<Polygon>? loecher = null, bool polyOrientStimmt = false)
                        => poly.TeilenSchnittPolylinieDrinnen(schnittOrthoPolylinie, richtOrtho2SchnittPolyLine, out iGeschnitteneLocher, loecher, polyOrientStimmt).ToPolygonArray(poly);
    public static Bewehrungsfeld[] TeilenSchnittPolylinieDrinnen_(this Bewehrungsfeld bewF, Punkt[] schnittOrthoPolylinie, Koordinatenbewegung richtOrtho2SchnittPolyLine, out List<Index> iGeschnitteneLocher, List<Polygon>? loecher = null, bool polyOrientStimmt = false)
                        => bewF.TeilenSchnittPolylinieDrinnen(schnittOrthoPolylinie, richtOrtho2SchnittPolyLine, out iGeschnitteneLocher, loecher, polyOrientStimmt).ToBewehrungsfelderArray(bewF);

    /// <summary>
    /// Forwards the cutting polyline, the precomputed intersection point and the indices around it
    /// on both the cutter and the polygon. The inner split receives them as given.
    /// </summary>
    public static Polygon[] TeilenSchnittKreuzt1Kante_(this Polygon poly, Punkt[] schneiderOrthoPolylinie, int iSchneiderVorSchnittPt, Koordinatenbewegung richtOrthoZuSchneiderPolylinie, in Punkt schnittPt, int iOpferVorSchnittPt, int iOpferNachSchnittPt,
                                              out List<Index> iGeschnitteneLocher, List<Polygon>? loecher = null)
                        => poly.TeilenSchnittKreuzt1Kante(schneiderOrthoPolylinie,
                                iSchneiderVorSchnittPt, richtOrthoZuSchneiderPolylinie, in schnittPt, iOpferVorSchnittPt, iOpferNachSchnittPt, out iGeschnitteneLocher, loecher).ToPolygonArray(poly);
    /// <summary>
    /// Same as the polygon version, but the fragments become reinforcement fields carrying the
    /// source field's data.
    /// </summary>
    public static Bewehrungsfeld[] TeilenSchnittKreuzt1Kante_(this Bewehrungsfeld bewF, Punkt[] schneiderOrthoPolylinie, int iSchneiderVorSchnittPt, Koordinatenbewegung richtOrthoZuSchneiderPolylinie, in Punkt schnittPt, int iOpferVorSchnittPt, int iOpferNachSchnittPt,
                                              out List<Index> iGeschnitteneLocher, List<Polygon>? loecher = null)
                        => bewF.TeilenSchnittKreuzt1Kante(schneiderOrthoPolylinie,
                                iSchneiderVorSchnittPt, richtOrthoZuSchneiderPolylinie, in schnittPt, iOpferVorSchnittPt, iOpferNachSchnittPt, out iGeschnitteneLocher, loecher).ToBewehrungsfelderArray(bewF);

    /// <summary>Liste muss immutable bleiben, da klassenexterne Verweise auf gleiches Listen-Speichergebiet bestehen können.</summary>
    /// <remarks>null ist weder im Array, noch als auch nicht beim IsNullOrEmpty()! Nutze einfach ?? [] nach dem Aufruf vor der Iteration.</remarks>
    internal static Polygon[] ToPolygonArray(this ListBis2<Punkt[]> fragmente, Polygon andereDatenquelle) => fragmente.ToPolygone(andereDatenquelle).ToArray();

    /// <summary>Liste muss immutable bleiben, da klassenexterne Verweise auf gleiches Listen-Speichergebiet bestehen können.</summary>
    /// <remarks>null ist weder im Array, noch als auch nicht beim IsNullOrEmpty()! Nutze einfach ?? [] nach dem Aufruf vor der Iteration.</remarks>
    internal static ListBis2<Polygon> ToPolygone(this ListBis2<Punkt[]> fragmente, Polygon andereDatenquelle)
    {
        // Every fragment gets the same Id, IsKreisformig and Markiert values as the source, so
        // after a split both halves share one Id.
        Polygon ToPolygon(Punkt[] fragment) => new(fragment, andereDatenquelle.Id, andereDatenquelle.IsKreisformig, andereDatenquelle.Markiert);
        // Das Ergebnis ist eine immutable, also nicht direkt modifizierbare Reihung mit bis zu zwei Fragmenten
        if (fragmente.Length == 0)
            return default(ListBis2<Polygon>);
        // Reached only with at least one fragment. Fragments are taken by position, first then
        // second, and keep that order in the result.
        var polyA = ToPolygon(fragmente[BinaryNumSys.N0]);
        // A split that produced a single fragment gives a one-element list.
        if (fragmente.Length == 1)
            return new(polyA);
        // Only the first two fragments are used.
        var polyB = ToPolygon(fragmente[BinaryNumSys.N1]);
        return new(in polyA, in polyB);
    }
    /// <summary>Liste muss immutable bleiben, da klassenexterne Verweise auf gleiches Listen-Speichergebiet bestehen können.</summary>
    /// <remarks>null ist weder im Array, noch als auch nicht beim IsNullOrEmpty()! Nutze einfach ?? [] nach dem Aufruf vor der Iteration.</remarks>
    internal static Bewehrungsfeld[] ToBewehrungsfelderArray(this ListBis2<Punkt[]> fragmente, Bewehrungsfeld andereDatenquelle) => fragmente.ToBewehrungsfelder(andereDatenquelle).ToArray();

    /// <summary>Liste muss immutable bleiben, da klassenexterne Verweise auf gleiches Listen-Speichergebiet bestehen können.</summary>
    /// <remarks>null ist weder im Array, noch als auch nicht beim IsNullOrEmpty()! Nutze einfach ?? [] nach dem Aufruf vor der Iteration.</remarks>
    internal static ListBis2<Bewehrungsfeld> ToBewehrungsfelder(this ListBis2<Punkt[]> fragmente, Bewehrungsfeld andereDatenquelle)
    {
        // Besides the polygon metadata, each fragment copies the source field's
        // XAchseninklination, Bewehrung and ManuelleStosslaenge, so both pieces keep the same
        // reinforcement settings.
        Bewehrungsfeld ToBewehrungsfeld(Punkt[] fragment) => new(andereDatenquelle.XAchseninklination, andereDatenquelle.Bewehrung, andereDatenquelle.ManuelleStosslaenge, fragment,
                                                                        andereDatenquelle.Id, andereDatenquelle.IsKreisformig, andereDatenquelle.Markiert);
        // Das Ergebnis ist eine immutable, also nicht direkt modifizierbare Reihung mit bis zu zwei Fragmenten
        if (fragmente.Length == 0)
            return default(ListBis2<Bewehrungsfeld>);
        // Same order rules as for polygons: the first fragment comes first, and an empty input has
        // already returned a default list.
        var polyA = ToBewehrungsfeld(fragmente[BinaryNumSys.N0]);
        if (fragmente.Length == 1)
            return new(polyA);
        var polyB = ToBewehrungsfeld(fragmente[BinaryNumSys.N1]);
        return new(in polyA, in polyB);
    }

    #region Methoden der vorher prozeduralRasterpolygon-statischen-Klasse, die Sinn und Geltungsraum nach oben gewandert sind.

    /// <summary>
    /// Array overload that runs the span version on the whole array.
    /// </summary>
    internal static Indexfolge MoeglichstQuerausgerichteteKanteAb<F1, F2>(this Punkt[] polygon, in Punkt_Index start, out int iVor, out int iNach,
                                                        F1 hauptrichtKoord, F2 querrichtKoord) where F1 : ISelektor<Punkt, double> where F2 : ISelektor<Punkt, double>
                                            => MoeglichstQuerausgerichteteKanteAb(polygon.AsSpan(), in start, out iVor, out iNach, hauptrichtKoord, querrichtKoord);

    /// <summary>
    /// Chooses the edge that leaves the start node. A neighbour sharing the start's main-direction
    /// coordinate wins first, and the previous neighbour is checked before the next one. Failing
    /// that, a neighbour sharing the cross coordinate points to the edge toward the other
    /// neighbour. With main = y, a start at (2,5) and a previous node at (0,5) gives (start,
    /// previous). With a previous node at (2,1) and a next node at (4,3), the shared x of the
    /// previous node gives (start, next).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static Indexfolge MoeglichstQuerausgerichteteKanteAb<F1, F2>(this Span<Punkt> polygon, in Punkt_Index start, out int iVor, out int iNach,
                                                        F1 hauptrichtKoord, F2 querrichtKoord) where F1 : ISelektor<Punkt, double> where F2 : ISelektor<Punkt, double>
    {
        // The neighbour indices are returned through out parameters even when the result is the
        // invalid default.
        iVor = polygon.NextIndex(start.Index, false);
        iNach = polygon.NextIndex(start.Index, true);
        double start_y = hauptrichtKoord.Selekt(start.P);
        ref Punkt vor = ref polygon[iVor];
        ref Punkt nach = ref polygon[iNach];
        // Wenn die eine Kante hauptrichtung ist, dann ist die Gefundene jene mit der nächsten Änderung.
        if (hauptrichtKoord.Selekt(vor) == start_y) return new((Index)start.Index, (Index)iVor);
        if (hauptrichtKoord.Selekt(nach) == start_y) return new((Index)start.Index, (Index)iNach);

        double start_x = querrichtKoord.Selekt(start.P);
        // Sonst ist die aktuelle SchnittKante schon mal über die Kante geschnitten worden. Also nutze den andern Schnittpunkt:
        if (querrichtKoord.Selekt(vor) == start_x) return new((Index)start.Index, (Index)iNach);
        if (querrichtKoord.Selekt(nach) == start_x) return new((Index)start.Index, (Index)iVor);
        // Neither neighbour shares a coordinate with the start, so no axis-aligned choice is
        // possible.
        return Indexfolge.DefaultUngueltig();
    }
    /// <summary>
    /// Same selection order as the generic-selector version, but coordinates come from delegates
    /// and equality is decided by gleichheit.Equals instead of ==.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static Indexfolge MoeglichstQuerausgerichteteKanteAb<GF>(this Span<Punkt> polygon, in Punkt_Index start, out int iVor, out int iNach,
                                                                               Func<Punkt, double> hauptrichtKoord, Func<Punkt, double> querrichtKoord, GF gleichheit)
                                                                    where GF : IGleichheitsrechner<double>
    {
        iVor = polygon.NextIndex(start.Index, false);
        iNach = polygon.NextIndex(start.Index, true);
        double start_y = hauptrichtKoord(start.P);
        ref Punkt vor = ref polygon[iVor];
        ref Punkt nach = ref polygon[iNach];
        // Wenn die eine Kante hauptrichtung ist, dann ist die Gefundene jene mit der nächsten Änderung.
        if (gleichheit.Equals(hauptrichtKoord(vor), start_y)) return new((Index)start.Index, (Index)iVor);
        if (gleichheit.Equals(hauptrichtKoord(nach), start_y)) return new((Index)start.Index, (Index)iNach);

        double start_x = querrichtKoord(start.P);
        // Sonst ist die aktuelle SchnittKante schon mal über die Kante geschnitten worden. Also nutze den andern Schnittpunkt:
        if (gleichheit.Equals(querrichtKoord(vor), start_x)) return new((Index)start.Index, (Index)iNach);
        if (gleichheit.Equals(querrichtKoord(nach), start_x)) return new((Index)start.Index, (Index)iVor);
        return Indexfolge.DefaultUngueltig();
    }
    #endregion

    /// <summary>
    /// Passes the same bar direction on to every family in the collection.
    /// </summary>
    public static void SetZerlegungsorient<TAussenumr>(this BamPolyfamilien<TAussenumr> umrisse, Bool stabrichtX) where TAussenumr : Polygon, new()
    {
        foreach (var umriss in umrisse)
            umriss.SetZerlegungsorient(stabrichtX);
    }
    /// <summary>
    /// The fields are called with false as the second argument.
    /// </summary>
    public static void SetZerlegungsorient(this Span<Bewehrungsfeld> umrisse, Bool stabrichtX)
    {
        foreach (var umriss in umrisse)
            umriss.SetZerlegungsorient(stabrichtX, false);
    }

    /// <summary>Zählt alle Index-Knoten</summary>
    public static int Knotenanzahl(this IList<KonkaverStreckenzug> konkaveKanten) => konkaveKanten.Sum(l => l.Knoten.Length);
    /// <summary>
    /// Copies the node indices of all chains into container, chain after chain, in list order.
    /// container must hold at least Knotenanzahl() entries, or span indexing throws. kanteNr counts
    /// nodes written, not edges.
    /// </summary>
    public static void Knotensammlung(this IList<KonkaverStreckenzug> konkaveKanten, Span<Index> container)
    {
        int kanteNr = 0;
        for (int i = 0; i < konkaveKanten.Count; i++)
        {
            var konKaSt = konkaveKanten[i];
            for (int j = 0; j < konKaSt.Knoten.Length; j++)
                container[kanteNr++] = konKaSt.Knoten[j];
        }
    }

    /// <summary>
    /// Removes polygons that fail HatMin3Ecken. i advances only when the polygon is kept, so after
    /// a removal the same position is checked again against the reassigned list.
    /// </summary>
    public static ListBis2<T> NichtgenugBzglKnotenanzahlEntfernt<T>(this ListBis2<T> polygone) where T : Polygon
    {
        for (var i = BinaryNumSys.N0; (int)i < polygone.Length;)
            if (!polygone[i].HatMin3Ecken())
                polygone = polygone.RemovedAt(i);
            else
                i++;
        return polygone;
    }
    /// <summary>
    /// Each pass takes the next remaining polygon as an outline and moves every later polygon that
    /// lies in it (and is not marked as a hole to fill) into that outline's family. Such holes are
    /// removed from the input list. Holes that AddLoch rejects are also reported through
    /// ausreisserloecher. A null list gives an empty result.
    /// </summary>
    public static List<BamPolyfamilie<TAussenumr>> InFamilienKlassifizieren<TAussenumr>([Zustandsänderung] this List<Polygon>? polygone, out List<(Polygon loch, Gemeinbereiche baupantyp)> ausreisserloecher,
                                                                                            Predicate<Polygon>? isUeberrollbares = null) where TAussenumr : Polygon, new()
    {
        ausreisserloecher = [];
        if (polygone == null)
            return new(0);
        // One area per polygon is kept on the stack as the sort key, and the polygon list is
        // reordered together with these keys.
        Span<double> flaechensortiert = stackalloc double[polygone.Count];
        for (int i = 0; i < polygone.Count; i++)
            flaechensortiert[i] = polygone[i].Flaeche().Rohwert;
        flaechensortiert.Sort(polygone, true);
        isUeberrollbares ??= Delegaten.FalsePredikat<Polygon>();
        var ergebAussenumrissLockTrenn = new List<BamPolyfamilie<TAussenumr>>();
        // For a Bewehrungsfeld family, the outline becomes a new field with NaN inclination,
        // default reinforcement data and a lap length of 0, keeping the nodes, Id and flags.
        // Otherwise the polygon itself is cast, and the as cast gives null when it is not a
        // TAussenumr.
        bool generiertAusBewFeld = typeof(TAussenumr) == typeof(Bewehrungsfeld);
        // polygone.Count is read on every pass because holes are removed inside the loop. A
        // polygon absorbed as a hole never becomes an outline.
        for (Index i = 0; (int)i < polygone.Count; i++)
        {
            var nordmax = polygone[(int)i];
            var isZuFillendesLoch = false;
            var ergeb = new BamPolyfamilie<TAussenumr>((generiertAusBewFeld
                            ? new Bewehrungsfeld(float.NaN, default(FlaechenbewDaten), 0f,
                                                                        nordmax.Knoten, nordmax.Id, nordmax.IsKreisformig, nordmax.Markiert)
                            : nordmax) as TAussenumr);
            // j advances only when nothing was removed, because RemoveAt moves the following
            // polygon into position j.
            for (var j = (int)i + 1; j < polygone.Count;)
            {
                var poly = polygone[j];
                // Polygons flagged as holes to fill stay in the list and later get a family of
                // their own.
                if (poly.HatEinSegmentIm(nordmax, out isZuFillendesLoch) && !isZuFillendesLoch)
                {
                    polygone.RemoveAt(j);
                    Gemeinbereiche ausreisserLoch;
                    // The hole has already been removed from the list either way. When AddLoch
                    // refuses it, the pair of polygon and Gemeinbereiche value goes to the
                    // outliers instead.
                    if (!ergeb.AddLoch(poly, isUeberrollbares(poly), out ausreisserLoch))
                        ausreisserloecher.Add((poly, ausreisserLoch));
                }
                else
                    j++;
            }
            // Every outline gets a family, including those without any holes.
            ergebAussenumrissLockTrenn.Add(ergeb);
        }
        return ergebAussenumrissLockTrenn;
    }
}

public static class Rechtecke_
{
    /// <summary>
    /// Returns width and height only; position is dropped.
    /// </summary>
    public static Abmessungen<int> Groesse(this Rectangle rect) => new(rect.Width, rect.Height);
    /// <summary>wie Rect (100, 200, 300, 400).Abmessfigur() == {(0 0) 300x400}</summary>
    public static Rectangle Abmessfigur(this Rectangle rect) => new(0, 0, rect.Width, rect.Height);
    /// <summary>
    /// Integer division truncates, so Left 1 and Right 4 give a centre x of 2.
    /// </summary>
    public static Point Mitte(this Rectangle rect) => new((rect.Left + rect.Right) / 2, (rect.Top + rect.Bottom) / 2);
    /// <summary>
    /// Adds the shift after the truncating midpoint calculation.
    /// </summary>
    public static Point Mitte(this Rectangle rect, (int x, int y) verschiebung)
                                        => new(verschiebung.x + (rect.Left + rect.Right) / 2, verschiebung.y + (rect.Top + rect.Bottom) / 2);
    /// <summary>
    /// Works in local coordinates from the origin and ignores rect.X/Y. For 300x400 with offset 10
    /// the result is (10,10,280,380), and a negative offset grows it.
    /// </summary>
    public static Rectangle OffsetImLKS(this Rectangle rect, int offsetwert)
                                        => new(offsetwert, offsetwert, rect.Width - offsetwert * 2, rect.Height - offsetwert * 2);
    /// <summary>
    /// Keeps the origin corner and moves only the far edges, so 300x400 with delta 10 gives
    /// (0,0,290,390).
    /// </summary>
    public static Rectangle UrsprungsfernkantenVerschobenImLKS(this Rectangle rect, int delta)
                                        => new(0, 0, rect.Width - delta, rect.Height - delta);
    /// <summary><c>Vector128&lt;> ist eine struct im 128-Bit-Register</c></summary>
    public static Rechteck EinRahmung(this Span<Rechteck> bBoxen)
    {
        // Needs at least one box. An empty span throws here because the first box seeds the
        // running min and max.
        ref var box_0 = ref bBoxen[0];
        // Element 0 holds x and element 1 holds y, so one Min and one Max per box update both axes
        // together.
        var minXY = Vector128.Create(box_0.Xmin, box_0.Ymin);
        var maxXY = Vector128.Create(box_0.Xmax, box_0.Ymax);
        // The loop starts at 1 because box 0 already set the starting values.
        for (int i = 1; i < bBoxen.Length; i++)
        {
            ref var box_i = ref bBoxen[i];
            minXY = Vector128.Min(minXY, Vector128.Create(box_i.Xmin, box_i.Ymin));
            maxXY = Vector128.Max(maxXY, Vector128.Create(box_i.Xmax, box_i.Ymax));
        }
        // Boxes with x 0..2, y 1..3 and x 1..5, y -1..2 give x 0..5 and y -1..3, passed in the
        // order xmin, xmax, ymin, ymax.
        return new Rechteck(minXY[0], maxXY[0], minXY[1], maxXY[1]);
    }
}
