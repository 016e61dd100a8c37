using System.Numerics;

namespace Melmeren;

public readonly partial struct Papiergroesse
{
    /// <summary>
    /// Width times <c>faktor.Item1</c> and height times <c>faktor.Item2</c>, rounded (halves to even) to
    /// <paramref name="nachkommastellen"/> decimals: A3 halved gives 148 × 210 (A5).
    /// </summary>
    public static Tupel<T> FaktorisierteAbmessungen<T>(Tupel<T> abmessungen, (T, T) faktor, BinaryNumSys nachkommastellen) where T : IFloatingPoint<T>
        => new(T.Round(abmessungen.Item1 * faktor.Item1, (int)nachkommastellen), T.Round(abmessungen.Item2 * faktor.Item2, (int)nachkommastellen));
}
