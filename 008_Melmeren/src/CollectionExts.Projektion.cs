namespace Melmeren;

public static partial class CollectionExts
{
    public static List<TResult> SelectToList<T, TResult>(this IList<T> liste, Func<T, TResult> selektor)
    {
        var ergebnis = new List<TResult>(liste.Count);
        foreach (var e in liste) ergebnis.Add(selektor(e));
        return ergebnis;
    }

    /// <summary>
    /// The collection split into <paramref name="besitzer"/>.Length owners of equal length, back to back
    /// (one owner: the whole collection).
    /// </summary>
    public static SpanKombi<T> AsSpanKombi<T>(this Span<T> sammlung, Span<Indexoffset> besitzer)
        => new(sammlung, besitzer, (true, sammlung.Length / besitzer.Length));
}
