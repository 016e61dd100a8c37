namespace Melmeren;

public static partial class CollectionExts
{
	/// <summary>Copies the items into <paramref name="ziel" /> from <paramref name="zielindex" /> on and returns where they went.</summary>
	public static Indexoffset CopyTo<T>(this ReadOnlySpan<T> quelle, Span<T> ziel, int zielindex)
	{
		quelle.CopyTo(ziel[zielindex..]);
		return new Indexoffset(new Index(zielindex), quelle.Length);
	}

	/// <inheritdoc cref="CopyTo{T}(ReadOnlySpan{T}, Span{T}, int)" />
	public static Indexoffset CopyTo<T>(this Span<T> quelle, Span<T> ziel, int zielindex) => CopyTo((ReadOnlySpan<T>)quelle, ziel, zielindex);
}
