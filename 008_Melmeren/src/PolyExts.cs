/*
 * Extension methods for polygons, spans of polygons, polygon families and split results. They set
 * ids and winding direction, fill span buffers with bounding rectangles and outer edges, find an
 * edge at a node, flatten the nodes of KonkaverStreckenzug lists, and group polygons into families
 * of one outer outline plus holes. Each method that takes a buffer reuses it when it is long
 * enough and otherwise allocates a new array. It then returns the buffer or writes it back through
 * ref, so callers must use that span rather than their own. The split wrappers pass fragments
 * through ToPolygone or ToBewehrungsfelder, which copy the source's attributes onto every piece.
 * InFamilienKlassifizieren reorders its input list and removes holes from it.
 */
using System;

using System.Collections;

using System.Collections.Generic;

using System.Linq;

using System.Runtime.CompilerServices;


using static Melmeren.Punkte_;



namespace Melmeren

{
    public static class PolyExts
    {
        /// <summary>
        /// A polygon counts as empty when it is null or its Knoten is null or empty, so callers
        /// need only one check.
        /// </summary>
        internal static bool IsNullOrEmpty(this Polygon polygon) => polygon == null || polygon.Knoten.IsNullOrEmpty();
        /// <summary>
        /// Numbers the polygons in span order, starting at startId. For example, startId 5 with
        /// three polygons gives ids 5, 6 and 7.
        /// </summary>
        public static void SetIds(this Span<Polygon> polygone, short startId = 0)
        {
            for (int i = 0; i < polygone.Length; i++) polygone[i].Id = startId++;
        }
        /// <summary>
        /// The list overload always starts numbering at 0.
        /// </summary>
        public static void SetIds(this List<Polygon> polygone) => polygone.AsSpan().SetIds();

        public static void SetUmlaufSinn(this List<Polygon> polys, bool uhrzeiger)
        {
            // Reverses only the polygons whose IsImUZS result differs from uhrzeiger, so a second
            // call with the same value changes nothing.
            foreach (var x in polys) if (x.IsImUZS() != uhrzeiger) x.Umkehren();
        }

        public static Span<Rechteck> EinzelneRahmen(this List<Polygon> polys, Span<Rechteck> speicherpool = default) => polys.AsSpan().EinzelneRahmen(speicherpool);
        public static Span<Rechteck> EinzelneRahmen(this Polygon[] polys, Span<Rechteck> speicherpool = default) => polys.AsSpan().EinzelneRahmen(speicherpool);
        /// <summary>
        /// Stores the Rahmen of polys[i] in slot i.
        /// </summary>
        public static Span<Rechteck> EinzelneRahmen(this Span<Polygon> polys, Span<Rechteck> speicherpool = default)
        {
            // A default pool has length 0, so leaving out speicherpool always allocates exactly
            // polys.Length slots.
            if (speicherpool.Length < polys.Length) speicherpool = new Rechteck[polys.Length];
            for (int i = 0; i < polys.Length; i++) speicherpool[i] = polys[i].Rahmen();
            // A larger pool is returned at its full length, and slots past polys.Length keep
            // whatever they held before, so only the first polys.Length entries belong to this
            // call.
            return speicherpool;
        }
        /// <summary>
        /// Same buffer rule as EinzelneRahmen, but it takes the frame of each family's Aussenumriss
        /// and ignores its holes.
        /// </summary>
        public static Span<Rechteck> EinzelneAussenrahmen<T, TAussen>(this Span<T> polyfamilien, Span<Rechteck> speicherpool = default)
            where T : Polyfamilie<TAussen>
            where TAussen : Polygon
        {
            if (speicherpool.Length < polyfamilien.Length) speicherpool = new Rechteck[polyfamilien.Length];
            for (int i = 0; i < polyfamilien.Length; i++) speicherpool[i] = polyfamilien[i].Aussenumriss.Rahmen();
            return speicherpool;
        }

        /// <summary>
        /// Writes the edges of every family's outer outline one after another into speicherpool and
        /// records each family's slice in bereiche. Both are ref so that a newly allocated buffer
        /// reaches the caller.
        /// </summary>
        public static void GesamtAussenkanten<T, TAussen>(this Span<T> polyfamilie, ref Span<Linie> speicherpool, ref Span<Indexoffset> bereiche, int gesamtknotenanz = 0)
            where T : Polyfamilie<TAussen>
            where TAussen : Polygon
        {
            // Any count below 1 makes the method sum the outer node counts itself. A positive
            // count is used as the total without checking, so it must not be smaller than the real
            // sum, or the slicing below runs past the pool.
            if (gesamtknotenanz < 1) gesamtknotenanz = polyfamilie.SumBy(Polyfamilie<TAussen>.AussenknotenanzahlSelektor);
            if (speicherpool.Length < gesamtknotenanz) speicherpool = new Linie[gesamtknotenanz];
            // bereiche needs one entry per family, not one per edge.
            if (bereiche.Length < polyfamilie.Length) bereiche = new Indexoffset[polyfamilie.Length];
            // schreibeIndex is the next free slot in speicherpool and carries over from family to
            // family.
            Index schreibeIndex = 0;
            for (int i = 0; i < polyfamilie.Length; i++)
            {
                var aussen = polyfamilie[i].Aussenumriss;
                // Each family's slice is as long as its outer node count, one edge per node of the
                // closed outline. For example, families with 4 and 6 outer nodes get slices
                // starting at 0 and 4, each with its own length.
                Indexoffset bereich = bereiche[i] = new(schreibeIndex, aussen.Knoten.Length);
                // Moves the write position to the slot after this family's slice, so the slices
                // never overlap.
                schreibeIndex = bereich.Danach;
                // Das Einschränken zur Mitgabe ist keine Bedingung für den Aufruf genau dieser Methode, sondern ist für die Parallelisierung hilfreich.
                Span<Linie> lin = speicherpool.Slice(bereich); aussen.Kanten(ref lin, i);
            }
        }



        #region Teilen
        /// <inheritdoc cref="Teilen(Polygon, OrthoLinie, out List{int})"/>
        public static Polygon[] Teilen_(this Polygon poly, OrthoLinie schnittOrthoLinie, out List<int> iGeschnitteneLocher, List<Polygon> loecher = null)
            => poly.Teilen(schnittOrthoLinie, out iGeschnitteneLocher, loecher).ToPolygonArray(poly);

        /// <inheritdoc cref="Teilen(Bewehrungsfeld, OrthoLinie, out List{int})"/>
        public static ListBis2<Bewehrungsfeld> Teilen_(this Bewehrungsfeld bewF, OrthoLinie schnittOrthoLinie, out List<int> iGeschnitteneLocher, List<Polygon> loecher = null)
            => bewF.Teilen(schnittOrthoLinie, out iGeschnitteneLocher, loecher).ToBewehrungsfelder(bewF);

        /// <inheritdoc cref="Teilen(Polygon, int, bool, out List{int})"/>
        public static Polygon[] TeilenAm_(this Polygon poly, int iKnoten, bool horizontally, out List<int> iGeschnitteneLocher, List<Polygon> loecher = null)
            => poly.TeilenAm(iKnoten, horizontally, out iGeschnitteneLocher, loecher).ToPolygonArray(poly);

        /// <inheritdoc cref="Teilen(Bewehrungsfeld, int, bool, out List{int})"/>
        public static Bewehrungsfeld[] TeilenAm(this Bewehrungsfeld bewF, int iKnoten, bool horizontally, out List<int> iGeschnitteneLocher, List<Polygon> loecher = null)
            => bewF.TeilenAm(iKnoten, horizontally, out iGeschnitteneLocher, loecher).ToBewehrungsfelderArray(bewF);

        /// <inheritdoc cref="Teilen(Polygon, int, bool, bool, out List{int})"/>
        public static Polygon[] TeilenAm_(this Polygon poly, int iKnoten, bool horizontally, bool linieVomKnotenNachMin, out List<int> iGeschnitteneLocher, List<Polygon> loecher)
            => poly.TeilenAm(iKnoten, horizontally, linieVomKnotenNachMin, out iGeschnitteneLocher, loecher).ToPolygonArray(poly);

        /// <inheritdoc cref="Teilen(Bewehrungsfeld, int, bool, bool, out List{int})"/>
        public static Bewehrungsfeld[] TeilenAm_(this Bewehrungsfeld poly, int iKnoten, bool horizontally, bool linieVomKnotenNachMin, out List<int> iGeschnitteneLocher, List<Polygon> loecher)
            => poly.TeilenAm(iKnoten, horizontally, linieVomKnotenNachMin, out iGeschnitteneLocher, loecher).ToBewehrungsfelderArray(poly);


        /// <inheritdoc cref="Teilen(Polygon, ReadOnlySpan{Punkt}, out List{int}, List{Polygon}, Koordinatenbewegung, double)"/>
        public static Polygon[] Teilen_(this Polygon poly, Span<Punkt> schnittOrthoPolylinie, out List<Index> iGeschnitteneLocher, List<Polygon> loecher = null, Koordinatenbewegung richtOrtho2SchnittPolyLine = Koordinatenbewegung.Konstante)
            => poly.Teilen(schnittOrthoPolylinie, out iGeschnitteneLocher, loecher, richtOrtho2SchnittPolyLine, double.NaN).ToPolygonArray(poly);

        /// <inheritdoc cref="Teilen(Bewehrungsfeld, ReadOnlySpan{Punkt}, out List{int}, List{Polygon}, Koordinatenbewegung, double)"/>
        public static Bewehrungsfeld[] Teilen_(this Bewehrungsfeld bewF, Span<Punkt> schnittOrthoPolylinie, out List<Index> iGeschnitteneLocher, List<Polygon> loecher = null, Koordinatenbewegung richtOrtho2SchnittPolyLine = Koordinatenbewegung.Konstante, double zuEntfernendeKurzkantenlaengeOberschwelle = double.NaN)
            => bewF.Teilen(schnittOrthoPolylinie, out iGeschnitteneLocher, loecher, richtOrtho2SchnittPolyLine, zuEntfernendeKurzkantenlaengeOberschwelle).ToBewehrungsfelderArray(bewF);

        /// <inheritdoc cref="TeilenSchnittPolylinieDrinnen(Polygon, ReadOnlySpan{Punkt}, Koordinatenbewegung, out List{int}, List{Polygon}, bool)"/>
        public static Polygon[] TeilenSchnittPolylinieDrinnen_(this Polygon poly, Punkt[] schnittOrthoPolylinie, Koordinatenbewegung richtOrtho2SchnittPolyLine, out List<Index> iGeschnitteneLocher, List<Polygon> loecher = null, bool polyOrientStimmt = false)
            => poly.TeilenSchnittPolylinieDrinnen(schnittOrthoPolylinie, richtOrtho2SchnittPolyLine, out iGeschnitteneLocher, loecher, polyOrientStimmt).ToPolygonArray(poly);

        /// <inheritdoc cref="TeilenSchnittPolylinieDrinnen(Bewehrungsfeld, ReadOnlySpan{Punkt}, Koordinatenbewegung, out List{int}, List{Polygon}, bool)"/>
        public static Bewehrungsfeld[] TeilenSchnittPolylinieDrinnen_(this Bewehrungsfeld bewF, Punkt[] schnittOrthoPolylinie, Koordinatenbewegung richtOrtho2SchnittPolyLine, out List<Index> iGeschnitteneLocher, List<Polygon> loecher = null, bool polyOrientStimmt = false)
            => bewF.TeilenSchnittPolylinieDrinnen(schnittOrthoPolylinie, richtOrtho2SchnittPolyLine, out iGeschnitteneLocher, loecher, polyOrientStimmt).ToBewehrungsfelderArray(bewF);


        /// <inheritdoc cref="TeilenSchnittKreuzt1Kante(Polygon, Punkt[], int, Koordinatenbewegung, in Punkt, int, int, out List{int}, List{Polygon})"/>
        public static Polygon[] TeilenSchnittKreuzt1Kante_(this Polygon poly, Punkt[] schneiderOrthoPolylinie, int iSchneiderVorSchnittPt, Koordinatenbewegung richtOrthoZuSchneiderPolylinie, in Punkt schnittPt, int iOpferVorSchnittPt, int iOpferNachSchnittPt, out List<Index> iGeschnitteneLocher, List<Polygon> loecher = null)
            => poly.TeilenSchnittKreuzt1Kante(schneiderOrthoPolylinie, iSchneiderVorSchnittPt, richtOrthoZuSchneiderPolylinie, schnittPt, iOpferVorSchnittPt, iOpferNachSchnittPt, out iGeschnitteneLocher, loecher).ToPolygonArray(poly);

        /// <inheritdoc cref="TeilenSchnittKreuzt1Kante(Bewehrungsfeld, Punkt[], int, Koordinatenbewegung, in Punkt, int, int, out List{int}, List{Polygon})"/>
        public static Bewehrungsfeld[] TeilenSchnittKreuzt1Kante_(this Bewehrungsfeld bewF, Punkt[] schneiderOrthoPolylinie, int iSchneiderVorSchnittPt, Koordinatenbewegung richtOrthoZuSchneiderPolylinie, in Punkt schnittPt, int iOpferVorSchnittPt, int iOpferNachSchnittPt, out List<Index> iGeschnitteneLocher, List<Polygon> loecher = null)
            => bewF.TeilenSchnittKreuzt1Kante(schneiderOrthoPolylinie, iSchneiderVorSchnittPt, richtOrthoZuSchneiderPolylinie, schnittPt, iOpferVorSchnittPt, iOpferNachSchnittPt, out iGeschnitteneLocher, loecher).ToBewehrungsfelderArray(bewF);


        /// <summary>
        /// <para>Für Ergebnisse von <see cref="Polygon.Teilen(OrthoLinie, out List{int}, List{Polygon})"/>
        /// und Ähnlichem auf Basis von <see cref="ListBis2{T}"/>.</para> 
        /// </summary>
        internal static Polygon[] ToPolygonArray(this ListBis2<Punkt[]> fragmente, Polygon andereDatenquelle) => fragmente.ToPolygone(andereDatenquelle).ToArray();
        /// <summary>
        /// Turns up to two split fragments into polygons. Each piece gets the source's Id,
        /// IsKreisformig and Markiert, so both halves of a split share one Id.
        /// </summary>
        internal static ListBis2<Polygon> ToPolygone(this ListBis2<Punkt[]> fragmente, Polygon andereDatenquelle)
        {
            Polygon ToPolygon(Punkt[] fragment) => new(fragment, andereDatenquelle.Id, andereDatenquelle.IsKreisformig, andereDatenquelle.Markiert);

            // No fragments gives the default (empty) ListBis2, not an error.
            if (fragmente.Length == 0) return default;
            var ergebnis0 = ToPolygon(fragmente[BinaryNumSys.N0]);
            // A single fragment gives a one-element list, and the second fragment is never read.
            if (fragmente.Length == 1) return new(ergebnis0);
            var ergebnis1 = ToPolygon(fragmente[BinaryNumSys.N1]); return new(ergebnis0, ergebnis1);
        }
        /// <summary>
        /// Array form of ToBewehrungsfelder, for the array-returning split wrappers.
        /// </summary>
        internal static Bewehrungsfeld[] ToBewehrungsfelderArray(this ListBis2<Punkt[]> fragmente, Bewehrungsfeld andereDatenquelle) => fragmente.ToBewehrungsfelder(andereDatenquelle).ToArray();
        /// <summary>
        /// Like ToPolygone, but each fragment becomes a Bewehrungsfeld.
        /// </summary>
        internal static ListBis2<Bewehrungsfeld> ToBewehrungsfelder(this ListBis2<Punkt[]> fragmente, Bewehrungsfeld andereDatenquelle)
        {
            // Besides Id and the flags, each piece also keeps the source's XAchseninklination,
            // Bewehrung and ManuelleStosslaenge, so both parts keep the source's reinforcement
            // settings.
            Bewehrungsfeld ToBewehrungsfeld(Punkt[] fragment) => new(andereDatenquelle.XAchseninklination, andereDatenquelle.Bewehrung, andereDatenquelle.ManuelleStosslaenge, fragment, andereDatenquelle.Id, andereDatenquelle.IsKreisformig, andereDatenquelle.Markiert);
            if (fragmente.Length == 0) return default;
            var ergebnis0 = ToBewehrungsfeld(fragmente[BinaryNumSys.N0]);
            if (fragmente.Length == 1) return new(ergebnis0);
            var f1 = fragmente[BinaryNumSys.N1]; var ergebnis1 = ToBewehrungsfeld(f1); return new(ergebnis0, ergebnis1);
        }
        #endregion Teilen



        /// <summary>
        /// Liefert die am Knoten <paramref name="start"/> anliegende Kante, entlang der die Hauptrichtungskoordinate gleich bleibt,
        /// ersatzweise die Gegenkante zu derjenigen, entlang der die Querrichtungskoordinate gleich bleibt.
        /// </summary>
        internal static Indexfolge MoeglichstQuerausgerichteteKanteAb<F1, F2>(this Punkt[] polygon, in Punkt_Index start, out int iVor, out int iNach, F1 hauptrichtKoord, F2 querrichtKoord)
            where F1 : ISelektor<Punkt, double>
            where F2 : ISelektor<Punkt, double>
            => polygon.AsSpan().MoeglichstQuerausgerichteteKanteAb<F1, F2>(in start, out iVor, out iNach, hauptrichtKoord, querrichtKoord);

        /// <inheritdoc cref="MoeglichstQuerausgerichteteKanteAb{F1, F2}(Punkt[], in Punkt_Index, out int, out int, F1, F2)"/>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static Indexfolge MoeglichstQuerausgerichteteKanteAb<F1, F2>(this Span<Punkt> polygon, in Punkt_Index start, out int iVor, out int iNach, F1 hauptrichtKoord, F2 querrichtKoord)
            where F1 : ISelektor<Punkt, double>
            where F2 : ISelektor<Punkt, double>
        {
            // iVor and iNach are the neighbours of start before and after it in polygon order, as
            // given by NextIndex. They are returned through out even when no edge is found.
            iVor = CollectionExts.NextIndex<Punkt>(polygon, start.Index, false);
            iNach = CollectionExts.NextIndex<Punkt>(polygon, start.Index, true);
            double startHaupt = hauptrichtKoord.Selekt(start.P);
            ref Punkt vor = ref polygon[iVor];
            ref Punkt nach = ref polygon[iNach];
            // First choice: a neighbour with the same main-direction coordinate, with the previous
            // neighbour checked before the next. For example, with hauptrichtKoord selecting X,
            // start (0,0), vor (0,5) and nach (3,0), the edge to iVor is returned.
            if (hauptrichtKoord.Selekt(vor) == startHaupt) return new(start.Index, iVor);
            if (hauptrichtKoord.Selekt(nach) == startHaupt) return new(start.Index, iNach);
            double startQuer = querrichtKoord.Selekt(start.P);
            // Fallback: if a neighbour shares the cross-direction coordinate, that edge runs along
            // the main direction, so the edge to the other neighbour is returned instead.
            if (querrichtKoord.Selekt(vor) == startQuer) return new(start.Index, iNach);
            if (querrichtKoord.Selekt(nach) == startQuer) return new(start.Index, iVor);
            // Neither neighbour shares a coordinate with start, meaning both edges at this node
            // are slanted. Comparisons here use exact ==.
            return Indexfolge.DefaultUngueltig();
        }

        /// <inheritdoc cref="MoeglichstQuerausgerichteteKanteAb{F1, F2}(Punkt[], in Punkt_Index, out int, out int, F1, F2)"/>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static Indexfolge MoeglichstQuerausgerichteteKanteAb<GF>(this Span<Punkt> polygon, in Punkt_Index start, out int iVor, out int iNach, Func<Punkt, double> hauptrichtKoord, Func<Punkt, double> querrichtKoord, GF gleichheit)
            where GF : IGleichheitsrechner<double>
        {
            // Same search as the selector overload, using delegates for the coordinates.
            iVor = CollectionExts.NextIndex<Punkt>(polygon, start.Index, false);
            iNach = CollectionExts.NextIndex<Punkt>(polygon, start.Index, true);
            double startHaupt = hauptrichtKoord(start.P);
            ref Punkt vor = ref polygon[iVor];
            ref Punkt nach = ref polygon[iNach];
            // Equality goes through gleichheit instead of ==, so a comparer with a tolerance
            // accepts coordinates that differ only by rounding.
            if (gleichheit.Equals(hauptrichtKoord(vor), startHaupt)) return new(start.Index, iVor);
            if (gleichheit.Equals(hauptrichtKoord(nach), startHaupt)) return new(start.Index, iNach);
            double startQuer = querrichtKoord(start.P);
            // The fallback again returns the edge opposite the neighbour that matches in the cross
            // direction.
            if (gleichheit.Equals(querrichtKoord(vor), startQuer)) return new(start.Index, iNach);
            if (gleichheit.Equals(querrichtKoord(nach), startQuer)) return new(start.Index, iVor);
            return Indexfolge.DefaultUngueltig();
        }



        /// <summary>
        /// Passes stabrichtX on to every family.
        /// </summary>
        public static void SetZerlegungsorient<TAussenumr>(this BamPolyfamilien<TAussenumr> umrisse, Bool stabrichtX) where TAussenumr : Polygon, new()
        {
            foreach (var familie in umrisse) familie.SetZerlegungsorient(stabrichtX);
        }
        public static void SetZerlegungsorient(this Span<Bewehrungsfeld> umrisse, Bool stabrichtX)
        {
            // Passes stabrichtX on to every field, with false as the second argument in each case.
            foreach (var feld in umrisse) feld.SetZerlegungsorient(stabrichtX, false);
        }



        #region ToKonkaveKanten
        /// <summary>Summiert die Knotenanzahlen aller <paramref name="konkaveKanten"/>.</summary>
        public static int Knotenanzahl(this IList<KonkaverStreckenzug> konkaveKanten)
        {
            // Counts nodes, not segments. The result is the container size Knotensammlung needs.
            int p = 0;
            foreach (var item in konkaveKanten) { p += item.Knoten.Length; }
            return p;
        }
        /// <summary>
        /// Copies the node indices of every streckenzug into container, one after another in list
        /// order. For example, chains with 3 and 2 nodes fill slots 0 to 2 and then 3 to 4.
        /// </summary>
        public static void Knotensammlung(this IList<KonkaverStreckenzug> konkaveKanten, Span<Index> container)
        {
            // w runs across all chains, so container must hold at least Knotenanzahl() entries, or
            // the span indexer throws.
            int w = 0;
            for (int j = 0; j < konkaveKanten.Count; j++)
            {
                var streckenzug = konkaveKanten[j]; var knoten = streckenzug.Knoten;
                for (int i = 0; i < knoten.Length; i++) container[w++] = knoten[i];
            }
        }
        #endregion ToKonkaveKanten



        /// <summary>Entfernt die <see cref="Polygon"/>e, die weniger als drei Eckpunkte aufweisen,
        /// d. h. mit nur zwei oder einem Eckpunkt, eine Linie bzw. ein Punkt überhaupt.
        /// </summary>
        public static ListBis2<T> NichtgenugBzglKnotenanzahlEntfernt<T>(this ListBis2<T> polygone) where T : Polygon
        {
            // i only advances when the polygon at i is kept. After RemovedAt, the next element
            // moves into slot i and is checked there. For example, [line, triangle] removes the
            // line, then checks the triangle at N0, and ends with one polygon.
            for (BinaryNumSys i = BinaryNumSys.N0; (int)i < polygone.Length;)
                if (polygone[i].HatMin3Ecken()) i++;
                else polygone = polygone.RemovedAt(i);
            // polygone holds the shortened result, since RemovedAt returns a new list that
            // replaces the old one.
            return polygone;
        }



        /// <summary>
        /// Ordnet die <paramref name="polygone"/> zu Familien: Außenpolygone mit je den dazugehörigen Löchern.
        /// Löcher, die nicht aufgenommen werden konnten, werden in <paramref name="ausreisserloecher"/> ausgegeben.
        /// </summary>
        public static List<BamPolyfamilie<TAussenumr>> InFamilienKlassifizieren<TAussenumr>(
            [Zustandsänderung("")] this List<Polygon> polygone, out List<(Polygon unzugeordnet, Gemeinbereiche probleme)> ausreisserloecher,
            Predicate<Polygon> isUeberrollbares = default)
            where TAussenumr : Polygon, new()
        {
            // Set before the null check, so the out list is never null, even for null input.
            ausreisserloecher = new();

            // A null input gives an empty result with no families.
            if (polygone == null) return new List<BamPolyfamilie<TAussenumr>>(capacity: 0);
            // One raw area per polygon, allocated on the stack, so its size grows with the input
            // count.
            Span<double> flaechenroh = stackalloc double[polygone.Count];
            for (int i = 0; i < polygone.Count; i++) flaechenroh[i] = polygone[i].Flaeche().Rohwert;
            // Reorders polygone by raw area. The loop below tests only later entries as holes of
            // earlier ones, so this order decides which polygon can take which as a hole.
            flaechenroh.Sort(polygone, true);

            // After this line the predicate is never null and can be called for every hole without
            // a check.
            isUeberrollbares ??= Delegaten.FalsePredikat<Polygon>();

            var ergebnis = new List<BamPolyfamilie<TAussenumr>>();
            // Checked once here rather than inside the loop.
            bool istBewehrungsfeld = typeof(TAussenumr) == typeof(Bewehrungsfeld);
            for (Index x = 0; x < polygone.Count; x++)
            {
                var aussen = polygone[(int)x];
                // For Bewehrungsfeld families, the outline is a new field with the same nodes, Id
                // and flags but with NaN inclination, default Bewehrung and 0 length. Otherwise
                // the polygon itself is cast with as.
                BamPolyfamilie<TAussenumr> aktuelleFam = new((istBewehrungsfeld ? new Bewehrungsfeld(float.NaN, default, 0f, aussen.Knoten, aussen.Id, aussen.IsKreisformig, aussen.Markiert) : aussen) as TAussenumr);
                // Starting at x + 1 means a polygon can only become a hole of one that comes
                // earlier after sorting.
                for (int y = x + 1; y < polygone.Count;)
                {
                    var kandidatLoch = polygone[y];
                    // A candidate becomes a hole only if one of its segments lies in aussen and
                    // that contact is not just at a corner.
                    if (kandidatLoch.HatEinSegmentIm(aussen, out var istEcke) && !istEcke)
                    {
                        // Behält nun im eigentlich durchlaufenen Bereich den neuen iterierten Index
                        polygone.RemoveAt(y);
                        // A hole that AddLoch rejects is still out of polygone, so it never
                        // becomes its own family. Instead it is reported with its problems in
                        // ausreisserloecher.
                        if (!aktuelleFam.AddLoch(kandidatLoch, isUeberrollbares(kandidatLoch), out var probleme)) ausreisserloecher.Add((kandidatLoch, probleme));
                    }
                    else y++;
                }
                // Every polygon still in the list when the outer loop reaches it forms a family,
                // even one with no holes. Polygons taken as holes are gone by then, so polygone
                // ends up holding only the outer outlines, in sorted order.
                ergebnis.Add(aktuelleFam);
            }
            return ergebnis;
        }
    }

}
