namespace Melmeren;

/// <summary>Ein Objekt, das sich selbst als Instanz seines Typs kopiert.</summary>
public interface ICloneable<out T>
{
    T Clone();
}

/// <summary>Alles, was einen 2D-<see cref="Punkt"/> trägt (Punkt, Punkt_Index, Punkt_Bool).</summary>
public interface IPunkt
{
    Punkt Point { get; }
}

/// <summary>Kennzeichnet Geraden bzw. Richtungen (Linie, Vektor, Geradengleichung).</summary>
public interface IGerade
{
}

/// <summary>Eine Linie, die auf Parallelität zu ihresgleichen geprüft werden kann.</summary>
public interface ILinie<T> : IComparable<T> where T : ILinie<T>
{
    bool IsParallelTo(in T linie2, HexadezNumSys dezimal = HexadezNumSys.N2);
}

/// <summary>2D-Koordinatentyp, der sich aus X und Y erzeugen lässt.</summary>
public interface IKoordNew<T> where T : IKoordNew<T>
{
    static abstract T New(double x, double y);
}

/// <summary>Wie <see cref="Func{T, TResult}"/>, mit dem Argument als <c>in</c>-Parameter (große Structs ohne Kopie).</summary>
public delegate TResult InFunc<T, out TResult>(in T arg);
