/*
 * Builds fixed-size inline array values from separate arguments or from spans, filling slots in
 * argument order. The span-based overloads copy into a fresh value and leave slots past the input
 * at default. They throw through CopyTo when the input is longer than the destination. The
 * get_Length helpers return a constant without reading their argument.
 */
using System.Runtime.CompilerServices;

namespace Melmeren;

/// <summary>
/// Hilfsmethoden zum Erstellen von <see cref="InlineArrayAttribute"/>-typisierten Werten.
/// </summary>
public static class _Inlinesammlungsausdruecke
{
    /// <summary>
    /// Erstellt ein <see cref="InlineArray2{T}"/> mit Index 0 = <paramref name="_0"/> und Index 1 = <paramref name="_1"/>.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static InlineArray2<T> Create2<T>(in T _0,
                                                 in T _1)
    {
        var tmp = new InlineArray2<T>();
        tmp[0] = _0;
        tmp[1] = _1;
        return tmp;
    }

    /// <summary>
    /// Always returns 2; the argument is not read.
    /// </summary>
    public static int get_Length<T>(InlineArray2<T> a)
        => 2;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static InlineArray3<T> Create3<T>(in T _0, in T _1, in T _2)
    {
        var tmp = new InlineArray3<T>();
        tmp[0] = _0;
        tmp[1] = _1;
        tmp[2] = _2;
        return tmp;
    }

    /// <summary>
    /// <see cref="InlineSammlung4{T}"/> aus den Werten von <paramref name="values"/>.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static InlineSammlung4<T> Create4<T>(System.ReadOnlySpan<T> values)
    {
        // Starts from a zeroed value, so with three input values only slots 0 to 2 are written and
        // the rest stay default.
        var arr = new InlineSammlung4<T>();
        values.CopyTo(arr);
        return arr;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static InlineArray4<T> Create4<T>(in T _0,
                                                 in T _1,
                                                 in T _2,
                                                 in T _3)
    {
        var tmp = new InlineArray4<T>();
        tmp[0] = _0;
        tmp[1] = _1;
        tmp[2] = _2;
        tmp[3] = _3;
        return tmp;
    }

    public static int get_Length<T>(InlineArray4<T> a)
        => 4;

    /// <summary>
    /// <see cref="InlineSammlung5{T}"/> aus den Werten von <paramref name="values"/>.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static InlineSammlung5<T> Create5<T>(System.ReadOnlySpan<T> values)
    {
        var a = new InlineSammlung5<T>();
        values.CopyTo(a);
        return a;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static InlineArray5<T> Create5<T>(in T _0,
                                             in T _1,
                                             in T _2,
                                             in T _3,
                                             in T _4)
    {
        var tmp = new InlineArray5<T>();
        tmp[0] = _0;
        tmp[1] = _1;
        tmp[2] = _2;
        tmp[3] = _3;
        tmp[4] = _4;

        return tmp;
    }

    /// <summary>
    /// Erstellt ein <see cref="InlineArray8{T}"/> aus zwei <see cref="InlineArray4{T}"/>.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static InlineArray8<T> Create8<T>(InlineArray4<T> _0_3, InlineArray4<T> _4_7)
    {
        // Spreads both halves into one collection expression, so _0_3 fills slots 0 to 3 and _4_7
        // fills slots 4 to 7 before the copy into the result.
        scoped var span = new System.ReadOnlySpan<T>([.. _0_3, .. _4_7]);

        var sammlung = new InlineArray8<T>();
        span.CopyTo(sammlung);
        return sammlung;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static InlineArray9<T> Create9<T>(in T _0, T _1, in T _2, in T _3, T _4, in T _5, in T _6, in T _7, in T _8)
    {
        // Some parameters are passed by value and some as in, but all nine arguments land in slots
        // 0 to 8 in order.
        var tmp = new InlineArray9<T>();
        tmp[0] = _0;
        tmp[1] = _1;
        tmp[2] = _2;
        tmp[3] = _3;
        tmp[4] = _4;
        tmp[5] = _5;
        tmp[6] = _6;
        tmp[7] = _7;
        tmp[8] = _8;
        return tmp;
    }
}
