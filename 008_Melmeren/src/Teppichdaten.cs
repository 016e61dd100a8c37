/*
 * Keeps one carpet's data: its dimensions, masses, bands, roll support basket, placement and steel
 * grade. The data is read from PXML product nodes, kept consistent, copied to other carpets or
 * projects, and formatted as text. GetSetzePxmlSlab first runs SetzePxmlSlabBisOutline, which sets
 * Bandoffset0, fills Baender from the mountpart outlines and derives Rollenstuetzkorb. It then
 * runs SetzePxmlSteel, which reads Baender to set Bandanzahl, so this order is required.
 * KontrolliereBanddaten later rebuilds the bands and recomputes the band masses when they are
 * missing or out of step with Bandanzahl.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml;
using LinkDotNet.StringBuilder;
using Microsoft.CodeAnalysis;

namespace Melmeren
{
 public partial class Teppichdaten : ATeppichdaten, ICloneable<Teppichdaten>
 {
  public string Stahlguetebez;
  public Bewehrungsplatzierung Placement;
  public BamRollenstuetzteil Rollenstuetzkorb;
  public float RollenstuetzteilStabdmsr
  {
   get => Rollenstuetzkorb.BarDiameter.Diameter;
   set
   {
    // Copy with the new diameter and write back, so the new diameter reaches the field even if the
    // basket type is a value type.
    Rollenstuetzkorb = Rollenstuetzkorb with { BarDiameter = new RebarDiameter(value) };
   }
  }
  public double Laenge, Breite;
  public double Gesamtmasse;// kg
  public double Bandmasse;// kg
  public double Rollenstuetzteilmasse;// kg
 
  public double HkoteGrundbew;
  public byte Bandanzahl;
  public List<BandPXML> Baender;
  public List<REDkomponentteppichdaten> BamRedKomponente;
  private const char BamRedKompTrenner = ' ', BamRedKompbezeichnungsabmarkung = '"';
  public float RollenschwerptOffsetInStabricht;
  public EinmaligerSetter<bool> IsProxyteppich;

  /// <summary>
  /// A band count of zero falls back to the machine's maximum band count. That count is only the
  /// list capacity, so Baender starts empty.
  /// </summary>
  public Teppichdaten(byte anzahlBaender = 0, Optional<bool> isProxyteppich = default)
  {
   if (anzahlBaender == 0)
    anzahlBaender = AppGlobals.Einstell.BamMaschine.MaxBandanzahl;
   Baender = new List<BandPXML>((int)anzahlBaender);
   BamRedKomponente = new List<REDkomponentteppichdaten>(0);
   // When no flag is passed, IsProxyteppich stays unassigned, so a later one-time assignment such
   // as the one in SetzePxmlSteel can still set it.
   if (isProxyteppich.HasValue)
    IsProxyteppich.Wert = isProxyteppich.Value;
  }
  /// <summary>
  /// The fresh clone's lists are empty, so copying without clearing leaves exactly the source's
  /// entries in it.
  /// </summary>
  public Teppichdaten Clone()
  {
   Teppichdaten clon = new Teppichdaten(0);
   UebertragenAn(clon, false);
   return clon;
  }
  public override int BandAnzahl() => Bandanzahl;

  public override float MaschinendateiBandoffset(bool pxml) => MaschinendateiBandoffset(pxml, Breite);
  /// <param name="pxml">ja für pxml</param>
  public override float MaschinendateiBandoffset(bool pxml, double elemBreite)
  => pxml
  ? Bandoffset.AngepassteFuerPxmlOrt((float)Bandoffset0).Offset: Bandoffset.AngepassteFuerTecOrt_((float)Bandoffset0).Offset;

  #region placementwechsel
  /// <summary>
  /// Reverses the placement's bar direction across Breite and moves the band origin offset to the
  /// opposite side to match. Both steps must change together or the bands and the placement
  /// disagree.
  /// </summary>
  public void NachPlacementWechseln()
  {
   Placement = Placement.OrtStabrichtungUmgekehrt(Breite);
   Bandoffset0 = Bandoffset0.AmGewechseltenUrsprungsort(Breite, Bandanzahl);
  }
  public void NachPlacementWechseln(ref List<Stab3D> staebe)
  {
   NachPlacementWechseln();
   // The bars are mirrored across the same width, so the bars and the placement stay consistent.
   BamProduktion.HorizLaengsUrsprungsseiteWechseln(staebe.AsSpan(), Breite);
  }
  public short[] RollenstuetzteilFormdmsrn()
  {
   // Returns one basket diameter per band, or an empty array when Baender is null.
   if (Baender != null) return Baender.SelectToArray(Bandstelledaten.RollenstuetzkorbDmsrSelektor);
   return Array.Empty<short>();
  }
  /// <summary>Ggf. Bänder neu ermitteln, dann Bandstatus und Masse</summary>
  public void KontrolliereBanddaten(Span<Stab3D> staebe)
  {
   // A band count of zero is derived from the first band offset and the width.
   if (Bandanzahl <= 0) Bandanzahl = (byte)BamTeppich.Bandanzahl((float)Bandoffset0, Breite);

   // An invalid switch-state string is replaced by one where every band is active.
   if (!Bandstelledaten.Schaltungszustand.ChSV_IsGueltig(BandstatusChSV, Bandanzahl)) BandstatusChSV = Bandstelledaten.Schaltungszustand.ChSV_AlleAktiv((int)Bandanzahl);
   bool neu = false;
   // The bands are rebuilt when they are missing or their count differs from Bandanzahl. The
   // output format follows whether the band origin lies at the PXML location.
   if (Baender.IsNullOrEmpty() || Baender.Count != Bandanzahl)
   {
    neu = true;
    Maschinendateiformat mdfPosCh = Bandoffset0.UrsprungsptAmPxmlTepOrt ? Maschinendateiformat.Pxml : Maschinendateiformat.Tec;
    Baender = BamProduktion.Baender(Bandanzahl, staebe, Laenge, Bandoffset0, (BandstatusChSV, mdfPosCh), Rollenstuetzkorb.OptionInstanz());
   }
   // A zero mass is treated as not yet set, for example when ElementInfo lacked it, so either zero
   // triggers a recompute.
   if (neu || Bandmasse == 0 || Rollenstuetzteilmasse == 0)
   {
    var band = Baender.AsSpan();
    Bandmasse = band.MasseKg(out _, out _);
    Rollenstuetzteilmasse = band.RollenstuetzkorbMasseKg(Rollenstuetzkorb.BarDiameter.Diameter, out _);
   }
  }

  #endregion placementwechsel
  public Vektor3D Rollrichtung() => Placement.StabverteilungsrichtungEV.Umgekehrt();
  /// <summary>
  /// The reinforcement mass is the total minus band and basket masses, e.g. 500 - 12 - 8 = 480 kg.
  /// </summary>
  public double Bewehrungsmasse => Gesamtmasse - Bandmasse - Rollenstuetzteilmasse;

  #region Uebertragungen
  /// <summary>
  /// Scalar fields are overwritten, but the two lists are appended to. Without clearing, entries
  /// the target already holds stay in front of the copied ones.
  /// </summary>
  public void UebertragenAn(Teppichdaten ziel, bool zielssammlungenZuerstLeeren)
  {
   // The flag can be assigned once, so it is copied only when the target has none yet and the
   // source has one.
   if (!ziel.IsProxyteppich.Zugewiesen && IsProxyteppich.Zugewiesen)
    ziel.IsProxyteppich.Wert = IsProxyteppich.Wert;
   ziel.MelmerenType = MelmerenType;

   ziel.Bearbeiter = Bearbeiter;
   ziel.Stahlguetebez = Stahlguetebez;
   ziel.LageSeitenBezDE = LageSeitenBezDE;
   ziel.LageEinbaurangstelle = LageEinbaurangstelle;
   ziel.OffsetLageEinbaurangstelle = OffsetLageEinbaurangstelle;
   ziel.LfdNr = LfdNr;
   ziel.Bez = Bez;
   ziel.NennstabrichtungGR = NennstabrichtungGR;
   ziel.PlusRichtungSign = PlusRichtungSign;

   ziel.Placement = Placement;
   ziel.HkoteGrundbew = HkoteGrundbew;
   ziel.RollenschwerptOffsetInStabricht = RollenschwerptOffsetInStabricht;
   ziel.Rollenstuetzkorb = Rollenstuetzkorb;
   ziel.Laenge = Laenge;
   ziel.Breite = Breite;
   ziel.Gesamtmasse = Gesamtmasse;
   ziel.Bandmasse = Bandmasse;
   ziel.Rollenstuetzteilmasse = Rollenstuetzteilmasse;

   ziel.BandstatusChSV = BandstatusChSV;
   ziel.Bandoffset0 = Bandoffset0;
   ziel.Bandanzahl = Bandanzahl;
   if (zielssammlungenZuerstLeeren) ziel.Baender.Clear();
   ziel.Baender.AddRange(Baender);

   if (zielssammlungenZuerstLeeren) ziel.BamRedKomponente.Clear();
   ziel.BamRedKomponente.AddRange(BamRedKomponente);
  }
  /// <summary>
  /// Passes only the basket and the steel grade on to the project.
  /// </summary>
  public void UebertragenAns(BamProjekt ziel)
  {
   ziel.Rollenstuetzkorb = Rollenstuetzkorb;
   ziel.Stahlbez = Stahlguetebez;
  }
  public string LfdNrsFormatBamRedKomp(out string startStabIndexe, out string bezeichnungen)
  => LfdNrsFormatBamRedKomp(BamRedKomponente, out startStabIndexe, out bezeichnungen);
  #endregion Uebertragungen
  #region pxml
  /// <summary>
  /// Returns ElementInfo unchanged when it has no Type attribute. Otherwise it reads length, width
  /// and the three masses, each with 0 as the fallback given to Zahlen_.Parse.
  /// </summary>
  internal XmlNode SetzePxmlElementInfoAus(XmlNode product)
  {
   var pxmlElemInf = product.GetChildNode("ElementInfo");
   if (pxmlElemInf.Attributes.GetNamedItem("Type") == null) return pxmlElemInf;
   Laenge = Zahlen_.Parse(pxmlElemInf.GetChildNode("ElemInfoVal", ("Type", "Len")).GetAttributwert("V"), 0d);
   Breite = Zahlen_.Parse(pxmlElemInf.GetChildNode("ElemInfoVal", ("Type", "Width")).GetAttributwert("V"), 0d);
   Gesamtmasse = Zahlen_.Parse(pxmlElemInf.GetChildNode("ElemInfoVal", ("Type", "Weight")).GetAttributwert("V"), 0d);
   Bandmasse = Zahlen_.Parse(pxmlElemInf.GetChildNode("ElemInfoVal", ("Type", "l_WeightBands")).GetAttributwert("V"), 0d);
   Rollenstuetzteilmasse = Zahlen_.Parse(pxmlElemInf.GetChildNode("ElemInfoVal", ("Type", "l_WeightSpirals")).GetAttributwert("V"), 0d);
   RollenschwerptOffsetInStabricht = (float)Zahlen_.Parse(pxmlElemInf.GetChildNode("ElemInfoVal", ("Type", "RollCenterOfG")).GetAttributwert("V"), 0d);
   return pxmlElemInf;
  }
  /// <summary>
  /// Only the first Slab child is read fully, and it is returned, or null if there is none. With
  /// staebeAusWeitereSlabsSammeln the bars and rotations of every later Slab are appended to that
  /// first result.
  /// </summary>
  internal XmlNode GetSetzePxmlSlab(XmlNode product, out List<Stab3D> rebars, out List<(float, float, float)> rotationen,
   out MelmerenArten melmerenTypen, out string stahlguete, bool staebeAusWeitereSlabsSammeln = false)
  {
   XmlNode ret = null; rebars = new(); rotationen = new(); melmerenTypen = MelmerenArten.Plate; stahlguete = null;
   foreach (XmlNode slab in product.ChildNodes)
   {
    if (slab.Name != "Slab") continue;
    if (ret == null)
    {
     SetzePxmlSlabBisOutline(ret = slab, out _, out var rollenstuetzkorbdmsrn, out melmerenTypen, out stahlguete);
     SetzePxmlSteel(ret, rollenstuetzkorbdmsrn, out rebars, out rotationen, stahlguete);
     // Without the flag, the loop ends after the first Slab.
     if (staebeAusWeitereSlabsSammeln) continue;
     break;
    }
    rebars.AddRange(BamPXML.GetBars(slab.GetChildNode("Steel"), out var slabRotat));
    rotationen.AddRange(slabRotat);
   }
   return ret;
  }
  /// <summary>
  /// Reads the Steel child: proxy flag, grade, names, direction, layer and bars. It then sets
  /// Bandanzahl from the bands already filled by SetzePxmlSlabBisOutline.
  /// </summary>
  internal void SetzePxmlSteel(XmlNode slab
   , string rollenstuetzkorbdmsrn, out List<Stab3D> rebars
   , out List<(float, float, float)> drehgradUmZachsen
   , string slabStahlguete)
  {
   XmlNode steel = slab.GetChildNode("Steel");
   slabStahlguete ??= string.Empty;
   // An empty Type, or one that is "none" after trimming, marks the carpet as a proxy.
   IsProxyteppich.Wert = steel.GetAttributwert("Type", string.Empty).Trim().EqualsAny(string.Empty, "none");
   Stahlguetebez = steel.GetAttributwert("Grade", string.Empty);
   // An empty steel grade falls back to the slab's grade, which was set to empty if it was null.
   if (Stahlguetebez.IsNullOrEmpty()) Stahlguetebez = slabStahlguete;
   Bez = steel.GetChildNode("GenericInfo01").InnerTxt();
   NennstabrichtungGR = BamLage.Richtung(steel.GetChildNode("GenericInfo02").InnerTxt(), out _);
   LageSeitenBezDE = steel.GetChildNode("GenericInfo03").InnerTxt().ToChar(LageSeitenBezDE);
   PlusRichtungSign = steel.GetChildNode("GenericInfo04").InnerTxt().ToChar(PlusRichtungSign);
   // If the layer does not parse, the layer is 0.
   byte.TryParse(steel.GetChildNode("Layer").InnerTxt(), out var lage);
   LageEinbaurangstelle = (LaufendeNr<byte>)BamLage.Einbau.NormalisierterIndex(lage, out OffsetLageEinbaurangstelle);
   rebars = BamPXML.GetBars(steel, out drehgradUmZachsen);
   // Bands read from the outlines take precedence, and their per-band basket diameters are applied
   // from the slab's text. Otherwise the count is computed from the offset and the width.
   if (Baender.Count > 0)
   {
    Bandanzahl = (byte)Baender.Count;
    if (!rollenstuetzkorbdmsrn.IsNullOrEmpty()) Baender.AsSpan().SetzeRollenstuetzteilFormdmsr(rollenstuetzkorbdmsrn);
   }
   else Bandanzahl = (byte)BamTeppich.Bandanzahl((float)Bandoffset0, Breite);

   // A basket bar diameter of 0 is replaced by 12.
   if (RollenstuetzteilStabdmsr == 0) RollenstuetzteilStabdmsr = 12;

  }
  /// <summary>
  /// Reads the slab-level fields and the BamRED component lists, builds one band per valid
  /// mountpart outline, then derives the basket from those bands.
  /// </summary>
  internal void SetzePxmlSlabBisOutline(XmlNode slab, out double slabWeight
   , out string rollenstuetzkorbdmsrn
   , out MelmerenArten melmerenTypen, out string stahlguete)
  {

   slabWeight = Zahlen_.Parse(slab.GetChildNode("SlabWeight").InnerTxt(), 0d);
   Bandoffset0 = new Bandoffset(Zahlen_.Parse(slab.GetChildNode("GenericInfo01").InnerTxt(), 0f), true);
   rollenstuetzkorbdmsrn = slab.GetChildNode("GenericInfo02").InnerTxt();
   BandstatusChSV = slab.GetChildNode("GenericInfo03").InnerTxt();
   MelmerenType = Enum_.ParseMelmerenTypen(slab.GetChildNode("GenericInfo04").InnerTxt(), MelmerenArten.Plate);
   melmerenTypen = MelmerenType;
   RollenstuetzteilStabdmsr = Zahlen_.Parse(slab.GetChildNode("GenericInfo05").InnerTxt(), 12f);
   stahlguete = slab.GetChildNode("GenericInfo06")?.InnerTxt();
   XmlNode BamRED = slab.GetChildNode("BamRED");
   // Any of the three component strings stays null when its child node is absent, and it is passed
   // on as null.
   if (BamRED != null)
   {
    string
     LfdNrsRED = null,
     elemEckenStabindizes = null,
     bezeichnungen = null;
    foreach (XmlNode bamredNode in BamRED.ChildNodes)
    {
     switch (bamredNode.Name)
     {
      case "ComponentElementNrs": LfdNrsRED = bamredNode.InnerText; break;
      case "ComponentFirstBarIndices": elemEckenStabindizes = bamredNode.InnerText; break;
      case "ComponentElementNames": bezeichnungen = bamredNode.InnerText; break;
     }
    }
    BamRedKomponenteNeusetzen(LfdNrsRED, elemEckenStabindizes, bezeichnungen);
   }

   foreach (XmlNode outline in slab.Unterknotensammlung("Outline", ("Type", "mountpart")))
   {
    BandPXML band = new BandPXML { Name = null };
    bool abbruch = false;
    foreach (XmlNode outlineChild in outline)
    {
     switch (outlineChild.Name)
     {
      case "X":
       // A value that fails to parse leaves the band's previous value in place.
       if (!short.TryParse(outlineChild.InnerText, out short x)) break;
       band.Offset = x;
       break;
      case "Name":
       band.Name = outlineChild.InnerText;
       break;
      case "GenericInfo01":
       if (!short.TryParse(outlineChild.InnerText, out short rsk_dmsr)) break;
       band.RollenstuetzkorbDmsr = rsk_dmsr;
       break;
      case "GenericInfo02":
       if (!double.TryParse(outlineChild.InnerText, out double rsk_x)) break;
       // The length is parsed as a double and then truncated, e.g. 123.7 becomes 123.
       band.RollenstuetzkorbStablaenge = (short)rsk_x;
       break;
      // The first SVertex sets Y1 and Y4, and a second one sets Y2 and Y3. Reading this outline's
      // children stops after a second vertex with a Y, or when either node is not an SVertex, so
      // later children are ignored.
      case "Shape":
       XmlNode node = outlineChild.FirstChild;
       if (node.Name != "SVertex")
       {
        abbruch = true;
        break;
       }

       if (Zahlen_.TryParse(node.ChildNodes.FindInnerTxt("Y"), out float y1))
        band.Y1 = band.Y4 = y1;
       if (Zahlen_.TryParseGanzzahl(node.ChildNodes.FindInnerTxt("X"), out sbyte x1))
        band.SetzeX(x1);

       node = node.NextSibling;
       if (node.Name != "SVertex") abbruch = true;
       else if (Zahlen_.TryParse(node.ChildNodes.FindInnerTxt("Y"), out float y2))
       {
        band.Y2 = band.Y3 = y2;
        abbruch = true;
       }
       break;
      default: break;
     }
     if (abbruch) break;
    }
    // Only named bands with non-zero extent (Y1 != Y2) are kept. A missing basket diameter becomes
    // 200, and a missing bar length is taken from the basket for that diameter.
    if (band.Name != null && band.Y1 != band.Y2)
    {
     if (band.RollenstuetzkorbDmsr == 0) band.RollenstuetzkorbDmsr = 200;
     if (band.RollenstuetzkorbStablaenge == 0)
      band.RollenstuetzkorbStablaenge = Rollenstuetzkorb.Stablaenge(band.RollenstuetzkorbDmsr);
     Baender.Add(band);
    }
   }
   // The basket is rebuilt from the collected bands and the bar diameter read from GenericInfo05,
   // replacing the previous one.
   Rollenstuetzkorb = Baender.AsReadOnlySpan().RollenstuetzteilErmitteln(RollenstuetzteilStabdmsr);
  }
  #endregion pxml

  [Ermittlung("Aussenmasze")]
  public Abmessungen<double> Aussenmasze() => new(Breite, Laenge);

  public string Maszentext(bool isImperial) => Maszentext("", Aussenmasze(), " ~", Gesamtmasse, new EinheitenMLT(isImperial));

  #region statisch
  /// <summary>
  /// Writes the prefix, the mass with nkommastellen decimals in English number format, a space and
  /// the unit's name into puffer, then returns the written slice. puffer must be large enough for
  /// all of it.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Span<char> Massentext([Ermittlung("LengthVernuenftigeMaxZeichenanzahlDBL MaxZeichenanzahlFuerMasse")] Span<char> puffer,
   [Optional, DefaultParameterValue(" ~")] string massenvorzeichen,
   double gesamtmasse, MasseneinheitStufe einheit, byte nkommastellen = 2)
  {
   massenvorzeichen.CopyTo(puffer);
   Index offset = massenvorzeichen.Length;
   offset += gesamtmasse.ToSpanEN(puffer[offset.Wert..], nkommastellen).Length;
   puffer[offset++] = ' ';
   offset += Einheiten.Bezeichnung(einheit).AsSpan().CopyTo(puffer, offset).Count;
   return puffer[..offset.Wert];
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  internal static void AppendQuoted(scoped ref ValueStringBuilder sb, string bez)
  {
   sb.Append('"');
   sb.Append(bez);
   sb.Append('"');
  }
  #endregion statisch
 }
}
