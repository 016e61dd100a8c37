using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.CodeAnalysis;

namespace Melmeren;

/// <summary> max. 5 Positionen für Lage1 bis Lage4
/// <br/> Position 0 wird nicht verwendet. </summary>
public struct Lagenstruktur<T> where T : struct
{
    #region Datenhaltung
    /// <summary>
    /// Five T values stored inline in the struct with no heap array; copying the struct copies all
    /// five.
    /// </summary>
    [InlineArray(Length)]
    private struct InlineSammlung5
    {
        private T _;
    }
    private InlineSammlung5 Container5;
    #endregion Datenhaltung

    public const int Length = 5;

    public Lagenstruktur() => Container5 = new();
    /// <summary> setzt alle Positionen auf Wert <paramref name="initial"/> </summary>
    public Lagenstruktur(T initial) : this()
        => Container5[1] = Container5[2] = Container5[3]
        = Container5[4] = initial;

    public Lagenstruktur(
        T lage1, T lage2, T lage3, T lage4,
        Optional<T> lage0 = default)
    {
        Container5 = default;

        Container5[1] = lage1;
        Container5[2] = lage2;
        Container5[3] = lage3;
        Container5[4] = lage4;
        // Without a value for lage0, position 0 stays default(T), since the container was zeroed
        // first.
        if (lage0.HasValue) Container5[0] = lage0.Value;
    }
    /// <summary> ersetzt 5x per Delegat </summary>
    public Lagenstruktur(Func<int, T> func) : this(
        func(1), func(2), func(3), func(4), func(0)
        )
    { }


    /// <summary>
    /// Indices 0 to 4; anything outside that range throws an IndexOutOfRangeException.
    /// </summary>
    public T this[int index]
    {
        get => Container5[index];
        set => Container5[index] = value;
    }

    /// <returns>Eine Wertreferenz auf Position <paramref name="index"/> zurück.</returns>
    public ref T AsRef(int index)
        => ref Unsafe.AsRef(in Container5[index]);


    #region IEnumerable<T

    /// <summary>
    /// The span aliases the struct's own storage and includes position 0.
    /// </summary>
    [UnscopedRef]
    public ReadOnlySpan<T> AsSpan()
        => Container5;
    #endregion IEnumerable<T

    /// <summary> Die Instanz neu inputialisieren.
    /// 
    /// <br/>Bsp. <code> versatzMitterach = new Lagenstruktur(); </code> </summary>
    public void Clear() => Container5 = default;
}
