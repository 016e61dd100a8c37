/*
 * Presents a Lagencontainer as a read-only list. The primary constructor hands initial to the base
 * copy constructor, so Container5 is a new five-element array; the other constructors first build
 * a temporary Lagencontainer. Reads, searches, copies and enumeration go straight to that array,
 * including position 0, while the Add, Insert, Remove and Clear members of the list interfaces and
 * their indexer setters throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Melmeren;

public class ROLagencontainer<T>(Lagencontainer<T> initial)
    : Lagencontainer<T>(initial), IList<T>, IList, IReadOnlyList<T>
    where T : new()
{
    public ROLagencontainer(
        T lage1, T lage2, T lage3, T lage4,
        (T, bool) lage0 = default) :
        this(new Lagencontainer<T>(lage1, lage2, lage3, lage4, lage0))
    { }

    /// <summary> setzt alle Positionen auf Wert <paramref name="initial"/> </summary>
    public ROLagencontainer(T initial) :
        this(new Lagencontainer<T>(initial))
    { }

    private T[] list => Container5;
    /// <summary>
    /// Counts position 0 too, so it is 5 for every array the constructors build.
    /// </summary>
    public int Count => list.Length;
    protected IList<T> Items => list;

    bool ICollection<T>.IsReadOnly => true;
    bool ICollection.IsSynchronized => false;
    object ICollection.SyncRoot => ((ICollection)list)?.SyncRoot ?? this;

    bool IList.IsFixedSize => true;
    bool IList.IsReadOnly => true;

    public new T this[int index] => list[index];
    T IList<T>.this[int index]
    {
        get => list[index];
        set => throw new NotSupportedException("ReadOnlyArray");
    }
    object? IList.this[int index]
    {
        get => list[index];
        set => throw new NotSupportedException("ReadOnlyArray");
    }

    /// <summary>
    /// Array.IndexOf compares with default equality over all five slots; for new
    /// ROLagencontainer&lt;int&gt;(7) the array is [0,7,7,7,7], so Contains(0) is true and
    /// IndexOf(7) is 1.
    /// </summary>
    public bool Contains(T value) => Array.IndexOf(list, value) > -1;
    public int IndexOf(T value) => Array.IndexOf(list, value);

    /// <summary>
    /// The compatibility check makes a wrongly typed argument return false instead of failing the
    /// cast.
    /// </summary>
    bool IList.Contains(object? value) => IsCompatibleObject(value) && Contains((T)value!);

    int IList.IndexOf(object? value) => IsCompatibleObject(value) ? IndexOf((T)value!) : -1;

    public void CopyTo(Span<T> array, int index) =>
        list.AsSpan().CopyTo(array, index);

    public void CopyTo(T[] array, int index) =>
     list.CopyTo(array, index);
    void ICollection.CopyTo(Array array, int index) =>
        list.CopyTo(array, index);

    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)list).GetEnumerator();

    void ICollection<T>.Add(T value) => throw new NotSupportedException("ReadOnlyArray");
    void IList<T>.Insert(int index, T value) => throw new NotSupportedException("ReadOnlyArray");
    int IList.Add(object? value)
        => throw new NotSupportedException("ReadOnlyArray");
    void IList.Insert(int index, object? value) => throw new NotSupportedException("ReadOnlyArray");

    void ICollection<T>.Clear() => throw new NotSupportedException("ReadOnlyArray");
    bool ICollection<T>.Remove(T value) => throw new NotSupportedException("ReadOnlyArray");
    void IList<T>.RemoveAt(int index) => throw new NotSupportedException("ReadOnlyArray");

    void IList.Clear() => throw new NotSupportedException("ReadOnlyArray");

    void IList.Remove(object? value) => throw new NotSupportedException("ReadOnlyArray");
    void IList.RemoveAt(int index) => throw new NotSupportedException("ReadOnlyArray");

    IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable)list).GetEnumerator();

    /// <summary>
    /// null counts only when T admits null: for int, default(T) is 0, so null is rejected.
    /// </summary>
    private static bool IsCompatibleObject(object? value)
        => value is T || (value is null && default(T) is null);
}
