namespace Melmeren;

public readonly partial record struct Toleranzschwelle<T>
{
    /// <summary>A lower limit: values from <paramref name="grenze"/> less <paramref name="toleranz"/> on pass.</summary>
    public static Toleranzschwelle<T> Untergrenze(T grenze, T toleranz) => new(grenze - toleranz, toleranz);

    /// <summary>
    /// True when <paramref name="wert"/> lies below <see cref="Schwelle"/>; <paramref name="gleichNull"/> tells whether it is 0
    /// within <see cref="AngewendeteToleranz"/>.
    /// </summary>
    public bool IsUnterschritten(T wert, out bool gleichNull)
    {
        gleichNull = T.Abs(wert) <= AngewendeteToleranz;
        return wert < Schwelle;
    }
}
