/*
 * Builds the reinforcement mass tables of the current component, either as plan sheets drawn into
 * the CAD document or as an Excel workbook saved in the component folder. Both outputs walk the
 * single layers in installation order. For each layer they fill one Auswertung for the mats and
 * one for the non-base bars, then add both into component totals for the closing overview. Masses
 * come from a calculator chosen by the drawing's unit system: kg from mm, or lb from inches
 * converted to mm first. Teppichmassen supplies the per-mat steel and band masses for the Excel
 * rows. AuswertungVonNGBewKategorien splits categorised bar groups into the share lying in mats
 * and the rest.
 */
using ClosedXML.Excel;

using Melmeren;

using MiviTro.Geometry;
using MiviTro.Professional.vdObjects;

using SharedVDraw;

namespace ZalbeVel
{
    internal static partial class MassenTabelle
    {
        /// <summary>Mass of a bar of diameter d and length l: kg from mm, lb from inches.</summary>
        private static Func<double, double, double> Massenrechner(bool imperial)
            => imperial ? (d, l) => Rundstahlmasz.MasseKg(d * Einheiten.FactorInToMm, l * Einheiten.FactorInToMm) * 2.2046226 : Rundstahlmasz.MasseKg;

        /// <summary>
        /// OrderBy is a stable sort, so layers with the same installation index keep their order
        /// from EinzelBewehrungslagenDE.
        /// </summary>
        private static LageDE[] LagenInEinbaureihenfolge()
            => [.. LagenMgr.EinzelBewehrungslagenDE.OrderBy(l => Gl.AktuellesBauteil.EinbauLageIndex(l))];

        private static string Kategorienthema => BamSprache.Uebersetzung(1541, "Nach Kategorien.");

        /// <summary>
        /// Masses of the layer's bar groups that carry a laying category, per category (the group's
        /// description, else the category's name): the share that lies in mats and the rest.
        /// <paramref name="anzahl"/> is the number of such bar groups.
        /// </summary>
        private static List<(string Bezeichnung, double BamMasse, double NbbMasse)> AuswertungVonNGBewKategorien(LageDE lage, in EinheitenMLT einheiten, out double anzahl)
        {
            // The same unit choice as the callers' own calculator, so category masses and mat
            // masses share one unit.
            var rechner = Massenrechner(einheiten.Laengenbasis.IsImperial());
            var r = new List<(string Bezeichnung, double BamMasse, double NbbMasse)>();
            anzahl = 0;
            using var gruppen = StabgruppeMgr.GetStabgruppen(lage, true);
            foreach (var fig in gruppen)
            {
                // Figures that are not bar groups, and bar groups whose laying category is N0, are
                // not counted.
                if (fig is not RebarGroup.Stabgruppe sg || sg.Verlegungskategorie() == TernaryNumSys.N0) continue;
                anzahl++;
                // The category's numeric value indexes the translated category names.
                var bez = sg.Zusatzbeschriftung() is { Length: > 0 } d ? d : BamSprache.Bewehrungsverlegungkategorien[(int)sg.Verlegungskategorie()];
                double masse = rechner(sg.Dmsr(), sg.GesamtStablaenge());
                // A valid element serial number marks the group as part of a mat, which puts its
                // mass into BamMasse rather than NbbMasse.
                bool imTeppich = LaufendeNr<int>.IsValid(sg.ElemLfdNr());
                // Entries are merged by label with a linear search. For example, a 3 kg group in a
                // mat and a 2 kg group outside it, both labelled "A", give one entry ("A", 3, 2).
                int i = r.FindIndex(e => e.Bezeichnung == bez);
                if (i < 0) { r.Add((bez, 0, 0)); i = r.Count - 1; }
                // The list holds value tuples, so the updated tuple must be written back to r[i].
                r[i] = (bez, r[i].BamMasse + (imTeppich ? masse : 0), r[i].NbbMasse + (imTeppich ? 0 : masse));
            }
            return r;
        }

        /// <summary>
        /// Mass tables of all layers as plan sheets (A4 equivalent) to the right of the plan layout:
        /// per layer the mats, the categories and the layer's totals, then the overview of the
        /// whole component. Always true.
        /// </summary>
        internal static bool DoMassentabelle(vdDocument doc)
        {
            // A null corner means the plan area could not be found; the message is shown and the
            // method still returns true.
            var rahmenPt = PlanlayoutMgr.AussenrahmenUntenrecht(doc, Gl.AktuellesBauteil.Papier.Item1);
            if (rahmenPt == null)
            {
                MsgBox.Stop(SprachenMgr.PlanbereichKonnteNichtFestgestelltWerden_(), SprachenMgr.Bewehrungsmassen);
                return true;
            }
            Gl.MassentabellenImFokusCAD = true;
            Gl.AktuelleBauvorhabenSynchronisieren();
            using var _ = new AnzeigefensterMehrwegwrapper(Gl.Besetztstatusfenster);
            // Production plans already drawn are erased first, so a repeated run does not leave
            // the old sheets next to the new ones.
            ProdPhaseAusgabeMgr.LoescheProdplaene(doc);
            var papier = Gl.AktuellesBauteil.ProduktionsplanpapierZEinh();
            var einheiten = new EinheitenMLT(doc.IsInImperialUnits());
            var rechner = Massenrechner(doc.IsInImperialUnits());
            var spaltennamen = Mengenkopfzeile_Spaltennamen(ProdPhaseAusgabeMgr.Spc_EinheitenTxt(einheiten).Massenbezeichnung);
            ReadOnlySpan<(float MinKolBreite, string TextZelle)> spalten = [(60, spaltennamen.Stabgruppe), (40, spaltennamen.Bauteil), (40, spaltennamen.Zusatz), (40, spaltennamen.Gesamt)];
            // Advanced by reference through every frame and table insertion, so the sheets are
            // numbered across all layers.
            Melmeren.Index pageindex = default;
            var alleBam = new Auswertung();
            var alleNbb = new Auswertung();
            int spiralen = 0;
            var lagen = LagenInEinbaureihenfolge();
            foreach (var lage in lagen)
            {
                var bam = Gl.MengenauswertungBAM[(int)lage];
                var nbb = Gl.MengenauswertungNBB[(int)lage];
                // The per-layer evaluations live in global arrays indexed by layer, so they are
                // cleared before this run fills them again.
                bam.Reset();
                nbb.Reset();
                NBBewStabmaszenHinzugefuegt(nbb, lage, rechner);
                var (_, rahmen, insPt) = PlanlayoutMgr.FuegeMengentabellenrahmenEin(doc, rahmenPt, ref pageindex, papier);
                // If no frame can be inserted, the loop stops; the overview is still drawn from
                // the layers finished so far.
                if (rahmen == null) break;
                // The insertion corner moves down by one sheet height plus its margin, converted
                // from layout to model size.
                rahmenPt.y -= Planlayout.LayoutmaszToModellmasz(papier.HoehePlusSpielraum(), 50d);
                var tb = Teppichmassentabelle(doc, lage, papier, insPt, ref pageindex, ref bam, ref rahmenPt, (float)rahmen.BoundingBox.Width, rechner, null, ref spiralen);
                int iZeile = TeppichMgr.GetTeppiche(lage).Length % 32;
                Kategorienmassen(ref tb, doc, lage, einheiten, papier, ref pageindex, ref iZeile, ref rahmenPt, SprachenMgr.Bewehrungsmassen, Kategorienthema, spalten, out var kat);
                // The layer totals split off the categorised share. For example, bam 100 and nbb
                // 40 with category masses 10 and 5 give (15, (90, 35)).
                var (katBam, katNbb) = kat.MZSG_Gesamtmassen;
                Lagenmassen((katBam + katNbb, (bam.GesamtStahlmassen - katBam, nbb.GesamtStahlmassen - katNbb)), ref tb, doc, lage, einheiten,
                    ProdPhaseAusgabeMgr.Spc_EinheitenTxt(einheiten).Massenbezeichnung, papier, ref pageindex, ref iZeile, ref rahmenPt, SprachenMgr.Bewehrungsmassen, Kategorienthema, spaltennamen);
                // The table is passed by reference through the category and total steps and is
                // disposed only after all of them.
                tb.Dispose();
                alleBam.Add(bam);
                alleNbb.Add(nbb);
            }
            Gesamtuebersicht(doc, einheiten, alleBam, ref pageindex, papier, ref rahmenPt, alleNbb, lagen, spiralen);
            // Layer protection for the current phase is set again after the drawing changes, then
            // the view is redrawn.
            PlanlayoutMgr.LayerschutzstatusVerwalten(Gl.AktuelleBamlayerphase, true, Bool.True);
            doc.Redraw(true);
            return true;
        }

        /// <summary>
        /// The mass table of all layers as an Excel file (<see cref="DateinameExcel"/> in the
        /// component folder): per layer one row per mat (steel, band, total) and the layer's sum,
        /// then the lengths and masses per diameter of the whole component. Always true.
        /// </summary>
        internal static bool DoMassentabelleExcel(vdDocument doc)
        {
            // Project and component data are synchronised before anything is read from them.
            Gl.AktuelleBauvorhabenSynchronisieren();
            Gl.Besetztstatusfenster.Anzeigen();
            bool imperial = doc.IsInImperialUnits();
            var einheiten = new EinheitenMLT(imperial);
            var rechner = Massenrechner(imperial);
            var (_, laengeTxt, masseTxt) = ProdPhaseAusgabeMgr.Spc_EinheitenTxt(einheiten);
            Span<int> seitendaten = stackalloc int[4];
            using var wb = ProdPhaseAusgabeMgr.ExcelWorkBook(out var seite, 5, seitendaten, true, SprachenMgr.MELMEREN_Element_Massen, Gl.AktuellesProjekt.Vollname, Gl.AktuellesBauteil.Vollname);
            var ws = wb.Worksheet(ClosedXmlExts.WorksheetId);
            var alleBam = new Auswertung();
            var alleNbb = new Auswertung();
            int spiralen = 0;
            foreach (var lage in LagenInEinbaureihenfolge())
            {
                var teppiche = TeppichMgr.GetTeppiche(lage);
                // A layer without mats is skipped entirely, so neither its rows nor its non-base
                // bar masses enter the totals.
                if (teppiche.Length == 0) continue;
                // Sorting by serial number puts the rows in mat numbering order.
                teppiche.Sort(ATeppichdaten.LfdNrComparison);
                var bam = new Auswertung();
                // The post-increment writes to the current row and then advances the row counter
                // for the next write.
                ws.Cell(seite.StandZeileNr++, 1).Set($"{SprachenMgr.Lage}: {Gl.AktuellesBauteil.EinbaulageNotation(lage, true)}", 4, bold: Bool3states.Richtig);
                ws.WriteColums([SprachenMgr.Element_Nr, ProdPhaseAusgabeMgr.Stahlbezeichnung() + masseTxt, SprachenMgr.Band + masseTxt, SprachenMgr.Gesamt + masseTxt], seite.StandZeileNr++, 1, -1, -1, 1, 1, 1, 1);
                foreach (var t in teppiche)
                {
                    // Also adds the mat's bars, bands and spirals to the layer evaluation and to
                    // the spiral count.
                    var (stahl, band) = Teppichmassen(t, imperial, bam, rechner, ref spiralen);
                    ws.WriteColums([t.Bez, stahl, band, Math.Round(stahl + band, LaengenNkommastellen)], seite.StandZeileNr++, 1, -1, -1, 1, 1, 1, 1);
                }
                // The steel column sums spiral and reinforcement masses; the total column is the
                // evaluation's whole steel mass, bands included.
                ws.WriteColums([SprachenMgr.Summe, Zahlen_.Gerundet(bam.GesamtSpiralmassen + bam.GesamtBewehrungsmassen, LaengenNkommastellen),
                    Zahlen_.Gerundet(bam.GesamtBandmassen, LaengenNkommastellen), Zahlen_.Gerundet(bam.GesamtStahlmassen, LaengenNkommastellen)], seite.StandZeileNr++, 1, -1, -1, 1, 2, 1, 1);
                // Leaves an empty row between layers.
                seite.StandZeileNr++;
                var nbb = new Auswertung();
                NBBewStabmaszenHinzugefuegt(nbb, lage, rechner);
                alleBam.Add(bam);
                alleNbb.Add(nbb);
            }
            ws.Cell(seite.StandZeileNr++, 1).Set(BamSprache.Uebersetzung(1113, "Gesamte Bewehrung"), 5, bold: Bool3states.Richtig);
            ws.WriteColums([BamSprache.Uebersetzung(1785, "Stabstahl"), "MELMEREN" + laengeTxt, "MELMEREN" + masseTxt, SprachenMgr.Zusatzbewehrung() + laengeTxt, SprachenMgr.Zusatzbewehrung() + masseTxt],
                seite.StandZeileNr++, 1, -1, -1, 1, 1, 1, 1);
            // One row per diameter, with bands and spirals on rows of their own, comparing mat
            // reinforcement with additional reinforcement.
            foreach (var (art, bamDm, nbbDm) in Auswertung.ZsfgJeNachDurchmesser(alleBam, alleNbb, SprachenMgr.Band, spiralen, SprachenMgr.Spirale))
                ws.WriteColums([art, Math.Round(bamDm.Linealmasz * einheiten.Laenge.Routenfaktor, 2), Zahlen_.Gerundet(bamDm.Masse, 2),
                    Math.Round(nbbDm.Linealmasz * einheiten.Laenge.Routenfaktor, 2), Zahlen_.Gerundet(nbbDm.Masse, 2)], seite.StandZeileNr++, 1, -1, -1, 1, 1, 1, 1);
            ws.WriteColums([SprachenMgr.Summe, Math.Round(alleBam.GesamtStahllaengen * einheiten.Laenge.Routenfaktor, 2), Zahlen_.Gerundet(alleBam.GesamtStahlmassen, 2),
                Math.Round(alleNbb.GesamtStahllaengen * einheiten.Laenge.Routenfaktor, 2), Zahlen_.Gerundet(alleNbb.GesamtStahlmassen, 2)], seite.StandZeileNr++, 1, -1, -1, 1, 2, 1, 1);
            // The workbook is saved as DateinameExcel in the component folder.
            wb.DateiFertigGestellt(Path.Combine(Gl.AktuellesBauteil.Ordnerpfad(), DateinameExcel), ws, 5, true, Bool.Ja, false);
            return true;
        }

        /// <summary>
        /// Steel (bars and roll support parts) and band mass of one mat, rounded, in the drawing's
        /// mass unit; its bars, bands and spirals are added to <paramref name="stat"/>.
        /// </summary>
        private static (double Stahl, double Band) Teppichmassen(BamTeppich t, bool imperial, Auswertung stat, Func<double, double, double> rechner, ref int spiralen)
        {
            // Imperial drawings need lengths in inches and masses in pounds (about 2.2046 lb per
            // kg); metric ones keep factor 1.
            double einheitsfaktor = imperial ? Einheiten.FactorMmToIn : 1;
            double masseFaktor = imperial ? 2.2046227 : 1;
            // Returns the mat's bars together with their positions and the bar mass in kg.
            var staebe = GetStaebe(t, out var positionen, out _, out var massebew);
            var baender = GetBands(t, staebe, 0).AsSpan();
            massebew *= masseFaktor;
            // Roll support parts come from the mat's bands and the project settings, and are
            // counted as steel.
            var rollenauflagemasse = baender.RollenstuetzteilMasseKg(BamGlo.Projekt, out _) * masseFaktor;
            // Band mass is rounded to LaengenNkommastellen before it goes into the evaluation and
            // the return value, so the Excel cell and the sum use the same value.
            var bandmasse = Math.Round(t.BaendermasseKg(out var bandlaenge, out var anzSpiralen, baender) * masseFaktor, LaengenNkommastellen);
            spiralen += anzSpiralen;
            var positionenSpan = positionen.AsSpan();
            stat.AddTeppichdaten(ref positionenSpan, rechner, bandmasse, Math.Round(bandlaenge, LaengenNkommastellen), rollenauflagemasse,
                Math.Round(baender.RollenstuetzteilGesamtStablaenge(BamGlo.Projekt, out _), LaengenNkommastellen), (MehrpraezisionsZahl<double, float>)einheitsfaktor);
            // Steel is the bar mass plus the roll support mass, both already in the drawing's mass
            // unit.
            return (Math.Round(massebew + rollenauflagemasse, LaengenNkommastellen), bandmasse);
        }
    }
}
