using System.Numerics;

namespace Melmeren;

public readonly partial struct Ebenenneigung<T>
{
    /// <summary>Eines der drei Winkelmaße ist NaN.</summary>
    public readonly bool HasNaN() => T.IsNaN(XachseZuKartesischXY) || T.IsNaN(YachseZuKartesischXY) || T.IsNaN(InklXachseAufKartesischXY);

    /// <summary>
    /// Addiert die drei Winkel einzeln; die Winkel von <paramref name="b"/> werden dazu in die Einheit von <paramref name="a"/>
    /// umgerechnet, die das Ergebnis behält.
    /// </summary>
    public static Ebenenneigung<T> operator +(Ebenenneigung<T> a, Ebenenneigung<T> b)
    {
        T f = a.InGrad == b.InGrad ? T.One : a.InGrad ? T.CreateChecked(180) / T.Pi : T.Pi / T.CreateChecked(180);
        return new(a.XachseZuKartesischXY + b.XachseZuKartesischXY * f, a.YachseZuKartesischXY + b.YachseZuKartesischXY * f,
                   a.InklXachseAufKartesischXY + b.InklXachseAufKartesischXY * f, a.InGrad);
    }
}
