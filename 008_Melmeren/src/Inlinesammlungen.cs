using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melmeren;

/// <summary>Vier Werte inline (ohne Heap), per Sammlungsausdruck <c>[a, b, c, d]</c> erstellbar.</summary>
[InlineArray(4)]
[CollectionBuilder(typeof(_Inlinesammlungsausdruecke), nameof(_Inlinesammlungsausdruecke.Create4))]
public struct InlineSammlung4<T>
{
    private T _element0;

    [UnscopedRef] public Span<T> AsSpan() => MemoryMarshal.CreateSpan(ref _element0, 4);

    public readonly InlineArray4<T> AsInlineArray4()
    {
        var r = new InlineArray4<T>();
        for (int i = 0; i < 4; i++) r[i] = this[i];
        return r;
    }

    public readonly Span<T>.Enumerator GetEnumerator() => ((T[])[this[0], this[1], this[2], this[3]]).AsSpan().GetEnumerator();
}

/// <summary>Fünf Werte inline (ohne Heap), per Sammlungsausdruck erstellbar.</summary>
[InlineArray(5)]
[CollectionBuilder(typeof(_Inlinesammlungsausdruecke), nameof(_Inlinesammlungsausdruecke.Create5))]
public struct InlineSammlung5<T>
{
    private T _element0;

    [UnscopedRef] public Span<T> AsSpan() => MemoryMarshal.CreateSpan(ref _element0, 5);

    public readonly Span<T>.Enumerator GetEnumerator() => ((T[])[this[0], this[1], this[2], this[3], this[4]]).AsSpan().GetEnumerator();
}

public static class Inlinesammlungen_
{
    /// <summary>Schreibt <paramref name="werte"/> ab Stelle 0; übrige Stellen bleiben. Mehr als 4 Werte werfen.</summary>
    public static void WerteSetzen<T>(ref this InlineSammlung4<T> sammlung, params ReadOnlySpan<T> werte)
        => werte.CopyTo(sammlung);

    /// <summary>Setzt alle vier Stellen auf <paramref name="wert"/>.</summary>
    public static void WerteSetzen<T>(ref this InlineSammlung4<T> sammlung, T wert)
        => ((Span<T>)sammlung).Fill(wert);
}

/// <summary>Länge und Span der Inline-Arrays der Laufzeit (System.Runtime.CompilerServices.InlineArray4).</summary>
public static partial class InlineArrays_
{
    extension<T>(InlineArray4<T> sammlung)
    {
        public int Length => 4;

        public T[] ToArray() => [sammlung[0], sammlung[1], sammlung[2], sammlung[3]];
    }

    extension<T>(ref InlineArray4<T> sammlung)
    {
        public Span<T> AsSpan() => MemoryMarshal.CreateSpan(ref sammlung[0], 4);
    }

    /// <summary>Schreibt die vier Werte ab Stelle 0 in <paramref name="ziel"/>.</summary>
    public static void WerteSetzen<T>(this Span<T> ziel, InlineArray4<T> werte) => ((ReadOnlySpan<T>)werte).CopyTo(ziel);

    /// <summary>Schreibt je Quelle die vier ausgewählten Werte hintereinander in <paramref name="ziel"/>.</summary>
    public static void WerteSetzen<TQuelle, T>(this Span<T> ziel, ReadOnlySpan<TQuelle> quelle, Func<TQuelle, InlineArray4<T>> selektor)
    {
        for (int i = 0; i < quelle.Length; i++)
            ziel.Slice(i * 4, 4).WerteSetzen(selektor(quelle[i]));
    }
}
