using System.Numerics;

namespace Melmeren;

public static partial class CollectionExts
{
	/// <summary>The distinct selected values, in the order they first occur.</summary>
	public static List<TResult> SelectDistinct<T, TResult>(this IEnumerable<T> quelle, Func<T, TResult> selektor)
	{
		var r = new List<TResult>();
		var gesehen = new HashSet<TResult>();
		foreach (var e in quelle)
		{
			var wert = selektor(e);
			if (gesehen.Add(wert)) r.Add(wert);
		}
		return r;
	}

	/// <summary>Appends the values; with <paramref name="nurNichtVorhandene"/> only those the list does not hold yet.</summary>
	public static void AddRange<T>(this List<T> liste, IEnumerable<T> werte, bool nurNichtVorhandene)
	{
		foreach (var w in werte)
			if (!nurNichtVorhandene || !liste.Contains(w)) liste.Add(w);
	}

	/// <summary>Index of the first item from <paramref name="start"/> on whose key equals <paramref name="schluessel"/>; -1 when none does.</summary>
	public static int FindIndex<T, TKey>(this ReadOnlySpan<T> span, Func<T, TKey> selektor, TKey schluessel, int start) where TKey : IEquatable<TKey>
	{
		for (int i = Math.Max(start, 0); i < span.Length; i++)
			if (selektor(span[i]).Equals(schluessel)) return i;
		return -1;
	}
}
