using LinkDotNet.StringBuilder;
using System.Numerics;

namespace Melmeren;

public static partial class StringBuilderExts
{
    /// <summary>
    /// Hängt die Zahl im Rundreiseformat ("R") an, so dass sie beim Lesen denselben Wert ergibt; mit <paramref name="nkommastellen"/> vorher
    /// auf so viele Nachkommastellen gerundet.
    /// </summary>
    internal static void AppendRundzahlEN<T>(this ref ValueStringBuilder sb, T zahl, byte nkommastellen = byte.MaxValue) where T : IFloatingPoint<T>
    {
        if (nkommastellen != byte.MaxValue) zahl = T.Round(zahl, nkommastellen, MidpointRounding.AwayFromZero);
        sb.Append(zahl.ToSpanEN(sb.UebrigerPufferOrNew(36), "R"));
    }

    /// <inheritdoc cref="AppendRundzahlEN{T}(ref ValueStringBuilder, T, byte)"/>
    internal static void AppendRundzahlLineEN<T>(this ref ValueStringBuilder sb, T zahl) where T : IFloatingPoint<T>
        => sb.AppendRundzahlLineEN(zahl, byte.MaxValue);

    /// <summary>Ein Zeichenpuffer mindestens der <paramref name="laenge"/> für eine Zahl, die anschließend angehängt wird.</summary>
    internal static Span<char> UebrigerPufferOrNew(this ref ValueStringBuilder sb, int laenge) => new char[laenge];
}
