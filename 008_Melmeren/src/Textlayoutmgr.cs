/*
 * Works out whether text drawn along an angle or direction would appear upside down and, if so,
 * gives the value turned by half a turn to keep it readable. The outer class decides by quadrant;
 * the nested struct uses fixed angle thresholds, and its overloads build on each other down to
 * LesbareRichtungEV.
 */
namespace Melmeren;

using Microsoft.CodeAnalysis;

using static ErweiterungenBCL;
using static Winkel;

public static partial class Textlayoutmgr
{
  internal const double LesbarerVorschubwinkelInII = 0.35;

  public static Range LesbarerRadwinkel => new(-1.5697963267948967, VernuenftigesHalbPI + LesbarerVorschubwinkelInII);

  public static Optional<double> RadialzeigerichtungZurLesbarkeitUmgekehrt(double textInklination)
    => new Winkel<double>(textInklination).Quadrant((LesbarerVorschubwinkelInII, 0, -0.001)).EqualsAnyE(
          Quadrant.I,
          Quadrant.IV)
        ? default(Optional<double>)
        : RadialzeigerichtungUmgekehrt(textInklination);

  /// <summary>
  /// Base width divided by character count, held at no less than 1 unless the extremum is Max, then
  /// at no more than 1; for example 20 over 10 characters gives 2, or 1 with Max.
  /// </summary>
  public static double SchriftbreitenskalierfaktorFuer(int zeichenanzahl, (int zeichenbreite, Extremum extremum) basis)
  {
    double quotient = basis.zeichenbreite / (double)zeichenanzahl;
    return basis.extremum != Extremum.Max
      ? Math.Max(1, quotient)
      : Math.Min(quotient, 1);
  }

  public partial struct AnsatzQuadranteingangsvorschubInIInIV
  {
    internal const double VorschubwinkelInIInIV = 0.35;

    public static Range LesbarerRadwinkel => new(-1.2207963267948965, VernuenftigesHalbPI + VorschubwinkelInIInIV);

    [Obsolete("Konstruktor von static struct ist ungültig", true)]
    public AnsatzQuadranteingangsvorschubInIInIV() { }

    [Ermittlung("Ähnlichkeit: Quadrant")]
    public static Optional<double> RadialzeigerichtungZurLesbarkeitUmgekehrt(double textInklination)
    {
      bool isLesbarkeitUmgekehrt = false;

      // Below the lower bound the angle is raised by pi; for example -2.0 becomes about 1.14.
      if (textInklination < -1.2207963267948965)
      {
        textInklination += Math.PI;
        isLesbarkeitUmgekehrt = true;
      }
      else if (textInklination is <= 5.062388980384689
              && textInklination > 1.9207963267948966)
      {
        // Inside this band the angle moves by pi, in a direction chosen by comparison with the
        // inner bound.
        textInklination -= Logikstatus_.NonzeroSign(textInklination > 2.791592653589793) * Math.PI;
        isLesbarkeitUmgekehrt = true;
      }

      return isLesbarkeitUmgekehrt ? textInklination : default(Optional<double>);
    }

    public static double LesbarerWinkel(in Punkt textanfang, in Punkt textende)
    {
      double inklination = textanfang.VektorZu(in textende).InklinationRad();
      Optional<double> umgekehrteInklination = RadialzeigerichtungZurLesbarkeitUmgekehrt(inklination);

      return umgekehrteInklination.HasValue ? umgekehrteInklination.Value : inklination;
    }

    public static Vektor LesbareRichtungEV(in Vektor textrichtung, out bool guteLesbarkeitInUmgekehrterRichtung)
    {
      Vektor lesbareRichtung = new(LesbarerWinkel(in textrichtung), true);

      // Reversal is detected by comparing the original and readable inclinations within 0.001
      // radians.
      guteLesbarkeitInUmgekehrterRichtung
        = !Zahlen_.EqualsApprox(textrichtung.InklinationRad(), lesbareRichtung.InklinationRad(), 0.001);

      return lesbareRichtung;
    }

    public static Vektor LesbareRichtungEV(in Punkt textanfang, in Punkt textende, out Vektor perpendikularEV, out bool zurGutenLesbarkeitUmgekehrt)
    {
      Vektor richtungEV = textanfang.VektorZu(in textende).Normiert();
      perpendikularEV = richtungEV.Perpendikular(true);

      LesbareRichtungEV(in richtungEV, out zurGutenLesbarkeitUmgekehrt);

      // The perpendicular turns together with the direction, so the two keep the same relative
      // orientation.
      if (zurGutenLesbarkeitUmgekehrt)
      {
        Winkel<double> halbeDrehung = new(Math.PI);
        perpendikularEV = perpendikularEV.GedrehtUm(halbeDrehung);
        richtungEV = richtungEV.GedrehtUm(halbeDrehung);
      }

      return richtungEV;
    }
  }
}
