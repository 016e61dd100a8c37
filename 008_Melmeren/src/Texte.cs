namespace Melmeren;

/// <summary>A string as value, e.g. a path or a text for a placeholder; the default value holds null.</summary>
public readonly record struct Zeichenfolge(string Zeichen)
{
	public static Zeichenfolge Empty { get; } = new(string.Empty);

	public Zeichenfolge(ReadOnlySpan<char> zeichen) : this(zeichen.ToString()) { }

	public bool IsEmpty => string.IsNullOrEmpty(Zeichen);

	public int Length => Zeichen?.Length ?? 0;

	public ReadOnlySpan<char> AsSpan() => Zeichen.AsSpan();

	public override string ToString() => Zeichen ?? string.Empty;
}

/// <summary>A value (<see cref="Kenner" />) together with its text for the user (<see cref="Beschreibung" />).</summary>
public readonly record struct Beschreibungssatz<T>(T Kenner, string Beschreibung)
{
	/// <summary>True when the value is missing (null, or an empty string).</summary>
	public bool KennerUngueltig() => Kenner is null || Kenner is string s && s.Length == 0;

	public static T KennerSelektor(Beschreibungssatz<T> satz) => satz.Kenner;
	public static string BeschreibungSelektor(Beschreibungssatz<T> satz) => satz.Beschreibung;

	public override string ToString() => Beschreibung;
}
