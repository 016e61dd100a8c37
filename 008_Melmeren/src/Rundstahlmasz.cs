// RebarDiameter is the English name of Rundstahlmasz that some files of this library use.
global using RebarDiameter = Melmeren.Rundstahlmasz;
using System.Globalization;
using System.Numerics;
using System.Runtime.Intrinsics;
using Microsoft.CodeAnalysis;

namespace Melmeren;

/// <summary>
/// Size of a round reinforcing bar: its diameter in mm (metric) or in inches (ASTM), with the
/// symbol it is named by ('Ø' for a diameter, '#' for an ASTM bar number). Diameters below 3 are
/// taken as inches (<see cref="BarDiameterIsInInch" />): the largest ASTM bar #18 has 2.257".
/// The static members hold the ASTM/ISO tables and the mass rule (steel 7850 kg/m³).
/// </summary>
public readonly partial record struct Rundstahlmasz
{
	public float Dmsr { get; }
	public char Nennsymbol { get; }

	/// <summary>The symbol is '#' for an ASTM bar diameter and 'Ø' otherwise.</summary>
	public Rundstahlmasz(float dmsr) : this(dmsr, IsImperialBarDiameter(dmsr) ? '#' : 'Ø') { }

	public Rundstahlmasz(float dmsr, char nennsymbol)
	{
		Dmsr = dmsr;
		Nennsymbol = nennsymbol;
	}

	/// <summary>English name used by some callers (RebarDiameter).</summary>
	public float Diameter => Dmsr;

	#region Tabellen

	/// <summary>Bar #2 (1/4"), which has no ISO equivalent in <see cref="Standardzuordnungen" />.</summary>
	public static RebarMapAstmToISO RebarNr2 { get; } = new(2, 0.25f, 6);

	/// <summary>ASTM bars (number, diameter in inches) with the ISO diameter in mm used instead, ascending.</summary>
	public static RebarMapAstmToISO[] Standardzuordnungen { get; } =
	[
		new(3, 0.375f, 10), new(4, 0.5f, 12), new(5, 0.625f, 16), new(6, 0.75f, 20), new(7, 0.875f, 22), new(8, 1f, 25),
		new(9, 1.128f, 28), new(10, 1.27f, 32), new(11, 1.41f, 36), new(14, 1.693f, 40), new(18, 2.257f, 50),
	];

	/// <summary>The standard ISO diameters in mm.</summary>
	private static readonly float[] StandarddmsrnISO = [6, 8, 10, 12, 14, 16, 20, 25, 28, 32, 40, 50];

	/// <summary>Allowed deviation of a diameter from its nominal size: (inches, mm).</summary>
	public static (float Zoll, float MM) Grenzabmasz { get; } = (0.01f, 0.3f);

	#endregion

	#region Einheiten und Rundung

	/// <summary>Diameters between 0 and 3 are inches; 3 and above are mm.</summary>
	public static bool BarDiameterIsInInch(float dmsr) => dmsr > 0 && dmsr < 3;

	public static bool IsMetricBarDiameter(float dmsr) => dmsr >= 3;

	/// <summary>True for the diameter of an ASTM bar of <see cref="Standardzuordnungen" /> or #2, within <see cref="Grenzabmasz" />.</summary>
	public static bool IsImperialBarDiameter(float dmsr) => ImperialMapIndex(dmsr) >= 0 || MathF.Abs(dmsr - RebarNr2.Dmsr.AstmZoll) <= Grenzabmasz.Zoll;

	/// <summary>True for a value larger than any ASTM bar diameter (e.g. a bar number typed where inches belong).</summary>
	public static bool ExceedsImperialBarDiameter(float dmsr) => dmsr > Standardzuordnungen[^1].Dmsr.AstmZoll + Grenzabmasz.Zoll;

	/// <summary>True for an ASTM diameter or a standard ISO diameter.</summary>
	public static bool IsStandarddmsr(float dmsr) => BarDiameterIsInInch(dmsr) ? IsImperialBarDiameter(dmsr) : Array.IndexOf(StandarddmsrnISO, dmsr) >= 0;

	/// <summary>Equal within <see cref="Grenzabmasz" /> of the unit of <paramref name="a" />.</summary>
	public static bool EqualsApprox(double a, double b) => Math.Abs(a - b) <= (BarDiameterIsInInch((float)a) ? Grenzabmasz.Zoll : Grenzabmasz.MM);

	/// <summary>
	/// Rounds a diameter to the step of its unit: inches to 3 decimals (as the ASTM diameters,
	/// e.g. 1.128), mm to whole mm (so 0.5" × 25.4 = 12.7 gives 13, the soft-metric name of bar #4).
	/// </summary>
	public static float Runden(float dmsr) => MathF.Round(dmsr, BarDiameterIsInInch(dmsr) ? 3 : 0, MidpointRounding.AwayFromZero);

	/// <inheritdoc cref="Runden(float)" />
	public static T Runden<T>(T dmsr) where T : IFloatingPoint<T> => T.CreateChecked(Runden(float.CreateChecked(dmsr)));

	/// <summary>The nearest standard ISO diameter to a diameter in mm.</summary>
	public static float RundenDmsrMmAufNaeheISO(float mm) => Naechster(StandarddmsrnISO, mm);

	/// <summary><paramref name="dmsr" /> itself if it is a standard diameter, else the nearest standard diameter of its unit.</summary>
	public static float GleichOrNaechsterStandarddmsrZum(float dmsr, float defaultreturn)
	{
		if (float.IsNaN(dmsr) || dmsr <= 0) return defaultreturn;
		if (IsStandarddmsr(dmsr)) return dmsr;
		return BarDiameterIsInInch(dmsr) ? AmNaechstenStabgrosseZum(dmsr).Dmsr.AstmZoll : RundenDmsrMmAufNaeheISO(dmsr);
	}

	#endregion

	#region ASTM ↔ ISO

	/// <summary>The entry of <see cref="Standardzuordnungen" /> nearest to a diameter, compared in inches or mm by its unit.</summary>
	public static RebarMapAstmToISO AmNaechstenStabgrosseZum(float dmsr)
	{
		bool zoll = BarDiameterIsInInch(dmsr);
		int besterIndex = 0;
		float besteAbweichung = float.MaxValue;
		for (int i = 0; i < Standardzuordnungen.Length; i++)
		{
			float abweichung = MathF.Abs((zoll ? Standardzuordnungen[i].Dmsr.AstmZoll : Standardzuordnungen[i].Dmsr.IsoMM) - dmsr);
			if (abweichung < besteAbweichung) (besterIndex, besteAbweichung) = (i, abweichung);
		}
		return Standardzuordnungen[besterIndex];
	}

	/// <summary>The ASTM diameter in inches whose ISO equivalent is <paramref name="mm" />, else 0.</summary>
	public static float FindImperialEquivOf(byte mm) => FindImperialEquivOf(mm, default(RebarMapAstmToISO));

	/// <summary>The ASTM diameter in inches whose ISO equivalent is <paramref name="mm" />, else that of <paramref name="ersatz" />.</summary>
	public static float FindImperialEquivOf(float mm, RebarMapAstmToISO ersatz)
	{
		foreach (var map in Standardzuordnungen)
			if (map.Dmsr.IsoMM == mm) return map.Dmsr.AstmZoll;
		return ersatz.Dmsr.AstmZoll;
	}

	/// <summary>The ISO diameter in mm used for an ASTM diameter in inches, else the diameter converted to mm.</summary>
	public static float FindMetricEquivOf(float zoll)
	{
		int i = ImperialMapIndex(zoll);
		return i >= 0 ? Standardzuordnungen[i].Dmsr.IsoMM : zoll * Einheiten.FLT_FactorInToMm;
	}

	/// <summary>The bar number whose ISO equivalent is <paramref name="mm" />, else 0.</summary>
	public static byte ImperialEquivBarNrOf(byte mm)
	{
		foreach (var map in Standardzuordnungen)
			if (map.Dmsr.IsoMM == mm) return map.BarNr;
		return 0;
	}

	/// <summary>The ASTM bar number of a diameter in inches, else 0.</summary>
	public static byte ImperialBarNrOf(float zoll)
	{
		int i = ImperialMapIndex(zoll);
		if (i >= 0) return Standardzuordnungen[i].BarNr;
		return MathF.Abs(zoll - RebarNr2.Dmsr.AstmZoll) <= Grenzabmasz.Zoll ? RebarNr2.BarNr : (byte)0;
	}

	/// <inheritdoc cref="ImperialBarNrOf" />
	public static byte FindImperialBarNrOf(float zoll) => ImperialBarNrOf(zoll);

	/// <summary>The diameter in inches of an ASTM bar number, else NaN.</summary>
	public static float FindImperialBarD_InchOf(byte barNr)
	{
		if (barNr == RebarNr2.BarNr) return RebarNr2.Dmsr.AstmZoll;
		foreach (var map in Standardzuordnungen)
			if (map.BarNr == barNr) return map.Dmsr.AstmZoll;
		return float.NaN;
	}

	/// <summary>
	/// The table entry of an ASTM diameter, compared within <see cref="Grenzabmasz" /> or exactly;
	/// without a match the given replacement, else <see cref="RebarMapAstmToISO.DefaultUngueltig" />.
	/// </summary>
	public static RebarMapAstmToISO FindImperialToIsoMapOf(float zoll, (bool MitToleranz, Optional<RebarMapAstmToISO> Ersatz) sonst)
	{
		foreach (var map in Standardzuordnungen)
			if (sonst.MitToleranz ? MathF.Abs(map.Dmsr.AstmZoll - zoll) <= Grenzabmasz.Zoll : map.Dmsr.AstmZoll == zoll) return map;
		return sonst.Ersatz.HasValue ? sonst.Ersatz.Value : RebarMapAstmToISO.DefaultUngueltig;
	}

	/// <summary>The same bar in the other unit system: ASTM inches ↔ ISO mm (e.g. 12 mm ↔ #4, 0.5").</summary>
	public Rundstahlmasz StandardformatUmgekehrt()
		=> BarDiameterIsInInch(Dmsr) ? new(FindMetricEquivOf(Dmsr)) : new(AmNaechstenStabgrosseZum(Dmsr).Dmsr.AstmZoll);

	/// <summary>The ASTM bar nearest to this diameter, kept as it is if it is already in inches.</summary>
	public Rundstahlmasz ImperialEquiv() => BarDiameterIsInInch(Dmsr) ? this : new(AmNaechstenStabgrosseZum(Dmsr).Dmsr.AstmZoll);

	#endregion

	#region Masse

	/// <summary>Steel density in kg/mm³ (7850 kg/m³).</summary>
	public const double KgProKubikMM = 7.85e-6;

	/// <summary>Steel density in lb/in³ (490 lb/ft³).</summary>
	public const double LbProKubikZoll = 0.2836;

	/// <summary>Mass in kg of a steel volume in mm³.</summary>
	public static double MasseKg(double volumenKubikMM) => volumenKubikMM * KgProKubikMM;

	/// <summary>Mass in kg of a bar (diameter and length in mm).</summary>
	public static double MasseKg(double dmsr, double laenge) => MasseKg(Math.PI / 4 * dmsr * dmsr * laenge);

	/// <summary>Masses in kg of bars of one diameter and four lengths (mm).</summary>
	public static Vector128<float> MassenKg(float dmsr, Vector128<float> laengen) => laengen * (float)(Math.PI / 4 * dmsr * dmsr * KgProKubikMM);

	/// <summary>Mass in lb of a bar (diameter and length in inches).</summary>
	public static double MasseLb(double dmsr, double laenge) => Math.PI / 4 * dmsr * dmsr * laenge * LbProKubikZoll;

	/// <summary>Mass after a fitted rule: konst × dmsr^exp per unit of length, times the length.</summary>
	public static double Masse(float dmsr, double laenge, (float exp, double konst) gleichungParams)
		=> gleichungParams.konst * Math.Pow(dmsr, gleichungParams.exp) * laenge;

	#endregion

	#region Listen

	/// <summary>A copy of a diameter list.</summary>
	public static float[] DmsrnKopierenAus(IReadOnlyList<float> quelle) => DmsrnKopierenAus(quelle, false, false);

	/// <summary>A copy of a diameter list, each diameter <see cref="Runden(float)" />ed if asked, and sorted ascending if asked.</summary>
	public static float[] DmsrnKopierenAus(IReadOnlyList<float> quelle, bool runden, bool sortiert)
	{
		var kopie = new float[quelle.Count];
		for (int i = 0; i < kopie.Length; i++) kopie[i] = runden ? Runden(quelle[i]) : quelle[i];
		if (sortiert) Array.Sort(kopie);
		return kopie;
	}

	#endregion

	#region Text

	/// <summary>
	/// Reads "12", "12.5" or "12,5" (a diameter), "Ø12" and "#4" (an ASTM bar number, giving its
	/// diameter in inches with the symbol '#').
	/// </summary>
	public static bool TryParse(string text, out Rundstahlmasz rundstahlmasz)
	{
		rundstahlmasz = default;
		if (string.IsNullOrWhiteSpace(text)) return false;
		var zeichen = text.AsSpan().Trim();
		if (zeichen[0] == '#')
		{
			if (!byte.TryParse(zeichen[1..], NumberStyles.None, CultureInfo.InvariantCulture, out byte barNr)) return false;
			float zoll = FindImperialBarD_InchOf(barNr);
			if (float.IsNaN(zoll)) return false;
			rundstahlmasz = new(zoll, '#');
			return true;
		}
		if (zeichen[0] is 'Ø' or 'ø') zeichen = zeichen[1..].TrimStart();
		Span<char> puffer = stackalloc char[zeichen.Length];
		zeichen.CopyTo(puffer);
		puffer.Replace(',', '.');
		if (!float.TryParse(puffer, NumberStyles.Float, CultureInfo.InvariantCulture, out float dmsr) || dmsr <= 0 || !float.IsFinite(dmsr)) return false;
		rundstahlmasz = new(dmsr);
		return true;
	}

	/// <summary>"#4" for an ASTM bar diameter, else "Ø12" (invariant number).</summary>
	public static Span<char> Bezeichnung(float dmsr, Span<char> puffer)
	{
		byte barNr = BarDiameterIsInInch(dmsr) ? ImperialBarNrOf(dmsr) : (byte)0;
		puffer[0] = barNr != 0 ? '#' : 'Ø';
		bool ok = barNr != 0
			? barNr.TryFormat(puffer[1..], out int laenge, default, CultureInfo.InvariantCulture)
			: dmsr.TryFormat(puffer[1..], out laenge, default, CultureInfo.InvariantCulture);
		return ok ? puffer[..(laenge + 1)] : puffer[..1];
	}

	/// <summary>"#4" for a size named by its bar number, else the diameter (invariant), as <see cref="TryParse" /> reads it.</summary>
	public override string ToString()
		=> Nennsymbol == '#' && ImperialBarNrOf(Dmsr) is var barNr and not 0
			? "#" + barNr.ToString(CultureInfo.InvariantCulture)
			: Dmsr.ToString(CultureInfo.InvariantCulture);

	#endregion

	private static int ImperialMapIndex(float zoll)
	{
		for (int i = 0; i < Standardzuordnungen.Length; i++)
			if (MathF.Abs(Standardzuordnungen[i].Dmsr.AstmZoll - zoll) <= Grenzabmasz.Zoll) return i;
		return -1;
	}

	private static float Naechster(float[] werte, float wert)
	{
		float bester = werte[0];
		foreach (var w in werte)
			if (MathF.Abs(w - wert) < MathF.Abs(bester - wert)) bester = w;
		return bester;
	}
}

/// <summary>ASTM soft-metric bar names (the number is the diameter in mm); the value is the ASTM bar number.</summary>
public enum BarNrsMetricASTM : byte
{
	N10 = 3, N13 = 4, N16 = 5, N19 = 6, N22 = 7, N25 = 8, N29 = 9, N32 = 10, N36 = 11, N43 = 14, N57 = 18,
}
