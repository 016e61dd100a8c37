using System.Numerics;

namespace Melmeren;

public static partial class Itemsgruppen
{
    /// <summary>All three multiplied by <paramref name="faktor"/>.</summary>
    public static (T, T, T) Faktorisiert<T>(this (T, T, T) trio, T faktor) where T : INumber<T> => (trio.Item1 * faktor, trio.Item2 * faktor, trio.Item3 * faktor);
}
