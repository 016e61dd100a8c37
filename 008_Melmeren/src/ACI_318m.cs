/*
 * Supplies the ACI 318M rules to the ABaunorm base: ten metric bar diameters, concrete grades in
 * MPa with PSI-named twins, five steel grades with ASTM names, clear-spacing limits, and
 * development and lap splice lengths in millimetres. The static constructor fills every grade
 * table before the instance constructor hands Betonguete to the base. Splice lengths run from
 * TensionDevelopmentLength through TensionLapSpliceLength and CompressionLapSpliceLength into the
 * Uebergreifungslaenge overloads. Those overloads keep the largest candidate and pass it through
 * GerundetAufNxtArithmFolger(100). Name lookups try the metric designation first and fall back to
 * the PSI or ASTM table at the same index.
 */
using System;
using System.Linq;
using System.Numerics;
using static Melmeren.Zahlen_;
using static System.Math;
namespace Melmeren;
public class ACI_318m : ABaunorm
{
  /// <summary>
  /// Holds the same value as the literal cap in MaxLichterStababstand.
  /// </summary>
  public const double AllerMaxLichterStababstand_ = 457.2;
  /// <summary>
  /// These match the entry counts of BetongueteChile (7) and Betonguete (10).
  /// </summary>
  private const byte BetongueteAnzahlChile = 7, BetongueteAnzahl = 10;
  private static readonly ReadOnlyArray<Materialguete<byte>> BetongueteChile;
  public static readonly ReadOnlyArray<Materialguete<byte>> Betonguete;
  /// <summary>
  /// BetonIndex falls back to an index from this table, so its ten entries must line up position by
  /// position with Betonguete.
  /// </summary>
  private static readonly ReadOnlyArray<Materialguete<short>> BetonguetePSI;
  private static readonly ReadOnlyArray<Materialguete<short>> BetongueteChilePSI;
  /// <summary>
  /// StahlbezeichnungenASTM is read with the same index as the five steel grades passed to the
  /// base, so its order must match them.
  /// </summary>
  public static readonly ReadOnlyArray<string> BetonbezeichnungenPSI, StahlbezeichnungenASTM;

  internal const float UeblicheBetondeckungsschritteZoll = .5f, PsiToMPa = 1 / 145f;
  internal const byte MPaToPsi = 145;

  public ACI_318m() : base(Norm.Aci318m, new float[] { 8, 10, 12, 16, 18, 22, 25, 28, 32, 36 }.AsReadOnlyArray(), Betonguete, 20, new Materialguete<short>[] {
      ("A615M 280", 280),("A615M 420", 420), ("A630 420 (CL)",420), ("A706M 420",420), ("A706M 550",550)}.AsReadOnlyArray())
  { }

  /// <summary>
  /// A metric name such as "C28" resolves through the base. Otherwise the PSI table is searched,
  /// and the result is -1 when neither table matches.
  /// </summary>
  public override Index BetonIndex(string betonbez)
    => base.BetonIndex(betonbez).Identity(out var i).IsValid() ? i : BetonguetePSI.IndexVonBezeichnung(betonbez);

  public static Materialguete<short> BetonPSI(Index index) => BetonguetePSI[index];

  /// <summary>
  /// The base is asked with defaultreturnNull true, so 0 means the metric name is unknown. The ASTM
  /// names are tried next. An unknown name returns 0 or the Min() of StahlFyk, depending on the
  /// flag.
  /// </summary>
  public override short Fyk(string stahlbez, bool defaultreturnNull = false)
  {
    var fyk = base.Fyk(stahlbez, true);
    if (fyk != 0) return fyk;

    var i = StahlbezeichnungenASTM.IndexOf(stahlbez);
    if (i <= -1) return defaultreturnNull ? (short)0 : StahlFyk.Min().Festigkeit;

    return StahlFyk[i].Festigkeit;
  }

  public override string Stahlbez(Index index, string defaultreturn = "", Bool3states imperial = Bool3states.Undef)
  {
    if (index.Ungueltig(StahlFyk.Count)) return defaultreturn;
    // Undef and False both give the metric designation; only True gives the ASTM one.
    return imperial != Bool3states.True ? StahlFyk[index].Bezeichnung : StahlbezeichnungenASTM[index];
  }

  /// <summary>
  /// Evaluates the smallest and the largest diameter at the same spacing and keeps the largest of
  /// the four tension and compression splice lengths.
  /// </summary>
  public override int Uebergreifungslaenge(Grenzwerte<float> stabdmsrMM, double stababstandMM, in StahlbetonParameter stb, bool stoesseVersetzt)
  {
    var bewMax = new FlaechenbewDaten(stabdmsrMM.Min, stababstandMM);
    var bewMin = new FlaechenbewDaten(stabdmsrMM.Max, stababstandMM);
    var druecklaenge = Max(CompressionLapSpliceLength(bewMax, stb, stoesseVersetzt), CompressionLapSpliceLength(bewMin, stb, stoesseVersetzt));
    return Max(Max(TensionLapSpliceLength(bewMax, stb, stoesseVersetzt), TensionLapSpliceLength(bewMin, stb, stoesseVersetzt)), druecklaenge).GerundetAufNxtArithmFolger(100);
  }

  internal override int Uebergreifungslaenge(FlaechenbewDaten bew, in StahlbetonParameter stb, bool stoesseVersetzt)
    => Max(TensionLapSpliceLength(bew, stb, stoesseVersetzt), CompressionLapSpliceLength(bew, stb, stoesseVersetzt))
         .GerundetAufNxtArithmFolger(100);

  /// <summary>
  /// The development length is computed as a splice case, scaled by 1.3 and never taken below 300.
  /// </summary>
  internal float TensionLapSpliceLength(FlaechenbewDaten bew, in StahlbetonParameter stb, bool stoesseVersetzt)
    => Max(1.3f * TensionDevelopmentLength(bew, (true, stoesseVersetzt.ToBool()), stb), 300);

  /// <summary>
  /// Example: fy 420 and db 16 give 0.071·420·16 ≈ 477. For fy 550 and db 20 the result is
  /// (71.5−24)·20 = 950. Above 550 the floor becomes the tension lap length. Concrete below 21
  /// multiplies the result by 1.3.
  /// </summary>
  private float CompressionLapSpliceLength(FlaechenbewDaten bew, in StahlbetonParameter stb, bool stoesseVersetzt)
  {
    float drueckLaenge;
    if (stb.Festigkeiten.Stahl <= 420)
      drueckLaenge = Max(.071f * stb.Festigkeiten.Stahl * bew.Dmsr, 300);
    else drueckLaenge = Max((.13f * stb.Festigkeiten.Stahl - 24) * bew.Dmsr,
      stb.Festigkeiten.Stahl <= 550 ? 300 : TensionLapSpliceLength(bew, stb, stoesseVersetzt));
    return stb.Festigkeiten.Beton >= 21 ? drueckLaenge : drueckLaenge * 1.3f;
  }

  internal override double Verankerungslaenge(FlaechenbewDaten bew, in StahlbetonParameter stb)
    => TensionDevelopmentLength(bew, default, stb);

  /// <summary>
  /// Computes fy·ψt·ψe·db/(cbCt·√fc) with a floor of 300. Staggered splices double the clear
  /// spacing. Example: fy 420, fc 28, a bar up to N19 size with large spacing and db 16 gives
  /// 420·16/(2.1·5.29) ≈ 605.
  /// </summary>
  private float TensionDevelopmentLength(FlaechenbewDaten bew, (bool gehtUmBewehrungsstoss, Bool stoesseVersetzt) gehtUmBewehrungsstoss, in StahlbetonParameter stb)
  {
    var sqrtfck = SqrtFcForDevelopmentLength(stb.Festigkeiten.Beton);
    var psi_t_sh = stb.LagenhoeheInPlatte - .5f * bew.Dmsr > 300 ? 1.3f : 1f;
    var psi_e_sh = stb.Festigkeiten.Stahl == 550 ? 1.15f : (stb.Festigkeiten.Stahl == 690 ? 1.3f : 1f);
    var lsStababstand = gehtUmBewehrungsstoss.gehtUmBewehrungsstoss
      ? (gehtUmBewehrungsstoss.stoesseVersetzt.IsTrue() ? 2 * bew.LichterStababstand(false) : LichterStababstandBeiStoesse(bew, false))
      : bew.LichterStababstand(false);
    var grosserAbstand = lsStababstand >= 2 * bew.Dmsr && stb.Betondeckung >= bew.Dmsr;

    var cbCt = bew.Dmsr <= BarNrsMetricASTM.N19.BarSizeMM()
      ? (grosserAbstand ? 2.1f : 1.4f)
      : (grosserAbstand ? 1.7f : 1.1f);
    return Max(stb.Festigkeiten.Stahl * psi_t_sh * psi_e_sh * bew.Dmsr / (cbCt * sqrtfck), 300);
  }

  /// <summary>
  /// Above fc ≈ 68.9 the root stays at 8.3, so stronger concrete no longer shortens lengths.
  /// </summary>
  private static float SqrtFcForDevelopmentLength(float fck)
    => Min(MathF.Sqrt(fck), 8.3f);

  /// <summary>
  /// Returns the largest of 0.24·fy·db/√fc, 0.043·fy·db and 200.
  /// </summary>
  private static float CompressionDevelopmentLength(float durchmesserMM, Stahlbetontupel<float> festigkeiten)
  {
    var sqrtfck = SqrtFcForDevelopmentLength(festigkeiten.Beton);
    return Max(200, Max(.24f * festigkeiten.Stahl / sqrtfck * durchmesserMM, .043f * festigkeiten.Stahl * durchmesserMM));
  }

  /// <summary>
  /// Example: a 200 slab gives min(600, 457.2) = 457.2.
  /// </summary>
  public override double MaxLichterStababstand(float plattendicke) => Min(3 * plattendicke, 457.2);

  /// <summary>
  /// The splice flag is ignored, so MinLichterStababstBeimStoss yields the same limit.
  /// </summary>
  internal override float MinLichterStababstand(float stabdmsr, bool _)
    => Max(BamDmsr4LichtenStababstand(stabdmsr), Max(25, stabdmsr));

  internal override float MinLichterStababstBeimStoss(float stabdmsr) => MinLichterStababstand(stabdmsr, true);

  /// <summary>
  /// The out value is assigned before the comparison, so callers receive the spacing whatever the
  /// outcome.
  /// </summary>
  internal override bool MinLichterStababstandOk(FlaechenbewDaten bew, bool beiStoesse, Bool stoesseVersetzt, out double lichterStababstand)
    => (lichterStababstand = LichterStababstand(bew, beiStoesse, stoesseVersetzt)) >= MinLichterStababstand(bew.Dmsr, beiStoesse);

  internal override bool MinLichterStababstandBeiStoesseOk(FlaechenbewDaten bew, bool stoesseVersetzt)
    => MinLichterStababstandOk(bew, true, stoesseVersetzt.ToBool(), out _);

  internal override double LichterStababstand(FlaechenbewDaten bew, bool beiStoesse, Bool stoesseVersetzt)
    => !beiStoesse ? bew.LichterStababstand(false) : LichterStababstandBeiStoesse(bew, stoesseVersetzt.IsTrue());

  public override float Fcd(float fck) => .65f * fck;

  /// <summary>
  /// Takes the larger of the tension and compression development lengths.
  /// </summary>
  internal float DevelopmentLength(FlaechenbewDaten bew, in StahlbetonParameter stb, (bool gehtUmBewehrungsstoss, Bool stoesseVersetzt) gehtUmBewehrungsstoss)
    => Max(TensionDevelopmentLength(bew, gehtUmBewehrungsstoss, stb), CompressionDevelopmentLength(bew.Dmsr, stb.Festigkeiten));

  /// <summary>
  /// The result is half the bar diameter plus the minimum cover, but at most half of bew.Abstand.
  /// </summary>
  [Ermittlung("Ähnlichkeit: WirksameUmlaufendeBetonueberdeckung")]
  internal static double EffectiveSurroundingCover(FlaechenbewDaten bew, in StahlbetonParameter rcd)
    => Min(bew.Dmsr * .5 + rcd.MinBetondeckung(), (double)bew.Abstand * .5);

  /// <summary>
  /// Example: db 20 and Ktr 0 give MaxCb 50, and MaxBetondeckung 50 − 10 = 40.
  /// </summary>
  internal static float MaxCb(float stabdmsr, float Ktr = 0) => 2.5f * stabdmsr - Ktr;

  internal static float MaxBetondeckung(float stabdmsr, float Ktr = 0) => MaxCb(stabdmsr, Ktr) - .5f * stabdmsr;


  static ACI_318m()
  {
    BetongueteChile = new Materialguete<byte>[] {("C20", 20), ("C25",25), ("C30",30),("C35",35), ("C40",40),
      ("C45", 45), ("C50",50) }.AsReadOnlyArray();

    Betonguete = new Materialguete<byte>[] { ("C17", 17), ("C21", 21), ("C24", 24), ("C28", 28), ("C31", 31),
      ("C35", 35), ("C38", 38), ("C41", 41), ("C45", 45), ("C48", 48) }.AsReadOnlyArray();

    BetonguetePSI = new Materialguete<short>[] { new(2500), new(3000), new(3500), new(4000), new(4500),
      new(5000), new(5500), new(6000), new(6500), new(7000) }.AsReadOnlyArray();

    BetongueteChilePSI = new Materialguete<short>[] { new(3000), new(3500), new(4000), new(5000), new(6000), new(6500), new(7000) }
      .AsReadOnlyArray();

    // Built from BetonguetePSI, so it has the same order and count.
    BetonbezeichnungenPSI = BetonguetePSI.SelectToArray(Materialguete<short>.BezeichnungSelektor).AsReadOnlyArray();

    StahlbezeichnungenASTM = new[] { "A615 40", "A615 60", "A630 60 (CL)", "A706 60", "A706 80" }.AsReadOnlyArray();
  }

}
