namespace Melmeren;

/// <summary>
/// Removing items from a span without reallocating: removed items are moved behind the kept ones
/// (the "Stand", the first <see cref="Depth"/> items), and the depth is kept in a counter the caller
/// owns, so copies of the wrapper share it.
/// </summary>
public ref partial struct RemoveCollItemWrapper<T>
{
    /// <param name="tiefenzeiger">One-element buffer (usually stackalloc) that holds the depth.</param>
    public RemoveCollItemWrapper(System.Span<T> instanz, System.Span<int> tiefenzeiger)
    {
        Instanz = instanz;
        _Depth = ref tiefenzeiger[0];
        _Depth = instanz.Length;
    }

    /// <summary>Number of items still kept.</summary>
    public readonly int Depth => _Depth;

    public readonly ref T this[int index] => ref Stand()[index];

    public readonly ref T AsRef(int index) => ref Stand()[index];

    /// <summary>The kept items.</summary>
    public readonly System.Span<T> Stand() => Instanz[.._Depth];

    /// <summary>Range of the kept items in the wrapped span.</summary>
    public readonly System.Range Standbereich() => new(0, _Depth);

    public readonly int LastIndex() => _Depth - 1;

    /// <summary>Moves the items of <paramref name="bereich"/> behind the kept ones; the items after it move forward.</summary>
    public void Wegschiebe(Indexoffset bereich)
    {
        if (bereich.Count <= 0) return;
        // Rotating the rest left by the count keeps every item in the span.
        var rest = Instanz[bereich.Start.Wert.._Depth];
        rest[..bereich.Count].Reverse();
        rest[bereich.Count..].Reverse();
        rest.Reverse();
        _Depth -= bereich.Count;
    }
}

public static partial class Indexe_
{
    /// <summary>The part of <paramref name="span"/> that <paramref name="bereich"/> covers.</summary>
    public static System.Span<T> SliceOf<T>(this Indexoffset bereich, System.Span<T> span) => span.Slice(bereich.Start.Wert, bereich.Count);
    public static System.Span<T> SliceOf<T>(this System.Range bereich, System.Span<T> span) => span[bereich];
}
