namespace ZalbeVel;

internal static partial class Gl
{
    /// <summary>The indentation of <paramref name="text"/>: its leading white space.</summary>
    internal static string Einzug(this string text)
        => text[..(text.Length - text.AsSpan().TrimStart().Length)];
}
