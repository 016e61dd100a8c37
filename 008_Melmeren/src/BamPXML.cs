/*
 * Reads and writes PXML, an XML format in which a DocInfo and an Order hold Product nodes, each
 * Product has Slab nodes, and each Slab has band Outline elements and a Steel node of Bar
 * elements. The reading overloads load a document and fill BauteilDaten from the Order. Then, for
 * each Product read, they fill Teppichdaten from ElementNo, TotalThickness, the placement and the
 * Slab contents, and any exception becomes an Aufgabenbericht instead of being thrown. The writing
 * methods follow a fixed order: DateischreibenStarten builds DocInfo and Order, a Product node is
 * created, CreateSlabNode_Fill__AddBands fills a Slab with weight, generic infos and band
 * outlines, and CreateSteelNode_AddBars adds one Bar per rod. Finally DateischreibenFertigen nests
 * Steel, Slab, Product and Order under the root and saves the file. Every element these methods
 * create is placed in NamespaceURI.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;

namespace Melmeren;

/// <summary>
/// Lesen der PXML-Datei aller verschiedenen Inhalte:<br/>
/// <c><see cref="BamProjekt"/></c> ⊇ <c><see cref="BamTeppich"/></c> ⊇ <c><see cref="BamStabgruppe"/></c>
/// ⊇ <c><see cref="Stab3D"/></c><br/><br/>
/// Da jeder Datensatz alles enthält. Aber es wird auch nur ein Bedarf je Funktion abgebildet, um Speicher für nicht verwendete Felder zu beschränken.
/// </summary>
public static partial class BamPXML
{
    #region Öffentliche Felder
    /// <summary>
    /// Dateiendung für XML-Dateien: <c>".pxml"</c>
    /// </summary>
    public const string Dateiendung = ".pxml";
    /// <summary>
    /// Datei-Suchmuster: <c>"*.pxml"</c>
    /// </summary>
    public const string Dateisuchmuster = "*" + Dateiendung;
    /// <inheritdoc cref="Dateien_.Dateiauswahlfilterdatei(string, string)"/>
    public const string Dateiauswahlfilter = "PXML (*" + Dateiendung + ")|" + Dateisuchmuster;
    /// <summary>
    /// Kennzeichen zur Erstellung von Loose Bars: <c>"LooseBars"</c> (ohne Dateiendung)
    /// </summary>
    public const string DateinamekennerNBB = "LooseBars";
    /// <summary>
    /// Anzahl der Teppichabmessungen und -massen: <c>6</c>
    /// </summary>
    public const byte AnzahlTeppichAbmUndMassen = 6;
    /// <summary>
    /// Nachkommastellen für Massen: <c>2</c>
    /// </summary>
    public const byte MassenNkommastellen = 2;
    #endregion öffentliche Felder
    #region private Felder
    /// <summary>
    /// Offset, wenn <c><see cref="BamTeppich.RollenstuetzteilStabdmsr"/> <see cref="StabDmsr.IstAbsentOderInstanzOhneWert"/></c>.
    /// </summary>
    private const double DefaultungueltigesRollenschwerptOffset = 0;
    /// <summary>
    /// URI für das Namepace + PXML-Dateikennung.
    /// </summary>
    public const string NamespaceURI = "http://progress-m.com/ProgressXML/Version1";
    #endregion private Felder
    #region allgemeine Projekt-Informationen
    /// <summary>
    /// Kennung für MELMEREN-Teppiche: <c>"mesh"</c>.
    /// </summary>
    public const string ModulkennerMELMEREN = "mesh";
    /// <summary>
    /// Kennung für Proxy-Teppiche (NBB): <c>"none"</c>.
    /// </summary>
    public const string ModulkennerNBB = "none";
    #endregion allgemeine Projekt-Informationen
    /// <summary>
    /// Datenversion von PXML: <c>1.3</c>
    /// </summary>
    public static Versionszahl Datenversion => new(1.3f);

    #region allgemeine Projekt-Infos und Indizierung GenericOrderInfo
    /// <summary>
    /// Setzt <paramref name="prefix"/> und die mit <paramref name="numformat"/> formatierte Zahl zusammen.
    /// </summary>
    /// <param name="instanz">Ganzzahl, deren interne Darstellung umgewandelt wird.</param>
    private static string IntToString(int instanz, string prefix, string numformat)
        => prefix + instanz.ToString(numformat);

    /// <summary>
    /// 0-indiziert. Sammlung der erwarteten Elementebezeichnungen <i>GenericOrderInfos</i> gemäß der eingesetzten Datenversion:<br/>
    /// <c>{"GenericOrderInfo00", "GenericOrderInfo01", "GenericOrderInfo02", "GenericOrderInfo03", "GenericOrderInfo04", "GenericOrderInfo05",
    ///  "GenericOrderInfo06", "GenericOrderInfo07", "GenericOrderInfo08", "GenericOrderInfo09", "GenericOrderInfo10", "GenericOrderInfo11",
    ///  "GenericOrderInfo12", "GenericOrderInfo13", "GenericOrderInfo14", "GenericOrderInfo15", "GenericOrderInfo16", "GenericOrderInfo17",
    ///  "GenericOrderInfo18", "GenericOrderInfo19", "GenericOrderInfo20"}</c>
    /// </summary>
    internal static ReadOnlyCollection<string> GenericOrderInfo_Nodename0bis20 { get; } =
        Zahlen_.Range<int>((0, 20), 1).Select_(e => IntToString(e, "GenericOrderInfo", "00")).AsReadOnly();

    /// <summary>
    /// Welche <see cref="Index"/> wo im pxml Order-<br/>
    /// <see cref="GenericOrderInfo_Nodename0bis20"/> belegt sind:<br/>
    /// Indizes 5 bis 15 = <c>11 nacheinander</c> (am Ende nicht inklusiv)
    /// </summary>
    internal static Indexoffset AdressbereichInGenericOrderInfo => new(5, 16);
    #endregion allgemeine Projekt-Infos
    #region Dateien öffnen
    /// <inheritdoc cref="Dateilesen(XmlDocument, out List{Stab3D}, out List{ValueTuple{float, float, float}}, out Teppichdaten, out BauteilDaten, bool)"/>
    public static Aufgabenbericht Dateilesen(
        string dateipfad,
        out List<Stab3D> staebe, out List<(float, float, float)> rotationen, out Teppichdaten elem, out BauteilDaten bauteilData,
        bool staebeAusWeitereSlabsSammeln = false)
    {
        // The load happens before any try block, so an unreadable or missing file throws out of
        // this overload. Only the XmlDocument overload turns exceptions into a report.
        XmlDocument doc = new();
        doc.Load(dateipfad);
        // Delegates the whole parse to the XmlDocument overload, passing the flag for extra Slabs
        // through unchanged.
        return Dateilesen(doc, out staebe, out rotationen, out elem, out bauteilData, staebeAusWeitereSlabsSammeln);
    }

    /// <summary>
    /// Liest die Datei bis ausschl. <c><see cref="BamStabgruppe"/></c> allein.<br/>
    /// Sortiert alle <c>p3:Product-Element</c>s als <c><paramref name="elem"/></c>,
    /// <c><paramref name="rebars"/></c> und generell <c><paramref name="bauteilData"/></c> in die Out-Parameter.<br/>
    /// Relevant ist hierbei das erste <c>Slab</c>-Element pro <c>Product</c>-Node.
    /// </summary>
    public static Aufgabenbericht Dateilesen(
        XmlDocument doc,
        out List<Stab3D> rebars, out List<(float, float, float)> rotationen, out Teppichdaten elem, out BauteilDaten bauteilData,
        bool staebeAusWeitereSlabsSammeln = false)
    {
        // All out parameters are assigned before the try block, so a caller still gets empty lists
        // and default objects when the catch returns an exception report.
        rebars = [];
        rotationen = [];
        elem = new(0, default);
        bauteilData = new();
        try
        {
            // SetzePxmlOrderAus fills bauteilData from the Order and returns the Order node. The
            // editor name read there is written directly into elem.Bearbeiter.
            var order = bauteilData.SetzePxmlOrderAus(doc, out elem.Bearbeiter);
            // This overload takes only the first Product child of the Order. The list-returning
            // overload loops over all of them.
            XmlNode productInOrder = order.GetChildNode("Product")!;
            elem.LfdNr = productInOrder.GetChildNode("ElementNo")!.InnerTxt().ParseGanzzahl(-1);
            // The component thickness comes from this single Product's TotalThickness and is
            // parsed as float.
            bauteilData.Dicke = productInOrder.GetChildNode("TotalThickness")!.InnerTxt().Parse<float>();
            elem.Placement = Bewehrungsplatzierung.FromPxmlProductNode(productInOrder);
            elem.SetzePxmlElementInfoAus(productInOrder);
            // The Slab read yields the bars, their rotations, the component type and a steel grade
            // label. The last argument decides whether bars from further Slabs of the same Product
            // are gathered too.
            elem.GetSetzePxmlSlab(productInOrder, out rebars, out rotationen, out bauteilData.Typ, out var stgbz, staebeAusWeitereSlabsSammeln);
            // The grade from the Slab only fills a gap: a grade already set by
            // SetzePxmlElementInfoAus is kept.
            if (String_.IsNullOrEmpty(elem.Stahlguetebez) && stgbz != null) elem.Stahlguetebez = stgbz;
            return Aufgabenbericht.Vollerfolgsbericht;
        }
        catch (Exception e) { return Aufgabenbericht.Ausnahmebericht(e, nameof(Dateilesen), doc?.BaseURI); }
    }
    /// <inheritdoc cref="Dateilesen(XmlDocument, out List{ProductPXML}, out BauteilDaten)"/>
    public static Aufgabenbericht Dateilesen(string dateipfad, out List<ProductPXML> produkte, out BauteilDaten bauteilData)
    {
        XmlDocument doc = new();
        // As in the path overload above, Load runs outside the try block, so load errors propagate
        // to the caller.
        doc.Load(dateipfad);
        return Dateilesen(doc, out produkte, out bauteilData);
    }
    /// <summary>
    /// Liest eine gesamte PXML-Datei von der von <c>p3:DocInfo</c> bis <c>Slab>*</c>.<br/>
    /// Bei <c><see href="https://example.com">NBB-Dateien</see></c> können hier auch mehere untereinander liegende Slabs vorliegen,
    /// die alle (je nach Produktart relevant) zu berücksichtigen wären.<br/>
    /// Sortiert alle <c>p3:Product-Element</c>s als <c><paramref name="elem"/></c> (als <see cref="Teppichdaten"/>-Aufzählung),
    /// <c><paramref name="rebars"/></c> (in Bündeln zur <see cref="StabDmsr"/> als <see cref="Staebe_.KomponentenStringAbkNBB"/>) und generell
    /// <c><paramref name="bauteilData"/></c> in die Out-Parameter.
    /// </summary>
    public static Aufgabenbericht Dateilesen(XmlDocument doc, out List<ProductPXML> produkte, out BauteilDaten bauteilData)
    {
        // Both out parameters get fresh, empty values before parsing, so they are defined even
        // when the catch returns a report.
        bauteilData = new();
        produkte = [];
        try
        {
            // The Order is read once. The editor name returned here is copied into every
            // Teppichdaten built below.
            var pbAuftrag = bauteilData.SetzePxmlOrderAus(doc, out var bearbeiter);
            // Each Product child of the Order becomes one ProductPXML, added in document order.
            foreach (XmlNode productInOrder in pbAuftrag.GetChildNodes("Product"))
            {
                int lfdNr = productInOrder.GetChildNode("ElementNo")!.InnerTxt().ParseGanzzahl(-1);
                // Thickness is taken only while it is still 0, so the first Product with a
                // non-zero TotalThickness decides it. Example: products with 0 and 240 give 240,
                // and products with 180 and 240 give 180.
                if (bauteilData.Dicke == 0)
                    bauteilData.Dicke = productInOrder.GetChildNode("TotalThickness")!.InnerTxt().Parse<float>();
                // This object is a per-Product template holding the fields shared by all its
                // Slabs. It is cloned below instead of being filled directly.
                Teppichdaten elem = new(0, default)
                {
                    Bearbeiter = bearbeiter,
                    LfdNr = lfdNr,
                    Placement = Bewehrungsplatzierung.FromPxmlProductNode(productInOrder),
                };
                elem.SetzePxmlElementInfoAus(productInOrder);
                // NBB files can hold several Slabs under one Product. Each of them gets its own
                // carpet entry in the same ProductPXML.
                var slabs = productInOrder.GetChildNodes("Slab");
                ProductPXML produkt = new();
                foreach (var s in slabs)
                {
                    // Cloning keeps Slab-specific values, such as outline data and mass, from
                    // leaking into the next Slab of the same Product.
                    var tep = elem.Clone();
                    // Reads the Slab up to its outlines and returns its weight, GlobalID,
                    // component type and a file reference. The Steel read on the next line needs
                    // the GlobalID and that file reference.
                    tep.SetzePxmlSlabBisOutline(s, out double masse, out var globID, out var bauteilTyp, out var brkDatei);
                    tep.SetzePxmlSteel(s, globID, out var rebars, out var brkData, brkDatei);
                    // Only proxy carpets take the Slab weight as their total mass, and only when
                    // that weight is positive. Other carpets keep whatever SetzePxmlSlabBisOutline
                    // and SetzePxmlSteel set.
                    if (tep.IsProxyteppich && masse > 0) tep.Gesamtmasse = masse;
                    // The first Slab that reports a non-default type fixes the component type.
                    // Later Slabs cannot change it.
                    if (bauteilData.Typ == default) bauteilData.Typ = bauteilTyp;

                    // Carpet, bars and file data are stored together, so index i of each
                    // collection in ProductPXML refers to the same Slab.
                    produkt.Add(tep, rebars, brkData);
                }
                produkte.Add(produkt);
            }
            return Aufgabenbericht.Vollerfolgsbericht;
        }
        catch (Exception e) { return Aufgabenbericht.Ausnahmebericht(e, nameof(Dateilesen), doc?.BaseURI); }
    }
    /// <summary>
    /// Turns the Bar children of a Steel node into Stab3D objects and fills a second list with the
    /// three rotations of each bar. Position k in both lists always belongs to the same bar.
    /// </summary>
    internal static List<Stab3D> GetBars(XmlNode steel, out List<(float, float, float)> drehgradUmAchsen)
    {
        // Capacity is sized from all child nodes, which also counts the header elements of Steel
        // that are not bars, so it may be larger than needed.
        List<Stab3D> ret = new(steel.ChildNodes.Count);
        drehgradUmAchsen = new(ret.Capacity);
        foreach (XmlNode Bar in steel.ChildNodes)
        {
            // Steel also holds Name, GenericInfo and Layer elements (see CreateSteelNode). Only
            // elements named exactly Bar are parsed.
            if (Bar.Name != "Bar") continue;
            // Coordinates and rotations start at 0 for each bar, so a Bar without an X, Y, Z or
            // RotX, RotY, RotZ element gets 0 on that axis.
            double x = 0;
            double y = 0;
            double z = 0;
            float rotx = 0;
            float roty = 0;
            float rotz = 0;
            Stab3D item = new();
            foreach (XmlNode node in Bar.ChildNodes)
            {
                switch (node.Name)
                {
                    case "Diameter":
                        // The parse result is not checked, so an unparsable diameter leaves
                        // whatever value the TryParse extension writes to d.
                        node.InnerText.TryParse(out float d);
                        item.Dmsr = d;
                        break;
                    case "X":
                        node.InnerText.TryParse(out x);
                        break;
                    case "Y":
                        node.InnerText.TryParse(out y);
                        break;
                    case "Z":
                        node.InnerText.TryParse(out z);
                        break;
                    case "RotX":
                        node.InnerText.TryParse(out rotx);
                        break;
                    case "RotY":
                        node.InnerText.TryParse(out roty);
                        break;
                    case "RotZ":
                        node.InnerText.TryParse(out rotz);
                        break;
                    case "Pos":
                        // int.TryParse writes 0 on failure, so a bad or empty Pos gives position
                        // number 0.
                        _ = int.TryParse(node.InnerText, out int pos);
                        item.PositionNr = pos;
                        break;
                    case "Segment":
                        // A written Segment holds an L child (see CreateSteelNode_AddBars).
                        // XmlNode.InnerText joins the text of all descendants, so here it yields
                        // the L value as the bar length.
                        node.InnerText.TryParse(out double laenge);
                        item.Laengenpuffer = laenge;
                        break;
                    default:
                        break;
                }
            }
            // Bars with a length of 0 or less, including ones whose Segment did not parse, are
            // dropped together with their rotations, which keeps the two lists aligned.
            if (item.Laengenpuffer > 0)
            {
                Punkt3D start = new(x, y, z);
                // The axis is always laid along +X from the read point, with the length as its
                // extent. For example, start (100, 50, 0) and length 2000 give end (2100, 50, 0).
                // The rotations are not applied to the axis and are only returned separately.
                Punkt3D ende = new(start.X + item.Laengenpuffer, start.Y, start.Z);
                item.Axis = new(start, ende);
                ret.Add(item);
                drehgradUmAchsen.Add(new(rotx, roty, rotz));
            }
        }
        return ret;
    }
    #endregion Dateien öffnen
    #region Datei schreiben
    /// <summary>
    /// Writes one PXML file per carpet across all products into the target folder. It uses
    /// p.StabBuendeln[iT] as the bars of p.Buenddaten[iT], so both lists must run in parallel.
    /// Writing continues after a failed file, and ErsatzFallsSchlimmer keeps the worst report seen.
    /// </summary>
    public static Aufgabenbericht EinzeldateienSchreibe(this List<ProductPXML> produkte, BauteilDaten bauteil, string zielordnerpfad)
    {
        // This counter only names carpets without a name and only advances when used. Unnamed,
        // "A", unnamed gives "0.pxml", "A.pxml" and "1.pxml".
        int zwischenzählerLfdNr = 0;
        var ret = Aufgabenbericht.Vollerfolgsbericht;
        foreach (var p in produkte)
            for (var iT = 0; iT < p.Buenddaten.Count; iT++)
            {
                var t = p.Buenddaten[iT];

                // This calls the Teppichdaten overload that takes a winding count, here 2. It
                // passes noAutoProd false and uses the carpet's RollenschwerptOffsetInStabricht as
                // the X roll centre of gravity.
                ret = ret.ErsatzFallsSchlimmer(DateiSchreibe(t, bauteil, 2, p.StabBuendeln[iT].AsSpan(), Dateipfad.FuerNeuesSchreibenVorbereiten(
                    zielordnerpfad, String_.IsNullOrEmpty(t.Bez) ? $"{zwischenzählerLfdNr++}{Dateiendung}" : $"{t.Bez}{Dateiendung}"),
                    false, t.RollenschwerptOffsetInStabricht));
            }
        return ret;
    }
    #region öffentliche/eigene Dateien
    /// <inheritdoc cref="DateiSchreibe(Teppichdaten, BamProjekt, BauteilDaten, Dateipfad, string[]?, Span{Stab3D}, List{BandPXML}?, Span{double}, Stabmaszen[]?, Bandoffset, double)"/>
    public static Aufgabenbericht DateiSchreibe(
        BamTeppich tep, BamProjekt prj, BauteilDaten bt, Dateipfad datei, in Bewehrungsplatzierung placement, string[]? adresseDaten4PXML = null,
         Span<Stab3D> rebars = default, double bewehrungsmasse = -1, List<BandPXML>? baender = null, Span<double> abmessungUndMassen = default, Bandoffset offset0 = default,
         int xRollenschwerpunkt = 0)
    {
        // Everything from bar production to saving is inside the try block, so IO errors while
        // saving also end up as an exception report carrying the target path.
        try
        {
            Teppichdaten tepdat = new(0, default);
            // With no bars given, bars and their mass come from the carpet's rod groups. With bars
            // given, the default -1 for the mass means "not given", and the mass is then computed
            // from the bars' length buffers.
            if (rebars.IsNullOrEmpty())
                rebars = BamStabgruppe_.ProdBars(tep.Stabgruppen, out tepdat, out bewehrungsmasse, true);
            else if (bewehrungsmasse == -1) bewehrungsmasse = rebars.Gesamtmasse_Laengenpuffer();
            // Outer width and length are used for the band count, the band offset, the band layout
            // and the Product dimensions.
            var aussenmasze = tep.Aussenmasze();
            var b = tep.Bandanzahl(aussenmasze.Breite);
            // A supplied offset is used only when it is Instanziiert. Otherwise the machine band
            // offset for PXML and the outer width is computed.
            Bandoffset o = offset0.Instanziiert ? offset0 :
                new Bandoffset(tep.MaschinendateiBandoffset(pxml: true, aussenmasze.Breite), true);
            // Bands are only computed when the caller passes none. They are laid out in TEC
            // machine format, with the project's roll support basket as an optional input.
            if (baender == null)
                baender = BamProduktion.Baender(b, rebars, aussenmasze.Laenge,
                    o, (tep.BandstatusChSV, Maschinendateiformat.TEC), ErweiterungenBCL.OptionInstanz(prj.Rollenstuetzkorb));
            Span<BandPXML> bands = baender.AsSpan();

            // Builds DocInfo, Order and Product. The out value glob is the total mass from
            // CreateProductNode, which the Slab below writes as SlabWeight.
            var doc = DateiSchreibeStarten(tep, prj, bt, placement, bewehrungsmasse, bands,
                out var productInOrder, out var order, out var rootElem,
                aussenmasze.Breite, aussenmasze.Laenge, out var glob, adresseDaten4PXML, abmessungUndMassen, null, xRollenschwerpunkt);

            XmlElement slab = CreateSlabNode_Fill__AddBands(doc, tep, glob, bt, bands, (float)o, prj.Rollenstuetzkorb.Stabdmsr.Dmsr, prj.Stahlbez);

            // DateischreibenFertigen appends the Slab to the Product again. XmlNode.AppendChild
            // first removes a node already in the tree, so the Slab still ends up as one child of
            // the Product.
            productInOrder.AppendChild(slab);
            XmlElement steelAdded = CreateSteelNode_AddBars(doc, tep, rebars, prj.Stahlbez);
            // Attaches Steel to Slab, Slab to Product, Product to Order and Order to the root,
            // then saves. The nesting has to happen before saving, or the file would miss those
            // parts.
            DateischreibenFertigen(doc, datei, steelAdded, slab, productInOrder, order, rootElem);

            return Aufgabenbericht.Vollerfolgsbericht;
        }
        catch (Exception e) { return Aufgabenbericht.Ausnahmebericht(e, nameof(DateiSchreibe), datei.Pfad); }
    }
    /// <inheritdoc cref="DateiSchreibe(BamTeppich, BamProjekt, BauteilDaten, Dateipfad, in Bewehrungsplatzierung, string[]?, Span{Stab3D}, double, List{BandPXML}?, Span{double}, Bandoffset, int)"/>
    public static Aufgabenbericht DateiSchreibe(
        BamTeppich tep, BamProjekt prj, BauteilDaten bt, Dateipfad datei, in Bewehrungsplatzierung placement, string[]? adresseDaten4PXML = null,
        (OrthoStab[]? stabe, Stabmaszen[]? zusamenstelg) stabdaten = default, double bewehrungsmasse = -1, List<BandPXML>? bands = null,
        Span<double> abmessungUndMassen = default,
        Bandoffset offset0 = default, int xRollenschwerpunkt = 0)
    {
        // Same flow as the Stab3D overload, but with OrthoStab bars and an optional compilation by
        // diameter that is passed on to the Product node.
        try
        {
            (var rebars, var compil) = stabdaten;
            // When no bars are given, ProdStaebe supplies the bars, their compilation and their
            // mass, which replaces a compilation passed in the tuple. Given bars with a mass of -1
            // get their mass from their length buffers.
            if (rebars == null)
                rebars = BamStabgruppe_.ProdStaebe(tep.Stabgruppen, out compil, out _, out bewehrungsmasse, true, true);
            else if (bewehrungsmasse == -1) bewehrungsmasse = rebars.Gesamtmasse_Laengenpuffer();
            var (breite, laenge) = tep.Aussenmasze();
            var b = tep.Bandanzahl(breite);
            // A supplied offset counts only when it is Instanziiert. Otherwise it is computed from
            // the carpet for PXML and its width.
            Bandoffset o = offset0.Instanziiert ? offset0 :
                new Bandoffset(tep.MaschinendateiBandoffset(pxml: true, breite), true);
            if (bands == null)
            {
                bands = BamProduktion.Baender(b, rebars.AsSpan(), laenge,
                    o, (tep.BandstatusChSV, Maschinendateiformat.TEC), ErweiterungenBCL.OptionInstanz(BamGlo.Projekt.Rollenstuetzkorb));
            }
            Span<BandPXML> bänder = bands.AsSpan();
            // The compilation compil goes to the Product node, unlike in the Stab3D overload,
            // which passes null there.
            var doc = DateiSchreibeStarten(tep, prj, bt, placement, bewehrungsmasse, bänder,
                out var productChildOfOrder, out var order, out var rootElem,
                breite, laenge, out var glob, adresseDaten4PXML, abmessungUndMassen, compil, xRollenschwerpunkt);

            XmlElement slab = CreateSlabNode_Fill__AddBands(doc, tep, glob, bt, bänder, (float)o, prj.Rollenstuetzkorb.Stabdmsr.Dmsr, prj.Stahlbez);

            productChildOfOrder.AppendChild(slab);

            // The Steel node gets one Bar per OrthoStab and carries the project's steel grade as
            // its Grade attribute.
            XmlElement steelAdded = CreateSteelNode_AddBars(doc, tep, rebars, prj.Stahlbez);
            DateischreibenFertigen(doc, datei, steelAdded, slab, productChildOfOrder, order, rootElem);

            return Aufgabenbericht.Vollerfolgsbericht;
        }
        catch (Exception e) { return Aufgabenbericht.Ausnahmebericht(e, nameof(DateiSchreibe), datei.Pfad); }
    }
    #endregion öffentliche/eigene Dateien
    /// <summary>
    /// Fügt <paramref name="product"/> als <c>Product</c>-Knoten samt <c>Slab</c> und <c>Steel</c> in <paramref name="order"/> ein.
    /// </summary>
    /// <param name="order">Knoten des Representatum von PXML-Element <c>Order</c>, in den das <see cref="BamTeppich"/> aufgesetzt wird.</param>
    public static void AddProductInOrder(XmlElement order, BamTeppich product, IProjekt prj, BauteilDaten bt)
    {
        // Adds one carpet as a complete Product node to an existing Order but neither saves nor
        // attaches the Order to the root. The caller must finish the document itself. ProdStaebe
        // returns the bars, their mass, the rod measures, and ldapo, which is used below as the
        // band width and to flip the placement.
        var rebars = product.ProdStaebe(out var masse, true, out var stabmaszen, out var ldapo).AsSpan();

        var laenge = product.Laenge();
        // Here the band offset is always computed. This method has no parameter for passing one
        // in.
        Bandoffset boff0 = new(product.MaschinendateiBandoffset(
            pxml: true, ldapo), true);
        Span<BandPXML> bands = BamProduktion.Baender(product.Bandanzahl(ldapo), rebars, laenge,
            boff0, (product.BandstatusChSV, Maschinendateiformat.TEC), ErweiterungenBCL.OptionInstanz(prj.Rollenstuetzkorb)).AsSpan();

        // The X roll centre of gravity comes from bars, bands, the global project's roll support
        // basket and the bar mass. At the Product node it is cast to int, which cuts toward zero,
        // so 1234.9 becomes 1234.
        var vtXRollenschwerpunkt = BamTeppich.Xrollenschwerpunkt(rebars, bands,
            BamGlo.Projekt.Rollenstuetzkorb, masse);
        var doc = order.OwnerDocument!;

        // The placement is the carpet's TEC placement with its location moved for a reversed bar
        // direction over ldapo.
        XmlElement productChildOfOrder = CreateProductNode(doc, product, prj, bt, product.PlacementTEC().OrtStabrichtungUmgekehrt(ldapo),
            masse, bands, ldapo, laenge, out var glob, default, stabmaszen, (int)vtXRollenschwerpunkt);
        XmlElement slab = CreateSlabNode_Fill__AddBands(
            doc, product, glob, bt, bands, (float)boff0, prj.Rollenstuetzkorb.Stabdmsr.Dmsr, prj.Stahlbez);
        XmlElement steelAdded = CreateSteelNode_AddBars(doc, product, rebars, prj.Stahlbez);

        // The Slab is appended twice, once before and once after Steel is attached. Because
        // AppendChild moves an existing child, the Product ends up with one Slab that contains the
        // Steel.
        productChildOfOrder.AppendChild(slab);
        slab.AppendChild(steelAdded);
        productChildOfOrder.AppendChild(slab);

        order.AppendChild(productChildOfOrder);
    }
    /// <summary>
    /// The name comes from bezeichnungen at the given Index, which may also count from the end,
    /// such as ^1. An empty array gives "". An empty name is then replaced by a generated one from
    /// running number, installation layer, offset and component name.
    /// </summary>
    private static void SetzeTeppichBezeichnungkomponenten(Teppichdaten tep, byte iEinbaulage, byte offsetAuf_iEinbaulage, string[] bezeichnungen,
        Index bezeichnungpos, BauteilDaten bt, int lfdNr)
    {
        tep.LfdNr = lfdNr;
        tep.Bez = bezeichnungen.Length == 0 ? "" : bezeichnungen[bezeichnungpos];
        if (String_.IsNullOrEmpty(tep.Bez))
            tep.Bez = Teppichbezeichnung.Bezeichnung(tep.LfdNr, iEinbaulage, offsetAuf_iEinbaulage, bt.Bez);
    }
    /// <summary>
    /// Builds the data for a proxy (NBB) carpet without reading or writing XML. An invalid running
    /// number is replaced by the installation layer index. The name is only generated when
    /// noAutoProd is true and is otherwise empty.
    /// </summary>
    private static Teppichdaten NBB_ProxyTeppich(BauteilDaten bt, Hauptrichtung stabricht, byte iEinbaulage, byte offsetAuf_iEinbaulage,
        bool noAutoProd = true, int lfdNr = 0, double gesamtmasse = 0)
    {
        bool lfdNrGueltig = LaufendeNr<int>.IsValid(lfdNr);
        return new(0, true)
        {
            Bearbeiter = bt.Bearbeiter ?? string.Empty,
            LageEinbaurangstelle = (LaufendeNr<byte>)iEinbaulage,
            OffsetLageEinbaurangstelle = offsetAuf_iEinbaulage,
            LageSeitenBezDE = BamLage.ToChar(BamLage.Einbau.Seite(iEinbaulage)),
            NennstabrichtungGR = stabricht,
            LfdNr = lfdNrGueltig ? lfdNr : iEinbaulage,
            Bez = noAutoProd
                ? Teppichbezeichnung.Bezeichnung(bt.Bez, lfdNrGueltig
                    ? Teppichbezeichnung.LaufendeNrMitLagebez(lfdNr, iEinbaulage, offsetAuf_iEinbaulage)
                    : iEinbaulage.ToString())
                : string.Empty,
            Gesamtmasse = gesamtmasse,
        };
    }
    /// <summary>
    /// Schreibt <paramref name="tep"/> mit den Stäben <paramref name="rebars"/> als PXML-Datei nach <paramref name="datei"/>.
    /// </summary>
    public static Aufgabenbericht DateiSchreibe(Teppichdaten tep, BamProjekt prj, BauteilDaten bt, Dateipfad datei,
        string[]? adresseDaten4PXML, Span<Stab3D> rebars, List<BandPXML>? bands = null,
        Span<double> abmessungUndMassen = default, Stabmaszen[]? zusammenstellungNachDmsr = null, Bandoffset offset0 = default,
        double xRollenschwerpunkt = 0)
    {
        try
        {
            // This overload always computes the mass from the bars with Gesamtmasse and has no
            // parameter for passing a mass in.
            double bewehrungsmasse = rebars.Gesamtmasse();
            // A supplied offset is used only when Instanziiert. Otherwise it is computed from the
            // carpet's stored width.
            Bandoffset o = offset0.Instanziiert ? offset0 :
                new Bandoffset(tep.MaschinendateiBandoffset(pxml: true, tep.Breite), true);
            if (bands == null)
                bands = BamProduktion.Baender(tep.Bandanzahl, rebars, tep.Laenge,
                    o, (tep.BandstatusChSV, Maschinendateiformat.TEC), ErweiterungenBCL.OptionInstanz(prj.Rollenstuetzkorb));
            Span<BandPXML> bänder = bands.AsSpan();

            // The placement, width and length all come from the Teppichdaten, so this overload
            // needs a carpet that has already been filled.
            var doc = DateiSchreibeStarten(tep, prj, bt, tep.Placement, bewehrungsmasse, bänder,
                out var productChildOfOrder, out var order, out var rootElem,
                tep.Breite, tep.Laenge, out var glob, adresseDaten4PXML, abmessungUndMassen, zusammenstellungNachDmsr, xRollenschwerpunkt);

            XmlElement slab = CreateSlabNode_Fill__AddBands(doc, tep, glob, bt, bänder, (float)o, prj.Rollenstuetzkorb.Stabdmsr.Dmsr, prj.Stahlbez);

            productChildOfOrder.AppendChild(slab);
            var steelAdded = CreateSteelNode_AddBars(doc, tep, rebars, prj.Stahlbez);

            DateischreibenFertigen(doc, datei, steelAdded, slab, productChildOfOrder, order, rootElem);

            return Aufgabenbericht.Vollerfolgsbericht;
        }
        catch (Exception e) { return Aufgabenbericht.Ausnahmebericht(e, nameof(DateiSchreibe), datei.Pfad); }
    }
    /// <inheritdoc cref="DateiSchreibe(Teppichdaten, BamProjekt, BauteilDaten, Dateipfad, string[]?, Span{Stab3D}, List{BandPXML}?, Span{double}, Stabmaszen[]?, Bandoffset, double)"/>
    /// <param name="noAutoProd">
    /// Wird je Stab als <c>NoAutoProd</c> ausgegeben.
    /// </param>
    public static Aufgabenbericht DateiSchreibe(Teppichdaten tep, BauteilDaten bt, float windungszahl, Span<Stab3D> rebars, Dateipfad datei,
        bool noAutoProd = default, double xRollenschwerpunkt = default, IProjekt? prj = null)
    {
        try
        {
            // The carpet's first band offset is normalised for the machine and used as the left
            // band offset of the Slab.
            Bandoffset o = tep.Bandoffset0.MaschinenNormalisiertsErste();
            Zahlwertangabe<float> rollenstuetzkorbDmsr = new(true, 0);
            // A value of 0 means "not given", so a roll centre of gravity that really is 0 gets
            // recomputed from bars, bands, support part diameter and winding count.
            if (xRollenschwerpunkt == 0) xRollenschwerpunkt = BamTeppich.Xrollenschwerpunkt(rebars, tep.Baender.AsSpan(), tep.RollenstuetzteilStabdmsr,
                  windungszahl, rollenstuetzkorbDmsr, -1);
            // Without a project, one is derived from the component data and the carpet. The basket
            // diameter and steel grade below come from it.
            prj ??= bt.ProjektDaten(tep);
            Span<BandPXML> bänder = tep.Baender.AsSpan();
            // The stored carpet mass and bands are used unchanged, and the PXML address data
            // always comes from the component's address.
            var doc = DateiSchreibeStarten(tep, prj, bt, tep.Placement, tep.Bewehrungsmasse, bänder,
                out var productChildOfOrder, out var order, out var rootElem,
                tep.Breite, tep.Laenge, out var glob, bt.Addr.DatenPXML(), default, default, xRollenschwerpunkt);

            XmlElement slab = CreateSlabNode_Fill__AddBands(doc, tep, glob, bt, bänder, (float)o, prj.Rollenstuetzkorb.Stabdmsr.Dmsr,
                prj.Stahlbez, tep.BamRedKomponente);

            productChildOfOrder.AppendChild(slab);

            // Proxy carpets write Steel Type "none" (ModulkennerNBB), all others "mesh"
            // (ModulkennerMELMEREN). noAutoProd is written into every Bar.
            var steelAdded = CreateSteelNode_AddBars(doc, tep, rebars, prj.Stahlbez, noAutoProd, tep.IsProxyteppich ? ModulkennerNBB : ModulkennerMELMEREN);

            DateischreibenFertigen(doc, datei, steelAdded, slab, productChildOfOrder, order, rootElem);

            return Aufgabenbericht.Vollerfolgsbericht;
        }
        catch (Exception e) { return Aufgabenbericht.Ausnahmebericht(e, nameof(DateiSchreibe), datei.Pfad); }
    }
    #region Datensätze schreiben
    /// <summary>
    /// Writes the first Slab children in a fixed order: SlabWeight, X, Y and Z as "0",
    /// GenericInfo01 to GenericInfo06, then BamRED. AddBandsToSlab appends the Outline elements
    /// only after this method has run.
    /// </summary>
    private static void FillSlab_AnfangBisGenInfo(XmlElement slabChildOfProduct, double gesamtmasse, Span<BandPXML> bands, MelmerenArten bauteilTyp,
        float offsetBandlinks, float spiralStabDs, string stahlguete, List<REDkomponentteppichdaten>? redKomponente = null)
    {
        XmlDocument doc = slabChildOfProduct.OwnerDocument!;
        var temp = doc.CreateElement(string.Empty, "SlabWeight", NamespaceURI);
        temp.InnerText = gesamtmasse.ToStringEN();
        slabChildOfProduct.AppendChild(temp);
        temp = XmlExts.CreateElement(doc, string.Empty, "X", NamespaceURI, "0");
        slabChildOfProduct.AppendChild(temp);
        temp = XmlExts.CreateElement(doc, string.Empty, "Y", NamespaceURI, "0");
        slabChildOfProduct.AppendChild(temp);
        temp = XmlExts.CreateElement(doc, string.Empty, "Z", NamespaceURI, "0");
        slabChildOfProduct.AppendChild(temp);

        temp = doc.CreateElement(string.Empty, "GenericInfo01", NamespaceURI);
        // GenericInfo01 holds the left band offset, written with 3 decimals and
        // MidpointRounding.ToEven.
        temp.InnerText = ((float)offsetBandlinks).ToStringEN(3, MidpointRounding.ToEven);
        slabChildOfProduct.AppendChild(temp);
        // GenericInfo02 must be built before GenericInfo03, because the typing string for
        // GenericInfo03 is an out value of this same call.
        temp = XmlExts.CreateElement(doc, string.Empty, "GenericInfo02", NamespaceURI,
            bands.RollenstuetzteilFormdmsrnChSV(out var rollenstuetzknTypungChSV));
        slabChildOfProduct.AppendChild(temp);
        temp = XmlExts.CreateElement(doc, string.Empty, "GenericInfo03", NamespaceURI, rollenstuetzknTypungChSV);
        slabChildOfProduct.AppendChild(temp);
        temp = doc.CreateElement(string.Empty, "GenericInfo04", NamespaceURI);
        // GenericInfo04 holds the component type as text.
        temp.InnerText = Enum_.ToStr(bauteilTyp);
        slabChildOfProduct.AppendChild(temp);
        temp = doc.CreateElement(string.Empty, "GenericInfo05", NamespaceURI);
        temp.InnerText = spiralStabDs.ToStringEN();
        slabChildOfProduct.AppendChild(temp);
        // GenericInfo06 holds the steel grade passed in, unchanged.
        slabChildOfProduct.AppendChild(XmlExts.CreateElement(doc, string.Empty, "GenericInfo06", NamespaceURI, stahlguete));
        // BamRED is appended on every call, also when redKomponente is null.
        // LfdNrsFormatBamRedKomp then decides what its three children contain.
        temp = doc.CreateElement(string.Empty, "BamRED", NamespaceURI);
        // One call gives the element numbers as its return value, and the first bar indices and
        // names as out values, so the three children always come from the same component list.
        var rñ = Teppichdaten.LfdNrsFormatBamRedKomp(redKomponente, out var zErster, out var redBezn);
        XmlElement temp2 = doc.CreateElement(string.Empty, "ComponentElementNrs", NamespaceURI);
        temp2.InnerText = rñ;
        _ = temp.AppendChild(temp2);
        temp2 = doc.CreateElement(string.Empty, "ComponentFirstBarIndices", NamespaceURI);
        temp2.InnerText = zErster;
        _ = temp.AppendChild(temp2);
        _ = temp.AppendChild(XmlExts.CreateElement(doc, string.Empty, "ComponentElementNames", NamespaceURI, redBezn));
        slabChildOfProduct.AppendChild(temp);
    }

    /// <summary>
    /// Schreibt die Platzierungspunkte <c>P1</c> (<see cref="Bewehrungsplatzierung.Ort"/>), <c>P2</c> (Stabverteilungsrichtung)
    /// und <c>P3</c> (Stabrichtung) in <paramref name="productChildOfOrder"/>.
    /// </summary>
    private static void FillPlacement(XmlDocument doc, ref XmlElement productChildOfOrder, string nameSpace, in Bewehrungsplatzierung placement)
    {
        // Writes nine elements in the fixed order P1X to P3Z: location, bar distribution direction
        // and bar direction, each as X, Y and Z.
        XmlElement prop = doc.CreateElement(string.Empty, "P1X", nameSpace);
        prop.InnerText = placement.Ort.X.ToStringEN();
        productChildOfOrder.AppendChild(prop);
        prop = doc.CreateElement(string.Empty, "P1Y", nameSpace);
        prop.InnerText = placement.Ort.Y.ToStringEN();
        productChildOfOrder.AppendChild(prop);
        prop = doc.CreateElement(string.Empty, "P1Z", nameSpace);
        prop.InnerText = placement.Ort.Z.ToStringEN();
        productChildOfOrder.AppendChild(prop);
        prop = doc.CreateElement(string.Empty, "P2X", nameSpace);
        prop.InnerText = placement.StabverteilungsrichtungEV.X.ToStringEN();
        productChildOfOrder.AppendChild(prop);
        prop = doc.CreateElement(string.Empty, "P2Y", nameSpace);
        prop.InnerText = placement.StabverteilungsrichtungEV.Y.ToStringEN();
        productChildOfOrder.AppendChild(prop);
        prop = doc.CreateElement(string.Empty, "P2Z", nameSpace);
        prop.InnerText = placement.StabverteilungsrichtungEV.Z.ToStringEN();
        productChildOfOrder.AppendChild(prop);
        prop = doc.CreateElement(string.Empty, "P3X", nameSpace);
        prop.InnerText = placement.StabrichtungEV.X.ToStringEN();
        productChildOfOrder.AppendChild(prop);
        prop = doc.CreateElement(string.Empty, "P3Y", nameSpace);
        prop.InnerText = placement.StabrichtungEV.Y.ToStringEN();
        productChildOfOrder.AppendChild(prop);
        prop = doc.CreateElement(string.Empty, "P3Z", nameSpace);
        prop.InnerText = placement.StabrichtungEV.Z.ToStringEN();
        productChildOfOrder.AppendChild(prop);
    }
    #endregion Datensätze schreiben
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static XmlElement CreateSlabNode(XmlDocument doc, string globalID = "")
    {
        // Each Slab gets a GlobalID attribute. Callers in this file use the empty default.
        XmlElement slab = doc.CreateElement(string.Empty, "Slab", NamespaceURI);
        XmlExts.CreateAppendAttribute(doc, slab, "GlobalID", globalID);
        return slab;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static XmlElement CreateSlabNode_Fill__AddBands(XmlDocument doc, ATeppichdaten tep, double tepGesamtmasse, BauteilDaten bt,
        Span<BandPXML> bands, float offsetBandlinks, float spiralStabDs, string stahlguete, List<REDkomponentteppichdaten>? redKomponente = null,
        string globalID = "")
    {
        // Creates the Slab, fills the fixed header children first, then adds one Outline per band.
        // Swapping the two calls would change the child order in the file.
        XmlElement slab = CreateSlabNode(doc, globalID);
        FillSlab_AnfangBisGenInfo(slab, tepGesamtmasse, bands, bt.Typ, offsetBandlinks, spiralStabDs, stahlguete, redKomponente);
        // The carpet's absolute installation layer is written as Layer into every band outline.
        AddBandsToSlab(slab, doc, bands, (byte)tep.AbsLageEinbaurangstelle);

        return slab;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static XmlElement CreateSteelNode(XmlDocument doc, ATeppichdaten tep, string betonstahl, string modulkenner)
    {
        // Creates the header of a Steel node: Type (module id) and Grade attributes, then Name
        // "MELMEREN", carpet name, nominal bar direction, side label, "+" or "-" for PlusRichtung,
        // and Layer. GetBars skips exactly these non-Bar children when reading.
        XmlElement ret = doc.CreateElement(string.Empty, "Steel", NamespaceURI);
        XmlExts.CreateAppendAttribute(doc, ret, "Type", modulkenner);
        XmlExts.CreateAppendAttribute(doc, ret, "Grade", betonstahl);
        _ = ret.AppendChild(XmlExts.CreateElement(doc, string.Empty, "Name", NamespaceURI, "MELMEREN"));
        _ = ret.AppendChild(XmlExts.CreateElement(doc, string.Empty, "GenericInfo01", NamespaceURI, tep.Bez));
        _ = ret.AppendChild(XmlExts.CreateElement(doc, string.Empty, "GenericInfo02", NamespaceURI, BamLage.ToStr(tep.NennstabrichtungGR)));
        _ = ret.AppendChild(XmlExts.CreateElement(doc, string.Empty, "GenericInfo03", NamespaceURI, tep.LageSeitenBezDE.ToString()));
        _ = ret.AppendChild(XmlExts.CreateElement(doc, string.Empty, "GenericInfo04", NamespaceURI, tep.PlusRichtung ? "+" : "-"));
        _ = ret.AppendChild(XmlExts.CreateElement(doc, string.Empty, "Layer", NamespaceURI, tep.AbsLageEinbaurangstelle.ToString()));

        return ret;
    }
    #region Datei schreiben Grundgerüst & Abschluss
    /// <summary>
    /// Split once from Datenversion into the major and minor text that DocInfo writes as
    /// MajorVersion and MinorVersion.
    /// </summary>
    private static (string GrobVersKenn, string FeinVersKenn) Datenversionskomponeneten { get; } = (Datenversion.HauptZiffer.ToString(), Datenversion.Neben().ToString());
    /// <summary>
    /// Hier vorliegende Slab-Elemente enthalten ein <c>ElementInfo</c>-Vorstellung mit Name/Attr-Zeichenkette.
    /// </summary>
    private static readonly ReadOnlyCollection<(string Name, string BTAttr)> ElementInfo = new[]
	{
		("Len", "mm"),
        ("Width", "mm"),
        ("Weight", "kg"),
        ("l_WeightBands", "kg"),
        ("l_WeightSpirals", "kg"),
        ("RollCenterOfG", "mm")
	}.AsReadOnly();
    /// <summary>
    /// Combines DateischreibenStarten and CreateProductNode. The Product it returns is not attached
    /// to the Order yet, which DateischreibenFertigen does at the end.
    /// </summary>
    private static XmlDocument DateiSchreibeStarten(ATeppichdaten tep, IProjekt prj, BauteilDaten bt, in Bewehrungsplatzierung p123,
        double bewehrungsmasse, Span<BandPXML> bands, out XmlElement productChildOfOrder, out XmlElement order, out XmlNode rootElem,
        double breite, double laenge, out double gesamtmasse, string[]? adresseDaten4PXML = null, Span<double> abmessungUndMassen = default,
        Stabmaszen[]? zusammenstellungNachDmsr = null, double xRollenschwerpunkt = 0, bool noAutoProd = false)
    {
        // Creates the document with DocInfo and an Order that is not yet attached to the root.
        XmlDocument doc = DateischreibenStarten(prj, bt, out order, out rootElem, adresseDaten4PXML);
        productChildOfOrder = CreateProductNode(doc, tep, prj, bt, p123, bewehrungsmasse, bands, breite, laenge, out gesamtmasse, abmessungUndMassen, zusammenstellungNachDmsr,
            xRollenschwerpunkt, noAutoProd);

        return doc;
    }
    /// <summary>
    /// Builds a new document with root PXML_Document. DocInfo gets a new GUID on every call plus
    /// the version, and the Order gets project, component, date, author, drawing number, address
    /// fields and program data. The Order is returned but left unattached, so Products can be added
    /// before DateischreibenFertigen or the caller puts it under the root.
    /// </summary>
    public static XmlDocument DateischreibenStarten(IProjekt prj, BauteilDaten bt, out XmlElement order, out XmlNode rootElem, string[]? adresseDaten4PXML = null)
    {
        XmlDocument doc = XmlExts.CreateDocument("PXML_Document", Encoding.UTF8, NamespaceURI, default, "1.0");
        rootElem = doc.DocumentElement!;
        XmlElement xmlNode = doc.CreateElement(string.Empty, "DocInfo", NamespaceURI);
        xmlNode.SetAttribute("GlobalID", Guid.NewGuid().ToString());
        XmlElement xmlNode2 = doc.CreateElement(string.Empty, "MajorVersion", NamespaceURI);
        xmlNode2.InnerText = Datenversionskomponeneten.GrobVersKenn;
        _ = xmlNode.AppendChild(xmlNode2);
        xmlNode2 = doc.CreateElement(string.Empty, "MinorVersion", NamespaceURI);
        xmlNode2.InnerText = Datenversionskomponeneten.FeinVersKenn;
        _ = xmlNode.AppendChild(xmlNode2);
        rootElem.AppendChild(xmlNode);

        order = doc.CreateElement(string.Empty, "Order", NamespaceURI);
        var createElement = doc.CreateElement(string.Empty, "OrderNo", NamespaceURI);
        createElement.InnerText = prj.Bez;
        order.AppendChild(createElement);
        createElement = doc.CreateElement(string.Empty, "Component", NamespaceURI);
        createElement.InnerText = bt.Vollname;
        order.AppendChild(createElement);
        createElement = doc.CreateElement(string.Empty, "DrawingDate", NamespaceURI);
        // The date is today's date in the pattern day.month.year, for example 05.03.2024 style,
        // with dots as literal separators.
        createElement.InnerText = DateTime.Today.ToString("dd.MM.yyyy");
        order.AppendChild(createElement);
        createElement = doc.CreateElement(string.Empty, "DrawingAuthor", NamespaceURI);
        // The author is trimmed of surrounding spaces before it is written.
        createElement.InnerText = bt.Bearbeiter.Trim();
        order.AppendChild(createElement);
        createElement = doc.CreateElement(string.Empty, "DrawingNo", NamespaceURI);
        createElement.InnerText = bt.Bez;
        order.AppendChild(createElement);

        // Without address data from the caller, it is built from the project. GenericOrderInfo01
        // holds the project's full name.
        adresseDaten4PXML ??= Projekte_.AdresseDaten4PXML(prj);
        createElement = doc.CreateElement(string.Empty, GenericOrderInfo_Nodename0bis20[1], NamespaceURI);
        createElement.InnerText = prj.Vollname;
        _ = order.AppendChild(createElement);
        var adressbereich = AdressbereichInGenericOrderInfo;
        int danach = (int)adressbereich.Danach;
        // Node names GenericOrderInfo05 to GenericOrderInfo15 take array entries 0 to 10. For
        // example, a = 5 uses adresseDaten4PXML[0] and a = 15 uses [10], so the array needs at
        // least 11 entries or an IndexOutOfRangeException is thrown.
        for (int a = (int)adressbereich.Start; a < danach; ++a)
        {
            createElement = doc.CreateElement(string.Empty, GenericOrderInfo_Nodename0bis20[a], NamespaceURI);
            createElement.InnerText = adresseDaten4PXML[a - 5];
            _ = order.AppendChild(createElement);
        }
        // Name, version and GUID of the running program come from global program data, not from
        // the project.
        createElement = doc.CreateElement(string.Empty, "ApplicationName", NamespaceURI);
        createElement.InnerText = Enum_.ToStr(BamGlo.Einsatzmgr.Progdaten.Name);
        _ = order.AppendChild(createElement);
        createElement = doc.CreateElement(string.Empty, "ApplicationVersion", NamespaceURI);
        createElement.InnerText = BamGlo.Einsatzmgr.Progdaten.Version.ToString();
        _ = order.AppendChild(createElement);
        createElement = doc.CreateElement(string.Empty, "ApplicationGUID", NamespaceURI);
        createElement.InnerText = BamGlo.Einsatzmgr.Progdaten.GUIDstr;
        _ = order.AppendChild(createElement);

        return doc;
    }

	/// <summary>
	/// Completes the nesting from Steel up to the root and then saves. An existing file is only
	/// deleted first when the path was not prepared for new writing with
	/// FuerNeuesSchreibenVorbereiten.
	/// </summary>
	public static void DateischreibenFertigen(XmlDocument doc, Dateipfad datei, XmlElement steelChildOfSlab, XmlElement slabChildOfProduct,
		XmlElement productChildOfOrder, XmlElement order, XmlNode rootElem)
    {
		slabChildOfProduct.AppendChild(steelChildOfSlab);
        productChildOfOrder.AppendChild(slabChildOfProduct);
        order.AppendChild(productChildOfOrder);
        rootElem.AppendChild(order);
        if (!datei.IsFuerNeuesSchreibenVorbereitet && File.Exists(datei.Pfad)) File.Delete(datei.Pfad);
        doc.Save(datei.Pfad);
    }
    /// <summary>
    /// Variant for a Product whose Slab and Steel are already attached. Here an existing file is
    /// always deleted before saving.
    /// </summary>
    private static void DateiSchreibeFertigen(XmlDocument doc, string pxmlFilePath, XmlElement productChildOfOrder, XmlElement order, XmlNode rootElem)
    {
        order.AppendChild(productChildOfOrder);
        rootElem.AppendChild(order);
        if (File.Exists(pxmlFilePath))
            File.Delete(pxmlFilePath);
        doc.Save(pxmlFilePath);
    }
    #endregion Datei schreiben Grundgerüst & Abschluss
    #region private statische Methoden zu lesen -> und Schreiben
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void AddBandsToSlab(XmlElement slabChildOfProduct, XmlDocument doc, Span<BandPXML> bands, byte lageEinbaureihenfolge)
    {
        // Writes one Outline of type "mountpart" per band: X offset, fixed Height 0.8, a name from
        // a pool sized to the band count, basket diameter and rod length as GenericInfo01 and
        // GenericInfo02, Layer, and a Shape with four SVertex points.
        var names = Bandstelledaten.LfdNrBezeichnungPool(bands.Length);
        // These four-slot buffers are reused for every band. All four slots are overwritten before
        // each Shape is written, so no values carry over from the previous band.
        InlineSammlung4<short> xWerte = default;
        InlineSammlung4<double> yWerte = default;

        for (int iBand = 0; iBand < bands.Length; ++iBand)
        {
            var item = bands[iBand];
            XmlElement outline = doc.CreateElement(string.Empty, "Outline", NamespaceURI);
            XmlExts.CreateAppendAttribute(doc, outline, "Type", "mountpart");
            XmlElement x = doc.CreateElement(string.Empty, "X", NamespaceURI);
            x.InnerText = item.Offset.ToString();
            outline.AppendChild(x);
            XmlElement height = doc.CreateElement(string.Empty, "Height", NamespaceURI);
            height.InnerText = 0.8f.ToStringEN();
            outline.AppendChild(height);
            // names[iBand] assumes LfdNrBezeichnungPool returns at least bands.Length names.
            XmlElement name = XmlExts.CreateElement(doc, string.Empty, "Name", NamespaceURI, names[iBand]);
            outline.AppendChild(name);
            XmlElement xmlElem3 = XmlExts.CreateElement(doc, string.Empty, "GenericInfo01",
                NamespaceURI, item.RollenstuetzkorbDmsr.ToString());
            outline.AppendChild(xmlElem3);
            var xmlElem2 = XmlExts.CreateElement(doc, string.Empty, "GenericInfo02", NamespaceURI, item.RollenstuetzkorbStablaenge.ToString());
            outline.AppendChild(xmlElem2);
            name = doc.CreateElement(string.Empty, "Layer", NamespaceURI);
            name.InnerText = lageEinbaureihenfolge.ToString();
            outline.AppendChild(name);
            XmlElement shape = doc.CreateElement(string.Empty, "Shape", NamespaceURI);
            xWerte[0] = item.X1;
            xWerte[1] = item.X2;
            xWerte[2] = item.X3;
            xWerte[3] = item.X4;
            yWerte[0] = item.Y1;
            yWerte[1] = item.Y2;
            yWerte[2] = item.Y3;
            yWerte[3] = item.Y4;
            // The four corners are written in the order 1 to 4. X values are short and written
            // with ToString, and Y values are double and written with ToStringEN.
            for (var i = 0; i < 4; ++i)
            {
                XmlElement sVertex = doc.CreateElement(string.Empty, "SVertex", NamespaceURI);
                XmlElement sVertexPosition = doc.CreateElement(string.Empty, "X", NamespaceURI);
                sVertexPosition.InnerText = xWerte[i].ToString();
                sVertex.AppendChild(sVertexPosition);
                sVertexPosition = doc.CreateElement(string.Empty, "Y", NamespaceURI);
                sVertexPosition.InnerText = yWerte[i].ToStringEN();
                sVertex.AppendChild(sVertexPosition);
                shape.AppendChild(sVertex);
            }
            outline.AppendChild(shape);
            slabChildOfProduct.AppendChild(outline);
        }
    }

    /// <summary>
    /// Erstellt den <c>Steel</c>-Knoten und fügt je Stab einen <c>Bar</c>-Knoten an.
    /// </summary>
    /// <typeparam name="T"> Stabart, die <see cref="IStab"/> implementiert.</typeparam>
    /// <param name="tep"> Teppichdaten für die Kopfangaben des <c>Steel</c>-Knotens. </param>
    /// <param name="rebars"> Stabdaten </param>
    /// <returns> Stahl-XML-Node, das in Slab gehört. </returns>
    public static XmlElement CreateSteelNode_AddBars<T>(XmlDocument doc, ATeppichdaten tep, List<T> rebars, string stahlguete,
       bool noAutoProd = false, string modulkenner = "mesh")
        where T : IStab => CreateSteelNode_AddBars<T>(doc, tep, rebars.AsSpan(), stahlguete, noAutoProd, modulkenner);

    /// <inheritdoc cref="CreateSteelNode_AddBars{T}(XmlDocument, ATeppichdaten, List{T}, string, bool, string)"/>
    public static XmlElement CreateSteelNode_AddBars<T>(XmlDocument doc, ATeppichdaten tep, T[] rebars, string stahlguete,
       bool noAutoProd = false, string modulkenner = "mesh")
        where T : IStab => CreateSteelNode_AddBars<T>(doc, tep, rebars.AsSpan(), stahlguete, noAutoProd, modulkenner);

    /// <remarks>
    /// Bei den <c>IList</c>en, die weder Liste noch Array sind, entsteht ein Kopier-Overhead, da diese nicht ins Span-Schema hineinpassen.
    /// </remarks>
    /// <inheritdoc cref="CreateSteelNode_AddBars{T}(XmlDocument, ATeppichdaten, List{T}, string, bool, string)"/>
    public static XmlElement CreateSteelNode_AddBars<T>(XmlDocument doc, ATeppichdaten tep, IList<T> rebars, string stahlguete,
       bool noAutoProd = false, string modulkenner = "mesh")
        where T : IStab
    {
        // A List is passed on as a span over its items without copying. An array is reused
        // directly, and any other IList is copied once with ToArray.
        if (rebars is List<T> b1)
            return CreateSteelNode_AddBars<T>(doc, tep, b1.AsSpan(), stahlguete, noAutoProd, modulkenner);
        var b = rebars as T[] ?? rebars.ToArray();
        return CreateSteelNode_AddBars<T>(doc, tep, b.AsSpan(), stahlguete, noAutoProd, modulkenner);
    }

    /// <inheritdoc cref="CreateSteelNode_AddBars{T}(XmlDocument, ATeppichdaten, List{T}, string, bool, string)"/>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static XmlElement CreateSteelNode_AddBars<T>(XmlDocument doc, ATeppichdaten tep, Span<T> rebars, string stahlguete, bool noAutoProd = false,
       string modulkenner = "mesh")
        where T : IStab
    {
        // The header is created first, so every Bar element is appended after Name, the
        // GenericInfos and Layer.
        var steelChildOfSlab = CreateSteelNode(doc, tep, stahlguete, modulkenner);

        const string QUALm = "ManFeed";
        // The quality text is decided once for all bars: "ManFeed" when manual bar feed is
        // switched on in the settings, otherwise empty. A marked bar still always gets "ManFeed"
        // below.
        string qual = BamGlo.Einstell.ManuelleStabzuf ? QUALm : string.Empty;
        // The noAutoProd flag is turned into lower-case text once and reused for every Bar.
        string skipAp = Logikstatus_.ToStringLower(noAutoProd);
        for (var i = 0; i < rebars.Length; i++)
        {
            var r = rebars[i];
            (var x, var y, var z, var neigung) = r.PXML_Masze();
            var drehungenUmAchsenIn360Grad = Ebenen_.DrehungenUmAchsen(neigung);

            var bar = doc.CreateElement("", "Bar", NamespaceURI);
            // Element order per Bar: SteelQuality, PieceCount fixed at "1", Diameter, X, Y, Z,
            // RotX, RotY, RotZ, NoAutoProd, Pos and Segment. GetBars matches children by name, so
            // it does not depend on this order.
            var steelQuality = XmlExts.CreateElement(doc, string.Empty, "SteelQuality", NamespaceURI, r.Markiert ? QUALm : qual);
            bar.AppendChild(steelQuality);
            var count = XmlExts.CreateElement(doc, string.Empty, "PieceCount", NamespaceURI, "1");
            bar.AppendChild(count);
            var diameter = doc.CreateElement("", "Diameter", NamespaceURI);
            // The diameter is written with 3 decimals and MidpointRounding.ToEven, while the
            // coordinates use the default ToStringEN.
            diameter.InnerText = r.Dmsr.ToStringEN(3, MidpointRounding.ToEven);
            bar.AppendChild(diameter);
            var locationX = doc.CreateElement("", "X", NamespaceURI);
            locationX.InnerText = x.ToStringEN();
            bar.AppendChild(locationX);
            var locationY = doc.CreateElement("", "Y", NamespaceURI);
            locationY.InnerText = y.ToStringEN();
            bar.AppendChild(locationY);
            var locationZ = doc.CreateElement("", "Z", NamespaceURI);
            locationZ.InnerText = z.ToStringEN();
            bar.AppendChild(locationZ);
            var rotationX = doc.CreateElement("", "RotX", NamespaceURI);
            rotationX.InnerText = drehungenUmAchsenIn360Grad.X.ToStringEN();
            bar.AppendChild(rotationX);
            var rotationY = doc.CreateElement("", "RotY", NamespaceURI);
            rotationY.InnerText = drehungenUmAchsenIn360Grad.Y.ToStringEN();
            bar.AppendChild(rotationY);
            var rotationZ = doc.CreateElement("", "RotZ", NamespaceURI);
            rotationZ.InnerText = drehungenUmAchsenIn360Grad.Z.ToStringEN();
            bar.AppendChild(rotationZ);
            var noAutoProdElement = XmlExts.CreateElement(doc, "", "NoAutoProd", NamespaceURI, skipAp);
            bar.AppendChild(noAutoProdElement);
            var nummer = doc.CreateElement("", "Pos", NamespaceURI);
            nummer.InnerText = r.PositionNr.ToString();
            bar.AppendChild(nummer);

            // The length sits in an L child of Segment. GetBars reads it back through Segment's
            // InnerText, which is why it keeps working with this nesting.
            var segment = doc.CreateElement("", "Segment", NamespaceURI);
            var segmentLà = doc.CreateElement("", "L", NamespaceURI);
            segmentLà.InnerText = r.Laengenpuffer.ToStringEN();
            segment.AppendChild(segmentLà);
            bar.AppendChild(segment);
            steelChildOfSlab.AppendChild(bar);
        }
        return steelChildOfSlab;
    }
    #endregion private statische Methoden zum Erstellen
    #endregion Datei schreiben
}
