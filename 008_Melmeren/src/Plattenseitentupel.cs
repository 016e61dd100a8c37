/*
 * An immutable generic pair of ObenInnen and UntenAussen values, with hand-written value equality,
 * hashing, record-style text and deconstruction. Both members are compared with
 * EqualityComparer<T>.Default, so the order counts: (a, b) and (b, a) are different values.
 */
using System.Text;

namespace Melmeren;

[Anwendungskontext("Siehe Plattenseite")]
internal readonly struct Plattenseitentupel<T>(T ObenInnen, T UntenAussen) : IEquatable<Plattenseitentupel<T>>
{
    /// <summary>
    /// The init accessors allow object initializers and with-expressions to produce changed copies
    /// while the struct stays readonly.
    /// </summary>
    public T ObenInnen { get; init; } = ObenInnen;
    public T UntenAussen { get; init; } = UntenAussen;
    public override string ToString()

    {
        StringBuilder stringBuilder = new StringBuilder();

        stringBuilder.Append(nameof(Plattenseitentupel<T>));

        stringBuilder.Append(" { ");
        // Always true, so the output reads "Plattenseitentupel { ObenInnen = x, UntenAussen = y
        // }".
        if (PrintMembers(stringBuilder))
        {
            stringBuilder.Append(' ');
        }
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    private bool PrintMembers(StringBuilder builder)
    {
        builder.Append("ObenInnen = ");
        builder.Append(ObenInnen);
        builder.Append(", UntenAussen = ");
        builder.Append(UntenAussen);
        return true;
    }

    public static bool operator !=(Plattenseitentupel<T> left, Plattenseitentupel<T> right) => !(left == right);

    public static bool operator ==(Plattenseitentupel<T> left, Plattenseitentupel<T> right) => left.Equals(right);

    /// <summary>
    /// The ! only suppresses nullable warnings for T. It uses the same multiplier as
    /// Bewehrungslage.
    /// </summary>
    public override int GetHashCode() =>
        EqualityComparer<T>.Default.GetHashCode(ObenInnen!) * -1521134295 + EqualityComparer<T>.Default.GetHashCode(UntenAussen!);

    public override bool Equals(object? obj) => obj is Plattenseitentupel<T> other && Equals(other);

    public bool Equals(Plattenseitentupel<T> other) =>
        EqualityComparer<T>.Default.Equals(ObenInnen, other.ObenInnen) && EqualityComparer<T>.Default.Equals(UntenAussen, other.UntenAussen);

    public void Deconstruct(out T ObenInnen, out T UntenAussen)
    {
        ObenInnen = this.ObenInnen;
        UntenAussen = this.UntenAussen;
    }
}
