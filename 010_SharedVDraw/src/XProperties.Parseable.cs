using Microsoft.CodeAnalysis;

namespace SharedVDraw;

public static partial class XProperties
{
    /// <summary>Der Wert selbst, wenn er schon <typeparamref name="T"/> ist, sonst sein Text geparst; ohne Wert, wenn das nicht geht.</summary>
    private static Optional<T> Parseable_<T>(object? wert, IFormatProvider? provider)
      where T : ISpanParsable<T>
    {
        if (wert is T t)
            return t;
        if (wert is not null && T.TryParse((wert as string ?? wert.ToString()).AsSpan(), provider, out var geparst))
            return geparst;
        return default;
    }
}
