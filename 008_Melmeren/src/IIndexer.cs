namespace Melmeren;

/// <summary>Eine über ganzzahlige Stellen les- und schreibbare Sammlung fester Länge.</summary>
public interface IIndexer<T> : IIndexer<int, T>
{
    int Length { get; }
}

/// <summary>Eine über Schlüssel <typeparamref name="TKey"/> les- und schreibbare Sammlung.</summary>
public interface IIndexer<TKey, T>
{
    T this[TKey index] { get; set; }
}
