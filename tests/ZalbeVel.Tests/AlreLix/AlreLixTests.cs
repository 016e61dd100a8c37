/*
 * Covers the calculator's path from an IFC file to hours and costs, then to the saved history and
 * its PDFs, and finally the language switch in the main menu. Each test reloads AppSession.Profile
 * from ProfileStore first, because the view models read that shared profile. Every test feeds the
 * same generated IFC file to a CalculatorWindowViewModel. The second test saves a cost set and a
 * calculation into the profile, then removes the calculation and saves the profile again. The
 * third test drives the menu on Avalonia's headless dispatcher and collects what it sees there for
 * the assertions.
 */
using System.Globalization;
using System.Text;
using AlreLix.Classes;
using AlreLix.Helpers;
using AlreLix.Localization;
using AlreLix.ViewModels;
using Avalonia.Controls;
using Avalonia.Headless;
using Melmeren;
using PdfSharp.Fonts;
using Xunit;

namespace ZalbeVel.Tests.AlreLix;

/// <summary>The AlreLix tests share AppSession.Profile and profile.json, so they run one after another.</summary>
[Collection("AlreLix")]
public class AlreLixTests
{
    /// <summary>
    /// Keeps the STEP numbers and the expected strings culture-independent, so decimals are always
    /// written with '.' (1500.0, not 1500,0).
    /// </summary>
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>An IFC4 file (mm) with 12 m long bars: 50 of Ø10 and 30 of Ø16.</summary>
    private static string IfcMitZweiDurchmessern()
    {
        // The fixed head: a project in millimetres, a model context #20, and the origin placement
        // #21/#30 that every bar below shares.
        var step = new StringBuilder("""
            ISO-10303-21;
            HEADER;
            FILE_DESCRIPTION(('ViewDefinition [CoordinationView]'),'2;1');
            FILE_NAME('zwei.ifc','2026-01-01T00:00:00',(''),(''),'','','');
            FILE_SCHEMA(('IFC4'));
            ENDSEC;
            DATA;
            #1=IFCPROJECT('0YvctVUKr0kugbFTf53O9L',$,'Test',$,$,$,$,(#20),#10);
            #10=IFCUNITASSIGNMENT((#11));
            #11=IFCSIUNIT(*,.LENGTHUNIT.,.MILLI.,.METRE.);
            #20=IFCGEOMETRICREPRESENTATIONCONTEXT($,'Model',3,1.E-05,#21,$);
            #21=IFCAXIS2PLACEMENT3D(#22,$,$);
            #22=IFCCARTESIANPOINT((0.,0.,0.));
            #30=IFCLOCALPLACEMENT($,#21);

            """);
        // Each bar takes entity numbers id to id+6 and id then steps by 10, so no numbers collide
        // and none clash with the fixed entities below 100. The Ø10 bars get 100 to 590 and the
        // Ø16 bars get 600 to 890.
        int id = 100;
        foreach (var (dmsr, anzahl) in new[] { (10, 50), (16, 30) })
            for (int i = 0; i < anzahl; i++, id += 10)
            {
                // Bars stand 150 mm apart along X (id 100 gives x = 1500.0, id 110 gives 1650.0),
                // and each runs 12000 mm along Y.
                double x = id * 15.0;
                step.AppendLine(Inv, $"#{id}=IFCCARTESIANPOINT(({x:F1},0.,0.));");
                step.AppendLine(Inv, $"#{id + 1}=IFCCARTESIANPOINT(({x:F1},12000.,0.));");
                step.AppendLine(Inv, $"#{id + 2}=IFCPOLYLINE((#{id},#{id + 1}));");
                // The swept disk radius is half the diameter, so Ø16 gives 8.0.
                step.AppendLine(Inv, $"#{id + 3}=IFCSWEPTDISKSOLID(#{id + 2},{dmsr / 2.0:F1},$,$,$);");
                step.AppendLine(Inv, $"#{id + 4}=IFCSHAPEREPRESENTATION(#20,'Body','AdvancedSweptSolid',(#{id + 3}));");
                step.AppendLine(Inv, $"#{id + 5}=IFCPRODUCTDEFINITIONSHAPE($,$,(#{id + 4}));");
                // The GlobalId is the entity number zero-padded to 22 digits (100 becomes
                // 0000000000000000000100). The diameter is written as a real ("16.") and every bar
                // length is 12000.
                step.AppendLine(Inv, $"#{id + 6}=IFCREINFORCINGBAR('{id:D22}',$,'Stab',$,$,#30,#{id + 5},$,'B500B',{dmsr}.,$,12000.,.MAIN.,.TEXTURED.);");
            }
        step.AppendLine("ENDSEC;").AppendLine("END-ISO-10303-21;");
        // Every call writes the same temp file over again; the collection runs these tests one
        // after another, so they never write it at the same time.
        var path = Path.Combine(Path.GetTempPath(), "alrelix-zwei-durchmesser.ifc");
        File.WriteAllText(path, step.ToString());
        return path;
    }

    /// <summary>
    /// Expected tonnes: the count times MasseKg for one 12000 mm bar, divided by 1000.
    /// </summary>
    private static double MasseT(float dmsr, int anzahl) => anzahl * Rundstahlmasz.MasseKg(dmsr, 12000) / 1000;

    [Fact]
    public async Task IfcMitZweiDurchmessernErgibtStundenAusDenAufwandswerten()
    {
        AppSession.Profile = await ProfileStore.LoadAsync();
        var rechner = new CalculatorWindowViewModel();
        rechner.LoadIfc(IfcMitZweiDurchmessern());

        // Standard values Germany: Ø10 12.20 h/t bars, 1.0 h/t carpets; Ø16 6.08 and 1.0.
        Assert.Equal(new[] { 10, 16 }, rechner.Results.Select(r => r.Durchmesser));
        var (t10, t16) = (MasseT(10, 50), MasseT(16, 30));
        // Mass is compared to three decimals. Hours are expected rounded to two decimals per
        // diameter row, so Ø10 gives Math.Round(t10 * 12.2, 2).
        Assert.Equal(t10, rechner.Results[0].MasseT, 3);
        Assert.Equal(Math.Round(t10 * 12.2, 2), rechner.Results[0].StundenBar);
        Assert.Equal(Math.Round(t10 * 1.0, 2), rechner.Results[0].StundenMelmeren);
        Assert.Equal(Math.Round(t16 * 6.08, 2), rechner.Results[1].StundenBar);
        Assert.Equal(Math.Round(t16 * 1.0, 2), rechner.Results[1].StundenMelmeren);

        // The correction factor scales both totals; the working days follow the hours per day.
        rechner.Korrekturfaktor = "1,5";
        rechner.StundenProTag = "8";
        // The expected total is the sum of the per-row rounded hours times the factor, and days
        // are that total divided by 8 hours.
        double bar = (Math.Round(t10 * 12.2, 2) + Math.Round(t16 * 6.08, 2)) * 1.5;
        Assert.Equal(bar, rechner.TotalStundenBar, 6);
        Assert.Equal(bar / 8, rechner.TotalTageBar, 6);
    }

    [Fact]
    public async Task GespeicherteBerechnungStehtImVerlaufUndIhrPdfHaeltDieSummen()
    {
        AppSession.Profile = await ProfileStore.LoadAsync();
        // A cost set of 900 €/t material and 50 €/h installation is saved into the profile, so the
        // calculator's CostSets can offer it by name.
        var kostensatz = new NewConstructionCostSetWindowViewModel { NewSetName = "Baustelle T" };
        kostensatz.AddMaterialCommand.Execute(null);
        kostensatz.Materials[0].Amount = 900m;                          // €/t, bars and carpets
        kostensatz.AddInstallationCommand.Execute(null);
        kostensatz.Installations[0].Unit = CostUnit.EuroPerHour;
        kostensatz.Installations[0].Amount = 50m;
        await kostensatz.SaveSetAsync();

        var rechner = new CalculatorWindowViewModel();
        rechner.LoadIfc(IfcMitZweiDurchmessern());
        rechner.SelectedCostSet = rechner.CostSets.Single(s => s.Name == "Baustelle T");
        // Six hex characters of a new Guid make the project name unique, so the Single calls below
        // find only this run's entry even if older entries remain in the profile.
        string projekt = "Projekt " + Guid.NewGuid().ToString("N")[..6];
        await rechner.SaveAsync(projekt, "Decke 1");

        var verlauf = new CalculationHistoryWindowViewModel();
        var calc = Assert.Single(Assert.Single(verlauf.ProjectGroups, g => g.ProjectName == projekt).Calculations);
        // The history holds its totals as invariant strings with two decimals.
        Assert.Equal(rechner.TotalStundenBar.ToString("F2", Inv), calc.TotalStundenBar);
        decimal masse = rechner.Results.Sum(r => (decimal)r.MasseT);
        // Expected bar cost: 900 €/t times the total mass plus 50 €/h times the total bar hours,
        // each rounded to cents before adding. For example, 1.5 t and 20 h give 1350.00 + 1000.00
        // = 2350.00.
        decimal kostenBar = Math.Round(900m * masse, 2) + Math.Round(50m * (decimal)rechner.TotalStundenBar, 2);
        Assert.Equal(kostenBar.ToString("F2", Inv), calc.TotalCostBar);

        // The font resolver is global to PDFsharp, so it is set only when none is set yet.
        GlobalFontSettings.FontResolver ??= new EmbeddedFontResolver();
        var pdf = Path.Combine(Path.GetTempPath(), projekt + ".pdf");
        PdfExporter.ExportCalculation(calc, pdf, AppSession.Profile);
        using var dokument = UglyToad.PdfPig.PdfDocument.Open(pdf);
        var text = string.Concat(dokument.GetPages().Select(p => p.Text));
        foreach (var summe in new[] { projekt, calc.TotalMasseT, calc.TotalStundenBar, calc.TotalStundenMelmeren, calc.TotalErsparnis, calc.TotalCostBar, calc.TotalCostMelmeren })
            Assert.Contains(summe, text);

        // The project PDF: a cover page with the project, then the element's results and costs.
        PdfExporter.ExportProject(verlauf.ProjectGroups.Single(g => g.ProjectName == projekt).Calculations, pdf, AppSession.Profile);
        using (var projektPdf = UglyToad.PdfPig.PdfDocument.Open(pdf))
        {
            var seiten = projektPdf.GetPages().Select(p => p.Text).ToList();
            // The cover page must name the project, and the savings must appear somewhere on the
            // later pages.
            Assert.Contains(projekt, seiten[0]);
            Assert.Contains(calc.CostSavings, string.Concat(seiten.Skip(1)));
        }

        // Takes the calculation out of the stored profile again, so repeated runs don't pile up
        // entries.
        AppSession.Profile.SavedCalculations.Remove(calc);
        await ProfileStore.SaveAsync(AppSession.Profile);
    }

    /// <summary>Deutsch chosen in the main menu: its box, the menu's texts, the calculator's rows and a
    /// calculation's PDF are German (de/AlreLix.resources.dll); English gives them back. The box needs
    /// Avalonia, here its headless platform.</summary>
    [Fact]
    public async Task DeutschImMenueMachtMenueRechnerUndPdfDeutschEnglischWiederEnglisch()
    {
        AppSession.Profile = await ProfileStore.LoadAsync();
        GlobalFontSettings.FontResolver ??= new EmbeddedFontResolver();
        var (ifc, pdf) = (IfcMitZweiDurchmessern(), Path.Combine(Path.GetTempPath(), "alrelix-sprache.pdf"));
        // The body runs on the headless dispatcher because the main menu's box is an Avalonia
        // window. The collected strings come back to the test thread as gesehen.
        var gesehen = await HeadlessUnitTestSession.GetOrStartForAssembly(typeof(AlreLixTests).Assembly).Dispatch(async () =>
        {
            var (boxen, texte) = (new List<Window>(), new List<string?>());
            // Records every window opened while the handler is registered; disposing at the end of
            // the lambda unregisters it.
            using var _ = Window.WindowOpenedEvent.AddClassHandler<Window>((w, _) => boxen.Add(w));
            // Starts from English so that choosing Deutsch is a real change that opens the box.
            LocalizationManager.CurrentCulture = CultureInfo.GetCultureInfo("en");     // a profile saying English
            var menue = new MainMenuWindowViewModel(new Window());
            foreach (var sprache in new[] { "Deutsch", "English" })
            {
                menue.SelectedLanguage = sprache;
                // Waits up to 500 × 10 ms = 5 s for this round's box. In the first round boxen and
                // texte are both empty, so it waits for one box. In the second, texte holds 5
                // entries and 5 / 5 = 1 matches the one box, so it waits for the second box.
                for (int i = 0; i < 500 && boxen.Count == texte.Count / 5; i++) await Task.Delay(10);
                boxen[^1].Close();
                var rechner = new CalculatorWindowViewModel();
                rechner.LoadIfc(ifc);
                PdfExporter.ExportCalculation(rechner.BuildSavedCalculation("P", "Decke 1"), pdf, AppSession.Profile);
                using var dokument = UglyToad.PdfPig.PdfDocument.Open(pdf);
                // Each round adds exactly five strings (language, box title, menu text, first cost
                // row, PDF page 1). So indices 0–4 belong to the German round and 5–9 to the
                // English one.
                texte.AddRange([AppSession.Profile.PreferredLanguage, boxen[^1].Title, LocalizationManager.Get("SavingsCalculator"),
                    rechner.CostSummaryRows[0].Position, dokument.GetPage(1).Text]);
            }
            return texte;
        }, TestContext.Current.CancellationToken);
        LocalizationManager.CurrentCulture = CultureInfo.GetCultureInfo("de");

        Assert.Equal(["Deutsch", "Sprache geändert", "Ersparnisrechner", "Materialkosten"], gesehen[..4]);
        Assert.Contains("Verlegezeit Stabstahl [h]", gesehen[4]);
        Assert.Equal(["English", "Language changed", "Savings calculator", "Material costs"], gesehen[5..9]);
        Assert.Contains("Installation time steel bars [h]", gesehen[9]);
    }
}
