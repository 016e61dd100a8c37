using System.Globalization;

namespace Melmeren
{
 public partial class Teppichdaten
 {
  /// <summary>
  /// Außenmaße in der nächstgrößeren Längeneinheit und die Masse, z. B. "5.20 x 2.35 m ~480.50 kg".
  /// </summary>
  public static string Maszentext(string praefix, Abmessungen<double> aussenmasze, string massenvorzeichen, double masse, EinheitenMLT einheiten)
  {
   double faktor = einheiten.Laengenbasis == LaengeneinheitStufe.inch ? 1d / 12 : 0.001;
   var inv = CultureInfo.InvariantCulture;
   return $"{praefix}{(aussenmasze.Laenge * faktor).ToString("0.00", inv)} x {(aussenmasze.Breite * faktor).ToString("0.00", inv)} {Einheiten.Bezeichnung(einheiten.LaengeNaechsteStufe)}"
        + $"{massenvorzeichen}{masse.ToString("0.00", inv)} {Einheiten.Bezeichnung(einheiten.Masse)}";
  }
 }
}
