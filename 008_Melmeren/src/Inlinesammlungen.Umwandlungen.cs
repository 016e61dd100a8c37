using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melmeren;

public static partial class InlineArrays_
{
	/// <summary><paramref name="erstes"/> followed by the three values.</summary>
	public static InlineArray4<T> Voranstellen<T>(this InlineArray3<T> sammlung, T erstes) => _Inlinesammlungsausdruecke.Create4(erstes, sammlung[0], sammlung[1], sammlung[2]);

	public static (T, T, T, T) Tuple<T>(this InlineArray4<T> sammlung) => (sammlung[0], sammlung[1], sammlung[2], sammlung[3]);

	/// <summary>The first (up to) four items; missing slots stay default.</summary>
	public static InlineArray4<T> Bis4Extrahieren<T>(this T[] items)
	{
		var r = new InlineArray4<T>();
		items.AsSpan(0, Math.Min(4, items.Length)).CopyTo(r);
		return r;
	}

	extension<T>(ref InlineArray3<T> sammlung)
	{
		public Span<T> AsSpan() => MemoryMarshal.CreateSpan(ref sammlung[0], 3);
	}

	/// <summary>Fills <paramref name="ziel"/> with start, start + schritt, start + 2·schritt, ...</summary>
	public static void WerteSetzen<T>(this Span<T> ziel, T start, T schritt) where T : IAdditionOperators<T, T, T>
	{
		for (int i = 0; i < ziel.Length; i++, start += schritt) ziel[i] = start;
	}

	/// <summary>Sets every slot of every collection in <paramref name="ziel"/> to <paramref name="wert"/>.</summary>
	public static void WerteSetzen<T>(this Span<InlineSammlung4<T>> ziel, T wert)
	{
		for (int i = 0; i < ziel.Length; i++) ziel[i].WerteSetzen(wert);
	}
}
