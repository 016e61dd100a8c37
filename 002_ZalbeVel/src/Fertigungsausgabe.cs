/*
 * Builds the production drawings for each carpet of the current layer and the steel list tables
 * printed on them. PlaeneGenerieren finds the frame anchor and the plan template, deletes the old
 * production plans, and passes a fresh insertion point to the per-carpet overload for each carpet,
 * moving one sheet height down each time. DoFertigungsplan fills an eight-column steel list. Its
 * ref parameters (start index, row budget, running mass and page index) carry state between calls,
 * so a list that runs out of rows can continue on a later sheet. The layout distances are in paper
 * units, and the ImModel variants scale them by 50 into model units, the same factor
 * PlaeneGenerieren uses to step between sheets.
 */
using Melmeren;
using SharedVDraw;

namespace ZalbeVel;

internal static partial class Fertigungsausgabe
{
    /// <summary>
    /// Lengths in the steel list are rounded to whole numbers, with zero decimals.
    /// </summary>
    internal const byte LaengenNkommastellen = 0;
    /// <summary>
    /// "Pos.", "Stück", "D [mm]", "Stahlgüte", "Form", "Länge [mm]", "Gesamtlänge [mm]", "Masse [kg]"
    /// </summary>
    static readonly string[] Kopfzeilentitel;
    /// <summary>
    /// The same titles as Kopfzeilentitel, converted once into cell values for the spreadsheet
    /// output.
    /// </summary>
    static readonly ClosedXML.Excel.XLCellValue[] KopfzeilentitelXL;
    internal const float Ausrollrichtungtextgroessenfaktor = 0.5f;
    internal const float WeissraumUmTeppich = 2;
    internal const float MinFreiraumUmText = 1, FreiraumUmText = 2, RandabstandUnten = 4;
    /// <summary>
    /// 1 × 50 = 50 model units.
    /// </summary>
    const float MinFreiraumUmTextImModel = MinFreiraumUmText * 50;
    internal const float LinkeTeppichkante_InnersterStabtextmitte = 3;
    [Melmeren.Anwendungskontext("Ähnlich zu MaszlinienentfernungBeiZeichenhoehenrichtungWegVomTeppich")]
        const float LinkeTeppichkanteBisKoordYtext = FreiraumUmText + MinFreiraumUmText + 8;
        const float LinkeTeppichkanteBisKoordYtextImModel = 50 * LinkeTeppichkanteBisKoordYtext;

    /// <summary>
    /// The second constant is 1 + 2 = 3.
    /// </summary>
    internal const float MaszlinienGrobentfernungVomTeppich = 8,
        MaszlinienentfernungBeiZeichenhoehenrichtungWegVomTeppich = MinFreiraumUmText + 2;

    /// <summary>
    /// The text position is 8 + 2 = 10.
    /// </summary>
    internal const float RechteTeppichkante_rechteMaszlinie = MaszlinienGrobentfernungVomTeppich,
        TextpositionNachRechterMaszlinie = RechteTeppichkante_rechteMaszlinie + 2;

    /// <summary>
    /// 10 + 4 = 14 paper units, which gives 700 in the model.
    /// </summary>
    internal const float RechteTeppichkanteBisBlattrand = TextpositionNachRechterMaszlinie + 4;
    const float RechteTeppichkanteBisBlattrandImModel = 50 * RechteTeppichkanteBisBlattrand;
       
    internal const float UntereTeppichkante_untereMaszlinie = 15;               
    /// <summary>
    /// 50 × (15 + 4) = 950 model units.
    /// </summary>
    const float UntereTeppichkanteBisBlattrandImModel=50*(UntereTeppichkante_untereMaszlinie + RandabstandUnten);

  /// <summary>
  /// Kopfzeilentitel must be assigned before KopfzeilentitelXL, because the spreadsheet titles are
  /// projected from it.
  /// </summary>
  static Fertigungsausgabe()
    {
        // Eight translated titles, one per steel list column, in the order the row cells are
        // written.
        Kopfzeilentitel = [SprachenMgr.Pos_Dot, Melmeren.BamSprache.Uebersetzung(93, "Stück"), Melmeren.BamSprache.Uebersetzung(1114, "D [mm]"), Melmeren.BamSprache.Uebersetzung(94, "Stahlgüte"), Melmeren.BamSprache.Uebersetzung(351, "Form"), Melmeren.BamSprache.Uebersetzung(353, "Länge [mm]"), Melmeren.BamSprache.Uebersetzung(97, "Gesamtlänge [mm]"), Melmeren.BamSprache.Uebersetzung(98, "Masse [kg]")];
        KopfzeilentitelXL = Kopfzeilentitel.Select(e => (ClosedXML.Excel.XLCellValue)e).ToArray();

    }

    /// <summary>
    /// Returns the bars only when ProdStaebe yields an OrthoStab array; any other result gives
    /// null. The positions and element width still come back through the out parameters, and the
    /// arc and bending diameter outputs are discarded.
    /// </summary>
    private static Melmeren.OrthoStab[] GetStaebe(Melmeren.BamTeppich t, out System.Collections.Generic.List<Melmeren.Stabposition> positionen, out double elemBreite)
    {
        if (Melmeren.BamStabgruppe_.ProdStaebe(t.Stabgruppen, out positionen, out var bogen, out elemBreite, out var rechBogendurchmesser, false,
            false) is Melmeren.OrthoStab[] staebe) return staebe;
        return null;
    }

    /// <summary>
    /// An element width of 0 (the default) means the band offset is computed from the carpet's own
    /// width t.Breite().
    /// </summary>
    private static Melmeren.OrthoBand[] GetBands(Melmeren.BamTeppich t, Melmeren.OrthoStab[] staebe, double elemDatenBreite=0) => t.GetBands(staebe, false, true, false,
            (t.MaschinendateiBandoffset(false, elemDatenBreite==0?t.Breite():elemDatenBreite),true));

    /// <summary>
    /// Returns true on every path, including when an exception is caught. The busy window is hidden
    /// on each exit.
    /// </summary>
    internal static bool PlaeneGenerieren(MiviTro.Professional.vdObjects.vdDocument doc)
    {
        Gl.MassentabellenImFokusCAD = false;
        var modelImpEinheiten=doc.IsInImperialUnits();
        Gl.Besetztstatusfenster.Anzeigen();
        try
        {
            var prodpapier = Gl.AktuellesBauteil.ProduktionsplanpapierZEinh();
            Gl.AktuelleBauvorhabenSynchronisieren();
            var anchor = PlanlayoutMgr.AussenrahmenUntenrecht(doc, Gl.AktuellesBauteil.Papier.Item1);
            // Without a frame anchor there is nowhere to place plans, so nothing is changed.
            if (anchor == null)
            {
                Gl.Besetztstatusfenster.Verbergen();
                return true;
            }
            // Old plans are deleted only once a frame anchor and the plan template exist, so a
            // missing one leaves them untouched.
            var planDokument = PlanlayoutMgr.DateilesenA4(modelImpEinheiten,
                        Gl.AktuellesBauteil.Typ.HasFlag(Melmeren.MelmerenArten.Rohrmatte).ToBool());
            if (planDokument == null)
            {
                Gl.Besetztstatusfenster.Verbergen();
                return true;
            }
            // Deletion happens only after both prerequisites were found.
            ProdPhaseAusgabeMgr.LoescheProdplaene(doc);
            var bluepnt = anchor;
            var L = LagenMgr.Lage(); var teppichlinien = new Teppichgrafikkonturstile(doc);
            var szName = Gl.AktuellesBauteil.EinbauLageIndex(L, out var stueck);
            var ort = TeppichMgr.GetTeppiche(L);
            // Sorting by running number fixes the top-to-bottom order of the sheets.
            ort.Sort(Melmeren.ATeppichdaten.LfdNrComparison);
            // The machine file format depends on the TEC setting: TEC when it is set, otherwise
            // AUT.
            var der = Melmeren.BamGlo.Einstell.SchreibTEC?Melmeren.Maschinendateiformat.TEC:Melmeren.Maschinendateiformat.AUT;
            foreach (var t in ort)
            {
                PlaeneGenerieren(doc,
                    Melmeren.Teppichbezeichnung.LaufendeNrMitLagebez(t.LfdNr, szName, stueck),
                    new(bluepnt), prodpapier, t, teppichlinien, planDokument, der);
                // Each following carpet is placed one paper height plus spacing lower, scaled by
                // 50 into model units.
                bluepnt.y -= prodpapier.HoehePlusSpielraum().LayoutmaszToModellmasz(50);
            }
            PlanlayoutMgr.LayerschutzstatusVerwalten(Gl.AktuelleBamlayerphase, true, Melmeren.Bool.True);
            doc.Redraw(true);
            Gl.Besetztstatusfenster.Verbergen();
        }
        catch
        {
            Gl.Besetztstatusfenster.Verbergen();
        }
        return true;
    }

    /// <summary>
    /// Returns false when rowcount is 0 or less, or when the row budget runs out inside the bar
    /// loop; returns true only after the band, roll-support and summary blocks are written. sumkg
    /// accumulates across calls through ref.
    /// </summary>
    private static bool DoFertigungsplan(MiviTro.Professional.vdObjects.vdDocument doc,
        ref MiviTro.Geometry.gPoint tabellenInsPt, Melmeren.Papierformat papier, 
        Melmeren.BamTeppich t, ref int startBarPosIndex, int rowcount, Span<Melmeren.Stabposition> positionen, Span<Melmeren.OrthoBand> baender,
        ref MiviTro.Professional.vdCollections.vdSelection sel, ref MiviTro.Geometry.gPoint planlayoutInsPt,
         ref Melmeren.Index pageindex, ref double sumkg, float maxTabellenbreiteImModell)
    {
        string stgueBez = ProdPhaseAusgabeMgr.Stahlbezeichnung(), bandbezeichnung = SprachenMgr.Band;
        // With no rows available nothing is drawn and the start index stays unchanged.
        if (rowcount <= 0) return false;
        var melmeren = new TableBuilder(doc, tabellenInsPt, 8, papier, Gl.AktuellesBauteil.Maszstabnenner(false),
            maxTabellenbreiteImModell);
        // The widths add up to 15+15+20+25+25+25+30+25 = 180, matching Spw in the roll-support
        // table below.
        melmeren.SetzeSpaltenbreiten([15, 15, 20, 25, 25, 25, 30, 25]);
        melmeren.SetHorAlign(MiviTro.Professional.Constants.VdConstHorJust.Left, 6);
        melmeren.SetzeSchriftgroesse(3.5);
        melmeren.ZellenverbundzeileFuellen_Umbrechen(SprachenMgr.StahllisteFuer1MELMEREN_Element);
        melmeren.SetzeSchriftgroesse(1.8);
        melmeren.SetHorAlign(MiviTro.Professional.Constants.VdConstHorJust.Right);
        for (int a = 0; a < Kopfzeilentitel.Length; a++)
            melmeren.PutString(Kopfzeilentitel[a]);
        melmeren.NeueZeile(3.5);
        melmeren.SchreibortMarkieren();
        double by;
        Project mas = new(Control_.Null);
        var geradeTxt = Melmeren.BamSprache.Uebersetzung(193, "Gerade");
        // Each bar position fills all eight columns. The mass is computed from diameter and count
        // × length and added to the running sumkg.
        for (int i = startBarPosIndex; i < positionen.Length; i++)
        {
            var el = positionen[i];
            melmeren.PutString(el.Nr.ToString(), false);
            melmeren.PutString(el.Anzahl.ToString(), false);
            melmeren.PutString(Melmeren.Zahlen_.ToStringEN(el.Dmsr, 3, MidpointRounding.ToEven), false);
            melmeren.PutString(stgueBez, false);
            melmeren.PutString(geradeTxt, false);
            melmeren.PutString(Melmeren.Zahlen_.ToStringEN(el.Laenge, Fertigungsausgabe.LaengenNkommastellen, MidpointRounding.ToEven), false);
            by = Melmeren.Rundstahlmasz.MasseKg(el.Dmsr, el.Anzahl * el.Laenge);
            sumkg += by;
            melmeren.PutString(Melmeren.Zahlen_.ToStringEN(el.Gesamtlaenge(), Fertigungsausgabe.LaengenNkommastellen, MidpointRounding.ToEven), false);
            melmeren.PutString(Melmeren.Zahlen_.ToStringEN(by, 2, MidpointRounding.ToEven), false);
            melmeren.NeueZeile();
            rowcount--;
            // Once the row budget hits zero, the table is framed and the loop index is handed back
            // through startBarPosIndex. The false return tells the caller the list is not
            // finished.
            if (rowcount == 0)
            {
                melmeren.RahmenJederSpalteZeichnen(true);
                startBarPosIndex = i;
                return false;
            }
        }
        // The band row is numbered one past the last bar position's Nr. An empty span falls back
        // to the default position's Nr.
        var stgueIndex = Melmeren.CollectionExts.ElementAtOr<Melmeren.Stabposition>(positionen, positionen.Length - 1, default).Nr;
        var m = t.BaendermasseKg(out var l, out var bandgeometrieIndex, baender);
        var f2= Math.Round(m, 2);
        var str0= Melmeren.Zahlen_.ToStringEN(f2);
        // Band row: the count column shows the band geometry index, the diameter column shows the
        // numeric value of Bandstatt1Nr, and the grade column shows the band name. Form and length
        // stay empty.
        melmeren.PutString(++stgueIndex+"");
        melmeren.PutString(bandgeometrieIndex.ToString());
        melmeren.PutString($"{(byte)Melmeren.MelmerenStuecklistetexte.Bandstatt1Nr}");
        melmeren.PutString(bandbezeichnung);
        melmeren.PutString(null);
        melmeren.PutString(null);
        melmeren.PutString($"{Melmeren.Zahlen_.ToStringEN(l, 0, MidpointRounding.ToEven):0}");
        melmeren.PutString(string.Format("{0:0.00}", str0));
        melmeren.NeueZeile();
        rowcount--;
        // Roll-support row: numbered one after the band row, with its own total bar length and
        // mass f.
        var f = Melmeren.BandExts.RollenstuetzteilMasseKg(baender, Melmeren.BamGlo.Projekt, out _);
        melmeren.PutString((++stgueIndex)+"");
        melmeren.PutString(bandgeometrieIndex.ToString());
        melmeren.PutString(Melmeren.Zahlen_.ToStringEN(mas.Rollenstuetzkorb.Stabdmsr.DmsrInMM(), 3, MidpointRounding.ToEven));
        melmeren.PutString(stgueBez);
        melmeren.PutString(Melmeren.BamProduktion.Formname_Uebersetzt(Melmeren.BamGlo.Einstell.RollenstuetzteilTyp));
        melmeren.PutString(null);
        melmeren.PutString(Melmeren.Zahlen_.ToStringEN(Melmeren.BandExts.RollenstuetzteilGesamtStablaenge(baender, Melmeren.BamGlo.Projekt, out _),0,MidpointRounding.ToEven));
        melmeren.PutString(Melmeren.Zahlen_.ToStringEN(f, 2, MidpointRounding.ToEven));
        melmeren.NeueZeile();
        melmeren.RahmenJederSpalteZeichnen(true);
        melmeren.NeueZeile(3.5);
        melmeren.SchreibortMarkieren();
       
        //3zeilige Mengenzusammenstellung
        melmeren.AlleZellenVerbinden_DannInZweiTeilen(7);
        melmeren.SetHorAlign(MiviTro.Professional.Constants.VdConstHorJust.Center);
        var gesamtmasseTxt = Melmeren.BamSprache.Uebersetzung(204, "Gesamtmasse");

        melmeren.PutString($"{gesamtmasseTxt} {bandbezeichnung}");
        melmeren.SetHorAlign(MiviTro.Professional.Constants.VdConstHorJust.Right);
        melmeren.PutString(string.Format("{0:0.00}", str0));
        melmeren.NeueZeile();

        melmeren.SetHorAlign(MiviTro.Professional.Constants.VdConstHorJust.Center);
        melmeren.PutString($"{gesamtmasseTxt} {stgueBez}");
        melmeren.SetHorAlign(MiviTro.Professional.Constants.VdConstHorJust.Right);
        melmeren.PutString(string.Format("{0:0.00} ", Melmeren.Zahlen_.ToStringEN ( sumkg+f,2,MidpointRounding.ToEven)));
        melmeren.NeueZeile();
        melmeren.SetHorAlign(MiviTro.Professional.Constants.VdConstHorJust.Center);
        melmeren.PutString($"{gesamtmasseTxt} {bandbezeichnung} + {stgueBez}");
        melmeren.SetHorAlign(MiviTro.Professional.Constants.VdConstHorJust.Right);
        melmeren.PutString(Melmeren.Zahlen_.ToStringEN(sumkg + f + m, 2, MidpointRounding.ToEven) + " ");
        melmeren.NeueZeile();

        // The end position is saved first. RestorePt jumps back to the point marked after the
        // list, and one merged row of 3 × 3.5 = 10.5 is laid over the three summary rows before
        // rowcount is reduced by them.
        var nps = melmeren.AktuellerSchreibort();
        melmeren.RestorePt();
        melmeren.SetZeilenhoehe(3.5*3);
        rowcount -= 3;
        melmeren.AlleZellenVerbinden();
        melmeren.PutString(null);

        // 180 / 13 = 13.846… truncates to 13.84. The first column gets 180 − 12 × 13.84 = 13.92,
        // so all 13 columns still total 180.
        const float Spw = 180, Lspw = 12; float spaltenbreitenRchts = MathF.Round( Spw / (Lspw + 1), 2, MidpointRounding.ToZero);
        Span<float> spws = [Spw - Lspw * spaltenbreitenRchts, spaltenbreitenRchts, spaltenbreitenRchts, spaltenbreitenRchts, spaltenbreitenRchts, spaltenbreitenRchts, spaltenbreitenRchts, spaltenbreitenRchts, spaltenbreitenRchts, spaltenbreitenRchts, spaltenbreitenRchts, spaltenbreitenRchts, spaltenbreitenRchts];
        // With fewer than four rows left, the roll-support table goes onto a new sheet one paper
        // width to the right. A new table is started there, bounded by the inserted block's width.
        if (rowcount < 4)
        {
            var planbreite = papier.Papiermasze(false, 1f).Item1.LayoutmaszToModellmasz(50);
            planlayoutInsPt.x += planbreite;
            // Marking the entity count first lets GetNewlyCreated return only the entities of the
            // inserted sheet for the selection.
            VdDocumentExts.MarkEntsCount(doc);
            var blueplayer = PlanlayoutMgr.Einfuegen(doc, AbgeleiteterPlan.Fertigungsplan, "ger_prod.vdcl", planlayoutInsPt);
            sel.AddRange(doc.GetNewlyCreated());
            // The page index is incremented before it is stored. The sheet is also tagged with the
            // carpet's running number.
            blueplayer.Item1.SetXPropInt("Page", (int)++pageindex);
            blueplayer.Item1.SetXPropInt("Content", t.LfdNr);
            tabellenInsPt.x += planbreite;
            melmeren.Dispose();
            melmeren = new TableBuilder(doc, tabellenInsPt, 8, papier, Gl.AktuellesBauteil.Maszstabnenner(false),
                (float)blueplayer.Item2.BoundingBox.Width);
        }
        else
        {
            // Otherwise the table continues below the summary, at the saved end position.
            melmeren.SetCursor(nps, false);
        }
        melmeren.NeueZeile();
        melmeren.SetZeilenhoehe(3.5);
        melmeren.SetzeSpaltenbreiten(spws);
        melmeren.SetHorAlign(MiviTro.Professional.Constants.VdConstHorJust.Left);
        melmeren.SetzeSchriftgroesse(3.5); melmeren.PutString(Melmeren.BamRollenstuetzteil.Formname_Uebersetzt(), false);  melmeren.NeueZeile();
        melmeren.SetzeSchriftgroesse(1.8);
        melmeren.SchreibortMarkieren();
        melmeren.NeueZeile();
        //erste spalte
        int startSpaltenIndex = 0;
        // The first column holds the row label, and each band gets one column after it.
        melmeren.PutString(Melmeren.BamSprache.Uebersetzung(796, "Nr."), true);
        startSpaltenIndex++; melmeren.SetHorAlign(MiviTro.Professional.Constants.VdConstHorJust.Right);
        foreach (var band in baender)
        {
            melmeren.PutString(band.Name);// ID
        }
       
        startSpaltenIndex += baender.Length;
        // Columns without a band are filled with empty cells so each row is complete before
        // NeueZeile.
        for (; startSpaltenIndex < melmeren.Spaltenanzahl; startSpaltenIndex++) melmeren.PutString(null);
        melmeren.NeueZeile();
        //2. zeile, stahlformdaten
        startSpaltenIndex = 0;
        melmeren.SetHorAlign(MiviTro.Professional.Constants.VdConstHorJust.Left);
        melmeren.PutString("Ø/L [mm]");
        startSpaltenIndex++;
        melmeren.SetHorAlign(MiviTro.Professional.Constants.VdConstHorJust.Right);
        foreach (var band in baender)
        {
            // Each band column shows the roll-support basket diameter and bar length, separated by
            // a slash.
            melmeren.PutString($"{band.RollenstuetzkorbDmsr}/{band.RollenstuetzkorbStablaenge}");
        }
        startSpaltenIndex += baender.Length;
        for (; startSpaltenIndex < melmeren.Spaltenanzahl; startSpaltenIndex++) melmeren.PutString(null);
        melmeren.NeueZeile();
        melmeren.RestorePt();
        melmeren.SetZeilenhoehe(7);
        // The row height is restored to 7 before the builder is disposed.
        melmeren.Dispose();
        return true;
    }
 }
