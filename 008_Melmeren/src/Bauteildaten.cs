/*
 * Holds a component's identification, project names, thickness, upper elevation and contact
 * addresses, and copies them into clones or project objects. Dicke rounds on every set, and
 * HkoteUK derives the lower elevation as HkoteOK minus Dicke. SetzePxmlOrderAus fills the fields
 * from the Order element of a PXML document and reads four contacts in turn through one shared,
 * advancing index. UebertragenAn(BauteilDaten) shares the Addr reference, so Clone replaces it
 * afterwards with the result of Addr.Clone().
 */
using System;
using System.Xml;
using static Melmeren.BamPXML;

namespace Melmeren
{
    public class BauteilDaten : ICloneable<BauteilDaten>
    {
        /// <summary>
        /// Backing field for Dicke, set only through its setter, which passes every value through
        /// Gerundet(2).
        /// </summary>
        private float nl;
        public double HkoteOK;
        public string Projektvollname, Projektbez;
        public MelmerenArten Typ;
        public string Bearbeiter;
        public Baubeteiligtenkontaktinfo Addr;

        public virtual string Bez { get; set; }
        public string Vollname { get; set; }
        public float Dicke
        {
            get => nl;
            set => nl = value.Gerundet(2);
        }
        /// <summary>
        /// Lower elevation follows the upper one, e.g. HkoteOK 12.50 with Dicke 0.25 gives 12.25.
        /// </summary>
        public double HkoteUK => HkoteOK - Dicke;
        public const byte AllerMindestduennedicke = 32;
        public const byte Mindestdicke = 69;
        public BauteilDaten()
        {
            Addr = new Baubeteiligtenkontaktinfo(string.Empty);
            Bearbeiter = string.Empty;
        }
        public BauteilDaten(string vollname, float dicke, string kurzbezeichnung, MelmerenArten typ,
                            Baubeteiligtenkontaktinfo adressen = null, string bearbeiter = "")
        {
            Vollname = vollname;
            Typ = typ;
            Dicke = dicke;
            Bez = kurzbezeichnung;
            // A null adressen gets an empty contact object, as in the parameterless constructor. Clone
            // and SetzePxmlOrderAus dereference it.
            Addr = adressen ?? new Baubeteiligtenkontaktinfo(string.Empty);
            Bearbeiter = bearbeiter;
        }

        public BauteilDaten Clone()
        {
            var R = new BauteilDaten();
            UebertragenAn(R);
            // UebertragenAn only copied the Addr reference, so this replaces it with the result of
            // Addr.Clone().
            R.Addr = Addr.Clone();
            return R;
        }
        internal static float HoehenkoteUK(PlattenbezogenesMasz<float, float> hkoteOKbezug) => BamLage.Seitenwechselmasz(hkoteOKbezug);
        /// <summary>
        /// Upper elevation is the reference measure plus the thickness, e.g. Bezugsmasz 3.00 and
        /// Dicke 0.20 give 3.20.
        /// </summary>
        internal static float HoehenkoteOK(PlattenbezogenesMasz<float, float> hkoteUKbezug) => hkoteUKbezug.Bezugsmasz + hkoteUKbezug.Dicke;
        public void UebertragenAn(BauteilDaten ziel)
        {
            ziel.Bez = Bez;
            ziel.Vollname = Vollname;
            ziel.Projektbez = Projektbez;
            ziel.Projektvollname = Projektvollname;
            ziel.Dicke = Dicke;
            ziel.HkoteOK = HkoteOK;
            ziel.Typ = Typ;
            ziel.Bearbeiter = Bearbeiter;
            ziel.Addr = Addr;
        }
        public BamProjekt ProjektDaten(Teppichdaten tep = null)
        {
            BamProjekt R = new(default(Bool3states));
            // R is a BamProjekt, so the BamProjekt overload is chosen and only the project names
            // and addresses are copied, after which tep, if given, adds its own data.
            UebertragenAn(R);
            tep?.UebertragenAns(R);
            return R;
        }
        public void UebertragenAn(BamProjekt ziel)
        {
            // Project names go into the target's Bez and Vollname; the component's own Bez and
            // Vollname are not passed, and Addr is shared by reference.
            ziel.Bez = Projektbez;
            ziel.Vollname = Projektvollname;
            ziel.Addresses = Addr;
        }

        public Beschreibungssatz<string> Beschreibung() => new(Bez, Vollname);
        public Beschreibungssatz<string> Projektbeschreibung() => new(Projektbez, Projektvollname);
        internal XmlNode SetzePxmlOrderAus(XmlDocument PXML_Document, out string bearbeiter)
        {
            var order = PXML_Document.Root().GetChildNode("Order");
            Projektbez = order.GetChildNode("OrderNo").InnerTxt();
            Vollname = order.GetChildNode("Component").InnerTxt();
            // The author goes to the out parameter only; the Bearbeiter field stays unchanged
            // here.
            bearbeiter = order.GetChildNode("DrawingAuthor").InnerTxt();
            Bez = order.GetChildNode("DrawingNo").InnerTxt();
            Projektvollname = order.GetChildNode("GenericOrderInfo01").InnerTxt();
            // Each KontaktLesen call advances iStart by four, so the call order fixes which node
            // names each contact reads: starting at s, Baustelle reads s to s+3, Besteller s+4 to
            // s+7, and so on.
            int iStart = (int)BamPXML.AdressbereichInGenericOrderInfo.Start;
            KontaktLesen(order, Addr.Baustelle, ref iStart);
            KontaktLesen(order, Addr.Besteller, ref iStart);
            KontaktLesen(order, Addr.Produzent, ref iStart);
            KontaktLesen(order, Addr.Planner, ref iStart);
            return order;
        }
        /// <summary>
        /// Reads Name1, Strasse, PLZ and Ort from four consecutive entries of
        /// GenericOrderInfo_Nodename0bis20, advancing the caller's index by four.
        /// </summary>
        internal static void KontaktLesen(XmlNode quelle, Kontaktdaten ziel, ref int iStart)
        {
            ziel.Name1 = quelle.GetChildNode(GenericOrderInfo_Nodename0bis20[iStart++]).InnerTxt();
            ziel.Strasse = quelle.GetChildNode(GenericOrderInfo_Nodename0bis20[iStart++]).InnerTxt();
            ziel.PLZ = quelle.GetChildNode(GenericOrderInfo_Nodename0bis20[iStart++]).InnerTxt();
            ziel.Ort = quelle.GetChildNode(GenericOrderInfo_Nodename0bis20[iStart++]).InnerTxt();
        }
    }
}
