/*
 * Holds the settings of one building component and keeps them in an XML file. Initialize sets
 * defaults, and ReadFile then overwrites them section by section: per-layer base reinforcement,
 * revisions and plan numbers, then the Dwg, MELMEREN and Slab nodes, and last the extended node.
 * SaveFields writes the phase, the four layer entries, the extended values and the slab naming
 * back. Static helpers find component files in project folders, copy a component folder into the
 * project picked in the tree view, and rename the component and its mat files through the shared
 * state in Gl and BamGlo. Scale helpers measure the chosen scale against a base denominator of 50,
 * which the production phase uses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using Melmeren;
using SharedVDraw;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdObjects;

#nullable disable
namespace ZalbeVel
{
    public sealed partial class Bauteil : XmlFormGeneric, IBauteildaten
    {
        /// <summary>
        /// Sets the values a component has before any file is read. In metric projects m_ is 1.0,
        /// so the spacing 150 and the value 600 pass through unchanged; imperial projects convert
        /// both from millimetres first. ReadFile later overwrites Typ, the paper and the revisions
        /// from the file.
        /// </summary>
        public void Initialize()
        {
            double m_ = Gl.AktuellesProjekt.UsingImperialSystem() ? Einheiten.FactorMmToIn : 1.0;
            Grundbew = new BamGrundbewehrungen(Gl.AktuellesProjekt.DefaultBetonstab().Dmsr, Zahlen_.CastToInt32(150.0 * m_, 0.5), new ValueTuple<bool, int>(item1: true, Zahlen_.CastToInt32(600.0 * m_, 0.0)));
            LageKopieren = new BamLagenRichtZwillingXtrueOR_Mgr();
            DateiSchreibPhase = 0;
            Typ = MelmerenArten.LinkerStabmatW_ZAHNSTAB;
            // The DYN flag from the presets is added to the base type, so a new component starts
            // as a dynamic field when that preset is on.
            if (PreSettings.DYN)
            {
                Typ |= MelmerenArten.DYN_FELDER;
            }
            BewQuelle = Bewehrungsquellen.CAD;
            SetDefaultPaper();
            Revisionsstand = new Lagen<Melmeren.Beschreibungssatz<string>>(IBauteildaten.DefaultRevisionsstand);
        }

        /// <summary>
        /// Chains to the parameterless constructor before reading. A read error only raises a
        /// warning, so the caller still gets an object, holding whatever values were set before the
        /// read stopped.
        /// </summary>
        public Bauteil(Zeichenfolge dateipfad)
            : this()
        {
            if (ReadFile(dateipfad.Zeichen).Item1 != 0)
            {
                Melmeren.MsgBox.Warn(BamSprache.Uebersetzung(1667, "Fehler beim Lesen der Datei " + dateipfad.Zeichen + ".", true, dateipfad), "Bauteil");
            }
        }

        /// <summary>
        /// Builds an XPath from the root node name to the element whose attribute path comes from
        /// "Rf" and the layer's text form, for selecting one layer's reinforcement node.
        /// </summary>
        public static string BewehrungslageKnotenxpfad(Lage2CharsEN lage)
        {
            return $"/{XmlStammknotenname}/{XmlFormGeneric.XmlElementnamesvetterAttributpfad("Rf", Melmeren.BamLage.ToStr(lage))}";
        }

        /// <summary>
        /// Any error from the base read is returned at once, before any field is touched. After
        /// that the document is read in a fixed order: layers, phase, Dwg, MELMEREN, Slab and
        /// extended data. A missing Dwg node or author attribute ends the read early with an error
        /// code.
        /// </summary>
        public override ValueTuple<FileMgmtErrorCode, XmlDocument> ReadFile(string xmlfile)
        {
            ValueTuple<FileMgmtErrorCode, XmlDocument> ergebnis = base.ReadFile(xmlfile);
            if (ergebnis.Item1 != 0)
            {
                return ergebnis;
            }
            XmlDocument doc = ergebnis.Item2;
            // Sentinel passed as the default for the three MELMEREN limits. When the attribute is
            // absent, the read returns this value, and the comparison below swaps in the
            // unit-dependent default from BamTeppich.
            int fehlwert = -32400;
            foreach (ValueTuple<Lage2CharsEN, string> lagenEintrag in LagenMgr.EinzelBewehrungslagen2CharEN)
            {
                Lage2CharsEN lage = lagenEintrag.Item1;
                int lagenIndex = (int)lage;
                // LiesAusXml fills the existing Grundbew entry for this layer in place and hands
                // back the copy settings, the positioning value and the revision node, if there is
                // one.
                BamLageGrundbewParamsExts.LiesAusXml(Grundbew[lagenIndex], doc, lage, out var lagekopierenBA, out var positioniereNBB, out var revisionsstandNode);
                // The copy settings hold a top and a bottom part, and each layer keeps only the
                // part that matches its side.
                LageKopieren[lagenIndex] = (Melmeren.BamLage.IsOben(lage) ? lagekopierenBA.Oben : lagekopierenBA.Unten);
                PositionierungNBB[lagenIndex] = positioniereNBB;
                if (revisionsstandNode != null)
                {
                    Melmeren.Beschreibungssatz<string> revisionssatz = new Melmeren.Beschreibungssatz<string>(revisionsstandNode.GetAttributwert("planindex", null), revisionsstandNode.GetAttributwert("plannote", string.Empty));
                    // An empty or missing planindex becomes "-" while the plan note is kept. So a
                    // revision node with plannote "x" and no index gives ("-", "x").
                    Revisionsstand[lagenIndex] = (!String_.IsNullOrEmpty(revisionssatz.Kenner) ? revisionssatz : new Melmeren.Beschreibungssatz<string>
                    {
                        Beschreibung = revisionssatz.Beschreibung,
                        Kenner = "-"
                    });
                    // Stores the two user plan numbers as (planNr_RO, planNr_OV), each empty when
                    // absent. BenutzerPlannummerVorhanden chooses between them by plan type.
                    BenutzerPlannummer[lagenIndex] = new ValueTuple<string, string>(revisionsstandNode.GetAttributwert("planNr_RO", ""), revisionsstandNode.GetAttributwert("planNr_OV", ""));
                }
            }
            // The phase comes from the globs node under the root and is 0 when the attribute is
            // absent.
            DateiSchreibPhase = XmlMgr.ReadAttributenummer<int>(doc.Root().Unterknotensuche("globs", true), "phase", 0);
            XmlNode dwgNode = doc.FindSingleNode("Dwg");
            // Without a Dwg node the read stops here with an error code. The layer, revision and
            // phase values read above stay set, while scale, paper, MELMEREN, Slab and extended
            // values keep what they had before.
            if (dwgNode == null)
            {
                return new ValueTuple<FileMgmtErrorCode, XmlDocument>(FileMgmtErrorCode.XmlNodeNotFound, doc);
            }
            XmlAttribute xmlAttribute = dwgNode.Attributes["author"];
            if (xmlAttribute == null)
            {
                return new ValueTuple<FileMgmtErrorCode, XmlDocument>(FileMgmtErrorCode.XmlAttribNotFound, doc);
            }
            Bearbeiter = xmlAttribute.Value;
            // The paper is taken from the file only when paperstd and paper both parse as
            // integers. If either one is missing or not numeric, the project's default paper is
            // used.
            if (int.TryParse(dwgNode.GetAttributwert("paperstd", null), out var papierstdWert) && int.TryParse(dwgNode.GetAttributwert("paper", null), out var papierWert))
            {
                Papierstandard papierstd = (Papierstandard)(byte)papierstdWert;
                Papier = new ValueTuple<Papierstandard, Papierformat>(papierstd, PapierExts.Format(papierstd, papierWert));
            }
            else
            {
                SetDefaultPaper();
            }
            // An index at or past the end of the scale table is reset to 0, so later lookups into
            // the scale strings by MaszstabIndex stay within the table.
            MaszstabIndex = XmlMgr.ReadAttributenummer<int>(dwgNode, "scale", 0);
            if (MaszstabIndex >= Planlayout.MaszstabDaten.Count)
            {
                MaszstabIndex = 0;
            }
            bool imperialeinheiten = Gl.AktuellesProjekt.UsingImperialSystem();
            XmlNode melmerenNode = doc.FindSingleNode("MELMEREN");
            NGB_UebererforderlichHinausverlaengern = XmlMgr.ReadBool(melmerenNode, "anchor", false);
            StossVersetzen = XmlMgr.ReadBool(melmerenNode, "shift", false);
            // Read defaults: anchor and shift false, stagger distance factor 0.3.
            Stabstosslaengsversatzfaktor = XmlMgr.ReadAttributezahl<float>(melmerenNode, "staggerDistFactor", 0.3f);
            MaxTeppichmasse = XmlMgr.ReadAttributezahl<float>(melmerenNode, "maxkg", fehlwert);
            // Exact float comparison works here because the sentinel is an integer that float
            // holds exactly, and it comes back unchanged when the attribute is missing.
            if (MaxTeppichmasse == (float)fehlwert)
            {
                MaxTeppichmasse = BamTeppich.DefaultZulMasse(imperialeinheiten);
            }
            MaxTeppichbreite = XmlMgr.ReadAttributezahl<float>(melmerenNode, "maxl", fehlwert);
            if (MaxTeppichbreite == (float)fehlwert)
            {
                MaxTeppichbreite = BamTeppich.DefaultZulBreite(imperialeinheiten);
            }
            TepRollLineareDichte = XmlMgr.ReadAttributezahl<float>(melmerenNode, "maxlfkg", fehlwert);
            if (TepRollLineareDichte == (float)fehlwert)
            {
                TepRollLineareDichte = BamTeppich.DefaultZulLineareDichte(imperialeinheiten);
            }
            MoeglichstMaxTeppichbreite = XmlMgr.ReadBool(melmerenNode, "maximizewidth", false);
            XmlNode slabNode = doc.FindSingleNode("Slab");
            // Slab values default to 0 when absent. Concrete index 0 selects the first concrete
            // name in BetonBezeichnung.
            BetonIndex = XmlMgr.ReadAttributenummer<short>(slabNode, "concrete", 0);
            Co = XmlMgr.ReadAttributezahl<float>(slabNode, "tcover", 0f);
            Cu = XmlMgr.ReadAttributezahl<float>(slabNode, "bcover", 0f);
            Dicke = XmlMgr.ReadAttributezahl<float>(slabNode, "thick", 0f);
            HkoteOK_MeterBzwFt = XmlMgr.ReadAttributezahl<double>(slabNode, "level", 0.0);
            m_bottomgap = XmlMgr.ReadAttributezahl<float>(slabNode, "bgap", 0f);
            m_topgap = XmlMgr.ReadAttributezahl<float>(slabNode, "tgap", 0f);
            bool wall = XmlMgr.ReadBool(slabNode, "wall", false);
            // Typ is rebuilt from the wall and dyn attributes on the base type. This replaces the
            // value Initialize set, including any DYN flag from the presets.
            Typ = Melmeren.Enum_.GetMelmerenTypen(wall, XmlMgr.ReadBool(slabNode, "dyn", false) ? Melmeren.Bool.True : Melmeren.Bool.False, MelmerenArten.LinkerStabmatW_ZAHNSTAB);
            XAchseninklination = XmlMgr.ReadAttributezahl<float>(slabNode, "xaxis", 0f);
            // When the attribute is missing, this setting follows the wall flag, so walls default
            // to true.
            WandquerstaebeInLaengsstossbereicheNBB = XmlMgr.ReadBool(slabNode, "nbbWandquerbewImStoss", wall);
            // A default naming set is created only when none exists, so PreSettings.Setzen always
            // has a target to fill from the slab node.
            if (BenutzerEinbaubezeichnungen == null)
            {
                BenutzerEinbaubezeichnungen = new Lagen<Melmeren.Zeichenfolge>(Teppichbezeichnung.DefaultSuffixEinbaulagenbezeichnung);
            }
            PreSettings.Setzen(BenutzerEinbaubezeichnungen, slabNode, out var anteilPraefix);
            BenutzerEinbaubezeichnungIsPraefix = anteilPraefix;
            OffsetAufLageneinbaureihenfolge = XmlMgr.ReadAttributenummer<byte>(slabNode, "layerOffset", 0);
            // Four per-layer number offsets are read, each defaulting to 0; the fifth slot stays
            // empty.
            OffsetAufTeppichnummer = new Einbaufolgelagendaten<int>(XmlMgr.ReadAttributenummer<int>(slabNode, "numOffsetLay1", 0), XmlMgr.ReadAttributenummer<int>(slabNode, "numOffsetLay2", 0), XmlMgr.ReadAttributenummer<int>(slabNode, "numOffsetLay3", 0), XmlMgr.ReadAttributenummer<int>(slabNode, "numOffsetLay4", 0), default(Microsoft.CodeAnalysis.Optional<int>));
            // Extended values are read last, and the successful result of the base read is
            // returned unchanged.
            LiesErweitertDatenAusXml(doc);
            return ergebnis;
        }

        /// <summary>
        /// Writes the phase and layer indices 1 to 4, then the extended node, then the naming
        /// attributes on the Slab node. The dyn attribute is added only when the component comes
        /// from the new-component button and the DYN preset is on. The method always reports
        /// success.
        /// </summary>
        public override FileMgmtErrorCode SaveFields(XmlDocument doc)
        {
            XmlMgr.SchreibAttribut(doc, "globs", "phase", DateiSchreibPhase.ToString());
            for (int i = 1; i < 5; i++)
            {
                BamLageGrundbewParamsExts.SchreibInXml(Grundbew[i], doc);
            }
            SchreibErweitertDatenInXml(doc);
            XmlNode node = doc.FindSingleNode("Slab", true);
            PreSettings.SchreibeAlsAttributIn(BenutzerEinbaubezeichnungen, node, BenutzerEinbaubezeichnungIsPraefix);
            if (VorgangVomNeuenBauteilButton && PreSettings.DYN)
            {
                doc.CreateAppendAttribute(node, "dyn", "1");
            }
            return FileMgmtErrorCode.None;
        }

        /// <summary>
        /// Reads the extended node. Each lookup gets a tuple of a flag, the document and a default
        /// text. Most lookups share briefTuple, built while briefKenner was still empty. Before the
        /// bewQuelle, lagenGrpsverfahren, bogenSegmente and dickeStablinie lookups, briefKenner is
        /// set anew and a fresh tuple is built, so those lookups get their own default text.
        /// </summary>
        internal XmlNode LiesErweitertDatenAusXml(XmlDocument doc)
        {
            XmlNode erweitertNodeOrNull = MelmerenEinstellungEweitert.GetErweitertNode(doc);
            ValueTuple<bool, XmlDocument> briefTuple3 = new ValueTuple<bool, XmlDocument>(item1: true, doc);
            Zeichenfolge briefKenner = Zeichenfolge.Empty;
            ValueTuple<bool, XmlDocument, Zeichenfolge> briefTuple = Itemsgruppen.Erweitert(ref briefTuple3, ref briefKenner);
            briefKenner = Melmeren.Enum_.IntegralwertString(Bewehrungsquellen.CAD).ToZeichenfolge();
            // When the text does not parse, TryParse leaves result at the enum's default value,
            // and that value is assigned.
            Enum.TryParse<Bewehrungsquellen>(erweitertNodeOrNull.Attributes.Attributsuche("bewQuelle", Itemsgruppen.Erweitert(ref briefTuple3, ref briefKenner)).Value, out var result);
            BewQuelle = result;
            IfcWallImport = erweitertNodeOrNull.Attributes.Attributsuche("ifcWallImport", briefTuple).Value == "1";
            IfcBetonstahlmattenMitImportieren = erweitertNodeOrNull.Attributes.Attributsuche("ifcMatImportieren", briefTuple).Value == "1";
            IfcWarnBtnAktiv = erweitertNodeOrNull.Attributes.Attributsuche("ifcWarn", briefTuple).Value == "1";
            // The plane-input mode is read as a short, defaulting to 0, and cast to the enum. It
            // is combined with the plane angles below.
            TernaryNumSys ternaryNumSys = (TernaryNumSys)Melmeren.Zahlen_.ParseGanzzahl<short>(erweitertNodeOrNull.Attributes.Attributsuche("set_usePlaneInputInIFC", briefTuple).Value, (short)0);
            IfcPfad = erweitertNodeOrNull.Attributes.Attributsuche("ifcPfad", briefTuple).Value;
            UnsicherModusAktiv = erweitertNodeOrNull.Attributes.Attributsuche("unsicherMod", briefTuple).Value == "1";
            NutzeTeppichpolygon = erweitertNodeOrNull.Attributes.Attributsuche("nutztTepPoly", briefTuple).Value == "1";
            NutzeTeppichpolygon_FlaecheDegeneriert = erweitertNodeOrNull.Attributes.Attributsuche("tepPolyFlaeche0", briefTuple).Value == "1";
            PlanMitTecImport = erweitertNodeOrNull.Attributes.Attributsuche("planMitTecImp", briefTuple).Value == "1";
            string plwinkel = erweitertNodeOrNull.Attributes.Attributsuche("plwinkel", briefTuple).Value;
            // plwinkel holds three comma-separated floats. When parsing fails, the invalid default
            // triple of Ebenenneigung is used instead.
            EbenenaufstellungGrad = new Auftrag<Ebenenneigung<float>>(new Ebenenneigung<float>(Zahlen_.ParseTriple<float>(plwinkel, ",".AsSpan(), Ebenenneigung<float>.DefaultUngueltig().Tupel), true), ternaryNumSys);
            // The default text for the grouping method is the integral value of the default
            // BinaryNumSys.
            briefKenner = Melmeren.Enum_.IntegralwertString(default(BinaryNumSys)).ToZeichenfolge();
            // The field is filled straight by TryParse, so text that does not parse leaves it at
            // the enum's default.
            Enum.TryParse<QuaternaryNumSys>(erweitertNodeOrNull.Attributes.Attributsuche("lagenGrpsverfahren", Itemsgruppen.Erweitert(ref briefTuple3, ref briefKenner)).Value, out IfcLagenGrpsverfahren);
            IdealGrenzwerte<byte> segmentanzahl = Kreisbogen.BamSegmentenanzahl;
            briefKenner = segmentanzahl.Ideal.ToString().ToZeichenfolge();
            // The stored segment count is kept only if it parses as a short and is at least the
            // minimum. Otherwise the ideal count is used. For example, any text below the minimum
            // falls back to the ideal.
            BogenSegmente = (short.TryParse(erweitertNodeOrNull.Attributes.Attributsuche("bogenSegmente", Itemsgruppen.Erweitert(ref briefTuple3, ref briefKenner)).Value, out var segmente) && segmente >= segmentanzahl.Min) ? segmente : segmentanzahl.Ideal;
            BenutzerRollsymbolfaktor1_3 = Zahlen_.Parse<float>(erweitertNodeOrNull.Attributes.Attributsuche("rollsymfakt", briefTuple).Value, 1f);
            BenutzerBewbeschriftungsfaktor1_3 = Zahlen_.Parse<float>(erweitertNodeOrNull.Attributes.Attributsuche("bewSchriftfakt", briefTuple).Value, 1f);
            FuehrendeNullenFuerTeppichLfdnr = Zahlen_.ParseGanzzahl<byte>(erweitertNodeOrNull.Attributes.Attributsuche("lfdnrnullen", briefTuple).Value, 0);
            IfcImportStabquerAusrichtungstoleranz = Zahlen_.Parse<double>(erweitertNodeOrNull.Attributes.Attributsuche("stabAusrichtTol", briefTuple).Value, 0.0);
            // A missing or unparsable rounding multiple becomes the zero value of Bruchzahl.
            Maszliniendarstellungsvielfaches = (Bruchzahl.TryParse(erweitertNodeOrNull.Attributes.Attributsuche("dimMROUND", briefTuple).Value, out var bruchdwert) ? bruchdwert : Bruchzahl.Nullwert());
            // The default text is built from the current DickeStablinie before it is overwritten,
            // so a missing attribute keeps the value held before the read.
            briefKenner = new Zeichenfolge(Logikstatus_.ToBinaryNumStr(DickeStablinie));
            DickeStablinie = erweitertNodeOrNull.Attributes.Attributsuche("dickeStablinie", Itemsgruppen.Erweitert(ref briefTuple3, ref briefKenner)).Value == "1";
            IfcImportLaengenmaszAnzNkommast = Zahlen_.ParseGanzzahl<byte>(erweitertNodeOrNull.Attributes.Attributsuche("ifcLenDimPrecision", briefTuple).Value, 0);
            return erweitertNodeOrNull;
        }

        /// <summary>
        /// Writes every extended attribute that LiesErweitertDatenAusXml reads, using the same
        /// attribute names. Flags are written through ToBinaryNumStr, the text the reader compares
        /// with "1". Floats go through ToStringEN.
        /// </summary>
        internal XmlNode SchreibErweitertDatenInXml(XmlDocument doc)
        {
            XmlNode erweitertNodeOrNull = MelmerenEinstellungEweitert.GetErweitertNode(doc);
            ValueTuple<bool, XmlDocument, Zeichenfolge> briefTuple = new ValueTuple<bool, XmlDocument, Zeichenfolge>(item1: true, doc, Zeichenfolge.Empty);
            erweitertNodeOrNull.Attributes.Attributsuche("bewQuelle", briefTuple).Value = Melmeren.Enum_.IntegralwertString(BewQuelle);
            erweitertNodeOrNull.Attributes.Attributsuche("ifcWallImport", briefTuple).Value = Logikstatus_.ToBinaryNumStr(IfcWallImport);
            erweitertNodeOrNull.Attributes.Attributsuche("ifcMatImportieren", briefTuple).Value = Logikstatus_.ToBinaryNumStr(IfcBetonstahlmattenMitImportieren);
            erweitertNodeOrNull.Attributes.Attributsuche("ifcWarn", briefTuple).Value = Logikstatus_.ToBinaryNumStr(IfcWarnBtnAktiv);
            // Stores the plane-input mode held in EbenenaufstellungGrad. The reader turns this
            // attribute back into the mode with ParseGanzzahl.
            erweitertNodeOrNull.Attributes.Attributsuche("set_usePlaneInputInIFC", briefTuple).Value = EbenenaufstellungGrad.EigenhaftungIndexstring();
            erweitertNodeOrNull.Attributes.Attributsuche("ifcPfad", briefTuple).Value = IfcPfad;
            erweitertNodeOrNull.Attributes.Attributsuche("unsicherMod", briefTuple).Value = Logikstatus_.ToBinaryNumStr(UnsicherModusAktiv);
            erweitertNodeOrNull.Attributes.Attributsuche("nutztTepPoly", briefTuple).Value = Logikstatus_.ToBinaryNumStr(NutzeTeppichpolygon);
            erweitertNodeOrNull.Attributes.Attributsuche("tepPolyFlaeche0", briefTuple).Value = Logikstatus_.ToBinaryNumStr(NutzeTeppichpolygon_FlaecheDegeneriert);
            erweitertNodeOrNull.Attributes.Attributsuche("planMitTecImp", briefTuple).Value = Logikstatus_.ToBinaryNumStr(PlanMitTecImport);
            erweitertNodeOrNull.Attributes.Attributsuche("plwinkel", briefTuple).Value = EbenenaufstellungGrad.Austattung.Wert.ToString();
            erweitertNodeOrNull.Attributes.Attributsuche("bogenSegmente", briefTuple).Value = BogenSegmente.ToString();
            erweitertNodeOrNull.Attributes.Attributsuche("lagenGrpsverfahren", briefTuple).Value = Melmeren.Enum_.IntegralwertString(IfcLagenGrpsverfahren);
            erweitertNodeOrNull.Attributes.Attributsuche("rollsymfakt", briefTuple).Value = Zahlen_.ToStringEN(BenutzerRollsymbolfaktor1_3);
            erweitertNodeOrNull.Attributes.Attributsuche("bewSchriftfakt", briefTuple).Value = Zahlen_.ToStringEN(BenutzerBewbeschriftungsfaktor1_3);
            erweitertNodeOrNull.Attributes.Attributsuche("lfdnrnullen", briefTuple).Value = FuehrendeNullenFuerTeppichLfdnr.ToString();
            erweitertNodeOrNull.Attributes.Attributsuche("stabAusrichtTol", briefTuple).Value = Zahlen_.ToStringEN(IfcImportStabquerAusrichtungstoleranz);
            erweitertNodeOrNull.Attributes.Attributsuche("dimMROUND", briefTuple).Value = Maszliniendarstellungsvielfaches.ToString("");
            erweitertNodeOrNull.Attributes.Attributsuche("dickeStablinie", briefTuple).Value = Logikstatus_.ToBinaryNumStr(DickeStablinie);
            erweitertNodeOrNull.Attributes.Attributsuche("ifcLenDimPrecision", briefTuple).Value = IfcImportLaengenmaszAnzNkommast.ToString();
            return erweitertNodeOrNull;
        }

        /// <summary>
        /// Looks up the concrete name by BetonIndex. An index outside the list gives an empty
        /// string.
        /// </summary>
        public string BetonBezeichnung()
        {
            return NormMgr.Betonbezeichnungen.AsSpan().ElementAtOr((int)BetonIndex, string.Empty);
        }

        /// <summary>
        /// Chooses the imperial or metric scale strings from the project's units. The production
        /// phase, or a request for the base, returns the entry whose scale data has 50 as its
        /// second item. Otherwise it returns the entry at MaszstabIndex, which ReadFile keeps below
        /// the table size.
        /// </summary>
        public string GetMaszstabBezeichnung(bool getBasisMaszstabnenners)
        {
            ReadOnlyArray<string> readOnlyArray = (Gl.AktuellesProjekt.Imperialeinheiten ? Planlayout.MaszstaebeStrImperial : Planlayout.MaszstaebeStrMetrisch);
            if (Gl.AktuelleBamlayerphase == Bamlayerkenner.Production || getBasisMaszstabnenners)
            {
                return readOnlyArray[Planlayout.MaszstabDaten.AsSpan().FindIndex((Func<ValueTuple<Bruchzahl, byte>, byte>)Melmeren.Delegaten.Item2Selektor<Bruchzahl, byte>, (byte)50, 0)];
            }
            return readOnlyArray[MaszstabIndex];
        }

        /// <summary>
        /// Production and base requests give 50. Other phases give the normalised denominator for
        /// the chosen scale and unit system.
        /// </summary>
        public ushort Maszstabnenner(bool getBasisMaszstabnenner)
        {
            if (Gl.AktuelleBamlayerphase == Bamlayerkenner.Production || getBasisMaszstabnenner)
            {
                return 50;
            }
            return Planlayout.GetNormalisiertesMaszstabnenner(MaszstabIndex, Gl.AktuellesProjekt.Imperialeinheiten.ToBool3states());
        }

        /// <summary>
        /// Ratio of the current scale denominator to the base of 50, using the global phase and the
        /// project's units.
        /// </summary>
        internal double MaszstabnennerVerhaeltnisZuBasis => VerhaeltnisMaszstabnennerZuBasis(Gl.AktuelleBamlayerphase, Gl.AktuellesProjekt.Imperialeinheiten.ToBool3states());

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal double VerhaeltnisMaszstabnennerZuBasis(Bamlayerkenner phase)
        {
            return VerhaeltnisMaszstabnennerZuBasis(phase, Gl.AktuellesProjekt.Imperialeinheiten.ToBool3states());
        }

        /// <summary>
        /// In production, metric gives 1.0. Imperial looks up the normalised denominator whose
        /// metric value is 50 (the first scale's value if none matches) and divides its imperial
        /// value by 50. Other phases divide the chosen scale's normalised denominator by 50, so a
        /// denominator of 100 gives 2.0.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal double VerhaeltnisMaszstabnennerZuBasis(Bamlayerkenner phase, Melmeren.Bool3states imperial)
        {
            if (phase == Bamlayerkenner.Production)
            {
                if (!imperial.IsTrue())
                {
                    return 1.0;
                }
                return Planlayout.NormalisierteMaszstabnenner.AsSpan().FirstBy((Func<Melmeren.WertInEinheitenpaar<ushort>, ushort>)Melmeren.WertInEinheitenpaar<byte>.MetrischSelektor<ushort>, (ushort)50, Planlayout.NormalisierterMaszstabnenner(Planlayout.MaszstabDaten[0])).Imperial / 50.0;
            }
            return (double)Planlayout.GetNormalisiertesMaszstabnenner(MaszstabIndex, imperial) / 50.0;
        }

        /// <summary>
        /// Production plans use the A4-equivalent format of the current paper standard, not the
        /// chosen format.
        /// </summary>
        internal Papierformat ProduktionsplanpapierZEinh()
        {
            return Papier.Item1.A4Equiv();
        }

        public void SetDefaultPaper()
        {
            Papier = Papiergroesse.DefaultPaper(Gl.AktuellesProjekt.UsingImperialSystem());
        }

        /// <summary>
        /// The component's tree node stores its XML file path in Tag. The attribute is addressed
        /// below "/XML/", and false is returned when no component node exists.
        /// </summary>
        internal static bool UpdateXmlAttributeValue(string nodeNameOrPath, string attrName, string attrWert, bool save = true)
        {
            TreeNode treeNode = BaumansichtMgr.Bauteilknoten();
            if (treeNode == null)
            {
                return false;
            }
            return treeNode.Tag.ToString().UpdateAttributeValue("/XML/" + nodeNameOrPath, attrName, attrWert, save);
        }

        /// <summary>
        /// Returns matching files in the project folder and in each direct subfolder. Subfolders
        /// are skipped when their full path contains "BamBackup" anywhere.
        /// </summary>
        public static List<string> SucheBauteildateien(string projektordnerpfad, string dateisuchmuster = "*.xbt")
        {
            List<string> dateien = Directory.GetFiles(projektordnerpfad, dateisuchmuster).ToList();
            foreach (string ordnerpfad in Directory.EnumerateDirectories(projektordnerpfad))
            {
                if (!ordnerpfad.Contains("BamBackup"))
                {
                    dateien.AddRange(Directory.GetFiles(ordnerpfad, dateisuchmuster));
                }
            }
            return dateien;
        }

        /// <summary>
        /// Yields, lazily, one (folder, first matching file) pair per direct subfolder. Subfolders
        /// without a match are skipped, and so is a subfolder whose name is exactly "BamBackup".
        /// The project folder's own files are not searched.
        /// </summary>
        public static IEnumerable<ValueTuple<string, string>> EnumerateBauteilordnerpfade(string projektordnerpfad, [ConstantExpected] string dateisuchmuster = "*.xbt")
        {
            foreach (string ordnerpfad in Directory.EnumerateDirectories(projektordnerpfad))
            {
                if (!Path.GetFileName(ordnerpfad.AsSpan()).SequenceEqual("BamBackup".AsSpan()))
                {
                    string dateipfad = Directory.EnumerateFiles(ordnerpfad, dateisuchmuster).FirstOrDefault();
                    if (dateipfad != null)
                    {
                        yield return new ValueTuple<string, string>(ordnerpfad, dateipfad);
                    }
                }
            }
        }

        /// <summary>
        /// Updates a renamed or moved component in one of two modes. When the component runs in the
        /// program, the global BamGlo objects are created and synced if needed, then the
        /// description is rewritten and re-read. Otherwise a fresh component is loaded from the new
        /// folder, and its mat files are rewritten with new names. Exceptions are reported and give
        /// false.
        /// </summary>
        internal static bool UpdateBT(string newfoldername, string newBtFolderPath, string bauteilvollname, string projektbez, string projektvollname, bool bauteilLaeuftImProg = true)
        {
            static void TeppicheUpdaten(BamBauteil bauteil, string btOrdnerpfadNeu)
            {
                // Finds mat files down to one folder level below the new folder, excluding
                // "BamBackup". Full paths that still contain "BamBackup" are skipped in the loop.
                List<string> files = btOrdnerpfadNeu.GetFiles(BamTeppich.DateiSuchmuster, 1, "BamBackup");
                if (CollectionExts.IsNullOrEmpty(files))
                {
                    return;
                }
                using Temporalmutation<BamBauteil> temporalmutation = new Temporalmutation<BamBauteil>(ref BamGlo.Bauteil, bauteil);
                foreach (string dateipfadTEP in files)
                {
                    if (dateipfadTEP.Contains("BamBackup"))
                    {
                        continue;
                    }
                    BamTeppich bamTeppich = new BamTeppich(dateipfadTEP);
                    // Each mat file is loaded into memory before its file is deleted. It is
                    // written again only when GgfMelden accepts the delete result, so a file that
                    // cannot be deleted keeps its old name and content.
                    if (bamTeppich != null && Melmeren.MsgBox.GgfMelden(SystempfadMgr.DeleteFile(dateipfadTEP), false, null))
                    {
                        string ordnerpfadTEP = Path.GetDirectoryName(dateipfadTEP);
                        bamTeppich.Bauteilbez = bauteil.Bez;
                        bamTeppich.Projektbez = bauteil.Projektbez;
                        // The mat name is rebuilt from its running number, the component name, its
                        // layer rank and its offset. The new file name is made from this name and
                        // the project name.
                        bamTeppich.Bez = new Teppichbezeichnung(bamTeppich.LfdNr, bamTeppich.Bauteilbez, (byte)bamTeppich.LageEinbaurangstelle, bamTeppich.OffsetLageEinbaurangstelle).ToString();
                        bamTeppich.Dateischreiben(ordnerpfadTEP, false, Melmeren.BamTeppich.Dateiname(bamTeppich.Bez, bauteil.Projektbez));
                    }
                }
            }
            bool erfolg;
            try
            {
                if (bauteilLaeuftImProg)
                {
                    if (BamGlo.Projekt == null)
                    {
                        BamGlo.Projekt = new BamProjekt(Bool3states.Unknown);
                        ObnoRio_.SyncData(BamGlo.Projekt, Gl.AktuellesProjekt);
                    }
                    if (BamGlo.Bauteil == null)
                    {
                        BamGlo.Bauteil = new BamBauteil(newBtFolderPath);
                        ObnoRio_.SyncDataOk(BamGlo.Bauteil, Gl.AktuellesBauteil, Gl.AktuellesProjekt);
                    }
                    // Without an existing component file, nothing is rewritten and the call counts
                    // as success.
                    if (ObnoRio_.FileExist(BamGlo.Bauteil))
                    {
                        // The && means the component is re-read from file only when rewriting the
                        // description succeeded.
                        return BauteilbeschreibungAktualisieren(ref BamGlo.Bauteil, newfoldername, newBtFolderPath, bauteilvollname, projektbez, projektvollname, false) && ObnoRio_.ReadFile(BamGlo.Bauteil, Bool3states.Unknown);
                    }
                    return true;
                }
                BamBauteil bauteil = null;
                // The null reference makes BauteilbeschreibungAktualisieren create and read the
                // component from the new folder. Passing true makes a missing file count as
                // success, and this return value is not checked.
                BauteilbeschreibungAktualisieren(ref bauteil, newfoldername, newBtFolderPath, bauteilvollname, projektbez, projektvollname, true);
                TeppicheUpdaten(bauteil, newBtFolderPath);
                return true;
            }
            catch (Exception exception)
            {
                Melmeren.MsgBox.InformError(exception, "UpdateBT");
                erfolg = false;
            }
            return erfolg;
        }

        /// <summary>
        /// Copies a component folder that the user picks into the project selected in the tree
        /// view, under the name titel.Kenner. Each check that fails returns false before anything
        /// is copied.
        /// </summary>
        internal static bool BauteilordnerKopieren(Melmeren.Beschreibungssatz<string> titel)
        {
            string quellordnerpfad = WinExplorer.BenutzerOrdnerpfadauswahl(BamSprache.Uebersetzung(28, "Bauteil"), "");
            if (String_.IsNullOrEmpty(quellordnerpfad))
            {
                return false;
            }
            // The source must sit directly in a valid project folder and contain both the
            // component XML and the CAD file.
            if (!(Project.IsGueltigerProjektordner(Path.GetDirectoryName(quellordnerpfad), out var projekt) && SystempfadMgr.FilesExistIn(quellordnerpfad, DateinameXML, DateinameCAD)))
            {
                System.Windows.Forms.MessageBox.Show(SprachenMgr.X_NichtgefundenBitteEingabeAndern(BamSprache.Uebersetzung(28, "Bauteil")));
                return false;
            }
            string zielprojektordnerpfad = ZielProjektordnerpfad(out var projektknoten, out var project);
            if (String_.IsNullOrEmpty(zielprojektordnerpfad))
            {
                return false;
            }
            // Projects in different unit systems are refused. When the target project file is
            // missing, project is null and this check is skipped.
            if (project != null && projekt.Imperialeinheiten != project.Imperialeinheiten)
            {
                Melmeren.MsgBox.InformError(BamSprache.Uebersetzung(1816, "Die Quelle stimmt nicht mit dem Ziel überein."), BamSprache.Uebersetzung(1411, "Imperialeinheiten"));
                return false;
            }
            string zielordnerpfad = Path.Combine(zielprojektordnerpfad, titel.Kenner);
            // An existing target folder is never overwritten.
            if (Directory.Exists(zielordnerpfad))
            {
                Melmeren.MsgBox.Inform(BamSprache.Uebersetzung(589, "Kopieren nicht möglich, da " + titel.Kenner + " schon vorhanden ist", true, new Zeichenfolge(titel.Kenner)) + ".", BamSprache.Uebersetzung(264, "Bauteil kopieren"));
                return false;
            }
            using AnzeigefensterMehrwegwrapper anzeigefensterMehrwegwrapper = new AnzeigefensterMehrwegwrapper(Gl.Besetztstatusfenster);
            DirectoryInfo diSource = new DirectoryInfo(quellordnerpfad);
            DirectoryInfo target = new DirectoryInfo(zielordnerpfad);
            // Copies the folder contents to the target, leaving out "BamBackup".
            Backup.CopyAll(diSource, target, FileAttributes.Normal, new List<string>(1) { "BamBackup" });
            string dateipfadXML = Path.Combine(zielordnerpfad, DateinameXML);
            // The copied XML is loaded and renamed, and written again before UpdateBT, so UpdateBT
            // reads the new names from disk.
            Bauteil bauteil = new Bauteil(dateipfadXML.ToZeichenfolge())
            {
                Bez = titel.Kenner,
                Vollname = titel.Beschreibung
            };
            bauteil.WriteFile(null, "");
            // On failure, false is returned with the folder already copied and its XML already
            // rewritten. The tree view is left unchanged.
            if (!UpdateBT(titel.Kenner, Path.GetDirectoryName(dateipfadXML), titel.Beschreibung, Gl.AktuellesProjekt.Bez, Gl.AktuellesProjekt.Vollname, bauteilLaeuftImProg: false))
            {
                return false;
            }
            BaumansichtMgr.BauteilknotenHinzufuegenIm(projektknoten, bauteil, false);
            Gl.print("Copying Successfull. Directory: " + zielprojektordnerpfad);
            return true;
        }

        /// <summary>
        /// Pairs the layer's installation rank with the component's layer offset and hands the
        /// selection to the interface implementation.
        /// </summary>
        public string EinbauLagenbezeichnungSelektion(byte lageEinbaureihenfolge, ValueTuple<Lagen<Melmeren.Zeichenfolge>, bool> quelloption, out Melmeren.Bool3states IsPraefix, bool defaultreturnToString = false, Melmeren.Bool zusammenMitQuerlage = Melmeren.Bool.False)
        {
            return ((IBauteildaten)this).EinbauLagenbezeichnungSelektieren(new Bewehrungslage<byte>((LaufendeNr<byte>)lageEinbaureihenfolge, OffsetAufLageneinbaureihenfolge), quelloption, out IsPraefix, defaultreturnToString, zusammenMitQuerlage);
        }

        /// <summary>
        /// The tuple is (RO, OV). The AusRev plan type takes the OV number, and every other type
        /// takes RO. A number of only whitespace counts as absent.
        /// </summary>
        public bool BenutzerPlannummerVorhanden(int iLage, BamBauplantyp typ, out string benutzerPlannummer)
        {
            var (plannummerRO, plannummerOV) = BenutzerPlannummer[iLage];
            benutzerPlannummer = ((typ == BamBauplantyp.AusRev) ? plannummerOV : plannummerRO);
            return !benutzerPlannummer.AsSpan().Trim().IsEmpty;
        }

        /// <summary>
        /// A user plan number always wins. Otherwise the number is generated, with "none" or "all"
        /// layers using the base reinforcement at index 1. Math.Max keeps the index at 0 or above.
        /// </summary>
        public string Plannr(LageDE lage, BamBauplantyp typ)
        {
            int lagenIndex = (int)lage;
            string benutzerPlannummer;
            if (BenutzerPlannummerVorhanden(lagenIndex, typ, out benutzerPlannummer))
            {
                return benutzerPlannummer;
            }
            return Planlayout.PlanNr(this, lagenIndex, Grundbew[Math.Max(0, Melmeren.BamLage.IsKeineOrAlle(lage) ? 1 : lagenIndex)].Ganzaussen, BamSprache.Bamplan(typ)[0], Gl.AktuellesProjekt.Bez);
        }

        /// <summary>
        /// Returns a non-empty user label when one is asked for and found. Otherwise it builds the
        /// standard notation from the installation rank plus the layer offset, the wall flag and
        /// whether cross-direction objects are on. For example, rank 2 with offset 1 is noted as 3.
        /// </summary>
        internal string EinbaulageNotation(LageDE lage, bool ggfGetBenutzerBezeichnung)
        {
            byte einbaureihenfolge = Grundbew.Einbaureihenfolge((int)lage);
            Melmeren.Bool mitQuerlage = LagenMgr.QuerrichtungsBewehrungsobjekteIsEingeschaltet(lage).ToBool();
            if (ggfGetBenutzerBezeichnung)
            {
                Melmeren.Bool3states IsPraefix;
                string bezeichnung = EinbauLagenbezeichnungSelektion(einbaureihenfolge, new ValueTuple<Lagen<Melmeren.Zeichenfolge>, bool>(Gl.AktuellesProjekt.BenutzerEinbaubezeichnungen, Gl.AktuellesProjekt.BenutzerEinbaubezeichnungIsPraefix), out IsPraefix, defaultreturnToString: false, mitQuerlage);
                if (bezeichnung.Length > 0)
                {
                    return bezeichnung;
                }
            }
            // The sum is cast to byte before it is passed on.
            return Melmeren.BamLage.Einbau.Notation((byte)(einbaureihenfolge + OffsetAufLageneinbaureihenfolge), Typ.HasFlag(MelmerenArten.WANDFELDER), mitQuerlage.IsTrue(), "");
        }

        /// <summary>
        /// Turns the two-letter tag into a layer. "None" or "all" map to the entry at index 1, and
        /// every other layer maps to its own index.
        /// </summary>
        internal BamLageGrundbewParams GetGrundbew(string lage2CharsEnTag)
        {
            Lage2CharsEN lage = Melmeren.BamLage.GetLage2CharsEN(lage2CharsEnTag.AsSpan());
            if (Melmeren.BamLage.IsKeineOrAlle(lage))
            {
                return Grundbew[1];
            }
            return Grundbew[(int)lage];
        }

        /// <summary>
        /// The layer and its cross-direction layer are changed together through SetGanzaussen. When
        /// writeXML is set, both entries are written into the file found through the tree view, and
        /// the file is saved.
        /// </summary>
        public void SetGanzAussen(bool ganzAussen, Lage2CharsEN lage, bool writeXML = false)
        {
            int lagenIndex = (int)lage;
            int querLagenIndex = (int)Melmeren.BamLage.QuerRichtung(lage);
            BamLageGrundbewParams grundbew = Grundbew[lagenIndex];
            BamLageGrundbewParams querGrundbew = Grundbew[querLagenIndex];
            grundbew.SetGanzaussen(ganzAussen, ref querGrundbew);
            if (writeXML)
            {
                var (xmlDocument, xmlDateipfad) = GetDoc();
                grundbew.SchreibInXml(xmlDocument);
                querGrundbew.SchreibInXml(xmlDocument);
                xmlDocument.Save(xmlDateipfad);
            }
        }

        public byte EinbauLageIndex(LageDE lage)
        {
            byte offset;
            return EinbauLageIndex(lage, out offset);
        }

        public Bewehrungslage<byte> Einbaulage(LageDE lage)
        {
            byte offset;
            return new Bewehrungslage<byte>((LaufendeNr<byte>)EinbauLageIndex(lage, out offset), offset);
        }

        /// <summary>
        /// The rank comes from the layer's base reinforcement. The offset is the component-wide
        /// offset, returned separately.
        /// </summary>
        public byte EinbauLageIndex(LageDE lage, out byte offset)
        {
            offset = OffsetAufLageneinbaureihenfolge;
            return Grundbew.Einbaureihenfolge((int)lage);
        }

        /// <summary>
        /// Returns an empty document when the file does not exist. The second item is the XML file
        /// path taken from the tree view.
        /// </summary>
        public static (XmlDocument xmlDocument, string xmlOrdnerpfad) GetDoc(TreeNode node = null)
        {
            string dateipfad = DateipfadXML_AusBaumstruktur(node);
            XmlDocument xmlDocument = new XmlDocument();
            if (File.Exists(dateipfad))
            {
                xmlDocument.Load(dateipfad);
            }
            return (xmlDocument: xmlDocument, xmlOrdnerpfad: dateipfad);
        }

        internal static string Lagenordnerpfad(ReadOnlySpan<char> bauteilordnerpfad, LageDE lage)
        {
            return SystempfadMgr.Combine(bauteilordnerpfad, LagenMgr.Ordnername(lage).AsSpan());
        }

        /// <summary>
        /// The XML path of the component node found from the given start node, or null when there
        /// is no component node.
        /// </summary>
        internal static string DateipfadXML_AusBaumstruktur(TreeNode zielstammessuchanfang = null)
        {
            return BaumansichtMgr.Bauteilknoten(zielstammessuchanfang)?.Tag.ToString();
        }

        /// <summary>
        /// The CAD file is expected in the same folder as the component XML. Null when no component
        /// node is found.
        /// </summary>
        public static string KnotenDateipfadCAD(TreeNode node = null)
        {
            string dateipfadXML = DateipfadXML_AusBaumstruktur(node);
            if (dateipfadXML == null)
            {
                return null;
            }
            return SystempfadMgr.Combine(Path.GetDirectoryName(dateipfadXML.AsSpan()), DateinameCAD.AsSpan());
        }

        public string GetBearbeiterOrPCuser()
        {
            return BearbeiterKontrolliert(Bearbeiter);
        }

        /// <summary>
        /// Falls back to the Windows user name, and then to "un", and cuts the result to maxStrLen
        /// characters. For example, "abcdefghijkl" becomes "abcdefghij" with the default of 10.
        /// </summary>
        public static string BearbeiterKontrolliert(string bearbeiter, int maxStrLen = 10)
        {
            string name = (!String_.IsNullOrEmpty(bearbeiter) ? bearbeiter : SystemInformation.UserName);
            if (String_.IsNullOrEmpty(name))
            {
                name = "un";
            }
            if (name.Length <= maxStrLen)
            {
                return name;
            }
            return name.Substring(0, maxStrLen);
        }

        /// <summary>
        /// Layer 0's extended properties act as a store for values like the field offset, kept in
        /// the drawing between calls.
        /// </summary>
        public static TNumber GetLayer0XPropZahl<TNumber>(string name, TNumber defaultreturn) where TNumber : IFloatingPoint<TNumber>
        {
            return LayerMgr.Layer_0().XPropZahl(name, defaultreturn);
        }

        public static double GetLayer0XPropDBL(string name, double defaultreturn)
        {
            return LayerMgr.Layer_0().GetXPropDBL(name, defaultreturn);
        }

        public static void SetLayer0XPropDBL(string name, double value)
        {
            LayerMgr.Layer_0().SetXPropDBL(name, value);
        }

        public static void SetzeLayer0XPropZahl<TNumber>(string name, TNumber value) where TNumber : IFloatingPoint<TNumber>
        {
            LayerMgr.Layer_0().SetXPropZahl(name, value);
        }

        /// <summary>
        /// The prompt is preset with the stored offset, or with the unit-dependent default when
        /// none is stored. A NaN result is returned without storing, so only an entered number
        /// replaces the stored offset.
        /// </summary>
        public static double BenutzerBewehrungsfeldoffset(vdDocument doc, string prompt, double defaultreturn = double.NaN)
        {
            double benutzerZahl = doc.GetBenutzerZahl(Zahlen_.ToStringEN(GetLayer0XPropDBL("offset", DefaultBewFeldOffset(doc.IsInImperialUnits()))), prompt, defaultreturn);
            if (!double.IsNaN(benutzerZahl))
            {
                SetLayer0XPropDBL("offset", benutzerZahl);
            }
            return benutzerZahl;
        }

        public static float Layer0XPropBewFeldOffset(float defaultreturn)
        {
            return GetLayer0XPropZahl("offset", defaultreturn);
        }

        /// <summary>
        /// 20 mm by default, converted to inches for imperial drawings.
        /// </summary>
        internal static float DefaultBewFeldOffset(bool imperial, [ConstantExpected] float defaultMM = 20f)
        {
            if (!imperial)
            {
                return defaultMM;
            }
            return defaultMM * Einheiten.FLT_FactorMmToIn;
        }

        public string GetRevisionsindex(int iLage, string defaultreturn = "", bool nurBeiGleicheIndexeDerEinzellagen = false)
        {
            return ((IBauteildaten)this).GetRevisionsindex(iLage, defaultreturn, "", nurBeiGleicheIndexeDerEinzellagen);
        }

        /// <summary>
        /// Thick bar lines use line weight LW_35. Otherwise an empty Optional is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal Microsoft.CodeAnalysis.Optional<VdConstLineWeight> Stablinienstaerke()
        {
            if (!DickeStablinie)
            {
                return default(Microsoft.CodeAnalysis.Optional<VdConstLineWeight>);
            }
            return new Microsoft.CodeAnalysis.Optional<VdConstLineWeight>(VdConstLineWeight.LW_35);
        }

        /// <summary>
        /// True only when the user answers Yes. Yes is the default button.
        /// </summary>
        internal static bool JaNeinFrage(string frage, string titel)
        {
            return Melmeren.MsgBox.Ask(frage, titel, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes;
        }

        /// <summary>
        /// With a null component, a new one is created and read from the folder when its file
        /// exists. The names are then set, and the full name goes into NGB as well. A missing file
        /// returns the given flag without writing. Otherwise the folder path is set and the file is
        /// written. For a component passed in, the file is checked after the names are set.
        /// </summary>
        internal static bool BauteilbeschreibungAktualisieren(ref BamBauteil bauteil, string newfoldername, string newBtFolderPath, string bauteilvollname, string projektbez, string projektvollname, bool defaultreturnBeimDateiNichtvorhandensein = true)
        {
            string pfad = Path.Combine(newBtFolderPath, BamBauteil.Dateiname);
            Melmeren.Bool3states dateiVorhanden = Melmeren.Bool3states.Unknown;
            if (bauteil == null)
            {
                dateiVorhanden = File.Exists(pfad).ToBool3states();
                bauteil = new BamBauteil();
                if (dateiVorhanden == Melmeren.Bool3states.True)
                {
                    bauteil.Dateilesen(pfad, false);
                }
            }
            bauteil.Stockwerk = newfoldername;
            bauteil.Projektbez = projektbez;
            bauteil.Projektvollname = projektvollname;
            bauteil.Vollname = (bauteil.NGB.Bauteilvollname = bauteilvollname);
            if (dateiVorhanden == Melmeren.Bool3states.Unknown)
            {
                dateiVorhanden = File.Exists(pfad).ToBool3states();
            }
            if (dateiVorhanden == Melmeren.Bool3states.False)
            {
                return defaultreturnBeimDateiNichtvorhandensein;
            }
            bauteil.OrdnerPfad = newBtFolderPath;
            return bauteil.Dateischreiben(pfad);
        }

        /// <summary>
        /// Rewrites the mat files under the new folder for the given component, following the same
        /// steps as the local function in UpdateBT.
        /// </summary>
        internal static void TeppichdateienAktualisieren(BamBauteil bauteil, string newBtFolderPath)
        {
            List<string> files = newBtFolderPath.GetFiles(BamTeppich.DateiSuchmuster, 1, "BamBackup");
            if (!CollectionExts.IsNullOrEmpty(files))
            {
                using Temporalmutation<BamBauteil> temporalmutation = new Temporalmutation<BamBauteil>(ref BamGlo.Bauteil, bauteil);
                foreach (string dateipfadTEP in files)
                {
                    if (dateipfadTEP.Contains("BamBackup"))
                    {
                        continue;
                    }
                    BamTeppich bamTeppich = new BamTeppich(dateipfadTEP);
                    if (bamTeppich != null && Melmeren.MsgBox.GgfMelden(SystempfadMgr.DeleteFile(dateipfadTEP), false, null))
                    {
                        string ordnerpfadTEP = Path.GetDirectoryName(dateipfadTEP);
                        bamTeppich.Bauteilbez = bauteil.Bez;
                        bamTeppich.Projektbez = bauteil.Projektbez;
                        bamTeppich.Bez = new Teppichbezeichnung(bamTeppich.LfdNr, bamTeppich.Bauteilbez, (byte)bamTeppich.LageEinbaurangstelle, bamTeppich.OffsetLageEinbaurangstelle).ToString();
                        bamTeppich.Dateischreiben(ordnerpfadTEP, false, Melmeren.BamTeppich.Dateiname(bamTeppich.Bez, bauteil.Projektbez));
                    }
                }
            }
        }

        /// <summary>
        /// Finds the project node in the tree view and returns its folder. Null is returned, after
        /// a message, when there is no node or the folder does not exist.
        /// </summary>
        internal static string ZielProjektordnerpfad(out TreeNode projektknoten, out Project project)
        {
            projektknoten = BaumansichtMgr.Projektknoten();
            project = null;
            if (projektknoten == null)
            {
                Melmeren.MsgBox.Inform("Error in " + nameof(BauteilordnerKopieren) + "." + Environment.NewLine + BamSprache.Uebersetzung(1528, "Knoten") + " = null!", BamSprache.Uebersetzung(1841, "Baumansicht"));
                return null;
            }
            string projektdateipfad = BaumansichtMgr.KnotenDateipfadXML(projektknoten);
            string projektordnerpfad = Path.GetDirectoryName(projektdateipfad);
            if (String_.IsNullOrEmpty(projektordnerpfad) || !Directory.Exists(projektordnerpfad))
            {
                Melmeren.MsgBox.InformError(SprachenMgr.X_NichtgefundenBitteEingabeAndern(SprachenMgr.Projekt()), null);
                return null;
            }
            // The project is loaded only when its XML file exists. Otherwise project stays null,
            // and callers skip checks that need it.
            if (File.Exists(projektdateipfad))
            {
                project = new Project(projektdateipfad.ToZeichenfolge(), false);
            }
            return projektordnerpfad;
        }

        /// <summary>
        /// The error-level Obsolete attribute on the parameterless constructor makes any new
        /// XmlKnotennamen() fail to compile.
        /// </summary>
        internal struct XmlKnotennamen
        {
            [Obsolete("Konstruktor von static struct ist ungültig", true)]
            public XmlKnotennamen()
            {
            }
        }

        /// <summary>
        /// As with XmlKnotennamen, new XmlAttributnamen() does not compile.
        /// </summary>
        internal struct XmlAttributnamen
        {
            [Obsolete("Konstruktor von static struct ist ungültig", true)]
            public XmlAttributnamen()
            {
            }
        }
    }
}
