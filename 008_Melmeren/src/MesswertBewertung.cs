/*
 * Defines two readonly record structs: Toleranzschwelle pairs Schwelle with AngewendeteToleranz,
 * and Nullbereichsobergrenze wraps a single Wert.
 */
namespace Melmeren;

public readonly partial record struct Toleranzschwelle<T>(T Schwelle, T AngewendeteToleranz)
    where T : System.Numerics.INumber<T>;

public readonly record struct Nullbereichsobergrenze<T>(T Wert)
{
    /// <summary>
    /// With both implicit conversions, a plain T and a Nullbereichsobergrenze can stand in for each
    /// other.
    /// </summary>
    public static implicit operator Nullbereichsobergrenze<T>(T b) => new(b);
    public static implicit operator T(Nullbereichsobergrenze<T> b) => b.Wert;
}
