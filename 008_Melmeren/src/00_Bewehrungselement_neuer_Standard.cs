/*
 * Encodes Eurocode 2 style rules for reinforcement: tables of bar diameters, concrete and steel
 * grades, cover and spacing limits, design strengths, and anchorage and lap lengths. Many methods
 * branch on the Norm held in Code, so one Eurocode2 instance covers several national variants, and
 * the subclasses only swap grade and diameter lists or defaults. A lap length is found in steps:
 * the public overload takes the larger and smaller diameter, the next overload takes tension and
 * compression, those use Lb_rqd (from Sigma_sd and Fbd) and L_bd, and the static overload applies
 * the Xg factor and the minimums. SIA_262 derives directly from ABaunorm and has its own spacing,
 * strength and lap rules.
 */
using System;
using System.Runtime.CompilerServices;

namespace Melmeren;

public class Eurocode2 : ABaunorm
{
    /// <summary>
    /// Exclusive bound: only diameters above 32 reduce the bond stress in
    /// VerminderungsfaktorDerVerbundspannung, so 32 itself keeps factor 1.
    /// </summary>
    public const byte ExklusivuntergrenzeHohesStabdmsrs = 32;
    internal const byte AllerMinVerankerungslaenge = 100;
    internal const byte AllerMinUebergreifungslaenge = 200;
    internal const byte AllermindestBetondeckung = 10;
    /// <summary>
    /// Shares its value with the absolute minimum cover, so the allowed cover deviation and that
    /// minimum are both 10.
    /// </summary>
    internal const byte ZulBetondeckungsabweichung = AllermindestBetondeckung;
    public const byte MinNennBetondeckung = 20;
    internal const byte IdealeDefaultBetondeckung = 25;
    internal const byte Hoechstbetondeckung = 85;
    internal const byte UeblicheBetondeckungsschritte = 5;
    /// <summary>
    /// Evaluates to 85 + 5 = 90.
    /// </summary>
    internal const byte AussergewoehnlicheBetondeckungschwelle = Hoechstbetondeckung + UeblicheBetondeckungsschritte;
    /// <summary>
    /// Includes ExklusivuntergrenzeHohesStabdmsrs as the value 32.
    /// </summary>
    internal static ReadOnlyArray<float> Stabdmsrn => [6, 8, 10, 12, 14, 16, 20, 25, 28, ExklusivuntergrenzeHohesStabdmsrs, 40, 50];
    private const byte Betonguetenanzahl = (byte)(2025 - 2018);
    public static ReadOnlyArray<Materialguete<byte>> Betonguete =
    [
        new ("C20/25", 20)
    ,   new ("C25/30", 25)
    ,   new ("C30/37", 30)
    ,   new ("C35/45", 35)
    ,   new ("C40/50", 40)
    ,   new ("C45/55", 45)
    ,   new ("C50/60", 50),
    ];
    public const char SonderzeichenInBetonguete = '/';
    private const byte _DefaultBetongueteIndexEC2 = 1;
    private const byte _DefaultStahlgueteIndexEC2 = 4;
    /// <summary>
    /// Rows are matched to Betonguete by position: row i holds the diameter multipliers for grade
    /// i, so the seven rows must stay in step with the seven grades. For example, C25/30 is index 1
    /// and gives (40, 58).
    /// </summary>
    protected internal static ReadOnlyArray<(byte GrundverankerungslaengenJeDmsrFuerGuteVerbundbereiche, byte GrundverankerungslaengenJeDmsrFuerSonstigeBereiche)> StabdmsrmultiplikatorenFuerGrundverankerungslaengenJeBetonguete = [
        (47, 67),
        (40, 58),
        (36, 51),
        (32, 46),
        (30, 42),
        (27, 39),
        (25, 36),
    ];
    /// <summary>
    /// DefaultStahlgueteIndex and DefaultFestigkeiten index into this list, so index 4 is B500B.
    /// </summary>
    internal static ReadOnlyArray<Materialguete<short>> Stahlguete =
    [
        new ("B450A", 450),
        new ("B450B", 450),
        new ("B450C", 450),
        new ("B500A", 500),
        new ("B500B", 500),
    new ("B550A", 550),
        new ("B550B", 550),
    new ("B550C", 550),
        new ("B600A", 600),
        new ("B600B", 600),
    new ("B600C", 600),
    ];
    internal const byte MindestLichterStababstandZG20 = 25;
    internal const float GrundwertImperfektionswinkel = 0.005f;
    internal const short BedingterMaxDehnfugenabstand = 30000;
    internal const byte ZulKantenfluchtabweichung = 20;
    internal const float _ZulProzentabweichungFuerStabKgProMeter = 4.5f;
    public Eurocode2() :
        base(Norm.Ec2_11, Stabdmsrn, Betonguete, ZulBetondeckungsabweichung, Stahlguete) { }
    public Eurocode2(Norm norm, ReadOnlyArray<float> stabdmsrn, ReadOnlyArray<Materialguete<byte>> betonguete,
        ReadOnlyArray<Materialguete<short>> stahlguete) :
        base(norm, stabdmsrn, betonguete, ZulBetondeckungsabweichung, stahlguete) { }
    public override Index DefaultBetongueteIndex => _DefaultBetongueteIndexEC2;
    /// <summary>
    /// Returns index 4 when the underlying byte value of Code is zero, and 1 otherwise. Subclasses
    /// that pass their own steel list read that index against their list.
    /// </summary>
    public override Index DefaultStahlgueteIndex => (byte)Code == 0 ? _DefaultStahlgueteIndexEC2 : 1;
    public override double MaxLichterStababstand(float plattendicke) =>
        MaxLichterStababstand(plattendicke, Code);
    /// <summary>
    /// National limits for the clear spacing, all in the plate's units. For a 200 plate: DEU clamps
    /// to 200, ITA gives min(400, 350) = 350, BEL gives min(500, 400) = 400, and every other norm
    /// gives min(600, 400) = 400.
    /// </summary>
    public static float MaxLichterStababstand(float plattendicke, Norm norm) => norm switch
    {
        Norm.Ec2_DEU => Math.Clamp(plattendicke, 150, 250),
        Norm.Ec2_ITA => Math.Min(2 * plattendicke, 350),
        Norm.Ec2_BEL => Math.Min(2.5f * plattendicke, 400),
        _ => Math.Min(3 * plattendicke, 400),
    };
    public override bool MaxStababstandOk(float plattendicke, FlaechenbewDaten bew) =>
        bew.LichterStababstand() <= MaxLichterStababstand(plattendicke, Code);
    internal override float MinLichterStababstand(float stabdmsr, bool beiStoesse)
    {
        // Takes the larger of 25 and the diameter adjusted by BamDmsr4LichtenStababstand. When
        // beiStoesse is set, the lap minimum is also applied, so d = 16 gives at least 32.
        float ret = Math.Max(MindestLichterStababstandZG20, Math.Max(BamDmsr4LichtenStababstand(stabdmsr),
            MindestLichterStababstandZG20));
        return beiStoesse ? Math.Max(ret, MinLichterStababstBeimStoss(stabdmsr)) : ret;
    }
    /// <summary>
    /// The lap minimum is 2·d with a floor of 20: d = 8 gives 20 and d = 12 gives 24.
    /// </summary>
    internal override float MinLichterStababstBeimStoss(float stabdmsr) => Math.Max(2 * stabdmsr, MinNennBetondeckung);
    internal override bool MinLichterStababstandOk(FlaechenbewDaten bew, bool beiStoesse, Bool stoesseVersetzt, out double lichterStababstand)
    {
        lichterStababstand = LichterStababstand(bew, beiStoesse, stoesseVersetzt);
        // With laps, the spacing is checked only against the lap minimum of 2·d or 20, not also
        // against the 25 floor of MinLichterStababstand.
        return lichterStababstand >= (beiStoesse ? MinLichterStababstBeimStoss(bew.Dmsr) : MinLichterStababstand(bew.Dmsr, beiStoesse));
    }
    /// <summary>
    /// With laps, the spacing comes from LichterStababstandBeiStoesse, which receives whether the
    /// laps are staggered. Without laps, it is the plain clear spacing.
    /// </summary>
    internal override double LichterStababstand(FlaechenbewDaten bew, bool beiStoesse, Bool stoesseVersetzt) =>
        beiStoesse ? LichterStababstandBeiStoesse(bew, Logikstatus_.IsTrue(stoesseVersetzt)) : bew.LichterStababstand();
    internal override bool MinLichterStababstandBeiStoesseOk(FlaechenbewDaten bew, bool stoesseVersetzt) => LichterStababstandBeiStoesse(bew, stoesseVersetzt) >= MinLichterStababstBeimStoss(bew.Dmsr);
    /// <summary>
    /// Overlapping bars may be at most min(4·d, 50) apart, so d = 10 allows 40.
    /// </summary>
    internal static bool MaxLichterAbstandZweiUeberlappendenStaebenOk(float stabdmsr, float lichtabstand) =>
        lichtabstand <= Math.Min(4 * stabdmsr, 50);
    public override float Fcd(float fck)
    {
        var norm = Code;
        // These five norms apply the 0.85 factor: fck = 30 gives 17, while the others give 20.
        return (norm == Norm.Ec2_DEU || norm == Norm.Ec2_GBR || norm == Norm.Ec2_NOR || norm == Norm.Ec2_NA_DNK || norm == Norm.Ec2_SWE) ? 0.85f * fck / 1.5f : fck / 1.5f;
    }
    public float Fctd(float fctk_005, bool beiVerbundSpannung = true)
    {
        var norm = Code;
        // DEU drops the 0.85 factor only for bond stress. NOR always applies it, and the other
        // norms never do.
        return norm == Norm.Ec2_DEU ? (beiVerbundSpannung ? fctk_005 / 1.5f : 0.85f * fctk_005 / 1.5f) :
            norm == Norm.Ec2_NOR ? 0.85f * fctk_005 / 1.5f : fctk_005 / 1.5f;
    }
    internal static float Fctk_005(float fck) => 0.7f * Fctm(fck);
    /// <summary>
    /// Up to fck 50, fck^(2/3) is scaled by MinStabstosslaengsversatzfaktor. Above 50, the log form
    /// uses Fcm = fck + 8.
    /// </summary>
    protected static float Fctm(float fck) => fck <= 50 ? MinStabstosslaengsversatzfaktor * MathF.Pow(fck, 2f / 3) : 2.12f * MathF.Log(1 + Fcm(fck) / 10);
    private static float Fcm(float fck) => fck + 8;
    #region RL-Bew 5.2.4 Verankerungslängen
    /// <summary>
    /// Poor bond regions get factor 0.7. The result scales with the reduction factor for large bars
    /// and with 2.25·Fctd of the concrete grade.
    /// </summary>
    protected float Fbd(float stabdmsr, in StahlbetonParameter stb) =>
        (GuteVerbundbereich(stb.Plattendicke, stb.LagenhoeheInPlatte, Code) ? 1f : 0.7f) *
            VerminderungsfaktorDerVerbundspannung(stabdmsr) * 2.25f * Fctd(Fctk_005(stb.Festigkeiten.Beton));
    /// <summary>
    /// Takes the smallest of half the clear spacing, the edge cover and the surface cover, so
    /// spacing 60 with covers 25 and 40 gives 25.
    /// </summary>
    internal static double WirksameUmlaufendeBetonueberdeckung(double lichterStababstand, float betondeckungZumRand, float betondeckungZurPlattenoberflaeche) => Zahlen_.Min(lichterStababstand / 2, betondeckungZumRand,
        betondeckungZurPlattenoberflaeche);
    private static float VerminderungsfaktorDerVerbundspannung(float stabdmsr) =>
        stabdmsr > ExklusivuntergrenzeHohesStabdmsrs ? (132 - stabdmsr) / 100 : 1;
    private static bool GuteVerbundbereich(float plattendicke, float lagenhoehe, Norm norm)
    {
        // Plates up to the limit (300 for DEU, 250 otherwise) are always good bond. Up to 600
        // thick, the layer height must stay within the limit. For thicker plates, it must stay at
        // least 300 below the top, so an 800 plate allows 500.
        int grenzhoehe = norm == Norm.Ec2_DEU ? 300 : 250;
        return plattendicke <= grenzhoehe || (plattendicke <= 600 ? lagenhoehe <= grenzhoehe : lagenhoehe <= plattendicke - 300);
    }
    private static float Lb_min(float stabdmsrMM, float lbreq, Norm iNorm, bool unterDruck = false)
    {
        // Tension uses MinStabstosslaengsversatzfaktor·lbreq, compression uses 0.6·lbreq, and both
        // use at least 10·d. Only non-DEU norms add the absolute floor of 100.
        return iNorm == Norm.Ec2_DEU ? (unterDruck ? Math.Max(0.6f * lbreq, 10 * stabdmsrMM)
            : Math.Max(MinStabstosslaengsversatzfaktor * lbreq, 10 * stabdmsrMM)) :
            (unterDruck ? Math.Max(Math.Max(0.6f * lbreq, 10 * stabdmsrMM), 100)
            : Math.Max(Math.Max(MinStabstosslaengsversatzfaktor * lbreq, 10 * stabdmsrMM), 100));
    }

    /// <summary>
    /// Takes the stricter of the tension and compression minimums.
    /// </summary>
    internal virtual double Lb_minMelmeren(float stabdmsrMM, float lbreq, Norm iNorm) =>
        Math.Max(Lb_min(stabdmsrMM, lbreq, iNorm), Lb_min(stabdmsrMM, lbreq, iNorm, true));
    /// <summary>
    /// Basic required anchorage length d/4 · σsd/fbd, where σsd = fyk/1.15.
    /// </summary>
    protected float Lb_rqd(float stabdmsr, in StahlbetonParameter stb) => stabdmsr / 4 *
        (Sigma_sd(stb.Festigkeiten.Stahl) / Fbd(stabdmsr, in stb));
    /// <summary>
    /// Bewehrungsspannung
    /// </summary>
    private static float Sigma_sd(float fyk) => fyk / 1.15f;
    /// <summary>
    /// Covers mixed diameters by taking the longer lap of the largest and smallest bar at the same
    /// axis spacing.
    /// </summary>
    public override int Uebergreifungslaenge(Grenzwerte<float> stabdmsrn, double stabachsabstandMM,
        in StahlbetonParameter stb, bool stoesseVersetzt) =>
        Math.Max(Uebergreifungslaenge(new FlaechenbewDaten(stabdmsrn.Max, stabachsabstandMM), in stb, stoesseVersetzt),
            Uebergreifungslaenge(new FlaechenbewDaten(stabdmsrn.Min, stabachsabstandMM), in stb, stoesseVersetzt));
    /// <summary>
    /// Uses the longer of the compression and tension cases.
    /// </summary>
    internal override int Uebergreifungslaenge(FlaechenbewDaten bew, in StahlbetonParameter stb, bool stoesseVersetzt) =>
        Math.Max(Uebergreifungslaenge(in bew, in stb, stoesseVersetzt, true), Uebergreifungslaenge(in bew, in stb, stoesseVersetzt, false));
    protected virtual int Uebergreifungslaenge(in FlaechenbewDaten bew, in StahlbetonParameter stb, bool stoesseVersetzt, bool unterDruck)
    {
        float lb_rqd = Lb_rqd(bew.Dmsr, in stb);
        double l_bd = L_bd(bew, in stb, unterDruck, Logikstatus_.ToBool(stoesseVersetzt));
        // Hands the tension or compression anchorage pair and the edge cover on to the static
        // overload.
        return Uebergreifungslaenge(bew, (lb_rqd, l_bd), stoesseVersetzt, Code, stb.BetondeckungZumRand);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int Uebergreifungslaenge(
        FlaechenbewDaten bew, (float lb_rqd, double l_bd) verankerungslaenge, bool stoesseVersetzt, Norm eurocode, float betondeckungZumRand )
    {
        // Takes the largest of 0.3·xg·lb_rqd, 15·d, 200 and xg·l_bd, then rounds with step 100.
        // For example, d = 12, xg = 1.5, lb_rqd = 400 and l_bd = 450 give 180, 180, 200 and 675,
        // so 675 is rounded.
        var xg = Xg(bew, stoesseVersetzt, eurocode, betondeckungZumRand);
        return Zahlen_.GerundetAufNxtArithmFolger( Math.Max(Math.Max(Math.Max(0.3 *
            xg * verankerungslaenge.lb_rqd, 15 * bew.Dmsr), AllerMinUebergreifungslaenge),
            xg * verankerungslaenge.l_bd), 100);
    }
    protected virtual double L_bd(FlaechenbewDaten bew, in StahlbetonParameter stb, bool unterDruck, Bool stoesseVersetzt)
    {
        float lb_rqd = Lb_rqd(bew.Dmsr, in stb);
        double alpha_b;
        // Compression and the DEU norm skip the cover-dependent reduction and use αb = 1.
        if (unterDruck || Code == Norm.Ec2_DEU)
        {
            alpha_b = 1;
        }
        else
        {
            var kappa_c =  WirksameUmlaufendeBetonueberdeckung(LichterStababstand(bew, true, stoesseVersetzt),
                stb.BetondeckungZumRand, stb.Betondeckung);
            // Clamps αb = 1 − 0.15·(κc − d)/d to the range 0.7 to 1. For d = 10, κc = 20 gives
            // 0.85, and κc = 30 gives 0.7.
            alpha_b = Math.Min(Math.Max(1 - 0.15 * (kappa_c - bew.Dmsr) / bew.Dmsr, 0.7), 1);
        }
        // The result never falls below Lb_min for the same norm and load direction.
        return Math.Max(Math.Max(alpha_b, 0.7) * lb_rqd, Lb_min(bew.Dmsr, lb_rqd, Code, unterDruck));
    }
    /// <summary>
    /// Takes the longer of the compression and tension lengths, without staggered laps.
    /// </summary>
    internal override double Verankerungslaenge(FlaechenbewDaten bew, in StahlbetonParameter stb) =>
        Math.Max(L_bd(bew, in stb, true, Bool.No), L_bd(bew, in stb, false, Bool.No));
    private static float CircaGrundverankerungslaenge(float stabdmsr, Materialguete<byte> standardbeton, bool guterVerbundbereich)
    {
        // The grade must be one of the Eurocode2 concrete grades, because its index selects the
        // multiplier row. An unknown grade throws ArgumentOutOfRangeException.
        var idx = Betonguete.IndexOf(standardbeton);
        if (idx < 0)
        {
            throw new ArgumentOutOfRangeException(standardbeton.ToString());
        }
        var (GrundverankerungslaengenJeDmsrFuerGuteVerbundbereiche, GrundverankerungslaengenJeDmsrFuerSonstigeBereiche) = 
            StabdmsrmultiplikatorenFuerGrundverankerungslaengenJeBetonguete[idx];
        // For C25/30 and d = 12, a good bond region gives 40·12 = 480, and other regions give
        // 58·12 = 696.
        return (guterVerbundbereich ? GrundverankerungslaengenJeDmsrFuerGuteVerbundbereiche :
            GrundverankerungslaengenJeDmsrFuerSonstigeBereiche) * stabdmsr;
    }
    /// <param name="standardbeton">z.B.: C20/25</param>
    public static float CircaVerankerungslaenge(float stabdmsr, Materialguete<byte> standardbeton, bool guterVerbundbereich) =>
        CircaGrundverankerungslaenge(stabdmsr, standardbeton, guterVerbundbereich) / VerminderungsfaktorDerVerbundspannung(stabdmsr);
    /// <param name="standardbeton">z.B.: C20/25</param>
    public static int CircaUebergreifungslaenge(FlaechenbewDaten bew, Materialguete<byte> standardbeton,
        bool guterVerbundbereich, float betondeckungZuRand = MinNennBetondeckung) =>
        Uebergreifungslaenge(bew,
            (CircaGrundverankerungslaenge(bew.Dmsr, standardbeton, guterVerbundbereich),
            CircaVerankerungslaenge(bew.Dmsr, standardbeton, guterVerbundbereich)),
            false, Norm.Ec2_11, betondeckungZuRand);
    #endregion
    /// <summary>
    /// 0.005 rad is about 0.286°, which is then rounded with step 0.05.
    /// </summary>
    public static double BemessungsberuecksichtigterGrundImperfektionswinkelGrad =>
        Zahlen_.GerundetAufNxtArithmFolger(GrundwertImperfektionswinkel * (180 / Math.PI), 0.05, true);
    /// <summary>
    /// Resolves to concrete 25 (C25/30) and steel 500 (B500B) from the Eurocode2 tables.
    /// </summary>
    internal static Stahlbetontupel<float> DefaultFestigkeiten { get; } =
        new (Betonguete[_DefaultBetongueteIndexEC2].Festigkeit, Stahlguete[_DefaultStahlgueteIndexEC2].Festigkeit);
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static float Xg(FlaechenbewDaten bew, bool stoesseVersetzt, Norm eurocode,
        float betondeckungZumRand )
    {
        // Outside DEU, the factor depends only on staggering: 1.4 if staggered, 1.5 if not. For
        // DEU, wide spacing (≥ 8·d) together with large edge cover (≥ 4·d) gives 1 below d = 16
        // and 1.4 from 16 on. Otherwise it gives 1.4 below 16 and 2 from 16 on.
        return eurocode != Norm.Ec2_DEU ? (stoesseVersetzt ? 1.4f : 1.5f) : 
            (bew.LichterStababstand(stoesseVersetzt) >= 8 * bew.Dmsr && betondeckungZumRand >= 4 * bew.Dmsr ?
            bew.Dmsr < 16 ? 1f : 1.4f : bew.Dmsr < 16 ? 1.4f : 2f);
    }
}
/// <summary>
/// DEU variant that allows only B500A and B500B and has diameters up to 40.
/// </summary>
class DIN_EN() : Eurocode2(Norm.Ec2_DEU, [6, 8, 10, 12, 14, 16, 20, 25, 28, 32, 40], Betonguete,
    [
        new("B500A", 500),
        new("B500B", 500),
    ])
{
    /// <summary>
    /// Index 1 selects 8 in the diameter list passed to the base.
    /// </summary>
    public override Index DefaultStabdmsrIndex => 1;
    public override float MaxStabdmsrFuerLieferungInRingen => 16;
}
/// <summary>
/// GBR variant that allows only the three B500 steels.
/// </summary>
class BS_EN() : Eurocode2(Norm.Ec2_GBR, Stabdmsrn, Betonguete, [
        new ("B500A", 500),
        new ("B500B", 500),
        new ("B500C", 500),
    ])
{
    internal const short AllerMaxStababstand_Konstruktiv_ = 750;
    /// <summary>
    /// Hides the Eurocode2 diameter list, adding 18 and dropping 6 and 28.
    /// </summary>
    internal static new ReadOnlyArray<float> Stabdmsrn => [ 8, 10, 12, 14, 16, 18, 20, 25, 32, 40, 50 ];
}
/// <summary>
/// Swiss rules built directly on ABaunorm, with cover deviation 20 and three steel grades.
/// </summary>
internal class SIA_262() : ABaunorm(Norm.Sia262, Stabdmsrn, [
    new("C20/25", 20),
    new("C25/30", 25),
    new("C30/37", 30),
    new("C35/45", 35),
    new("C40/50", 40),
    new("C45/55", 45),
    new("C50/60", 50),
    ], 20, [
        new("B450C", 450),
        new("B500A", 500),
        new("B500B", 500),
    ])
{
    internal static ReadOnlyArray<float> Stabdmsrn => [6, 8, 10, 12, 14, 16, 18, 20, 22, 26, 30, 34, 40];
    public override Index DefaultStahlgueteIndex => 2;//500B
    public override Index DefaultStabdmsrIndex => 1;
    /// <summary>
    /// A 200 plate gives min(240, 300) = 240.
    /// </summary>
    public override double MaxLichterStababstand(float dickePlate) => Math.Min(1.2 * dickePlate, 300);
    internal static int MinLichterStababstand(float stabdmsr)
    {
        stabdmsr = BamDmsr4LichtenStababstand(stabdmsr);
        // The adjusted diameter plus 1, with a floor of 25, rounded to an integer: an adjusted 30
        // gives 31.
        return (int)Math.Round(Math.Max(stabdmsr + 1, 25f));
    }
    internal override float MinLichterStababstand(float stabdmsr, bool _) => MinLichterStababstand(stabdmsr);
    internal override bool MinLichterStababstandOk(FlaechenbewDaten bew, bool beiStoesse, Bool stoesseVersetzt,
            out double lichterStababstand) =>
        (lichterStababstand = LichterStababstand(bew, beiStoesse, stoesseVersetzt)) >= MinLichterStababstand(bew.Dmsr);
    public override float Fcd(float fck)
    {
        // α = (30/fck)^(1/3), capped at 1. fck = 40 gives about 0.909 and Fcd ≈ 24.2, while fck =
        // 25 keeps α = 1 and Fcd ≈ 16.7.
        var alpha = MathF.Pow(30f / fck, 1f / 3);
        if (alpha > 1)
        {
            alpha = 1;
        }
        return alpha * fck / 1.5f;
    }
    private static double Fctk_005(float fck) => 0.7 * 0.3 * Math.Pow(fck, 2.0 / 3.0);
    internal static float Fcm(float fck) => fck + 8;
    /// <summary>
    /// fck = 30: Fctk_005 ≈ 0.21·9.65 ≈ 2.03, so Fbd ≈ 1.4·2.03/1.5 ≈ 1.89.
    /// </summary>
    private static double Fbd(float fck) => 1.4 * Fctk_005(fck) / 1.5;
    /// <summary>
    /// At least 25·d. For d = 10, fck = 30 and fyk = 500: 2.5·434.8/1.89 ≈ 575, which exceeds 250.
    /// </summary>
    private static double Lb_net(float stabdmsr, Stahlbetontupel<float> festigkeiten) =>
        Math.Max(stabdmsr / 4 * (Fyd(festigkeiten.Stahl) / Fbd(festigkeiten.Beton)), 25 * stabdmsr);
    internal override double Verankerungslaenge(FlaechenbewDaten bew, in StahlbetonParameter stb) =>
        Lb_net(bew.Dmsr, stb.Festigkeiten);
    private static float Fyd(float fyk) => fyk / 1.15f;
    /// <summary>
    /// Bars over 12 with unstaggered laps double Lb_net. Every result is rounded with step 100.
    /// </summary>
    private static int Uebergreifungslaenge(float stabdmsrMM, Stahlbetontupel<float> festigkeiten, bool stoesseVersetzt) =>
        stabdmsrMM > 12f && !stoesseVersetzt ?
        Zahlen_.GerundetAufNxtArithmFolger(2 * Lb_net(stabdmsrMM, festigkeiten), 100) :
        Zahlen_.GerundetAufNxtArithmFolger(Lb_net(stabdmsrMM, festigkeiten), 100);
    internal override int Uebergreifungslaenge(FlaechenbewDaten bew, in StahlbetonParameter stb, bool stoesseVersetzt) =>
        Uebergreifungslaenge(bew.Dmsr, stb.Festigkeiten, stoesseVersetzt);
    /// <summary>
    /// Uses the longer lap of the largest and smallest diameter. The axis spacing does not enter.
    /// </summary>
    public override int Uebergreifungslaenge(Grenzwerte<float> stabdmsr, double stabachsabstandMM, in StahlbetonParameter stb, bool stoesseVersetzt) =>
        Math.Max(Uebergreifungslaenge(stabdmsr.Max, stb.Festigkeiten, stoesseVersetzt), Uebergreifungslaenge(stabdmsr.Min, stb.Festigkeiten, stoesseVersetzt));
}
/// <summary>
/// AUT variant with one B500 steel and three higher grades.
/// </summary>
class OeNORM_EN() : Eurocode2(Norm.Ec2_AUT, Stabdmsrn, Betonguete, [
        new ("B500B", 500),
        new ("B550A", 550),
        new ("B550B", 550),
        new ("B600A", 600),
    ])
{
    /// <summary>
    /// Hides the Eurocode2 diameter list, adding 26, 30 and 36.
    /// </summary>
    internal static new ReadOnlyArray<float> Stabdmsrn => [6, 8, 10, 12, 14, 16, 20, 25, 26, 28, 30, 32, 36, 40, 50];
    public override Index DefaultStahlgueteIndex => 2;//550B
    public override Index DefaultStabdmsrIndex => 1;
}
