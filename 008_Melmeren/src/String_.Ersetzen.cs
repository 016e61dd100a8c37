namespace Melmeren;

public static partial class String_
{
	/// <summary>Der Text, in dem der <paramref name="bereich"/> durch <paramref name="ersatz"/> ersetzt ist.</summary>
	public static string ReplaceAt(this string text, Indexoffset bereich, ReadOnlySpan<char> ersatz)
	{
		System.Range r = bereich;
		var (start, laenge) = r.GetOffsetAndLength(text.Length);
		return string.Concat(text.AsSpan(0, start), ersatz, text.AsSpan(start + laenge));
	}
}
