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

	public static explicit operator Zeichenfolge(string zeichen) => new(zeichen);

	/// <summary>Numbers as text in the user's culture, e.g. for a placeholder.</summary>
	public static implicit operator Zeichenfolge(int wert) => new(wert.ToString());
	public static implicit operator Zeichenfolge(float wert) => new(wert.ToString());
	public static implicit operator Zeichenfolge(double wert) => new(wert.ToString());
}

/// <summary>A value (<see cref="Kenner" />) together with its text for the user (<see cref="Beschreibung" />).</summary>
public readonly record struct Beschreibungssatz<T>(T Kenner, string Beschreibung)
{
	/// <summary>True when the value is missing (null, or an empty string).</summary>
	public bool KennerUngueltig() => Kenner is null || Kenner is string s && s.Length == 0;

	public static T KennerSelektor(Beschreibungssatz<T> satz) => satz.Kenner;
	public static string BeschreibungSelektor(Beschreibungssatz<T> satz) => satz.Beschreibung;

	public override string ToString() => Beschreibung;

	/// <summary>Kenner and Beschreibung, joined by <paramref name="trenner"/>.</summary>
	public string ToString(ReadOnlySpan<char> trenner) => $"{Kenner}{trenner}{Beschreibung}";
}
