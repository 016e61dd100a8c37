/*
 * Models a carpet of rod groups (Stabgruppen) laid across parallel bands, and checks whether it
 * can be produced on the machine. Constructors fix the layer through ILage and the first band
 * offset through the normalising Bandoffset0 setter. Band count, far-end overhang and machine-file
 * offsets are all derived from Bandoffset0 and the carpet width. The check methods walk the rods,
 * count the active bands each rod crosses, and collect findings in a BamTepPruefungsbericht. Any
 * error they find also sets the shared Herstellbar flag to false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using static System.Math;
using static Melmeren.BamMaschinendaten;
using static Melmeren.Bandoffset;
using static Melmeren.BamSprache;
using static Melmeren.BamGlo;
using static Melmeren.BamStabgruppe_;
using static Melmeren.Angelegenheitstand;

namespace Melmeren;

public sealed partial class BamTeppich :ATeppichdaten, ICloneable<BamTeppich>
{
  public const int CircaZeichenlaengeVonFehler_Warnungsmeldungen = 1037;
  /// <summary>
  /// Spacing between neighbouring band axes. Bandanzahl divides by it, and BandoffsetKontrolliert
  /// steps the first offset by it in metric mode.
  /// </summary>
  public const short Bandabstand = 1550;
  /// <summary>
  /// Lower bound of the rod-spacing tolerance built in Stababstandpruefungsdaten.
  /// </summary>
  public const byte ZulMinStababstand = 50;

  public string Bauteilbez;
  public string Projektbez;
  public string Revisionsindex;

  /// <summary>
  /// Nummer am Teppich.
  /// </summary>
  public byte Mark;

  internal Index BFUmrFamilie;
  public Punkt Ort;

  public bool Herstellbar;
  public VorzeichensintervallStelle<float> RollsymbolachsenMittenabweichungsanteil;
  public List<BamStabgruppe> Stabgruppen;
  public Einheitsvektor Rolloutrichtung;
  private Band[] Baender;
  internal double TotaleMasse;
  /// <summary>
  /// Backing field of Bandoffset0. It is written only through that property's setter, so it always
  /// holds a normalised value.
  /// </summary>
  private Bandoffset td;

  public const short MinStablaenge = 1610;
  public const byte MinStabanzahl = 4;
  public const short MinBreite = 1610;
  public const short MinAngeforderteBreiteZurAutogen = 4700;
  public const short MinLaenge = 672;
  public const int MaxLaenge = 50000;
  internal const short MinLaengeVonSchnittmengeZuBemassen = 300;
  public const byte ZulHerausragenInStabrichtung = 50;
  internal const byte MinBandlaenge = 150;
  private const float _ZulBandmassenabweichungBeiMinBandlaenge = 9.4199995e-06f;
  internal const float MinRollenumfang = 671.04425f;
  public const short MinAufzuklappenderLaengenteil = 400;
  internal const int IdealeZulMasse = 1500;
  internal const string DateizeilenpraefixC = "C  ";
  internal const string DateizeilenpraefixSPC = "   ";
  public const byte MassenNkommastellen = 2;

  /// <summary>
  /// ILage is assigned first because its setter also sets LageSeitenBezDE and NennstabrichtungGR.
  /// Bandoffset0 is assigned through the normalising setter.
  /// </summary>
  public BamTeppich(int iLage, byte offsetLageEinbaureihe = 0, MelmerenArten typ = MelmerenArten.Plate, string bauteilbez = "", string projektbez = "")
  {
    ILage = iLage;
    OffsetLageEinbaurangstelle = offsetLageEinbaureihe;
    Bandoffset0 = new Bandoffset(Bandoffset.Erstes.Ideal, false);
    Stabgruppen = new List<BamStabgruppe>();
    MelmerenType = typ;
    Bauteilbez = bauteilbez;
    Projektbez = projektbez;
    Revisionsindex = "";
  }

  /// <summary>
  /// Does not chain to the ILage constructor, so none of that constructor's defaults are set here.
  /// The state comes from Dateilesen.
  /// </summary>
  public BamTeppich(string dateipfad)
  {
    Dateilesen(dateipfad);
  }

  /// <summary>
  /// A null sgrpn keeps the empty list from the chained constructor. Initialisieren runs last and
  /// replaces MelmerenType with the component type only when typ is the enum's default value.
  /// </summary>
  public BamTeppich(List<BamStabgruppe> sgrpn, int lfdnr, bool plusRicht, in Punkt ort, int iLage, byte offsetLageEinbaureihe, BauteilDaten bauteildaten, MelmerenArten typ = MelmerenArten.Plate)
    : this(iLage, offsetLageEinbaureihe, typ)
  {
    LfdNr = lfdnr;
    if (sgrpn != null)
      Stabgruppen = sgrpn;
    PlusRichtungSign = plusRicht ? '+' : '-';
    Ort = ort;
    Initialisieren(bauteildaten);
  }

  /// <summary>
  /// MelmerenType is copied before Initialisieren, so the component's type fills in only when the
  /// copied type is the default value.
  /// </summary>
  public BamTeppich(Teppichdaten tepdaten, BauteilDaten bauteildaten = null)
    : this((int)tepdaten.LageDEU(), tepdaten.OffsetLageEinbaurangstelle)
  {
    BandstatusChSV = tepdaten.BandstatusChSV;
    Bandoffset0 = tepdaten.Bandoffset0;
    LageSeitenBezDE = tepdaten.LageSeitenBezDE;
    PlusRichtungSign = tepdaten.PlusRichtungSign;
    LageEinbaurangstelle = tepdaten.LageEinbaurangstelle;
    LfdNr = tepdaten.LfdNr;
    Bez = tepdaten.Bez;
    MelmerenType = tepdaten.MelmerenType;
    Initialisieren(bauteildaten);
  }

  internal BamTeppich(List<BamStabgruppe> sgrpn, byte mark, int iLage, byte offsetLageEinbaurangstelle)
    : this(iLage, offsetLageEinbaurangstelle)
  {
    // A null list becomes an empty one, so the methods that read Stabgruppen.Count can rely on it.
    Stabgruppen = sgrpn ?? new List<BamStabgruppe>();
    Mark = mark;
  }

  /// <summary>
  /// A null quelle leaves the identification fields and the type unchanged.
  /// </summary>
  private void Initialisieren(BauteilDaten quelle)
  {
    if (quelle != null)
    {
      Bauteilbez = quelle.Bez;
      Projektbez = quelle.Projektbez;
      Bearbeiter = quelle.Bearbeiter;
      if (MelmerenType == default(MelmerenArten))
        MelmerenType = quelle.Typ;
    }
  }

  public string Schreibdateipfad { get; private set; }
  public string Schreibdatum { get; private set; }
  public float ZuletztgeleseneDateiversion { get; private set; }

  [NichtVoelligGetestet(null)]
  public Ablaufgrenze RollpfeilfussKoordseiteGemaessWinkel() =>
    PlusRollrichtungGemaessWinkel() ? Ablaufgrenze.Start : Ablaufgrenze.Ende;

  internal bool PlusRollrichtungGemaessWinkel(bool defaultreturn = false) =>
    Stabgruppen.Count > 0 ? new Winkel<double>(Stabgruppen[0].QuerrichtungsInklination).Quadrant((0d, 0.001, -0.001)).EqualsAnyE(Quadrant.I, Quadrant.II) : defaultreturn;

  public Vektor StabrichtungAusSgrp_EV() =>
    Stabgruppen.Count > 0 ? Stabgruppen[0].StabrichtungAusSgrp_EV() : default;

  public Vektor StabverteilungsrichtungAusSgrp_EV() =>
    Stabgruppen.Count > 0 ? Stabgruppen[0].StabverteilungsrichtungAusSgrp_EV() : default;

  /// <summary>
  /// Reverses the first group's distribution direction. With no groups, this reverses the default
  /// vector.
  /// </summary>
  public Vektor RolloutrichtungAusSgrp_EV() => StabverteilungsrichtungAusSgrp_EV().Umgekehrt();

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Toleranzschwelle<double> Stababstandpruefungsdaten() =>
    Toleranzschwelle<double>.Untergrenze(ZulMinStababstand, Flaechenbew.StababstToleranz == 0 ? 0.001 : Flaechenbew.StababstToleranz);

  #region Bandoffset
  public int AnzahlStabgruppen => Stabgruppen.Count;
  /// <summary>
  /// Die Entfernung der ersten Bandachse vom ersten Stabende auf der Seite   
  /// der Mindestentfernung.
  /// </summary>
  public override Bandoffset Bandoffset0
  {
    get => td;
    // Every assignment, including those in constructors and Clone, passes through
    // NormalisiertesErsteBandoffset before being stored.
    set => td = new Bandoffset(NormalisiertesErsteBandoffset((float)value), false);
  }
  #endregion Bandoffset

  /// <summary>
  /// Any side letter other than 'O' selects the bottom value.
  /// </summary>
  public float Ruettelgasse() => LageSeitenBezDE != 'O' ? Bauteil.Grundbew.RuettelgasseUnten : Bauteil.Grundbew.RuettelgasseOben;

  [Ermittlung("LageDE")]
  public int ILage
  {
    // The getter maps 'O' with XSI to 1, 'O' with ETA to 2, other sides with XSI to 3, and other
    // sides with ETA to 4. Any direction that is not XSI is treated like ETA.
    get => NennstabrichtungGR != Hauptrichtung.XSI ?
      (LageSeitenBezDE != 'O' ? 4 : 2) : (LageSeitenBezDE != 'O' ? 3 : 1);
    set
    {
      // Values outside 1 to 4 fall through with no case, leaving the side and direction unchanged.
      switch (value)
      {
        case 1: LageSeitenBezDE = 'O'; NennstabrichtungGR = Hauptrichtung.XSI; break;
        case 2: LageSeitenBezDE = 'O'; NennstabrichtungGR = Hauptrichtung.ETA; break;
        case 3: LageSeitenBezDE = 'U'; NennstabrichtungGR = Hauptrichtung.XSI; break;
        case 4: LageSeitenBezDE = 'U'; NennstabrichtungGR = Hauptrichtung.ETA; break;
      }
    }
  }

  /// <summary>
  /// Derived from the current ILage and that layer's Ganzaussen setting, so it follows any change
  /// to the layer.
  /// </summary>
  public override LaufendeNr<byte> LageEinbaurangstelle =>
    BamLage.Einbau.Index(ILage, Bauteil.Grundbew[ILage].Ganzaussen);


  /// <summary>
  /// Stabgruppen is deep-copied through Clone(); the other members are assigned directly. Baender
  /// and TotaleMasse are not in the initializer, so the copy starts without them.
  /// </summary>
  public BamTeppich Clone() => new (ILage, OffsetLageEinbaurangstelle){
    Bandoffset0 = Bandoffset0, MelmerenType = MelmerenType, Bauteilbez = Bauteilbez, Projektbez = Projektbez, Bez = Bez, Bearbeiter = Bearbeiter,
    BandstatusChSV = BandstatusChSV, Schreibdatum = Schreibdatum, ZuletztgeleseneDateiversion = ZuletztgeleseneDateiversion, Mark =Mark,
    Ort = Ort, Herstellbar = Herstellbar, RollsymbolachsenMittenabweichungsanteil = RollsymbolachsenMittenabweichungsanteil, Revisionsindex = Revisionsindex,
    LageSeitenBezDE = LageSeitenBezDE, ILage = ILage, LageEinbaurangstelle = LageEinbaurangstelle, OffsetLageEinbaurangstelle = OffsetLageEinbaurangstelle,
    LfdNr = LfdNr, Schreibdateipfad = Schreibdateipfad,NennstabrichtungGR = NennstabrichtungGR, PlusRichtungSign = PlusRichtungSign, Stabgruppen =Stabgruppen.Clone(),
    Rolloutrichtung = Rolloutrichtung
  };

  public override int BandAnzahl() => Bandanzahl((float)Bandoffset0, Breite());
  public int Bandanzahl(double tepBreite) => Bandanzahl((float)Bandoffset0, tepBreite);

  /// <summary>
  /// The width is reduced by the first overhang, divided by Bandabstand and truncated, then one is
  /// added. The result is capped by ZulBandanzahl. For example, if the overhang is 500 and the
  /// width is 5000, then 4500/1550 truncates to 2, giving 3 bands unless the cap is lower.
  /// </summary>
  public static int Bandanzahl(float bandOffset0, double elemBreite) => 
    Min((int)((elemBreite - UeberstandAmBandoffset0(bandOffset0)) / Bandabstand) + 1, ZulBandanzahl(bandOffset0));

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static float NormalisiertesErsteBandoffset(float erstesBandoffset) => UeberstandAmBandoffset0(erstesBandoffset);
  /// <summary>
  /// A width of 0 means the carpet's own Breite() is used. The band count is derived from that same
  /// width.
  /// </summary>
  public float UeberstandAmAnderenEnde(double tepBreite = 0)
  {
    if (tepBreite == 0)
      tepBreite = Breite();
    return UeberstandAmAnderenEnde<float>(Bandoffset0.Offset, Bandanzahl(tepBreite), tepBreite);
  }

  internal float Maschinenbandoffset() => (float)Bandoffset0.MaschinenNormalisiertsErste();
  public override float MaschinendateiBandoffset(bool pxml) =>
    MaschinendateiBandoffset(pxml, Breite());
  /// <summary>
  /// The pxml branch uses the first offset when the origin lies at the pxml carpet origin, and the
  /// far-end overhang otherwise. The TEC branch makes the opposite choice, so each format measures
  /// from its own origin side.
  /// </summary>
  public override float MaschinendateiBandoffset(bool pxml, double teppichbreite)
  {
    if (pxml)
    {
      return (float)Bandoffset.AngepassteFuerPxmlOrt(Bandoffset0.UrsprungsptAmPxmlTepOrt ?
        (float)Bandoffset0 : UeberstandAmAnderenEnde<float>(Bandoffset0.Offset, Bandanzahl(teppichbreite), teppichbreite));
    }
    else
    {
      return (float)Bandoffset.AngepassteFuerTecOrt_(Bandoffset0.UrsprungsptAmPxmlTepOrt
        ? UeberstandAmAnderenEnde<float>(Bandoffset0.Offset, Bandanzahl(teppichbreite), teppichbreite) : (float)Bandoffset0);
    }
  }
  /// <summary>
  /// Moves the start past the last band by adding the far-end overhang plus 1. The out value is
  /// always assigned; the return value tells whether it lies inside ErstesInnenextreme.
  /// </summary>
  public static bool TryPopOneBand(Bandoffset startbandoffset, double elemBreite, out Bandoffset neuesStartbandoffset)
  {
    neuesStartbandoffset = startbandoffset + UeberstandAmAnderenEnde<float>(startbandoffset.Offset, 
      Bandanzahl((float)startbandoffset, elemBreite), elemBreite) + 1f;

    return Bandoffset.ErstesInnenextreme.Miteinschliesst((float)neuesStartbandoffset);
  }

  /// <summary>
  /// Subtracts at most one spacing. For example, 1800 becomes 250, while any value up to 1550 is
  /// returned unchanged.
  /// </summary>
  internal static float BandoffsetBeimBandlagenGesperrt(float uberstandVomTepOrt) =>
    uberstandVomTepOrt > Bandabstand ? uberstandVomTepOrt - Bandabstand : uberstandVomTepOrt;
  /// <summary>
  /// Replaces the first offset with the rounded far-end overhang, so the band pattern is measured
  /// from the opposite edge. The new value still passes through the normalising setter.
  /// </summary>
  public void Bandoffset0stelleUmkehren() => Bandoffset0 = Bandoffset0.NeuesMit(Bandoffset.Runden(UeberstandAmAnderenEnde()));

  /// <summary>
  /// Returns false when the selected roll-out direction is Konstante. Otherwise it returns true
  /// only when that direction does not include the current RollRichtung flag.
  /// </summary>
  internal bool RollrichtungsumkehrungNoetig(ref List<BamStabgruppe> zumSeparierenFuerBreitNachSchmal) {
    var reRo = Ausrollrichtungsauswahl(ref zumSeparierenFuerBreitNachSchmal);
    return reRo != Koordinatenbewegung.Konstante && !reRo.HasFlag_(RollRichtung());
  }
  public void RollrichtungUmkehren(in Microsoft.CodeAnalysis.Optional<Punkt> rahmenmitteGKS = default, bool bandoffset0stelleUmkehren = false) {
    Rolloutrichtung = Rolloutrichtung.Umgekehrt();
    // Rolloutrichtung has already been reversed when OrtUmgekehrterRollrichtung is called.
    Ort = OrtUmgekehrterRollrichtung(in rahmenmitteGKS);
    BamStabgruppe_.QuerUrsprungsseiteWechseln(Stabgruppen);
    BamStabgruppe_.LaengsUrsprungsseiteWechseln(Stabgruppen);
    foreach(BamStabgruppe sg in Stabgruppen) {
      sg.GrundseitenLaengsTauschen();
      // Builds a unit vector from the inclination, reverses it and reads its inclination back.
      // This turns each group's cross direction by a half turn.
      var querumgekehrt = new Vektor(sg.QuerrichtungsInklination, true);
      querumgekehrt = querumgekehrt.Umgekehrt();
      sg.QuerrichtungsInklination = querumgekehrt.InklinationRad();
    }
    PlusRichtungUmkehren();
    if(bandoffset0stelleUmkehren)
      Bandoffset0stelleUmkehren();
  }

  /// <summary>
  /// The argument order differs from the public wrappers below: here the rod index comes before the
  /// group index.
  /// </summary>
  internal double StabLaengs(bool max, int iStab, int iGruppe) => BamStabgruppe_.StabLaengs(max, iStab, iGruppe, this);

  public double StabLaengsMax(int indexGruppe, int indexStab) {
    return StabLaengs(true, indexStab, indexGruppe);
  }
  public double StabLaengsMin(int indexGruppe, int indexStab) {
    return StabLaengs(false, indexStab, indexGruppe);
  }
  /// <summary>
  /// Adds or subtracts whole steps until the value lies within the metric or imperial limits. The
  /// step is 61.02362 in imperial mode and Bandabstand otherwise. For example, with a metric upper
  /// limit below 1950, the value 3500 becomes 1950 and then 400.
  /// </summary>
  public static float BandoffsetKontrolliert(float bandoffset0, bool offsetInImperialEinheit = false) {
    var eins = offsetInImperialEinheit ? Bandoffset._ErstesExtremeZoll : Bandoffset.ErstesExtreme;

    while(bandoffset0 > eins.Max) {
      bandoffset0 -= offsetInImperialEinheit ? 61.02362f : Bandabstand;
    }
    while(bandoffset0 < eins.Min) {
      bandoffset0 += offsetInImperialEinheit ? 61.02362f : Bandabstand;
    }
    return bandoffset0;
  }



  /// <summary>
  /// Ein Sonderfall, wenn Bandoffset==525 mm.
  /// </summary>
  /// <returns></returns>
  internal bool BreitenpassbarkeitAnMaschPruefen() => !BreitenpassbarkeitAnMaschPruefen((float)Bandoffset0);

  /// <summary>
  /// True when the value is within 0.1 of Bandlage0.
  /// </summary>
  internal static bool BreitenpassbarkeitAnMaschPruefen(double bandoffset0) => Zahlen_.EqualsApprox(bandoffset0, BamMaschinendaten.Bandlage0, 0.1);

  public static bool ErstesBandoffsetOK(float bandoffset0) => Bandoffset.ErstesInnenextreme.Miteinschliesst(bandoffset0);

  /// <summary>
  /// Checks the first offset range first. If it is out of range, the method returns at once with
  /// case 205 and the limits written with three decimals in "in" or "mm". Otherwise it checks the
  /// overall width, then the per-group lengths.
  /// </summary>
  public BamTepPruefungsbericht CheckBandoffset0_BreitenpassbarkeitAnMasch() {
    BamTepPruefungsbericht BreitenpassbarkeitAnMasch() {
      double summe = 0, max = 0;
      BamTepPruefungsbericht bericht = new();
      float teppichDifferenz = Teppichproduktionslage((float)Bandoffset0);
      for(int i = 0; i < Stabgruppen.Count; i++) {
        var sg = Stabgruppen[i];
        // The Schenkelform values are computed lazily and written back into the group, so later
        // calls reuse them.
        if(sg.SchenkelformLmax == TrapezSchenkelform.UseDefaultZuPruefendes || sg.SchenkelformLmin == TrapezSchenkelform.UseDefaultZuPruefendes) {
          sg.SchenkelformLmax = sg.Schenkelform(true);
          sg.SchenkelformLmin = sg.Schenkelform(false);
        }
        if(sg.SchenkelformLmax == TrapezSchenkelform.Flach) {
          summe = sg.LaengsmaxQmin;
        } else if (sg.SchenkelformLmax == TrapezSchenkelform.Schraeg) {
          summe = Max(sg.LaengsmaxQmin, sg.LaengsmaxQmax);
        }
        summe += teppichDifferenz;
        // When a group exceeds the machine length, its index is recorded with stab index -1,
        // meaning the whole group. max keeps the largest exceeding value for the message.
        if(summe > Einstell.BamMaschine.Laenge) {
          bericht.SetzeAnliegen(this, i, -1, Angelegenheitstand.Fehler);
          max = Max(summe, max);
        }
      }
      if(bericht.AnzStabgrpn > 0) {
        bericht.Fall = new(Angelegenheitstand.Fehler, 105);
        bericht.Titel = BamSprache.Uebersetzung(932);
        bericht.Text = Aufgabenbericht.ErrorInfo(362, max, Einheiten.LaengeneinheitStufePaar(1));
        Herstellbar = false;
      }
      return bericht;
    }

    if(ErstesBandoffsetOK((float)Bandoffset0) == false) {
      var grenzen = BandoffsetGrenzwerte_(BamGlo.Imperialeinheiten);
      var text = BamSprache.Uebersetzung(1440);
      this.Herstellbar = false;
      return new(205, Uebersetzung(1783, new Zeichenfolge(text),
        new Zeichenfolge(Zahlen_.ToStringEN(grenzen.Min, 3, MidpointRounding.ToEven)),
        new Zeichenfolge(Zahlen_.ToStringEN(grenzen.Max, 3, MidpointRounding.ToEven)),
        new Zeichenfolge(BamGlo.Imperialeinheiten ? "in" : "mm")), text);
    }

    BamTepPruefungsbericht bericht = new();
    if (BreitePasstAnMaschine(out double stabendestelle) == false) {
      bericht.Fall = new(Angelegenheitstand.Fehler, 105);
      bericht.Titel = BamSprache.Uebersetzung(932);
      bericht.Text = Aufgabenbericht.ErrorInfo(362, stabendestelle, Einheiten.LaengeneinheitStufePaar(1));
      Herstellbar = false;
    }

    // This local check runs for its effects: it fills in Schenkelform values and may set
    // Herstellbar to false. The report returned is the one built above.
    BreitenpassbarkeitAnMasch();
    return bericht;
  }

  /// <summary>
  /// The far rod end is the production position plus the smallest longitudinal coordinate plus the
  /// span of the limits. For example, 200 + 100 + 5000 = 5300 passes when the machine length is at
  /// least 5299.9.
  /// </summary>
  internal bool BreitePasstAnMaschine(out double stabendestelle) {
    var grenzen = Trapeze_.Laengsmaszegrenzen<BamStabgruppe>(CollectionExts.AsSpan(Stabgruppen), double.NaN);
    stabendestelle = Teppichproduktionslage((float)Bandoffset0) + grenzen.Min + grenzen.Laenge();

    return stabendestelle - 0.1 <= Einstell.BamMaschine.Laenge;
  }

  #region CheckBandoffset0
  internal BamTepPruefungsbericht Check2BandsImLTKS(ref OrthoBand[] baender, OrthoStab[] staebeMitIDs_JeGruppeQuerSortiert_ = null
    , string bandsStatus = null, Angelegenheitstand fallbehandlungMinBandoffsetVomStabende = Warnbar) {
    // The rods are built once and reused for every group. The rod list is needed to find each
    // group's first and last rod by Id.
    staebeMitIDs_JeGruppeQuerSortiert_ ??= BamStabgruppe_.OrthoStaebe(Stabgruppen);

    bool minBandoffsetVomStabendeWarnen = false, auffFehlenVonSchnittpunktenPruefen = false;
    Span<OrthoStab> staebeImLTKS;
    int fehleranzahl = 0;
    BamTepPruefungsbericht bericht = null;
    staebeImLTKS = staebeMitIDs_JeGruppeQuerSortiert_;
    // Because baender is passed by ref, bands generated here are handed back to the caller.
    if (CollectionExts.IsNullOrEmpty<OrthoBand>(baender))
      baender = GetBandsImLTKS(staebeImLTKS, true, true);
    var baenderAls = baender.AsSpan();
    if (String_.IsNullOrEmpty(bandsStatus))
      bandsStatus = BandstatusChSV;
    // The band status string is adjusted to the TEC format before any band is tested for being
    // shut down.
    bandsStatus = baenderAls.StatusAnpassen((bandsStatus, Maschinendateiformat.TEC));
    for (int i = 0; i < Stabgruppen.Count; i++) {
      var s = Stabgruppen[i];
      var iStabAnfang = staebeImLTKS.FindIndex(OrthoLinie.IdSelektor, i);
      var iLetzterStab = s.Stabanzahl > 1 ? staebeImLTKS.FindLastIndex(OrthoLinie.IdSelektor, i, iStabAnfang + s.LetzterStabindex()) : iStabAnfang;
      var iAmEnde = iLetzterStab + 1;
      // Rectangular-type groups with more than one rod step with the increment from
      // IndexInkrement. Other groups visit every rod between the first and the last.
      var inkrement = s.IsRechteckigOrStabOrPunkt() && iStabAnfang != iLetzterStab ? iStabAnfang.IndexInkrement(iLetzterStab) : 1;
      for (int iS = iStabAnfang; iS < iAmEnde; iS += inkrement) {
        var stab = staebeImLTKS[iS];
        if (stab.Id == i) {
          int anzahlEchteBaender = 0;
          Index staboffset0Band1 = Index.DefaultUngueltig();
          double stabueberstandAnErstemBand = 0;
          for (int ib = 0; ib < baenderAls.Length; ib++) {
            if (Bandstelledaten.Schaltungszustand.IsStillgelegt(new Index(ib), bandsStatus))
              continue;
            if (stab.Schneidet(baenderAls[ib].Axis, out Punkt schneidpunkt))
              anzahlEchteBaender++;
            if (anzahlEchteBaender == 1) {
              stabueberstandAnErstemBand = stab.MindestUeberstandVom(schneidpunkt.Y);
              staboffset0Band1 = new Index(ib);
            }
          }
          // Records whether any rod crossed fewer than two bands. This chooses the final message
          // in BaenderbedarfscheckAbschliessen.
          auffFehlenVonSchnittpunktenPruefen |= anzahlEchteBaender < 2;
          if (FazitBandoffsetVomStabendeOK(ref fehleranzahl, ref bericht, out bool vorMinBandoffsetVomStabendeWarnen, stab, Bandoffset.Runden(stabueberstandAnErstemBand)
            , baenderAls, baenderAmStab: new(staboffset0Band1, anzahlEchteBaender), bandsStatus, fallbehandlungMinBandoffsetVomStabende) == Vorgangssteuerung.Abbrechen) {
            // Leaves only this group's rod loop; the next group is still checked.
            break;
          }
          minBandoffsetVomStabendeWarnen |= vorMinBandoffsetVomStabendeWarnen;
        }
      }
    }

    BaenderbedarfscheckAbschliessen(ref bericht, (fehleranzahl, auffFehlenVonSchnittpunktenPruefen),
      minBandoffsetVomStabendeWarnen ? fallbehandlungMinBandoffsetVomStabende : Angelegenheitstand.Keine);
    return bericht;
  }
  #endregion CheckBandoffset0

  #region private
  /// <summary>
  /// A rod is an error when it crosses fewer than two bands, or exactly two and the end offset
  /// fails ZulStabendeBandoffset. With three or more bands, only the 30 test applies, and failing
  /// it gives the passed warning level. The second error returns Abbrechen.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private Vorgangssteuerung FazitBandoffsetVomStabendeOK (ref int fehleranzahl, ref BamTepPruefungsbericht bericht, out bool vorMinBandoffsetVomStabendeWarnen, OrthoStab stab, double stabsueberstandAnErstemBand
        , Span<OrthoBand> teppichbaender, Indexoffset baenderAmStab, string bandstatusKombi, Angelegenheitstand fallbehandlungMinBandoffsetVomStabende) {
    vorMinBandoffsetVomStabendeWarnen = false;
    var fall = Keine;
    var aktion = Vorgangssteuerung.Fortfahren;
    if (baenderAmStab.Count < 2
        || baenderAmStab.Count == 2 && !Staebe_.BandoffsetVomEndeOK(stab, stabsueberstandAnErstemBand, teppichbaender, baenderAmStab, bandstatusKombi, BamGlo.Bauteil.ZulStabendeBandoffset)) {
      fall = Angelegenheitstand.Fehler;
      // For example, the first failing rod makes fehleranzahl 1 and processing continues. A second
      // failing rod makes it 2 and the method returns Abbrechen.
      if (++fehleranzahl > 1) {
        aktion = Vorgangssteuerung.Abbrechen;
      }
    }
    else if (!Staebe_.BandoffsetVomEndeOK(stab, stabsueberstandAnErstemBand, teppichbaender, baenderAmStab, bandstatusKombi, 30d)) {
      fall = fallbehandlungMinBandoffsetVomStabende;
      vorMinBandoffsetVomStabendeWarnen = true;
    }
    if (fall != Keine) {
      // The report is created only when the first finding appears, so a clean run keeps it null.
      bericht ??= new();
      bericht.SetzeAnliegen(this, stab.Id, stab.PlatzInGruppe, fall);
    }
    return aktion;
  }

  /// <inheritdoc cref="Check2BandsImLTKS(ref OrthoBand[],OrthoStab[], string, Angelegenheitstand)"/>
  internal BamTepPruefungsbericht Check2Bands(ref OrthoBand[] baender, Span<OrthoStab> staebeMitSgrpindexAlsStabId_InIdSortiert = default
    , string bandsStatus = null, Angelegenheitstand fallbehandlungMinBandoffsetVomStabende = Warnbar, BamTepPruefungsbericht berichtpuffer = null) {
    if(staebeMitSgrpindexAlsStabId_InIdSortiert.IsNullOrEmpty())
      staebeMitSgrpindexAlsStabId_InIdSortiert = BamStabgruppe_.OrthoStaebe(Stabgruppen);

    bool minBandoffsetVomStabendeWarnen = false, auffFehlenVonSchnittpunktenPruefen = false;
    int fehleranzahl = 0;
    double stabueberstandAnErstemAussenBand = 0;
    BamTepPruefungsbericht bericht = null;
    if (berichtpuffer != null) {
      berichtpuffer.Clear();
      bericht = berichtpuffer;
    }
    if (baender is null)
      baender = GetBands(staebeMitSgrpindexAlsStabId_InIdSortiert.ToArray());
    var baenderAls = baender.AsSpan();

    // Decides whether the crossing's Y or X coordinate gives the overhang. It falls back to the
    // layer's direction when there are no rods.
    bool istVert = staebeMitSgrpindexAlsStabId_InIdSortiert.Length > 0 ? staebeMitSgrpindexAlsStabId_InIdSortiert[0].IsVert : BamLage.IsETA(ILage);
    // Holds one flag per group on the stack, read when deciding whether interior rods are skipped.
    Span<bool> ISTGruppenrichtungGenügendAndersAlsTeppichKoordRichtBrAsBlf = stackalloc bool[Stabgruppen.Count];
    for (int i = 0; i < Stabgruppen.Count; i++) {
      ISTGruppenrichtungGenügendAndersAlsTeppichKoordRichtBrAsBlf[i] = Stabgruppen[i].IsRechteckigOrStabOrPunkt();
    }
    if (String_.IsNullOrEmpty(bandsStatus))
      bandsStatus = BandstatusChSV;
    bandsStatus = baenderAls.StatusAnpassen((bandsStatus, Maschinendateiformat.TEC));
    var letzterIndexBeiGleichenVonAnkersStabanfang = staebeMitSgrpindexAlsStabId_InIdSortiert.Length - 1;
    for (int i = 0; i < staebeMitSgrpindexAlsStabId_InIdSortiert.Length; i++) {
      var stab = staebeMitSgrpindexAlsStabId_InIdSortiert[i];
      int anz = 0;
      Index staboffset0Band1 = Index.DefaultUngueltig();
      for (int iB = 0; iB < baender.Length; iB++) {
        if (Bandstelledaten.Schaltungszustand.IsStillgelegt(new Index(iB), bandsStatus))
          continue;
        if (stab.Schneidet(baender[iB].Axis, out Punkt schneidpunkt)) {
          anz++;
        }
        if (anz == 1) {
          stabueberstandAnErstemAussenBand = stab.MindestUeberstandVom(istVert ? schneidpunkt.Y : schneidpunkt.X);
          staboffset0Band1 = new Index(iB);
        }
      }
      auffFehlenVonSchnittpunktenPruefen |= anz < 2;
      if (FazitBandoffsetVomStabendeOK(ref fehleranzahl, ref bericht, out bool vorMinBandoffsetVomStabendeWarnen
        , stab, Bandoffset.Runden(stabueberstandAnErstemAussenBand), baenderAls, baenderAmStab: new(staboffset0Band1, anz), bandsStatus, fallbehandlungMinBandoffsetVomStabende) == Vorgangssteuerung.Abbrechen) {
        // Here the break ends the check of all remaining rods.
        break;
      }
      minBandoffsetVomStabendeWarnen |= vorMinBandoffsetVomStabendeWarnen;
      // For the first rod of a rectangular-type group with more than two rods, i is moved to the
      // next group's first rod, then back by two. With the loop's i++, the next rod checked is
      // this group's last rod. For example, if the rods are at 0..4, i reaches 5, becomes 3, then
      // 4.
      if (stab.PlatzInGruppe == 0 && Stabgruppen[stab.Id].Stabanzahl > 2 && ISTGruppenrichtungGenügendAndersAlsTeppichKoordRichtBrAsBlf[stab.Id] && i < letzterIndexBeiGleichenVonAnkersStabanfang) {
        for (; i < staebeMitSgrpindexAlsStabId_InIdSortiert.Length && staebeMitSgrpindexAlsStabId_InIdSortiert[i].Id == stab.Id; i++) {
        }
        i -= 2;
      }
    }
    BaenderbedarfscheckAbschliessen(ref bericht, (fehleranzahl, auffFehlenVonSchnittpunktenPruefen),
      minBandoffsetVomStabendeWarnen ? fallbehandlungMinBandoffsetVomStabende : Angelegenheitstand.Keine);
    return bericht;
  }

  /// <summary>
  /// When there are errors, the message depends on whether every rod crossed at least two bands. If
  /// some rod did not, the message reports missing crossings with case 101 and Herstellbar becomes
  /// false. A warning is issued only when there are no errors.
  /// </summary>
  private void BaenderbedarfscheckAbschliessen(ref BamTepPruefungsbericht zustand, (int fehleranzahl, bool auffFehlenVonSchnittpunktenPruefen) fehler, Angelegenheitstand minBandoffsetVomStabende) {
    if (fehler.fehleranzahl > 0) {
      zustand ??= new();
      if (!fehler.auffFehlenVonSchnittpunktenPruefen) {
        BandoffsetZustandSetzen(ref zustand, Angelegenheitstand.Fehler, BamGlo.Bauteil.ZulStabendeBandoffset);
      } else {
        zustand.Titel = BamSprache.Uebersetzung(1007);
        zustand.Text = BamSprache.Uebersetzung(279);
        zustand.Fall = new(Angelegenheitstand.Fehler, 101);
        this.Herstellbar = false;
      }
    } else if(minBandoffsetVomStabende.IsProblematisch()) {
      BandoffsetZustandSetzen(ref zustand, minBandoffsetVomStabende, 30f);
    }
  }
  #endregion private
}
