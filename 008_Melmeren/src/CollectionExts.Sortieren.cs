/*
 * Sorts spans, lists and arrays in place by keys that a selector takes from each item, compared
 * with the key type's default comparer. The list and array overloads sort the list's backing span
 * or the array itself, so the span overloads do all the work. Multi-level orders consult the next
 * comparison only when the earlier ones tie. Equal items may change their order.
 */
using System.Runtime.InteropServices;

namespace Melmeren;

// Sorting by key selectors.
public static partial class CollectionExts
{
	public static void SortBy<T, TKey>(this Span<T> span, Func<T, TKey> selektor, bool absteigend = false)
	{
		var vergleicher = Comparer<TKey>.Default;
		// Descending swaps the arguments rather than negating the result, so the selector runs
		// twice per comparison either way.
		if (absteigend) span.Sort((a, b) => vergleicher.Compare(selektor(b), selektor(a)));
		else span.Sort((a, b) => vergleicher.Compare(selektor(a), selektor(b)));
	}
	/// <summary>
	/// Sorts the list's items in place through its backing span, without copying them.
	/// </summary>
	public static void SortBy<T, TKey>(this List<T> liste, Func<T, TKey> selektor, bool absteigend = false) => SortBy(CollectionsMarshal.AsSpan(liste), selektor, absteigend);
	public static void SortBy<T, TKey>(this T[] feld, Func<T, TKey> selektor, bool absteigend = false) => SortBy(feld.AsSpan(), selektor, absteigend);

	/// <summary>Sorts by the key, equal keys by <paramref name="dann"/>, then by <paramref name="zuletzt"/>.</summary>
	public static void SortBy<T, TKey>(this Span<T> span, Func<T, TKey> selektor, Comparison<T> dann, Comparison<T> zuletzt)
	{
		var vergleicher = Comparer<TKey>.Default;
		span.Sort((a, b) =>
		{
			int r = vergleicher.Compare(selektor(a), selektor(b));
			if (r == 0) r = dann(a, b);
			// zuletzt only runs when both the key and dann tie.
			return r != 0 ? r : zuletzt(a, b);
		});
	}
	public static void SortBy<T, TKey>(this List<T> liste, Func<T, TKey> selektor, Comparison<T> dann, Comparison<T> zuletzt) => SortBy(CollectionsMarshal.AsSpan(liste), selektor, dann, zuletzt);

	/// <summary>Sorts by the first key, equal ones by the second; each descending when its flag is set.</summary>
	public static void SortBy<T, TKey, TKey2>(Span<T> span, Func<T, TKey> selektor, Func<T, TKey2> dannSelektor, (bool, bool) absteigend = default)
	{
		var v1 = Comparer<TKey>.Default;
		var v2 = Comparer<TKey2>.Default;
		span.Sort((a, b) =>
		{
			// Each flag turns round only its own level: (true, false) puts the largest first key
			// first and breaks ties by the smallest second key.
			int r = absteigend.Item1 ? v1.Compare(selektor(b), selektor(a)) : v1.Compare(selektor(a), selektor(b));
			return r != 0 ? r : absteigend.Item2 ? v2.Compare(dannSelektor(b), dannSelektor(a)) : v2.Compare(dannSelektor(a), dannSelektor(b));
		});
	}
}
