/*
 * Shared helpers for production output. They build bracketed unit labels, pick the steel
 * designation, create a spreadsheet workbook with its first page already laid out, and delete the
 * objects on the production plan layers.
 */
using Melmeren;
using SharedVDraw;

namespace ZalbeVel;

internal class ProdPhaseAusgabeMgr
{
    internal const byte MassenNkommastellen = 2;
     /// <summary>
     /// Each label is wrapped as " [unit]" with a leading space, so it can be appended directly to
     /// a column title.
     /// </summary>
     internal static (string Laengenbezeichnung, string Laengbez200mmNaechsteStufe, string Massenbezeichnung) Spc_EinheitenTxt(in Melmeren.EinheitenMLT einheiten) =>
            (
            " [" + Melmeren.Einheiten.Bezeichnung(einheiten.Laengenbasis) + "]",
            " [" + Melmeren.Einheiten.Bezeichnung(einheiten.LaengeNaechsteStufe) + "]",
            " [" + Melmeren.Einheiten.Bezeichnung(einheiten.Masse) + "]");

    /// <summary>
    /// Falls back to the translated reinforcing-steel text when the project has no steel
    /// designation.
    /// </summary>
    internal static string Stahlbezeichnung()=> Gl.AktuellesProjekt.Stahlbez ?? SprachenMgr.Betonstahl;

    internal static ClosedXML.Excel.XLWorkbook ExcelWorkBook(out PageMgr pageMgr, int letzteSpaltenLfdNr, [Melmeren.InlineInstanceExpected] Span<int> _4PageDatenreferenz,
        bool intern, string? header = null, string? prjTxt = null, string? bauteilTxt = null, (string anrede, Melmeren.Kontaktdaten? kontaktdaten) anschrift = new())
    {
        var r = new ClosedXML.Excel.XLWorkbook();
        var ws = r.Worksheets.Add("MELMEREN");
        // Left alignment covers columns 1 up to the smaller of the letter count and
        // letzteSpaltenLfdNr.
        ws.Columns(1, Math.Min(Melmeren.CharExts.BuchstabenEN.Count, letzteSpaltenLfdNr)).Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Left; //die ersten 'letzteSpaltenLfdNr' Spalten von A bis Z
        // The logo must be provided before NeueSeite, which reads its temporary file path.
        ClosedXmlExts.Firmenlogo.Bereitstellen();
        pageMgr = PageMgr.New(0, 1, 45, letzteSpaltenLfdNr, _4PageDatenreferenz);
        ClosedXmlExts.NeueSeite(ws, pageMgr, ClosedXmlExts.Firmenlogo.Tempdateipfad, intern, true, header, prjTxt, bauteilTxt, anschrift);
        return r;
    }

    internal static bool LoescheProdplaene(MiviTro.Professional.vdObjects.vdDocument doc)
    {
        var lage0_2CharsEN = LagenMgr.Lage2CharsEN_AusLayernameSpan();
        var layernameKeinPlan=LayerMgr.Get(Bamlayerkenner.Planlayout, doc, LayerMgr.Layername(Bamlayerkenner.Planlayout) + "_PR", false);
        var ebenen = Melmeren._Inlinesammlungsausdruecke.Create3 (LayerMgr.Produktionsplanlayout(doc, lage0_2CharsEN), LayerMgr.Get(Bamlayerkenner.Production, doc, LayerMgr.Layername(Bamlayerkenner.Production, lage0_2CharsEN), true), layernameKeinPlan);
        // The third layer is passed only when it was found. A null entry is cut off, leaving the
        // first two layers.
        LayerMgr.LoescheObjekte(doc, Melmeren.TernaryNumSys.Drei, Ebenen: ebenen.AsSpan()[..(ebenen[2] is null?2:3)]);
        return true;
    }
}
