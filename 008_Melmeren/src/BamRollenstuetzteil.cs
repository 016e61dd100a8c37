/*
 * Describes a rebar spiral part by its bar diameter, a bar length setting that is either derived
 * or given, and a number of turns. Static helpers compute the helix bar length from a basket
 * diameter and a turn count, in scalar or 4- and 8-lane vector form, and derive masses from those
 * lengths through RebarDiameter. The static length range is built from the length at the minimum
 * and maximum basket diameters and turn counts. Equality, hashing and ToString cover exactly the
 * three stored values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using System.Text;

namespace Melmeren;


/// <summary>Stabdurchmesser, Stablängenangabe, Windungszahl.</summary>
[StructLayout(LayoutKind.Auto)]
public readonly partial struct BamRollenstuetzteil(RebarDiameter stabdmsr, Zahlwertangabe<float> stablaenge,
                                                   float windungszahl) : IEquatable<BamRollenstuetzteil>
{
    /// <summary>
    /// Backing field of BarDiameter; the init accessor lets a with-expression replace it while
    /// Stabdmsr keeps reading the same field.
    /// </summary>
    private readonly RebarDiameter barDiameter = stabdmsr;

    public RebarDiameter BarDiameter
    {
        readonly get => barDiameter;
        init => barDiameter = value;
    }
    /// <summary>Der Stabdurchmesser (<see cref="BarDiameter"/>).</summary>
    public RebarDiameter Stabdmsr => barDiameter;
    /// <summary>
    /// When NachBerechnung is set, the length is derived from the basket diameters and Wert is not
    /// range-checked (see StablaengeOK).
    /// </summary>
    public readonly Zahlwertangabe<float> Stablaengenangabe = stablaenge;
    /// <summary>Ganzzahl empfohlen. Min: <see cref="MinWindungszahl"/>, Max: <see cref="MaxWindungszahl"/></summary>
    public readonly float Windungszahl = windungszahl;

    /// <summary>Mindestwert: <see cref="BarDiameter"/>(<c>12f</c>), Stablänge = Formdmsr-Summe (ermittelt).</summary>
    public static BamRollenstuetzteil Mindestanforderung(float stabdmsr = MinStabdmsr) => new(new(stabdmsr), new Zahlwertangabe<float>(true, 0f),
        MinWindungszahl);

    /// <summary>
    /// Copies the length setting and turn count unchanged and replaces only the diameter.
    /// </summary>
    public BamRollenstuetzteil MitNeuenStabdmsr(RebarDiameter stabdmsr) => new(stabdmsr, Stablaengenangabe, Windungszahl);
    /// <summary>
    /// Builds a new array on each call, so callers may change it; in imperial mode each diameter is
    /// replaced by its ImperialEquiv.
    /// </summary>
    public static RebarDiameter[] Stabdmsrn(bool imperial)
    {
        RebarDiameter[] stabdmsrn = [new RebarDiameter(12f), new RebarDiameter(16f)];
        if (imperial)
            for (int i = 0; i < stabdmsrn.Length; i++) stabdmsrn[i] = stabdmsrn[i].ImperialEquiv();
        return stabdmsrn;
    }

    /// <summary>Wird oft als Präfix für Schalter und Anzeigen für den Standard <b>Stabdurchmesser</b> genutzt.</summary>
    public static string Aliasname_Uebersetzt() => BamSprache.Uebersetzung(1804);

    /// <summary>Wird oft als Präfix für Schalter, Anzeigen und Inputs für den Standard <b>Korbdurchmesser</b> genutzt.</summary>
    public static string Formname_Uebersetzt() => BamSprache.Uebersetzung(857);

    /// <summary><see cref="Stablaengenbereich"/>(<c><see cref="Stablaengenbereich"/>.<see cref="IdealGrenzwerte{T}.Ideal"/></c>)</summary>
    public static int DefaultStablaenge(bool asImperial)
    {
        // Metric returns the ideal length unchanged; otherwise the ideal is divided by
        // FactorInToMm and rounded to a multiple of 10.
        if (!asImperial)
            return Stablaengenbereich.Ideal;
        return Zahlen_.GerundetAufNxtArithmFolger(Stablaengenbereich.Ideal * (1 / Einheiten.FactorInToMm), 10);
    }

    /// <summary>
    /// A derived length always passes; a given length is checked as a metric value.
    /// </summary>
    public readonly bool StablaengeOK() => Stablaengenangabe.NachBerechnung || StablaengeOK(Stablaengenangabe.Wert, false);
    public static bool StablaengeOK(float laenge, bool asImperial)
    {
        // Imperial input is converted with FLT_FactorInToMm before the check, because the range is
        // metric; both bounds are inclusive.
        float computedStablg = asImperial ? laenge * Einheiten.FLT_FactorInToMm : laenge;
        return Stablaengenbereich.Min <= computedStablg && Stablaengenbereich.Max >= computedStablg;
    }

    /// <returns>Masse der Summe aller Stablängen in kg, gerundet auf <paramref name="dezimal"/> Nachkommastellen.</returns>
    public static double MasseKg(Span<short> formdmsrn, float stabdmsr, float windungszahl, byte dezimal = 2)
    {
        // Each length is rounded by Stablaenge before it is summed, so the total can differ from
        // rounding the exact sum; an empty span gives length 0.
        int summeStablaengen = 0;
        foreach (short dmsr in formdmsrn) summeStablaengen += Stablaenge(dmsr, windungszahl);
        return Math.Round(MasseKg(stabdmsr, summeStablaengen), dezimal);
    }
    /// <returns>In kg (Kilogramm). Der Massewert ist immer <c>≥ 0</c>.</returns>
    public static double MasseKg(float stabdmsr, double stablaenge) => RebarDiameter.MasseKg(stabdmsr, stablaenge);

    /// <summary>
    /// Computes one mass per lane from the four lane lengths.
    /// </summary>
    internal static Vector128<float> MassenKg(float stabdmsr, float windungszahl, in Vector128<float> formDmsrn)
        => RebarDiameter.MassenKg(stabdmsr, Stablaengen(in formDmsrn, windungszahl));
    internal static double GesamtmasseKg(float stabdmsr, float windungszahl, in Vector128<float> formDmsrn)
    {
        Vector128<float> massen = MassenKg(stabdmsr, windungszahl, in formDmsrn);
        // Adds all four lanes; a lane with diameter 0 still has length windungszahl * 60 (120 for
        // 2 turns), so unused lanes add mass.
        return SIMD.Sum(in massen);
    }
    /// <inheritdoc cref="RollenstuetzteilMasseKg{T}(Span{T}, float, float, Zahlwertangabe{float}, out int)"/>
    public readonly double GesamtmasseKg<T>(Span<T> baender, out int anzahlAktiverBaender) where T : Bandstelledaten
         => RollenstuetzteilMasseKg(baender, BarDiameter.Diameter, Windungszahl, Stablaengenangabe, out anzahlAktiverBaender);
    /// <summary><inheritdoc cref="RollenstuetzteilMasseKg{T}(Span{T}, float, float, Zahlwertangabe{float}, out int)" path="/summary"/><br /><inheritdoc cref="MasseKg(float, double)" path="/returns"/></summary>
    public readonly double GesamtmasseKg<T>(Span<T> baender, out int anzahlAktiverBaender, byte nachkommastellen) where T : Bandstelledaten
         => Math.Round(RollenstuetzteilMasseKg(baender, BarDiameter.Diameter, Windungszahl, Stablaengenangabe, out anzahlAktiverBaender), nachkommastellen);
    /// <summary>Masse der Spiralen aller aktiven Bänder in kg.</summary>
    public static double RollenstuetzteilMasseKg<T>(Span<T> baender, float stabdmsr, float windungszahl, Zahlwertangabe<float> jedeSpiralenlaenge, out int anzahlAktiverBaender) where T : Bandstelledaten
    => MasseKg(stabdmsr,
               BandExts.RollenstuetzteilGesamtStablaenge(baender, windungszahl, jedeSpiralenlaenge, out anzahlAktiverBaender));

    /// <summary>Stablänge der Spirale, gerundet auf ein Vielfaches von <see cref="StablaengeDifferenzenfolge"/>.</summary>
    public readonly int Stablaenge(float spiralformDmsr) => Stablaenge(spiralformDmsr, Windungszahl);

    /// <summary>Stablänge der Spirale, gerundet auf ein Vielfaches von <see cref="StablaengeDifferenzenfolge"/>.</summary>
    public static int Stablaenge(float spiralformDmsr, float windungszahl)
        => Zahlen_.GerundetAufNxtArithmFolger(
            windungszahl * MathF.Sqrt(MathF.Pow(MathF.PI * spiralformDmsr, 2) + QuadratRegelHelixsteigung), StablaengeDifferenzenfolge);

    /// <summary>
    /// Inverse of Stablaenge without rounding, so a round trip through the rounded length does not
    /// give back the exact turn count.
    /// </summary>
    [Ermittlung("Gemäß Stablaenge")]
    internal static float Windungsanzahl(float spiralformDmsr, int stablaenge)
         => stablaenge / MathF.Sqrt(MathF.Pow(MathF.PI * spiralformDmsr, 2) + QuadratRegelHelixsteigung);

    /// <summary>
    /// Solves the length formula for the diameter; when stablaenge / windungszahl is below 60 the
    /// root argument is negative and the result is NaN.
    /// </summary>
    [Ermittlung("Gemäß Stablaenge")]
    internal static float BasketDiameter(float stablaenge, float windungszahl)
        => MathF.Sqrt(MathF.Pow(stablaenge / windungszahl, 2) - QuadratRegelHelixsteigung) / MathF.PI;

    /// <summary>
    /// The literal 60f must equal RegelHelixsteigung, which the scalar formula uses; change both
    /// together. Example: diameter 200 with 2 turns gives sqrt((π·200)² + 3600) · 2 ≈ 1262.4, which
    /// is then rounded to a multiple of 5.
    /// </summary>
    internal static Vector128<float> Stablaengen(in Vector128<float> spiralformDmsrn, float windungszahl)
         => SIMD.GerundetAufNxtArithmFolger(
               windungszahl * Vector128.Sqrt(SIMD.Quadrat(MathF.PI * spiralformDmsrn) + SIMD.Quadrat(Vector128.Create(60f))),
               StablaengeDifferenzenfolge);
    /// <summary>
    /// Same lengths as the float version, converted lane by lane to int.
    /// </summary>
    internal static Vector128<int> StablaengenI(in Vector128<float> spiralformDmsrn, float windungszahl)
         => SIMD.ElementsToInt32(Stablaengen(in spiralformDmsrn, windungszahl));
    /// <summary>
    /// The 8-lane variant rounds straight to int lanes instead of rounding floats first.
    /// </summary>
    internal static Vector256<int> Stablaengen(in Vector256<float> spiralformDmsrn, float windungszahl)
         => SIMD.GerundetAufNxtArithmFolgerI(
               windungszahl * Vector256.Sqrt(SIMD.Quadrat(MathF.PI * spiralformDmsrn) + SIMD.Quadrat(Vector256.Create(60f))),
               StablaengeDifferenzenfolge);

    /// <summary>
    /// Subtracts 10 first and then clamps to 200..750; only in-range values are rounded to a
    /// multiple of 50. Example: 190 becomes 180 and returns 200.
    /// </summary>
    internal static short SelectKorbdmsr(double korbdmsr_NachBerechnung)
    {
        korbdmsr_NachBerechnung -= 10;
        if (korbdmsr_NachBerechnung < MinKorbdmsr) return MinKorbdmsr;
        if (korbdmsr_NachBerechnung > MaxKorbdmsr) return MaxKorbdmsr;
        return (short)Zahlen_.GerundetAufNxtArithmFolger(korbdmsr_NachBerechnung, KorbdmsrDifferenzenfolge);
    }

    /// <summary>
    /// Every entry starts at the minimum basket diameter; a count of 0 gives an empty array.
    /// </summary>
    internal static short[] DefaultKorbdmsrn(int anzahl)
    {
        short[] returnwert = new short[anzahl];
        Array.Fill(returnwert, MinKorbdmsr);
        return returnwert;
    }

    /// <summary>
    /// Expects bars sorted by TEC_Masze().Item2 and returns the largest gap between neighbours that
    /// reaches the threshold, 0 if no gap does, and defaultreturn when there are fewer than two
    /// bars.
    /// </summary>
    internal static double MaszgebenderTeppichStababstand<T>(Span<T> staebeInQuerSortiert, double defaultreturn = double.NaN) where T : IStab
    {
        double returnwert = defaultreturn;
        if (staebeInQuerSortiert.Length > 1)
        {
            double schwelle = BamTeppich.Stababstandpruefungsdaten().Schwelle;
            returnwert = 0;
            int fehlerbehaftetStabanzahl = 0;

            double lastStab = staebeInQuerSortiert[0].TEC_Masze().Item2;
            for (int i = 1; i < staebeInQuerSortiert.Length; ++i)
            {
                double stabstawIdx = staebeInQuerSortiert[i].TEC_Masze().Item2;

                double measurestawFromLast = stabstawIdx - lastStab;
                if (measurestawFromLast >= schwelle)
                {
                    ++fehlerbehaftetStabanzahl;
                    if (measurestawFromLast > returnwert) returnwert = measurestawFromLast;
                }
                // Stops after the third gap at or above the threshold, so gaps further on are not
                // compared.
                if (fehlerbehaftetStabanzahl == 3) break;
                lastStab = stabstawIdx;
            }
        }

        return returnwert;
    }

    /// <summary>
    /// Builds the form "BamRollenstuetzteil { BarDiameter = …, Stablaengenangabe = …, Windungszahl
    /// = … }".
    /// </summary>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(nameof(BamRollenstuetzteil));
        sb.Append(" { ");
        if (PrintMembers(sb))
        {
            sb.Append(' ');
        }
        sb.Append('}');
        return sb.ToString();
    }

    private bool PrintMembers(StringBuilder builder)
    {
        builder.Append("BarDiameter = ").Append(barDiameter).Append(", Stablaengenangabe = ").Append(Stablaengenangabe).Append(", Windungszahl = ").Append(Windungszahl);
        return true;
    }

    public static bool operator !=(BamRollenstuetzteil left, BamRollenstuetzteil right) => !(left == right);

    public static bool operator ==(BamRollenstuetzteil left, BamRollenstuetzteil right) => left.Equals(right);

    /// <summary>
    /// Combines the three hashes with a constant multiplier; overflow wraps in the default
    /// unchecked context.
    /// </summary>
    public override int GetHashCode() => ((EqualityComparer<RebarDiameter>.Default.GetHashCode(barDiameter) * -1521134295 + EqualityComparer<Zahlwertangabe<float>>.Default.GetHashCode(Stablaengenangabe)) * -1521134295) + EqualityComparer<float>.Default.GetHashCode(Windungszahl);

    public override bool Equals(object? obj) => obj is BamRollenstuetzteil beschreibung && Equals(beschreibung);

    /// <summary>
    /// EqualityComparer&lt;float&gt;.Default uses float.Equals, so two NaN turn counts compare
    /// equal, and == and != inherit this.
    /// </summary>
    public bool Equals(BamRollenstuetzteil other) => EqualityComparer<RebarDiameter>.Default.Equals(barDiameter, other.barDiameter) && EqualityComparer<Zahlwertangabe<float>>.Default.Equals(Stablaengenangabe, other.Stablaengenangabe) && EqualityComparer<float>.Default.Equals(Windungszahl, other.Windungszahl);

    /// <summary>Die größte Zeichenlänge einer Kombination von Korbdurchmessern.</summary>
    public static int MaxFormdmsrnkombiZeichenlaenge { get; } = String_.Laenge_ZeichengetrennteWerte(new Mengenkomponente<int, int>(3,
        Zahlen_.Zahl(BamMaschinendaten.AllerMaxBandanzahl).OfType<int>()), 1);
    /// <summary>
    /// Must be initialised before Stablaengenbereich and MinMasse, which read it; static
    /// initialisers run in textual order.
    /// </summary>
    public static short StablaengeBeimMinKorbdmsr { get; } = (short)Stablaenge(MinKorbdmsr, MinWindungszahl);
    /// <summary>Ideal ist (<see cref="IdealGrenzwerte{T}.Ideal"/>) = <see cref="Stablaenge(float, float)"/>(<see cref="MinKorbdmsr"/>, <see cref="MinWindungszahl"/>).</summary>
    public static IdealGrenzwerte<short> Stablaengenbereich { get; } = new((short)(StablaengeBeimMinKorbdmsr - StablaengeDifferenzenfolge), StablaengeBeimMinKorbdmsr, (short)Stablaenge(MaxKorbdmsr, MaxWindungszahl));
    /// <summary>Masse in kg eines Stabs mit <see cref="MinStabdmsr"/> und der Länge <see cref="StablaengeBeimMinKorbdmsr"/>.</summary>
    public static float MinMasse = 887_814.2f * StablaengeBeimMinKorbdmsr / 1_000_000_000;

    /// <summary>
    /// Column label for basket diameter and bar length pairs.
    /// </summary>
    public const string FormdmsrStrichStablaenge = "Ø/L [mm]";
    /// <summary>'<c>3</c>' Zeichen (z.B. '<c>Ø40</c>')</summary>
    internal const int FormdmsrZeichenlaenge = 3;
    /// <summary>
    /// Together with MaxWindungszahl, bounds the turn count used for the length range.
    /// </summary>
    public const byte MinWindungszahl = 2;
    public const byte MaxWindungszahl = 4;
    /// <summary>
    /// Pitch term of the helix length per turn, sqrt((π·d)² + 60²); it is used squared as 3600.
    /// </summary>
    public const byte RegelHelixsteigung = 60;
    /// <summary><inheritdoc cref="RegelHelixsteigung"/> * <inheritdoc cref="RegelHelixsteigung"/></summary>
    private const short QuadratRegelHelixsteigung = RegelHelixsteigung * RegelHelixsteigung;
    public const byte MinStabdmsr = 12;
    /// <summary>
    /// Step to which SelectKorbdmsr rounds basket diameters.
    /// </summary>
    public const byte KorbdmsrDifferenzenfolge = 50;
    /// <summary>
    /// Step to which every computed bar length is rounded; the lower range bound lies one step
    /// below the ideal length.
    /// </summary>
    public const byte StablaengeDifferenzenfolge = 5;
    /// <summary>
    /// Lower clamp in SelectKorbdmsr, fill value of DefaultKorbdmsrn and the diameter that sets the
    /// ideal length.
    /// </summary>
    public const byte MinKorbdmsr = 200;
    /// <summary>
    /// Upper clamp in SelectKorbdmsr and, with MaxWindungszahl, the source of the maximum length.
    /// </summary>
    public const short MaxKorbdmsr = 750;
    /// <summary>Stablänge eines Rings mit 400 mm Durchmesser.</summary>
    internal const float _MinRingestablaenge = float.Pi * 400f;
    /// <summary>Masse in kg eines Rings mit <see cref="_MinRingestablaenge"/> bei <see cref="MinStabdmsr"/>.</summary>
    internal const float _MinRingmasse = 1.1156603f;
    /// <summary>Zulässige Massenabweichung je Ring in kg.</summary>
    internal const double _ZulMassenabweichungProRinge = 1.437962403555589E-1;
}
