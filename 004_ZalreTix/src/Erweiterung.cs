/*
 * Converts Xbim IFC geometry entities into the Melmeren geometry types (Punkt, Punkt3D, Vektor3D,
 * Matrix3x3/Matrix4x4, Kreisbogen) and back, and derives point lists, placement matrices, curve
 * lengths and bar segments from IFC curves. Most single-point conversions go through ToPunkt3D of
 * IIfcCartesianPoint, which sets a missing or NaN Z to 0. Indexed polycurves and polygonal face
 * sets first convert their whole coordinate list once, then resolve IFC's 1-based indices against
 * that array. Placement matrices are built column by column from the X, Y and Z axes, with
 * Location as the translation column. Curve helpers branch on the concrete curve type (polyline,
 * trimmed curve, circle) and give empty or default results for any other type. The class keeps no
 * state of its own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using Melmeren;
using Microsoft.CodeAnalysis;
using Microsoft.Extensions.Logging;
using Xbim.Common;
using Xbim.Common.Geometry;
using Xbim.Ifc4;
using Xbim.Ifc4.GeometryResource;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.MeasureResource;
using Xbim.Ifc4.SharedBldgElements;
using Index = Melmeren.Index;
using Matrix4x4 = Melmeren.Matrix4x4;

namespace ZalreTix;
internal static partial class Erweiterung {


    /// <summary>
    /// Passes the set itself to Melmeren.Anzahl&lt;int&gt;.New and returns the result unchanged.
    /// </summary>
    internal static Anzahl<int> Anzahl<T>(this IItemSet<T> list) => Melmeren.Anzahl<int>.New(list);


    /// <param name="seite">Vorne wird am Anfang angehängt.</param>
    internal static void Insert<T>(this IItemSet<T> list, Ablaufgrenze seite, T item)
    {
        // Only Ablaufgrenze.Anfang inserts at position 0. Every other value of seite appends at
        // the end.
        if (seite == Ablaufgrenze.Anfang) list.Insert(0, item);
        else list.Add(item);
    }

    /// <summary>
    /// Die Knoten selbst werden vertauscht, nicht die Referenzen auf Knoten.
    /// </summary>
    public static void SwapEnden(this IList<Punkt3D> knoten)
    {
        (knoten[knoten.Count - 1], knoten[0]) = (knoten[0], knoten[knoten.Count - 1]);
    }
    /// <summary>
    /// Keeps only X and Y, so any Z of the IFC point is dropped.
    /// </summary>
    public static Punkt ToPunkt(this IIfcCartesianPoint p) => new Punkt(p.X, p.Y);
    /// <summary>
    /// Punkt
    /// </summary>
    public static Punkt ToPunktD(this IIfcCartesianPoint p) => new Punkt(p.X, p.Y);

    /// <summary>
    /// Builds the IFC point with ModelInstancesNew.NewIfcCartesianPoint in the given model from all
    /// three coordinates of p.
    /// </summary>
    internal static IIfcCartesianPoint ToIfcCartesianPt(this Punkt3D p, IModel model) => ModelInstancesNew.NewIfcCartesianPoint(model, p.X, p.Y, p.Z);
    internal static IIfcDirection ToIfcDirection(this Vektor3D v, IModel model) => ModelInstancesNew.NewIfcDirection(model, v.X, v.Y, v.Z);
    /// <summary>
    /// A 2D point (Dim 2) or a NaN Z both give Z = 0, so the result always has a usable Z. For
    /// example, (3, 4) becomes (3, 4, 0).
    /// </summary>
    internal static Punkt3D ToPunkt3D(this IIfcCartesianPoint pt)
        => new Punkt3D(pt.X, pt.Y, pt.Dim > 2 && !double.IsNaN(pt.Z) ? pt.Z : 0);
    internal static Punkt3D ToPunkt(this XbimPoint3D pt) => new Punkt3D(pt.X, pt.Y, pt.Z);
    /// <summary>
    /// Unlike ToPunkt3D, Z is read straight from both entities with no Dim or NaN check.
    /// </summary>
    internal static Vektor3D VektorZu(this IIfcCartesianPoint p1, IIfcCartesianPoint p2) => new Vektor3D(p2.X - p1.X, p2.Y - p1.Y, p2.Z - p1.Z);
    /// <summary>
    /// Euclidean distance. X and Y are read directly, while Z goes through ToPunkt3D, so a 2D point
    /// counts as Z = 0. For example, (0,0) to (3,4) gives 5.
    /// </summary>
    public static double AbstandZum(this IIfcCartesianPoint p1, IIfcCartesianPoint p2)
        => Math.Sqrt(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2) + Math.Pow(p1.ToPunkt3D().Z - p2.ToPunkt3D().Z, 2));

    /// <summary>
    /// Converts element by element into an array of the same length and order, applying the Z rule
    /// of ToPunkt3D to each point.
    /// </summary>
    public static Punkt3D[] ToPunkt3D(this IIfcCartesianPoint[] knoten)
    {
        Punkt3D[] bamKnoten = new Punkt3D[knoten.Length];
        for (int i = 0; i < knoten.Length; i++)
            bamKnoten[i] = knoten[i].ToPunkt3D();
        return bamKnoten;
    }
    internal static Punkt3D[] ToPunkt3D(this IItemSet<IIfcCartesianPoint> knoten)
    {
        Punkt3D[] bamKnoten = new Punkt3D[knoten.Count];
        for (int i = 0; i < knoten.Count; i++)
            bamKnoten[i] = knoten[i].ToPunkt3D();
        return bamKnoten;
    }
    /// <summary>
    /// Each point is rounded with Gerundet to dezimal places (default 15). The sequence is
    /// enumerated twice: once by Count() to size the list and once by foreach.
    /// </summary>
    internal static List<Punkt3D> ToPunkt3D(this IEnumerable<IIfcCartesianPoint> knoten, byte dezimal = 15)
    {
        var bamKnoten = new List<Punkt3D>(knoten.Count());
        foreach (var p in knoten)
            bamKnoten.Add(p.ToPunkt3D().Gerundet(dezimal));
        return bamKnoten;
    }
    internal static List<Punkt3D> ToPunkt(this IEnumerable<XbimPoint3D> knoten)
    {
        var bamKnoten = new List<Punkt3D>(knoten.Count());
        foreach (var p in knoten)
            bamKnoten.Add(p.ToPunkt());
        return bamKnoten;
    }
    /// <summary>
    /// The points are read first and then transformed in place by the matrix, so the returned array
    /// already holds transformed coordinates.
    /// </summary>
    internal static Punkt3D[] ToPunkt(this IXbimWire w, in Matrix4x4 transformer, bool doppelterSchlusspunktWeglassen)
    {
        Punkt3D[] p = w.ToPunkt(doppelterSchlusspunktWeglassen);
        transformer.Transformiere(p);
        return p;
    }
    internal static Punkt3D[] ToPunkt(this IXbimWire w, bool doppelterSchlusspunktWeglassen)
    {
        IEnumerable<XbimPoint3D> p = w.Points;
        // The product of the two AsBinaryNum values is subtracted from the point count, so whether
        // a trailing point is dropped depends on both the flag and w.IsClosed. Points are always
        // copied from the front, so only the last point can be left out.
        Punkt3D[] bamKnoten = new Punkt3D[p.Count() - doppelterSchlusspunktWeglassen.AsBinaryNum() * w.IsClosed.AsBinaryNum()];
        for (int i = 0; i < bamKnoten.Length; i++)
            bamKnoten[i] = p.ElementAt(i).ToPunkt();
        return bamKnoten;
    }
    /// <summary>
    /// 2D counterpart of ToPunkt3D for item sets. Z is dropped for every point.
    /// </summary>
    internal static Punkt[] ToPunkte(this IItemSet<IIfcCartesianPoint> knoten)
    {
        Punkt[] bamKnoten = new Punkt[knoten.Count];
        for (int i = 0; i < knoten.Count; i++)
            bamKnoten[i] = knoten[i].ToPunkt();
        return bamKnoten;
    }
    internal static Punkt3D[] ToPunkt3D(this IIfcCartesianPointList knoten)
    { 
        // The coordinate list is chosen by Dim and then written directly into an array of exactly
        // its size.
        var koordinaten = AsIfcLengthMeasures(knoten);
        var ergebnis = new Punkt3D[koordinaten.Count];
        KoordinatenToPunkt3D(koordinaten, ergebnis);
        return ergebnis;
    }
    /// <summary>
    /// Writes the converted points into container starting at offset: 0 when containerBereinigen is
    /// set, otherwise the current Count. It returns that start and the point count so the caller
    /// can address just these points. For example, with 10 points already present and 4
    /// coordinates, offset is 10, slots 10 to 13 are written and (10, 4) is returned.
    /// </summary>
    internal static Indexoffset ToPunkt3D(this IIfcCartesianPointList knoten,List<Punkt3D> container,bool containerBereinigen)
    { 
        var koordinaten = AsIfcLengthMeasures(knoten);
        var offset = containerBereinigen ? 0 : container.Count;
        // The container is brought to offset + count entries before the span is taken, so the
        // slice is inside the list's items.
        container.EnsureCount(offset + koordinaten.Count);
        KoordinatenToPunkt3D(koordinaten, container.AsSpan().Slice(offset,koordinaten.Count));
        return new Indexoffset(new Index(offset), koordinaten.Count);
    }
    /// <summary>
    /// A Dim of 2 selects the 2D list. Every other Dim value is cast to the 3D list.
    /// </summary>
    private static IItemSet<IItemSet<IfcLengthMeasure>> AsIfcLengthMeasures(IIfcCartesianPointList knoten)
        => knoten.Dim == 2 ? 
            ((IIfcCartesianPointList2D)knoten).CoordList
            : ((IIfcCartesianPointList3D)knoten).CoordList;
    internal static Span<Punkt3D> KoordinatenToPunkt3D(IItemSet<IItemSet<IfcLengthMeasure>> koordinaten,Span<Punkt3D> puffer)
    {
        // When puffer is shorter than the coordinate count, a new array is allocated and returned
        // instead. Callers must therefore use the return value rather than assume puffer was
        // filled. Both ToPunkt3D overloads pass an exactly sized span, so there puffer itself is
        // filled.
        Span<Punkt3D> bamKnoten = puffer.Length < koordinaten.Count ? new Punkt3D[koordinaten.Count] : puffer.Slice(0, koordinaten.Count);
        for (int i = 0; i < koordinaten.Count; i++)
        {
            IItemSet<IfcLengthMeasure> k = koordinaten[i];
            // A coordinate tuple with only two entries gets Z = 0. Any entries after the third are
            // ignored.
            bamKnoten[i] =
                new Punkt3D(k[0],
                            k[1],
                            k.Count > 2 ?
                                k[2] :
                                0);
        }
        return bamKnoten;
    }
    /// <summary>
    /// A circle profile gives a full arc (0 to 2π) with the profile radius, centred at the X/Y of
    /// its 2D position. An arbitrary closed profile whose outer curve is an indexed polycurve is
    /// handed to IsVollkreisAusZweiHalbkreise. Every other case returns default, meaning no value.
    /// </summary>
    internal static Optional<Kreisbogen> HatKreisfoermigenQuerschnitt(this IIfcExtrudedAreaSolid eas)
    {
        IIfcCircleProfileDef? cpd = eas.SweptArea as IIfcCircleProfileDef;
        if (cpd != null)
        {
            var r = (double)cpd.Radius;
            // The profile position is cast to the 2D placement type, so a different placement type
            // makes the cast throw.
            IIfcAxis2Placement2D pos = (IIfcAxis2Placement2D)cpd.Position;
            Punkt mittelpunkt = pos.Location.ToPunkt();
            return new Kreisbogen(r, ref mittelpunkt, 0, 2 * Math.PI);

        }
        else
        {
            if (eas.SweptArea is IIfcArbitraryClosedProfileDef acpd
                && acpd.OuterCurve is IIfcIndexedPolyCurve ipc)
                return IsVollkreisAusZweiHalbkreise(ipc);
        }

        return default;
    }
    internal static bool IsClosedCurve(this IIfcIndexedPolyCurve ipc)
    {
        // Needs at least two segments. The curve counts as closed when the last index of the last
        // segment equals the first index of the first segment. For example, segments (1,2,3) and
        // (3,4,1) close on index 1.
        if (!ipc.Segments.IsNullOrNotEnough(2))
        {
            var erstePts = ipc.Segments.Last().Indexwerte(out var _);
            // The fallbacks int.MinValue and int.MaxValue differ from each other, so an empty
            // index list on either side can never compare equal.
            var ertePunktEndeOderStart = erstePts.LastOr(int.MinValue);

            var letztePts = ipc.Segments.First().Indexwerte(out var _);
            var letztePunktEndeOderStart = letztePts.FirstOr(int.MaxValue);

            return ertePunktEndeOderStart == letztePunktEndeOderStart;
        }
        else return false;
    }
    /// <summary>
    /// An indexed polycurve goes through Punkte: its array is reused as is when sammlung reports
    /// Array, otherwise its list is copied. A polyline is converted point by point. Any other outer
    /// curve gives an empty array.
    /// </summary>
    internal static Punkt3D[] OuterCurvePoints(this IIfcArbitraryClosedProfileDef arbitraryClosedProfileDef, in Geometrieverarbeitungsnuetzlichen verarbeitungsgrundlagen)
    {
        Punkt3D[] pts = Array.Empty<Punkt3D>();
        IIfcCurve outer = arbitraryClosedProfileDef.OuterCurve;
        if (outer is IIfcIndexedPolyCurve polyCurve)
        {
            var p = polyCurve.Punkte(verarbeitungsgrundlagen, out var sammlung);
            if (sammlung == IListTyp.Array)
                pts = (Punkt3D[])p;
            else
                pts = p.ToArray();
        }
        else if (outer is IIfcPolyline polyline)
            pts = polyline.Points.ToPunkt3D();
        return pts;
    }
    internal static IList<Punkt3D> Punkte(this IIfcIndexedPolyCurve ifcIndexedPolyCurve, in Geometrieverarbeitungsnuetzlichen verarbeitungsgrundlagen, out IListTyp sammlung)
    {
        // The result, cast to int, is the first position taken from the current segment. An is
        // returned only when the segment's first index points at the point added last, so that
        // shared point is not added twice.
        BinaryNumSys NextLoopStart(ReadOnlySpan<IfcPositiveInteger> naechsten, Index lastAddedB4)
        {
            if (!lastAddedB4.IsValid()) return BinaryNumSys.Aus;
            // IFC indices are 1-based, hence the -1 before comparing with the 0-based lastAdded.
            if (((int)naechsten[0] - 1) != (int)lastAddedB4) return BinaryNumSys.Aus;
            return BinaryNumSys.An;
        }

        // All points are converted once up front, and every segment then indexes into this array.
        Punkt3D[] punkte = ifcIndexedPolyCurve.Points.ToPunkt3D();
        sammlung = IListTyp.Array;
        // Null Segments gives an empty array. An empty Segments list gives all points in their
        // stored order, with sammlung left as Array.
        if (ifcIndexedPolyCurve.Segments.IsNullOrEmpty())
            return ifcIndexedPolyCurve.Segments == null ? Array.Empty<Punkt3D>() : punkte;/// Die Points allein sind die Punkte.
        else
        {
            var liste = new List<Punkt3D>();
            sammlung = IListTyp.List;
            Index lastAdded = Index.DefaultUngueltig();
            for (int i = 0; i < ifcIndexedPolyCurve.Segments.Count; i++)
            {
                var naechsten = ifcIndexedPolyCurve.Segments[i].Indexwerte(out var isArc);
                // Segments with fewer than two indices are skipped and do not update lastAdded.
                if (naechsten.Length > 1)
                {
                    // An arc with exactly three indices (start, middle, end) is turned into a
                    // circular arc and tessellated by BamSegmentPts, using the suggested segment
                    // count and minimum edge length from verarbeitungsgrundlagen. Arcs with any
                    // other index count fall through to the straight-line branch.
                    if (isArc && naechsten.Length == 3)
                    {
                        var anfang = punkte[(int)naechsten[0] - 1].ToPunkt();
                        var mitte = punkte[(int)naechsten[1] - 1].ToPunkt();
                        var ende = punkte[(int)naechsten[2] - 1].ToPunkt();
                        var kb = new Kreisbogen(ref anfang, ref mitte, ref ende);
                        liste.AddRange(kb
                            .BamSegmentPts(verarbeitungsgrundlagen.BogensegmentanzahlVorschlag, kb.IsApproxVollkreis(), verarbeitungsgrundlagen.MinBogensegmentkantenlaenge)
                            .ToPunkt3D()
                            .AsSpan()
                            .Slice((int)NextLoopStart(naechsten, lastAdded)));
                    }
                    else
                    {
                        liste.EnsureCapacityToAdd(naechsten.Length);
                        // For a line segment, the copy starts at position 0 or past the shared
                        // first point, as decided by NextLoopStart.
                        for (int j = (int)NextLoopStart(naechsten, lastAdded); j < naechsten.Length; j++)
                            liste.Add(punkte[(int)naechsten[j] - 1]);
                    }
                    // Stores the 0-based position of the segment's last index. For example, after
                    // (1,2,3) lastAdded is 2, so a following segment (3,4) starts at 3 - 1 = 2 and
                    // point 3 is not repeated.
                    lastAdded = (Index)((int)naechsten[^1] - 1);
                }
            }
            return liste;
        }

    }
    /// <summary>
    /// Maps each 1-based CoordIndex entry onto the shared coordinates array, keeping the face's
    /// vertex order.
    /// </summary>
    internal static Punkt3D[] Punkte(this IIfcIndexedPolygonalFace ifcIndexedPolyCurve, Punkt3D[] coordinates)
    {
        var facePts = new Punkt3D[ifcIndexedPolyCurve.CoordIndex.Count];
        for (int i = 0; i < ifcIndexedPolyCurve.CoordIndex.Count; i++)
            facePts[i] = coordinates[(int)ifcIndexedPolyCurve.CoordIndex[i] - 1];
        return facePts;
    }
    /// <summary>
    /// Coordinates are converted once and shared by all faces. Without a filter value every face is
    /// kept. With one, only faces whose index count passes ComparesTo against the given count and
    /// Vorzeichen are kept.
    /// </summary>
    internal static List<Punkt3D[]> Oberflaechen(this IIfcPolygonalFaceSet polygonalFaceSet, Optional<(byte knotenanzahlrichtwert, Vorzeichen vor)> knotenanzahlrichtwert = default)
    {
        var coordinates = polygonalFaceSet.Coordinates.ToPunkt3D();
        var seiten = new List<Punkt3D[]>(polygonalFaceSet.Faces.Count);
        for (int i = 0; i < polygonalFaceSet.Faces.Count; i++)
        {
            var seite = polygonalFaceSet.Faces[i];
            if (!knotenanzahlrichtwert.HasValue ||
                seite.CoordIndex.Count.ComparesTo(knotenanzahlrichtwert.Value.knotenanzahlrichtwert, knotenanzahlrichtwert.Value.vor))
                seiten.Add(seite.Punkte(coordinates));
        }
        return seiten;
    }
    /// <summary>
    /// Only a line or arc index whose Value is a List&lt;IfcPositiveInteger&gt; yields indices.
    /// Every other input returns an empty span with isArc false, which Punkte then skips as too
    /// short.
    /// </summary>
    internal static ReadOnlySpan<IfcPositiveInteger> Indexwerte(this IIfcSegmentIndexSelect segment, out bool isArc)
    {
        isArc = false;
        if (segment is IfcLineIndex li && li.Value is List<IfcPositiveInteger> liList)
            return liList.AsSpan();
        if (segment is IfcArcIndex ai && ai.Value is List<IfcPositiveInteger> arcIndices)
        {
            isArc = true;
            return arcIndices.AsSpan();
        }
        return default;
    }
    /// <summary>
    /// Same selection as Indexwerte, but it accepts any IList and hands that list out. The result
    /// is true only for at least two indices. For any other segment type, laufendePositionen stays
    /// a fresh empty list and the result is false.
    /// </summary>
    internal static bool TryParse(this IIfcSegmentIndexSelect segment, out IList<IfcPositiveInteger> laufendePositionen, out bool isArc)
    {
        laufendePositionen = new List<IfcPositiveInteger>();
        isArc = false;
        if (segment is IfcLineIndex li && li.Value is IList<IfcPositiveInteger> liList)
            laufendePositionen = liList;
        else if (segment is IfcArcIndex ai && ai.Value is IList<IfcPositiveInteger> arcIndices)
        {
            laufendePositionen = arcIndices;
            isArc = true;
        }

        return laufendePositionen is not null && laufendePositionen.Count > 1;
    }

    /// <summary>
    /// Converts through text: the measure is formatted with ToString and parsed back by
    /// Zahlen_.TryParse into T. A null measure gives false and default.
    /// </summary>
    public static bool TryParse<T>(this Xbim.Ifc2x3.MeasureResource.IfcPositiveLengthMeasure? m, out T value) where T : IFloatingPoint<T>
    {
        value = default;
        return m.HasValue && Zahlen_.TryParse(m.Value.ToString(), out value);
    }
    /// <summary>
    /// Null input gives null. Otherwise each point becomes one new IFC point in model, in the same
    /// order.
    /// </summary>
    internal static List<IIfcCartesianPoint>? ToIfcCartesianPts(this IList<Punkt3D> pts, IModel model)
    {
        if (pts == null) return null;
        var kart = new List<IIfcCartesianPoint>(pts.Count);
        foreach (var p in pts)
            kart.Add(p.ToIfcCartesianPt(model));
        return kart;
    }
    /// <summary>
    /// D ist die Richtungskordinate des Einheitsvektors in der 2D-Ebene X-Y.
    /// </summary>
    public static Einheitsvektor ToDirection(this IIfcDirection? d) 
        => d is null ? default : new Einheitsvektor((float)d.X, (float)d.Y, true);

    /// <summary>
    /// A null direction gives the unit vector along defaultRichtung. Z is read only when Dim is 3,
    /// and all components are narrowed to float.
    /// </summary>
    public static Einheitsvektor3D ToDirection3(this IIfcDirection? d, Raumachse defaultRichtung = default) 
        => d is null ? new Einheitsvektor3D(defaultRichtung) : new Einheitsvektor3D((float)d.X, (float)d.Y, d.Dim == 3 ? (float)d.Z : 0, true);

    /// <summary>
    /// Same Z rule as ToPunkt3D: 2D or NaN Z becomes 0.
    /// </summary>
    public static Vektor3D ToVektor3D(this IIfcDirection d) => new Vektor3D(d.X, d.Y, d.Dim > 2 && !double.IsNaN(d.Z) ? d.Z : 0);

    public static XbimVector3D XbimVector(this IIfcDirection d) => new XbimVector3D(d.X, d.Y, d.Dim > 2 && !double.IsNaN(d.Z) ? d.Z : 0);
    /// <summary>
    /// The defaults follow IFC: no Axis means the Z axis, and no RefDirection (below) means the X
    /// axis.
    /// </summary>
    public static Vektor3D AxisVektor(this IIfcAxis2Placement3D d)
        => d.Axis is null ? Vektor3D.CartesianZ() : d.Axis.ToVektor3D();
    public static Vektor3D RefDirectionVektor(this IIfcAxis2Placement3D d)
        => d.RefDirection is null ? Vektor3D.CartesianX() : d.RefDirection.ToVektor3D();
    [ErmittlungAttribute("P[1]")]
    public static XbimVector3D DerivedDirectionEV(this IIfcAxis2Placement3D d)
    {
        // The third axis is Axis × RefDirection, normalised. With only one of the two given, the
        // other takes its default direction.
        if (d.RefDirection is not null || d.Axis is not null)
        {
            // Both inputs are normalised but not made orthogonal, so only the final Normalized
            // call guarantees unit length.
            XbimVector3D v1 = (d.Axis is null ? new XbimVector3D(0, 0, 1) : XbimVector(d.Axis)).Normalized();
            XbimVector3D v2 = d.RefDirection is null ? new XbimVector3D(1, 0, 0) : XbimVector(d.RefDirection);
            XbimVector3D v3 = XbimVector3D.CrossProduct(v1, v2.Normalized());
            return v3.Normalized();
        }
        else return new XbimVector3D(0, 1, 0); //Laut BIM-Viewer ist das der Default-Wert, wenn weder Ref und Axis angegeben sind.
    }
    /// <summary>
    /// Takes the Xbim result and converts it with ToVektor3D, so a NaN Z becomes 0.
    /// </summary>
    public static Vektor3D AbgeleiteteRichtungEV(this IIfcAxis2Placement3D d)
       => DerivedDirectionEV(d).ToVektor3D();

    /// <summary>
    /// A NaN Z component is replaced by 0.
    /// </summary>
    public static Vektor3D ToVektor3D(this XbimVector3D d) => new Vektor3D(d.X, d.Y, !double.IsNaN(d.Z) ? d.Z : 0);

    /// <summary>
    /// True for null or when every direction ratio is exactly zero. No tolerance is applied.
    /// </summary>
    public static bool AllesNull(this IIfcDirection? d) =>
        d is null || d.DirectionRatios.All(d => (double)d == 0);
    /// <summary>
    /// Dispatches on the placement type. Any other placement type gives the identity.
    /// </summary>
    public static Matrix3x3 ToMatrix3x3(this IIfcAxis2Placement placement)
        => placement switch
        {
            IIfcAxis2Placement3D axis3 => axis3.ToMatrix3x3(),
            IIfcAxis2Placement2D axis2 => axis2.ToMatrix3x3(),
            _ => Matrix3x3.Einheitsmatrix
        };
    public static Matrix4x4 ToMatrix4x4(this IIfcAxis2Placement placement)
        => placement switch
        {
            IIfcAxis2Placement3D axis3 => axis3.ToMatrix4x4(),
            IIfcAxis2Placement2D axis2 => axis2.ToMatrix4x4(),
            _ => Matrix4x4.Einheitsmatrix
        };
    /// <summary>
    /// Without RefDirection the result is a pure translation by Location. With it, the columns are
    /// the normalised X axis, its normalised perpendicular as Y, and Location as the third column.
    /// </summary>
    public static Matrix3x3 ToMatrix3x3(this IIfcAxis2Placement2D axis2)
    {
        if (axis2.RefDirection is null)
            return new Matrix3x3(1, 0, axis2.Location.X,
                                 0, 1, axis2.Location.Y,
                                 0, 0, 1);
        var xAchse = new Vektor(axis2.RefDirection.X, axis2.RefDirection.Y).Normiert();
        var yAchse = xAchse.Perpendikular().Normiert();
        return new Matrix3x3(xAchse.X, yAchse.X, axis2.Location.X,
                             xAchse.Y, yAchse.Y, axis2.Location.Y,
                             0, 0, 1);
    }

    public static Matrix4x4 ToMatrix4x4(this IIfcAxis2Placement2D axis2)
    {
        if (axis2.RefDirection is null)
            return new Matrix4x4(1, 0, 0, axis2.Location.X,
                                 0, 1, 0, axis2.Location.Y,
                                 0, 0, 1, 0,
                                 0, 0, 0, 1); //in axis2 anders als bei 3D-Version ist Location.Z nicht gültig!
        var dir = axis2.RefDirection;
        // A NaN Z of the direction becomes 0 before normalising. The Y axis is then taken
        // perpendicular within the XY plane.
        var xAchse = new Vektor3D(dir.X, dir.Y, double.IsNaN(dir.Z) ? 0 : dir.Z).Normiert();
        var yAchse = xAchse.PerpendikularInPlaneXY().Normiert();
        return new Matrix4x4(xAchse.X, yAchse.X, 0, axis2.Location.X,
                             xAchse.Y, yAchse.Y, 0, axis2.Location.Y,
                             0, 0, 1, 0,  /*GlobalW ist die Z-Achse, d.h. zwischen den lokalen Achsen X und Y verläuft die Ebene senkrecht auf der globalen Z-Richtung!*/
                             0, 0, 0, 1);
    }
    public static Matrix3x3 ToMatrix3x3(this IIfcAxis2Placement3D axis3)
    {
        // Rotation is taken from RefDirection when it exists; without it, the default X direction
        // leaves just the translation.
        if (axis3.RefDirection is { } refDir)
        {
            // Only X and Y of RefDirection and Location are used. Axis plays no part in the 3x3
            // result.
            var xAchse = new Vektor(refDir.X, refDir.Y).Normiert();
            var yAchse = xAchse.Perpendikular().Normiert();
            return new Matrix3x3(xAchse.X, yAchse.X, axis3.Location.X,
                                 xAchse.Y, yAchse.Y, axis3.Location.Y,
                                 0, 0, 1);
        }
        return axis3.Location is not null ?
                new Matrix3x3(1, 0, axis3.Location.X,
                              0, 1, axis3.Location.Y,
                              0, 0, 1)
                :
                Matrix3x3.Einheitsmatrix;
    }

    public static Matrix4x4 ToMatrix4x4(this IIfcAxis2Placement3D axis3)
    {
        // The rotation is built as soon as either axis is present; the missing one takes its IFC
        // default through AxisVektor or RefDirectionVektor.
        if (axis3.RefDirection is not null || axis3.Axis is not null)
        {
            var zAchse = axis3.AxisVektor().Normiert();
            var xAchse = axis3.RefDirectionVektor().Normiert();
            // Y = Z × X, normalised. For example, Axis (0,0,1) and RefDirection (1,0,0) give Y =
            // (0,1,0), which is the identity rotation.
            var yAchse = Vektor3D.KreuzProdukt(ref zAchse, ref xAchse).Normiert();
            return new Matrix4x4(xAchse.X, yAchse.X, zAchse.X, axis3.Location.X,
                                 xAchse.Y, yAchse.Y, zAchse.Y, axis3.Location.Y,
                                 xAchse.Z, yAchse.Z, zAchse.Z, axis3.Location.Z,
                                 0, 0, 0, 1);
        }
        // With neither axis, the result is a translation by Location, or the identity when
        // Location is null.
        return axis3.Location is not null
                    ?
                new Matrix4x4(1, 0, 0, axis3.Location.X,
                              0, 1, 0, axis3.Location.Y,
                              0, 0, 1, axis3.Location.Z,
                              0, 0, 0, 1)
            :
            Matrix4x4.Einheitsmatrix;
    }

    /// <returns>Nur lineares Element (verschiebung etc aus Matrix4x4 entfernt)</returns>
    [ErmittlungAttribute("ToMatrix4x4().Linearabbildung")]
    public static Matrix3x3 Linearabbildung(this XbimMatrix3D m)
        => new Matrix3x3(m.M11, m.M21, m.M31, m.M12, m.M22, m.M32, m.M13, m.M23, m.M33);

    /// <summary>
    /// Transposes Xbim's layout: M11, M21 and M31 form the first row here, and OffsetX/Y/Z become
    /// the fourth column instead of the fourth row.
    /// </summary>
    public static Matrix4x4 ToMatrix4x4(this XbimMatrix3D m)
        => new Matrix4x4(m.M11, m.M21, m.M31, m.OffsetX,
                          m.M12, m.M22, m.M32, m.OffsetY,
                          m.M13, m.M23, m.M33, m.OffsetZ,
                          m.M14, m.M24, m.M34, m.M44);
    /// <summary>
    /// Keeps Xbim's entry order as is, with the offsets in the fourth row.
    /// </summary>
    public static Matrix4x4 ToMatrix4x4_xBimformat(this XbimMatrix3D m)
    => new Matrix4x4(m.M11, m.M12, m.M13, m.M14,
                      m.M21, m.M22, m.M23, m.M24,
                      m.M31, m.M32, m.M33, m.M34,
                      m.OffsetX, m.OffsetY, m.OffsetZ, m.M44);

    public static Punkt3D Offset(this XbimMatrix3D m) => new Punkt3D(m.OffsetX, m.OffsetY, m.OffsetZ);

    /// <summary>
    /// An invalid plane gives the identity. Otherwise the matrix comes from RotatioOnto, mapping
    /// the plane's equation onto that of the XY plane at height 0.
    /// </summary>
    internal static Matrix4x4 TransformationsAufEbeneXY(this in Ebene quellebene)
    {
        if (quellebene.IsUngueltig()) return Matrix4x4.Einheitsmatrix;
        var zielgleichung = Ebene.CartesianXY(0).Gleichung();
        return quellebene.Gleichung().RotatioOnto(ref zielgleichung);
    }


    /// <summary>
    /// Null or empty input gives DefaultUngueltig. A body takes the index when its absolute outline
    /// area beats the current maximum. With maxDickeDabeiBevorzugen, it also takes the index when
    /// it is thicker than the first body, and maxFlaeche then takes its area. For example, areas 5
    /// and 3 with thicknesses 1 and 2 give index 1.
    /// </summary>
    public static Index IndexGroessterAusennmriss(this List<Bauteilkoerper> koerper, bool maxDickeDabeiBevorzugen = true)
    {
        if (koerper.IsNullOrEmpty()) return Index.DefaultUngueltig();
        int ind = 0;
        var erster = koerper[ind];
        double maxFlaeche = erster.Aussenumriss.Flaeche().Abs();
        for (int i = 1; i < koerper.Count; i++)
        {
            var k = koerper[i];
            var flaeche = k.Aussenumriss.Flaeche().Abs();
            if (flaeche > maxFlaeche || maxDickeDabeiBevorzugen && k.Dicke > erster.Dicke)
            {
                ind = i;
                maxFlaeche = flaeche;
            }
        }
        return (Index)ind;
    }
    /// <summary>
    /// XDim becomes the first and YDim the second dimension.
    /// </summary>
    public static Abmessungen<double> Size(this IIfcRectangleProfileDef rpd) => new((double)rpd.XDim, (double)rpd.YDim);

    /// <summary>
    /// Always yields a full circle, centred at the X/Y of Location. For a 2D placement, the plane
    /// is built from P[0] and P[1]. For a 3D placement, it is built from the normalised Axis and
    /// Location.Z, with the normalised RefDirection as reference axis. Any other position gives
    /// default for both the plane and the arc.
    /// </summary>
    public static Kreisbogen ToKreis(this IIfcCircle circle, out EbeneRef ebene)
    {
        if (circle.Position is IIfcAxis2Placement2D planeCirlce)
        {
            Vektor3D richtungX = planeCirlce.P[0].ToVektor3D();
            Vektor3D richtungY = planeCirlce.P[1].ToVektor3D();
            var ebene2d = new Ebene(ref richtungX, ref richtungY, 0);

            Vektor3D xAchse = planeCirlce.P[0].ToVektor3D();
            ebene = new EbeneRef(ref ebene2d, ref xAchse);

            Punkt mittelpunkt = planeCirlce.Location.ToPunktD();
            return new Kreisbogen((double)circle.Radius, ref mittelpunkt, 0, 2 * Math.PI);
        }
        else if (circle.Position is IIfcAxis2Placement3D placeCircle)
        {
            Vektor3D normalenvektor = placeCircle.AxisVektor();
            normalenvektor = normalenvektor.Normiert();
            var ebene3d = new Ebene(ref normalenvektor, placeCircle.Location.Z, double.NaN);

            Vektor3D xAchse = placeCircle.RefDirectionVektor();
            xAchse = xAchse.Normiert();
            ebene = new EbeneRef(ref ebene3d, ref xAchse);

            Punkt mittelpunkt = placeCircle.Location.ToPunktD();
            return new Kreisbogen((double)circle.Radius, ref mittelpunkt, 0, 2 * Math.PI);
        }
        else
        { 
            ebene = default; 
            return default; 
        }
        
    }
    /// <summary>
    /// Fills a new polyline with the points that IfcCartesianPts produces for the segment's parent
    /// curve.
    /// </summary>
    internal static IIfcPolyline ToIfcPolyline(this IIfcCompositeCurveSegment seg, IModel model)
    {
        var poly = ModelInstancesNew.NewIfcPolyline(model);
        poly.Points.AddRange(seg.ParentCurve.IfcCartesianPts(model));
        return poly;
    }
    /// <summary>
    /// An SI length unit is preferred. Otherwise the first conversion-based length unit is used,
    /// and null results when neither exists.
    /// </summary>
    public static IIfcNamedUnit? GetLengthUnit(this IIfcUnitAssignment unitAssignment) =>
        unitAssignment.Units.OfType<IIfcSIUnit>().FirstOrDefault(u => u.UnitType == IfcUnitEnum.LENGTHUNIT) is IIfcNamedUnit simpelUnit ?
        simpelUnit :
        unitAssignment.Units.OfType<IIfcConversionBasedUnit>().FirstOrDefault(u => u.UnitType == IfcUnitEnum.LENGTHUNIT);


    /// <summary>
    /// A polyline's points are cloned into map by XbimClones, and a trimmed curve gives its two end
    /// points. A circle is segmented into segmentenanzahlBeiKurve pieces (default 3) and turned
    /// into new points. Any other curve gives an empty list.
    /// </summary>
    public static List<IIfcCartesianPoint>? IfcCartesianPts(this IIfcCurve curve, IModel map, int segmentenanzahlBeiKurve = 3)
    {
        if (curve is IIfcPolyline poly) return XbimClones.CloneTo(poly.Points, map);
        else if (curve is IIfcTrimmedCurve trim) return trim.IfcCartesianPts(map);
        else if (curve is IIfcCircle circle)
            return circle.ToKreis(out var ebene).Segmente(ref ebene, segmentenanzahlBeiKurve).ToIfcCartesianPts(map);
        else return new();
    }
    /// <summary>
    /// Only for a polyline are the source point entities also handed out through
    /// polylinePtsFromCasting. A circle is segmented into 4 pieces, and any other curve gives an
    /// empty result.
    /// </summary>
    public static Span<Punkt3D> Punkte(this IIfcCurve curve, out IItemSet<IIfcCartesianPoint>? polylinePtsFromCasting)
    {
        IList<Punkt3D> pts = new List<Punkt3D>();
        polylinePtsFromCasting = null;

        if (curve is IIfcPolyline polyline)
        {
            polylinePtsFromCasting = polyline.Points;
            foreach (var pt in polylinePtsFromCasting)
                pts.Add(pt.ToPunkt3D());
        }
        else if (curve is IIfcTrimmedCurve trim)
            pts = trim.Punkte();
        else if (curve is IIfcCircle circle)
            pts = circle.ToKreis(out var ebene).Segmente(ref ebene, 4);

        // A List is exposed as a span over its items. Every other IList is cast to Punkt3D[].
        return pts is List<Punkt3D> ptsList ? ptsList.AsSpan() : (Punkt3D[])pts;
    }

    public static List<IIfcCartesianPoint> IfcCartesianPts(this IIfcTrimmedCurve trimmedCurve, IModel map)
    {
        var pts = new List<IIfcCartesianPoint>();
        // Trim1 and Trim2 each hold alternative representations of one end point, so only the
        // first entry of each is used.
        if (trimmedCurve.Trim1.Count > 0 && trimmedCurve.Trim2.Count > 0)
        {
            pts.Add(trimmedCurve.IfcCartesianPt(trimmedCurve.Trim1[0], map));
            pts.Add(trimmedCurve.IfcCartesianPt(trimmedCurve.Trim2[0], map));
        }
        return pts;
    }
    public static List<Punkt3D> Punkte(this IIfcTrimmedCurve trimmedCurve)
    {
        var pts = new List<Punkt3D>();
        if (trimmedCurve.Trim1.Count > 0 && trimmedCurve.Trim2.Count > 0)
        {
            pts.Add(trimmedCurve.Punkt(trimmedCurve.Trim1[0]));
            pts.Add(trimmedCurve.Punkt(trimmedCurve.Trim2[0]));
        }
        return pts;
    }
    /// <summary>
    /// When the trim is already a point entity, that same entity is returned. Otherwise a new point
    /// is created in map from the computed position.
    /// </summary>
    public static IIfcCartesianPoint IfcCartesianPt(this IIfcTrimmedCurve trimmedCurve, IIfcTrimmingSelect trim, IModel map)
    {
        var p = trimmedCurve.Punkt(trim, out var pointFromCasting);
        return pointFromCasting ?? p.ToIfcCartesianPt(map);
    }
    /// <summary>
    /// A Cartesian trim point is converted directly. A parameter value is resolved only when the
    /// basis curve is a circle. Every other case gives default.
    /// </summary>
    [return: NichtErwartet(null)]
    public static Punkt3D Punkt(this IIfcTrimmedCurve trimmedCurve, IIfcTrimmingSelect trim, out IIfcCartesianPoint? pointFromCasting)
    {
        pointFromCasting = null;
        if (trim is IIfcCartesianPoint point)
        {
            pointFromCasting = point;
            return point.ToPunkt3D();
        }
        else if (trim is IfcParameterValue value
                && trimmedCurve.BasisCurve is IIfcCircle circle)
            return circle.Punkt(value);
        return default;
    }

    public static Punkt3D Punkt(this IIfcTrimmedCurve trimmedCurve, IIfcTrimmingSelect trim) => trimmedCurve.Punkt(trim,out var _);

    /// <summary>
    /// A parameter value is turned into text, parsed with double.Parse and used as the Winkel at
    /// which the point on the circle is taken. Any other trim type gives null.
    /// </summary>
    [return: NichtErwartet(null)]
    public static IIfcCartesianPoint? IfcCartesianPt(this IIfcCircle circle, IIfcTrimmingSelect trim, IModel map)
    {
        if (trim is IIfcCartesianPoint point)
            return point;
        else if (trim is IfcParameterValue value)
        {
            var kreis = circle.ToKreis(out var ebene);
            var p = kreis.PunktDaraufBeim(new Winkel<double>(double.Parse(value.Value.ToString()), true), ref ebene);
            return p.ToIfcCartesianPt(map);
        }
        else return null;
    }

    /// <summary>
    /// Same resolution as the overload above, but it returns the computed Punkt3D without creating
    /// an IFC entity.
    /// </summary>
    [return: NichtErwartet(null)]
    public static Punkt3D Punkt(this IIfcCircle circle, IIfcTrimmingSelect trim)
    {
        if (trim is IIfcCartesianPoint point)
            return point.ToPunkt3D();
        else if (trim is IfcParameterValue value)
        {
            var kreis = circle.ToKreis(out var ebene);
            var p = kreis.PunktDaraufBeim(new Winkel<double>(double.Parse(value.Value.ToString()), true), ref ebene);
            return p;
        }
        else return default;
    }

    /// <summary>
    /// Sums the straight distances between consecutive points. For example, (0,0), (3,4), (3,10)
    /// give 5 + 6 = 11. When no points come back, it falls back to the polyline's own points, or 0
    /// when there are none.
    /// </summary>
    public static double Length(this IIfcCurve curve)
    {
        var punkte = curve.Punkte(out var points);
        if (punkte.IsNullOrEmpty())
            return points is null ? 0 : points.Gesamtstreckenlaenge();
        return punkte.Gesamtstreckenlaenge();
    }
    /// <summary>
    /// Fewer than two points give 0.
    /// </summary>
    public static double Gesamtstreckenlaenge(this IList<IIfcCartesianPoint> points)
    {
        double l = 0;
        for (int i = 1; i < points.Count; i++) l += points[i-1].AbstandZum(points[i]);
        return l;
    }
    /// <summary>
    /// The curve is cast to IIfcPolyline, so other curve types throw. The result is the index pair
    /// of the consecutive points with the greatest distance. For example, distances 2 and 5 give
    /// (1, 2).
    /// </summary>
    public static (Index erster,Index zweiter) LongestCurveSegment(this IIfcCurve curve)
    {
        int ind = ((IIfcPolyline)curve).Points.IndexBySequentialComparison(
            (vorher, aktuell) => vorher.AbstandZum(aktuell),
            (a, b) => a.IsGroesserAls(b));
        return ((Index)ind, new Index(ind + 1));
    }
    /// <summary>
    /// Empty input gives -1. The first element is the initial choice, and a later element replaces
    /// it only when the comparer returns true for it against the current choice.
    /// </summary>
    public static int IndexBySequentialComparison<T, TObject>(this IList<T> inventory, Func<T, TObject> comparisionObjectDeterminer, Func<TObject, TObject, bool> comparer_CurrentToSelectedObject) where TObject:INumber<TObject>
    {
        if (inventory.Count == 0) return -1;
        var positionIndiSelectedObject = 0;
        var selectedObject = comparisionObjectDeterminer(inventory[positionIndiSelectedObject]);
        for (int i = 1; i < inventory.Count; i++)
        {
            var currentObject = comparisionObjectDeterminer(inventory[i]);
            if (comparer_CurrentToSelectedObject(currentObject, selectedObject))
            {
                selectedObject = currentObject;
                positionIndiSelectedObject = i;
            }
        }
        return positionIndiSelectedObject;
    }
    /// <summary>
    /// Compares the values of neighbouring pairs and returns the index of the first element of the
    /// winning pair. For example, pair distances 2, 5, 3 give 1. Fewer than two elements give -1.
    /// </summary>
    public static int IndexBySequentialComparison<T, TObject>(this IList<T> inventory, Func<T, T, TObject> comparisionObjectDeterminer, Func<TObject, TObject, bool> comparer_CurrentToSelectedObject) where TObject:INumber<TObject>
    {
        if (inventory.Count < 2) return -1;
        var positionIndiSelectedObject = 0;
        var selectedObject = comparisionObjectDeterminer(inventory[0], inventory[1]);
        for (int i = 2; i < inventory.Count; i++)
        {
            var currentObject = comparisionObjectDeterminer(inventory[i - 1], inventory[i]);
            if (comparer_CurrentToSelectedObject(currentObject, selectedObject))
            {
                selectedObject = currentObject;
                positionIndiSelectedObject = i - 1;
            }
        }
        return positionIndiSelectedObject;
    }
    /// <summary>
    /// Only segments whose parent curve yields exactly two points count. The first such segment is
    /// always taken, and a later one only when it is longer and at least MinStablaenge. The result
    /// is -1 when no segment has two points.
    /// </summary>
    public static int IndexBamGeraderStabSegment(this IItemSet<IIfcCompositeCurveSegment> segments, IModel map)
    {
        var eingangssegmentIndi = -1;
        var maxL = 0.0;
        for (int i = 0; i < segments.Count; i++)
        {
            var pts = segments[i].ParentCurve.IfcCartesianPts(map);
            if (pts.Count == 2)
            {
                var l = pts.Gesamtstreckenlaenge();
                if (eingangssegmentIndi == -1 || (l > maxL && l >= BamBauteil.MinStablaenge))//Stäbe kürzer als geringste Länge des BamBauteils werden überlesen,
                                                                                             // natürlich nur wenn vorher ein Stab über dieser Länge gefunden wurde;
                                                                                             // Ansonsten wird ein Stab zweckmäßiger nach dem Bam-Exezcuter-Mantra "as good as you can"
                                                                                             // ausgesucht.
                {
                    maxL = l;
                    eingangssegmentIndi = i;
                }
            }
        }
        return eingangssegmentIndi; ///Zurückgeliefert werden Eingangs- und Ausgangspunkt in Form des Liniensegent-Index, denn jedes dieser Punktpaare stellt einen Stab dar.
    }

    public static ((int eingangssegment, Vektor3D erstKantenrichtung) eingang, (int ausgabesegment, Vektor3D zweitKantenrichtung) zweitesEnde) GetMelmerenStaebe(List<(Punkt3D pt, int iCompCurveSeg)> pointData, double einheitenfaktor)
    {
        // With fewer than two points, both ends are reported as -1 with default directions.
        if (pointData.Count < 2) return ((-1, default), (-1, default));

        // MinStablaenge is divided by einheitenfaktor so it compares with the model's coordinates.
        // For example, a factor of 1000 shrinks the threshold to a thousandth.
        double minStabl = BamBauteil.MinStablaenge / einheitenfaktor;
        int iCompCurveSegEingang = 0;

        // The first edge always runs from point 0 to point 1, and segment 0 is the candidate
        // entrance.
        var erstKantenrichtung = pointData[iCompCurveSegEingang].pt.VektorZu(pointData[iCompCurveSegEingang + 1].pt);

        Vektor3D zweitKantenrichtung = default;
        int zielsegmentEingabestab = -1;
        // The search looks for the first later edge that is at least minStabl long and whose
        // signed angle with the first edge is approximately π, meaning it runs opposite. The
        // segment index of that edge's end point is the second end. It stays -1 when no edge
        // qualifies.
        for (int i = iCompCurveSegEingang + 2; i < pointData.Count; i++)
        {
            if (pointData[i - 1].pt.AbstandZum(pointData[i].pt) >= minStabl &&
                Winkel.EqualsApprox(Math.Abs(
                    pointData[i - 1].pt.VektorZu(pointData[i].pt).VorzBehWinkelMit(erstKantenrichtung)),
                    Math.PI))
            {
                zweitKantenrichtung = pointData[i - 1].pt.VektorZu(pointData[i].pt);
                zielsegmentEingabestab = pointData[i].iCompCurveSeg;
                break;
            }
        }
        // If the points belonging to segment 0 add up to less than minStabl, the entrance is
        // reported as -1 while its direction is kept.
        if (pointData.Select_(e => e.pt, e => e.iCompCurveSeg == iCompCurveSegEingang).Gesamtstreckenlaenge() < minStabl) iCompCurveSegEingang = -1;
        return ((iCompCurveSegEingang, erstKantenrichtung),
                (zielsegmentEingabestab, zweitKantenrichtung));
    }
    /// <summary>
    /// Der Eingangspunkt muss nicht jenseits der minimalen Stabänge liegen!
    /// </summary>
    /// <param name="segments">Alle Segmente des Kurven-Körpers</param>
    public static List<IIfcCompositeCurveSegment> GetMelmerenStaebe(this IItemSet<IIfcCompositeCurveSegment> segments, double einheitenfaktor, out List<IIfcCompositeCurveSegment> nichtMelmerenStaebe)
    {
        // Flattens all segment points and tags each with its segment index. Points shared by
        // neighbouring segments therefore appear twice.
        var pointData = new List<(Punkt3D pt, int iCompCurveSeg)>(segments.Count * 2);
        for (int i = 0; i < segments.Count; i++)
        {
            var pts = segments[i].ParentCurve.Punkte(out var ptsDontNeedCasting);
            if (!pts.IsNullOrEmpty())
                foreach (var pt in pts)
                    pointData.Add((pt, i));
        }
        var ((eingangssegmentIndi, erstKantenrichtung), (ausgabesegmentIndi, zweitKantenrichtung)) = GetMelmerenStaebe(pointData, einheitenfaktor);
        var staebe = new List<IIfcCompositeCurveSegment>();
        nichtMelmerenStaebe = new List<IIfcCompositeCurveSegment>();
        // Segments matching either found index go to staebe and all others to nichtMelmerenStaebe.
        // A -1 matches no segment.
        for (int iSeg = 0; iSeg < segments.Count; iSeg++)
            if (iSeg != eingangssegmentIndi && iSeg != ausgabesegmentIndi)
                nichtMelmerenStaebe.Add(segments[iSeg]);
            else staebe.Add(segments[iSeg]);
        return staebe;
    }
    /// <param name="kurve">Prinzipiell können alle Punkte blind in eine Liste gegeben werden,
    /// ein IfcPolyline ist nicht notwendig.</param>
    public static List<Indexfolge> Kurvensegmente(this Span<Punkt3D> kurve)
    {
        /// Ziel des Algorithmus ist es, schwach gefasst, ständig geradlinigen Segmente als Folge zu
        /// identifizieren.
        if (kurve.Length < 2) return new();
        // Each loop step forms the edges Vorvorfolger→Vorfolger and Vorfolger→Stand and compares
        // their signed turning angle with the previous one. A run continues while the angle stays
        // within the fixed tolerance.
        var segmente = new List<Indexfolge>();
        var segmentAnfang = (Index)0;
        var segmentZaehler = 0;
        double winkelVorheriger = double.NaN;
        for (Indexfolge3 indizes = Indexfolge3.Create(kurve.Length, new Index(2)); indizes.Stand < (Index)kurve.Length; indizes = indizes.SchleifenweiseInkrementiert())
        {
            var vorvor = kurve[(int)indizes.Vorvorfolger].VektorZu(kurve[(int)indizes.Vorfolger]);
            var vor = kurve[(int)indizes.Vorfolger].VektorZu(kurve[(int)indizes.Stand]);
            var winkel = vorvor.VorzBehWinkelMit(vor);
            // The first angle after a start or reset only sets the reference, without extending or
            // ending a segment.
            if (double.IsNaN(winkelVorheriger)) winkelVorheriger = winkel;
            else if (!Winkel.Equals(winkel, winkelVorheriger, 0.025132741228718346))/// Segment endet.
            {
                // If nothing continued since the reset, the segment ends at Vorvorfolger,
                // otherwise at Vorfolger. The next segment starts at that same index, so
                // neighbouring segments share their boundary point.
                int segmentEndeIndex = (int)(segmentZaehler == 0 ? indizes.Vorvorfolger : indizes.Vorfolger);
                segmente.Add(new Indexfolge(segmentAnfang, (Index)segmentEndeIndex));
                segmentAnfang = (Index)segmentEndeIndex;
                segmentZaehler = 0;
                winkelVorheriger = double.NaN;
            }
            else segmentZaehler++; /// Segment lebt weiter.
        }
        // The still-open last run is closed at the final index of the curve.
        if (segmentAnfang.IsValid(kurve.Length)) segmente.Add(new Indexfolge(segmentAnfang, (Index)kurve.LastIndex()));
        return segmente;
    }
}
