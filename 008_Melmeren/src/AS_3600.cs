/*
 * Supplies the AS 3600 rules to ABaunorm: ten bar diameters, N-grade concretes, four steel grades,
 * clear-spacing limits, and development and lap lengths. Tension lengths come from Lsy_tb through
 * Lsy_t, and compression lengths from Lsy_cb through Lsy_c. The lap variants scale or bound these
 * values. Uebergreifungslaenge keeps the larger of tension and compression and passes it through
 * GerundetAufNxtArithmFolger(100). The range overload evaluates the largest and smallest diameter
 * at the same spacing.
 */
using System;
using static Melmeren.Zahlen_;
using static System.Math;

namespace Melmeren;
internal class AS_3600 : ABaunorm
{
  internal const byte MinBetondeckung = 20;

  public AS_3600() : base(Norm.AS_3600, new float[] { 10, 12, 16, 20, 24, 28, 32, 36, 40, 50 }.AsReadOnlyArray(),
    Betonguete, 20,
    new Materialguete<short>[] { ("R250N", 250), ("D500N", 500), ("500N", 650), ("500E", 650) }.AsReadOnlyArray())
  { }

  /// <summary>
  /// Index 1 selects D500N.
  /// </summary>
  public override Index DefaultStahlgueteIndex => 1;

  /// <summary>
  /// Example: a 200 slab gives min(400, 300) = 300.
  /// </summary>
  public override double MaxLichterStababstand(float plattendicke) => Min(2 * plattendicke, 300);

  public override bool MaxStababstandOk(float plattendicke, FlaechenbewDaten bew)
    => bew.LichterStababstand(false) <= MaxLichterStababstand(plattendicke);

  /// <summary>
  /// Takes the largest of Innenruettler.Flaschendmsr.Min, BamDmsr4LichtenStababstand and 25.
  /// </summary>
  internal override float MinLichterStababstand(float stabdmsr, bool _)
    => Max(Innenruettler.Flaschendmsr.Min, Max(BamDmsr4LichtenStababstand(stabdmsr), 25));

  internal override float MinLichterStababstBeimStoss(float stabdmsr) => MinLichterStababstand(stabdmsr, true);

  internal override bool MinLichterStababstandOk(FlaechenbewDaten bew, bool beiStoesse, Bool stoesseVersetzt, out double lichterStababstand)
  {
    lichterStababstand = LichterStababstand(bew, beiStoesse, stoesseVersetzt);
    return beiStoesse ? lichterStababstand >= MinLichterStababstBeimStoss(bew.Dmsr) : lichterStababstand >= MinLichterStababstand(bew.Dmsr, beiStoesse);
  }

  internal override double LichterStababstand(FlaechenbewDaten bew, bool beiStoesse, Bool stoesseVersetzt)
    => beiStoesse ? LichterStababstandBeiStoesse(bew, stoesseVersetzt.IsTrue()) : bew.LichterStababstand(false);

  internal override bool MinLichterStababstandBeiStoesseOk(FlaechenbewDaten bew, bool stoesseVersetzt)
    => LichterStababstandBeiStoesse(bew, stoesseVersetzt) >= MinLichterStababstBeimStoss(bew.Dmsr);

  public override float Fcd(float fck) => .65f * fck;

  /// <summary>
  /// Fctm is 1.4 times Fct, so fck 25 gives Fct 1.8 and Fctm 2.52.
  /// </summary>
  protected static float Fct(float fck) => .36f * MathF.Sqrt(fck);

  protected static float Fctm(float fck) => 1.4f * Fct(fck);

  /// <summary>
  /// db is capped at 65. cd uses the splice clear spacing even for anchorage. Example: db 16, fy
  /// 500, fc 32, cd 30, k1 1 gives k5 1.16, k4 ≈ 0.869 and a length of about 530, above the 464
  /// lower limit.
  /// </summary>
  private double Lsy_tb(FlaechenbewDaten bew, in StahlbetonParameter stb, Bool stoesseVersetzt, out float k1, bool controlLowerLimitOfDevLength = true)
  {
    var db = Min(bew.Dmsr, 65);
    k1 = stb.LagenhoeheInPlatte - .5f * db > 300 ? 1.3f : 1;

    var k5 = (132 - db) / 100;
    var cd = Min(LichterStababstand(bew, true, stoesseVersetzt) * .5, stb.Betondeckung);
    var k4 = Clamp(1 - .15f * (cd - db) / db, .7, 1);
    var lsy_tb = .5 * k1 * k4 * stb.Festigkeiten.Stahl * db / (k5 * Sqrt(stb.Festigkeiten.Beton));

    return controlLowerLimitOfDevLength ? Max(lsy_tb, .058 * stb.Festigkeiten.Stahl * k1 * db) : lsy_tb;
  }

  private double Lsy_t(FlaechenbewDaten bew, in StahlbetonParameter stb, Bool stoesseVersetzt, out float k1, bool controlLowerLimitOfDevLength = true)
    => Lsy_tb(bew, stb, stoesseVersetzt, out k1, controlLowerLimitOfDevLength);

  /// <summary>
  /// The base length is taken without its lower limit, scaled by 1.25 and then bounded by
  /// 0.058·fy·k1·db.
  /// </summary>
  private double Lsy_t_lap(FlaechenbewDaten bew, in StahlbetonParameter stb, Bool stoesseVersetzt)
  {
    var lsy_t = Lsy_t(bew, stb, stoesseVersetzt, out var k1, false);
    return Max(1.25 * lsy_t, .058 * stb.Festigkeiten.Stahl * k1 * bew.Dmsr);
  }

  /// <summary>
  /// Example: fy 500, db 16, fc 32 gives max(311, 348, 200) = 348.
  /// </summary>
  private static double Lsy_cb(float stabdmsr, Stahlbetontupel<float> festigkeiten)
    => Max(0.220 * festigkeiten.Stahl * stabdmsr / Sqrt(festigkeiten.Beton), 0.0435 * festigkeiten.Stahl * stabdmsr, 200);

  private static double Lsy_c(float stabdmsr, Stahlbetontupel<float> festigkeiten)
    => Lsy_cb(stabdmsr, festigkeiten);

  /// <summary>
  /// Passes 300 and 40 × the bar diameter to the Max extension together with the compression
  /// length.
  /// </summary>
  private static double Lsy_c_lap(float stabdmsr, Stahlbetontupel<float> festigkeiten)
    => Lsy_c(stabdmsr, festigkeiten).Max(300, 40 * stabdmsr);

  public override int Uebergreifungslaenge(Grenzwerte<float> stabdmsrn, double stabachsabstandMM, in StahlbetonParameter stb, bool stoesseVersetzt)
    => Max(Uebergreifungslaenge(new(stabdmsrn.Max, stabachsabstandMM), stb, stoesseVersetzt), Uebergreifungslaenge(new(stabdmsrn.Min, stabachsabstandMM), stb, stoesseVersetzt));

  internal override int Uebergreifungslaenge(FlaechenbewDaten bew, in StahlbetonParameter stb, bool stoesseVersetzt)
    => Max(Lsy_t_lap(bew, stb, stoesseVersetzt.ToBool()), Lsy_c_lap(bew.Dmsr, stb.Festigkeiten)).GerundetAufNxtArithmFolger(100);

  /// <summary>
  /// Treats the bars as not staggered and takes the larger of the tension and compression lengths.
  /// </summary>
  internal override double Verankerungslaenge(FlaechenbewDaten bew, in StahlbetonParameter stb)
    => Max(Lsy_t(bew, stb, Bool.No, out _), Lsy_c(bew.Dmsr, stb.Festigkeiten));

  /// <summary>
  /// Initialised with the class's static state, so the table is ready when the constructor passes
  /// it to the base.
  /// </summary>
  internal static ReadOnlyArray<Materialguete<byte>> Betonguete = new Materialguete<byte>[] { ("N20", 20), ("N25", 25), ("N32", 32),
    ("N40", 40), ("N50", 50), ("N65", 65), ("N80", 80), ("N100", 100) }.AsReadOnlyArray();
}
