using System.Collections;
using System.Numerics;

namespace Melmeren;

/// <summary>
/// A count of items. Only values of zero and above count as valid (<see cref="IsValid(T)" />).
/// Converts both ways with the plain number, so counts add and multiply like numbers.
/// </summary>
public readonly record struct Anzahl<T>(T Wert) : IComparable<Anzahl<T>>, IMultiplyOperators<Anzahl<T>, Anzahl<T>, Anzahl<T>>
	where T : IBinaryInteger<T>
{
	public static bool IsValid(T wert) => wert >= T.Zero;

	/// <summary>Throws <see cref="ArgumentOutOfRangeException" /> for a negative count.</summary>
	public static Anzahl<T> New(T wert) => IsValid(wert) ? new(wert) : throw new ArgumentOutOfRangeException(nameof(wert), wert, null);

	/// <summary>The number of items of <paramref name="sammlung" />.</summary>
	public static Anzahl<T> New<TItem>(ICollection<TItem> sammlung) => new(T.CreateChecked(sammlung.Count));

	/// <summary>Takes the value as it is, without the check of <see cref="New(T)" />.</summary>
	public static Anzahl<T> NewUnchecked(T wert) => new(wert);

	public static Anzahl<T> Eins() => new(T.One);

	public Anzahl<TZiel> OfType<TZiel>() where TZiel : IBinaryInteger<TZiel> => new(TZiel.CreateChecked(Wert));

	public int CompareTo(Anzahl<T> other) => Wert.CompareTo(other.Wert);

	public static implicit operator T(Anzahl<T> anzahl) => anzahl.Wert;
	public static implicit operator Anzahl<T>(T wert) => new(wert);
	public static Anzahl<T> operator +(Anzahl<T> a, Anzahl<T> b) => new(a.Wert + b.Wert);
	public static Anzahl<T> operator -(Anzahl<T> a, Anzahl<T> b) => new(a.Wert - b.Wert);
	public static Anzahl<T> operator *(Anzahl<T> a, Anzahl<T> b) => new(a.Wert * b.Wert);
	public static bool operator <(Anzahl<T> a, Anzahl<T> b) => a.Wert < b.Wert;
	public static bool operator >(Anzahl<T> a, Anzahl<T> b) => a.Wert > b.Wert;
	public static bool operator <=(Anzahl<T> a, Anzahl<T> b) => a.Wert <= b.Wert;
	public static bool operator >=(Anzahl<T> a, Anzahl<T> b) => a.Wert >= b.Wert;

	public override string ToString() => Wert.ToString();
}

/// <summary>Counts as int, the usual case of <see cref="Anzahl{T}" />.</summary>
public static class Anzahl
{
	public static bool IsValid(int wert) => Anzahl<int>.IsValid(wert);
	public static Anzahl<int> New(int wert) => Anzahl<int>.New(wert);
	public static Anzahl<int> NewUnchecked(int wert) => Anzahl<int>.NewUnchecked(wert);
	public static Anzahl<int> Eins() => Anzahl<int>.Eins();
}

/// <summary>
/// A factor to multiply a value with. A missing factor (null) is taken as invalid, so
/// <c>(double)faktor</c> gives NaN for it.
/// </summary>
public sealed record Faktor<T>(T Wert)
	where T : INumber<T>
{
	public static Faktor<T> Zero { get; } = new(T.Zero);

	public static implicit operator Faktor<T>(T wert) => new(wert);
	public static explicit operator T(Faktor<T> faktor) => faktor is null ? T.CreateSaturating(double.NaN) : faktor.Wert;
	public static T operator *(T wert, Faktor<T> faktor) => wert * faktor.Wert;
	public static T operator *(Faktor<T> faktor, T wert) => faktor.Wert * wert;
	public static bool operator <(T wert, Faktor<T> faktor) => wert < faktor.Wert;
	public static bool operator >(T wert, Faktor<T> faktor) => wert > faktor.Wert;

	public override string ToString() => Wert.ToString();
}

/// <summary>Scale factors along X and Y.</summary>
public readonly record struct Skalierfaktor<T>(T X, T Y)
	where T : INumber<T>;

/// <summary>
/// Factor of a drawing: the drawing scale times the factor of the units (e.g. mm to inch);
/// <see cref="Produktwert" /> is the product of both.
/// </summary>
public readonly record struct Grafikfaktor<T>(T Skalierung, T Einheiten)
	where T : INumber<T>
{
	public T Produktwert => Skalierung * Einheiten;

	public static implicit operator T(Grafikfaktor<T> faktor) => faktor.Produktwert;
}

/// <summary>A power <see cref="Basis" /> to the <see cref="Exponent" />; base 0 marks an invalid power.</summary>
public readonly record struct Potenz<T>(T Basis, T Exponent)
	where T : INumber<T>
{
	/// <summary>10^0 = 1.</summary>
	public static Potenz<T> Identitaet { get; } = new(T.CreateChecked(10), T.Zero);

	public static Potenz<T> DefaultUngueltig() => new(T.Zero, T.Zero);

	public bool IsUngueltig() => Basis == T.Zero;
}

/// <summary>
/// A value that is either given (<see cref="NachBerechnung" /> false) or left to be calculated
/// by the program (<see cref="NachBerechnung" /> true, e.g. "auto" lap lengths).
/// </summary>
public readonly record struct Zahlwertangabe<T>
	where T : INumber<T>
{
	public T Wert { get; }
	public bool NachBerechnung { get; }

	public Zahlwertangabe(bool nachBerechnung, T wert)
	{
		NachBerechnung = nachBerechnung;
		Wert = wert;
	}

	public Zahlwertangabe(T wert, bool nachBerechnung) : this(nachBerechnung, wert) { }

	/// <summary>A given value.</summary>
	public Zahlwertangabe(T wert) : this(false, wert) { }

	/// <summary>The given value applies (it is not to be calculated).</summary>
	public bool IsAnwendbar() => !NachBerechnung;

	/// <summary>The given value applies and is not <paramref name="ausgenommen"/> (e.g. 0 for "no length").</summary>
	public bool IsAnwendbar(T ausgenommen) => !NachBerechnung && Wert != ausgenommen;

	public static Zahlwertangabe<T> operator +(Zahlwertangabe<T> angabe, T summand) => new(angabe.NachBerechnung, angabe.Wert + summand);
	public static Zahlwertangabe<T> operator *(Zahlwertangabe<T> angabe, T faktor) => new(angabe.NachBerechnung, angabe.Wert * faktor);
}

/// <summary>A position in the unit interval [0, 1], e.g. a share of a length.</summary>
public readonly record struct Intervall01stelle<T>(T Wert) : IEinheitsintervallstelle<Intervall01stelle<T>, T>
	where T : IFloatingPoint<T>
{
	/// <summary>Clamps the value into [0, 1].</summary>
	public static Intervall01stelle<T> New_Checked(T wert) => new(T.Clamp(wert, T.Zero, T.One));

	public static explicit operator Intervall01stelle<T>(T wert) => new(wert);
	public static implicit operator T(Intervall01stelle<T> stelle) => stelle.Wert;
}

/// <summary>A position in the interval [-1, 1] whose sign tells the side (e.g. an offset from the middle as share of the half length).</summary>
public readonly record struct VorzeichensintervallStelle<T>(T Wert) : IEinheitsintervallstelle<VorzeichensintervallStelle<T>, T>
	where T : IFloatingPoint<T>
{
	/// <summary>Clamps the value into [-1, 1].</summary>
	public static VorzeichensintervallStelle<T> New_Checked(T wert) => new(T.Clamp(wert, T.NegativeOne, T.One));

	/// <summary>The value as option: none when it is 0, NaN or the default.</summary>
	public Microsoft.CodeAnalysis.Optional<VorzeichensintervallStelle<T>> OptionInstanz
		=> T.IsNaN(Wert) || T.IsZero(Wert) ? default : new(this);

	public static explicit operator VorzeichensintervallStelle<T>(T wert) => new(wert);
	public static implicit operator T(VorzeichensintervallStelle<T> stelle) => stelle.Wert;
}

/// <summary>A value that may be missing, marked by NaN (<see cref="Defaultinstanz" />).</summary>
public readonly record struct AngabewertOrNaN<T>(T Wert)
	where T : IFloatingPointIeee754<T>
{
	public static AngabewertOrNaN<T> Defaultinstanz { get; } = new(T.NaN);

	public bool IsNaN => T.IsNaN(Wert);

	public string ToStringEN() => Wert.ToString(null, System.Globalization.CultureInfo.InvariantCulture);

	public static implicit operator T(AngabewertOrNaN<T> angabe) => angabe.Wert;
}

/// <summary>The usual <see cref="AngabewertOrNaN{T}" /> of double.</summary>
public static class AngabewertOrNaN
{
	public static AngabewertOrNaN<double> Defaultinstanz => AngabewertOrNaN<double>.Defaultinstanz;
}
