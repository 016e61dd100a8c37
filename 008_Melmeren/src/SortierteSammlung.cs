/*
 * Keeps comparable items in a List<T> behind an ICollection<T> surface, and offers binary-search
 * helpers that turn a search result into an insertion point or an existing slot. InsertionPosition
 * decodes the complement convention of a negative search result. InsertionToPlacement steps a miss
 * or end position back by one, and the PlacementIndex variants chain the two steps. Remove,
 * RemoveAt, Clear and CopyTo forward straight to the inner list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Melmeren;

#region SortierteSammlung

/// <summary>
/// Dient dem Zweck, dass die gefundene Position in <see cref="List{T}"/> an der gesuchten<br />
/// Position der <see cref="List{T}"/> gewesen wäre. Ohne Berücksichtigung von doppelten Werten.
/// </summary>
public sealed partial class SortierteSammlung<T> : System.Collections.Generic.ICollection<T>,System.Collections.Generic.IEnumerable<T> where T : System.IComparable<T>
{
    /// <summary>
    /// Backing store; every read, count and removal goes to it.
    /// </summary>
    private readonly System.Collections.Generic.List<T> _items;

    public SortierteSammlung() => _items = new();

    public SortierteSammlung(int capacity) => _items = new(capacity);

    public T this[int index] => _items[index];

    public int Count => _items.Count;


    public bool IsReadOnly => false;

    public void CopyTo(T[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);

    /// <summary>
    /// An item counts as present when IndexOf yields anything above -1.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Contains(T value) => IndexOf(value) > -1;

    public void Clear() => _items.Clear();

    public bool Remove(T item) => _items.Remove(item);

    public void RemoveAt(int index) => _items.RemoveAt(index);

    public System.Collections.Generic.IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _items.GetEnumerator();

    public System.ReadOnlySpan<T> AsSpan() => _items.AsSpan();

    /// <summary>
    /// Reserves room for count more items beyond the current ones; 10 items and count 5 ensure a
    /// capacity of at least 15.
    /// </summary>
    public void EnsureCapacityToAdd(int count) => _items.EnsureCapacity(_items.Count + count);
}
#endregion


#region NonperformanceOptimized
public static partial class SortierteSammlung
{
    /// <summary>
    /// Forwards to the four-argument overload with default as the last argument. Because selektor
    /// is a function pointer, callers need an unsafe context.
    /// </summary>
    internal static unsafe Index BinarySearchBy<T,TKey>(System.Span<T> span,
                                                                   delegate*<T, TKey> selektor,
                                                                   TKey match)
        where TKey : System.IComparable<TKey>
        => BinarySearchBy(span, selektor, match, default);

    /// <summary>
    /// A negative search result encodes a miss as the complement of where the value would go. A
    /// result of -4 gives position 3 with the flag true, while a hit at 2 gives 2 with the flag
    /// false.
    /// </summary>
    internal static System.Index InsertionPosition(Index binarySearchResult,out bool insertionspositionRechts)
        => (insertionspositionRechts = binarySearchResult < (Index)0)
                                        ? Zahlen_.BitwiseComplement(binarySearchResult.Wert)
                                        : binarySearchResult.Wert;

    /// <summary>
    /// Discards the found/missing flag, so a hit at a position and a miss that would insert there
    /// look the same to the caller.
    /// </summary>
    internal static unsafe System.Index InsertionPositionBy<T,TKey>(List<T> span,
                                                                    delegate*<T, TKey> selektor,
                                                                    TKey match)
        where TKey : System.IComparable<TKey>
        => InsertionPosition(BinarySearchBy(span.AsSpan(), selektor, match), out _);

    /// <summary>
    /// Applies the step-back rule to a plain search result. A miss with insertion point 2 in five
    /// items gives 1, while a hit at 2 stays 2.
    /// </summary>
    internal static System.Index PlacementIndex(Index binarySearchResult, int collCount)
        => InsertionToPlacement(InsertionPosition(binarySearchResult, out bool ist), ist, collCount);

    /// <summary>
    /// Searches the span, then maps the result to an existing slot, using span.Length as the item
    /// count.
    /// </summary>
    internal static unsafe System.Index PlacementIndexBy<T,TKey>(System.ReadOnlySpan<T> span,
                                                                   delegate*<T, TKey> selektor,
                                                                   TKey match)
    where TKey : System.IComparable<TKey>
        => InsertionToPlacement(InsertionPosition(
                                            BinarySearchBy(span,
                                                            selektor,
                                                            match,
                                                            default),
                                            out bool istR),
                                istR,
                                span.Length);
    /// <summary>
    /// Reuses the read-only overload by viewing the span as read-only.
    /// </summary>
    internal static unsafe System.Index PlacementIndexBy<T,TKey>(System.Span<T> span,
                                                                   delegate*<T, TKey> selektor,
                                                                   TKey match)
    where TKey : System.IComparable<TKey>
        => PlacementIndexBy<T, TKey>((System.ReadOnlySpan<T>)span, selektor, match);

    /// <summary>
    /// A missing match, or a position at the end, steps back to the element before, so the result
    /// is an existing slot, e.g. position 4 in four items gives 3; with no item, or position 0 in one item, it stays.
    /// </summary>
    private static System.Index InsertionToPlacement(System.Index insertionpos,
                                                    bool insertionspositionIsRechts,
                                                     int collCount)
        => (insertionspositionIsRechts || insertionpos.Value == collCount) && (collCount > 1 || insertionpos.Value == 1)
        ? new System.Index(insertionpos.Value - 1) :
        insertionpos;

    /// <summary>
    /// Liefert die nächste freie laufende Nummer ab <paramref name="startLfdNr"/>,<br/>
    /// gemessen an den über <paramref name="selektor"/> gelesenen Nummern in <paramref name="besetzteLfdNrn"/>.
    /// </summary>
    #region Sortiererei
    public static unsafe TLfdnr NaechsteFreieLaufendeNr<T,TLfdnr>([Ermittlung("UniqueList")]System.Span<T> besetzteLfdNrn,
                                                                            delegate*<T, TLfdnr> selektor,
                                                                            TLfdnr startLfdNr) where TLfdnr : System.Numerics.IBinaryInteger<TLfdnr>
        => (TLfdnr)NaechsteFreieLaufendeNr<T, TLfdnr>((System.ReadOnlySpan<T>)besetzteLfdNrn, selektor, startLfdNr, default).Item1;
    #endregion
}
#endregion
