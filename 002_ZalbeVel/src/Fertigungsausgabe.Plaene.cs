using ClosedXML.Excel;

using Melmeren;

using MiviTro.Geometry;
using MiviTro.Professional.vdObjects;

using SharedVDraw;

namespace ZalbeVel;

internal static partial class Fertigungsausgabe
{
    /// <summary>Table rows that fit on one production sheet above the drawing.</summary>
    const int ZeilenProBlatt = 40;
    /// <summary>Row height of the steel list (3.5 mm) in the model at 1:50.</summary>
    const float ZeilenhoeheImModel = 3.5f * 50;

    /// <summary>
    /// The production sheet(s) of one mat at <paramref name="planlayoutInsPt"/> (lower right of the
    /// sheet): the production layout, its texts (name, machine file, scale), the steel list at the
    /// top (continued on further sheets to the right when it is longer than a sheet) and the mat
    /// drawn in production form below it, shrunk when it does not fit above the title block.
    /// </summary>
    private static void PlaeneGenerieren(MiviTro.Professional.vdObjects.vdDocument doc, string bezeichnung, gPoint planlayoutInsPt, Papierformat papier, BamTeppich t,
        Teppichgrafikkonturstile styles, MiviTro.Professional.vdObjects.vdDocument planDokument, Maschinendateiformat format)
    {
        doc.MarkEntsCount();
        var (aussen, innen) = PlanlayoutMgr.Einfuegen(doc, AbgeleiteterPlan.Fertigungsplan, PlanlayoutMgr.DateinameProd, planlayoutInsPt, planDokument, false);
        if (aussen == null || innen == null) return;
        var sel = doc.GetNewlyCreated();
        // The sheet belongs to the mat's layer: its production plan layer is what is shown, printed and deleted again.
        var planlayer = LayerMgr.Produktionsplanlayout(doc, BamLage.ToLage2CharsEN(t.LageDEU()));
        foreach (var fig in sel) if (fig is MiviTro.Professional.vdPrimaries.vdFigure f) f.Layer = planlayer;
        Melmeren.Index pageindex = new(1);
        aussen.SetXPropInt("Page", (int)pageindex);
        aussen.SetXPropInt("Content", t.LfdNr);
        PlanlayoutMgr.VerwalteFertigungsplanTextXProp(sel, bezeichnung, format, Gl.AktuellesBauteil.GetMaszstabBezeichnung(true));

        var staebe = GetStaebe(t, out var positionen, out var elemBreite);
        var baender = GetBands(t, staebe, elemBreite);
        var rahmen = innen.BoundingBox;
        int zeilen = Math.Min(positionen.Count + 12, ZeilenProBlatt);
        var tabellenInsPt = new gPoint(rahmen.Left + PlanlayoutMgr.BasisRandabstandProedplanMM, rahmen.Top - PlanlayoutMgr.BasisRandabstandProedplanMM);

        // Zeichnung: unterhalb der Stahlliste, oberhalb des Plankopfs
        var bereich = new Box(new gPoint(rahmen.Left + LinkeTeppichkanteBisKoordYtextImModel, rahmen.Bottom + PlanlayoutMgr.BasisPlankopfhoeheProdplanMM + UntereTeppichkanteBisBlattrandImModel),
            new gPoint(rahmen.Right - RechteTeppichkanteBisBlattrandImModel, tabellenInsPt.y - (zeilen + 1) * ZeilenhoeheImModel));
        var block = TeppichMgr.Teppichbewehrungsblock(doc, t, styles, null, 1, true, staebe, baender);
        if (block != null && bereich.Width > 0 && bereich.Height > 0)
        {
            var box = block.BoundingBox;
            double faktor = Math.Min(1, Math.Min(bereich.Width / box.Width, bereich.Height / box.Height));
            block.Xscale *= faktor;
            block.Yscale *= faktor;
            block.Update();
            box = block.BoundingBox;
            block.InsertionPoint = block.InsertionPoint + new gPoint(bereich.Left + (bereich.Width - box.Width) / 2 - box.Left, bereich.Bottom - box.Bottom);
            block.Update();
        }

        int startBarPosIndex = 0;
        double sumkg = 0;
        float maxBreite = (float)rahmen.Width;
        while (!DoFertigungsplan(doc, ref tabellenInsPt, papier, t, ref startBarPosIndex, zeilen, positionen.AsSpan(), baender, ref sel, ref planlayoutInsPt, ref pageindex, ref sumkg, maxBreite))
        {
            // Die Zeilen des Blattes sind voll: nächstes Blatt rechts daneben.
            if (++startBarPosIndex >= positionen.Count) break;
            var planbreite = papier.Papiermasze(false, 1f).Breite.LayoutmaszToModellmasz(50);
            planlayoutInsPt.x += planbreite;
            tabellenInsPt.x += planbreite;
            doc.MarkEntsCount();
            var (weiterer, _) = PlanlayoutMgr.Einfuegen(doc, AbgeleiteterPlan.Fertigungsplan, PlanlayoutMgr.DateinameProd, planlayoutInsPt, planDokument, false);
            if (weiterer == null) break;
            foreach (var fig in doc.GetNewlyCreated()) if (fig is MiviTro.Professional.vdPrimaries.vdFigure f) { f.Layer = planlayer; sel.Add(f); }
            weiterer.SetXPropInt("Page", (int)++pageindex);
            weiterer.SetXPropInt("Content", t.LfdNr);
            zeilen = ZeilenProBlatt;
        }
    }

    /// <summary>
    /// The steel lists of all mats of the current layer as one Excel file in the layer folder, one
    /// page per mat: bar positions, band and roll support part rows and the masses. Always true.
    /// </summary>
    internal static bool ExcelGenerieren(MiviTro.Professional.vdObjects.vdDocument doc)
    {
        var lage = LagenMgr.Lage();
        var teppiche = TeppichMgr.GetTeppiche(lage);
        if (teppiche.Length == 0)
        {
            MsgBox.Inform(BamSprache.Uebersetzung(1646, "Objekt nicht gefunden"), SprachenMgr.StahllisteFuer1MELMEREN_Element);
            return true;
        }
        Gl.AktuelleBauvorhabenSynchronisieren();
        Gl.Besetztstatusfenster.Anzeigen();
        teppiche.Sort(ATeppichdaten.LfdNrComparison);
        string stahl = ProdPhaseAusgabeMgr.Stahlbezeichnung();
        Span<int> seitendaten = stackalloc int[4];
        using var wb = ProdPhaseAusgabeMgr.ExcelWorkBook(out var seite, Kopfzeilentitel.Length, seitendaten, true, SprachenMgr.StahllisteFuer1MELMEREN_Element,
            Gl.AktuellesProjekt.Vollname, Gl.AktuellesBauteil.Vollname);
        var ws = wb.Worksheet(ClosedXmlExts.WorksheetId);
        Project projekt = new(Control_.Null);
        for (int i = 0; i < teppiche.Length; i++)
        {
            var t = teppiche[i];
            if (i > 0) ClosedXmlExts.NeueSeite(ws, seite, ClosedXmlExts.Firmenlogo.Tempdateipfad, true, true, SprachenMgr.StahllisteFuer1MELMEREN_Element, Gl.AktuellesProjekt.Vollname, Gl.AktuellesBauteil.Vollname);
            var staebe = GetStaebe(t, out var positionen, out var elemBreite);
            var baender = GetBands(t, staebe, elemBreite);
            ws.Cell(seite.StandZeileNr++, 1).Set($"{SprachenMgr.Element_Nr} {t.Bez}", Kopfzeilentitel.Length, bold: Bool3states.Richtig);
            ws.WriteColums(KopfzeilentitelXL, seite.StandZeileNr++, 1, -1, -1, 1, 1, 1, 1);
            double sumkg = 0;
            foreach (var p in positionen)
            {
                double masse = Rundstahlmasz.MasseKg(p.Dmsr, p.Anzahl * p.Laenge);
                sumkg += masse;
                ws.WriteColums([p.Nr, p.Anzahl, p.Dmsr, stahl, BamSprache.Uebersetzung(193, "Gerade"), Math.Round(p.Laenge, (int)LaengenNkommastellen),
                    Math.Round(p.Gesamtlaenge(), (int)LaengenNkommastellen), Math.Round(masse, 2)], seite.StandZeileNr++, 1, -1, -1, 1, 1, 1, 1);
            }
            int nr = positionen.Count > 0 ? positionen[^1].Nr : 0;
            double bandmasse = t.BaendermasseKg(out var bandlaenge, out var bandgeometrieIndex, baender);
            ws.WriteColums([++nr, bandgeometrieIndex, (byte)MelmerenStuecklistetexte.Bandstatt1Nr, SprachenMgr.Band, "", "", Math.Round(bandlaenge), Math.Round(bandmasse, 2)],
                seite.StandZeileNr++, 1, -1, -1, 1, 1, 1, 1);
            double stuetzmasse = BandExts.RollenstuetzteilMasseKg(baender, BamGlo.Projekt, out _);
            ws.WriteColums([++nr, bandgeometrieIndex, projekt.Rollenstuetzkorb.Stabdmsr.DmsrInMM(), stahl, BamProduktion.Formname_Uebersetzt(BamGlo.Einstell.RollenstuetzteilTyp), "",
                Math.Round(BandExts.RollenstuetzteilGesamtStablaenge(baender, BamGlo.Projekt, out _)), Math.Round(stuetzmasse, 2)], seite.StandZeileNr++, 1, -1, -1, 1, 1, 1, 1);
            var gesamtmasse = BamSprache.Uebersetzung(204, "Gesamtmasse");
            ws.Cell(seite.StandZeileNr, 1).Set($"{gesamtmasse} {SprachenMgr.Band}", 7);
            ws.Cell(seite.StandZeileNr++, 8).Set(Math.Round(bandmasse, 2));
            ws.Cell(seite.StandZeileNr, 1).Set($"{gesamtmasse} {stahl}", 7);
            ws.Cell(seite.StandZeileNr++, 8).Set(Math.Round(sumkg + stuetzmasse, 2));
            ws.Cell(seite.StandZeileNr, 1).Set($"{gesamtmasse} {SprachenMgr.Band} + {stahl}", 7, bold: Bool3states.Richtig);
            ws.Cell(seite.StandZeileNr++, 8).Set(Math.Round(sumkg + stuetzmasse + bandmasse, 2), bold: Bool3states.Richtig);
        }
        wb.DateiFertigGestellt(Export.ZieldateipfadImBauteil(".xlsx", lage, true, AbgeleiteterPlan.Fertigungsplan), ws, Kopfzeilentitel.Length, true, Bool.Ja, false);
        return true;
    }
}
