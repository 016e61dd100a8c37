using System.Runtime.InteropServices;

namespace Melmeren;

public sealed partial class SortierteSammlung<T>
{
    /// <summary>Inserts the value where it keeps the collection sorted (after equal ones).</summary>
    public void Add(T item)
    {
        int i = _items.BinarySearch(item);
        if (i < 0) i = ~i;
        else while (i < _items.Count && _items[i].CompareTo(item) == 0) i++;
        _items.Insert(i, item);
    }

    /// <summary>Place of the value, -1 if it isn't there.</summary>
    public int IndexOf(T value)
    {
        int i = _items.BinarySearch(value);
        return i < 0 ? -1 : i;
    }
}

public static partial class SortierteSammlung
{
    /// <summary>
    /// Binary search by key in a span sorted by that key: the place of a match, or the complement (~) of the place where
    /// <paramref name="match"/> would go.
    /// </summary>
    internal static unsafe Index BinarySearchBy<T, TKey>(System.ReadOnlySpan<T> span, delegate*<T, TKey> selektor, TKey match, IComparer<TKey>? vergleicher)
        where TKey : System.IComparable<TKey>
    {
        vergleicher ??= Comparer<TKey>.Default;
        int lo = 0, hi = span.Length - 1;
        while (lo <= hi)
        {
            int mitte = lo + ((hi - lo) >> 1);
            int c = vergleicher.Compare(selektor(span[mitte]), match);
            if (c == 0) return new(mitte);
            if (c < 0) lo = mitte + 1;
            else hi = mitte - 1;
        }
        return new(~lo);
    }

    /// <summary>
    /// The first number from <paramref name="startLfdNr"/> on that no item of the ascending <paramref name="besetzteLfdNrn"/>
    /// holds, searching from <paramref name="abIndex"/>, and the place where it would be inserted.
    /// </summary>
    public static unsafe (TLfdnr Nr, int Einfuegestelle) NaechsteFreieLaufendeNr<T, TLfdnr>(System.ReadOnlySpan<T> besetzteLfdNrn, delegate*<T, TLfdnr> selektor,
        TLfdnr startLfdNr, int abIndex) where TLfdnr : System.Numerics.IBinaryInteger<TLfdnr>
    {
        var nr = startLfdNr;
        int i = abIndex;
        for (; i < besetzteLfdNrn.Length; i++)
        {
            var besetzt = selektor(besetzteLfdNrn[i]);
            if (besetzt < nr) continue;
            if (besetzt > nr) break;
            nr++;
        }
        return (nr, i);
    }
}
