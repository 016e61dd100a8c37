using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.CodeAnalysis;

namespace Melmeren;

/// <summary> max. 5 Positionen für Lage1 bis Lage4
/// <br/> Position 0 wird nicht verwendet. </summary>
public struct Einbaufolgelagendaten<T> where T : struct
{
    #region Datenhaltung
    [InlineArray(Length)]
    private struct InlineSammlung5
    {
        private T _;
    }
    private InlineSammlung5 Container5;
    #endregion Datenhaltung

    public const int Length = 5;

    public Einbaufolgelagendaten() => Container5 = new();
    /// <summary> setzt alle Positionen auf Wert <paramref name="initial"/> </summary>
    public Einbaufolgelagendaten(T initial) : this()
        => Container5[1] = Container5[2] = Container5[3]
        = Container5[4] = initial;

    public Einbaufolgelagendaten(
        T lage1, T lage2, T lage3, T lage4,
        Optional<T> lage0 = default)
    {
        Container5 = default;

        Container5[1] = lage1;
        Container5[2] = lage2;
        Container5[3] = lage3;
        Container5[4] = lage4;
        if (lage0.HasValue) Container5[0] = lage0.Value;
    }

    /// <summary>
    /// A byte index rules out negatives, but 5 to 255 still throw.
    /// </summary>
    public T this[byte lageindex]
    {
        get => Container5[lageindex];
        set => Container5[lageindex] = value;
    }

    /// <returns>Eine Wertreferenz auf Position <paramref name="lageindex"/> zurück.</returns>
    public ref T AsRef(byte lageindex)
        => ref Unsafe.AsRef(in Container5[lageindex]);
}
