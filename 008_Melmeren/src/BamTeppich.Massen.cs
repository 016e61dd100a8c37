/*
 * Checks a bar-group layout in a fixed order and computes its masses and the combined mass centre
 * of bars and bands. It also builds file names from the project and item designation, and writes
 * the item's text file plus PXML and, if enabled, TEC machine files. Check collects the report of
 * every check that is not problem-free and stops at the first error. Each writer first calls
 * Bezeichnung when genBez is set or Bez is null, so Bez is current before names are built. For
 * machine files, bars are produced and bands are derived from them. Then the x mass centre is
 * computed and PXML is written, and only after that are the bars switched in place for TEC.
 */
namespace Melmeren;

using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using LinkDotNet.StringBuilder;

public sealed partial class BamTeppich: ATeppichdaten
   ,ICloneable<BamTeppich>
{
   /// <summary>
   /// Any report that is not problem-free is merged in with ReplaceOrAddCase, and a report that is
   /// an error ends the run, so later checks never see a layout that failed an earlier one.
   /// </summary>
   public List<BamTepPruefungsbericht> Check(out OrthoStab[] bars
                                            ,out OrthoBand[] baender
                                            ,out double masseStaebe, bool genBez = true)
   { if( genBez || Bez == null )
        Bezeichnung();
    var problemliste = new List<BamTepPruefungsbericht>();
     BamTepPruefungsbericht x;
    List<Stabposition> _;
      // The bar positions are discarded; only the bars and their mass are needed for the checks.
      bars = GetStaebeImLTKS(out masseStaebe, out _);
    // The bars are sorted in place before the spacing, band and edge checks receive them, and the
    // caller gets the sorted array back through the out parameter.
    bars.Sort(OrthoLinie.QuerComparison);
    // Starting with an empty array keeps the out parameter assigned on every early return;
    // Check2BandsImLTKS may replace it through ref.
    baender = [];
    // Herstellbar is reset on every call: false when no bars result, true otherwise before the
    // checks run.
    if( bars.Length == 0 )
    { Herstellbar = false;
       return problemliste;
    }else
      Herstellbar = true;

    // The checks run in this order: group count, diameter range, minimum spacing, bands, minimum
    // length, band offset and width fit, edge, mass.
    x = CheckStabgruppenanzahl();
    if(!Aufgabenbericht.IsNullOrProblemlos(x))
    { problemliste.ReplaceOrAddCase( x );
      if(x.IsFehler())return problemliste;
    }

    x = CheckStababdmsrbereich();
    if( !Aufgabenbericht.IsNullOrProblemlos(x) )
    { problemliste.ReplaceOrAddCase( x );
      if(x.IsFehler())return problemliste;
    }

    x = CheckMinStababstand(bars);
    if(!Aufgabenbericht.IsNullOrProblemlos(x))
    { problemliste.ReplaceOrAddCase( x );
      if(x.IsFehler())return problemliste;
    }

    x = Check2BandsImLTKS(ref baender, bars);
    if(!Aufgabenbericht.IsNullOrProblemlos(x))
    { problemliste.ReplaceOrAddCase( x );
      if(x.IsFehler())return problemliste;
    }

    x = CheckLaengsmin();
    if(!Aufgabenbericht.IsNullOrProblemlos(x))
    { problemliste.ReplaceOrAddCase( x );
      if(x.IsFehler())return problemliste;
    }

    x = CheckBandoffset0_BreitenpassbarkeitAnMasch();
    if(!Aufgabenbericht.IsNullOrProblemlos(x))
    { problemliste.ReplaceOrAddCase( x );
      if(x.IsFehler())return problemliste;
    }

    // The two nulls are passed as the first two arguments; only the sorted bars are supplied.
    x = CheckRandLTKS(null, null, bars);
    if(!Aufgabenbericht.IsNullOrProblemlos(x))
    { problemliste.ReplaceOrAddCase( x );
      if(x.IsFehler())return problemliste;
    }

    // The mass check is the last one, so any non-problem-free result returns at once, whether or
    // not it is an error.
    x = CheckMasse(bars, masseStaebe, baender);
    if(!Aufgabenbericht.IsNullOrProblemlos(x))
    { problemliste.ReplaceOrAddCase( x );
      x.IsFehler();
      return problemliste;
    }
    return problemliste;
}

/// <summary>
/// GrenzQuer(true) returns 0 for no groups, so an empty layout passes; any non-zero minimum gives
/// error case 202 and clears Herstellbar, while null means no problem.
/// </summary>
internal BamTepPruefungsbericht CheckQuermin()
{ const Angelegenheitstand SchlwSt = Angelegenheitstand.Fehler;
  if( GrenzQuer(true) != 0 )
   { Herstellbar = false;
      return new(){
         Fall = (SchlwSt, 202) ,
        Titel = nameof(CheckQuermin) ,
         Text = BamSprache.Uebersetzung(283)
        };
   }
  else return null;
}
/// <summary>
/// With the default argument, as Check uses it, the zero test is skipped and the result always
/// comes from LaengsminPruefen.
/// </summary>
BamTepPruefungsbericht CheckLaengsmin(bool checkLaengsminEquals0 = false)
{ const Angelegenheitstand SchlwSt = Angelegenheitstand.Fehler;
  // Only when the caller asks for it, a non-zero minimum longitudinal size becomes error case 203
  // and clears Herstellbar.
  if( checkLaengsminEquals0 && GrenzLaengs(true) != 0 )
  { Herstellbar = false;
    return new()
     { Fall = (SchlwSt, 203)
      ,Titel = nameof(CheckLaengsmin)
      ,Text = BamSprache.Uebersetzung(370)
     };
  }else
     return LaengsminPruefen();
}

public void StabgruppeLoeschen(int iGruppe)
{
  // Indices at or beyond Count are ignored instead of removed.
  if(Stabgruppen.Count > iGruppe )
    Stabgruppen.RemoveAt( iGruppe );
}

public void StabgruppenLoeschen()
{
  Stabgruppen.Clear();
}

public double GrenzLaengs(bool min)
{
  // The out value of each Trapeze_ call is discarded; only the extreme value over all groups is
  // returned.
  return min ? Trapeze_.MindestLaengsmin(Stabgruppen, out _)
             : Trapeze_.HoechstLaengsmax(Stabgruppen, out _);
}

public double GrenzQuer(bool min, double defaultreturnIfEmpty = 0)
{
  // defaultreturnIfEmpty is passed through unchanged and is what the Trapeze_ helpers receive for
  // the empty case.
  return min ? Trapeze_.MindestQuermin(Stabgruppen, defaultreturnIfEmpty)
             : Trapeze_.HoechstQuermax(Stabgruppen, defaultreturnIfEmpty);
}
 /// <summary>
 /// Takes the extent of the longitudinal bounds over all groups.
 /// </summary>
 public double Breite()
  => Trapeze_.Laengsmaszegrenzen( Stabgruppen.AsSpan() ).Laenge();

public static float DefaultZulBreite(bool imperial)
{
  // In imperial mode the first machine length is scaled by FactorMmToIn and truncated to a whole
  // number; otherwise it is returned as stored.
  return imperial ? (int) (BamMaschinendaten.Laengen.First().Laenge * Einheiten.FactorMmToIn)
                  : BamMaschinendaten.Laengen.First().Laenge;
}

/// <summary>
/// Takes the extent of the cross bounds, made non-negative with Abs.
/// </summary>
public double Laenge()
  => Trapeze_.Quermaszegrenzen( Stabgruppen ).Laenge().Abs();
public Abmessungen<double> Aussenmasze()
   => Aussenmasze(out _);
public Abmessungen<double> Aussenmasze (out Grenzwerte<double> querbereich)
{ var (bzq, bzl) = Trapeze_.Maszegrenzen(Stabgruppen.AsSpan());
  querbereich = bzq;
  return new (bzl.Laenge(), querbereich.Laenge());
}
internal double SeitenverhaehltnisLTKS()
{ var wh = Aussenmasze();
  // Divides the Laenge extent by the Breite extent; a zero Breite gives infinity or NaN, since
  // this is double division.
  return wh.Laenge / wh.Breite;
}

public double GesamtBandlaenge(Band[] baender, out int anzahlAktiverBaender, bool setBands = true)
{ if(setBands) Baender = baender;
  return baender.AsSpan().Gesamtlaenge(out anzahlAktiverBaender);
}
public double Gesamtmasse(out double masseBewehrung, out int anzahlAktiverBaender, OrthoStab[]? staebe = null, Band[]? baender = null, byte nachkomastellen = 2)
{ var masse = Bewehrungsmasse(staebe); masseBewehrung = Rnd(masse, nachkomastellen);
  // A null band array becomes an empty span here, so the band terms add nothing.
  return GesamtMasse(masse, baender.AsSpan(), out anzahlAktiverBaender, nachkomastellen);
}
public double Gesamtmasse(double masseBewehrung, Band[] baender, bool getGesicherteMasseWennVorhanden, out int anzahlAktiverBaender)
{ if( getGesicherteMasseWennVorhanden && TotaleMasse > 0 )
  { anzahlAktiverBaender = baender.AsSpan().Aktivenanzahl();
    return TotaleMasse;
  }else
     return GesamtMasse(masseBewehrung, baender.AsSpan(), out anzahlAktiverBaender);
}
public static double GesamtMasse<T>(double masseBewehrung, scoped Span<T> baender, out int anzahlAktiverBaender, byte nachkommastellen = 2) where T : ABand
{ int anzahlMasch;
  var rstegefs = BamGlo.Projekt.Rollenstuetzkorb;
  // The total is the roller-support mass of the bands at the project's support bar diameter, plus
  // the band mass, plus the given bar mass, rounded once.
  return Rnd( Rollenstuetzteilmasse(rstegefs.Stabdmsr.Dmsr, baender, out anzahlMasch)
              + baender.MasseKg(out _, out anzahlAktiverBaender) //Bandmasse
              + masseBewehrung
             ,nachkommastellen);
}
/// <summary>
/// Estimates the total mass before bands exist. It takes the band count from the width and assumes
/// every band runs the full Laenge extent. Example: 4 bands and a Laenge of 3000 price band
/// material for 12000.
/// </summary>
internal double CircaGesamtmasse(out Grenzwerte<double> querbereich, out double teppichbreite
                                ,byte spiralmassenzuschlagBeiNichtrechteckigkeit = 0 )
{ float laengeBeiMindestdmsr = BamRollenstuetzteil.StablaengeBeimMinKorbdmsr;
  // A usable configured bar length replaces StablaengeBeimMinKorbdmsr for every band and also
  // drops the surcharge.
  if( BamGlo.Projekt.Rollenstuetzkorb.Stablaengenangabe is {} s && s.IsAnwendbar() )
  { laengeBeiMindestdmsr = s.Wert;
    spiralmassenzuschlagBeiNichtrechteckigkeit = 0;
  }else if( spiralmassenzuschlagBeiNichtrechteckigkeit > 0 )
    if( Logikstatus_.IsTrue( Trapeze_.AlleLaengsmaszeSindSchenkelbezogenGleich(Stabgruppen.AsSpan()
                    ,new TasksguenstigeToleranz<double>(BamGlo.Einstell.LaengenmaszGenakt.AbsToleranz)) ))
      spiralmassenzuschlagBeiNichtrechteckigkeit = 0;
  var abm = Aussenmasze(out querbereich);
  // The width is handed out through teppichbreite inside the same expression that counts the
  // bands.
  var anzahlBaender = Bandanzahl(teppichbreite = abm.Breite);
  return Bewehrungsmasse() + Bandstelledaten.MasseKg(anzahlBaender * abm.Laenge) //Bandmasse auf gesamt Längenmaß
                           + Rundstahlmasz.MasseKg(BamGlo.Projekt.Rollenstuetzkorb.Stabdmsr.Dmsr, anzahlBaender * laengeBeiMindestdmsr) //Rollenstuetzteil
                           + spiralmassenzuschlagBeiNichtrechteckigkeit;
}
/// rollenmasse
 internal double CircaRollenmasseKgProM(byte massenzuschlag = 0)
   => CircaGesamtmasse(out _, out var teppichbreite, massenzuschlag) / (teppichbreite * 1e-3);

/// <summary>
/// A plain unrounded sum; with an empty span the bar mass comes from the groups.
/// </summary>
internal double Gesamtmasse<T>(double bandmasse, double spiralemasse, scoped Span<T> staebe = default) where T :IStab
{ return Bewehrungsmasse(staebe) + bandmasse + spiralemasse;
}
   public double Baendermasse(out double gesamtlaenge, out int anzahlAktiverBaender
                             ,Band[]? baender = null, byte massenNkommastellen = 2)
      => Baendermasse(out gesamtlaenge, out anzahlAktiverBaender
                     ,baender.AsSpan(), massenNkommastellen);
/// <summary>
/// Both the returned mass and the out length are rounded to nkommastellen places.
/// </summary>
internal double Baendermasse<T>(out double gesamtlaenge, out int anzahlAktiverBaender
                               ,scoped Span<T> baender = default, byte nkommastellen = 2) where T: ABand
{ var masse = BaendermasseKg(out gesamtlaenge, out anzahlAktiverBaender, baender);
  gesamtlaenge = Rnd( gesamtlaenge, nkommastellen );
  return Rnd(masse, nkommastellen);
}
/// <summary>
/// The band source falls back in order: the given span, then the stored Baender, then bands built
/// by GetBaender(null, true).
/// </summary>
public double BaendermasseKg<T>(out double gesamtlaenge, out int anzahlAktiverBaender
                               ,scoped Span<T> baender = default) where T :ABand
   => baender.IsNullOrEmpty() ? (Baender.IsNullOrEmpty() ?
                                GetBaender(null, true )
                               :Baender)
                               .AsSpan().MasseKg(out gesamtlaenge, out anzahlAktiverBaender)
                              :baender.MasseKg(out gesamtlaenge, out anzahlAktiverBaender);
#region MasseBaender
/// <summary>
/// An empty span means the mass comes from all groups; otherwise the bars' total volume is turned
/// into mass.
/// </summary>
public double Bewehrungsmasse<T>(scoped Span<T> staebe = default) where T :IStab
{ return staebe.IsNullOrEmpty() ? BamStabgruppe_.GesamtmasseKg( Stabgruppen )
                                : Rundstahlmasz.MasseKg( Staebe_.Gesamtvolumen( staebe ) );
}
 public double Bewehrungsmasse()
 {
   return BamStabgruppe_.GesamtmasseKg( Stabgruppen );
 }

 #region statics
/// <summary>
/// Both overloads only forward to the span extension, one without and one with rounding.
/// </summary>
public static double Rollenstuetzteilmasse<T>(float stabdmsr, scoped Span<T> baender, out int anzahlAktiverBaender) where T: ABand
{ return baender.RollenstuetzteilMasseKg(stabdmsr, out anzahlAktiverBaender);
}
public static double Rollenstuetzteilmasse<T>(float stabDs, scoped Span<T> baender, out int anzahlAktiverBaender, byte nachkommastellen) where T: ABand
{ return baender.RollenstuetzteilMasseKg(stabDs, out anzahlAktiverBaender, nachkommastellen);
}
 #endregion

/// <summary>
/// Sums the roller-support mass for each given length at one diameter; an empty array gives 0.
/// </summary>
public static double MasseSpiraleRing(float stabdmsr, int[] spiralLengths)
{ var spiralmasse = 0d;
  foreach( int s in spiralLengths )
    spiralmasse += BamRollenstuetzteil.MasseKg(stabdmsr, s);
  return spiralmasse;
}
#endregion MasseBaender

public static float DefaultZulMasse(bool imperial)
{
  // Converts kilograms to pounds and truncates; an Ideal of 1000 gives 2204.62, returned as 2204.
  return imperial ? (int) (Massenbereich.Ideal * 2.20462262185f) //2,204622621848776  kg2l
                  : Massenbereich.Ideal;
}

public static float DefaultZulLineareDichte(bool imperial)
{
   // Divides by 1.4882 and truncates; an Ideal of 30 gives about 20.16, returned as 20.
   return imperial ? (int) (RollenmasseProMlenBereich.Ideal / 1.4882f)
                   : RollenmasseProMlenBereich.Ideal;
}

public string DefaultAktivBandstatuskombi()
{
  // Builds the status string with every band position set active for the current band count.
  return Bandstelledaten.Schaltungszustand.ChSV_AlleAktiv( BandAnzahl() );
}

/// <summary>
/// Unpacks diameter, winding count and configured bar length from the support object and forwards
/// to the overload below.
/// </summary>
public static double Xrollenschwerpunkt<T>(scoped Span<T> barsPXML
                                                   ,Span<BandPXML> baender, BamRollenstuetzteil rollenstuetzkorb
                                                   ,double masseBew = -1) where T: IStab
   => Xrollenschwerpunkt(barsPXML, baender, rollenstuetzkorb.Stabdmsr.Dmsr
                           ,rollenstuetzkorb.Windungszahl, rollenstuetzkorb.Stablaengenangabe
                           ,masseBew);
/// <param name="masseBew">&lt;0 bewirkt automatische Berechnung</param>
/// <returns>X des Schwerpunkts</returns>
public static double Xrollenschwerpunkt<T>(scoped Span<T> barsPXML
                                          ,Span<BandPXML> baender
                                          ,float stabdmsrRollenstuetzteil ,float windungszahl
                                          ,Zahlwertangabe<float> stablaengeJedesRollenstuetzteils
                                          ,double masseBew = -1) where T :IStab
   => Schwerpunkt( barsPXML, ReadOnlySpan<ABand>.CastUp<BandPXML>(baender)
                  ,stabdmsrRollenstuetzteil , windungszahl
                  ,stablaengeJedesRollenstuetzteils, masseBew
                 ).Linealmasz.X;

/// <param name="staebe">Stäbe im LKOS</param>
public static Massenbezug<Punkt> Schwerpunkt<T>(ReadOnlySpan<T> staebe, ReadOnlySpan<ABand> baender
                                               ,BamRollenstuetzteil rollenstuetzkorb
                                               ,double bewehrungsmasse = 0) where T :IStab
   => Schwerpunkt(staebe, baender
                 ,rollenstuetzkorb.Stabdmsr.Dmsr, rollenstuetzkorb.Windungszahl
                 ,rollenstuetzkorb.Stablaengenangabe, bewehrungsmasse);

/// <summary>
/// Combines the mass centre of the bars with that of the bands, where each band's mass includes its
/// roller-support part; Mengen_.Schwerpunkt then weights the two partial centres by their masses.
/// </summary>
public static Massenbezug<Punkt> Schwerpunkt<T>(ReadOnlySpan<T> staebe, ReadOnlySpan<ABand> baender
                                               ,float stabdmsrRollenstuetzteil ,float windungszahl
                                               , Zahlwertangabe<float> stablaengeJedesRollenstuetzteils
                                               ,double bewehrungsmasse = 0 ) where T :IStab
{ Massenbezug<Punkt> BandstellenSchwerpunkt(
                                               ReadOnlySpan<ABand> bas, float stabdmsrRollenstuetzteil
                                              ,float windungszahl, Zahlwertangabe<float> stablaengeJedesRollenstuetzteils)
  { var massBAnge = 0d; var massRngp = Vector128<double>.Zero; //kg
    // NaN marks that no usable configured length exists, so each band's support mass is then
    // computed from its own data.
    var massRsBeim1Bs = stablaengeJedesRollenstuetzteils.IsAnwendbar()
                            ? BamRollenstuetzteil.MasseKg(stabdmsrRollenstuetzteil
                                                         ,stablaengeJedesRollenstuetzteils.Wert)
                            : double.NaN;
    for( int i = 0; i < bas.Length; i++ )
    { var b = bas[i];
      var massD = b.MasseKg();
      // Example: a band of 2 kg with a 1 kg support part adds 3 kg to the band total and 3 times
      // its centre to the sum.
      var massRS = massRsBeim1Bs.IsNaN() ? b.RollenstuetzteilMasseKg(stabdmsrRollenstuetzteil
                                                                    ,windungszahl)
                                         : massRsBeim1Bs; //Rollenstuetz
      var mas = massD + massRS;
      massBAnge += mas;
      // A fused multiply-add adds mass times centre to the running sum for both coordinates at
      // once.
      massRngp = Vector128.FusedMultiplyAdd(Vector128.Create(mas), b.OrthoSchwerpunkt().AsVector128(), massRngp);
    }
    var gesamt = massBAnge;
    // Example: 2 kg at x 0 and 6 kg at x 100 give 600 / 8 = 75; with no bands the total is 0 and
    // the division yields NaN.
    return new ( gesamt, SIMD.AsPunkt(massRngp / gesamt) );
  }

// The bars' partial centre comes first and the bands' second.
ReadOnlySpan<Massenbezug<Punkt>> tw = [ StabSchwerpunkt<T>(staebe, bewehrungsmasse)
                                      ,BandstellenSchwerpunkt(baender, stabdmsrRollenstuetzteil
                                                              ,windungszahl, stablaengeJedesRollenstuetzteils) ];
return Mengen_.Schwerpunkt(tw);
}
#region pfadnamen

// ".bt" as the carpet files' ending: Bam+Teppich, beside ".bbt" (Bam+BauTeil) and ".bz" (Bam+Zusatz), with the
// library's major version appended like those (".bt12").
private const string VersionsloseDateiendung = ".bt";
/// <summary>
/// Evaluated once when the type is initialised, so all names built afterwards share the same
/// extension.
/// </summary>
public static string Dateiendung { get; } = VersionsloseDateiendung + Builddaten.LibraryVersion.HauptBez;
public static string DateiSuchmuster { get; } = "*" + Dateiendung;
/// <summary>
/// Calls Bezeichnung with its default, so this also updates Bez; the project designation is trimmed
/// first.
/// </summary>
public string PrjBez_TepBez() => $"{BamGlo.Projekt.Bez.Trim()}{'_'}{Bezeichnung()}";
 public string Dateiname() => Dateiname(LfdNr, LageEinbaurangstelle, OffsetLageEinbaurangstelle
                                       ,BamGlo.Bauteil.Bez, BamGlo.Projekt.Bez);
/// <summary>
/// Joins the project designation, an underscore, the generated item designation and the extension.
/// </summary>
public static string Dateiname(int lfdnr, byte einbauLageIndex, byte offsetAufEinbauLageIndex
                              ,string bauteilbez, string projektbez)
   => projektbez + "_"+ Teppichbezeichnung.Bezeichnung(lfdnr, einbauLageIndex
                                                      ,offsetAufEinbauLageIndex, bauteilbez
                                                       )
                   + Dateiendung;

/// <summary>
/// The two static helpers differ only in that this one appends the extension.
/// </summary>
public static string Dateiname(string teppichbez, string projektbez)
   => $"{projektbez}{'_'}{teppichbez}{Dateiendung}";
 internal static string Basisateiname(string teppichbez, string projektbez)
  => $"{projektbez}{'_'}{teppichbez}";

public string Bezeichnung(bool setzen = true)
{ var g = Teppichbezeichnung.Bezeichnung(LfdNr, LageEinbaurangstelle
                                        ,OffsetLageEinbaurangstelle, BamGlo.Bauteil.Bez);
  // With setzen the generated designation is also stored in Bez before being returned.
  return setzen ? Bez = g : g;
}

internal float BezeichnungsZahl()
{ float wr = LfdNr;
  // Divides the running number by 10 until it drops below 1. Example: LfdNr 37 becomes 0.37, and
  // with an absolute layer index of 5 the result is 5.37.
  for(; wr >= 1; wr /= 10)
  ;
  return BamGlo.Bauteil.AbsEinbauindexe(ILage) + wr;
}
#endregion pfadnamen

public int SchreibeAlleDateien(string? lagePfad = null, bool genBez = true, string[]? adresseDaten4PXML = null)
{
 // The name is generated once here, so both writers below are told not to regenerate it.
 if( genBez || Bez == null )
     Bezeichnung();
 if( lagePfad == null )
     lagePfad = BamGlo.Bauteil.Lagenordnerpfad(ILage);

 // Neither write result is passed on; the method returns 0 in every case.
 Dateischreiben(lagePfad, false, null);
 SchreibeMaschinendateien(lagePfad, false, adresseDaten4PXML, default);
 return 0;
}
public void DateiLoeschen(bool auchMaschinendateien = true)
{
  // Deletes the file last recorded in Schreibdateipfad, if it still exists.
  var tw = Schreibdateipfad;
  if( File.Exists(tw) ) File.Delete(tw);
  if(auchMaschinendateien) MaschinendateienLoeschen();
}

public void MaschinendateienLoeschen()
{ var pfadlage = Path.GetDirectoryName( Schreibdateipfad.AsSpan() );
  var tecLageOrd = SystempfadMgr.Combine( pfadlage, nameof(Maschinendateiformat.TEC).AsSpan());
  var pxmLageOrd = SystempfadMgr.Combine( pfadlage, nameof(Maschinendateiformat.PXML).AsSpan());
  if( Directory.Exists(tecLageOrd) )
    File.Delete(Path.Combine(tecLageOrd, Maschinendateiname(false)));
  if( Directory.Exists(pxmLageOrd) )
    File.Delete(Path.Combine(pxmLageOrd, Maschinendateiname(true)));
}
#region Schreiben der Dateien
 ///<summary><paramref name="zeilenfeldpraefix"/> wird beibehalten</summary>
 /// <param name="zeilennummer">1.basiert</param>
 public static bool UpdateDateizeile(string dateipfad, string neuerZeilenfeldwert, int zeilennummer
                                 ,string zeilenfeldpraefix = DateizeilenpraefixSPC)
 { var iIndex = zeilennummer -1;
// Every failure, including a missing line or one shorter than the prefix, ends in the catch with a
// message and false.
try
 { if( !File.Exists(dateipfad) ) return false;
   var lines = File.ReadAllLines(dateipfad);
   // An out-of-range zeilennummer throws here and ends in the message box; the file is left as it was.
   var laenge = lines[iIndex].Length;
   // The first prefix-length characters of the old line are kept, and the result is passed to
   // LaengeSicherstellen with the old line length.
   lines[iIndex] = $"{lines[iIndex].AsSpan(0, zeilenfeldpraefix.Length)}{neuerZeilenfeldwert}"
                            .LaengeSicherstellen(laenge);
   // The file is deleted and then fully rewritten with all lines.
   File.Delete(dateipfad);
   File.WriteAllLines(dateipfad, lines);
   return true;
 }catch(Exception ex)
 { User32.MessageBox.Show(ex.Message, BamSprache.Fehler_ + " " + nameof(UpdateDateizeile));
 }
   return false;
 }
public bool Dateischreiben(string? ordnerpfad = null, bool bezeichnungGenerieren = true
                               ,string? dateiname = null)
{var pfadtw = "";
 // Writes the item text file; any exception is shown in a message box together with the target
 // path, and false is returned.
 try
   { if( bezeichnungGenerieren || Bez == null )
        Bezeichnung();
     if( String_.IsNullOrEmpty(ordnerpfad) )
              ordnerpfad = BamGlo.Bauteil.Lagenordnerpfad(ILage);
      var fe = SystempfadMgr.VorbereitungNeuesDateischreibens(ordnerpfad
                                                          ,dateiname ?? Dateiname()
                                                          ,out pfadtw);
    // When path preparation reports an error, the path is still recorded in Schreibdateipfad
    // before the error is thrown into the catch.
    if(fe != null)
    { Schreibdateipfad = pfadtw;
      throw fe;
    }

     // The initial buffer is 201 characters plus per group 5, the prefix length and 451; example:
     // 3 groups with a 4-character prefix give 201 + 3 * 460 = 1581.
     var capacity = 10*20 +1
                 + Stabgruppen.Count
                    *(5/*5 = NummerStellenWieViele*/ + DateizeilenpraefixSPC.Length + 9*50+1);
     var wr = new ValueStringBuilder( stackalloc char[capacity] );
     var wq = wr.Capacity;

     // Order of content: header, project data, component data, the group table, one line per
     // group, then the FL trailer.
     KopfdatenSchreiben( ref wr );
     BamPrjDatDfo_.WritePrjDaten( ref wr, BamGlo.Projekt, BamGlo.Einstell.AktivBandstMT );
     BamBauTDatDfo_.WritePrjDaten( ref wr, BamGlo.Projekt, BamGlo.Bauteil, BamGlo.Einstell.AktivBandstMT );
     var sgs = Stabgruppen.AsSpan();
     BamStabgrDfo_.WriteFile(sgs, DateizeilenpraefixSPC, ref wr, "`|");
     for( var i = 0; i < sgs.Length; i++ )
          sgs[i].AppendLine(ref wr);
     // The number written after FL is the length built so far plus 15.
     wr.Append( $"FL {wr.Length +15}");

     // The text is appended using ASCII encoding, so any character outside ASCII is written as a
     // question mark.
     File.AppendAllText(pfadtw, wr.AsSpan(), System.Text.Encoding.ASCII);
     Schreibdateipfad = pfadtw;

     wr.Dispose();
     return true;
   }catch(Exception ex)
   { User32.MessageBox.Show( "Dateischreiben"+ Environment.NewLine
                   + $"{ex.Message}{Environment.NewLine}{pfadtw}");
     return false;
   }
 }

#region "3D"
/// <summary>
/// Bar-type variant of SchreibeMaschinendateien: production bars come from GetProdStaebe, and bands
/// are built for the width that call reports.
/// </summary>
internal bool SchreibeMaschinendateienStab3D(string? lageOrdner = null, bool genBez = true, string[]? adresseDaten4PXML = null)
{ if(genBez || Bez == null )
    Bezeichnung();
  if( lageOrdner == null )
      lageOrdner = BamGlo.Bauteil.Lagenordnerpfad(ILage);

  var stabdaten = GetProdStaebe(out var masseBew, true, out var teppich);
  var numberOfBands = Bandanzahl(teppich.Breite);

  var bandoffset = new Bandoffset(MaschinendateiBandoffset(true, teppich.Breite)
                                 ,true);
  var bands = BamProduktion.Baender<Stab3D>(numberOfBands, stabdaten
                                           ,Laenge(), bandoffset
                                           ,(BandstatusChSV,Maschinendateiformat.TEC)
                                           ,BamGlo.Projekt.Rollenstuetzkorb.OptionInstanz());
  var placementTEC = PlacementTEC();
  // The x mass centre is truncated to an integer before it goes into the PXML file.
  var xRrollenschwerpunkt = (int)Xrollenschwerpunkt( stabdaten.AsSpan(), CollectionsMarshal.AsSpan(bands)
                                                     ,BamGlo.Projekt.Rollenstuetzkorb
                                                     ,masseBew);
  var b1 = SchreibePXML( BamLage.PxmlOrdnerPfad(lageOrdner), placementTEC.OrtStabrichtungUmgekehrt(teppich.Breite)
                        ,adresseDaten4PXML, stabdaten, masseBew, bands
                        ,genBez: false, xRrollenschwerpunkt: xRrollenschwerpunkt);

  if(BamGlo.Einstell.SchreibTEC)
  { BamProduktion.HorizLaengsUrsprungsseiteWechseln(stabdaten, teppich.Breite);

    var b2= SchreibeTEC (BamLage.TecOrdnerPfad(lageOrdner), placementTEC
                        ,stabdaten.AsSpan() , masseBew, bands: new(CollectionsMarshal.AsSpan(bands), false));
    // Returns true only when both writes succeed.
    return(b1 ? b2 : b1);
  }else
  return b1;
}

#endregion "3D"

public bool SchreibeMaschinendateien(string? lageOrdner = null, bool genBez = true
                                    ,string[]? adresseDaten4PXML = null
                                    ,(OrthoStab[] staebeLtks, Stabmaszen[] stabdatenRPrjStgr) pxmlStabdaten
                                                                       = default )
{ if(genBez || Bez == null )
    Bezeichnung();
  if( lageOrdner == null )
    lageOrdner = BamGlo.Bauteil.Lagenordnerpfad(ILage);

   double breite, masseBew;
   // Without supplied bars, production bars, bar data, width and mass are produced together;
   // supplied bars instead take width and mass from the groups.
   if( pxmlStabdaten.staebeLtks.IsNullOrEmpty() )
   { pxmlStabdaten.staebeLtks = ProdStaebe(out masseBew, true, out pxmlStabdaten.stabdatenRPrjStgr
                                          ,out breite );
   }else
   { breite = Breite();
     masseBew = Bewehrungsmasse();
   }
   // The band count follows from the width, and the bands are then built from the bars along the
   // full Laenge.
   var numberOfBands = Bandanzahl( breite );
   var bands = BamProduktion.Baender(numberOfBands, pxmlStabdaten.staebeLtks, this.Laenge()
                                     ,new Bandoffset(MaschinendateiBandoffset(true, breite)
                                                    ,true)
                                     ,(BandstatusChSV,Maschinendateiformat.TEC)
                                     ,BamGlo.Projekt.Rollenstuetzkorb.OptionInstanz());

  var p1 = PlacementTEC();
  var xRrollenschwerpunkt = (int)Xrollenschwerpunkt( pxmlStabdaten.staebeLtks.AsSpan(), CollectionsMarshal.AsSpan(bands)
                                                     ,BamGlo.Projekt.Rollenstuetzkorb, masseBew);
  // The PXML placement is the TEC placement with the bar direction reversed for this width.
  var b1 = SchreibePXML( BamLage.PxmlOrdnerPfad(lageOrdner), p1.OrtStabrichtungUmgekehrt(breite)
                        ,adresseDaten4PXML, pxmlStabdaten, masseBew, bands
                        ,genBez: false, xRrollenschwerpunkt: xRrollenschwerpunkt);

  if(!BamGlo.Einstell.SchreibTEC)
  { return(b1);
  }else
  { Staebe_.LaengsUrsprungsseiteWechseln(pxmlStabdaten.staebeLtks, breite);

    var b2= SchreibeTEC (BamLage.TecOrdnerPfad(lageOrdner), p1
                        ,pxmlStabdaten.staebeLtks, masseBew, bands: new(CollectionsMarshal.AsSpan(bands), false));
    return(b1 && b2);
  }
}

/// <summary>
/// Writes the TEC file from bar-type bars at the layer height for installation with offset; success
/// means the result is not an error.
/// </summary>
public
bool SchreibeTEC(string ordnerpfadTEC, in Bewehrungsplatzierung p123
                ,scoped Span<Stab3D> bars = default, double masseBew = -1
                ,in BaenderwrapperTEC bands = default, bool genBez = true)
{ if(genBez || Bez == null )
      Bezeichnung();
  return(MelmeRen.Dateischreiben(this, BamGlo.Projekt, BamGlo.Bauteil
                              ,Dateipfad.FuerNeuesSchreibenVorbereiten(ordnerpfadTEC, Maschinendateiname(false))
                              ,p123, BamGlo.Bauteil.LagenhoeheGrundBew(ILage, true/*einbau*/, true/*offset*/)
                              ,bars, masseBew, bands
                              ).IsFehler()==false);
}

/// <summary>
/// Same as the overload above, but takes an array of bars in the LTKS form.
/// </summary>
public
bool SchreibeTEC(string ordnerpfadTEC, in Bewehrungsplatzierung placement
                ,OrthoStab[]? staebeTEC = null, double masseBew = -1
                ,in BaenderwrapperTEC bands = default, bool genBez = true)
{ if(genBez || Bez == null )
      Bezeichnung();
  return(MelmeRen.Dateischreiben(this, BamGlo.Projekt, BamGlo.Bauteil
                              ,Dateipfad.FuerNeuesSchreibenVorbereiten(ordnerpfadTEC, Maschinendateiname(false))
                              ,in placement
                              ,BamGlo.Bauteil.LagenhoeheGrundBew(ILage, true/*einbau*/, true/*offset*/)
                              ,staebeTEC, masseBew, bands
                              ).IsFehler()==false);
}


/// <summary>
/// Lists and arrays of bars are both turned into a span before the PXML writer gets them.
/// </summary>
public bool SchreibePXML(string ordnerpfadPXML, in Bewehrungsplatzierung placement
                        ,string[]? adresseDaten4PXML = null
                        ,IList<Stab3D>? bars = null, double masseBew = -1
                        ,List<BandPXML>? bands = null, bool genBez = true
                        ,int xRrollenschwerpunkt = 0 )
{ if(genBez || Bez == null )
      Bezeichnung();
  return(BamPXML.DateiSchreibe(this, BamGlo.Projekt, BamGlo.Bauteil
                            ,Dateipfad.FuerNeuesSchreibenVorbereiten(ordnerpfadPXML, Maschinendateiname(true))
                            ,in placement, adresseDaten4PXML, CollectionExts.ArrayOrListAsSpan(bars), masseBew, baender: bands
                            ,xRollenschwerpunkt: xRrollenschwerpunkt
                            ).IsFehler()==false);
}

/// <summary>
/// Passes the bars in the LTKS form together with their data as one tuple to the PXML writer.
/// </summary>
public bool SchreibePXML(string ordnerpfadPXML, in Bewehrungsplatzierung placement
                        ,string[]? adresseDaten4PXML = null
                        ,(OrthoStab[] staebeLtks, Stabmaszen[] stabdatenRPrjStgr) stabdaten = default
                        ,double masseBew = -1
                        ,List<BandPXML>? bands = null, bool genBez = true
                        ,int xRrollenschwerpunkt = 0 )
{ if(genBez || Bez == null )
      Bezeichnung();
  return(BamPXML.DateiSchreibe(this, BamGlo.Projekt, BamGlo.Bauteil
                              ,Dateipfad.FuerNeuesSchreibenVorbereiten( ordnerpfadPXML
                                                                     ,Maschinendateiname(true))
                              ,in placement, adresseDaten4PXML, stabdaten, masseBew
                              ,bands: bands , xRollenschwerpunkt: xRrollenschwerpunkt
                              ).IsFehler()==false);
}
#endregion Schreiben der Dateien
}
