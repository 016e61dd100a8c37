namespace Melmeren;

/// <summary>Builds a <see cref="ReadOnlyArray{T}"/> from a collection expression such as <c>[6, 8, 10]</c>.</summary>
public static class ReadOnlyArraySammlungsausdruck
{
    public static ReadOnlyArray<T> Create<T>(ReadOnlySpan<T> elemente) => new(elemente.ToArray());
}
