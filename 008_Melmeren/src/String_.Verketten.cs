namespace Melmeren;

public static partial class String_
{
    /// <summary>Der Text mit <paramref name="anhang"/> dahinter.</summary>
    public static string Plus(this string text, string anhang) => text + anhang;

    /// <summary>
    /// Die optische Zeichenlänge: Satz- und Leerzeichen zählen mit <paramref name="schmalzeichenanteil"/>, alle anderen mit 1.
    /// </summary>
    public static float CharLength(this string text, float schmalzeichenanteil)
    {
        float laenge = 0;
        foreach (var c in text ?? "") laenge += char.IsPunctuation(c) || char.IsWhiteSpace(c) || char.IsSeparator(c) ? schmalzeichenanteil : 1;
        return laenge;
    }

    /// <summary>Das erste Zeichen des Textes, '\0' wenn er leer ist.</summary>
    public static char ToChar(this ReadOnlySpan<char> text) => text.IsEmpty ? '\0' : text[0];
}

public static partial class String_
{
    /// <inheritdoc cref="Concat_Max100kChars(ReadOnlySpan{char}, ReadOnlySpan{char}, ReadOnlySpan{char}, ReadOnlySpan{char}, ReadOnlySpan{char}, ReadOnlySpan{char})"/>
    public static string Concat_Max100kChars(ReadOnlySpan<char> a, ReadOnlySpan<char> b, ReadOnlySpan<char> c, ReadOnlySpan<char> d, ReadOnlySpan<char> e, ReadOnlySpan<char> f, ReadOnlySpan<char> g)
        => Concat_Max100kChars(Concat_Max100kChars(a, b, c, d, e, f).AsSpan(), g);
}
