/*
 * Wraps a read-only character span in a stack-only readonly struct that exposes it unchanged
 * through its one field.
 */
using System.Runtime.InteropServices;

namespace Melmeren;

[StructLayout(LayoutKind.Auto)]
public readonly ref struct EinzelneZeichen
{
    public readonly System.ReadOnlySpan<char> Span;

    #region Konstruktoren
    public EinzelneZeichen(System.ReadOnlySpan<char> span)
    {
        Span = span;
    }
    #endregion
}
