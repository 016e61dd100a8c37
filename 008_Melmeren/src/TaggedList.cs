namespace Melmeren;

/// <summary>
/// Liste mit einem Kennzeichen vom Typ <typeparamref name="TTag"/>.
/// </summary>
internal sealed class TaggedList<TTag, T> : System.Collections.Generic.List<T>
{
    /// <summary>
    /// A public field, changeable after construction; it does not affect list equality.
    /// </summary>
    public TTag Tag;

    public TaggedList(TTag id) => Tag = id;

    public TaggedList(TTag id, int capacity) : base(capacity) => Tag = id;
}
