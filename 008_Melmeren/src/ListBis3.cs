/*
 * Holds up to three values inline in an immutable value type, with Count marking how many are in
 * use. Each constructor fills slots from index 0 upward, and the indexer and enumeration only
 * reach positions below Count.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Melmeren;

/// <summary>Meist kopiertes readonly struct immutable Größe, max. 3</summary>
readonly struct ListBis3<T> : IEnumerable<T>
{
    /// <summary>
    /// All three slots always exist. Slots at or above Count keep their default value when one of
    /// the element constructors is used.
    /// </summary>
    readonly InlineArray3<T> _items;
    public readonly int Count;

    public const int MaxLength = 3;

    /// <summary>
    /// Copies the whole inline array. Count is the integer value of the given enum member and is
    /// not compared with MaxLength here.
    /// </summary>
    public ListBis3(in InlineArray3<T> items, TernaryNumSys count = TernaryNumSys.N3)
    {
        this._items = items;
        this.Count = (int)count;
    }

    public ListBis3(in T platz0)
    {
        this._items = new();
        (this._items[0]) = platz0;
        this.Count = 1;
    }

    public ListBis3(in T platz0, in T platz1)
    {
        this._items = new();
        (this._items[0]) = platz0;
        (this._items[1]) = platz1;
        this.Count = 2;
    }

    public ListBis3(in T platz0, in T platz1, in T platz2)
    {
        this._items = new();
        (this._items[0]) = platz0;
        (this._items[1]) = platz1;
        (this._items[2]) = platz2;
        this.Count = 3;
    }

    /// <summary>Indexer mit Check der logischen Größe (not capacity)</summary>
    public T this[int index] => index >= 0 && index < this.Count ? this._items[index] : throw new System.ArgumentOutOfRangeException(nameof(index));

    /// <summary>
    /// The iterator works on a copy of the struct taken at the call and yields positions 0 to
    /// Count-1, so unused slots are never returned.
    /// </summary>
    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < this.Count; i++)
            yield return this._items[i];
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.GetEnumerator();
}
