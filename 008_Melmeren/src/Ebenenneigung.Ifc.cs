namespace Melmeren;

public readonly partial struct Ebenenneigung<T>
{
    /// <summary>Neigung der X- und Y-Achse zur Ebene XY (rad), ohne Inklination der X-Achse auf XY.</summary>
    public Ebenenneigung(T XachseZuKartesischXY, T YachseZuKartesischXY) : this(XachseZuKartesischXY, YachseZuKartesischXY, T.Zero, false) { }
}
