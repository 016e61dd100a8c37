/*
 * Lays out steel mass tables as TableBuilder pages in a vdDocument: a per-element table, a
 * per-category table, a per-position totals block and an overview with a per-diameter table.
 * Teppichmassentabelle walks the sorted elements and derives each element's bar, support and band
 * masses. It adds those masses to the caller's Auswertung and writes one row per element, opening
 * a new frame and header when a page is full. The category routines share the row counter iZeile
 * and the page index by ref, and NeueSeiteWennVoll swaps in a new TableBuilder with a repeated
 * head once the counter reaches its limit. Every new TableBuilder created here comes from
 * NeueTabelle, which writes the common title, page number, project and date lines.
 */
using Melmeren;
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdObjects;
using SharedVDraw;
using static System.Math;

namespace ZalbeVel

{
    internal static partial class MassenTabelle
    {
        #region Konstanten
        /// <summary>
        /// Decimal places for every Round call in Teppichmassentabelle; the other tables pass the
        /// literal 2 to their own rounding.
        /// </summary>
        internal const byte LaengenNkommastellen = 2;
        
        internal const string Stammdateiname = "MassTable_All";
        /// <summary>
        /// Derived from the base name, giving MassTable_All.xlsx.
        /// </summary>
        internal const string DateinameExcel = Stammdateiname + ".xlsx";

        #endregion

        /// <summary>
        /// Returns the element's bars from its bar groups, together with their positions, the
        /// element data width and the reinforcement mass; the Stabmaszen array that ProdStaebe also
        /// fills is dropped.
        /// </summary>
        private static OrthoStab[] GetStaebe(BamTeppich t, out List<Stabposition> positionen, out double elemBreite, out double massebew)
        {
            Stabmaszen[] maszen;
            return BamStabgruppe_.ProdStaebe(t.Stabgruppen, out positionen, out maszen, out elemBreite, out massebew);
        }

        /// <summary>
        /// Builds the element's bands from its bars. The overhang comes from
        /// MaschinendateiBandoffset for the given width, and a width of 0 means the element's own
        /// Breite(). The three booleans and splitGeradBand are passed through to
        /// BamTeppich.GetBands as they are.
        /// </summary>
        private static OrthoBand[] GetBands(BamTeppich t, OrthoStab[]staebe, double elemDatenBreite = 0)
        {
            return t.GetBands(staebe,
                              false,
                              true,
                              false,
                              (
                                  Ueberstand: t.MaschinendateiBandoffset(false, elemDatenBreite == 0 ? t.Breite() : elemDatenBreite),
                                  splitGeradBand: true
                              ));
        }
        /// <summary>
        /// Returns the four column captions for a quantity header, each with the mass unit
        /// appended; the component caption is the fixed text MELMEREN followed by the unit, so a
        /// unit text u gives MELMEREN+u.
        /// </summary>
        private static (string Stabgruppe, string Bauteil, string Zusatz, string Gesamt) Mengenkopfzeile_Spaltennamen(string Masseneinheit)
        {
            return (SprachenMgr.Stabgruppe, "MELMEREN" + Masseneinheit, SprachenMgr.Zusatz + Masseneinheit, SprachenMgr.Gesamt + Masseneinheit);
        }
        /// <summary>
        /// Adds every scattered bar group of the given position to zielcontainer, one entry per
        /// group with its diameter and total bar length, and massCalculator turns those into a
        /// mass. Returns true when at least one group was found; the group collection is disposed
        /// when the method returns.
        /// </summary>
        private static bool NBBewStabmaszenHinzugefuegt(Auswertung zielcontainer, LageDE lage, Func<double, double, double> massCalculator)
        {
            using var streuBew = StabgruppeMgr.GetStabgruppen(lage);

            foreach (RebarGroup.Stabgruppe sg in streuBew)
            {
                zielcontainer.Add(sg.Dmsr(), sg.GesamtStablaenge(), massCalculator);
            }

            return !streuBew.IsNullOrEmpty();
        }

        /// <summary>
        /// Writes the element mass table for one position and returns the builder holding its last
        /// page, so the caller can keep drawing on it. pageindex, planRahmenInsPt_UntenRecht and
        /// gesamtspiralanzahl are advanced for the caller, and statMelmeren collects the totals
        /// that the final Summe row prints.
        /// </summary>
        internal static TableBuilder Teppichmassentabelle(vdDocument doc, LageDE lage, Papierformat papier,
                                            gPoint tabellenInsPt,
                                            ref Melmeren.Index pageindex, ref Auswertung statMelmeren,
                                            ref gPoint planRahmenInsPt_UntenRecht,
                                            float maxTabellenbreiteImLYT,
                                            Func<double, double, double> massCalculator,
                                            FileInfo[] btFiles,
                                            ref int gesamtspiralanzahl
                                            )
        {
            // Imperial documents switch both the unit texts and the numeric factors below.
            var imp = doc.IsInImperialUnits();

            EinheitenMLT einheiten = new EinheitenMLT(imp);
            ProdPhaseAusgabeMgr.Spc_EinheitenTxt(einheiten); //statische Variable Spc_EinheitenTxt_ Initialisieren
            var tablebuilder = NeueUeberschrift(doc, lage, tabellenInsPt, (int)pageindex, papier, maxTabellenbreiteImLYT, einheiten);

            int anzteppicheAufSeite = 0;

            // Page height plus tolerance, used to step the frame insertion point down when a page
            // break opens a new frame.
            var hVollesFormat = tablebuilder.papierHPlusToleranz;
            double SchlankeUmrechnungsFaktor = 1;
            float i3HMultiplikator = 1f;
            // For imperial documents, lengths handed to the statistics are scaled by the
            // mm-to-inch factor and every mass below by i3HMultiplikator; in metric both factors
            // stay 1, so values pass through unchanged.
            if (imp)
            {
                SchlankeUmrechnungsFaktor = Einheiten.FactorMmToIn;
                i3HMultiplikator = 2.2046227f;
            }
            var teppiche = TeppichMgr.GetTeppiche(lage, btFiles);

            // Rows are printed in running-number order of the elements, not in the order
            // GetTeppiche returns them.
            teppiche.Sort(ATeppichdaten.LfdNrComparison);


            foreach (var t in teppiche)
            {
                // GetBands is called with a width of 0, so the band overhang is derived from the
                // element's Breite() rather than from elemDatenBreite.
                var staebe = GetStaebe(t, out var positionen, out var elemDatenBreite, out var massebew);
                var Baender = GetBands(t, staebe, 0).AsSpan();


                //baender werden nach stabpositionen mit ueberstand berechnet
                massebew *= i3HMultiplikator;
                // Mass of the roll support parts computed from the bands; it is counted in the
                // steel column, not in the band column.
                var rollenauflagemasse_kg = Baender.RollenstuetzteilMasseKg(BamGlo.Projekt, out _) * i3HMultiplikator;


                // Besides the band mass, this yields the total band length and the number of
                // spirals for this element.
                var baendermasse_kg = t.BaendermasseKg(out var gesamtBandlaenge, out var anzSpiralen, Baender) * i3HMultiplikator;

                // The rounded band mass goes to the statistics and the band column, while the
                // total column below adds the unrounded value, so a printed total can differ in
                // the last digit from steel plus band as printed.
                var baendermasse_gerundet = Round(baendermasse_kg, LaengenNkommastellen);


                {
                    //damit dann von den teppichen die mengenzusammenfassung auf die insgesamt ben√∂tigte Spiralanzahl kommt
                    gesamtspiralanzahl += anzSpiralen;

                    // The band length and support bar length are rounded before being added to the
                    // statistics, while the support mass is added unrounded.
                    var positionenSpan = positionen.AsSpan();
                    statMelmeren.AddTeppichdaten(ref positionenSpan,
                                                massCalculator,
                                                baendermasse_gerundet,
                                                Round(gesamtBandlaenge, LaengenNkommastellen),
                                                rollenauflagemasse_kg,
                                                Round(Baender.RollenstuetzteilGesamtStablaenge(BamGlo.Projekt, out _), LaengenNkommastellen),
                                                (Melmeren.MehrpraezisionsZahl<double, float>)SchlankeUmrechnungsFaktor);
                }

                // Name cell left-aligned, the three mass cells right-aligned.
                tablebuilder.SetHorAlign(VdConstHorJust.vdAlignLeft);
                tablebuilder.PutString(t.Bez, true);

                tablebuilder.SetHorAlign(VdConstHorJust.vdAlignRight);
                // Worked example: massebew 100, support mass 5 and band mass 12.3456 give the
                // cells 105, 12.35 and 117.35.
                tablebuilder.ZeileFuellen_Umbrechen(true,
                                                         Round(massebew + rollenauflagemasse_kg, LaengenNkommastellen),
                                                         baendermasse_gerundet,
                                                         Round(massebew + rollenauflagemasse_kg + baendermasse_kg, LaengenNkommastellen));

                // Page break after 32 rows: the counter runs 0 to 31 and the row just written is
                // already on the page, so the 32nd row triggers the new frame and a fresh header,
                // and the counter restarts at 0. The break also happens when that row was the last
                // one, and then the Summe row lands on the new page.
                if (anzteppicheAufSeite != 31)
                {
                    anzteppicheAufSeite++;
                }
                else
                {
                    // Moves the frame insertion point down so the new frame is placed below the
                    // previous one; the frame call advances pageindex and returns the new table
                    // origin.
                    planRahmenInsPt_UntenRecht.y -= Planlayout.LayoutmaszToModellmasz(hVollesFormat, 50d);
                    (_, _, var tabellenInsPt_neu) = PlanlayoutMgr.FuegeMengentabellenrahmenEin(doc, planRahmenInsPt_UntenRecht, ref pageindex, papier);
                    tablebuilder = NeueUeberschrift(doc,
                                                       lage,
                                                       tabellenInsPt_neu,
                                                       (int)pageindex,
                                                       papier,
                                                       maxTabellenbreiteImLYT,
                                                       einheiten);
                    anzteppicheAufSeite = 0;
                }
            }

            //SeitenSumme
            {
                tablebuilder.SetHorAlign(VdConstHorJust.vdAlignLeft);
                tablebuilder.PutString(SprachenMgr.Summe, false);

                tablebuilder.SetHorAlign(VdConstHorJust.vdAlignRight);
                // The sum is read from statMelmeren's totals, not from the rows above. Because the
                // caller passes it by ref, it also includes anything it held on entry.
                tablebuilder.ZeileFuellen_Umbrechen(false,
                            [
                                Zahlen_.Gerundet(statMelmeren.GesamtSpiralmassen + statMelmeren.GesamtBewehrungsmassen, LaengenNkommastellen),
                                Zahlen_.Gerundet(statMelmeren.GesamtBandmassen, LaengenNkommastellen),
                                Zahlen_.Gerundet(statMelmeren.GesamtStahlmassen, LaengenNkommastellen)
                            ]);
            }
            // The returned builder belongs to the last page, which may differ from the first one
            // created.
            return tablebuilder;
        }
        /// <summary>
        /// Starts a page of the element table: a NeueTabelle with 7 mm title rows, 5 mm from the
        /// project lines on and 7 mm afterwards. It then writes the header row for name, steel,
        /// band and total, each with the mass unit text appended.
        /// </summary>
        internal static TableBuilder NeueUeberschrift(vdDocument doc, LageDE lage, gPoint upperleft, int pagenr, Papierformat papierANSI,
                                                        float maxTabellenbreiteImLYT, EinheitenMLT einheiten)
        {


            var tablebuilder = NeueTabelle(doc, pagenr, papierANSI, maxTabellenbreiteImLYT, upperleft, 7, lage, 5, null, 7);

            // Item3 of the unit texts is the mass unit suffix, the same one Gesamtuebersicht reads
            // as einheitenAn.
            var einheitenAn = ProdPhaseAusgabeMgr.Spc_EinheitenTxt(einheiten).Item3;
            {
                // Four widths matching the four cells each data row writes: name, steel, band and
                // total.
                tablebuilder.SetzeSpaltenbreiten([
                                                        60f,  //nr
                                                        35f,
                                                        35f,
                                                        50f,
                                                        ]);
                tablebuilder.PutString(SprachenMgr.Element_Nr, true);
                tablebuilder.SetHorAlign(VdConstHorJust.vdAlignRight);
                tablebuilder.PutString(ProdPhaseAusgabeMgr.Stahlbezeichnung() + einheitenAn, true);
                tablebuilder.PutString(SprachenMgr.Band + einheitenAn, true);
                tablebuilder.PutString(SprachenMgr.Gesamt + einheitenAn, true);
            }

            // Closes the header row so the first element starts on a new line.
            tablebuilder.NeueZeile();
            return tablebuilder;
        }

        #region Band
        /// <summary>
        /// Creates a TableBuilder at the given upper-left layout point and writes the page head:
        /// title and page number, the two project description lines with today's date, and the
        /// position line unless lage is none or all. Rows are zeilenhoeheMM high for the title,
        /// zeilenhoeheAbBauvorhaben from the project lines on, and zeilenhoeheDanach afterwards
        /// unless it is 0. The builder is returned ready for the caller's first row.
        /// </summary>
        internal static TableBuilder NeueTabelle(vdDocument doc,
                                            int pagenr,
                                            Papierformat papier,
                                            float maxTabellenbreiteImLYT,
                                            gPoint einguegept_ObenlinksImLYT,
                                            double zeilenhoeheMM,
                                            LageDE lage = LageDE.NichtBestimmt,
                                            double zeilenhoeheAbBauvorhaben = 5,
                                            string? massenthema = null,
                                            double zeilenhoeheDanach = 0)
        {


            var tablebuilder = new TableBuilder(doc,
                                einguegept_ObenlinksImLYT,
                                zeilenhoeheMM,
                                papier,
                                Gl.AktuellesBauteil.Maszstabnenner(false),
                                maxTabellenbreiteImLYT
                                //kein CellMinHeight, damit aepmts nicht in einzellne V√§ter aufgetrennt werden und dann zeilenweise platzieren den AEp nicht ganz oben starten
                                );

            // Two columns for the head: a wide left cell for texts and a narrow right one for page
            // number and date.
            tablebuilder.SetzeSpaltenbreiten([160,20]);
            tablebuilder.SetStyle("Mono");
            tablebuilder.SetzeSchriftgroesse(1.8);
            tablebuilder.SetHorAlign(VdConstHorJust.vdAlignLeft);

            // √úberschrift und Seitennummer
            tablebuilder.PutString(massenthema ?? SprachenMgr.MELMEREN_Element_Massen, false);
            // The page number goes in the right column, right-aligned.
            tablebuilder.PutString($"{Melmeren.BamSprache.Page} {pagenr}", false, VdConstHorJust.vdAlignRight, VdConstHorJust.vdAlignLeft);
            tablebuilder.NeueZeile();

            //size kleiner
            tablebuilder.SetZeilenhoehe(zeilenhoeheAbBauvorhaben);

            (string BeschreibungErsteZeile, string BeschreibungZweiteZeile) = Gl.BeschreibungenAktuellerBauvorhaben(lage);


            // Zeilen mit Bauvorhaben und Datum
            tablebuilder.PutString(BeschreibungErsteZeile, false);
            // The dots in this format are literal characters, so the date always prints as
            // day.month.year whatever the culture.
            tablebuilder.PutString(DateTime.Now.ToString("dd.MM.yyyy"), false, VdConstHorJust.vdAlignRight, VdConstHorJust.vdAlignLeft);

            tablebuilder.NeueZeile();
            tablebuilder.PutString(BeschreibungZweiteZeile, false);

            if(!lage.IsKeineOrAlle())
            {
                tablebuilder.NeueZeile();
                tablebuilder.PutString(SprachenMgr.Lage + ": " + Gl.AktuellesBauteil.EinbaulageNotation(lage, ggfGetBenutzerBezeichnung: true), false);
            }

            // A zeilenhoeheDanach of 0 keeps zeilenhoeheAbBauvorhaben for all following rows.
            if (zeilenhoeheDanach != 0)
            {
                tablebuilder.SetZeilenhoehe(zeilenhoeheDanach);
            }
            // Ends the last head line so the caller starts on a fresh row.
            tablebuilder.NeueZeile();
            return tablebuilder;

        }
        #endregion

        /// <summary>
        /// Writes the overview page: per-position steel, band, total and additional masses, then a
        /// per-diameter table of lengths and masses for element and additional reinforcement.
        /// Per-position rows are read from Gl.MengenauswertungBAM and Gl.MengenauswertungNBB, while
        /// every Summe row comes from the two Auswertung arguments. It opens its own frame and
        /// advances pageindex and rahmenEinfuegept_Untenrechts.
        /// </summary>
        internal static void Gesamtuebersicht(vdDocument doc,
                                    in EinheitenMLT einheiten,
                                    Auswertung alleStatsBamBew,
                                    ref Melmeren.Index pageindex,
                                    Melmeren.Papierformat papier,
                                    ref gPoint rahmenEinfuegept_Untenrechts,
                                    Auswertung allStatsNBB,
                                    Span<LageDE> lagenreihenfolge,
                                    int gesamtspiralanzahl)
        {
            {   // √úbersicht der Bewehrungsstahlmassen
                (_, var rahmen, var tabellenInsPt_) = PlanlayoutMgr.FuegeMengentabellenrahmenEin(doc, rahmenEinfuegept_Untenrechts, ref pageindex, papier);
                // Steps the insertion point down once, right after this frame is placed, so the
                // next frame goes below it.
                rahmenEinfuegept_Untenrechts.y -= Planlayout.LayoutmaszToModellmasz(papier.HoehePlusSpielraum(), 50d);

                // The builder is disposed at the end of this block and is not returned to the
                // caller.
                using var tablebuilder = MassenTabelle.NeueTabelle(doc, pagenr: (int)pageindex, papier,
                             maxTabellenbreiteImLYT: (float)rahmen.BoundingBox.Width,
                             einguegept_ObenlinksImLYT: tabellenInsPt_,
                             zeilenhoeheMM: 7,
                             massenthema: SprachenMgr.Bewehrungsmassen,
                             zeilenhoeheDanach: 7
                             );


                // einheitenL is the length unit text and einheitenAn the mass unit text, used as
                // caption suffixes below.
                var (_, einheitenL, einheitenAn) = ProdPhaseAusgabeMgr.Spc_EinheitenTxt(einheiten);

                tablebuilder.SetHorAlign(VdConstHorJust.vdAlignMiddle);
                tablebuilder.NeueZeile();
                // Merged row across the full width holding the heading text.
                tablebuilder.ZellenverbundzeileFuellen_Umbrechen(Melmeren.BamSprache.Uebersetzung(1113, "Gesamte Bewehrung"), true);


                // Masseneinheiten
                tablebuilder.SetzeSpaltenbreiten([70f, 80f, 30f]);
                // This is the group caption row; "MELMEREN" spans the steel, band and total columns
                // set below.
                tablebuilder.ZeileFuellen_Umbrechen("", "MELMEREN", SprachenMgr.Zusatz, true);


                // These widths must stay aligned with the group row above: 70 under the empty
                // cell, 30+20+30 = 80 under "MELMEREN", 30 under the additional column.
                tablebuilder.SetzeSpaltenbreiten([70f, 30f, 20f, 30f, 30f]);


                tablebuilder.SetHorAlign(VdConstHorJust.vdAlignLeft);
                tablebuilder.PutString(Melmeren.BamSprache.Uebersetzung(24, "Elementlage"), true);
                tablebuilder.SetHorAlign(VdConstHorJust.vdAlignRight);
                tablebuilder.PutString(ProdPhaseAusgabeMgr.Stahlbezeichnung() + einheitenAn, true);
                tablebuilder.PutString(SprachenMgr.Band + einheitenAn, true);
                tablebuilder.PutString(SprachenMgr.Gesamt + einheitenAn, true);
                tablebuilder.PutString(ProdPhaseAusgabeMgr.Stahlbezeichnung() + einheitenAn, true);
                tablebuilder.NeueZeile();

                // Rows follow lagenreihenfolge; the enum value is the index into both global
                // statistic collections, so every listed position needs an entry in each.
                foreach (var lage in lagenreihenfolge)
                {
                    var kennnummer = (int)lage;

                    Auswertung allStatsBew = Gl.MengenauswertungBAM[kennnummer];
                    Auswertung nbbBewstab = Gl.MengenauswertungNBB[kennnummer];


                    tablebuilder.SetHorAlign(VdConstHorJust.vdAlignLeft);

                    tablebuilder.PutString(Gl.AktuellesBauteil.EinbaulageNotation(lage, ggfGetBenutzerBezeichnung: true), true);
                    tablebuilder.SetHorAlign(VdConstHorJust.vdAlignRight);

                    // The steel cell is spiral plus reinforcement mass, band and total are read
                    // directly, and the last cell is the additional bars' reinforcement mass;
                    // spirals 20 and bars 80 show 100 in the steel cell.
                    tablebuilder.ZeileFuellen_Umbrechen(true,
                                                               Zahlen_.Gerundet(allStatsBew.GesamtSpiralmassen + allStatsBew.GesamtBewehrungsmassen, 2),
                                                               Zahlen_.Gerundet(allStatsBew.GesamtBandmassen, 2),
                                                               Zahlen_.Gerundet(allStatsBew.GesamtStahlmassen, 2),
                                                               Zahlen_.Gerundet(nbbBewstab.GesamtBewehrungsmassen, 2));
                }

                tablebuilder.SetHorAlign(VdConstHorJust.vdAlignLeft);
                tablebuilder.PutString(SprachenMgr.Summe, false);
                tablebuilder.SetHorAlign(VdConstHorJust.vdAlignRight);

                // Sum row uses the aggregate statistics passed in, not a sum of the rows above.
                tablebuilder.ZeileFuellen_Umbrechen(false,
                            Zahlen_.Gerundet(alleStatsBamBew.GesamtSpiralmassen + alleStatsBamBew.GesamtBewehrungsmassen, 2),
                            Zahlen_.Gerundet(alleStatsBamBew.GesamtBandmassen, 2),
                            Zahlen_.Gerundet(alleStatsBamBew.GesamtStahlmassen, 2),
                            Zahlen_.Gerundet(allStatsNBB.GesamtBewehrungsmassen, 2)
                            );


                tablebuilder.NeueZeile(-1, 3);


                // √úbersicht
                tablebuilder.SetzeSpaltenbreiten([28f,
                                                          76f,
                                                          76f]);

                tablebuilder.SetHorAlign(VdConstHorJust.vdAlignMiddle);

                // Group caption: MELMEREN over the first length and mass pair (76 = 38 + 38) and
                // the additional reinforcement over the second pair.
                tablebuilder.ZeileFuellen_Umbrechen("", "MELMEREN", SprachenMgr.Zusatzbewehrung(), true);


                tablebuilder.SetzeSpaltenbreiten([28f,
                                                         38f,
                                                         38f,
                                                         38f,
                                                         38f,
                                                         ]);


                tablebuilder.SetHorAlign(VdConstHorJust.vdAlignLeft);
                tablebuilder.PutString(Melmeren.BamSprache.Uebersetzung(1785, "Stabstahl"), true);
                tablebuilder.SetHorAlign(VdConstHorJust.vdAlignRight);

                string sLaenge;
                // Length and mass captions are built once and reused for the second pair of
                // columns.
                tablebuilder.PutString(sLaenge = BamSprache.Laenge + einheitenL, true);
                string sMasse;
                tablebuilder.PutString(sMasse = SprachenMgr.Masse + einheitenAn, true);
                tablebuilder.PutString(sLaenge, true);
                tablebuilder.PutString(sMasse, true);

                tablebuilder.NeueZeile();


                // ZsfgJeNachDurchmesser yields one tuple per diameter kind, pairing the element
                // figures with the additional figures; the band and spiral captions and
                // gesamtspiralanzahl are handed to it as well.
                foreach (var (durchmesserArt, mengeZsfgEiner, mengeZsfgZwei) in Auswertung.ZsfgJeNachDurchmesser(alleStatsBamBew,
                                                                                                                     allStatsNBB,
                                                                                                                     SprachenMgr.Band,
                                                                                                                     gesamtspiralanzahl,
                                                                                                                     SprachenMgr.Spirale))
                {
                    tablebuilder.SetHorAlign(VdConstHorJust.vdAlignLeft);
                    tablebuilder.PutString(durchmesserArt, true);
                    tablebuilder.SetHorAlign(VdConstHorJust.vdAlignRight);

                    // Lengths are multiplied by the unit's Routenfaktor before rounding, masses
                    // are only rounded.
                    tablebuilder.ZeileFuellen_Umbrechen(true,
                                                               Round(mengeZsfgEiner.Linealmasz * einheiten.Laenge.Routenfaktor, 2),
                                                               Zahlen_.Gerundet(mengeZsfgEiner.Masse, 2),
                                                               Round(mengeZsfgZwei.Linealmasz * einheiten.Laenge.Routenfaktor, 2),
                                                               Zahlen_.Gerundet(mengeZsfgZwei.Masse, 2));
                }

                tablebuilder.SetHorAlign(VdConstHorJust.vdAlignLeft);
                tablebuilder.PutString(SprachenMgr.Summe, false);
                tablebuilder.SetHorAlign(VdConstHorJust.vdAlignRight);

                // Sum lengths get the same Routenfaktor conversion as the rows.
                tablebuilder.ZeileFuellen_Umbrechen(false,
                                                           Round(alleStatsBamBew.GesamtStahllaengen * einheiten.Laenge.Routenfaktor, 2),
                                                           Zahlen_.Gerundet(alleStatsBamBew.GesamtStahlmassen, 2),
                                                           Round(allStatsNBB.GesamtStahllaengen * einheiten.Laenge.Routenfaktor, 2),
                                                           Zahlen_.Gerundet(allStatsNBB.GesamtStahlmassen, 2));
            }
        }

        /// <summary>
        /// Writes the category table for one position onto tb, breaking pages as needed, and
        /// returns the builder in use at the end; tb itself is also replaced by ref on a page
        /// break. When there are no categories nothing is written, and alleMassen holds the count
        /// from AuswertungVonNGBewKategorien with both masses 0.
        /// </summary>
        internal static TableBuilder Kategorienmassen(ref TableBuilder tb,
                                            vdDocument doc,
                                            LageDE lage,
                                            in EinheitenMLT einheiten,
                                            Melmeren.Papierformat papier,
                                            ref Melmeren.Index pageindex,
                                            ref int iZeile,
                                            ref gPoint planRahmenInsPt_UntenRecht,
                                            string bewMassen_nachKategorieText,
                                            string kategorienthema,
                                            ReadOnlySpan<(float MinKolBreite, string TextZelle)> spalten,
                                            out (double ZsfgKatmengen_GesamtAnzahl, (double bam, double nbb) MZSG_Gesamtmassen) alleMassen)
        {
            // Running totals over unrounded category masses. The Summe row rounds only these
            // totals, so it can differ from the sum of the printed cells: two rows of 1.004 print
            // 1.00 each, while the sum prints 2.01.
            double tableBuilderZsfgKatmengenMassen_GesamtBam = 0;
            double tableBuilderZsfgKatmengenMassen_GesamtNBB = 0;
            // nur wenn am aktuellen Magazin/Bauteil es in der gew√ºnschten Lage Kategorien gibt: 
            var ngbStabgruppen_AndereKategorien = AuswertungVonNGBewKategorien(lage, einheiten, out var xzsfgAnzahlAlleKat);
            if (!ngbStabgruppen_AndereKategorien.IsNullOrEmpty())
            {
                // Checked with a limit of 29 before the head while rows below use the default 31,
                // so a page already at 29 rows breaks before the head is written.
                NeueSeiteWennVoll(ref tb, doc, lage, einheiten, papier, ref pageindex, ref iZeile, planRahmenInsPt_UntenRecht, bewMassen_nachKategorieText, kategorienthema, spalten, 29);

                // Head lines span the builder's whole width, followed by the category columns from
                // spalten.
                Kategorienkopf(tb, doc, lage, tb.GesamtSpaltenbreiteMM, einheiten, kategorienthema, spalten);


                //Kategori
                foreach (var entry in ngbStabgruppen_AndereKategorien)
                {
                    var katBez = entry.Item1;
                    var katBamBewehrungMasse = entry.Item2;
                    var katNbb_StreuBewehrungMasse = entry.Item3;

                    tableBuilderZsfgKatmengenMassen_GesamtBam += katBamBewehrungMasse;
                    tableBuilderZsfgKatmengenMassen_GesamtNBB += katNbb_StreuBewehrungMasse;

                    tb.PutString(katBez, true, VdConstHorJust.vdAlignLeft, VdConstHorJust.vdAlignRight);

                    tb.ZeileFuellen_Umbrechen(true,
                    [
                        Zahlen_.Gerundet(katBamBewehrungMasse, 2),
                        Zahlen_.Gerundet(katNbb_StreuBewehrungMasse, 2),
                        Zahlen_.Gerundet(katBamBewehrungMasse+ katNbb_StreuBewehrungMasse, 2)
                    ]);
                    // Only data rows are counted; the head and sum rows do not advance iZeile.
                    iZeile++;

                    // Checked after every row, so once 31 rows are counted the next category
                    // starts on a new page with the head repeated.
                    NeueSeiteWennVoll(ref tb, doc, lage, einheiten, papier, ref pageindex, ref iZeile, planRahmenInsPt_UntenRecht, bewMassen_nachKategorieText, kategorienthema, spalten);
                }

                //nur wennn es mind 1 Kategorie gab
                tb.PutString(SprachenMgr.Summe, false, VdConstHorJust.vdAlignLeft, VdConstHorJust.vdAlignRight);

                tb.ZeileFuellen_Umbrechen(false,
                [
                    Round(tableBuilderZsfgKatmengenMassen_GesamtBam, 2),
                    Round(tableBuilderZsfgKatmengenMassen_GesamtNBB, 2),
                    Round(tableBuilderZsfgKatmengenMassen_GesamtBam + tableBuilderZsfgKatmengenMassen_GesamtNBB, 2)
                ]);

            }

            // Set on both paths, so callers always get the count and the two totals.
            alleMassen = (xzsfgAnzahlAlleKat, (tableBuilderZsfgKatmengenMassen_GesamtBam, tableBuilderZsfgKatmengenMassen_GesamtNBB));


            return tb;
        }

        /// <summary>
        /// Opens a new page when iZeile has reached fussZeilenErsteNr: moves the frame point down
        /// by the page height and inserts a new frame, which advances pageindex. It then replaces
        /// tm with a new category page of the same width and resets iZeile to 0. Returns whether a
        /// break happened, which Lagenmassen uses to decide on its spacer row.
        /// </summary>
        internal static bool NeueSeiteWennVoll(ref TableBuilder tm,
                                    vdDocument doc,
                                    LageDE lage,
                                    in EinheitenMLT einheiten,
                                    Papierformat papier,
                                    ref Melmeren.Index pageindex,
                                    ref int iZeile,
                                    gPoint planRahmenInsPt_UntenRecht,
                                    string bewMassen_nachKategorieText,
                                    string kategorienthema,
                                    ReadOnlySpan<(float MinKolBreite, string TextZelle)> spalten,
                                    int fussZeilenErsteNr = 31)
        {
            // With the default 31, rows 0 to 30 fit on a page and iZeile = 31 triggers the break.
            if (iZeile >= fussZeilenErsteNr)
            {
                planRahmenInsPt_UntenRecht.y -= Planlayout.LayoutmaszToModellmasz(tm.papierHPlusToleranz, 50d);
                (_, _, var tabellenInsPt_neu) = PlanlayoutMgr.FuegeMengentabellenrahmenEin(doc, planRahmenInsPt_UntenRecht, ref pageindex, papier);

                // The new page keeps the total column width of the page being replaced.
                tm = MassenTabelle.NeueKategorienSeite(doc,
                                                   lage,
                                                   tabellenInsPt_neu, //upperleft
                                                   (int)pageindex,
                                                   papier,
                                                   tm.GesamtSpaltenbreiteMM,
                                                   einheiten,
                                                   bewMassen_nachKategorieText,
                                                   kategorienthema,
                                                   spalten
                                                   );
                iZeile = 0;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Builds the head of a follow-up category page: a NeueTabelle titled with
        /// bewMassen_nachKategorieText and given LageDE.NichtBestimmt, then the category head with
        /// the real lage, theme and columns.
        /// </summary>
        internal static TableBuilder NeueKategorienSeite(vdDocument doc, LageDE lage,
                                                            gPoint upperleft,
                                                            int pagenr, Papierformat papierANSI,
                                                            float maxTabellenbreiteImLYT,
                                                            in EinheitenMLT einheiten,
                                                            string bewMassen_nachKategorieText,
                                                            string kategorienthema,
                                                            ReadOnlySpan<(float MinKolBreite, string TextZelle)> spalten)
        {
            var tablebuilder = NeueTabelle(doc, pagenr, papierANSI, maxTabellenbreiteImLYT, upperleft, 7, LageDE.NichtBestimmt, 5, bewMassen_nachKategorieText, 7);

            Kategorienkopf(tablebuilder, doc, lage, maxTabellenbreiteImLYT, einheiten, kategorienthema, spalten);

            return tablebuilder;
        }
        /// <summary>
        /// Writes the per-position totals block: an optional spacer, a group caption row, the
        /// category column head and one Summe row whose last cell adds all three figures. It passes
        /// an empty column list to the page check, so a page opened there carries no column
        /// captions, and the head written below supplies them.
        /// </summary>
        internal static void Lagenmassen((double Summe, (double GesamtNeu, double Zusatz)) lagenmassen,
                                 ref TableBuilder tm,
                                 vdDocument doc,
                                 LageDE lage,
                                 in EinheitenMLT einheiten,
                                 string Masseneinheit,
                                 Papierformat papier,
                                 ref Melmeren.Index pageindex,
                                 ref int iZeile,
                                 ref gPoint planRahmenInsPt_UntenRecht,
                                 string bewMassen_nachKategorieText,
                                 string kategorienthema,
                                 (string Stabgruppen,
                                  string Bauteil,
                                  string Zusatz,
                                  string Gesamt) mengennamen_einheiten
                                )
        {
            // After a page break the new page already starts with its head, so the empty spacer
            // row is added only when the table continues on the current page.
            if (!NeueSeiteWennVoll(ref tm,
                 doc,
                 lage,
                 einheiten,
                 papier,
                 ref pageindex,
                 ref iZeile,
                 planRahmenInsPt_UntenRecht,
                 bewMassen_nachKategorieText,
                 kategorienthema,
                 default,
                 29))
            {
                tm.ZellenverbundzeileFuellen_Umbrechen("", false);
            }



            //Kategorien
            var andere = Melmeren.BamSprache.Uebersetzung(1836, "Andere");

            // Five columns; their widths also set the merged widths of the caption row below.
            ReadOnlySpan<(float MinKolBreite, string TextZelle)> spalten =
            [
                 (60, mengennamen_einheiten.Stabgruppen),
                 (30, mengennamen_einheiten.Bauteil),
                 (30, mengennamen_einheiten.Zusatz),
                 (30, andere + Masseneinheit),
                 (30, mengennamen_einheiten.Gesamt)
            ];
            // Caption widths 60, 30 + 30 = 60, 30 and 30, so the theme text spans the component
            // and additional columns.
            tm.SetzeSpaltenbreiten([spalten[0].MinKolBreite, spalten[1].MinKolBreite + spalten[2]
                                                   .MinKolBreite, spalten[3]
                                                   .MinKolBreite, spalten[4]
                                                   .MinKolBreite]);

            // Empty first cell over the bar group column.
            tm.PutString("", true, VdConstHorJust.vdAlignLeft, VdConstHorJust.vdAlignRight);

            tm.ZeileFuellen_Umbrechen(kategorienthema, andere, "", true, VdConstHorJust.vdAlignMiddle, VdConstHorJust.vdAlignRight);

            // With a null theme, Kategorienkopf writes only the position line and the five
            // captions.
            Kategorienkopf(tm, doc, lage, tm.GesamtSpaltenbreiteMM, einheiten, null, spalten);

            //SeitenSumme
            {
                // Cells follow the five columns: caption, new total, additional, Summe, then all
                // three added; Summe 10, GesamtNeu 4 and Zusatz 1 print 4, 1, 10 and 15, each
                // formatted with ToStringEN.
                tm.PutString(SprachenMgr.Summe + Masseneinheit, false, VdConstHorJust.vdAlignLeft, VdConstHorJust.vdAlignRight);

                tm.PutString(Zahlen_.ToStringEN(Round(lagenmassen.Item2.GesamtNeu, 2)), false);
                tm.PutString(Zahlen_.ToStringEN(Round(lagenmassen.Item2.Zusatz, 2)), false);
                tm.PutString(Zahlen_.ToStringEN(Round(lagenmassen.Summe, 2)), false);
                tm.PutString(Zahlen_.ToStringEN(Round(lagenmassen.Summe + lagenmassen.Item2.GesamtNeu + lagenmassen.Item2.Zusatz, 2)), false);
            }
        }

        /// <summary>
        /// Writes the head lines of a category table across one full-width column, then switches
        /// the builder to the widths in spalten and writes their captions as one row. An empty
        /// spalten writes no caption row and leaves the single full-width column set.
        /// </summary>
        internal static void Kategorienkopf(TableBuilder tb, vdDocument doc, LageDE lage,
                                float maxTabellenbreiteImLYT,
                                in EinheitenMLT einheiten,
                                string? kategorienthema,
                                ReadOnlySpan<(float MinKolBreite, string TextZelle)> spalten
                                )
        {
            {
                tb.SetzeSpaltenbreiten([tb.GesamtSpaltenbreiteMM]);
                if (kategorienthema != null)
                {
                    tb.PutString(kategorienthema, false);
                    tb.NeueZeile();
                }

                if(!lage.IsKeineOrAlle())
                {
                    tb.PutString(SprachenMgr.Lage + ": " + Gl.AktuellesBauteil.EinbaulageNotation(lage, ggfGetBenutzerBezeichnung: true), false);
                    tb.NeueZeile();
                }
                

                if (spalten.Length > 0)
                {
                    // MinKolBreite values are projected into a stack buffer sized to spalten and
                    // then passed on as the column widths.
                    Span<float> kolBrLangeZeile = stackalloc float[spalten.Length];
                    spalten.Select(static entry => entry.MinKolBreite, ref kolBrLangeZeile);

                    tb.SetzeSpaltenbreiten(kolBrLangeZeile);

                    // The first caption gets explicit alignments, the rest use the builder's
                    // current alignment.
                    tb.PutString(spalten[0].TextZelle, true, VdConstHorJust.vdAlignLeft, VdConstHorJust.vdAlignRight);
                    for (int i = 1; i < spalten.Length; i++)
                    {
                        tb.PutString(spalten[i].TextZelle, true);
                    }

                    tb.NeueZeile();
                }
            }
        }

    }
}
