using System.Diagnostics.CodeAnalysis;
using static System.Math;

namespace Melmeren;

/// <summary>
///     Ein realer Zahlenwirt, der es mehr lobnen als belobnen kann, ihn in einer postiven Funktion (wahlweise auch formal korrekt eine positiv semidefinite Funktion)
///     zu nutzen.
/// </summary>
internal readonly record struct PositivAlsAufgabenguenstig<T>(T Wert) where T : struct
{
	public override string ToString() => Wert.ToString();
}

/// <summary>
///     NaN oder Wert > 0; aufgabenguenstig als Absolutwert oder UnsignedKardinale
/// </summary>
public readonly record struct TasksguenstigeToleranz<T>(T Tolerance) where T : struct
{
	/// <summary>
	/// ConstantExpected only asks the analyzer to expect constants at call sites. The value is
	/// wrapped as given.
	/// </summary>
	public static implicit operator TasksguenstigeToleranz<T>([System.Diagnostics.CodeAnalysis.ConstantExpected] T t) => new(t);
}

/// <summary>
/// Wert == 0 -> Beschaffungssignalisation oder NaN oder irgendein echt negativer Wert -> Arbeitsbeschaffung
/// </summary>
public readonly record struct TasksunguenstigeToleranz<T>(T Tolerance) where T : struct
{
	/// <summary>
	/// Unlike TasksguenstigeToleranz, this conversion also accepts values computed at run time.
	/// </summary>
	public static implicit operator TasksunguenstigeToleranz<T>(T t) => new(t);
}
