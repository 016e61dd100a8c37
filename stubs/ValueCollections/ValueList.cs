// Stands in for ValueCollections' ValueList<T> (a list on a caller-given buffer); written from the
// callers in this suite, with only the members they call.
namespace ValueCollections;

/// <summary>A list that fills a caller-given buffer (e.g. stackalloc) and moves to a heap array when it grows past it.</summary>
public ref struct ValueList<T>
{
	private Span<T> puffer;
	private int anzahl;

	private ValueList(Span<T> puffer)
	{
		this.puffer = puffer;
		anzahl = 0;
	}

	/// <summary>An empty list that writes into <paramref name="puffer" /> first.</summary>
	public static ValueList<T> FromBuffer(Span<T> puffer) => new(puffer);

	public readonly int Count => anzahl;

	public readonly ref T this[int index] => ref puffer[..anzahl][index];

	public void Add(T wert)
	{
		if (anzahl == puffer.Length)
		{
			var neu = new T[Math.Max(4, puffer.Length * 2)];
			puffer.CopyTo(neu);
			puffer = neu;
		}
		puffer[anzahl++] = wert;
	}

	public void AddRange(scoped ReadOnlySpan<T> werte)
	{
		foreach (var wert in werte) Add(wert);
	}

	public readonly ReadOnlySpan<T> AsSpan() => puffer[..anzahl];

	public readonly T[] ToArray() => puffer[..anzahl].ToArray();

	/// <summary>Ends the list (callers write <c>using</c>); the buffer is the caller's or the GC's, so nothing is returned.</summary>
	public void Dispose()
	{
		puffer = default;
		anzahl = 0;
	}
}
