using System.Numerics;

namespace Melmeren;

public static partial class Genauigkeitssteuerung_
{
    /// <summary>Half a unit of the last kept decimal place: the most one rounding changes a value (0.005 for 2 places); <paramref name="einheit"/> is the unit (0.01).</summary>
    public static T MaxEinmaligeRundungsdifferenz<T>(this HexadezNumSys nachkommastellen, out T einheit) where T : IFloatingPointIeee754<T>
    {
        einheit = Zahlen_.DezimalstelleEinheit<T>((byte)nachkommastellen);
        return einheit / T.CreateChecked(2);
    }

    /// <summary>What rounding up at the last kept decimal place may add at most (its half unit, 0.005 for 2 places).</summary>
    public static T AufrundungsMaxKomplementNachNachkommastelle<T>(HexadezNumSys nachkommastellen) where T : IFloatingPointIeee754<T>
        => MaxEinmaligeRundungsdifferenz<T>(nachkommastellen, out _);

    /// <summary>
    /// A tolerance for squared lengths from one for lengths: the square (<paramref name="quadrieren"/>) or, to test a
    /// squared length for 0, the root, which includes the raw tolerance (0.01 gives 0.1).
    /// </summary>
    public static T Laengenquadrattoleranz<T, TStellen>(T laengentoleranz, bool quadrieren) where T : IFloatingPointIeee754<T> where TStellen : IBinaryInteger<TStellen>
        => quadrieren ? laengentoleranz * laengentoleranz : T.Sqrt(laengentoleranz);

    /// <summary>The leg opposite an angle of <paramref name="winkelGrad"/> degrees in a right triangle with hypotenuse 1.</summary>
    public static double WinkeltoleranzZuGegenkathete(double winkelGrad) => Math.Sin(winkelGrad * Math.PI / 180d);
}
