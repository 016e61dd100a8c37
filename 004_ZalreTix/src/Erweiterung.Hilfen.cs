using System.Numerics;
using Melmeren;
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
}
