namespace Melmeren;

public static partial class Bereichsgrenzen_
{
    /// <summary>Min / Max.</summary>
    public static double VerhaeltisMinMax(in Grenzwerte<double> grenzen) => grenzen.Min / grenzen.Max;
}
