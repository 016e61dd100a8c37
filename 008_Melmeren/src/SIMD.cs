/*
 * Static helpers for System.Runtime.Intrinsics and System.Numerics vectors. They cover tolerance
 * comparisons, horizontal reductions, lane-by-lane conversions to the project's point and vector
 * types and to tuples, decimal rounding, rounding up to multiples of a step, NaN replacement and
 * splitting loop counts for vectorized loops. Decimal rounding scales by a power of ten from
 * Nkommastellenzehnerpotenzen, rounds and divides back. When asked to, and a lane's scaled
 * fraction lies near one half, it falls back to scalar Math.Round on every lane. GesamtCountAnteil
 * splits a count into a part divisible by the loop step for the vector body and a remainder range
 * for a scalar tail.
 */
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.X86;
using static System.Runtime.Intrinsics.X86.Avx;
using static System.Runtime.Intrinsics.X86.Fma;
using static System.Runtime.Intrinsics.Vector128;
using static System.Numerics.Vector;

namespace Melmeren;

public static partial class SIMD
{
	private const double doubleRoundLimit = 1e+16;

	/// <summary>
	/// Four lanes each holding the square of
	/// RechtsoffenIntervall01stelle&lt;double&gt;.VernuenftigesEpsilon, built once at type
	/// initialization by the one-argument overload of NullerweiterungInversExponentverschiebung.
	/// </summary>
	static readonly Vector256<double> VernuenftigeNullerweiterungInversExponentverschiebung256 = NullerweiterungInversExponentverschiebung(
				  RechtsoffenIntervall01stelle<double>.VernuenftigesEpsilon);

	/// <summary>
	/// Bei <see cref="MidpointRounding.AwayFromZero"/>, hohe <paramref name="nkommastellenzehnerpotenzen256"/> und
	/// <paramref name="nachkommastellenImExponentialbereichZumEinhalbfallKontrollieren"/> kann es notwenig sein,
	/// auf die Erzeugung von Rundungsungereimtheiten wie „<b>5.4300000000000006 </b>“
	/// mit bSp.: 5.43=><b>5.4300000000000006</b>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	//https://learn.microsoft.com/en-us/dotnet/api/system.math.round?view=net-9.0#system-math-round(system-double-system-midpointrounding)
	[Ermittlung($"Alternativ: {nameof(EqualsApproxInMagnitude)}({nameof(fraktion)},{nameof(Create)}(0.5), {nameof(nullerweiterung)}")]
	internal static bool EinhalbfallVorhanden(in Vector256<double> fraktion,
							 in Vector256<double> nullerweiterung = default)
		=> Vector256.ExtractMostSignificantBits((Vector256.LessThanOrEqual((fraktion.Abs() - Vector256.Create(0.5)).Abs(),
																		   nullerweiterung))) != 0;

	/// <summary>
	/// Lanes become (quelle[0], quelle[1], quelle[2], wert_index3). Only index 0 goes through the
	/// span's bounds check; items 1 and 2 are reached by reference arithmetic, so the span must
	/// hold at least three items.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Vector128<int> LoadUnsafe_First3Items(in Span<int> quelle,
														int wert_index3)
	{
		ref var ci = ref quelle[0];
		return Create(ci,
					   Unsafe.Add(ref ci, 1),
					   Unsafe.Add(ref ci, 2),
					   wert_index3);
	}
	/// <summary>
	/// True only when every lane differs by at most absToleranz; a NaN lane compares false and
	/// makes the result false.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool EqualsApprox(this in Vector128<double> v, in Vector128<double> v_,
									double absToleranz)
		=> LessThanOrEqualAll(Vector128.Abs(v - v_), Create(absToleranz));
	/// <summary>
	/// Tests v itself, usually a difference, so every lane must lie within the zero band of width
	/// nullerweiterung.Wert.
	/// </summary>
	internal static bool EqualsApprox(this in Vector128<double> v,
									  RechtsoffenIntervall01stelle<double> nullerweiterung)
		=> LessThanOrEqualAll(v.Abs(), Create(nullerweiterung.Wert));

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool EqualsApprox(this in Vector256<double> v, in Vector256<double> v_,
									double absToleranz)
		=> Vector256.LessThanOrEqualAll(Vector256.Abs(v - v_), Vector256.Create(absToleranz));
	internal static bool EqualsApprox(this in Vector256<double> v,
									  RechtsoffenIntervall01stelle<double> nullerweiterung)
		=> Vector256.LessThanOrEqualAll(v.Abs(), Vector256.Create(nullerweiterung.Wert));

	/// <summary>
	/// True when at least one lane lies within the zero band; an all-NaN vector gives false.
	/// </summary>
	internal static bool AnyEqualsApprox(this in Vector128<double> v,
										 RechtsoffenIntervall01stelle<double> nullerweiterung)
		=> LessThanOrEqualAny(Vector128.Abs(v), Create(nullerweiterung.Wert));
	internal static bool AnyEqualsApprox(this in Vector256<double> v,
										   Vorzeichensoffenintervallstelle<double> nullerweiterung)
		=> Vector256.LessThanOrEqualAny(Vector256.Abs(v), Vector256.Create(nullerweiterung.Wert));

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool AnyEqualsApprox(this in Vector128<double> v, in Vector128<double> v_,
									   double absToleranz)
		=> LessThanOrEqualAny(Vector128.Abs(v - v_), Create(absToleranz));
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool AnyEqualsApprox(this in Vector256<double> v, in Vector256<double> v_,
									   double absToleranz)
		=> Vector256.LessThanOrEqualAny(Vector256.Abs(v - v_), Vector256.Create(absToleranz));


	/// <summary>
	/// Per-lane tolerances instead of one broadcast value; the Nichts argument only selects this
	/// overload.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool AnyEqualsApprox(this in Vector128<double> v, in Vector128<double> v_,
										 Nichts a, in Vector128<double> absToleranz)
		=> LessThanOrEqualAny(Vector128.Abs(v - v_), absToleranz);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool AnyEqualsApprox(this in Vector256<double> v, in Vector256<double> v_,
										 Nichts a, in Vector256<double> absToleranz)
		=> Vector256.LessThanOrEqualAny(Vector256.Abs(v - v_), absToleranz);

	/// <summary>
	/// Generic form over System.Numerics.Vector&lt;T&gt;; T must support Abs and comparison through
	/// INumber&lt;T&gt;.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool AnyEqualsApprox<T>(this in Vector<T> v, in Vector<T> v_,
										   Nichts a, in Vector<T> absToleranz)
			where T : INumber<T>
		=> LessThanOrEqualAny(Vector.Abs(v - v_), absToleranz);


	/// <summary>
	/// True when, in at least one lane, lhs and rhs are equal or opposite within nullerweiterung;
	/// the default zero vector demands exact equality in magnitude.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static bool EqualsApproxInMagnitude(in Vector256<double> lhs, in Vector256<double> rhs,
												[Anwendungskontext("Nullbereichsobergrenze")] in Vector256<double> nullerweiterung = default)
	{
		var absoluteDifferenceEqUnvz = Vector256.LessThanOrEqual((lhs - rhs).Abs(), nullerweiterung);
		// The sum test catches opposite signs: lhs 0.5 and rhs -0.5 give a sum of 0, so that lane
		// counts.
		var absoluteSumEqUnvz = Vector256.LessThanOrEqual((lhs + rhs).Abs(), nullerweiterung);

		// Each comparison lane is all ones or all zeros, so the OR'd sign bits are non-zero as
		// soon as one lane matched either test.
		return Vector256.ExtractMostSignificantBits(Vector256.BitwiseOr(absoluteDifferenceEqUnvz, absoluteSumEqUnvz)) != 0;
	}

	/// <summary>
	/// Lanes 0 and 1 become the two coordinates.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Punkt AsPunkt(this Vector128<double> v)
	=> new(v[0], v[1]);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Vektor ToVektor(this Vector128<double> v)
		=> new(v[0], v[1]);
	/// <summary>
	/// Lanes 0 to 2 form the 3D vector; lane 3 is returned separately through wert_Index3.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Vektor3D ToVektor(this Vector256<double> v, out double wert_Index3)
	{
		wert_Index3 = v[3];
		return new Vektor3D(v[0], v[1], v[2]);
	}
	public static Einheitsvektor3D ToEinheitsvektor(this Vector3 v, bool sicherEinheitsvektor=false)
		=>new(v.X,v.Y,v.Z,sicherEinheitsvektor);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Vector128<T> Abs<T>(this in Vector128<T> v)
	=> Vector128.Abs(v);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Vector256<T> Abs<T>(this in Vector256<T> v)
	=> Vector256.Abs(v);


	/// <summary>
	/// Horizontal sums that add all lanes into one scalar.
	/// </summary>
	public static T Sum<T>(this in Vector64<T> v)
	=> Vector64.Sum(v);
	public static T Sum<T>(this in Vector128<T> v)
	=> Vector128.Sum(v);
	public static T Sum<T>(this in Vector256<T> v)
	=> Vector256.Sum(v);

	/// <summary>
	/// Multiplies the two lanes: (3, 4) gives 12.
	/// </summary>
	public static double Produkt(this in Vector128<double> v) => v[0] * v[1];
	/// <summary>
	/// Second lane minus first: (2, 5) gives 3.
	/// </summary>
	public static double Progressionsdifferenz(this in Vector128<double> v) => v[1] - v[0];

	//https://learn.microsoft.com/en-ca/dotnet/api/system.runtime.intrinsics.vector128.greaterthan?view=net-6.0#system-runtime-intrinsics-vector128-greaterthan-1(system-runtime-intrinsics-vector128((-0))-0-system-runtime-intrinsics-vector128((-0))-0)
	public static Vector128<T> AbsBitmasksForGreaterThan_<T>(this in Vector128<T> left,
															 in Vector128<T> right)
			where T : ISignedNumber<T>
	=> Vector128.Abs(Vector128.GreaterThan(left, right));

	public static int IndexOf<T>(this in Vector256<T> vector, T wert) where T : struct, INumber<T>
		=> Vector256.IndexOf(vector, wert);

	/// <summary>
	/// Smallest of the four short lanes, found by two pairwise minima and a final one.
	/// </summary>
	public static short Min(this in Vector64<short> v) => Math.Min(Math.Min(v[0], v[1]), Math.Min(v[2], v[3]));

	//https://learn.microsoft.com/en-us/dotnet/api/system.runtime.intrinsics.vector128.min?view=net-9.0
	public static double Min(this in Vector128<double> v)
		=> Math.Min(v[0], v[1]);
	public static double Max(this in Vector128<double> v)
		=> Math.Max(v[0], v[1]);


	/// <summary>
	/// Folds the upper half onto the lower half lane by lane, then takes the smaller of the two
	/// survivors: (3, 8, 1, 5) gives (1, 5) and then 1.
	/// </summary>
	public static double Min(this in Vector256<double> v)
	{
		Vector128<double> li = Vector128.Min(Vector256.GetLower(v), Vector256.GetUpper(v));
		return li.Min();
	}
	public static double Max(this in Vector256<double> v)
	{
		Vector128<double> li = Vector128.Max(Vector256.GetLower(v), Vector256.GetUpper(v));
		return li.Max();
	}


	/// <summary>
	/// Forwards the span's element count to the Anzahl&lt;int&gt; overload; the data itself is not
	/// read.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[SuppressMessage("Style", "IDE0060:Nr. entfernen", Justification = "<Ausstehend>")]
	public static int GesamtCountAnteil<T>(ReadOnlySpan<T> datenquelle,
											 [ConstantExpected] [Ermittlung("Meist Count")] int schleifeninkrement,
											 int bereitsErledigteAnzahl,
										   out Indexoffset uebrigerBereich)
		=> GesamtCountAnteil(CollectionExts.Anzahl(datenquelle), schleifeninkrement, bereitsErledigteAnzahl,
							 out uebrigerBereich);
	/// <summary>
	/// Splits what is left after bereitsErledigteAnzahl into whole steps and a tail. Example:
	/// length 10, step 4, already done 1 gives 9 left, rest 1, a return of 8 and a remaining range
	/// built from (9, 1). The step must not be zero.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int GesamtCountAnteil(Anzahl<int> datenquelleLength,
										[ConstantExpected] int schleifeninkrement,
										int bereitsErledigteAnzahl,
										out Indexoffset uebrigerBereich)
	{
		var anteilbest = datenquelleLength.Wert - bereitsErledigteAnzahl;
		var rest = anteilbest % schleifeninkrement;

		// The tail always ends at the data's end, so it starts rest items before it.
		uebrigerBereich = new(datenquelleLength.Wert - rest, rest);
		return schleifeninkrement * (anteilbest / schleifeninkrement);
	}
	/// <summary>
	/// Same split, but the total is the polygon's edge count from Polygonzug.Kantenanzahl for the
	/// given end kind instead of a plain length.
	/// </summary>
	internal static int GesamtCountAnteil(Anzahl<int> polygonzugsknoten,
										int schleifeninkrement,
										int bereitsErledigteAnzahl,
										Streckenzugende polygonzugsende,
										out Indexoffset uebrigerBereich)
	{
		var anteilbest = Polygonzug.Kantenanzahl(polygonzugsende,polygonzugsknoten)
						 - bereitsErledigteAnzahl;
		var rest = anteilbest % schleifeninkrement;

		var countBest = schleifeninkrement * (anteilbest / schleifeninkrement);
		// The tail starts where the whole steps stop. Example: 7 edges, step 2, none done gives
		// countBest 6 and a remaining range built from (6, 1).
		uebrigerBereich = new(bereitsErledigteAnzahl + countBest, rest);
		return countBest;
	}

	/// <summary>
	/// Each probe must equal some lane; the lanes need not differ, so equal probes can all match
	/// one lane.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool ContainsAll<T>(this in Vector128<T> daten,
									  T probe, T probe_, T probe__)
			=> Vector128.EqualsAny(daten, Vector128.Create(probe)) && Vector128.EqualsAny(daten, Vector128.Create(probe_)) && Vector128.EqualsAny(daten, Vector128.Create(probe__));

	/// <summary>
	/// Adds the arrays element by element into a new array of a's length; b must be at least as
	/// long as a.
	/// </summary>
	internal static double[] AddArrays(double[] a, double[] b)
	{
		double[] c = new double[a.Length];
		var vectorSize = Vector<double>.Count;
		var i = 0;
		// The strict bound stops the vector loop one block early. With Vector<double>.Count 4 and
		// length 8, only elements 0 to 3 are added here and 4 to 7 in the scalar tail. Arrays
		// shorter than one block go entirely through the tail.
		for (; i < a.Length - vectorSize; i += vectorSize)
		{
			Vector<double> va = new(a, i);
			Vector<double> vb = new(b, i);
			(va + vb).CopyTo(c, i);
		}

		if (i != a.Length)
			for (int j = i; j < a.Length; j += 1)
				c[j] = a[j] + b[j];

		return c;
	}

	public static Vector64<int> ElementsToInt32(this Vector64<float> v)
		=> Vector64.ConvertToInt32(v);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static Vector128<int> ElementsToInt32(this Vector128<float> v)
		=> ConvertToInt32(v);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static Vector256<int> ElementsToInt32(this Vector256<float> v)
		=> Vector256.ConvertToInt32(v);

	/// <summary>
	/// AVX conversion that truncates toward zero: -2.7 becomes -2. Four doubles fit into one
	/// 128-bit int vector.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static Vector128<int> ElementsToInt32(this Vector256<double> v)
		=> ConvertToVector128Int32WithTruncation(v);

	/// <summary>
	/// Narrows both doubles to float with the SSE2 conversion, which rounds by the current rounding
	/// mode, then keeps the lower 64 bits, where the two floats land.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[Obsolete(nameof(NichtGetestetAttribute))]
	internal static Vector64<float> ElementsTruncatedToSingle(this Vector128<double> v)
		=> Sse2.ConvertToVector128Single(v).GetLower();

	//https://docs.microsoft.com/en-us/dotnet/api/system.runtime.intrinsics.vector256.cast
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[Ermittlung("JIT does recognize the pattern and optimizes it into essentially the same instructions as ConvertToVector256Double if AVX is available.")]
	public static Vector256<double> ConvertToVector256Double(in this Vector128<float> v)
	{
		// Widen yields lanes 0 to 1 and 2 to 3 as two double vectors; creating from lower then
		// upper keeps the lane order.
		var (lo, hi) = Vector128.Widen(v);
		return Vector256.Create(lo, hi);
	}

	///<summary>Wie Vector.ConditionalSelect</summary>
	/// <param name="ersaetze">Der Zielwert, wenn der <u><paramref name="probe"/></u>-Wert NaN ist.</param>
	[Anwendungskontext("Hinweis: Geschwindigkeit ist nur vergleichbar zu IsNaN")]
	internal static Vector256<double> NaN_Ersetzt(in Vector256<double> probe, in Vector256<double> ersaetze,
												  bool vorkommenIsUnwahrscheinlich = false)
	{
		// Each lane is all ones where probe is NaN and zero elsewhere, so it serves directly as a
		// blend mask.
		var mask = Vector256.IsNaN(probe);

		// When NaN is expected to be rare, an all-zero mask returns probe unchanged without
		// blending.
		if (vorkommenIsUnwahrscheinlich)
			if (Vector256.EqualsAll(mask, Vector256<double>.Zero))
				return probe;

		// Takes ersaetze where the mask is set and probe elsewhere: probe (1, NaN, 3, 4) with
		// ersaetze all 9 gives (1, 9, 3, 4).
		return (ersaetze & mask) | (probe & ~mask);
	}

	internal static bool HasNaN(in this Vector256<double> probe) => Vector256.ExtractMostSignificantBits(Vector256.IsNaN(probe)) != 0;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static Vector128<float> Quadrat(this Vector128<float> v) => v * v;
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static Vector256<float> Quadrat(this Vector256<float> v) => v * v;
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static Vector256<double> Quadrat(this Vector256<double> v) => v * v;

	/// <summary>
	/// Indexed by the number of decimal places, from 10^0 to 10^15; an index above 15 is out of
	/// range.
	/// </summary>
	public static ReadOnlySpan<double> Nkommastellenzehnerpotenzen
		=> new double[] { 1d, 10d, 100d, 1000d, 10000d, 100000d, 1e+06, 1e+07, 1e+08, 1e+09, 1e+10, 1e+11, 1e+12, 1e+13, 1e+14, 1e+15 };
	/// <summary>
	/// The same powers broadcast into four lanes each, for the vector rounding methods.
	/// </summary>
	public static ReadOnlySpan<Vector256<double>> Nkommastellenzehnerpotenzen256
		=> CollectionExts.Select_(Nkommastellenzehnerpotenzen, n => Vector256.Create(n));
	/// <summary>
	/// 9.007199254740992e15 equals 2^53; the test is whether the scaled value reaches that
	/// magnitude. Example: 12345.678 with 12 places scales to about 1.23e16, so it returns true.
	/// </summary>
	[Anwendungskontext("Ähnlichkeit: Siehe doubleRoundLimit bei Round")]
	public static bool Einhalb_BehandlungBeiRundungIsErforderlich(double wert, byte nkommastellenanzahl)
		=> Math.Abs(wert * Nkommastellenzehnerpotenzen[nkommastellenanzahl]) >= 9.007199254740992e+15;
	/// <summary>
	/// Holds only for fewer than 7 places and magnitudes below 1e9, so the scaled value stays below
	/// 1e16.
	/// </summary>
	[Ermittlung("Limit: Zehnerpotenz(7) * 1e9 = doubleRoundLimit")]
	public static bool RundungsgrenzeDBL_idR_Eingehalten(double wert, byte nkommastellenanzahl)
		=> nkommastellenanzahl < 7 && Zahlen_.Abs(wert) < 1e+9;
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	//https://docs.microsoft.com/de-de/dotnet/api/system.runtime.intrinsics.vector256.abs?view=net-6.0&viewFallbackFrom=netcore-3.1
	public static Vector256<double> Gerundet(this in Vector256<double> proben,
											 in Vector256<double> nkommastellenzehnerpotenz256,
											 [Ermittlung(nameof(Einhalb_BehandlungBeiRundungIsErforderlich))]
											 bool nachkommastellenImExponentialbereichZumEinhalbfallKontrollieren,
											 MidpointRounding mode =
												 default
											 /*MidpointRounding.ToEven(Default für die Vektormethoden auch)*/,
											 in Vector256<double> nkommastellenExponentialEpsilon = default)
	{
		// Moves the wanted decimal places in front of the point, for example 1.25 times 10 gives
		// 12.5.
		var probeNkommastellenverschoben = proben * nkommastellenzehnerpotenz256;
		// A lane is a half case when its absolute fraction is within
		// nkommastellenExponentialEpsilon of 0.5, and the zero default matches only an exact 0.5.
		// Truncate keeps the sign, so negative inputs give negative fractions, which Abs folds.
		// One matching lane sends all four lanes to scalar Math.Round.
		var rundungen = nachkommastellenImExponentialbereichZumEinhalbfallKontrollieren
						&& EinhalbfallVorhanden(probeNkommastellenverschoben - Vector256.Truncate(probeNkommastellenverschoben),
							   nkommastellenExponentialEpsilon)
							? Vector256.Create(Math.Round(probeNkommastellenverschoben[0], 0, mode),
											   Math.Round(probeNkommastellenverschoben[1], 0, mode),
											   Math.Round(probeNkommastellenverschoben[2], 0, mode),
											   Math.Round(probeNkommastellenverschoben[3], 0, mode))
							: Vector256.Round(probeNkommastellenverschoben, mode);
		// Scales back: 12.5 rounds to 12 under the default ToEven and gives 1.2, or to 13 under
		// AwayFromZero and gives 1.3. The division can leave tails such as those in the summary
		// above.
		return rundungen / nkommastellenzehnerpotenz256;
	}
	/// <summary>
	/// Single vector round-to-nearest-even with no half-case check: 12.5 becomes 12.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Vector256<double> GerundetOhneExponentialbereichsnachkommastellenEinhalbfallkontrolle(
		this in Vector256<double> proben,
		in Vector256<double>
			nkommastellenzehnerpotenz256)
		=> Vector256.Round(proben * nkommastellenzehnerpotenz256) / nkommastellenzehnerpotenz256;
	/// <summary>
	/// Applies the scalar Zahlen_.Aufgerundet to both lanes with the same places and strategy.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Vector128<double> Aufgerundet(this in Vector128<double> proben, byte dezimal,
												Aufrundungsstrategie strategie = Aufrundungsstrategie.AwayFromZero)
		=> Vector128.Create(Zahlen_.Aufgerundet(proben[0], dezimal, strategie), Zahlen_.Aufgerundet(proben[1], dezimal, strategie));

	/// <summary>
	/// Rounds each lane up to the next multiple of differenzenfolge; zero leaves v as it is. With
	/// step 5, 7 becomes 10 and 10 stays 10. A negative step rounds down instead: 7 with step -5
	/// becomes 5.
	/// </summary>
	internal static Vector128<float> GerundetAufNxtArithmFolger(this Vector128<float> v, int differenzenfolge)
	{
		if (differenzenfolge != 0)
		{
			var of = Create((float)differenzenfolge);
			v = Ceiling(v / of) * differenzenfolge;
		}

		return v;
	}
	/// <summary>
	/// Rounds up as above, then truncates to int; the lanes are already whole, so within int range
	/// the conversion changes nothing.
	/// </summary>
	internal static Vector128<int> GerundetAufNxtArithmFolgerI(this Vector128<float> v, int differenzenfolge)
		=> ElementsToInt32(v.GerundetAufNxtArithmFolger(differenzenfolge));
	internal static Vector256<float> GerundetAufNxtArithmFolger(this Vector256<float> v, int differenzenfolge)
	{
		if (differenzenfolge != 0)
		{
			var of = Vector256.Create((float)differenzenfolge);
			v = Vector256.Ceiling(v / of) * differenzenfolge;
		}

		return v;
	}
	internal static Vector256<int> GerundetAufNxtArithmFolgerI(this Vector256<float> v, int differenzenfolge)
		=> ElementsToInt32(v.GerundetAufNxtArithmFolger(differenzenfolge));
	/// <summary>
	/// Double variant ending in the AVX truncating conversion, which packs four lanes into a
	/// 128-bit int vector.
	/// </summary>
	internal static Vector128<int> GerundetAufNxtArithmFolgerI(this Vector256<double> v, int differenzenfolge)
	{
		if (differenzenfolge != 0)
		{
			var of = Vector256.Create((double)differenzenfolge);
			v = Vector256.Ceiling(v / of) * differenzenfolge;
		}

		return v.ElementsToInt32();
	}

	public static (float _0,float _1,float _2) Tuple(this Vector3 v) => (v.X,v.Y,v.Z);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static (double _0, double _1) Tupel(this in Vector128<double> v) => (v[0], v[1]);
	/// <summary>
	/// Lanes copied in order; Tuple3 drops lane 3.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static (double,double,double,double) Tuple(this in Vector256<double> v)
		=> (v[0], v[1], v[2], v[3]);
	/// <summary> <c>tupleWert2_3 wird verworfen.</c></summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static (double _0, double _1, double _2) Tuple3(this in Vector256<double> v)
		=> (v[0], v[1], v[2]);


	/// <summary>
	/// Sorts four values ascending with vector min and max passes. Vector&lt;T&gt;.Count must be at
	/// least four, or copying the four items into eingabe fails.
	/// </summary>
	[Experimental("xxx")]
	internal static InlineSammlung4<T> Sortiert<T>(InlineSammlung4<T> sam)
			where T : unmanaged, INumber<T>
	{
		Span<T> eingabe = stackalloc T[Vector<T>.Count];
		sam.AsSpan().CopyTo(eingabe);
		// Lanes past the fourth are zeroed so they carry no stray values into the vector.
		for (int n = 4; n < Vector<T>.Count; n++)
			eingabe[n] = default;
		var v = new Vector<T>(eingabe);
		// Lanes 0 and 1 take the minima and lanes 2 and 3 the maxima of v1 and v2. Paired with a
		// permuted copy of v, this puts each pair's smaller value low and its larger value high.
		Vector<T> CompareSwap(Vector<T> v1, Vector<T> v2)
		{
			Vector<T> min = Vector.Min(v1, v2),
				max = Vector.Max(v1, v2);

			Span<T> st=stackalloc T[Vector<T>.Count];
			st[0] = min[0];
			st[1] = min[1];
			st[2] = max[2];
			st[3] = max[3];
			return new Vector<T>(st);
		}

		// Permutes lanes so that lane k of the result is v[ik]; lanes past the fourth are zeroed.
		Vector<T> SwapPairs(Vector<T> v, int i0, int i1, int i2, int i3)
		{
			Span<T> b=stackalloc T[Vector<T>.Count];
			b[0] = v[i0];
			b[1] = v[i1];
			b[2] = v[i2];
			b[3] = v[i3];
			for (int n = 4; n < Vector<T>.Count; n++)
				b[n] = default;
			return new Vector<T>(b);
		}

		// The three compare-swap rounds form a sorting network for four lanes: first pairs (0,2)
		// and (1,3), then the two minima and the two maxima after regrouping, then the middle
		// pair (1,2). After the third round lanes 0 to 3 are ascending.
		v = CompareSwap(v,SwapPairs(v,2,3,0,1));
		// Example (4, 1, 3, 2): the first round gives (3, 1, 4, 2), regrouping gives (3, 4, 1, 2),
		// the second round gives (1, 2, 3, 4), and the third leaves it so.
		v = SwapPairs(v,0,2,1,3);
		v = CompareSwap(v, SwapPairs(v,2,3,0,1));
		v = CompareSwap(v, SwapPairs(v,0,2,1,3));

		// Only lanes 0 to 3 carry sorted data; the rest are dropped.
		return _Inlinesammlungsausdruecke.Create4<T>([v[0], v[1], v[2], v[3]]);
	}

	/// <summary>
	/// Rotates by a quarter turn: by default (x, y) becomes (-y, x), so (1, 0) gives (0, 1); with
	/// the flag set it becomes (y, -x), so (1, 0) gives (0, -1).
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[Ermittlung("Perpendikular")]//(Kopie: (y, -x) oder (-y,x))
	internal static Vector128<double> Perpendikular(this in Vector128<double> v,bool perpendikularImUZS=false)
		=> perpendikularImUZS ? Create(v[1], -v[0]) : Create(-v[1], v[0]);
	/// <summary>
	/// Shifts lanes down by one and appends a value: (a, b, c, d) with x gives (b, c, d, x).
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static Vector128<int> Linksgerueckt(this in Vector128<int> v, int anhangBeimIndex3)
	   => Create(v[1], v[2], v[3], anhangBeimIndex3);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static Vector256<double> Linksgerueckt(this in Vector256<double> v, double anhangBeimIndex3)
		=> Vector256.Create(v[1], v[2],v[3], anhangBeimIndex3);
	/// <summary>
	/// Arithmetic sequence in four lanes: item0 5 with step 2 gives (5, 7, 9, 11).
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static Vector128<int> CreateSequential(int item0, int inkrement = 1)
		=> Create(item0, item0+inkrement, item0+2*inkrement, item0+3*inkrement);
	/// <summary>
	/// Broadcasts the square of epsilon: 1e-8 gives 1e-16 in every lane.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static Vector256<double> NullerweiterungInversExponentverschiebung(RechtsoffenIntervall01stelle<double> epsilon)
		=> Vector256.Create(Zahlen_.Quadrat(epsilon.Wert));
	/// <summary>
	/// Broadcasts epsilon divided by 10^n; the power from Math.Pow is also passed to
	/// ErweiterungenBCL.Identity along with the out parameter.
	/// </summary>
	private static Vector256<double> NullerweiterungInversExponentverschiebung(byte nkommastellenanzahl,
																			   Vorzeichensoffenintervallstelle<double> epsilon,
																			   out double nkommastellenzehnerpotenz256)
		=>	Vector256.Create(epsilon.Wert / ErweiterungenBCL.Identity(Math.Pow(10d, nkommastellenanzahl), out nkommastellenzehnerpotenz256));
	/// <summary>
	/// Builds epsilon from Zahlen_.DezimalstelleEinheit for the given places, passes it out, and
	/// broadcasts its square through the one-argument overload.
	/// </summary>
	private static Vector256<double> NullerweiterungInversExponentverschiebung(byte nkommastellenanzahl,
																			   out RechtsoffenIntervall01stelle<double> epsilon)
		=> NullerweiterungInversExponentverschiebung(ErweiterungenBCL.Identity(new RechtsoffenIntervall01stelle<double>(Zahlen_.DezimalstelleEinheit<double>(nkommastellenanzahl)), out epsilon));
}
