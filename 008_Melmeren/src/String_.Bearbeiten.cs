using System.Numerics;
using System.Runtime.CompilerServices;

namespace Melmeren;

public static partial class String_
{
	/// <summary>
	/// Leading part of <paramref name="text"/> of at most <paramref name="maxZeichen"/> characters,
	/// cut after the last blank that fits (the blank stays in the part); a word longer than the
	/// limit is cut hard. The whole text when it fits; "" for an empty text.
	/// </summary>
	public static string CropWholeWords(this string text, int maxZeichen)
	{
		if (text.Length <= maxZeichen) return text;
		int blank = text.LastIndexOf(' ', maxZeichen);
		return text[..(blank > 0 ? blank + 1 : maxZeichen)];
	}

	/// <summary>The character at <paramref name="stelle"/> replaced by <paramref name="ersatz"/>.</summary>
	public static string ReplaceAt(this string text, int stelle, ReadOnlySpan<char> ersatz) => string.Concat(text.AsSpan(0, stelle), ersatz, text.AsSpan(stelle + 1));

	public static bool IsNullOrWrongLength(this string? text, int laenge) => text is null || text.Length != laenge;

	/// <summary>
	/// First place in <paramref name="text"/> where one of <paramref name="werte"/> occurs: Gruppe is
	/// that value's index, Stelle the position; both invalid when none occurs.
	/// </summary>
	public static (Index Gruppe, Index Stelle) IndexOfAny(this ReadOnlySpan<char> text, ReadOnlySpan<string> werte, StringComparison vergleich)
	{
		(Index Gruppe, Index Stelle) r = (Index.DefaultUngueltig(), Index.DefaultUngueltig());
		for (int i = 0; i < werte.Length; i++)
		{
			int stelle = text.IndexOf(werte[i], vergleich);
			if (stelle >= 0 && (r.Stelle.Ungueltig() || stelle < r.Stelle.Wert)) r = (new(i), new(stelle));
		}
		return r;
	}

	/// <summary>Each of <paramref name="anhaenge"/> appended to <paramref name="text"/>, or "" each when the text is empty.</summary>
	public static InlineArray3<string> HintenanstellenFallsbesetzt(this string text, InlineArray3<string> anhaenge)
		=> _Inlinesammlungsausdruecke.Create3(HintenanstellenFallsbesetzt(text, anhaenge[0]), HintenanstellenFallsbesetzt(text, anhaenge[1]), HintenanstellenFallsbesetzt(text, anhaenge[2]));

	/// <summary>True for a decimal digit, whose value is given in <paramref name="ziffer"/>.</summary>
	public static bool IsNumber(this char zeichen, out int ziffer) => IsNumber<int>(zeichen, out ziffer);
	public static bool IsNumber<T>(this char zeichen, out T ziffer) where T : INumber<T>
	{
		bool ist = char.IsAsciiDigit(zeichen);
		ziffer = ist ? T.CreateChecked(zeichen - '0') : T.Zero;
		return ist;
	}
}
