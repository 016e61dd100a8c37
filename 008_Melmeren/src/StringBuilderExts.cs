/*
 * Appends text and numbers to ValueStringBuilder and StringBuilder without building intermediate
 * strings. Numbers are formatted into a span buffer and then appended, with an optional line break
 * after. Padding and line breaks are assembled in stack-allocated spans and added in single Append
 * calls. ToSpan copies a StringBuilder's chunks into a caller-supplied buffer.
 */
using LinkDotNet.StringBuilder;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;

namespace Melmeren;

public static partial class StringBuilderExts
{
    public static void TrimEndBySequence(
        this ref ValueStringBuilder sb,
        params scoped ReadOnlySpan<char> trimCharsSequence)
    {
        // An empty builder has nothing to trim, so it returns before the loop.
        if (sb.Length == 0) { return; }

        // Works from the last char of the sequence to the first. For "ab", it trims trailing 'b'
        // first, then trailing 'a'.
        for (int i = trimCharsSequence.Length - 1; i > -1; i--)
        { sb.TrimEnd(trimCharsSequence[i]); }
    }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void Append_PadRight(this ref ValueStringBuilder sb, Span<char> zahlzeichen, int totalWidth)
    {

        sb.Append(zahlzeichen);

        // Example: "42" with totalWidth 5 gives abstand 3, so the result is "42   ". A longer
        // input is appended whole and is not cut.
        int abstand = totalWidth - zahlzeichen.Length;

        if (abstand > 0)
        {

            Span<char> leerzeichen = stackalloc char[abstand];

            leerzeichen.Fill(' ');

            sb.Append(leerzeichen);
        }
    }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void Append_PadRight(this StringBuilder sb, Span<char> zahlzeichen, int totalWidth)
    {

        sb.Append(zahlzeichen);

        int abstand = totalWidth - zahlzeichen.Length;

        if (abstand > 0)
        {

            Span<char> leerzeichen = stackalloc char[abstand];

            leerzeichen.Fill(' ');

            sb.Append(leerzeichen);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void AppendZahlEN<T>(
        this ref ValueStringBuilder sb, T zahl, int zeichenlaenge = 36) where T : IFloatingPoint<T>
        => sb.Append(zahl.ToSpanEN(sb.UebrigerPufferOrNew(zeichenlaenge)));

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void AppendZahlLineEN<T>(this ref ValueStringBuilder sb, T zahl, int zeichenlaenge = 36) where T : IFloatingPoint<T>
    {
        sb.AppendZahlEN(zahl, zeichenlaenge);
        sb.AppendLine();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void AppendRundzahlLineEN<T>(this ref ValueStringBuilder sb, T zahl, byte nkommastellen) where T : IFloatingPoint<T>
    {
        sb.AppendRundzahlEN(zahl, nkommastellen);
        sb.AppendLine();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void AppendNum<T>(this ref ValueStringBuilder sb, T zahl, int zeichenlaenge = 11) where T : IBinaryInteger<T>
        => sb.Append(zahl.ToSpan_Invariant(sb.UebrigerPufferOrNew(zeichenlaenge)));

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void AppendNumLine<T>(this ref ValueStringBuilder sb, T zahl, int zeichenlaenge = 11) where T: IBinaryInteger<T>
    { 
        sb.AppendNum(zahl, zeichenlaenge);
        sb.AppendLine();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void AppendLine(this ref ValueStringBuilder sb, char c)
    {
        var zeilenumbruch = Environment.NewLine.AsSpan();

        // Holds the char and the newline together, so a single Append call adds both.
        Span<char> puffer = stackalloc char[1 + zeilenumbruch.Length];

        puffer[0] = c;

        zeilenumbruch.CopyTo(puffer, 1);

        sb.Append(puffer);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void AppendLine_(this ref ValueStringBuilder sb, scoped ReadOnlySpan<char> zahlzeichen)
    {
        sb.Append(zahlzeichen);
        sb.AppendLine();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void AppendLine(this StringBuilder sb, Span<char> zahlzeichen)
    {
        sb.Append(zahlzeichen);
        sb.AppendLine();
    }

    internal static Span<char> ToSpan(this StringBuilder sb, Span<char> puffer)
    {

        Span<char> _puffer = puffer;

        // If the builder holds more chars than the caller's buffer, a heap array of exactly
        // sb.Length is used instead.
        if (sb.Length > puffer.Length)
        {

            _puffer = new char[sb.Length];
        }

        var teileindex = Indexoffset.DefaultUngueltig(BinaryNumSys.N1);

        foreach (var span in sb.GetChunks())
        {
            // Each chunk goes in right after the previous one. The returned index carries the
            // running end position forward.
            teileindex = span.Span.CopyTo(_puffer, teileindex.Danach);
        }

        // If the index is still marked invalid, the loop produced no valid position, and an empty
        // default span is returned.
        if (!teileindex.Start.Ungueltig())
        {

            return _puffer.Slice(start: (int)BinaryNumSys.N0, teileindex.Danach.Wert);
        }

        return default;
    }

}
