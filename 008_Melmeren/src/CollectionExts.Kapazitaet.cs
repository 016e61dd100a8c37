namespace Melmeren;

public static partial class CollectionExts
{
	/// <summary>
	/// Grows the capacity for <paramref name="anzahl"/> more items where the collection has one
	/// (lists and hash sets); false for collections without a capacity.
	/// </summary>
	public static bool TryEnsureCapacityToAdd<T>(this ICollection<T> sammlung, int anzahl)
	{
		switch (sammlung)
		{
			case List<T> liste: liste.EnsureCapacityToAdd(anzahl); return true;
			case HashSet<T> menge: menge.EnsureCapacity(menge.Count + anzahl); return true;
			default: return false;
		}
	}
}

public static partial class CollectionExts
{
	extension<T>(System.Runtime.CompilerServices.InlineArray2<T> paar)
	{
		/// <summary>Always 2.</summary>
		public int Length => 2;
	}

	/// <summary>Swaps the two items in place.</summary>
	public static void Reverse<T>(ref System.Runtime.CompilerServices.InlineArray2<T> paar) => (paar[0], paar[1]) = (paar[1], paar[0]);

	/// <summary>
	/// Sorts the items so that their keys follow <paramref name="reihenfolge"/>; items whose key it lacks go to the end.
	/// </summary>
	public static void SortBy<T, TKey>(this Span<T> span, Func<T, TKey> selektor, ReadOnlySpan<TKey> reihenfolge) where TKey : IEquatable<TKey>
	{
		var stellen = new int[span.Length];
		for (int i = 0; i < span.Length; i++)
		{
			int stelle = reihenfolge.IndexOf(selektor(span[i]));
			stellen[i] = stelle < 0 ? int.MaxValue : stelle;
		}
		stellen.AsSpan().Sort(span);
	}
}
