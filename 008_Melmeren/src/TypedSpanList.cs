/*
 * Appends value-type items into a span that comes either from the caller or from an eight-slot
 * uninitialized array. When the span is full, it is replaced by a larger array. AsSpan shows only
 * the items added so far.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melmeren;

[StructLayout(LayoutKind.Auto)]
[Ermittlung("Ursprünglich aus StringBuilder")]
[SkipLocalsInit]
[Obsolete("Funktioniert, aber ab 21.07.2026 ersetzen durch: ValueList", true)]
internal ref struct TypedSpanList<T>(System.Span<T> _buffer) where T : struct
{
    private System.Span<T> buffer = _buffer;


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TypedSpanList() : this(GC.AllocateUninitializedArray<T>(8))
    {
    }

    private int count = 0;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly System.ReadOnlySpan<T> AsSpan() => buffer[0..count];

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Add(T value)
    {
        if (count >= buffer.Length)
            Grow();

        buffer[count++] = value;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    void Grow(int capacity = 0)
    {
        int len = buffer.Length;
        // A capacity of 0 doubles the length, so 8 slots become 16. Only the first count items are
        // copied, since the slots after them were never written.
        T[] next = GC.AllocateUninitializedArray<T>(capacity > 0 ? capacity : len * 2);

        buffer.Slice(0, count).CopyTo(next);
        buffer = next;
    }
}
