using System.Globalization;
using System.Numerics;
using Microsoft.CodeAnalysis;

namespace Melmeren;

// Number helpers the callers use besides the basics: extremes of several values, signs, rounding
// to whole numbers, digits and fractional parts, and parsing out of separated values.
public static partial class Zahlen_
{
	public static T Min<T>(this T a, T b) where T : INumber<T> => T.Min(a, b);
	public static T Min<T>(T a, T b, T c) where T : INumber<T> => T.Min(T.Min(a, b), c);
	public static T Max<T>(T a, T b) where T : INumber<T> => T.Max(a, b);
	public static T Max<T>(T a, T b, T c) where T : INumber<T> => T.Max(T.Max(a, b), c);

	/// <summary>All three equal.</summary>
	public static bool Equal3<T>(T a, T b, T c) where T : IEquatable<T> => a.Equals(b) && b.Equals(c);

	/// <summary>True when exactly one of <paramref name="a"/> and <paramref name="b"/> equals <paramref name="wert"/>.</summary>
	public static bool EqualsOnlyOneOf<T>(T wert, T a, T b) where T : IEquatable<T> => wert.Equals(a) ^ wert.Equals(b);

	/// <summary>Equal to 0 within <paramref name="nullerweiterung"/>.</summary>
	public static bool EqualsApprox(this double wert, RechtsoffenIntervall01stelle<double> nullerweiterung) => Math.Abs(wert) <= nullerweiterung.Wert;

	/// <summary>True when the value lies between the two bounds (either order), both widened by <paramref name="absToleranz"/>.</summary>
	public static bool IsZwischenT<T>(this T wert, T grenze, T grenze_, T absToleranz) where T : INumber<T>
	{
		if (grenze > grenze_) (grenze, grenze_) = (grenze_, grenze);
		return wert + absToleranz >= grenze && wert - absToleranz <= grenze_;
	}

	/// <summary>The sign as -1, 0 or 1 of the value's type.</summary>
	public static T Sign<T>(T wert) where T : INumber<T> => T.CreateTruncating(T.Sign(wert));
	/// <summary>The sign as <see cref="Vorzeichen"/>.</summary>
	public static Vorzeichen Sign(this int wert) => (Vorzeichen)int.Sign(wert);
	/// <summary>The sign as -1 or 1; <paramref name="nullersatz"/> for 0.</summary>
	public static T Sign<T>(T wert, T nullersatz) where T : INumber<T> => T.IsZero(wert) ? nullersatz : T.CreateTruncating(T.Sign(wert));
	/// <summary>The sign as <see cref="Vorzeichen"/>; <paramref name="nullersatz"/> for 0.</summary>
	public static Vorzeichen Sign<T>(this T wert, Vorzeichen nullersatz) where T : INumber<T> => T.IsZero(wert) ? nullersatz : (Vorzeichen)T.Sign(wert);

	/// <summary>-1 for a negative value, otherwise 1 (a factor that never is 0).</summary>
	public static T AbsSign<T>(this T wert) where T : INumber<T> => T.IsNegative(wert) ? -T.One : T.One;

	public static int BitwiseComplement(int wert) => ~wert;

	public static double Ceiling(double wert) => Math.Ceiling(wert);
	public static int CeilingToInt(this double wert) => (int)Math.Ceiling(wert);

	/// <summary>√(a² + b²).</summary>
	public static T Hypotenuse<T>(T a, T b) where T : IRootFunctions<T> => T.Hypot(a, b);

	/// <summary>The spacing rounded as bar spacings are (<see cref="Flaechenbew.AbstandRunden{T}"/>).</summary>
	public static double AbstandRunden(this double abstand) => Flaechenbew.AbstandRunden(abstand);

	public static int CastToInt32(this float wert, double absWegVonNullAusrichtung = .5) => CastToInt32((double)wert, absWegVonNullAusrichtung);

	/// <summary>
	/// To the whole number type, after moving the value <paramref name="absWegVonNullAusrichtung"/> away from 0 and
	/// cutting off the fraction: with 0.5, 2.5 gives 3 and -2.5 gives -3; with 0, 2.9 gives 2.
	/// </summary>
	public static TZiel CastToIntegral<T, TZiel>(T wert, RechtsoffenIntervall01stelle<T> absWegVonNullAusrichtung)
		where T : IFloatingPointIeee754<T> where TZiel : IBinaryInteger<TZiel>
		=> TZiel.CreateChecked(T.Truncate(T.IsNegative(wert) ? wert - absWegVonNullAusrichtung.Wert : wert + absWegVonNullAusrichtung.Wert));

	/// <summary>The digits after the decimal point as whole number: 1.5 gives 5, 2.25 gives 25, 3 gives 0.</summary>
	public static TZiel FraktionsteilAs<T, TZiel>(this T wert) where T : IFloatingPoint<T> where TZiel : IBinaryInteger<TZiel>
	{
		var text = T.Abs(wert).ToString("R", CultureInfo.InvariantCulture);
		int punkt = text.IndexOf('.');
		return punkt < 0 ? TZiel.Zero : TZiel.Parse(text.AsSpan(punkt + 1), NumberStyles.None, CultureInfo.InvariantCulture);
	}

	/// <summary>All digits of the value, the decimal point left out: 3.25 gives 325, 12 gives 12.</summary>
	public static TZiel Ziffern<T, TZiel>(T wert) where T : IFloatingPoint<T> where TZiel : IBinaryInteger<TZiel>
	{
		var text = T.Abs(wert).ToString("R", CultureInfo.InvariantCulture).Replace(".", "");
		return TZiel.Parse(text, NumberStyles.None, CultureInfo.InvariantCulture);
	}

	/// <summary>The first number of a <paramref name="trenner"/>-separated list from <paramref name="startindex"/> on, with the range it covers.</summary>
	public static Optional<(T Wert, Indexoffset Bereich)> AnyParsedInZahlenChSV<T>(this ReadOnlySpan<char> text, int startindex, char trenner) where T : INumberBase<T>
	{
		int anfang = startindex;
		// Separators and any characters before the number (such as the "$" of a "$10" line prefix) are passed over.
		while (anfang < text.Length && (text[anfang] == trenner || !(char.IsAsciiDigit(text[anfang]) || text[anfang] is '-' or '+'))) anfang++;
		if (anfang >= text.Length) return default;
		int ende = text[anfang..].IndexOf(trenner);
		int laenge = ende < 0 ? text.Length - anfang : ende;
		return text.Slice(anfang, laenge).TryParse(out T wert) ? new((wert, new Indexoffset(anfang, laenge))) : default;
	}

	/// <summary>Rounded to <paramref name="nachkommastellen"/> decimals (halves away from 0) and written with the invariant culture.</summary>
	public static string ToStringEN<T>(this T wert, byte nachkommastellen) where T : IFloatingPoint<T> => ToStringEN(wert, nachkommastellen, MidpointRounding.AwayFromZero);
	public static string ToStringEN<T>(this T wert, byte nachkommastellen, MidpointRounding rundung) where T : IFloatingPoint<T> => T.Round(wert, nachkommastellen, rundung).ToStringEN();

	/// <summary>Item1 / Item2 as <typeparamref name="TZiel"/>.</summary>
	public static TZiel Quotient<T, TZiel>(this (T, T) paar) where T : INumber<T> where TZiel : INumber<TZiel>
		=> TZiel.CreateChecked(paar.Item1) / TZiel.CreateChecked(paar.Item2);

	/// <summary>NaN, or not positive (≤ 0).</summary>
	public static bool IsNaNOrNpositivN<T>(this T wert) where T : INumberBase<T> => T.IsNaN(wert) || !T.IsPositive(wert) || T.IsZero(wert);
}

public static partial class Zahlen_
{
	/// <summary>
	/// Number of digits after the decimal point of the value as shortest round-trip text, after rounding to
	/// <paramref name="rundung"/> decimals when given. Without exponent notation (<c>Item1</c> false) an exponent is
	/// written out: 1.5E-05 has 6. At most <paramref name="maxAnzahl"/> when given.
	/// </summary>
	public static Anzahl<short> ZiffernanzahlDerFraktionIn<T, TRundung>(T wert, (bool, Bool) exponentenschreibweise, ref Optional<Anzahl<byte>> maxAnzahl, ref Optional<TRundung> rundung)
		where T : IFloatingPointIeee754<T> where TRundung : IBinaryInteger<TRundung>
	{
		if (!T.IsFinite(wert)) return Anzahl<short>.NewUnchecked(0);
		if (rundung.HasValue) wert = T.Round(wert, int.CreateSaturating(rundung.Value), MidpointRounding.AwayFromZero);
		var text = T.Abs(wert).ToString("R", CultureInfo.InvariantCulture);
		int e = text.IndexOfAny('E', 'e');
		int exponent = e < 0 ? 0 : int.Parse(text.AsSpan(e + 1), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
		var mantisse = e < 0 ? text.AsSpan() : text.AsSpan(0, e);
		int punkt = mantisse.IndexOf('.');
		int anzahl = punkt < 0 ? 0 : mantisse.Length - punkt - 1;
		if (!exponentenschreibweise.Item1) anzahl = Math.Max(0, anzahl - exponent);
		if (maxAnzahl.HasValue) anzahl = Math.Min(anzahl, maxAnzahl.Value.Wert);
		return Anzahl<short>.NewUnchecked((short)anzahl);
	}
}

public static partial class Zahlen_
{
	/// <summary>Rounded (halves as <paramref name="rundung"/> says) and written with the invariant culture into the buffer.</summary>
	public static Span<char> ToSpanEN<T>(this T wert, byte nachkommastellen, Span<char> puffer, MidpointRounding rundung = MidpointRounding.AwayFromZero) where T : IFloatingPoint<T>
		=> T.Round(wert, nachkommastellen, rundung).ToSpanEN(puffer);

	/// <summary>The number with <paramref name="vorkommazahl"/> before and <paramref name="nachkommazahl"/> after the point; NaN if that doesn't parse.</summary>
	public static T New<T>(int vorkommazahl, int nachkommazahl) where T : IFloatingPointIeee754<T> => New(vorkommazahl, nachkommazahl, T.NaN);

	/// <summary>Rounded down (towards -∞) to <paramref name="dezimal"/> decimals: 1.209 gives 1.20, -1.201 gives -1.21.</summary>
	public static T Abgerundet<T>(this T wert, byte dezimal) where T : IFloatingPoint<T>
	{
		var einheit = T.CreateChecked(Math.Pow(10, dezimal));
		return T.Floor(wert * einheit) / einheit;
	}
}

public static partial class Zahlen_
{
	/// <summary>Rounded to <paramref name="nachkommastellen"/> decimals (halves to even, as <see cref="Math.Round(double, int)"/>).</summary>
	public static T Round<T>(this T wert, int nachkommastellen) where T : IFloatingPoint<T> => T.Round(wert, nachkommastellen);
	public static bool IsNaN<T>(this T wert) where T : IFloatingPointIeee754<T> => T.IsNaN(wert);
}
