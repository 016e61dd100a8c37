/*
 * Wraps an array behind the list interfaces so it can be read, indexed and enumerated, while every
 * mutating member throws NotSupportedException. It keeps a reference to the given array rather
 * than a copy, so writes made through that array still show through. The CollectionBuilder
 * attribute names ReadOnlyArraySammlungsausdruck.Create as the builder for collection expressions,
 * and the debugger displays items through ICollectionDebugView.
 */
namespace Melmeren;

using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

[Serializable]
[TypeForwardedFrom("mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089")]
[DebuggerTypeProxy(typeof(ICollectionDebugView<>))]
[DebuggerDisplay("Count = {Count}")]
[CollectionBuilder(typeof(ReadOnlyArraySammlungsausdruck), nameof(ReadOnlyArraySammlungsausdruck.Create))]
public class ReadOnlyArray<T> : IList<T>, IList, IReadOnlyList<T> {
    readonly T[] list;

    public ReadOnlyArray(T[] list) {
        // A null array is rejected up front, so every other member can use list without checks.
        ArgumentNullException.ThrowIfNull(list, "list");
        this.list = list;
    }

    public int Count => list.Length;
    public int Length => list.Length;

    protected IList<T> Items => list;

    public bool Contains(T value) => list.Contains(value);
    public int IndexOf(T value) => list.IndexOf(value);

    bool ICollection<T>.IsReadOnly => true;
    bool ICollection.IsSynchronized => false;
    /// <summary>
    /// Arrays implement ICollection, so the array's own SyncRoot is used; this is only the fallback
    /// if that yields null.
    /// </summary>
    object ICollection.SyncRoot => ((ICollection)list)?.SyncRoot ?? this;
    bool IList.IsFixedSize => true;
    bool IList.IsReadOnly => true;

    /// <summary>
    /// Reached only through an IList&lt;T&gt; cast; the setter exists to satisfy the interface and
    /// always throws, while the public indexer below is get-only.
    /// </summary>
    T IList<T>.this[int index] {
        get { return list[index]; }
        set { throw new NotSupportedException(nameof(ReadOnlyArray<T>)); }
    }

    object IList.this[int index] {
        get { return list[index]; }
        set { throw new NotSupportedException(nameof(ReadOnlyArray<T>)); }
    }

    public T this[int index] => list[index];

    /// <summary>
    /// IsCompatibleObject guards the cast, so an object of the wrong type gives false instead of an
    /// InvalidCastException.
    /// </summary>
    bool IList.Contains(object value) => IsCompatibleObject(value) && Contains((T)value);

    int IList.IndexOf(object value) {
        // Mirrors Contains: an incompatible object is reported as not found with -1 rather than by
        // throwing.
        if (!IsCompatibleObject(value)) {
            return -1;
        }

        return IndexOf((T)value);
    }

    public void CopyTo(Span<T> array, int index)
      => list.AsSpan().CopyTo(array, index);
    public void CopyTo(T[] array, int index) => list.CopyTo(array, index);
    /// <summary>
    /// Delegates to Array.CopyTo, which checks that the destination's element type can hold T.
    /// </summary>
    void ICollection.CopyTo(Array array, int index) => list.CopyTo(array: array, index: index);

    /// <summary>
    /// Provides a <see cref="ReadOnlySpan{T}"/> wrapper around the contents of the underlying array.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ReadOnlySpan<T> AsSpan() => list.AsSpan();

    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)list).GetEnumerator();

    /// <summary>
    /// One shared instance over an empty array; it has no elements, so no slot can be written.
    /// </summary>
    public static ReadOnlyArray<T> Empty { get; } = new(Array.Empty<T>());


    /// <summary>
    /// Mutators are implemented explicitly, so they are only reachable through an interface cast,
    /// and each throws.
    /// </summary>
    void ICollection<T>.Add(T value) => throw new NotSupportedException(nameof(ReadOnlyArray<T>));
    void IList<T>.Insert(int index, T value) => throw new NotSupportedException(nameof(ReadOnlyArray<T>));
    int IList.Add(object value) => throw new NotSupportedException(nameof(ReadOnlyArray<T>));
    void IList.Insert(int index, object value) => throw new NotSupportedException(nameof(ReadOnlyArray<T>));
    void ICollection<T>.Clear() => throw new NotSupportedException(nameof(ReadOnlyArray<T>));
    bool ICollection<T>.Remove(T value) => throw new NotSupportedException(nameof(ReadOnlyArray<T>));
    void IList<T>.RemoveAt(int index) => throw new NotSupportedException(nameof(ReadOnlyArray<T>));
    void IList.Clear() => throw new NotSupportedException(nameof(ReadOnlyArray<T>));
    void IList.Remove(object value) => throw new NotSupportedException(nameof(ReadOnlyArray<T>));
    void IList.RemoveAt(int index) => throw new NotSupportedException(nameof(ReadOnlyArray<T>));

    IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable)list).GetEnumerator();

    /// <summary>
    /// Null counts as compatible only when T can hold null: for T = int, null gives false, while
    /// for T = string, it passes and is searched for as a null element.
    /// </summary>
    private static bool IsCompatibleObject(object value)
        => (value is T) || (value == null && default(T) == null);
}
