using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Melmeren;

public static partial class ErweiterungenBCL
{
    /// <summary><see cref="string.IsNullOrEmpty(string)"/> as extension (<see cref="String_.IsNullOrEmpty(string)"/> is the plain one).</summary>
    public static bool IsNullOrEmpty([NotNullWhen(false)] this string text) => string.IsNullOrEmpty(text);

    /// <summary>Formats the time into the buffer with the invariant culture; if it is too small, into a new one.</summary>
    public static Span<char> ToSpan(this DateTime wert, Span<char> puffer, ReadOnlySpan<char> format)
        => wert.ToSpan(puffer, format, CultureInfo.InvariantCulture);

    /// <summary>
    /// Compares within <paramref name="toleranz"/> (closer counts as equal) and tells whether the result is
    /// <paramref name="ziel"/>.
    /// </summary>
    public static bool ComparesTo(this double lhs, double comparand, Vorzeichen ziel, TasksguenstigeToleranz<double> toleranz)
        => (Math.Abs(lhs - comparand) <= toleranz.Tolerance ? Vorzeichen.Null : (Vorzeichen)Math.Sign(lhs - comparand)) == ziel;
}

public static partial class ErweiterungenBCL
{
    /// <summary>The value the text stands for, or <paramref name="ersatz"/> when it doesn't parse.</summary>
    public static T Parse<T>(ReadOnlySpan<char> text, IFormatProvider? provider, T ersatz) where T : ISpanParsable<T>
        => T.TryParse(text, provider, out var wert) ? wert : ersatz;
}

public static partial class ErweiterungenBCL
{
    /// <summary>The value if there is one, else the type's default (false, 0, null).</summary>
    public static T ValueOr<T>(this in Microsoft.CodeAnalysis.Optional<T> quelleFallVorhanden) => quelleFallVorhanden.HasValue ? quelleFallVorhanden.Value : default!;
}
