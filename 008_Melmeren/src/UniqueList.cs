/*
 * Extends List<T> so that adding or inserting skips values already present, found by a linear
 * search over the list's span. The hiding members are declared new, so calls through a List<T>
 * reference reach the base methods without that check. ForceInsert also skips the check.
 */
using System;
using System.Runtime.CompilerServices;

using static System.Linq.Enumerable;

namespace Melmeren;
/// <summary>
/// <inheritdoc cref="List{T}"/>.<br />
/// Mit dem Unterschied, dass keine doppelten Werte hinzugefügt werden können.<br />
/// Das gilt auch für die Duplikatfreiwertigkeit in Bereichshinzufügung.
/// </summary>
public sealed class UniqueList<T> : System.Collections.Generic.List<T> where T : System.IEquatable<T>
{
    #region Konstruktoren

    public UniqueList() : base()
    {
    }

    public UniqueList(int capacity) : base(capacity)
    {
    }
    #endregion

    /// <summary>
    /// Reports whether the value went in by comparing Count before and after the duplicate-checked
    /// Add.
    /// </summary>
    internal bool TryAdd(T value)
    {
        int count = this.Count;
        this.Add(value);

        return this.Count > count;
    }

    /// <inheritdoc cref="List{T}.Add(T)"/>
    public new void Add(T value)
    {
        if (!SpanContains(value))
            base.Add(value);
    }

    /// <inheritdoc cref="List{T}.Insert(int, T)"/>
    public new void Insert(int index, T item)
    {
        if (!SpanContains(item))
            base.Insert(index, item);
    }
    /// <inheritdoc cref="List{T}.Insert(int, T)"/>
    public void ForceInsert(int index, T item)
        => base.Insert(index, item);

    /// <inheritdoc cref="List{T}.AddRange(IEnumerable{T})"/>

    public void AddRange(System.ReadOnlySpan<T> values)
    {
        // Reserves room for every value, even when some turn out to be duplicates and are skipped.
        this.EnsureCapacity(this.Count + values.Length);

        foreach (T value in values)
            if (!SpanContains(value))
                base.Add(value);
    }

    /// <inheritdoc cref="List{T}.AddRange(IEnumerable{T})"/>

    public new void AddRange(System.Collections.Generic.IEnumerable<T> values)
    {
        foreach (T value in values)
            if (!SpanContains(value))
                base.Add(value);
    }

    /// <inheritdoc cref="List{T}.InsertRange(int, IEnumerable{T})"/>
    public new void InsertRange(int index, System.Collections.Generic.IEnumerable<T> collection)
    {
        // Collects the new values first, so duplicates within collection itself are also dropped,
        // then inserts them as one block at index. Inserting [a, b, a] when b is present adds only
        // a.
        System.Collections.Generic.List<T> neue = new();

        foreach (T element in collection)
            if (!SpanContains(element) && !neue.Contains(element))
                neue.Add(element);

        base.InsertRange(index, neue);
    }

    /// <inheritdoc cref="List{T}.Contains(T)"/>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool SpanContains(T value) => this.AsSpan().Contains(value);
}
