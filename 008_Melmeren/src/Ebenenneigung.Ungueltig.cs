namespace Melmeren;

public readonly partial struct Ebenenneigung<T>
{
    /// <summary>Die ungültige Neigung: alle drei Winkelmaße NaN (<see cref="IsUngueltig"/>).</summary>
    public static Ebenenneigung<T> DefaultUngueltig() => new(T.NaN, T.NaN, T.NaN, false);
}
