using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Melmeren;

/// <summary>
/// Implementiert <see cref="IIndexer{T}"/>
/// </summary>
public class Lagencontainer<T> : IIndexer<T>, IIndexer<int, T>
{
    #region Datenhaltung
    protected T[] Container5;
    #endregion Datenhaltung

    private protected Lagencontainer() { }
    /// <summary> kopiert .Container5-Daten aus <paramref name="initial"/>. </summary>
    public Lagencontainer(Lagencontainer<T> initial)
    {
        // A five-element copy; the elements themselves are not cloned, so reference types stay
        // shared with initial.
        Container5 = [initial[0], initial[1], initial[2], initial[3], initial[4]];
    }
    public Lagencontainer(
        T lage1, T lage2, T lage3, T lage4,
        ValueTuple<T, bool> lage0 = default)
        : this()
    {
        // Position 0 takes lage0.Item1 only when Item2 is true, otherwise default.
        Container5 = [
            (lage0.Item2 ? lage0.Item1 : default)!, //(5099G nur für kragarm angewandt)
            lage1, lage2, lage3, lage4];
    }

    /// <summary> setzt alle Positionen auf Wert <paramref name="initial"/> </summary>
    public Lagencontainer(T initial) : this()
        => Container5 = [default!, initial, initial, initial, initial];

    public int Length => 5;

    public T this[int index]
    {
        get => Container5[index];
        set => Container5[index] = value;
    }


    /// <summary> ersetzt 5x nach LINQ-Selektor von <see cref="IStabdurchmesser"/>. </summary>
    /// <param name="setzeLage0">bestimmt ob eine Null-Position Inhalt übernimmt.</param>
    public static Lagencontainer<T> Selekt<TQuelle>(
        IList<TQuelle> _5quelle, Func<TQuelle, T> selektor,
        bool setzeLage0 = false)
    {
        var lage1 = selektor.Invoke(_5quelle[1]);
        var lage2 = selektor.Invoke(_5quelle[2]);
        var lage3 = selektor.Invoke(_5quelle[3]);
        var lage4 = selektor.Invoke(_5quelle[4]);
        var lage0 = setzeLage0
            ? (selektor.Invoke(_5quelle[0]), true) : default;

        return new(lage1, lage2, lage3, lage4, lage0);
    }

    #region IEnumerable<T

    /// <summary>
    /// Yields position 0 first, then layers 1 to 4.
    /// </summary>
    public IEnumerable<T> EnumeratFrom0()
    {
        yield return Container5[0];
        foreach (var item in EnumeratFrom1()) yield return item;
    }
    public IEnumerable<T> EnumeratFrom1()
    {
        yield return Container5[1];
        yield return Container5[2];
        yield return Container5[3];
        yield return Container5[4];
    }

    /// <summary> Position 0 ist nicht enthalten, <br/> 
    /// die Enumeratoren-Tuplewerte sind die Indexen der Innenlagen. </summary>
    public IEnumerable<(byte lage, T wert)> EnumeratFromLage1()
    {
        yield return (1, Container5[1]);
        yield return (2, Container5[2]);
        yield return (3, Container5[3]);
        yield return (4, Container5[4]);
    }
    #endregion IEnumerable<T

    /// <summary> allen Positionen mit <paramref name="wert"/> setzen.
    /// 
    /// <param name="setzeLage0">bestimmt ob eine Null-Position Inhalt übernimmt.</param></summary>
    public void Neusetzen(T wert, bool setzeLage0 = false)
    {
        // Position 0 stays untouched unless setzeLage0 is true.
        Container5[1] = Container5[2] = Container5[3]
            = Container5[4] = wert;
        if (setzeLage0) Container5[0] = wert;
    }

    /// <returns>true wenn <see langword="null"/> oder leer.</returns>
    public bool IsNullOrEmpty() => Container5.IsNullOrEmpty();


    #region Instanz-Anwendung
    public Span<T> AsSpan() => Container5.AsSpan();
    /// <summary>
    /// Skips position 0, giving layers 1 to 4 at span indices 0 to 3.
    /// </summary>
    public Span<T> AsSpanEinzellagen() => Container5.AsSpan()[1..];


    // 5 ersetzen:
    /// <summary> Die Instanz neu initialisieren.
    /// 
    /// <br/>Bsp. <code> versatzMitterach = new Lagenstruktur(); </code> </summary>
    public void Clear() => Array.Clear(Container5);
    #endregion Instanz-Anwendung
}
