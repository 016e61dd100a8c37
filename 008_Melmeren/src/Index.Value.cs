namespace Melmeren;

public readonly partial struct Index
{
    /// <summary>Die Stelle (wie <see cref="Wert"/>), unter dem Namen, den auch <see cref="System.Index"/> führt.</summary>
    public int Value => Wert;
}
