/*
 * Wraps either a List<T> or an array and exposes its elements as a read-only span without copying;
 * the constructor used records which of the two is held.
 */
namespace Melmeren;

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public enum IListTyp {
    Array,
    List
}

internal sealed class AsSpanAble<T> {

    IListTyp Listentyp { get; init; }

    public IList<T> List { get; init; }

    public AsSpanAble(List<T> list) {
        Listentyp = IListTyp.List;
        List = list;
    }
    public AsSpanAble(T[] array) {
        Listentyp = IListTyp.Array;
        List = array;
    }


    /// <summary>
    /// A list goes through CollectionsMarshal, so the span views the list's current backing array
    /// and no longer matches the list once it grows or shrinks.
    /// </summary>
    public ReadOnlySpan<T> AsSpan() => !(Listentyp == IListTyp.Array) ? CollectionsMarshal.AsSpan(List as List<T>) : List as T[];
}
