/*
 * Pairs a threshold with its applied tolerance, both of one numeric type T, compared by value.
 */
namespace Melmeren;

public readonly record struct Schwellenspielraum<T>(T Schwelle, T AngewendeteToleranz) where T : System.Numerics.INumber<T>
{
    public T Schwelle { get; init; } = Schwelle;
    public T AngewendeteToleranz { get; init; } = AngewendeteToleranz;
}
