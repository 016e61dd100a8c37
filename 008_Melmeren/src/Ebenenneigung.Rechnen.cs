using System.Numerics;

namespace Melmeren;

public readonly partial struct Ebenenneigung<T>
{
    /// <summary>The three angles, comma-separated (invariant), as the component file's "plwinkel" attribute holds them.</summary>
    public override string ToString() => string.Join(',', XachseZuKartesischXY.ToString(null, System.Globalization.CultureInfo.InvariantCulture),
        YachseZuKartesischXY.ToString(null, System.Globalization.CultureInfo.InvariantCulture), InklXachseAufKartesischXY.ToString(null, System.Globalization.CultureInfo.InvariantCulture));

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

    /// <summary>Dieselbe Neigung in der anderen Einheit (Grad statt Radiant bzw. umgekehrt).</summary>
    public readonly Ebenenneigung<T> EinheitUmgekehrt()
    {
        T f = InGrad ? T.Pi / T.CreateChecked(180) : T.CreateChecked(180) / T.Pi;
        return new(XachseZuKartesischXY * f, YachseZuKartesischXY * f, InklXachseAufKartesischXY * f, !InGrad);
    }

    /// <summary>Dieselbe Neigung mit Zahlentyp <typeparamref name="TZiel"/>.</summary>
    public readonly Ebenenneigung<TZiel> OfType<TZiel>() where TZiel : IFloatingPointIeee754<TZiel>
        => new(TZiel.CreateTruncating(XachseZuKartesischXY), TZiel.CreateTruncating(YachseZuKartesischXY), TZiel.CreateTruncating(InklXachseAufKartesischXY), InGrad);

    /// <summary>Dieselbe Kippung aus der Ebene XY, ohne die Drehung in der Ebene (Inklination der X-Achse 0).</summary>
    public readonly Ebenenneigung<T> OhneAufebenenDrehung() => this with { InklXachseAufKartesischXY = T.Zero };

    /// <summary>Die Ebene einer Standardwand: senkrecht, die X-Achse waagerecht in X, die Y-Achse um 90° aus XY gekippt.</summary>
    public static Ebenenneigung<T> Standardwand(bool inGrad) => new(T.Zero, inGrad ? T.CreateChecked(90) : T.Pi / T.CreateChecked(2), T.Zero, inGrad);

    /// <summary>Ob die Richtung der X-Achse in XY (<see cref="XachseAufKartesischXY"/>) eher in Y als in X verläuft.</summary>
    public readonly bool UeberwiegendInYachse2D()
    {
        Vektor richtung = XachseAufKartesischXY();
        return Math.Abs(richtung.Y) > Math.Abs(richtung.X);
    }
}

public static class Ebenenneigungen_
{
    /// <summary>Die beiden Kippwinkel aus der Ebene XY (X-Achse, Y-Achse) als Vektor.</summary>
    public static System.Runtime.Intrinsics.Vector64<float> Herausebenenwinkelnfolge(this Ebenenneigung<float> neigung)
        => System.Runtime.Intrinsics.Vector64.Create(neigung.XachseZuKartesischXY, neigung.YachseZuKartesischXY);
}
