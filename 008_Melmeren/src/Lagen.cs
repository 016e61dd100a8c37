using System.Collections.Generic;

namespace Melmeren;

/// <summary>
/// The new() constraint is not used by these members.
/// </summary>
public partial class Lagen<T> : Lagencontainer<T> where T : new()
{
    /// <summary> kopiert .Container5-Daten aus <paramref name="initial"/>. </summary>
    public Lagen(Lagencontainer<T> initial) : base(initial) { }

    public Lagen(
        T lage1, T lage2, T lage3, T lage4, 
        (T value, bool valid) lage0 = default) : base(lage1, lage2, lage3, lage4, lage0) { }

    /// <summary> setzt alle Positionen auf Wert <paramref name="initial"/> </summary>
    public Lagen(T initial) : base(initial)
    {
    }

    /// <summary> Liste aller nicht <see langword="null"/>-Eingaben. </summary>
    public IReadOnlyList<T> ToListe()
    {
        var ausgabe = new List<T>(Container5.Length);

        foreach (var item in Container5)
        {
            if (item is null) continue;

            ausgabe.Add(item);
        }

        return ausgabe;
    }
}
