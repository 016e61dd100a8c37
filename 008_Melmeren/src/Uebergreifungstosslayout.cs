namespace Melmeren
{
    public readonly partial record struct Uebergreifungstosslayout<T>(
        T Laenge,
        [Ermittlung("Standard: QuerversatzMM")] T Querversatz,
        T Stablaengsversatz = default)
        where T : System.Numerics.IFloatingPoint<T>;
}
