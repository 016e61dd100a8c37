/*
 * A mutable value type that pairs a Basis of type LaufendeNr<T> with an unsigned integer
 * Plattenquerabschnittsoffset. The primary-constructor arguments are copied once into the private
 * fields ns and nt, and every member then works through these fields. Equality, hashing and
 * ToString are written out by hand in record style. Two values are equal only when both fields are
 * equal.
 */
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Text;

namespace Melmeren;

/// <summary>
/// Eine bestimmte Bewehrungslage an einer bestimmten Plattenseite einer Platte.
/// </summary>
public partial struct Bewehrungslage<T>(LaufendeNr<T> Basis, [Ermittlung("Indexoffsets")]T Plattenquerabschnittsoffset) :
    IEquatable<Bewehrungslage<T>> where T : IBinaryInteger<T>, IUnsignedNumber<T>
{
    /// <summary>
    /// Properties read and write these fields, never the constructor parameters, so the setters
    /// change what Equals and GetHashCode see.
    /// </summary>
    private LaufendeNr<T> ns = Basis;
    private T nt = Plattenquerabschnittsoffset;
    public LaufendeNr<T> Basis { readonly get => ns; set => ns = value; }
    public T Plattenquerabschnittsoffset { readonly get => nt; set => nt = value; }


    /// <summary>
    /// Upper bound of Basisbereich, giving the base range 1 to 4.
    /// </summary>
    public const byte Regeloffsetdifferenz = 4;
    public override readonly string ToString()

    {
        StringBuilder stringBuilder = new StringBuilder();

        stringBuilder.Append(nameof(Bewehrungslage<T>));

        stringBuilder.Append(" { ");
        // PrintMembers always returns true, so a space is always written before the closing brace,
        // giving "Bewehrungslage { Basis = …, Plattenquerabschnittsoffset = … }".
        if (PrintMembers(stringBuilder))
        {
            stringBuilder.Append(' ');
        }
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    private readonly bool PrintMembers(StringBuilder builder)
    {
        builder.Append("Basis = ");
        builder.Append(Basis.ToString());
        builder.Append(", Plattenquerabschnittsoffset = ");
        builder.Append(Plattenquerabschnittsoffset);
        return true;
    }


    /// <param name="anhang">Anschlussstring, beispielsweise für den allgemeinen Wert Projektsuffix-2FB.</param>
    public readonly string Absolutsatz(ReadOnlySpan<char> anhang) => $"{Absolut()}{anhang}";

    /// <summary>The base layer numbers: from the first valid running number (1) to the four layers of a plate (<see cref="Regeloffsetdifferenz"/>).</summary>
    public static readonly Grenzwerte<byte> Basisbereich = new(LaufendeNr<byte>.GueltigeMinNr, Regeloffsetdifferenz);
    internal static readonly Grenzwerte<T> BasisbereichT = new();

    public static bool operator !=(Bewehrungslage<T> left, Bewehrungslage<T> right) => !(left == right);

    public static bool operator ==(Bewehrungslage<T> left, Bewehrungslage<T> right) => left.Equals(right);

    /// <summary>
    /// Multiplying the Basis hash before adding the offset hash makes the order of the fields
    /// count. Because the setters change ns and nt, a value must not be changed while it is a key
    /// in a hash-based collection.
    /// </summary>
    public override readonly int GetHashCode() =>
        EqualityComparer<LaufendeNr<T>>.Default.GetHashCode(ns) * -1521134295 + EqualityComparer<T>.Default.GetHashCode(nt);

    public override readonly bool Equals(object? obj) => obj is Bewehrungslage<T> other && Equals(other);

    public readonly bool Equals(Bewehrungslage<T> other) =>
        EqualityComparer<LaufendeNr<T>>.Default.Equals(ns, other.ns) && EqualityComparer<T>.Default.Equals(nt, other.nt);

    /// <summary>
    /// Allows positional unpacking such as var (basis, offset) = lage.
    /// </summary>
    public readonly void Deconstruct(out LaufendeNr<T> Basis, out T Plattenquerabschnittsoffset)
    {
        Basis = this.Basis;
        Plattenquerabschnittsoffset = this.Plattenquerabschnittsoffset;
    }
}
