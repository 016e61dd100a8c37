namespace Melmeren;

public readonly partial record struct LaufendeNr<T>
{
    /// <summary>The invalid number (<see cref="DefaultUngueltigeNr"/>, 0).</summary>
    public static LaufendeNr<T> DefaultUngueltig() => new(T.CreateChecked(DefaultUngueltigeNr));
}
