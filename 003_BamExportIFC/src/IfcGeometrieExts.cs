using System;
using System.Collections.Generic;
using GeometryGym.Ifc;
using Melmeren;

namespace BamExportIFC;

/// <summary>
/// Turns the library's points, directions and circles into the IFC entities of a database.
/// </summary>
internal static class IfcGeometrieExts
{
    internal static IfcCartesianPoint ToIfcCartesianPt(this in Punkt3D p, DatabaseIfc db) => new(db, p.X, p.Y, p.Z);

    /// <summary>A two-dimensional point, as a profile in its own XY plane needs.</summary>
    internal static IfcCartesianPoint ToIfcCartesianPtXY(this Tuple<double, double> p, DatabaseIfc db) => new(db, p.Item1, p.Item2);

    internal static List<IfcCartesianPoint> ToIfcCartesianPts(this Span<Punkt3D> pts, DatabaseIfc db)
    {
        var kart = new List<IfcCartesianPoint>(pts.Length);
        foreach (ref readonly var p in pts)
            kart.Add(p.ToIfcCartesianPt(db));
        return kart;
    }

    /// <summary>Null stays null: an inner loop that is not given.</summary>
    internal static List<IfcCartesianPoint> ToIfcCartesianPts(this List<Punkt3D> pts, DatabaseIfc db) => pts == null ? null : System.Runtime.InteropServices.CollectionsMarshal.AsSpan(pts).ToIfcCartesianPts(db);

    internal static IfcDirection ToIfcDirection(this in Vektor3D v, DatabaseIfc db) => new(db, v.X, v.Y, v.Z);

    internal static Punkt3D ToPunkt3D(this IfcCartesianPoint p) => new(p.X, p.Y, p.Z);

    internal static Tuple<double, double, double> SysTuple(this in Punkt3D p) => Tuple.Create(p.X, p.Y, p.Z);

    /// <summary>
    /// The corner points of the circle in the plane of <paramref name="ebene"/>, starting at
    /// <paramref name="bezugsrichtung"/> from the centre.
    /// </summary>
    internal static List<IfcCartesianPoint> SegmenteImRaum(this in Kreisbogen kreis, in EbeneRef ebene, in Vektor3D bezugsrichtung, int anzahlSegmente, DatabaseIfc db, bool reihenfolgeUmkehren)
        => kreis.Segmente(new EbeneRef(in ebene.Plane, in bezugsrichtung), anzahlSegmente, reihenfolgeUmkehren).AsSpan().ToIfcCartesianPts(db);

    /// <summary>
    /// Like <see cref="List{T}.GetRange"/>; with <paramref name="zyklisch"/> the range may run past the
    /// end of a closed loop and goes on at its start.
    /// </summary>
    internal static List<T> GetRange<T>(this List<T> liste, int index, int anzahl, bool zyklisch)
    {
        if (!zyklisch) return liste.GetRange(index, anzahl);
        var teil = new List<T>(anzahl);
        for (int i = 0; i < anzahl; i++)
            teil.Add(liste[(index + i) % liste.Count]);
        return teil;
    }
}
