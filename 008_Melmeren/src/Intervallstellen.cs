using System.Numerics;

namespace Melmeren;

// The members the structs of SelbsterstelltesIntervall.cs use but do not declare: the lower bound
// Min of their interval (New_Checked clamps into [Min, Max]) and the product of two positions,
// which they declare through IMultiplyOperators.

public readonly partial struct Vorzeichensoffenintervallstelle<T>
{
	/// <summary>The interval is open on both sides around 0, so its lower bound mirrors <see cref="Max" />.</summary>
	public static T Min => -Max;

	public static Vorzeichensoffenintervallstelle<T> operator *(Vorzeichensoffenintervallstelle<T> a, Vorzeichensoffenintervallstelle<T> b) => new(a.Wert * b.Wert);
}

public readonly partial struct RechtsoffenIntervall01stelle<T>
{
	/// <summary>The interval is closed at 0.</summary>
	public static T Min => T.Zero;

	public static RechtsoffenIntervall01stelle<T> operator *(RechtsoffenIntervall01stelle<T> a, RechtsoffenIntervall01stelle<T> b) => new(a.Wert * b.Wert);
}

public readonly partial struct Vorzeichensoffenintervallstelle<T>
{
	/// <summary>The magnitude as upper bound of a zero range.</summary>
	public Nullbereichsobergrenze<T> AbsNullbereich() => new(T.Abs(Wert));

	public static implicit operator Vorzeichensoffenintervallstelle<T>(TasksguenstigeToleranz<Nullbereichsobergrenze<T>> toleranz) => new(toleranz.Tolerance.Wert);
}

public readonly partial struct RechtsoffenIntervall01stelle<T>
{
	/// <summary>The usual small tolerance (<see cref="Zahlen_.VernuenftigesEpsilonDBL"/>).</summary>
	public static RechtsoffenIntervall01stelle<T> VernuenftigesEpsilon => new(T.CreateChecked(Zahlen_.VernuenftigesEpsilonDBL));
}
