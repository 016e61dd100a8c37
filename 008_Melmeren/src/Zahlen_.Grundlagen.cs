using System.Runtime.CompilerServices;
using System.Globalization;
using System.Numerics;

namespace Melmeren;

// Basic number rules that the rest of Zahlen_ and its callers use: approximate comparison, ranges,
// rounding, parsing (invariant, with ',' read as decimal point) and formatting into buffers.
public static partial class Zahlen_
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool EqualsApprox<T>(this T wert, T vergleich, T absToleranz) where T : INumber<T> => T.Abs(wert - vergleich) <= absToleranz;

	/// <summary>True when the value lies between the two bounds, bounds included, in either order.</summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsZwischenT<T>(this T wert, T grenze, T grenze_) where T : INumber<T>
		=> grenze <= grenze_ ? wert >= grenze && wert <= grenze_ : wert >= grenze_ && wert <= grenze;

	public static T Clamp<T>(this T wert, T min, T max) where T : INumber<T> => T.Clamp(wert, min, max);

	public static T Quadrat<T>(this T wert) where T : INumber<T> => wert * wert;

	public static T Abs<T>(this T wert) where T : INumber<T> => T.Abs(wert);

	/// <summary>The magnitude, with the sign (-1, 0 or 1) as out value.</summary>
	public static T Abs<T>(T wert, out int vorzeichen) where T : INumber<T>
	{
		vorzeichen = T.Sign(wert);
		return T.Abs(wert);
	}

	public static bool IsGerade<T>(this T wert) where T : IBinaryInteger<T> => T.IsEvenInteger(wert);
	public static bool IsUngerade<T>(this T wert) where T : IBinaryInteger<T> => T.IsOddInteger(wert);
	public static bool IsGanzzahl<T>(this T wert) where T : INumber<T> => T.IsInteger(wert);

	/// <summary>The fractional part, with the sign of the value: 2.75 gives 0.75, -2.75 gives -0.75.</summary>
	public static double FraktionIn(this double wert) => wert - Math.Truncate(wert);

	/// <summary>One unit of the given decimal place: 2 gives 0.01.</summary>
	public static T DezimalstelleEinheit<T>(byte dezimalstellen) where T : IFloatingPoint<T> => T.CreateChecked(Math.Pow(10, -dezimalstellen));

	/// <summary>The largest value below 1.</summary>
	public static T DarstellbarerWertKleinerAls1<T>() where T : IFloatingPointIeee754<T> => T.BitDecrement(T.One);

	/// <summary>Rounded to <paramref name="nachkommastellen" /> decimals, halves away from zero unless told otherwise.</summary>
	public static T Gerundet<T>(this T wert, byte nachkommastellen = 0, MidpointRounding modus = MidpointRounding.AwayFromZero) where T : IFloatingPoint<T>
		=> T.Round(wert, nachkommastellen, modus);

	/// <summary>Rounded up to <paramref name="dezimal" /> decimals, away from zero: 1.201 gives 1.21, -1.201 gives -1.21.</summary>
	public static T Aufgerundet<T>(this T wert, byte dezimal, Aufrundungsstrategie strategie = Aufrundungsstrategie.AwayFromZero) where T : IFloatingPoint<T>
	{
		var einheit = T.CreateChecked(Math.Pow(10, dezimal));
		var betrag = T.Ceiling(T.Abs(wert) * einheit) / einheit;
		return T.IsNegative(wert) ? -betrag : betrag;
	}

	/// <summary>
	/// The nearest member of the sequence 0, schritt, 2·schritt … above (or, with
	/// <paramref name="aufwaerts" /> false, below) the value: 230 with 100 gives 300 (200).
	/// </summary>
	public static T GerundetAufNxtArithmFolger<T>(this T wert, T schritt, bool aufwaerts = true) where T : IFloatingPoint<T>
		=> T.IsZero(schritt) ? wert : (aufwaerts ? T.Ceiling(wert / schritt) : T.Floor(wert / schritt)) * schritt;

	/// <inheritdoc cref="GerundetAufNxtArithmFolger{T}(T, T, bool)" />
	/// <remarks>With a whole-number step the result is a whole number; a step of 0 cuts off the fraction.</remarks>
	public static int GerundetAufNxtArithmFolger<T>(this T wert, int schritt, bool aufwaerts = true) where T : IFloatingPoint<T>
		=> int.CreateChecked(GerundetAufNxtArithmFolger(wert, T.CreateChecked(schritt), aufwaerts));

	/// <summary>Linear interpolation from <paramref name="von" /> (0) to <paramref name="bis" /> (1).</summary>
	public static T Lerp<T>(T von, T bis, VorzeichensintervallStelle<T> anteil) where T : IFloatingPoint<T> => von + (bis - von) * anteil.Wert;

	/// <summary>basis^exponent by repeated squaring.</summary>
	public static TResult Pow<TBasis, TExponent, TResult>(TBasis basis, TExponent exponent)
		where TBasis : IBinaryInteger<TBasis> where TExponent : IBinaryInteger<TExponent> where TResult : INumber<TResult>
	{
		TResult ergebnis = TResult.One, faktor = TResult.CreateChecked(basis);
		for (var e = exponent; e > TExponent.Zero; e >>= 1)
		{
			if (TExponent.IsOddInteger(e)) ergebnis *= faktor;
			faktor *= faktor;
		}
		return ergebnis;
	}

	#region Parsen

	public static bool TryParse<T>(string text, out T wert) where T : INumberBase<T> => TryParse(text.AsSpan(), out wert);

	public static bool TryParse<T>(this Span<char> text, out T wert) where T : INumberBase<T> => TryParse((ReadOnlySpan<char>)text, out wert);

	/// <summary>Reads a number with the invariant culture; a ',' counts as decimal point.</summary>
	public static bool TryParse<T>(this ReadOnlySpan<char> text, out T wert) where T : INumberBase<T>
	{
		text = text.Trim();
		Span<char> puffer = text.Length <= 64 ? stackalloc char[text.Length] : new char[text.Length];
		text.CopyTo(puffer);
		puffer.Replace(',', '.');
		return T.TryParse(puffer, NumberStyles.Float, CultureInfo.InvariantCulture, out wert);
	}

	/// <summary>Reads two numbers separated by <paramref name="trennzeichen" />.</summary>
	public static bool TryParse<T>(string text, out (T, T) werte, ReadOnlySpan<char> trennzeichen) where T : INumberBase<T>
	{
		werte = default;
		var teile = (text ?? string.Empty).Split(trennzeichen.ToString());
		if (teile.Length != 2 || !TryParse(teile[0], out T a) || !TryParse(teile[1], out T b)) return false;
		werte = (a, b);
		return true;
	}

	/// <summary>Reads three numbers separated by <paramref name="trennzeichen" />.</summary>
	public static bool TryParse<T>(this ReadOnlySpan<char> text, out (T, T, T) werte, ReadOnlySpan<char> trennzeichen) where T : INumberBase<T>
	{
		werte = default;
		var teile = text.ToString().Split(trennzeichen.ToString());
		if (teile.Length != 3 || !TryParse(teile[0], out T a) || !TryParse(teile[1], out T b) || !TryParse(teile[2], out T c)) return false;
		werte = (a, b, c);
		return true;
	}

	/// <summary>Reads a whole number (invariant, leading sign allowed).</summary>
	public static bool TryParseGanzzahl<T>(string text, out T zahl) where T : IBinaryInteger<T>
		=> T.TryParse((text ?? string.Empty).AsSpan().Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out zahl);

	/// <summary>The whole number in the text, or <paramref name="defaultwert" />.</summary>
	public static T ParseGanzzahl<T>(this string text, T defaultwert = default) where T : IBinaryInteger<T> => TryParseGanzzahl(text, out T zahl) ? zahl : defaultwert;
	/// <inheritdoc cref="ParseGanzzahl{T}(string, T)" />
	public static T ParseGanzzahl<T>(this ReadOnlySpan<char> text, T defaultwert = default) where T : IBinaryInteger<T>
		=> T.TryParse(text.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out T zahl) ? zahl : defaultwert;

	#endregion
}
