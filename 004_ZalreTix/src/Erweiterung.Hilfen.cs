using System.Numerics;
using Matrix4x4 = Melmeren.Matrix4x4;
using Melmeren;
using Microsoft.CodeAnalysis;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.MeasureResource;

namespace ZalreTix;

internal static partial class Erweiterung
{
    /// <summary>True when the sequence has more than <paramref name="anzahl"/> elements; only that many are read.</summary>
    internal static bool CountExceeds<T>(this IEnumerable<T>? folge, int anzahl) => folge is not null && folge.Skip(anzahl).Any();

    /// <summary>The first index, or <paramref name="sonst"/> for an empty list.</summary>
    internal static long FirstOr(this ReadOnlySpan<IfcPositiveInteger> indizes, long sonst) => indizes.IsEmpty ? sonst : indizes[0];

    /// <summary>The last index, or <paramref name="sonst"/> for an empty list.</summary>
    internal static long LastOr(this ReadOnlySpan<IfcPositiveInteger> indizes, long sonst) => indizes.IsEmpty ? sonst : indizes[^1];

    internal static bool IsGroesserAls<T>(this T wert, T vergleich) where T : INumber<T> => wert > vergleich;

    /// <summary>
    /// The matrix with axes and origin multiplied by the factor, so points in file units come out in
    /// target units; <paramref name="unveraendert"/> tells that the factor is 1.
    /// </summary>
    internal static Matrix4x4 MultiplyBy(this in Matrix4x4 matrix, double faktor, out bool unveraendert)
    {
        unveraendert = faktor == 1d;
        return PlacementMgmt.Skaliert(in matrix, faktor);
    }

    /// <summary>True when no label is given or it is empty.</summary>
    internal static bool IsEmpty(this IfcLabel? label) => !label.HasValue || string.IsNullOrEmpty(label.Value.ToString());

    /// <summary>
    /// A full circle drawn as two half circles: two arc segments that run between the same two points,
    /// the first from one to the other and the second back. Those points are the ends of a diameter.
    /// Any other curve gives no circle.
    /// </summary>
    internal static Optional<Kreisbogen> IsVollkreisAusZweiHalbkreise(IIfcIndexedPolyCurve kurve)
    {
        if (kurve.Segments.Count != 2)
            return default;
        var erster = kurve.Segments[0].Indexwerte(out bool bogen0);
        var zweiter = kurve.Segments[1].Indexwerte(out bool bogen1);
        if (!bogen0 || !bogen1 || erster.Length != 3 || zweiter.Length != 3 || (long)erster[0] != zweiter[2] || (long)erster[2] != zweiter[0])
            return default;
        Punkt3D[] punkte = kurve.Points.ToPunkt3D();
        Punkt3D a = punkte[(int)erster[0] - 1], b = punkte[(int)erster[2] - 1];
        Punkt mitte = new((a.X + b.X) / 2, (a.Y + b.Y) / 2);
        double radius = Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y)) / 2;
        return new Kreisbogen(radius, in mitte, 0, 2 * Math.PI);
    }
}
