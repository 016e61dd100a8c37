namespace Melmeren;

public static partial class CollectionExts
{
	/// <summary>
	/// Place and measure of the item with the smallest (<see cref="Extremum.Min"/>) or largest measure <paramref name="mass"/>
	/// to <paramref name="bezug"/>, e.g. the node nearest to a point; the first such item on a tie, (-1, default) in an empty span.
	/// </summary>
	public static (Index Position, TWert Wert) ExtremumPosZu<T, TWert>(this ReadOnlySpan<T> span, T bezug, Func<T, T, TWert> mass, Extremum extremum) where TWert : IComparable<TWert>
	{
		if (span.IsEmpty) return (Index.DefaultUngueltig(), default!);
		int pos = 0;
		TWert bester = mass(span[0], bezug);
		for (int i = 1; i < span.Length; i++)
		{
			TWert wert = mass(span[i], bezug);
			int vergleich = wert.CompareTo(bester);
			if (extremum == Extremum.Max ? vergleich > 0 : vergleich < 0) (pos, bester) = (i, wert);
		}
		return (new Index(pos), bester);
	}
}
