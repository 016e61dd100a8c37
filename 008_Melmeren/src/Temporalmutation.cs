namespace Melmeren;

/// <summary>Sets a variable to a value for a while: the old value comes back on <see cref="Dispose"/>.</summary>
public unsafe ref partial struct Temporalmutation<T>
{
    public Temporalmutation(ref T ziel, T temporaererWert)
    {
        Eingangsreferenz = ref ziel;
        Eingangszustand = ziel;
        ziel = temporaererWert;
    }

    /// <summary>Restores the value the variable held before.</summary>
    public void Dispose() => Eingangsreferenz = Eingangszustand;
}
