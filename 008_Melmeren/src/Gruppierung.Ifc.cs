namespace Melmeren;

public static class GruppierungExts
{
    /// <summary>
    /// Fügt <paramref name="gruppe"/> an; gibt es bei <paramref name="zusammenfuehren"/> schon eine Gruppe mit gleichem Schlüssel
    /// (laut <paramref name="gleichheit"/>), kommen die Mitglieder stattdessen in diese.
    /// </summary>
    public static void AddGroup<TKey, TElement, TGleichheit>(this List<Gruppierung<TKey, TElement>> gruppen, Gruppierung<TKey, TElement> gruppe,
        ref TGleichheit gleichheit, bool zusammenfuehren)
        where TKey : IEquatable<TKey> where TGleichheit : IGleichheitsrechner<TKey>
    {
        if (zusammenfuehren)
            foreach (var vorhanden in gruppen)
                if (gleichheit.Equals(vorhanden.Key, gruppe.Key))
                {
                    vorhanden.Mitglieder.AddRange(gruppe.Mitglieder);
                    return;
                }
        gruppen.Add(gruppe);
    }

    /// <summary>Wie die Gruppierung über eine <see cref="ReadOnlySpan{T}"/>, mit dem Schlüsseltyp aus dem <see cref="Selektor{T, TResult}"/>.</summary>
    public static List<Gruppierung<TKey, T>> GroupBy<T, TKey>(this Span<T> span, ref Selektor<T, TKey> selektor) where TKey : IEquatable<TKey>
        => CollectionExts.GroupBy<T, TKey, Selektor<T, TKey>>((ReadOnlySpan<T>)span, in selektor);
}
