using System.Runtime.CompilerServices;

namespace Melmeren;

public static partial class InlineArrays_
{
	/// <summary><paramref name="erstes"/> followed by the four values.</summary>
	public static InlineSammlung5<T> Voranstellen<T>(this InlineSammlung4<T> sammlung, T erstes) => [erstes, sammlung[0], sammlung[1], sammlung[2], sammlung[3]];

	/// <summary>The nine values as a span over the array itself.</summary>
	public static Span<T> AsSpan<T>(this ref InlineArray9<T> feld) => feld;
}
