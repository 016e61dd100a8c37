using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Melmeren;

/// <summary>Text helpers shared by all parts.</summary>
public static partial class String_
{
	/// <summary>Two line breaks, to separate paragraphs of a message.</summary>
	public static readonly string NewLine_x2 = Environment.NewLine + Environment.NewLine;

	/// <summary>An 8-bit character set whose first 128 characters are ASCII (ISO-8859-1): one byte is one character.</summary>
	public static Encoding _8BitCharacterSetsCompatibleWithASCII => Encoding.Latin1;

	public static bool IsNullOrEmpty([NotNullWhen(false)] string text) => string.IsNullOrEmpty(text);

	public static string GetEmptyIfNull(this string text) => text ?? string.Empty;

	public static string ErsatzFallsNullOrEmpty(string text, string ersatz) => string.IsNullOrEmpty(text) ? ersatz : text;

	/// <summary>The text followed by <paramref name="anhang" />, or an empty text when the text is null or empty.</summary>
	public static string HintenanstellenFallsbesetzt(string text, string anhang) => string.IsNullOrEmpty(text) ? string.Empty : text + anhang;

	/// <summary>A writable copy of the text.</summary>
	public static Span<char> Span(this string text) => (text ?? string.Empty).ToCharArray();

	public static Zeichenfolge ToZeichenfolge(this string text) => new(text);

	/// <summary>The first character, or <paramref name="defaultwert" /> for a null or empty text.</summary>
	public static char ToChar(this string text, char defaultwert = default) => string.IsNullOrEmpty(text) ? defaultwert : text[0];

	/// <summary>Pads the text with spaces on the right to at least <paramref name="mindestlaenge" /> characters; longer texts stay as they are.</summary>
	public static string MinLaengeSicherstellen(this string text, int mindestlaenge) => (text ?? string.Empty).PadRight(mindestlaenge);

	/// <summary>Replaces the first occurrence only.</summary>
	public static string ReplaceFirst(string text, string alt, string neu)
	{
		if (text is null || string.IsNullOrEmpty(alt)) return text;
		int i = text.IndexOf(alt, StringComparison.Ordinal);
		return i < 0 ? text : string.Concat(text.AsSpan(0, i), neu, text.AsSpan(i + alt.Length));
	}

	/// <inheritdoc cref="ReplaceFirst(string, string, string)" />
	public static string ReplaceFirst(string text, char alt, char neu)
	{
		if (text is null) return text;
		int i = text.IndexOf(alt);
		if (i < 0) return text;
		return string.Create(text.Length, (text, i, neu), static (ziel, z) => { z.text.CopyTo(ziel); ziel[z.i] = z.neu; });
	}

	/// <summary>Applies each replacement (old, new) in turn.</summary>
	public static string Replace(string text, IEnumerable<(string Alt, string Neu)> ersetzungen)
	{
		foreach (var (alt, neu) in ersetzungen) text = text.Replace(alt, neu);
		return text;
	}

	/// <summary>Replaces the text between the last pair of brackets, keeping the brackets when asked: "Kote (m)" → "Kote (ft)".</summary>
	public static string ReplaceInBrackets(string text, string neu, char auf, char zu, bool klammernBehalten)
	{
		int ende = text.LastIndexOf(zu);
		int anfang = ende < 0 ? -1 : text.LastIndexOf(auf, ende);
		if (anfang < 0) return text;
		return klammernBehalten
			? string.Concat(text.AsSpan(0, anfang + 1), neu, text.AsSpan(ende))
			: string.Concat(text.AsSpan(0, anfang), neu, text.AsSpan(ende + 1));
	}

	public static bool Starts_EndsWith(ReadOnlySpan<char> text, ReadOnlySpan<char> anfang, ReadOnlySpan<char> ende)
		=> text.StartsWith(anfang, StringComparison.Ordinal) && text.EndsWith(ende, StringComparison.Ordinal);

	public static bool SequenceEqual(this ReadOnlySpan<char> a, ReadOnlySpan<char> b, bool caseSensitive)
		=> a.Equals(b, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);

	/// <summary>Number of separator characters between <paramref name="anzahlWerte" /> values (n - 1 separators).</summary>
	public static int TrennzeichenanzahlDSV(int anzahlWerte, ReadOnlySpan<char> trenner) => Math.Max(0, anzahlWerte - 1) * trenner.Length;

	/// <summary>Length of the values joined by <paramref name="trenner" />.</summary>
	public static int ZeichenlaengeDSV(ReadOnlySpan<char> trenner, params ReadOnlySpan<string> werte)
	{
		int laenge = TrennzeichenanzahlDSV(werte.Length, trenner);
		foreach (var wert in werte) laenge += wert?.Length ?? 0;
		return laenge;
	}

	/// <summary>Joins texts; throws <see cref="ArgumentOutOfRangeException" /> past 100,000 characters.</summary>
	public static string Concat_Max100kChars(ReadOnlySpan<char> a, ReadOnlySpan<char> b, ReadOnlySpan<char> c = default, ReadOnlySpan<char> d = default, ReadOnlySpan<char> e = default, ReadOnlySpan<char> f = default)
	{
		int laenge = a.Length + b.Length + c.Length + d.Length + e.Length + f.Length;
		ArgumentOutOfRangeException.ThrowIfGreaterThan(laenge, 100_000);
		var sb = new StringBuilder(laenge);
		sb.Append(a).Append(b).Append(c).Append(d).Append(e).Append(f);
		return sb.ToString();
	}
}
