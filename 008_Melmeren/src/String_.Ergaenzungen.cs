namespace Melmeren;

// Text helpers on strings and character spans: lengths, ranges, joining into buffers, removing or
// replacing single characters, and searches the BCL has no overload for.
public static partial class String_
{
	/// <summary>A character is one character long.</summary>
	extension(char zeichen)
	{
		public int Laenge => 1;
	}

	/// <summary>True when the text begins or ends with <paramref name="zeichen"/>.</summary>
	public static bool StartetOrEndetMit(this ReadOnlySpan<char> text, char zeichen)
		=> text.Length > 0 && (text[0] == zeichen || text[^1] == zeichen);

	/// <summary>True when the character is one of <paramref name="kandidaten"/>.</summary>
	public static bool EqualsAny(this char zeichen, params ReadOnlySpan<char> kandidaten) => kandidaten.Contains(zeichen);

	/// <summary>True when the text is null or shorter than <paramref name="mindestlaenge"/>.</summary>
	public static bool IsNullOrNotEnough(this string text, int mindestlaenge) => text is null || text.Length < mindestlaenge;

	/// <summary>Exactly <paramref name="laenge"/> characters: padded with spaces on the right, or cut off.</summary>
	public static string LaengeSicherstellen(this string text, int laenge)
	{
		text ??= string.Empty;
		return text.Length > laenge ? text[..laenge] : text.PadRight(laenge);
	}

	/// <summary>The range the whole text covers.</summary>
	public static Indexoffset Indexbereich(this ReadOnlySpan<char> text) => new(new Index(0), text.Length);
	public static Indexoffset Indexbereich(this Span<char> text) => new(new Index(0), text.Length);

	/// <summary>Writes the texts one after another into <paramref name="puffer"/> and returns the written part.</summary>
	public static Span<char> CopyFrom(this Span<char> puffer, ReadOnlySpan<char> a, ReadOnlySpan<char> b, ReadOnlySpan<char> c)
	{
		a.CopyTo(puffer);
		b.CopyTo(puffer[a.Length..]);
		c.CopyTo(puffer[(a.Length + b.Length)..]);
		return puffer[..(a.Length + b.Length + c.Length)];
	}

	/// <summary>Writes the texts, separated by <paramref name="trenner"/>, into <paramref name="puffer"/> (a new one when too short).</summary>
	public static Span<char> ChSV(this Span<char> puffer, char trenner, params ReadOnlySpan<string> werte)
	{
		int laenge = ZeichenlaengeDSV([trenner], werte);
		if (puffer.Length < laenge) puffer = new char[laenge];
		int i = 0;
		for (int w = 0; w < werte.Length; w++)
		{
			if (w > 0) puffer[i++] = trenner;
			werte[w].AsSpan().CopyTo(puffer[i..]);
			i += werte[w]?.Length ?? 0;
		}
		return puffer[..i];
	}

	/// <summary>Removes every one of the <paramref name="zeichen"/> in place and returns the shortened text.</summary>
	public static Span<char> RemoveAll(this Span<char> text, EinzelneZeichen zeichen)
	{
		int n = 0;
		foreach (var c in text) if (!zeichen.Span.Contains(c)) text[n++] = c;
		return text[..n];
	}

	/// <summary>Replaces each one of the <paramref name="zeichen"/> by <paramref name="ersatz"/>.</summary>
	public static string Replace(this string text, EinzelneZeichen zeichen, ReadOnlySpan<char> ersatz)
	{
		var sb = new System.Text.StringBuilder(text.Length);
		foreach (var c in text)
			if (zeichen.Span.Contains(c)) sb.Append(ersatz);
			else sb.Append(c);
		return sb.ToString();
	}

	/// <summary>
	/// The text shortened from the start by whole parts up to a <paramref name="trenner"/>, until it has at most
	/// <paramref name="maxLaenge"/> characters or no separator is left.
	/// </summary>
	public static ReadOnlySpan<char> TrimStart(this ReadOnlySpan<char> text, char trenner, int maxLaenge)
	{
		while (text.Length > maxLaenge)
		{
			int i = text[1..].IndexOf(trenner);
			if (i < 0) break;
			text = text[(i + 1)..];
		}
		return text;
	}

	/// <summary>Last place of <paramref name="wert"/> at or before <paramref name="endindex"/>; -1 if none.</summary>
	public static int LastIndexOf(this ReadOnlySpan<char> text, ReadOnlySpan<char> wert, int endindex, StringComparison vergleich)
		=> endindex < 0 ? -1 : text[..Math.Min(endindex + 1, text.Length)].LastIndexOf(wert, vergleich);

	/// <summary>
	/// Place of <paramref name="zeichen"/> in the text without its last <paramref name="ueberspringen"/>.ExtensionLen
	/// characters (the last one found, or the first when not <c>canConcat</c>); <paramref name="letzterIndexDavor"/> is the
	/// last place before the skipped end. -1 if not found.
	/// </summary>
	public static int IndexOf(string text, char zeichen, (int ExtensionLen, bool canConcat) ueberspringen, out int letzterIndexDavor)
	{
		var bereich = text.AsSpan(0, Math.Max(text.Length - ueberspringen.ExtensionLen, 0));
		letzterIndexDavor = bereich.Length - 1;
		return ueberspringen.canConcat ? bereich.LastIndexOf(zeichen) : bereich.IndexOf(zeichen);
	}
}

public static partial class CollectionExts
{
	/// <summary>Place of the first of <paramref name="werte"/> in the span, as <see cref="Index"/> (invalid if none).</summary>
	public static Index IndexOfAny<T>(ReadOnlySpan<T> span, ReadOnlySpan<T> werte) where T : IEquatable<T> => new(span.IndexOfAny(werte));
	/// <summary>Place of the first of <paramref name="werte"/> from <paramref name="start"/> on (invalid if none).</summary>
	public static Index IndexOfAny<T>(this Span<T> span, ReadOnlySpan<T> werte, Index start) where T : IEquatable<T>
	{
		if (start.Wert >= span.Length) return Index.DefaultUngueltig();
		int i = span[start.Wert..].IndexOfAny(werte);
		return i < 0 ? Index.DefaultUngueltig() : new(i + start.Wert);
	}
}

public static partial class String_
{
	/// <summary>Place of the first text equal to <paramref name="text"/> under <paramref name="vergleich"/> (invalid if none).</summary>
	public static Index IndexOf(this ReadOnlySpan<string> texte, string text, StringComparison vergleich)
	{
		for (int i = 0; i < texte.Length; i++) if (string.Equals(texte[i], text, vergleich)) return new(i);
		return Index.DefaultUngueltig();
	}
}

public static partial class String_
{
	/// <summary>Length of the non-empty texts joined by one separator character each.</summary>
	public static int ZeichenlaengeChSV(params ReadOnlySpan<string> texte)
	{
		int laenge = 0, anzahl = 0;
		foreach (var t in texte) if (!string.IsNullOrEmpty(t)) { laenge += t.Length; anzahl++; }
		return anzahl == 0 ? 0 : laenge + anzahl - 1;
	}
	/// <inheritdoc cref="ZeichenlaengeChSV(ReadOnlySpan{string})"/>
	public static int ZeichenlaengeChSV(ReadOnlySpan<char> a, ReadOnlySpan<char> b, ReadOnlySpan<char> c)
		=> ZeichenlaengeChSV(a.ToString(), b.ToString(), c.ToString());

	/// <summary>Place of the first of <paramref name="texte"/> that <paramref name="text"/> contains (invalid if none).</summary>
	public static Index IndexContaining(ReadOnlySpan<string> texte, ReadOnlySpan<char> text, StringComparison vergleich)
	{
		for (int i = 0; i < texte.Length; i++)
			if (!string.IsNullOrEmpty(texte[i]) && text.Contains(texte[i], vergleich)) return new(i);
		return Index.DefaultUngueltig();
	}
}
