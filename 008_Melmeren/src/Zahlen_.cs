/*
 * Collects numeric constants and stateless helpers in the static partial class Zahlen_. The
 * constants cover digit widths of the integer types and per-type limits for Half, float, double
 * and decimal, such as significand digits, exponent magnitudes, rounding digits and text lengths.
 * Generic selector methods map a type argument T onto these constants. The helpers check ranges
 * after converting to double, round, truncate and format into caller-supplied buffers with the
 * invariant number format, and scan digits out of character spans. AnyParsed calls
 * IstVorzeichenVorZiffer and then ZiffernfolgeParsed, and New writes text with ToSpan_Invariant
 * and then parses it back. The only shared state is the read-only frozen set
 * Gleitkommazahlzeichen.
 */
using Microsoft.CodeAnalysis;
using System.Collections.Frozen;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime;
using System.Runtime.CompilerServices;

namespace Melmeren;

#region rt Zahlen
public static partial class Zahlen_
{
	/// <summary>
	/// Sign factors that callers multiply by to give a value a sign.
	/// </summary>
	public const sbyte Minus = -1, Plus = 1;
	public const byte Zero = (byte)INT.Zero,
						One = (byte)INT.One;

	/// <summary>
	/// _ mit 1Bit 1. BitFlag, 2Bit 2. BitFlag (Nicht 00) usw.
	/// </summary>
	public const byte DefaultungueltigesBitflag = 0;

	/// <summary>
	/// Sentinel values in the signed ranges, with Sondernummer as a positive nine-digit
	/// counterpart.
	/// </summary>
	public const short SonderInt16 = -12_345;
	public const int SonderInt = -1_234_567_890,
					Sondernummer = 999_999_999;

	/// <summary>
	/// One sign character plus 19 digits, because long.MinValue has 19 digits; the other widths
	/// below follow the same pattern, and the sbyte width is 6 - 2 = 4, enough for "-128".
	/// </summary>
	public const byte MaxZeichenlaengeLong = (byte)(1 + 19);
	/// <summary>
	/// int.MinValue==-2'147'483'648 (Alternativ benutzen: Sondernummer und SonderInt)
	/// </summary>
	public const byte MaxZeichenlaengeInt = (byte)(1 + 10);
	/// <summary>
	/// short.MinValue==-32'768
	/// </summary>
	public const byte MaxZeichenlaengeInt16 = (byte)(1 + 5);
	/// <summary>
	/// sbyte.MinValue==-128
	/// </summary>
	public const byte MaxZeichenlaenge_sByte = (byte)(MaxZeichenlaengeInt16 - 2);


	/// <summary>
	/// Significant decimal digits per floating type: Genau counts digits that always survive a
	/// round trip, Ggf and Ungenau add one or two digits that may be inexact.
	/// </summary>
	internal const byte HLF_MaxSignifikandGenau = 3;
	internal const byte HLF_MaxSignifikandGgf = 4;
	internal const byte FLT_MaxSignifikandGenau = 6;
	internal const byte FLT_MaxSignifikandGgf = (byte)(FLT_MaxSignifikandGenau + 1);
	internal const byte FLT_MaxSignifikandUngenau = (byte)(FLT_MaxSignifikandGenau + 2);
	internal const byte DBL_MaxSignifikandGenau = 15;
	internal const byte DBL_MaxSignifikandGgf = (byte)(DBL_MaxSignifikandGenau + 1);
	internal const byte DBL_MaxSignifikandUngenau = (byte)(DBL_MaxSignifikandGenau + 2);
	internal const byte DCM_MaxSignifikandGenau = 28;
	internal const byte DCM_MaxSignifikandGgf = (byte)(DCM_MaxSignifikandGenau + 1);


	/// <summary>
	/// Largest decimal exponent magnitude per type, each paired with that value plus one as the
	/// digit count a magnitude can need when written without E notation.
	/// </summary>
	[Ermittlung("Epsilon")]
	internal const byte HLF_MaxExponentenbetrag = 8;
	[Ermittlung("Epsilon")]
	internal const byte HLF_MaxBetragszifferanzahlAusNotationE = (byte)(HLF_MaxExponentenbetrag + 1);
	[Ermittlung("Epsilon")]
	internal const byte FLT_MaxExponentenbetrag = 45;
	[Ermittlung("Epsilon")]
	internal const byte FLT_MaxBetragszifferanzahlAusNotationE = (byte)(FLT_MaxExponentenbetrag + 1);
	[Ermittlung("Epsilon")]
	internal const ushort DBL_MaxExponentenbetrag = 324;
	[Ermittlung("Epsilon")]
	internal const ushort DBL_MaxBetragszifferanzahlAusNotationE = (ushort)(DBL_MaxExponentenbetrag + 1);
	[Ermittlung("DCM_MaxSignifikandGenau")]
	internal const byte DCM_MaxExponentenbetrag = DCM_MaxSignifikandGenau;
	[Ermittlung("DCM_MaxSignifikandGenau")]
	internal const byte DCM_MaxBetragszifferanzahlAusNotationE = (byte)(DCM_MaxExponentenbetrag + 1);


	/// <summary>
	/// 2^53 = 9,007,199,254,740,992; double's 53-bit significand holds every integer up to this
	/// magnitude exactly.
	/// </summary>
	internal const long DBL_MaxDarstellbarerIntegralwertGenau = (1L << 53);


	/// <summary>
	/// Rounding digit limits per type, given both as a plain count and as the matching
	/// HexadezNumSys member for APIs that take the enum.
	/// </summary>
	public const byte HLF_MaxRundungsNkommastellen = 3;
	public const HexadezNumSys HLF_MaxRundungsNachkommast = HexadezNumSys.N3;
	public const byte FLT_MaxRundungsNkommastellen = 6;
	public const HexadezNumSys FLT_MaxRundungsNachkommast = HexadezNumSys.N6;
	public const byte DBL_MaxRundungsNkommastellen = 15;
	public const HexadezNumSys DBL_MaxRundungsNachkommast = HexadezNumSys.N15;
	public const byte DCM_MaxRundungsNkommastellen = 28;


	/// <summary>
	/// Text lengths per floating type used to size buffers; CircaMaxZeichenlaenge and
	/// VernuenftigeMaxZeichenanzahl pick from these.
	/// </summary>
	internal const byte VernuenftigeMaxZeichenanzahlHLF = 10;
	public const byte VernuenftigeMaxZeichenanzahlFLT = 18,
	VernuenftigeMaxZeichenanzahlDBL = 36;
	internal const byte VernuenftigeMaxZeichenanzahlDCM = 30;


	/// <summary>
	/// System-Epsilon = 1.1920929E-07 ist <b>nicht</b> zu empfehlen.
	/// </summary>
	[Ermittlung("DezimalstelleEinheit, siehe auch FLT_MaxSignifikandGenau und _VernuenftigeMaxSignifikandInHochpraeziseIngenieurwissenschaft.")]
	public const float VernuenftigesEpsilon = 1e-6f;
	/// <summary>
	/// Same tolerance as the float constant above, kept as a double so double comparisons need no
	/// conversion.
	/// </summary>
	public const double VernuenftigesEpsilonDBL = 1e-6d;
	/// <summary>
	/// siehe <b>CharExts.ZuErsetzendesKommazeichen</b>
	/// </summary>
	public const char ZuErsetzendesDezimaltrennzeichen = ',';

	/// <summary>
	/// 0° Rotation. Übertragbares Tag
	/// </summary>
	internal const byte Drehungsidentitaet = 0;
	/// <summary>
	/// 1× (gleich groß). Übertragbares Tag
	/// </summary>
	internal const byte Skalierungsidentitaet = (byte)INT.One;
}
#endregion

#region rt ExtensionsIntern
public static partial class Zahlen_
{
	/// <summary>
	/// Each selector compares typeof(T) in a chain; for value-type T the JIT can fold these
	/// comparisons, and any type outside the four listed throws NotSupportedException with the
	/// message "type".
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static byte MaxAnzahlNachkommastellen<T>() where T : IFloatingPoint<T> => typeof(T) is var type && type == typeof(double) ? DBL_MaxRundungsNkommastellen : type == typeof(float) ? FLT_MaxRundungsNkommastellen : type == typeof(Half) ? /*Half*/HLF_MaxRundungsNkommastellen : type == typeof(decimal) ? DCM_MaxRundungsNkommastellen : throw new NotSupportedException(nameof(type));

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Anzahl<byte> PraeziserSignifikand<T>() where T : IFloatingPoint<T> => (Anzahl<byte>)((typeof(T) is var type && type == typeof(double)) ? DBL_MaxSignifikandGenau : type == typeof(float) ? FLT_MaxSignifikandGenau : type == typeof(Half) ? HLF_MaxSignifikandGenau : type == typeof(decimal) ? DCM_MaxSignifikandGenau : throw new NotSupportedException(nameof(type)));

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static byte CircaMaxZeichenlaenge<T>() where T : IFloatingPoint<T> => typeof(T) is var type && type == typeof(double) ? VernuenftigeMaxZeichenanzahlDBL : type == typeof(float) ? VernuenftigeMaxZeichenanzahlFLT : type == typeof(Half) ? VernuenftigeMaxZeichenanzahlHLF : type == typeof(decimal) ? VernuenftigeMaxZeichenanzahlDCM : throw new NotSupportedException(nameof(type));

	/// <summary>
	/// Returns the digit count for writing the largest magnitude without E notation and outputs the
	/// exponent magnitude; a type outside double, float, Half and decimal does not throw but
	/// recurses once with decimal and gets decimal's 28 and 29.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static ushort MaxBetragszifferanzahlAusNotationE<T>(out ushort maxExponentenbetrag) where T : IFloatingPoint<T>
	{
		var type = typeof(T);
		if (type == typeof(double))
		{
			maxExponentenbetrag = DBL_MaxExponentenbetrag;
			return DBL_MaxBetragszifferanzahlAusNotationE;
		}
		if (type == typeof(float))
		{
			maxExponentenbetrag = FLT_MaxExponentenbetrag;
			return FLT_MaxBetragszifferanzahlAusNotationE;
		}
		if (type == typeof(Half))
		{
			maxExponentenbetrag = HLF_MaxExponentenbetrag;
			return HLF_MaxBetragszifferanzahlAusNotationE;
		}
		if (type == typeof(decimal))
		{
			maxExponentenbetrag = DCM_MaxExponentenbetrag;
			return DCM_MaxBetragszifferanzahlAusNotationE;
		}
		return MaxBetragszifferanzahlAusNotationE<decimal>(out maxExponentenbetrag);
	}


	/// <summary>
	/// byte and sbyte both map to 3, each unsigned type shares the width of its signed counterpart,
	/// and any other type falls back to decimal's 30.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static byte VernuenftigeMaxZeichenanzahl<T>() where T : INumberBase<T> => typeof(T) == typeof(byte) ? (byte)(MaxZeichenlaenge_sByte - 1) : typeof(T) == typeof(sbyte) ? (byte)(MaxZeichenlaenge_sByte - 1) : typeof(T) == typeof(short) ? MaxZeichenlaengeInt16 : typeof(T) == typeof(ushort) ? MaxZeichenlaengeInt16 : typeof(T) == typeof(int) ? MaxZeichenlaengeInt : typeof(T) == typeof(uint) ? MaxZeichenlaengeInt : typeof(T) == typeof(long) ? MaxZeichenlaengeLong : typeof(T) == typeof(ulong) ? MaxZeichenlaengeLong : typeof(T) == typeof(Half) ? VernuenftigeMaxZeichenanzahlHLF : typeof(T) == typeof(float) ? VernuenftigeMaxZeichenanzahlFLT : typeof(T) == typeof(double) ? VernuenftigeMaxZeichenanzahlDBL : typeof(T) == typeof(decimal) ? VernuenftigeMaxZeichenanzahlDCM : VernuenftigeMaxZeichenanzahlDCM;

	/// <summary>
	/// decimal(1, 0, 0, false, 28) is 1 scaled by 10^-28, so the result is 1 - 1e-28, twenty-eight
	/// nines after the point, the largest decimal below 1.
	/// </summary>
	public static decimal DarstellbarerWertKleinerAls1()
	{
		var zähler1 = decimal.One;
		var nenner1E28 = new decimal(1, 0, 0, false, 28);
		return zähler1 - nenner1E28;
	}


	/// <summary>
	/// Returns its argument unchanged; ConstantExpected tells analyzers that callers should pass a
	/// constant.
	/// </summary>
	public static T New<T>([ConstantExpected] T wert) where T : INumber<T> => wert;

	/// <summary>
	/// Writes vorkommazahl, the separator and nachkommazahl one after another into the buffer and
	/// returns the filled slice, e.g. 3 and 14 give "3.14"; the buffer needs two int widths plus
	/// one character.
	/// </summary>
	public static Span<char> New<T>(int vorkommazahl, int nachkommazahl, Span<char> pufferZweimalGanzzahlPlus1, char dezimaltrennzeichen = '.') where T : IFloatingPointIeee754<T>
	{
		Span<char> spanVor = ToSpan_Invariant(vorkommazahl, pufferZweimalGanzzahlPlus1);
		Index idx = spanVor.Length;
		pufferZweimalGanzzahlPlus1[idx++] = dezimaltrennzeichen;
		var nachkommazahlSpan = ToSpan_Invariant(nachkommazahl, pufferZweimalGanzzahlPlus1[idx.Wert..]);
		idx += nachkommazahlSpan.Length;

		return pufferZweimalGanzzahlPlus1[0..idx.Wert];
	}

	/// <summary>
	/// Builds the text on a 2 * 11 + 1 = 23 character stack buffer, which fits two int.MinValue
	/// texts and the separator, and returns defaultreturnOrNaN when parsing fails.
	/// </summary>
	public static T New<T>(int vorkommazahl, int nachkommazahl, T defaultreturnOrNaN, [ConstantExpected] char dezimaltrennzeichen = '.') where T : IFloatingPointIeee754<T>
	{
		if (New<T>(vorkommazahl, nachkommazahl, stackalloc char[2 * MaxZeichenlaengeInt + 1], dezimaltrennzeichen).TryParse(out T testT)) return testT;
		return defaultreturnOrNaN;
	}
}
#endregion

#region /privat extCore/ zahlen
public static partial class Zahlen_
{
	/// <summary>
	/// Adds in long so the sum cannot wrap, then clamps, e.g. int.MaxValue + 1 yields int.MaxValue.
	/// </summary>
	public static int Summe_Ueberlaufkontrolliert(int lhs, int rhs) => (int)Math.Clamp((long)lhs + rhs, int.MinValue, int.MaxValue);


	/// <summary>
	/// Short-circuits: the second element is only compared when the first is not within
	/// absToleranz.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool EqualsAnyApprox<T>(this T probe, InlineArray2<T> komparata, T absToleranz) where T : INumber<T> => probe.EqualsApprox(komparata[0], absToleranz) || probe.EqualsApprox(komparata[1], absToleranz);

	/// <summary>
	/// Two comparisons with the default comparer suffice because equality is transitive.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool Equal3E<T>(T wert1, T wert2, T wert3) where T : Enum => (EqualityComparer<T>.Default).Equals(wert1, wert2) && (EqualityComparer<T>.Default).Equals(wert2, wert3);

	/// <summary>
	/// Betrag des Wertes als Faktor.
	/// </summary>
	public static T Binaryfaktor<T>(this T instanz) where T : INumber<T> => instanz.AbsSign();

	/// <summary>
	/// Delegates to the static validity check of Anzahl&lt;T&gt; on the wrapped value.
	/// </summary>
	public static bool IsValid<T>(this Anzahl<T> a) where T : IBinaryInteger<T>, ISignedNumber<T> => Anzahl<T>.IsValid(a.Wert);

	extension(Anzahl<byte> n)
	{
		// Widening needs no check: every byte and ushort fits in int, and every uint fits in long.
		public Anzahl<int> AsInt => Anzahl<int>.NewUnchecked(n.Wert);
	}
	extension(Anzahl<ushort> n)
	{
		public Anzahl<int> AsInt => Anzahl<int>.NewUnchecked(n.Wert);
	}
	extension(Anzahl<uint> n)
	{
		public Anzahl<long> AsLong => Anzahl<long>.NewUnchecked(n.Wert);
	}

	/// <summary>
	/// Swaps the bounds so they may be given in either order; returnTrueIfEqual chooses a closed or
	/// open interval, and a NaN operand makes every comparison false.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IstZwischen(this double instanz, double wert2, double wert3, bool returnTrueIfEqual = true)
	{
		if (wert2 > wert3) (wert2, wert3) = (wert3, wert2);
		return returnTrueIfEqual ? instanz >= wert2 && instanz <= wert3 : instanz > wert2 && instanz < wert3;
	}
	/// <summary>
	/// Closed interval after converting to double; the bound order is handled by choosing the
	/// branch rather than by swapping.
	/// </summary>
	public static bool IsZwischen<TInstance>(this TInstance instanz, double wert2, double wert3) where TInstance : INumber<TInstance>
	{
		var iVal = double.CreateTruncating(instanz);
		return wert2 > wert3
			? iVal >= wert3 && iVal <= wert2
			: iVal >= wert2 && iVal <= wert3;
	}
	/// <summary>
	/// Open counterpart of IsZwischen with the same conversion to double.
	/// </summary>
	public static bool IsInnerhalb<TInstance>(TInstance instanz, double wert2, double wert3) where TInstance : INumber<TInstance>
	{
		var iVal = double.CreateTruncating(instanz);
		return wert2 > wert3
			? iVal > wert3 && iVal < wert2
			: iVal > wert2 && iVal < wert3;
	}
	/// <summary>
	/// Converts all three operands with CreateTruncating, so integers above 2^53 can lose precision
	/// before the comparison.
	/// </summary>
	public static bool IsZwischen<TInstance, T2, T3>(this TInstance instanz, T2 wert2, T3 wert3) where TInstance : INumber<TInstance> where T2 : INumber<T2> where T3 : INumber<T3>
	{
		var v2 = double.CreateTruncating(wert2);
		var v3 = double.CreateTruncating(wert3);
		if (v2 > v3) (v2, v3) = (v3, v2);
		var iVal = double.CreateTruncating(instanz);
		return iVal >= v2 && iVal <= v3;
	}
	public static bool IsInnerhalb<TInstance, T2, T3>(TInstance instanz, T2 wert2, T3 wert3) where TInstance : INumber<TInstance> where T2 : INumber<T2> where T3 : INumber<T3>
	{
		var v2 = double.CreateTruncating(wert2);
		var v3 = double.CreateTruncating(wert3);
		if (v2 > v3) (v2, v3) = (v3, v2);
		var iVal = double.CreateTruncating(instanz);
		return iVal > v2 && iVal < v3;
	}

	/// <summary>
	/// Widens the interval by absToleranz on both sides, e.g. probe 0.9999 with bounds 1 and 2 and
	/// tolerance 0.001 passes, because 1.0009 &gt;= 1.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IstZwischen(this double probe, double grenze, double grenze_, double absToleranz, bool returnTrueIfEqual = true)
	{
		if (grenze > grenze_) (grenze_, grenze) = (grenze, grenze_);
		return returnTrueIfEqual
			? probe + absToleranz >= grenze
				&&
				probe - absToleranz <= grenze_
			: probe + absToleranz > grenze
				&&
				probe - absToleranz < grenze_;
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsZwischen<TInstance>(this TInstance instanz, double wert2, double wert3, double absToleranz) where TInstance : INumber<TInstance>
	{
		var iVal = double.CreateTruncating(instanz);
		return wert2 > wert3
				? iVal + absToleranz >= wert3
					&&
					iVal - absToleranz <= wert2
				: iVal + absToleranz >= wert2
					&&
					iVal - absToleranz <= wert3;
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsInnerhalb<TInstance>(TInstance instanz, double wert2, double wert3, double absToleranz) where TInstance : INumber<TInstance>
	{
		var iVal = double.CreateTruncating(instanz);
		return wert2 > wert3
				? iVal + absToleranz > wert3
					&&
					iVal - absToleranz < wert2
				: iVal + absToleranz > wert2
					&&
					iVal - absToleranz < wert3;
	}
	/// <summary>
	/// Same tolerance widening as IstZwischen, after converting every operand to double.
	/// </summary>
	public static bool IsZwischen<TInstance, T2, T3>(this TInstance instanz, T2 wert2, T3 wert3, double absToleranz) where TInstance : INumber<TInstance> where T2 : INumber<T2> where T3 : INumber<T3>
	{
		var v2 = double.CreateTruncating(wert2);
		var v3 = double.CreateTruncating(wert3);
		if (v2 > v3) (v2, v3) = (v3, v2);
		var iVal = double.CreateTruncating(instanz);
		return iVal + absToleranz >= v2 && iVal - absToleranz <= v3;
	}
	public static bool IsInnerhalb<TInstance, T2, T3>(this TInstance instanz, T2 wert2, T3 wert3, double absToleranz) where TInstance : INumber<TInstance> where T2 : INumber<T2> where T3 : INumber<T3>
	{
		var v2 = double.CreateTruncating(wert2);
		var v3 = double.CreateTruncating(wert3);
		if (v2 > v3) (v2, v3) = (v3, v2);
		var iVal = double.CreateTruncating(instanz);
		return iVal + absToleranz > v2 && iVal - absToleranz < v3;
	}
	/// <summary>
	/// Tuple forms forward both items as bounds in either order.
	/// </summary>
	public static bool IsZwischen<TInstance>(this TInstance instanz, (double, double) grenze) where TInstance : INumber<TInstance> => IsZwischen(instanz, grenze.Item1, grenze.Item2);
	public static bool IsInnerhalb<TInstance>(this TInstance instanz, (double, double) grenze) where TInstance : INumber<TInstance> => IsInnerhalb(instanz, grenze.Item1, grenze.Item2);


	/// <summary>
	/// Truncates to int first, e.g. 98.7 becomes 98, whose first digit is 9.
	/// </summary>
	public static int ErsteZiffer(this double val) => ErsteZiffer((int)val);
	/// <summary>
	/// Divides by 10^(digits - 1), e.g. 4721 has 4 digits, and 4721 / 1000 = 4.
	/// </summary>
	public static int ErsteZiffer(this int wert) => wert / (int)Math.Pow(10, ZiffernanzahlIn(wert) - 1);
	/// <summary>
	/// Für wert=0 wird 1 zurückgeliefert.
	/// </summary>
	public static byte ZiffernanzahlIn<T>(this T wert) where T : IBinaryInteger<T> => (byte)((byte)Math.Log10(double.CreateChecked(wert)) + 1);
	/// <summary>
	/// Forwards with empty maximum and rounding options to the overload that takes them by
	/// reference.
	/// </summary>
	public static Anzahl<short> ZiffernanzahlDerFraktionIn<T>(T wert, (bool, Bool) exponentenschreibweise) where T : IFloatingPointIeee754<T>
	{
		Optional<Anzahl<byte>> maxAnzahl = default;
		Optional<byte> rundung = default;
		return ZiffernanzahlDerFraktionIn<T, byte>(wert, exponentenschreibweise, ref maxAnzahl, ref rundung);
	}

	/// <summary>
	/// Computes -floor(log10|x|) + 1, clamped at zero, e.g. 0.5 gives floor(-0.301) = -1 and so 2,
	/// while 100 gives -2 + 1, clamped to 0.
	/// </summary>
	[Ermittlung("Alternativ: ZiffernanzahlDerFraktionIn")]
	internal static Anzahl<short> NachkommastellenziffernanzahlFuerZehnerbrueche<T>(T zehnerbrueche) where T : IFloatingPointIeee754<T> => Anzahl<short>.NewUnchecked((short)Math.Max(0, -(int)Math.Floor(Math.Log10(double.CreateChecked(zehnerbrueche.Abs()))) + 1));


	/// <summary>
	/// Counts leading zero bits of the 32-bit value, e.g. 1 gives 31 and 0 gives 32.
	/// </summary>
	public static int FuehrendeNullenanzahl(uint wert) => (int)BitOperations.LeadingZeroCount(wert);
	/// <summary>
	/// Shifts the fractional part one place left and takes its first digit.
	/// </summary>
	internal static int ErsteZifferDerFraktionIn(double wert) => ErsteZiffer(wert.FraktionIn() * 10);
	/// <summary>
	/// Only exactly 1 maps to true; 2 and every other value give false.
	/// </summary>
	public static bool IntToBool(int wert) => wert == (int)INT.One;
	/// <summary>
	/// Liefert Contra für 0, True für 1 und sonst Undef.
	/// </summary>
	public static Bool3states IntToBoolean(int wert) => wert switch { (int)INT.Zero => Bool3states.Contra, (int)INT.One => Bool3states.True, _ => Bool3states.Undef };


	/// <summary>
	/// Only these five types count as unsigned; any other, UInt128 included, yields false.
	/// </summary>
	public static bool IsUnsigned<T>() where T : INumber<T> => typeof(T) == typeof(byte) || typeof(T) == typeof(ushort) || typeof(T) == typeof(uint) || typeof(T) == typeof(ulong) || typeof(T) == typeof(nuint);


	public static bool IsFloat(string str, out float val) => TryParse<float>(str, out val);


	/// <returns>Ganzzahl zum nächstmögliche Begrenzunsunterschreitende Halbvielfache</returns>
	public static double AbgerundetAufNaechsteHalb(double wert) => Math.Floor(wert * (double)BYTE.Two) * .5d;


	/// <summary>
	/// The default alignment of .5 is wrapped as a right-open interval position before the
	/// conversion.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int CastToInt32(this double wert, double absWegVonNullAusrichtung = .5) => CastToIntegral<double, int>(wert, (RechtsoffenIntervall01stelle<double>)absWegVonNullAusrichtung);

	/// <summary>
	/// Obsolete with error set to true, so any call fails to compile; CastToInt32 takes its place.
	/// </summary>
	[Obsolete("Ersatz CastToInt32", true)]
	public static int GerundetAufGanzzahl(this double wert, double promotionToleranceToNxtVal = .5) => wert < 0 ? (int)(wert - promotionToleranceToNxtVal) : (int)(wert + promotionToleranceToNxtVal);

	public static int TruncatedToInt32<T>(this T wert) where T : INumber<T> => int.CreateTruncating(wert);
	[Obsolete("Ersatz TruncatedToInt32", true)]
	public static int ToInt32<T>(this T wert) where T : INumber<T> => int.CreateTruncating(wert);

	/// <summary>
	/// Moves the value away from zero by the alignment before Math.Round, which breaks ties to
	/// even, e.g. 2.4 + 0.1 = 2.5 rounds to 2 at zero places.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static double Gerundet(this double wert, byte nachkommastellen, [Ermittlung("Typischerweise RundungsWegVonNullAusrichtung")] Vorzeichensoffenintervallstelle<double> absWegVonNullAusrichtung) => Math.Round(wert < 0 ? wert - absWegVonNullAusrichtung.Wert : wert + absWegVonNullAusrichtung.Wert, nachkommastellen);


	public static Anzahl<T> Zahl<T>(this T wert) where T : IBinaryInteger<T>, IUnsignedNumber<T> => Anzahl<T>.New(wert);


	/// <summary>
	/// Truncating conversion: out-of-range values saturate rather than throw.
	/// </summary>
	public static double ToDouble<T>(this T wert) where T : INumber<T> => double.CreateTruncating(wert);


	/// <summary>
	/// The out value is assigned by the cast before the range check, so it carries no meaning
	/// whenever the method returns false.
	/// </summary>
	public static bool TryConvertTo(this float wert, out short wertInt16)
	{
		wertInt16 = (short)wert;
		return wert.IsZwischenT(short.MinValue, short.MaxValue);
	}

	/// <summary>
	/// In an unchecked context the cast keeps the low 16 bits, e.g. 70000 yields 4464 while the
	/// method returns false.
	/// </summary>
	public static bool TryConvertTo(this int wert, out short wertInt16)
	{
		wertInt16 = (short)wert;
		return wert.IsZwischenT(short.MinValue, short.MaxValue);
	}

	/// <summary>
	/// Returns the fractional part of the quotient, not a remainder, e.g. 7 and 2 give 3.5, so 0.5,
	/// and -7 gives -0.5 because the int cast truncates toward zero.
	/// </summary>
	public static double Mod(double val, double divisor)
	{
		var v = val / divisor;
		return v - (int)v;
	}

	/// <summary>
	/// The int cast truncates the quotient toward zero.
	/// </summary>
	public static int IntDivision(double val, double divisor) => (int)(val / divisor);



	/// <summary>
	/// Subtracts the remainder modulo the unit that DezimalstelleEinheit gives for the digit count;
	/// double % keeps the dividend's sign, so negative values move toward zero too.
	/// </summary>
	public static double Truncate(this double wert, byte dezimal) => wert - wert % DezimalstelleEinheit<double>(dezimal);



	/// <summary>
	/// With the default tolerance of zero, only an exact match is replaced.
	/// </summary>
	public static T ErsatzFallsCircagleich<T>(this T instanz, T match, T ersatz, T absToleranz = default) where T : INumber<T> => instanz.EqualsApprox(match, absToleranz) ? ersatz : instanz;


	/// <summary>
	/// Formats with the number format of BamGlo.InvariantCulture and the default format.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static string ToStringEN<T>(this T wert) where T : IFloatingPoint<T> => wert.ToString(null, BamGlo.InvariantCulture.NumberFormat);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Zeichenfolge ToZeichenfolgeEN<T>(this T wert) where T : IFloatingPoint<T> => new(wert.ToString(null, BamGlo.InvariantCulture.NumberFormat));


	/// <summary>
	/// Writes the digits least significant first and then reverses them, e.g. 205 becomes 5, 0, 2
	/// and then "205"; 48 is the code of '0', the do-while still emits "0" for zero, and a buffer
	/// shorter than three characters is replaced by a new array.
	/// </summary>
	[Deprecated_("Nutzt ToSpan_Invariant")] internal static Span<char> ToZeichenfolge(this byte instanz, Span<char> _3puffer)
	{
		int val = instanz;
		if (_3puffer.Length < 3) _3puffer = new char[3];
		int ndx = 0;
		do
		{
			(val, int digit) = Math.DivRem(val, 10);
			_3puffer[ndx++] = (char)(digit + 48);
		} while (val > 0);

		var span = _3puffer[0..ndx];
		span.Reverse();
		return span;
	}


	/// <summary>
	/// Formats with the given format string and the invariant number format into the caller's
	/// buffer.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Span<char> ToSpan_Invariant<T>(this T wert, Span<char> puffer, [StringSyntax(StringSyntaxAttribute.NumericFormat)] ReadOnlySpan<char> zahlformat = default) where T : INumber<T> => wert.ToSpan(puffer, zahlformat, BamGlo.InvariantCulture.NumberFormat);



	/// <summary>
	/// Rounds to the requested number of places first, then formats with the general overload.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Span<char> ToSpanEN<T>(this T wert, Span<char> puffer, byte nachkommastellen) where T : IFloatingPoint<T> => wert.Gerundet(nachkommastellen).ToSpanEN(puffer);
	
	/// <summary>
	/// When the buffer is too small, it falls back to a newly built string, so the result may not
	/// lie in puffer.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Span<char> ToSpanEN<T>(this T wert, Span<char> puffer, ReadOnlySpan<char> zahlformat = default) where T : IFloatingPoint<T>
	{
		if (wert.TryFormat(puffer, out var charsWrittenCount, zahlformat, BamGlo.InvariantCulture.NumberFormat)) return puffer[..charsWrittenCount];
		return wert.ToStringEN().Span();
	}

	/// <summary>
	/// Parameterless ToString uses the current culture, unlike the EN variants.
	/// </summary>
	public static string ToString<T>(this T wert, byte AnzNkommast) where T : IFloatingPoint<T> => wert.Gerundet(AnzNkommast).ToString();

	/// <summary>
	/// True when every bit of num2 is set in num1, e.g. 0b1011 with 0b0011; num2 = 0 always yields
	/// true.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool HasBitFlagOf(this int num1, int num2) => (num1 & num2) == num2;



	/// <summary>
	/// Integer division truncates toward zero, e.g. 7 gives (3, 4) and -7 gives (-3, -4); the two
	/// parts always add up to summe.
	/// </summary>
	public static (int, int) Summanden(int summe)
	{
		var anteilBis = summe / 2;
		return new(anteilBis, summe - anteilBis);
	}
	/// <summary>
	/// Halves the magnitude and puts the sign back; when IsUngerade holds, obereHaelfte picks the
	/// larger half, e.g. 7 gives 4 or 3 and -7 gives -4, while 6 gives 3 either way.
	/// </summary>
	internal static int Integralhalbwert(int n, bool obereHaelfte)
	{
		var nBetrag = Abs(n, out var nVorzeichen);
		return nVorzeichen * (nBetrag.IsUngerade() ? obereHaelfte ? nBetrag / (int)INT.Two + 1 : nBetrag / (int)INT.Two : (nBetrag + 1) / (int)INT.Two);
	}

	/// <summary>
	/// Lazy: each fraction is reduced only when it is enumerated.
	/// </summary>
	internal static IEnumerable<Bruchzahl> Reduzieren(this IEnumerable<Bruchzahl> zahlen)
	{
		foreach (var itm in zahlen) yield return itm.Reduziert();
	}



	/// <summary>
	/// Alternativ: Math.Pow(basis, exponent)
	/// </summary>
	public static T Pow<T>(T basis, T exponent) where T : IBinaryInteger<T>, IShiftOperators<T, T, T>, IUnsignedNumber<T> => Pow<T, T, T>(basis, exponent);
	/// <summary>
	/// Alternativ: Math.Pow(basis, exponent) &rarr; Für TBasis= double, TExponent=int, TBasis für Pow.Return
	/// </summary>
	public static TBasis Pow<TBasis, TExponent>(TBasis basis, TExponent exponent) where TBasis : IBinaryInteger<TBasis>, IShiftOperators<TBasis, TBasis, TBasis> where TExponent : IBinaryInteger<TExponent>, IUnsignedNumber<TExponent> => Pow<TBasis, TExponent, TBasis>(basis, exponent);

	/// <summary>
	/// Floors log2, e.g. 10 gives log2 about 3.32, so 3, and 2^3 = 8.
	/// </summary>
	public static int ZweierpotenzAmOrVor(int num)
	{
		return (int)Math.Pow(2, (int)(Math.Log(num) / Math.Log(2)));
	}
	/// <summary>
	/// Rounds log2 upward, e.g. 5 gives 8, returned as a double.
	/// </summary>
	public static double ZweierpotenzAmOrNach_(int num) => Math.Pow(2, Math.Ceiling(Math.Log(num) / Math.Log(2)));
	/// <summary>
	/// After the decrement, the loop clears the lowest set bit until one bit is left, and the shift
	/// doubles it, e.g. 5 gives 4 and so 8, 8 gives 7, 6, 4 and so 8, and 9 gives 16.
	/// </summary>
	public static long ZweierpotenzAmOrNach(int num)
	{
		long v = num;
		v--;
		while ((v & (v - 1)) != 0) v &= (v - 1);
		return v << 1;
	}
	/// <summary>
	/// A power of two has a single set bit, so clearing the lowest one with n &amp; (n - 1) leaves
	/// zero.
	/// </summary>
	public static bool IsZweierpotenz(int n) => n != 0 && ((n & (n - 1)) == 0);
	/// <summary>
	/// Computes the power in double, so large results are approximate.
	/// </summary>
	extension<T>(Potenz<T> p) where T : IBinaryInteger<T>
	{
		internal double WertDBL => Math.Pow(double.CreateChecked(p.Basis), double.CreateChecked(p.Exponent));
	}
	/// <summary>
	/// Exact integer power through the generic Pow for unsigned binary integer types.
	/// </summary>
	extension<T>(Potenz<T> p) where T : IBinaryInteger<T>, IShiftOperators<T, T, T>, IUnsignedNumber<T>
	{
		internal T WertT => Pow<T>(p.Basis, p.Exponent);
	}
	/// <summary>
	/// Change of base, log(x) / log(b), e.g. base 2 and 8 give about 3.
	/// </summary>
	public static double ExponentImPotenzwert(double basis, double potenzwert_basisHochExponent) => Math.Log(potenzwert_basisHochExponent) / Math.Log(basis);
	/// <summary>
	/// The tolerance of 100 × double.Epsilon, the smallest subnormal, lets in practice only exact
	/// integers pass; Abs handles the negative remainder of negative input.
	/// </summary>
	internal static bool IsInteger(this double d) => Math.Abs(d % 1) <= double.Epsilon * 100;

	/// <returns>die gefundene Zahl parsed mit ihr im Index Offset bis zur Indexstelle des nächsten Zeichens</returns>
	public static Optional<(int val, Indexoffset offSet)> AnyParsed(this ReadOnlySpan<char> inventory, int startindex = 0)
	{
		// Scans from startindex and returns at the first digit or sign-before-digit, e.g. "ab-42x"
		// gives -42 with the offset from 2, the sign, to 4, the last digit; with no number it
		// returns an empty Optional.
		var i = startindex;
		var vorzeichen = 1;
		for (; i < inventory.Length; i++)
		{
			var ch = inventory[i];
			var subZeichen = false;
			// Any other character, including a sign not followed by a digit, is skipped.
			if (!ch.IsNumberEN() && !(subZeichen = IstVorzeichenVorZiffer(inventory, i))) continue;
			if (subZeichen)
			{
				if (ch == '-') vorzeichen = -1;
				// Steps past the sign so digit parsing starts at the first digit;
				// IstVorzeichenVorZiffer has already confirmed that a digit follows.
				ch = inventory[++i];
			}
			var ende = ZiffernfolgeParsed((ch, i), inventory, out var gesamtWert);
			return new((vorzeichen * gesamtWert, new Indexoffset(subZeichen ? i - 1 : i, ende)));
		}
		return default(Optional<(int, Indexoffset)>);
	}



	/// <summary>
	/// These overloads return defaultWert instead of throwing when parsing fails.
	/// </summary>
	public static T Parse<T>(this string txt, T defaultWert = default) where T : IFloatingPoint<T> => TryParse(txt, out T v) ? v : defaultWert;
	public static T Parse<T>(Span<char> chars, T defaultWert = default) where T : IFloatingPoint<T> => chars.TryParse(out T v) ? v : defaultWert;
	public static T Parse<T>(ReadOnlySpan<char> chars, T defaultWert = default) where T : IFloatingPoint<T> => chars.TryParse(out T v) ? v : defaultWert;

	/// <summary>
	/// Splits on trennzeichen and parses each part; any failure returns defaultreturn as a whole.
	/// </summary>
	public static (T, T) ParseTuple<T>(string tupelStr, ReadOnlySpan<char> trennzeichen = ",", (T, T) defaultreturn = default) where T : IFloatingPoint<T> => TryParse<T>(tupelStr, out (T, T) f, trennzeichen) ? f : defaultreturn;
	public static (T, T, T) ParseTriple<T>(string tupelStr, ReadOnlySpan<char> trennzeichen = ",", (T, T, T) defaultreturn = default) where T : IFloatingPoint<T> => tupelStr.AsSpan().TryParse(out (T, T, T) f, trennzeichen) ? f : defaultreturn;
	/// <summary>
	/// Returns an empty array for a count below 1, otherwise fills a new array through the span
	/// overload.
	/// </summary>
	public static T[] Range<T>(T startzahl, int anzahl, T inkrement) where T : INumber<T>
	{
		if (anzahl<1) return [];
		T[] arr = new T[anzahl];
		Span<T> verdoppler = arr.AsSpan();
		Range(startzahl, anzahl, inkrement, ref verdoppler);
		return arr;
	}
	/// <summary>Additive counterpart of the <see cref="Faktor{T}"/> overload: each element is the previous one plus inkrement.</summary>
	internal static void Range<T>(T startzahl, int anzahl, T inkrement, ref Span<T> container) where T : INumber<T> => container.Range(startzahl, anzahl, inkrement);
	/// <summary>
	/// Lazy and additive: each value is the previous one plus inkrement, e.g. start 0, count 3 and
	/// step 0.5 give 0, 0.5 and 1.0.
	/// </summary>
	internal static IEnumerable<T> EnumerateRange<T>(T startzahl, int anzahl, T inkrement) where T : INumber<T>
	{
		T wert = startzahl;
		for (int ndx = 0; ndx < anzahl; ndx++)
		{
			yield return wert;
			wert += inkrement;
		}
	}

	/// <summary>
	/// Geometric sequence: each element is the previous one multiplied by quotient; beginni from
	/// _0Voranstellen is both the first index written and the extra length, and a too-short
	/// container is replaced by a new array, which is why it is passed by reference.
	/// </summary>
	internal static void Range<T>(T startzahl, int anzahl, Faktor<T> quotient, ref Span<T> container, bool _0Voranstellen = false) where T: INumber<T>
	{
		var beginni = _0Voranstellen.AsBinaryNum();
		var obergrenze = beginni + anzahl;
		if (obergrenze > container.Length) container = new T[obergrenze];
		
		// The container may already have been replaced before a count below 1 returns, leaving it
		// unfilled.
		if (anzahl< 1) return;
		T zähler, nenner;
		container[beginni] = nenner = startzahl;
		zähler = nenner;
		for (int ndx = beginni + 1; ndx < obergrenze; ndx++)
		{
			container[ndx] = nenner = zähler * quotient;
			zähler = nenner;
		}
	}

	/// <summary>
	/// Allocates the exact length, the count plus the reserved leading slot, so the span overload
	/// never needs to replace it.
	/// </summary>
	internal static T[] Range<T>(T startzahl, int anzahl, Faktor<T> quotient, bool _0Voranstellen = false) where T : INumber<T>
	{
		T[] arr = new T[anzahl + _0Voranstellen.AsBinaryNum()];
		Span<T> container = arr.AsSpan();
		Range(startzahl, anzahl, quotient, ref container, _0Voranstellen);
		return arr;
	}

	/// <summary>
	/// The count comes from the checked distance between the two tuple items, truncated to int.
	/// </summary>
	public static T[] Range<T>((T, T) zahlenbereich, T inkrement) where T : IBinaryInteger<T>, ISignedNumber<T> => Range(zahlenbereich.Item1, TruncatedToInt32(CollectionExts.Count_Checked(zahlenbereich.Item1, zahlenbereich.Item2)), inkrement);

	/// <summary>
	/// Characters of a plain decimal number: digits, minus and point only, without plus, comma or
	/// exponent letter.
	/// </summary>
	public static readonly FrozenSet<char> Gleitkommazahlzeichen = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '-', '.', }.ToFrozenSet();

	/// <summary>
	/// True only for '+' or '-' directly followed by an ASCII digit; a sign at the end of the span
	/// yields false.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool IstVorzeichenVorZiffer(ReadOnlySpan<char> inventory, Index index)
	{
		var ch = inventory[index];
		if (ch is not ('+' or '-'))
		{
			return false;
		}
		if ((index += 1) >= inventory.Length)
		{
			return false;
		}
		return char.IsBetween(inventory[index], '0', '9');
	}

	/// <summary>
	/// Accumulates base-10 digits starting with the given first digit and returns the index of the
	/// last digit, e.g. "123a" from index 0 gives 123 and returns 2.
	/// </summary>
	internal static System.Index ZiffernfolgeParsed((char, Index) anfang, ReadOnlySpan<char> inventory, out int gesamtwert)
	{
		gesamtwert = CharExts.ToDigit(anfang.Item1);
		int ndx = (int)(anfang.Item2 + 1);
		char ch;
		while (ndx < inventory.Length && CharExts.IsNumberEN(ch = inventory[ndx]))
		{
			gesamtwert = gesamtwert * 10 + CharExts.ToDigit(ch);
			ndx++;
		}
		return ndx - 1;
	}

}
#endregion
