/*
 * Reads and writes the per-layer reinforcement settings of a component's XML file, where each
 * layer is an "Rf" element found by its "id" attribute or by its position under /XML. SchreibInXml
 * and LiesAusXml are counterparts: both store the "outer" flag of two layers on the node of the
 * cross-direction layer, inverted. Lageknoten finds (and optionally creates) the node both of them
 * work on. The positional helpers instead load the file named by the selected component-tree node
 * on every call.
 */
using Melmeren;
using System;
using System.Xml;

namespace ZalbeVel
{
    public static partial class BamLageGrundbewParamsExts
    {
        internal static void SchreibePlanrevisionsstandInXml(Lagen<Beschreibungssatz<string>> revisionsstati, XmlDocument doc, string dateipfad)
        {
            // The loop starts at 1, so entry 0 of the revision states is never written; layers
            // with no matching Rf node are skipped without notice.
            for (int j = 1; j < revisionsstati.Length; j++)
            {
                var lage = (Lage2CharsEN)j;
                var lageKnoten = Lageknoten(doc, lage);
                if (lageKnoten != null)
                {
                    var stand = revisionsstati[j];
                    lageKnoten.SetOrCreateAppendAttribute("planindex", stand.Kenner);
                    lageKnoten.SetOrCreateAppendAttribute("plannote", stand.Beschreibung);
                }
            }
            // The document is saved to the path even when no layer node was found.
            doc.Save(dateipfad);
        }


        public static XmlNode SchreibInXml(this BamLageGrundbewParams bew, XmlDocument doc)
        {
            // The true flag asks for the Rf node to be created if missing, so the attribute writes
            // below have a node to work on.
            var bewNode = Lageknoten(doc, bew.Lage, true);

            bewNode.SetOrCreateAppendAttribute("dist", bew.Stababstand.ToStringEN());
            bewNode.SetOrCreateAppendAttribute("diam", bew.Dmsr.ToStringEN());
            bewNode.SetOrCreateAppendAttribute("isauto", bew.Stosslaenge.NachBerechnung.ToBinaryNumStr());
            // Invariant culture keeps the decimal separator a period whatever the machine's
            // locale, e.g. 612.5 and not 612,5.
            bewNode.SetOrCreateAppendAttribute("overlap", bew.Stosslaenge.Wert.ToString(System.Globalization.CultureInfo.InvariantCulture));
            bool ganzaussen = bew.Ganzaussen;
            var lageGa = bew.Lage;
            var node = bewNode;
            // For these layers the flag is stored inverted on the cross-direction layer's node,
            // and the layer's own node gets no "outher" attribute; e.g. Ganzaussen true writes
            // false on the cross node.
            if (bew.Lage.IsXSI())
            {
                lageGa = lageGa.QuerRichtung();
                node = Lageknoten(doc, lageGa, true);
                ganzaussen = !ganzaussen;
            }
            node.SetOrCreateAppendAttribute(XmlAttributnamen.Ganzaussen, ganzaussen.ToBinaryNumStr());
            return bewNode;
        }


        public static FileMgmtErrorCode LiesAusXml(this BamLageGrundbewParams bew, XmlDocument doc, Lage2CharsEN lage2CharEN, out RichtZwillingXtrueOR_Mgr lageKopieren, out (int NachkommaSt, string NachkommaVonPfad, bool LaengeFuerPos) nbbPositionierung, out XmlNode rfNode)
        {
            // All out values get defaults first, because they must be assigned before any return,
            // including the early not-found return.
            rfNode = Lageknoten(doc, lage2CharEN);
            lageKopieren = new RichtZwillingXtrueOR_Mgr(lage2CharEN.Richtung());
            nbbPositionierung = NichtBamBewEinerLage.DefaultPositionierungsbasis;

            if (rfNode == null)
            {
                // On failure only the bar size is reset to 0; the other properties keep their
                // previous values.
                bew.Stabgroesse = new Rundstahlmasz(0);
                return FileMgmtErrorCode.XmlNodeNotFound;
            }

            // Defaults used when an attribute is absent: diameter 10, spacing 150, automatic lap
            // true, lap length 600.
            bew.Stabgroesse = XmlMgr.ReadRebar(rfNode, "diam", new Rundstahlmasz(10f));
            bew.Stababstand = (Verlegeabstand)XmlMgr.ReadAttributezahl<double>(rfNode, "dist", 150d);
            bew.Stosslaenge = new Zahlwertangabe<float>(XmlMgr.ReadBool(rfNode, XmlAttributnamen.AutoStosslaenge, true), XmlMgr.ReadAttributezahl<float>(rfNode, "overlap", 600f));

            // Mo and Sm read the flag from the cross-direction node and invert it, undoing the
            // inversion SchreibInXml applies to IsXSI layers; a stored false reads back as true.
            if (lage2CharEN == Lage2CharsEN.Mo || lage2CharEN == Lage2CharsEN.Sm)
            {
                var querLageNode = Lageknoten(doc, lage2CharEN.QuerRichtung());
                if (querLageNode == null)
                {
                    // Reached after diameter, spacing and lap were already overwritten from the
                    // node, so only the bar size is reset here.
                    bew.Stabgroesse = new Rundstahlmasz(0);
                    return FileMgmtErrorCode.XmlNodeNotFound;
                }

                bew.SetGanzaussen(!XmlMgr.ReadBool(querLageNode, XmlAttributnamen.Ganzaussen));
            }
            else
            {
                bew.SetGanzaussen(XmlMgr.ReadBool(rfNode, XmlAttributnamen.Ganzaussen));
            }

            // Replaces the direction-only default with a manager that also carries the copy flag
            // read from the node and whether the layer is a bottom layer.
            lageKopieren = new RichtZwillingXtrueOR_Mgr(XmlMgr.ReadBool(rfNode, XmlAttributnamen.BewehrungslageKopieren), lage2CharEN.Richtung(), lage2CharEN.IsUnten());

            // Each component falls back to the matching component of the default positioning basis
            // when its attribute is missing.
            nbbPositionierung = (
                XmlMgr.ReadAttributenummer<int>(rfNode, XmlAttributnamen.StabpositionenstartnrNBB, NichtBamBewEinerLage.DefaultPositionierungsbasis.NachkommaSt),
                XmlExts.GetAttributwert(rfNode, XmlAttributnamen.StabpositionendateipfadNBB, NichtBamBewEinerLage.DefaultPositionierungsbasis.NachkommaVonPfad),
                 XmlMgr.ReadBool(rfNode, XmlAttributnamen.ZurPositionierungNachLaengeSortierenNBB, NichtBamBewEinerLage.DefaultPositionierungsbasis.LaengeFuerPos)
                );
            return FileMgmtErrorCode.None;
        }
        public static FileMgmtErrorCode LiesAusXml(this BamLageGrundbewParams bew, XmlDocument doc, Lage2CharsEN lage2CharEN, out RichtZwillingXtrueOR_Mgr lageKopieren, out (int NachkommaSt, string NachkommaVonPfad, bool LaengeFuerPos) nbbPositionierung)
        { return LiesAusXml(bew, doc, lage2CharEN, out lageKopieren, out nbbPositionierung, out _); }

        /// <summary>
        /// Loads the file whose path is the Tag of the selected component node, again on every
        /// call, and picks the Rf element by position ((int)lage - 1), not by id; returns null when
        /// no component node is selected.
        /// </summary>
        public static XmlNode ReadXmlNodeOf(Lage2CharsEN lage)
        {
            var bauteilKnoten = BaumansichtMgr.Bauteilknoten();
            if (bauteilKnoten == null) return null;
            XmlDocument doc = new XmlDocument();
            doc.Load(bauteilKnoten.Tag.ToString());
            var rfs = doc.SelectNodes("/XML/Rf");
            return rfs[(int)lage - 1];
        }

        /// <summary>
        /// Matches the Rf element whose "id" equals the layer's string form, so the element order
        /// in the file does not matter here.
        /// </summary>
        public static XmlNode Lageknoten(XmlDocument doc, Lage2CharsEN lage2CharEN)
        { return doc.Root().Nachkommensuche("Rf", (byte)XmlNodeType.Element, ("id", lage2CharEN.ToStr())); }
        public static XmlNode Lageknoten(XmlDocument doc, Lage2CharsEN lage2CharEN, bool erstellenFallsnichtvorhanden)
        { return doc.Root().Nachkommensuche("Rf", (byte)XmlNodeType.Element, ("id", lage2CharEN.ToStr()), erstellenFallsnichtvorhanden); }
        public static XmlAttribute Attributsuche(XmlDocument doc, Lage2CharsEN lage, string attributname)
        {
            var rfs = doc.SelectNodes("/XML/Rf");
            // This is a positional lookup like ReadXmlNodeOf; the XmlNodeList indexer gives null
            // past the last element, which the null check below handles.
            var rf = rfs[(int)lage - 1];
            return rf == null ? null : rf.Attributes.Attributsuche(attributname);
        }
        public static string Attributwert(this Lage2CharsEN lage, string attributname, string defaultreturn = "0")
        {
            var node = ReadXmlNodeOf(lage);
            // The default, "0" unless given, is returned when no node is found, and it is also
            // passed on to the attribute search.
            return node == null ? defaultreturn : node.Attributes.Attributwertsuche(attributname.AsSpan(), defaultreturn);
        }

        /// <summary>
        /// Holds attribute names shared by reading and writing; "isauto" is also written as a
        /// literal in SchreibInXml, so the two spellings must stay equal.
        /// </summary>
        internal struct XmlAttributnamen
        {
            public const string Ganzaussen = "outher";
            public const string AutoStosslaenge = "isauto";
            public const string BewehrungslageKopieren = "lageKopieren";
            public const string StabpositionenstartnrNBB = "nbbstartpos";
            public const string StabpositionendateipfadNBB = "nbbposPfad";
            public const string ZurPositionierungNachLaengeSortierenNBB = "sortnbblenFuerPos";

            /// <summary>
            /// With the error flag set to true, any explicit call of this constructor fails to
            /// compile.
            /// </summary>
            [Obsolete("Konstruktor von static struct ist ungültig", true)]
            public XmlAttributnamen() { }
        }
    }
}
