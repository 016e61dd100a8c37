using System.Numerics;

namespace Melmeren;

/// <summary>Counting and index helpers for collections and index ranges.</summary>
public static partial class CollectionExts
{
	/// <summary>Number of indexes from <paramref name="min" /> up to <paramref name="max" />, both included (max - min + 1).</summary>
	public static int Count_minTOmax(this int min, int max) => max - min + 1;

	/// <summary>Number of values from <paramref name="von" /> to <paramref name="bisInklusiv" />, both included, in either order; overflow throws.</summary>
	public static T Count_Checked<T>(this T von, T bisInklusiv) where T : IBinaryInteger<T> => checked((von <= bisInklusiv ? bisInklusiv - von : von - bisInklusiv) + T.One);

	/// <summary>
	/// Number of indexes on the way from <paramref name="start" /> to <paramref name="endeInklusiv" />
	/// around a ring whose last index is <paramref name="letzterIndex" />: (3, 1, 4) runs 3, 4, 0, 1 and gives 4.
	/// </summary>
	public static int Count_Fullpath(int start, int endeInklusiv, int letzterIndex)
		=> endeInklusiv >= start ? endeInklusiv - start + 1 : letzterIndex - start + 1 + endeInklusiv + 1;

	/// <summary>The index after (or before) <paramref name="index" />, going round: after the last comes 0.</summary>
	public static int NextIndex<T>(this Span<T> sammlung, int index, bool vorwaerts = true) => NextIndex((ReadOnlySpan<T>)sammlung, index, vorwaerts);

	/// <inheritdoc cref="NextIndex{T}(Span{T}, int, bool)" />
	public static int NextIndex<T>(this ReadOnlySpan<T> sammlung, int index, bool vorwaerts = true)
		=> vorwaerts ? (index + 1) % sammlung.Length : (index - 1 + sammlung.Length) % sammlung.Length;

	public static bool IsNullOrEmpty<T>(this ICollection<T> sammlung) => sammlung is null || sammlung.Count == 0;

	/// <summary>The number of items as <see cref="Anzahl{T}" />.</summary>
	public static Anzahl<int> Anzahl<T>(this IEnumerable<T> sammlung) => new(sammlung.Count());

	/// <inheritdoc cref="Anzahl{T}(IEnumerable{T})" />
	public static Anzahl<int> Anzahl<T>(this ReadOnlySpan<T> sammlung) => new(sammlung.Length);
}
