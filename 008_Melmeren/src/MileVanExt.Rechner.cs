using System.Numerics;

namespace Melmeren;

public readonly unsafe partial struct Gleichheitsrechner<T>
{
    /// <summary>With the function given, by it; otherwise (default instance) by <see cref="IEquatable{T}"/>.</summary>
    public bool Equals(T a, T b) => Rechner != null ? Rechner(a, b) : Equatable(a, b);
}

public readonly unsafe partial struct CircaGleichheit<T, TToleranz>
{
    public bool Equals(T a, T b) => Rechner(a, b, Toleranz);

    /// <summary>Numbers equal within <paramref name="absToleranz"/>.</summary>
    public static CircaGleichheit<TZahl, TZahl> Zahlrechner<TZahl>(TZahl absToleranz) where TZahl : INumber<TZahl>
        => new(&Zahlen_.EqualsApprox<TZahl>, absToleranz);
}

public readonly unsafe partial struct Rundgleichheit<T>
{
    /// <summary>Equal after rounding both to the set number of decimals.</summary>
    public bool Equals(T a, T b) => Gerundet(a, AnzahlNkommastellen).Equals(Gerundet(b, AnzahlNkommastellen));
}

public readonly partial struct Rundzahlselektor<T, TResult>
{
    /// <summary>The selected number, rounded to the set number of decimals.</summary>
    public TResult Selekt(T wert) => TResult.Round(Func(wert), AnzahlNkommastellen);
}
