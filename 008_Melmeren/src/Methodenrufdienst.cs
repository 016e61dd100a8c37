namespace Melmeren;

/// <summary>Calls a method now and its counterpart when disposed (as <see cref="Aktionenrufdienst{T}"/> does with actions).</summary>
public readonly unsafe ref partial struct Methodenrufdienst
{
    public Methodenrufdienst(delegate*<void> erstruf, delegate*<void> rueckruf) : this(rueckruf) => erstruf();

    /// <summary>Calls the counterpart; disposing twice calls it twice.</summary>
    public void Dispose() => Rueckruf();
}
