/*
 * Removes items from a span by shifting them out, with the count of kept items held in a
 * referenced int. It can also sort the kept range by a primary and a secondary key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Melmeren;

public ref partial struct RemoveCollItemWrapper<T>
{
    private readonly System.Span<T> Instanz;
    private ref int _Depth;

    /// <summary>
    /// Removes one item by treating index as a range of length one.
    /// </summary>
    public void WegschiebenAn(int index) => Wegschiebe(new Indexoffset((Index)index, 1));

    internal static System.Span<Ty> Wegschiebe<Ty>(System.Span<Ty> span, Indexoffset bereich)
    {
        // The one-int stack buffer gives the temporary wrapper storage for its depth counter, and
        // that storage lasts only for this call.
        Span<int> buffer = stackalloc int[1];
        var wrapper = new RemoveCollItemWrapper<Ty>(span, buffer);

        int tiefe = wrapper.Depth;
        wrapper.Wegschiebe(bereich);

        // A drop in depth (the count of kept items) means items were moved out; only then is the
        // span cut to the remaining range.
        return tiefe > wrapper.Depth ? wrapper.Standbereich().SliceOf(span) : span;
    }

    public void WegschiebenAn(System.Collections.Generic.List<Index> indexe, ref Index anzupassender, bool bereitsAbsteigendSortiert = false)
        => WegschiebenAn(indexe.AsSpan(), ref anzupassender, bereitsAbsteigendSortiert: bereitsAbsteigendSortiert);

    /// <summary>
    /// Removes from the highest index down, so earlier removals don't shift the positions of
    /// indexes still to come, and moves anzupassender after each one. Indexes 2 and 5 are handled
    /// as 5, then 2.
    /// </summary>
    public void WegschiebenAn(System.Span<Index> indexe, ref Index anzupassender, bool bereitsAbsteigendSortiert = false)
    {
        if (!bereitsAbsteigendSortiert)
        {
            indexe.Sort(Index.AbsteigendeComparison);
        }

        foreach (Index i in indexe)
        {
            WegschiebenAn((int)i);
            anzupassender = anzupassender.UpdatedUponRemoveItems(i, 1);
        }
    }

    #region KeySelectors
    public readonly void SortBy(System.Func<T, double> keySelectorSortBy,
                         System.Func<T, double> keySelectorSortThenBy,
                         (bool, bool) descending = default) => CollectionExts.SortBy(Stand(), keySelectorSortBy, keySelectorSortThenBy, descending);
    #endregion
}
