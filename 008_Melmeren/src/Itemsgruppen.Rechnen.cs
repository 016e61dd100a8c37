using System.Globalization;
using System.Numerics;

namespace Melmeren;

// Conversions, ordering and products of number pairs and triples.
public static partial class Itemsgruppen
{
    /// <summary>Both items as <typeparamref name="TResult"/>.</summary>
    public static (TResult, TResult) OfType<T1, T2, TResult>(this (T1 item1, T2 item2) tup)
        where T1 : INumber<T1> where T2 : INumber<T2> where TResult : INumber<TResult>
        => (TResult.CreateChecked(tup.item1), TResult.CreateChecked(tup.item2));

    /// <summary>The three items as <typeparamref name="TResult"/>.</summary>
    public static (TResult, TResult, TResult) OfType<T1, T2, T3, TResult>(this (T1 item1, T2 item2, T3 item3) tup)
        where T1 : INumber<T1> where T2 : INumber<T2> where T3 : INumber<T3> where TResult : INumber<TResult>
        => (TResult.CreateChecked(tup.item1), TResult.CreateChecked(tup.item2), TResult.CreateChecked(tup.item3));

    public static T Produkt<T>(this (T, T) tup) where T : IMultiplyOperators<T, T, T> => tup.Item1 * tup.Item2;

    /// <summary>Which item is the smaller one: <see cref="BinaryNumSys.N0"/> for Item1 (also when equal), else <see cref="BinaryNumSys.N1"/>.</summary>
    public static BinaryNumSys MinItemindex<T>((T, T) tup) where T : INumber<T> => tup.Item1 <= tup.Item2 ? BinaryNumSys.N0 : BinaryNumSys.N1;

    /// <summary>The pair in ascending order.</summary>
    public static (T, T) Sortiert<T>((T, T) tup) where T : INumber<T> => tup.Item1 <= tup.Item2 ? tup : (tup.Item2, tup.Item1);

    /// <summary>The items in the invariant culture, separated by <paramref name="trenner"/>: "255,128,0".</summary>
    public static string ToDSV_EN<T>((T, T, T) tup, ReadOnlySpan<char> trenner) where T : IFormattable
        => string.Concat(tup.Item1.ToString(null, CultureInfo.InvariantCulture), trenner, tup.Item2.ToString(null, CultureInfo.InvariantCulture), trenner) + tup.Item3.ToString(null, CultureInfo.InvariantCulture);
}

public static partial class Itemsgruppen
{
    /// <summary>Both multiplied by <paramref name="faktor"/>.</summary>
    public static (T, T) Faktorisiert<T>(this (T, T) paar, T faktor) where T : INumber<T> => (paar.Item1 * faktor, paar.Item2 * faktor);

    /// <summary>Item2 / Item1 (the reciprocal of the pair's quotient).</summary>
    public static T QuotientReziproke<T>((T, T) tup) where T : INumber<T> => tup.Item2 / tup.Item1;
}
