namespace Melmeren;

/// <summary>Tiefe Kopien von Listen, deren Elemente sich selbst kopieren (<see cref="ICloneable{T}"/>).</summary>
public static partial class CollectionExts
{
    /// <summary>Eine neue Liste mit je einer Kopie jedes Elements.</summary>
    public static List<T> Clone<T>(this List<T> liste) where T : ICloneable<T>
    {
        var kopie = new List<T>(liste.Count);
        foreach (var e in liste) kopie.Add(e is null ? e : e.Clone());
        return kopie;
    }

    /// <summary>Eine neue Liste mit je einer tiefen Kopie jeder inneren Liste.</summary>
    public static List<List<T>> Clone<T>(this List<List<T>> listen) where T : ICloneable<T>
    {
        var kopie = new List<List<T>>(listen.Count);
        foreach (var l in listen) kopie.Add(l?.Clone());
        return kopie;
    }

    /// <summary>Eine neue Liste mit je einer Kopie jeder Stabgruppe.</summary>
    public static List<BamStabgruppe> Clone(this List<BamStabgruppe> liste)
    {
        var kopie = new List<BamStabgruppe>(liste.Count);
        foreach (var e in liste) kopie.Add(e?.Clone());
        return kopie;
    }
}
