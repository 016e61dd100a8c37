using System.Numerics;
using System.Runtime.InteropServices;

namespace Melmeren;

public static partial class CollectionExts
{
	/// <summary>The sum of the selected values of the list's items.</summary>
	public static TSum SumBy<T, TSum>(this List<T> liste, Func<T, TSum> selektor) where TSum : INumberBase<TSum>
		=> SumBy((ReadOnlySpan<T>)CollectionsMarshal.AsSpan(liste), selektor);

	/// <summary>True for no list or one with fewer than <paramref name="mindestanzahl"/> items.</summary>
	public static bool IsNullOrNotEnough<T>(this List<T> liste, int mindestanzahl) => liste is null || liste.Count < mindestanzahl;
}
