// Stands in for LinkDotNet.StringBuilder's ValueStringBuilder (a string builder on a stack or
// pooled buffer); written from the callers in this suite, with only the members they call.
using System.Buffers;
using System.Globalization;

namespace LinkDotNet.StringBuilder;

/// <summary>
/// Builds a string in a caller-given buffer (e.g. stackalloc) and moves to a pooled array when it
/// grows past it. Call <see cref="Dispose" /> to give a pooled array back.
/// </summary>
public ref struct ValueStringBuilder
{
	private Span<char> puffer;
	private char[] gemietet;
	private int laenge;

	public ValueStringBuilder() : this(32) { }

	public ValueStringBuilder(Span<char> anfangspuffer)
	{
		puffer = anfangspuffer;
		gemietet = null;
		laenge = 0;
	}

	public ValueStringBuilder(int anfangskapazitaet)
	{
		gemietet = ArrayPool<char>.Shared.Rent(Math.Max(anfangskapazitaet, 1));
		puffer = gemietet;
		laenge = 0;
	}

	public readonly int Length => laenge;

	public readonly int Capacity => puffer.Length;

	public readonly ReadOnlySpan<char> AsSpan() => puffer[..laenge];

	public void Append(scoped ReadOnlySpan<char> text)
	{
		Sicherstellen(text.Length);
		text.CopyTo(puffer[laenge..]);
		laenge += text.Length;
	}

	public void Append(char zeichen)
	{
		Sicherstellen(1);
		puffer[laenge++] = zeichen;
	}

	public void Append(bool wert) => Append(wert ? "True" : "False");

	/// <summary>Appends a number or other formattable value, formatted with the invariant culture.</summary>
	public void Append<T>(T wert, scoped ReadOnlySpan<char> format = default, int bufferSize = 36) where T : ISpanFormattable
	{
		Sicherstellen(bufferSize);
		int geschrieben;
		while (!wert.TryFormat(puffer[laenge..], out geschrieben, format, CultureInfo.InvariantCulture))
			Sicherstellen(puffer.Length - laenge + bufferSize);
		laenge += geschrieben;
	}

	public void AppendLine() => Append(Environment.NewLine);

	public void AppendLine(scoped ReadOnlySpan<char> text)
	{
		Append(text);
		AppendLine();
	}

	/// <summary>Removes every occurrence of <paramref name="zeichen" /> at the end.</summary>
	public void TrimEnd(char zeichen)
	{
		while (laenge > 0 && puffer[laenge - 1] == zeichen) laenge--;
	}

	/// <summary>Removes white space at the end.</summary>
	public void TrimEnd()
	{
		while (laenge > 0 && char.IsWhiteSpace(puffer[laenge - 1])) laenge--;
	}

	public void Clear() => laenge = 0;

	public override readonly string ToString() => new(puffer[..laenge]);

	public void Dispose()
	{
		if (gemietet is not null) ArrayPool<char>.Shared.Return(gemietet);
		gemietet = null;
		puffer = default;
		laenge = 0;
	}

	private void Sicherstellen(int zusaetzlich)
	{
		if (laenge + zusaetzlich <= puffer.Length) return;
		var neu = ArrayPool<char>.Shared.Rent(Math.Max(puffer.Length * 2, laenge + zusaetzlich));
		puffer[..laenge].CopyTo(neu);
		if (gemietet is not null) ArrayPool<char>.Shared.Return(gemietet);
		gemietet = neu;
		puffer = neu;
	}
}
