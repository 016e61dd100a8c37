using System.Numerics;

namespace Melmeren;

public static partial class Enum_
{
	/// <summary>The negated sign as number: Positiv gives -1, Negativ 1, Null 0.</summary>
	public static T Negiert<T>(Vorzeichen instanz) where T : INumber<T> => -T.CreateTruncating((sbyte)instanz);
}

public static partial class Enum_
{
	/// <summary>The standard's name (A, B, Arch, ...).</summary>
	public static Zeichenfolge ToZeichenfolge(this Papierstandard standard) => new(standard.ToString());
}
