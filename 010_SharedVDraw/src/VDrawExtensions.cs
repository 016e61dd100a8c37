/*
 * Static extension helpers around the drawing document model. They cover reading user input
 * through prompts, converting colours, building intersection and offset points, scaling and moving
 * points and lines in place, converting between the library's point and vertex collections and
 * Melmeren geometry types, exposing backing arrays as spans, and filtering or disposing collection
 * items. Each input helper follows the same sequence: set a prompt, make one ActionUtility
 * request, then call Prompt(null) before evaluating the status. Mal, KoordinatenMal, Verschieben,
 * Reverse, RotateBy and Transform change their argument, while CloneP, Clone, Normalized,
 * ReversedInstance and VectorTo return new objects. Entitaetenanzahl and
 * NeuhinzugefuegteEntitaeten work as a pair: take the count first, then collect everything from
 * that index onward.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Melmeren;
using Microsoft.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;
using MiviTro.Actions;
using MiviTro.Geometry;
using MiviTro.Generics;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using static System.Math;
using _Color = System.Drawing.Color;

namespace SharedVDraw
{
    public static partial class VDrawExtensions
    {
        /// <summary>
        /// Counts only the entities of the active layout, which is the same list
        /// NeuhinzugefuegteEntitaeten reads from.
        /// </summary>
        public static int Entitaetenanzahl(this vdDocument doc) => doc.ActiveLayOut.Entities.Count;
        public static vdSelection NeuhinzugefuegteEntitaeten(this vdDocument doc, int entitaetenanzahlVorHinzufuegen)
        {
            vdSelection sel = new();
            // Collects every entity from the earlier count up to the current end, so it relies on
            // additions being appended. For example, a count of 10 taken before adding and 13
            // afterwards yields the entities at indices 10, 11 and 12. A starting count at or
            // above the current count gives an empty selection.
            for(int i = entitaetenanzahlVorHinzufuegen; i < doc.ActiveLayOut.Entities.Count; i++)
                sel.Add(doc.ActiveLayOut.Entities[i]);
            return sel;
        }
        #region Benutzer Input
        public static vdSelection GetBenutzerauswahlen(this vdDocument doc, string prompt = null)
        {
            // A null prompt falls back to the localized default text for selecting objects.
            doc.Prompt(prompt ?? Melmeren.BamSprache.WaehlenSieDieObjekte);
            vdSelection userSelection = doc.ActionUtility.getUserSelection();
            // Passing null to Prompt after the request is the closing step shared by every input
            // helper in this region.
            doc.Prompt(null);
            return userSelection;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static vdFigure Benutzerauswahl(this vdDocument doc, string prompt = null) => doc.Benutzerauswahl(out _, prompt);
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static vdFigure Benutzerauswahl(this vdDocument doc, out gPoint geklickterPt, string prompt = null)
        {
            doc.Prompt(prompt ?? Melmeren.BamSprache.WaehlenSieDasObjekt);
            vdFigure figur;
            StatusCode returnCode = doc.ActionUtility.getUserEntity(out figur, out geklickterPt);
            doc.Prompt(null);
            // Only a Cancel status maps to null. Any other status returns whatever getUserEntity
            // placed in figur.
            if (returnCode != StatusCode.Cancel)
                return figur;
            else
                return null;
        }
        /// <summary>
        /// Any status other than Normal returns defaultreturn. With the default argument that is
        /// -1234567890, which callers such as GetBenutzerBool treat as no usable number.
        /// </summary>
        public static int GetBenutzerGanzzahl(this vdDocument doc, string hinweis = "", string prompt = null, int defaultreturn = -1234567890)
        {
            // The prompt is the given text, or translation 1358 with fallback "Wert", followed by
            // a space, hinweis and a colon. For example, prompt "Anzahl" with hinweis "(1-5)"
            // gives "Anzahl (1-5):".
            doc.Prompt((prompt ?? BamSprache.Uebersetzung(1358, "Wert")) + $" {hinweis}:");
            doc.ActionUtility.SetAcceptedStringValues(null, defaultreturn);
            int out_Value;
            StatusCode returnCode = doc.ActionUtility.getUserInt(out out_Value);
            doc.Prompt(null);
            if (returnCode == StatusCode.Normal)
                return out_Value;
            else
                return defaultreturn;
        }
        /// <param name="hinweis">0 = false, 1 = true</param>
        public static Optional<bool> GetBenutzerBool(this vdDocument doc, string hinweis = "0 = false, 1 = true", string prompt = null)
        {
            // When Identity yields 0 the answer is false. Otherwise value decides: 1 gives true,
            // and any other number, including the sentinel returned when no Normal status came
            // back, gives an empty Optional.
            if (ErweiterungenBCL.Identity(doc.GetBenutzerGanzzahl(hinweis, prompt), out int value) != 0)
                return value switch
                {
                    1 => true,
                    _ => default(Optional<bool>),
                };
            else
                return false;
        }

        #endregion
        #region Farben Methoden
        /// <param name="durchmischen">Erzeugt immer eine neue Liste</param>
        public static List<vdColor> NichtroetlichePalettenfarbenliste(this vdPalette Palette, bool durchmischen = false)
        {
            // Always builds a new list, presized to the palette count, so the palette itself is
            // never reordered or changed.
            List<vdColor> clrs = new List<vdColor>(Palette.Count);
            foreach (vdColor clr in Palette)
                if (!clr.IsRoetlich())
                    clrs.Add(clr);
            // The shuffle runs on the new list only, after the reddish colours have been filtered
            // out.
            if (durchmischen)
                clrs.Shuffle();
            return clrs;
        }
        public static vdColor TOvdColor(this _Color clr)
        {
            vdColor vclr = new vdColor(clr);
            // ColorTranslator.ToOle returns 0 for pure black, and that colour is then marked as
            // the background colour.
            if (ColorTranslator.ToOle(clr) == 0)
                vclr.IsBackGround = true;
            return vclr;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static vdColor Farbe(int rgbBitmask)
        {
            // The int is reinterpreted as uint, so -1 becomes 0xFFFFFFFF. Zero is flagged as
            // background, matching the black rule in TOvdColor.
            vdColor clr = new() { TrueColor = (uint)rgbBitmask};
            if(rgbBitmask == 0)
                clr.IsBackGround = true;
            return clr;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsRoetlich(this vdColor farbe) => farbe.Red > 150 && farbe.Green == farbe.Blue;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool Matches(this vdColor lhs, vdColor rhs) => lhs == rhs || lhs.ColorFlag == rhs.ColorFlag && lhs.TrueColor == rhs.TrueColor;
        #endregion

        #region Messverwaltung

        /// <returns>Null falls ungültig</returns>
        public static gPoint IntersPt(this vdFigure f1, vdFigure f2)
        {
            gPoints scPnts = new();
            // Intersection is requested with VdIntExtendBoth. Only the first of the found points
            // is returned, and null is returned when IntersectWith reports false.
            if(f1.IntersectWith(f2, VdConstInters.VdIntExtendBoth, scPnts))
                return scPnts[0];
            return null;
        }
        /// <returns>Null falls ungültig</returns>
        public static gPoint IntersPt(this vdFigure f1, gPoint linept1, gPoint linept2)
        {
            // A temporary line is built from the two points so that the same IntersectWith call
            // can be reused for a bare point pair.
            vdLine l = new(linept1, linept2);
            gPoints scPnts = new();
            if (f1.IntersectWith(l, VdConstInters.VdIntExtendBoth, scPnts))
                return scPnts[0];
            return null;
        }
        /// <param name="entfernung">Muss Positiv sein!</param>
        public static gPoint NaechsterInEinheitsrichtung(this gPoint pt, [EinheitslängeAttribute] Vector dirUnitVector, double entfernung)
        {
            using Vector skalierterEinheitsvektor = dirUnitVector * entfernung;
            // Moves by dirUnitVector times entfernung. For example, pt (1, 2, 0), direction (0, 1,
            // 0) and distance 5 give (1, 7, 0). A direction that is not unit length scales the
            // step by its own length.
            return pt + skalierterEinheitsvektor;
        }
        /// <inheritdoc cref="NaechsterInEinheitsrichtung(gPoint, Vector, double)"/>
        public static gPoint NaechsterInEinheitsrichtung(this gPoint pt, [EinheitslängeAttribute] in Vektor3D dirUnitVector, double entfernung)
        {
            // Round-trips through Punkt3D so that the Vektor3D overload of
            // NaechsterInEinheitsrichtung does the work.
            Punkt3D pt3D = pt.ToPunkt3D();
            pt3D = pt3D.NaechsterInEinheitsrichtung(dirUnitVector, entfernung);
            return pt3D.TOgPoint();
        }
        /// <param name="seite">Falls Null wird hier entfernungOr0, wenn diese ungleich 0 ist, verwendet</param>
        /// <param name="entfernungOr0">Falls 0 wird hier die Länge dirVector verwendet</param>
        public static gPoint NaechsterInEinheitsrichtung(this gPoint pt, in Vektor _richtEV, gPoint seite, double entfernungOr0)
        {
            // The 2D input direction is lifted to 3D so it can be combined with the 3D vector from
            // pt to seite.
            Vektor3D richtungsVector = _richtEV.ToVektor3D();
            if(seite != null)
            {
                (Vektor3D projVector, double len) = pt.VektorTo(seite).ProjektionAuf(richtungsVector);
                // A nonzero projection length replaces the direction with the normalized projected
                // vector, so seite picks the direction of travel along the line. With length 0 the
                // original direction is kept.
                if (len != 0)
                    richtungsVector = projVector.Normiert();
                // A distance of 0 means "use the projected length". Abs removes the sign, because
                // the direction already carries it.
                if (entfernungOr0 == 0)
                    entfernungOr0 = Zahlen_.Abs(len);
            }
            // With a distance still at 0, pt itself is returned, not a new point, so changes to
            // the result also change the input.
            if (entfernungOr0 != 0)
                return pt.NaechsterInEinheitsrichtung(in richtungsVector, entfernungOr0);
            else
                return pt;
        }
        #endregion
        #region gPoint Manipulation
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Mal(this gPoint p, double faktor)
        {
            // Scales all three coordinates of the same gPoint object in place.
            p.x *= faktor;
            p.y *= faktor;
            p.z *= faktor;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Mal(this gPoint p, double faktor, byte dezimal)
        {
            // Math.Round uses its default to-even midpoint rule, so 1.25 with dezimal 1 becomes
            // 1.2, not 1.3.
            p.x = Round(p.x * faktor, dezimal);
            p.y = Round(p.y * faktor, dezimal);
            p.z = Round(p.z * faktor, dezimal);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Mal(this gPoint p, double faktor, (byte x, byte y) dezimal)
        {
            // The tuple overload scales and rounds only x and y; z is left unchanged.
            p.x = Round(p.x * faktor, dezimal.x);
            p.y = Round(p.y * faktor, dezimal.y);
        }
        internal static gPoint KoordFaktorisiert(this gPoint p, double xFaktor, double yFaktor, double zFaktor = 1)
        {
            // Returns a new point and leaves p unchanged. zFaktor defaults to 1, so 2D callers
            // keep z.
            return new gPoint(p.x * xFaktor, p.y * yFaktor, p.z * zFaktor);
        }
        public static void KoordinatenMal(this vdLine l, double faktor)
        {
            // Writes directly into the StartPoint and EndPoint objects, scaling the line about the
            // origin.
            l.StartPoint.x *= faktor;
            l.StartPoint.y *= faktor;
            l.StartPoint.z *= faktor;
            l.EndPoint.x *= faktor;
            l.EndPoint.y *= faktor;
            l.EndPoint.z *= faktor;
        }
        public static void KoordinatenMal(this vdLine l, double faktor, byte dezimal)
        {
            // Delegates to Mal, so both endpoints are rounded with the same to-even rule.
            l.StartPoint.Mal(faktor, dezimal);
            l.EndPoint.Mal(faktor, dezimal);
        }
        public static void KoordinatenMal(this vdLine l, double faktor, (byte x, byte y) dezimal)
        {
            l.StartPoint.Mal(faktor, dezimal);
            l.EndPoint.Mal(faktor, dezimal);
        }
        /// <summary>
        /// A null on either side counts as a match. Otherwise all three coordinates must be exactly
        /// equal, with no tolerance.
        /// </summary>
        public static bool AreNullorEqual(gPoint p1, gPoint p2) =>  p1 == null || p2 == null || p1.x == p2.x && p1.y == p2.y && p1.z == p2.z;
        /// <summary>
        /// Component-wise average. MidpointTo below gives the same result by multiplying by 0.5.
        /// </summary>
        public static gPoint Mitte(this gPoint p1, gPoint p2) => new gPoint((p1.x + p2.x) / 2, (p1.y + p2.y) / 2, (p1.z + p2.z) / 2);
        /// <summary>
        /// Axis selectors that can be passed as delegates wherever a caller chooses the x or y
        /// coordinate.
        /// </summary>
        public static double XKoordSelektor(gPoint instanz) => instanz.x;
        public static double YKoordSelektor(gPoint instanz) => instanz.y;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static gPoint PointEingabeXY(double a, double __) => new(a, __);
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static gPoint PointEingabeYX(double a, double __) => new(__, a);
        /// <summary>
        /// Copies x, y and z into a new gPoint.
        /// </summary>
        public static gPoint CloneP(this gPoint p) => new gPoint(p.x, p.y, p.z);
        public static T Clone<T>(this T p) where T : gPoint, new()
        {
            // Only x, y and z are copied into the new T. ReversedInstance uses this with Vector,
            // which the constraint shows derives from gPoint.
            T _new = new();
            _new.x = p.x;
            _new.y = p.y;
            _new.z = p.z;
            return _new;
        }
        /// <summary>
        /// Packs x, y, z and w into lane order 0 to 3, with w defaulting to 0.
        /// </summary>
        public static Vector256<double> Vektor256(this gPoint p, double w = 0) => Vector256.Create(p.x, p.y, p.z, w);
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector128<double> Laengen(gPoint startLinie0, gPoint endeLinie0, gPoint startLinie1, gPoint endeLinie1)
        {
            // Both lines are packed into one vector as (x0, y0, x1, y1) for the starts and the
            // ends, so Linie.Laengen receives both lines at once; z is ignored.
            Vector256<double> s = Vector256.Create(startLinie0.x, startLinie0.y, startLinie1.x, startLinie1.y);
            Vector256<double> e = Vector256.Create(endeLinie0.x, endeLinie0.y, endeLinie1.x, endeLinie1.y);
            return Linie.Laengen(ref s, ref e);
        }
        public static double AbstandXYzum(this gPoint p1, gPoint p2)
        {
            // The distance uses only x and y. For example, (0, 0, 5) to (3, 4, -2) gives 5.
            return Sqrt(p1.AbstandsquadratXYzum(p2));
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double AbstandsquadratXYzum(this gPoint p1, gPoint p2)
        {
            // Squared XY distance with no square root, which is cheaper when only comparing
            // distances.
            return Pow(p2.x - p1.x, 2) + Pow(p2.y - p1.y, 2);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector256<double> Knotenxyxy(this vdLine l) => Vector256.Create(l.StartPoint.x, l.StartPoint.y, l.EndPoint.x, l.EndPoint.y);
        public static double Laengenquadrat(this vdLine l) => l.StartPoint.DistanceSquared(l.EndPoint);

        #endregion
        #region Indizierung
        /// <summary>
        /// Yields -1 for an empty collection.
        /// </summary>
        public static int LastIndex<T>(this T coll) where T : IvdObjectCollection => coll.Count - 1;
        public static int LastIndex(this IList<gPoint> points) => points.Count - 1;
        /// <summary>
        /// The B4Last helpers index Count - 2 without a check, so they need at least two points.
        /// </summary>
        public static int B4LastInd(this gPoints points) => points.Count - 2;
        public static int B4LastInd(this IList<gPoint> points) => points.Count - 2;
        public static int B4LastInd(this Vertexes points) => points.Count - 2;
        public static gPoint B4Last(this gPoints points) => points[points.Count - 2];
        public static gPoint B4Last(this Vertexes points) => points[points.Count - 2];
        public static gPoint B4Last(this IList<gPoint> points) => points[points.Count - 2];
        public static TElement ElementAt<TColl, TElement>(this TColl coll, Melmeren.Index index, TElement defaultreturn = default) where TColl : IvdObjectCollection
        {
            // Returns defaultreturn when the index is not valid for Count or when the item at that
            // index is not a TElement.
            if (index.IsValid(coll.Count))
                if (coll.Item((int)index) is TElement element)
                    return element;
            return defaultreturn;
        }
        #endregion
        #region Misc
        public static vdInsert FindvdInsert<TColl>(this TColl coll, string blockname) where TColl : IvdObjectCollection
        {
            // Returns the first insert whose block name matches exactly, using case-sensitive ==,
            // or null if none matches.
            foreach (object o in coll)
                if (o is vdInsert ins && ins.Block.Name == blockname)
                    return ins;
            return null;
        }
        #endregion
        #region Konvertierungen
        public static Melmeren.Polygon ToPolygon(this Vertexes vertices)
        {
            // Knoten is filled by index, so it relies on the constructor sizing it to
            // vertices.Count.
            Melmeren.Polygon poly = new Melmeren.Polygon(vertices.Count, Bool.False);
            for (int i = 0; i < vertices.Count; i++)
                poly.Knoten[i] = vertices[i].ToPunkt();
            return poly;
        }
        public static gPoints TOgPoints( this Vertexes vx)
        {
            // Collects each vertex's VertexPoint in order into a presized gPoints.
            gPoints gpts = new(vx.Count);
            for (int i = 0; i < vx.Count; i++)
                gpts.Add(vx[i].VertexPoint);
            return gpts;
        }
        internal static List<Melmeren.Punkt> ToPunkteL(this Vertexes vertices)
        {
            List<Melmeren.Punkt> punkte = new(vertices.Count);
            for (int i = 0; i < vertices.Count; i++)
                punkte.Add(vertices[i].ToPunkt());
            return punkte;
        }
        internal static Melmeren.Punkt[] ToPunkte(this Vertexes vertices)
        {
            Melmeren.Punkt[] punkte = new Melmeren.Punkt[vertices.Count];
            for (int i = 0; i < vertices.Count; i++)
                punkte[i] = vertices[i].ToPunkt();
            return punkte;
        }
        public static void ToPunkte(this gPoints points, ref Span<Melmeren.Punkt> container)
        {
            // A new array replaces the span only when the caller's buffer is too small; otherwise
            // the buffer is reused. With a buffer of 8 and 5 points, indices 0 to 4 are written
            // and 5 to 7 keep their old values, so callers should read points.Count entries.
            if (points.Count > container.Length)
                container = new Melmeren.Punkt[points.Count];
            for (int i = 0; i < points.Count; i++)
                container[i] = points[i].ToPunkt();
        }
        public static void ToPunkte(this Vertexes vertexe, ref Span<Melmeren.Punkt> container)
        {
            // Same buffer rule as above, applied to vertices.
            if (vertexe.Count > container.Length)
                container = new Melmeren.Punkt[vertexe.Count];
            for (int i = 0; i < vertexe.Count; i++)
                container[i] = vertexe[i].ToPunkt();
        }
        public static Melmeren.Punkt[] ToPunkte(this Vertexes vertices, int iStart, int iEnd)
        {
            // The array length comes from Count_minTOmax(iStart, iEnd), and the loop copies that
            // many vertices starting at iStart.
            Melmeren.Punkt[] punkte = new Melmeren.Punkt[iStart.Count_minTOmax(iEnd)];
            for (int i = iStart; i - iStart < punkte.Length; i++)
                punkte[i - iStart] = vertices[i].ToPunkt();
            return punkte;
        }
        public static Melmeren.Punkt3D[] ToPunkte3D_Array(this List<gPoint> vx)
        {
            // Array and list variants convert the same points in the same order; only the
            // container type differs.
            Melmeren.Punkt3D[] p = new Melmeren.Punkt3D[vx.Count];
            for (int i = 0; i < vx.Count; i++)
                p[i] = vx[i].ToPunkt3D();
            return p;
        }
        public static List<Melmeren.Punkt3D> ToPunkte3D(this List<gPoint> vx)
        {
            List<Melmeren.Punkt3D> p = new List<Melmeren.Punkt3D>(vx.Count);
            for (int i = 0; i < vx.Count; i++)
                p.Add(vx[i].ToPunkt3D());
            return p;
        }
        public static Vertexes ToVertexes(this List<gPoint> vertices)
        {
            // Presized to the input count, then filled in order.
            Vertexes vertexes = new(vertices.Count);
            for (int i = 0; i < vertices.Count; i++)
                vertexes.Add(vertices[i]);
            return vertexes;
        }
        public static Vertexes ToVertexes(this gPoints pts)
        {
            Vertexes vertexes = new(pts.Count);
            for (int i = 0; i < pts.Count; i++)
                vertexes.Add(pts[i]);
            return vertexes;
        }
        public static List<gPoint> TOgPointList(this Vertexes vx)
        {
            // Takes each vertex's VertexPoint, as TOgPoints does, but returns a List.
            List<gPoint> gpts = new(vx.Count);
            for (int i = 0; i < vx.Count; i++)
                gpts.Add(vx[i].VertexPoint);
            return gpts;
        }
        public static List<gPoint> TOgPointList(this gPoints vx)
        {
            List<gPoint> gpts = new(vx.Count);
            for (int i = 0; i < vx.Count; i++)
                gpts.Add(vx[i]);
            return gpts;
        }
        public static gPoints TOgPoints( this List<gPoint> vx)
        {
            gPoints gpts = new(vx.Count);
            for (int i = 0; i < vx.Count; i++)
                gpts.Add(vx[i]);
            return gpts;
        }
        public static void AddRange(this gPoints gpts, List<gPoint> pts)
        {
            // Appends in list order after the existing items.
            for (int i = 0; i < pts.Count; i++)
                gpts.Add(pts[i]);
        }
        public static gPoint Mitte(this gPoints pts)
        {
            double xSum = 0, ySum = 0, zSum = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                xSum += pts[i].x;
                ySum += pts[i].y;
                zSum += pts[i].z;
            }
            // An empty collection divides 0 by 0, so every coordinate becomes NaN.
            return new gPoint(xSum / pts.Count, ySum / pts.Count, zSum / pts.Count);
        }
        #endregion
        #region Countsuche
        /// <summary>
        /// Null-safe: a null collection counts as empty. IsNullOrNotEnough(coll, 2) is true for 0
        /// or 1 items.
        /// </summary>
        public static bool IsNullOrEmpty<TColl>(this TColl coll) where TColl : IvdObjectCollection => coll == null || coll.Count == 0;
        public static bool IsNullOrNotEnough<TColl>(this TColl coll, int minCount) where TColl : IvdObjectCollection => coll == null || coll.Count < minCount;
        #endregion
        #region Hinzufügen
        public static void AddItems<T>(this T ziel, (vdFigure, vdFigure) items) where T : IvdObjectCollection, IvdObjectCollectionAddItem
        {
            // Adds the two figures in tuple order.
            ziel.AddItem(items.Item1);
            ziel.AddItem(items.Item2);
        }
        public static void AddItems<T>(this vdEntities entities, T items) where T : IvdObjectCollection
        {
            // Capacity is reserved once for the combined count. The foreach casts every item to
            // vdFigure, so items of any other type throw InvalidCastException.
            entities.EnsureCapacity(entities.Count + items.Count);
            foreach (vdFigure f in items)
                entities.Add(f);
        }
        public static void AddItems(this StringArray array, ReadOnlySpan<string> items)
        {
            array.EnsureCapacity(array.Count + items.Length);
            foreach (string item in items)
                array.AddItem(item);
        }
        public static void EnsureCapacity(this vdSelection sel, int capacity)
        {
            // Grows both the selection's array and its dictionary, keeping the two stores sized
            // together.
            sel.vdSelectionArray().EnsureCapacity(capacity);
            sel.vdSelectionDictionary().EnsureCapacity(capacity);
        }
        /// <summary>
        /// A count of -1 means "to the end", so Count 10 with start 3 gives 7 items. The span views
        /// the backing ArrayItems, so writes go into the collection and spare capacity past Count
        /// is excluded.
        /// </summary>
        public static Span<vdFigure> AsSpan(this vdEntities entities, int start = 0, int count = -1) => entities.ArrayItems.AsSpan(start, count != -1 ? count : entities.Count - start);
        public static Span<T> AsSpan<T>(this vdArray<T> array, int start, int length) => array.ArrayItems.AsSpan(start, length);
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Span<int> AsSpan(this Int32Array array, int start, int length) => array.ArrayItems.AsSpan(start, length);
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Span<int> AsSpan(this Int32Array array, int start = 0) => array.ArrayItems.AsSpan(start, array.Count - start);
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Span<Vertex> AsSpan(this Vertexes array, int start = 0) => array.ArrayItems.AsSpan(start, array.Count - start);
        /// <summary>
        /// Views the selection's backing array, limited to its current Count.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Span<vdFigure> AsSpan(this vdSelection sel, int start = 0) => sel.vdSelectionArray().AsSpan(start, sel.Count - start);
        public static Vertexes ToVertexe(this ReadOnlySpan<Vertex> items)
        {
            // Copies the span items into a new Vertexes presized to the span length.
            Vertexes vx = new(items.Length);
            foreach (var _item in items)
                vx.Add(_item);
            return vx;
        }
        public static vdSelection ToVdSelection<TFigure>(this List<TFigure> figuren) where TFigure : vdFigure
        {
            // Adds the figures in list order into a new selection.
            vdSelection sel = new();
            foreach (TFigure fig in figuren)
                sel.Add(fig);
            return sel;
        }
        public static bool AnyIs<TFigure>(this IvdObjectCollection items) where TFigure : vdFigure
        {
            // Stops at the first item of type TFigure.
            foreach (object item in items)
                if (item is TFigure)
                    return true;
            return false;
        }
        #endregion
        #region LINQ von Scratch
        public static IEnumerable<object> Select(this Dictionary<string, object> dict, Func<string, bool> keyCriterion)
        {
            // Deferred iterator: keyCriterion runs only while the result is enumerated, and
            // changing the dictionary during that enumeration throws.
            foreach (KeyValuePair<string, object> entry in dict)
                if (keyCriterion(entry.Key))
                    yield return entry.Value;
        }
        public static IEnumerable<T> Select<T>(this Dictionary<string, object> dict, Func<string, bool> keyCriterion)
        {
            foreach (KeyValuePair<string, object> entry in dict)
                if (keyCriterion(entry.Key))
                    if (entry.Value is T t)
                        yield return t;
        }
        public static IEnumerable<TFigure> Select<TFigure>(this IvdObjectCollection items) where TFigure : vdFigure
        {
            // Lazily yields only the items of type TFigure, leaving the source unchanged.
            foreach (object item in items)
                if (item is TFigure typedItem)
                    yield return typedItem;
        }
        public static vdSelection Select(this vdSelection items, Func<vdFigure, bool> kriterium)
        {
            // Eager: builds a new selection straight away and leaves the input unchanged.
            vdSelection neu = new vdSelection();
            foreach (vdFigure item in items)
                if (kriterium(item))
                    neu.Add(item);
            return neu;
        }
        /// <summary>
        /// Disposes Items and removes all Items from Collection
        /// </summary>
        public static void DisposeItems<T>(this T items) where T : IvdObjectCollection
        {
            // Each item is cast to IDisposable by the foreach. All items are disposed first, and
            // only then are they removed from the collection.
            foreach (IDisposable item in items)
                item.Dispose();
            items.RemoveAll();
        }
        public static void DisposeItems(this gPoints items)
        {
            // Same dispose-then-remove order for a gPoints collection.
            foreach (gPoint item in items)
                item.Dispose();
            items.RemoveAll();
        }

        #endregion
        #region Matrizen
        /// <summary>
        /// Copy-constructs the matrix, so changes to the result leave mat unchanged.
        /// </summary>
        public static Matrix CloneMat(this Matrix mat) => new Matrix(mat);
        /// <summary>
        /// Modifiziert Eingabe
        /// </summary>
        public static void Transform(this Matrix mat, List<gPoint> punkte)
        {
            // Overwrites each list entry with the point that mat.Transform returns.
            for (int i = 0; i < punkte.Count; i++)
                punkte[i] = mat.Transform(punkte[i]);
        }
        public static Melmeren.Polygon ToPolygon(this vdPolyline poly) => poly.VertexList.ToPolygon();
        /// <summary>
        /// For a matrix whose first column is (cos θ, sin θ), Atan2 returns θ in -π..π. For
        /// example, A00 = 0 and A10 = 1 give π/2.
        /// </summary>
        public static double DrehwinkelRadXYEbene(this Matrix drehmatrix) => Atan2(drehmatrix.A10, drehmatrix.A00);
        #endregion
        #region Misc
        public static void RotateBy(this Vector v, double radians)
        {
            // Counterclockwise rotation in the XY plane; z is unchanged. Both results are computed
            // before either is assigned, so newY uses the old x. For example, (1, 0) rotated by
            // π/2 becomes about (0, 1).
            var (sin, cos) = Math.SinCos(radians);
            double newX = cos * v.x - sin * v.y;
            double newY = sin * v.x + cos * v.y;
            v.x = newX;
            v.y = newY;
        }
        /// <summary>
        /// 0.5-multiplier form of Mitte; the result is a new point.
        /// </summary>
        public static gPoint MidpointTo(this gPoint pt, gPoint other) => new gPoint((pt.x + other.x) * 0.5, (pt.y + other.y) * 0.5, (pt.z + other.z) * 0.5);
        /// <summary>
        /// XY-only midpoint as a Punkt; z is dropped.
        /// </summary>
        public static Punkt MitteZu_(this gPoint pt, gPoint other) => new Punkt((pt.x + other.x) * 0.5, (pt.y + other.y) * 0.5);
        /// <summary>
        /// IEEERemainder wraps the angle difference into -π..π, so directions just either side of 0
        /// still match. For example, angles 2π - 0.00005 and 0.00002 give a remainder of about
        /// -0.00007, which is within the 0.0001 tolerance.
        /// </summary>
        public static bool IsCoDirecional(this Vector v1, Vector v2) => Abs(IEEERemainder(v1.Angle2DDirection() - v2.Angle2DDirection(), 2 * PI)) < 0.0001;
        public static bool IsParallel(this Vector v1, Vector v2)
        {
            if (v1.IsCoDirecional(v2))
                return true;
            using Vector v = new Vector(v2);
            v.RotateBy(PI);
            return v1.IsCoDirecional(v);
        }
        public static void Reverse(this Vector v)
        {
            // Negates all three components in place.
            v.x = -v.x;
            v.y = -v.y;
            v.z = -v.z;
        }
        public static Vector ReversedInstance(this Vector v)
        {
            // Reverses a copy, so v keeps its direction.
            Vector clone = v.Clone<Vector>();
            clone.Reverse();
            return clone;
        }
        /// <returns>
        /// <list type="bullet">
        ///<item>XY-Ebene</item> 
        ///<item>Z ist 0</item>
        /// </list>
        /// </returns>
        public static Vector PerpendikularXY(this Vector v, bool perpendikularImUZS = false)
        {
            // By default the result is (-y, x), a quarter turn counterclockwise; with
            // perpendikularImUZS set it is (y, -x). For example, (1, 0) gives (0, 1), or (0, -1)
            // with the flag.
            if (!perpendikularImUZS)
                return new Vector(-v.y, v.x, 0);
            return new Vector(v.y, -v.x, 0);
        }
        public static Vector Normalized(this Vector v)
        {
            // Normalizes a copy and leaves v unchanged.
            Vector clone = new Vector(v);
            clone.Normalize();
            return clone;
        }
        /// <summary>
        /// Erzeugt neuen Vektor, Z wird dabei ignoriert.
        /// </summary>
        public static Vector VectorTo(this gPoint from, gPoint to, bool normalize = false)
        {
            // z is set to 0, so the vector and any normalization are purely XY.
            Vector vec = new Vector(to.x - from.x, to.y - from.y, 0);
            if(normalize)
                vec.Normalize();
            return vec;
        }
        /// <summary>
        /// Erzeugt neuen Vektor, Z wird dabei ignoriert.
        /// </summary>
        public static Vector Vector(this vdLine l, bool normalize = false) => l.StartPoint.VectorTo(l.EndPoint, normalize);
        /// <summary>
        /// Verschiebt Start- und Endpunkt der Linie um den angegeben Wert.
        /// </summary>
        public static void Verschieben(this vdLine l, double dx, double dy, double dz = 0)
        {
            // Moves both endpoints in place by the same offset; dz defaults to 0.
            l.StartPoint.x += dx;
            l.StartPoint.y += dy;
            l.StartPoint.z += dz;
            l.EndPoint.x += dx;
            l.EndPoint.y += dy;
            l.EndPoint.z += dz;
        }
        /// <summary>
        /// Position vector from the origin to the point.
        /// </summary>
        public static Vector Ortsvektor(this gPoint end) => new Vector(end.x, end.y, end.z);
        public static Vektor3D VektorTo(this gPoint from, gPoint to, bool normalize = false)
        {
            // Unlike VectorTo, this 3D variant keeps the z difference.
            var vec = from.ToPunkt3D().VektorZu(to.ToPunkt3D());
            if (normalize)
                return vec.Normiert();
            return vec;
        }
        public static Vektor VektorXYTo(this gPoint from, gPoint to, bool normalize = false)
        {
            // XY-only variant built on Punkt, which has no z.
            var vec = from.ToPunkt().VektorZu(to.ToPunkt());
            if (normalize)
                return vec.Normiert();
            return vec;
        }
        public static Linie LinieXYZu(this gPoint from, gPoint to) => new Linie(from.ToPunkt(), to.ToPunkt(), -1);
        public static gPoint ProjectOnLine(this gPoint pointToProject, gPoint linePt1, gPoint linePt2)
        {
            using Vector unitDirection = linePt1.VectorTo(linePt2, true);
            using Vector perpendikularTest = linePt1.VectorTo(pointToProject, false);
            // Computes linePt1 plus the unit direction times the dot product. For example, a line
            // from (0, 0) to (10, 0) and the point (3, 4) give a dot product of 3 and the result
            // (3, 0). Both vectors have z = 0, so the projection is done in XY.
            return linePt1 + unitDirection * unitDirection.Dot(perpendikularTest);
        }
        #endregion
    }
}
