/*
 * Builds PDF reports with PdfSharp from saved reinforcement calculations, either as a single
 * calculation or as a project document with cover page, overview, one detail page per element and
 * a closing info page read from a text asset. The drawing helpers share a layout cursor: the
 * current page, its XGraphics and the baseline y are passed by ref. EnsureSpace swaps in a new
 * page and graphics when y nears the bottom, so every caller must keep using the updated
 * references. Values stored as strings on the calculation are printed as they are. Percentages and
 * overview totals are recomputed through ParseOrZero and mapped to green, goldenrod or red bands.
 */
using AlreLix.Localization;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace AlreLix.Classes;

/// <summary>
/// Holds no state of its own beyond the shared font set; each export creates, fills and saves its
/// own document within one call.
/// </summary>
public static class PdfExporter
{
    /// <summary>
    /// Unit strings depend only on IsImperial: short tons for imperial mass, tonnes otherwise. They
    /// feed table headers, fee units and per-tonne rates, so one flag switches every unit label in
    /// a report.
    /// </summary>
    private static string GetMassUnit(SavedCalculation calc) =>
        calc.IsImperial ? "short ton" : "t";

    /// <summary>
    /// Imperial diameters are bar numbers, so "#" serves as their unit; metric diameters are in
    /// millimetres.
    /// </summary>
    private static string GetDiameterUnit(SavedCalculation calc) =>
    calc.IsImperial ? "#" : "mm";

    /// <summary>
    /// This symbol is prefixed to diameter values in cost detail rows, so a metric diameter 12
    /// prints as "Ø12" and an imperial bar 4 as "#4".
    /// </summary>
    private static string GetDiameterSymbol(SavedCalculation calc) =>
        calc.IsImperial ? "#" : "Ø";

    /// <summary>
    /// Header label for the diameter column, chosen by unit system and resolved through
    /// LocalizationManager at draw time.
    /// </summary>
    private static string GetDiameterLabel(SavedCalculation calc) =>
        calc.IsImperial ? LocalizationManager.Get("RebarNumber") : LocalizationManager.Get("Diameter");
    /// <summary>
    /// Fonts are created once as static properties and reused by every document; all share one
    /// family and differ only in size and weight.
    /// </summary>
    private static class PdfFonts
    {
        public static XFont Header { get; } = new XFont("LiberationSans", 13, XFontStyleEx.Bold);
        public static XFont SubHeader { get; } = new XFont("LiberationSans", 11, XFontStyleEx.Bold);
        public static XFont Bold { get; } = new XFont("LiberationSans", 9, XFontStyleEx.Bold);
        public static XFont Normal { get; } = new XFont("LiberationSans", 9, XFontStyleEx.Regular);
        public static XFont CoverTitle { get; } = new XFont("LiberationSans", 20, XFontStyleEx.Bold);
        public static XFont CoverProject { get; } = new XFont("LiberationSans", 18, XFontStyleEx.Bold);
        public static XFont CoverInfo { get; } = new XFont("LiberationSans", 14, XFontStyleEx.Regular);
        /// <summary>
        /// The 7-point fonts serve the compact tables (effort values, cost details) and the info
        /// page body, which use 11-point rows.
        /// </summary>
        public static XFont SmallBold { get; } = new XFont("LiberationSans", 7, XFontStyleEx.Bold);
        public static XFont SmallNormal { get; } = new XFont("LiberationSans", 7, XFontStyleEx.Regular);
    }

    // Export der Detail-Berechnungstabelle
    public static void ExportCalculation(SavedCalculation calc, string path, LocalProfile profile)
    {
        var doc = new PdfDocument();
        doc.Info.Title = LocalizationManager.Get("Calculation") + ": " + calc.ProjectName;

        var page = doc.AddPage();
        var gfx = XGraphics.FromPdfPage(page);
        // Margin 30 matches the value hard-coded in DrawResultsTable and EnsureSpace, so header
        // text and tables line up on the left.
        double margin = 30;
        double y = margin;

        // Projektkopf
        y += 25;
        // DrawString with x and y places the text baseline at y. Trace: 30 + 25 puts this header
        // at 55, the element at 80, the date at 94, and the table starts at 108.
        gfx.DrawString(LocalizationManager.Get("Project") + ": " + calc.ProjectName, PdfFonts.Header, XBrushes.Black, margin, y);
        y += 25;
        gfx.DrawString(LocalizationManager.Get("StructuralElement") + ": " + calc.ComponentName, PdfFonts.SubHeader, XBrushes.Black, margin, y);
        y += 14;
        gfx.DrawString($"{LocalizationManager.Get("Date")}: {calc.Timestamp:dd.MM.yyyy}", PdfFonts.Normal, XBrushes.Black, margin, y);
        y += 14;

        // page and gfx go by ref because the table may break onto new pages; on return they refer
        // to the last page used.
        DrawResultsTable(calc, doc, ref page, ref gfx, ref y);

        doc.Save(path);
    }

    // Export des Projekt-PDF (ein oder mehrere Elemente)
    public static void ExportProject(List<SavedCalculation> calculations, string outputPath, LocalProfile profile)
    {
        // An empty or null list returns before any document is created, so no file is written.
        if (calculations == null || calculations.Count == 0) return;

        var doc = new PdfDocument();
        // Title and header take the project name from the first calculation only, on the
        // assumption that all entries belong to one project.
        doc.Info.Title = LocalizationManager.Get("Project") + ": " + calculations.First().ProjectName;

        // The cover page is added first so it becomes page 1. Its page and graphics stay local to
        // DrawCoverPage.
        DrawCoverPage(doc, calculations, profile);

        var page = doc.AddPage();
        var gfx = XGraphics.FromPdfPage(page);
        const double margin = 30;
        double y = margin;

        y += 25;
        gfx.DrawString(LocalizationManager.Get("Project") + ": " + calculations.First().ProjectName, PdfFonts.Header, XBrushes.Black, margin, y);
        y += 25;
        gfx.DrawString($"{LocalizationManager.Get("Date")}: {DateTime.Now:dd.MM.yyyy}", PdfFonts.Normal, XBrushes.Black, margin, y);
        y += 14;
        gfx.DrawString($"{LocalizationManager.Get("PreparedBy")}: {profile.FirstName} {profile.LastName}", PdfFonts.Normal, XBrushes.Black, margin, y);
        y += 30;
        // Separator runs from the left margin to the page width minus the right margin.
        gfx.DrawLine(XPens.LightGray, margin, y, page.Width.Point - margin, y);
        y += 30;

        // Several elements get a compact overview row per element; a single element gets its full
        // results table here, and the loop below still adds its own detail page for it.
        if (calculations.Count > 1)
        {
            gfx.DrawString(LocalizationManager.Get("ElementOverview"), PdfFonts.SubHeader, XBrushes.Black, margin, y);
            y += 18;
            // DrawProjectSummary receives gfx by value and never calls EnsureSpace, so the whole
            // overview is drawn on this page.
            DrawProjectSummary(calculations, gfx, ref y, margin, page);
        }
        else
        {
            gfx.DrawString(LocalizationManager.Get("Result"), PdfFonts.SubHeader, XBrushes.Black, margin, y);
            y += 18;
            DrawResultsTable(calculations.First(), doc, ref page, ref gfx, ref y);
        }

        // Detailseiten je Element
        foreach (var calc in calculations)
        {
            // Every element starts on a fresh page. Resetting y to 55 matches the header baseline
            // used on the first page.
            page = doc.AddPage();
            gfx = XGraphics.FromPdfPage(page);
            y = margin + 25;

            gfx.DrawString(LocalizationManager.Get("StructuralElement") + ": " + calc.ComponentName, PdfFonts.Header, XBrushes.Black, margin, y);
            y += 20;

            DrawResultsTable(calc, doc, ref page, ref gfx, ref y);
        }
        // The info page is appended after all detail pages; only the first calculation is passed
        // to it.
        DrawMelmerenInfoPage(doc, calculations.First());
        doc.Save(outputPath);
    }

    // Deckblatt
    private static void DrawCoverPage(PdfDocument doc, List<SavedCalculation> calculations, LocalProfile profile)
    {
        // Vertical positions on the cover are fractions of the page height, so the blocks keep
        // their relative placement if the page size changes.
        var page = doc.AddPage();
        var gfx = XGraphics.FromPdfPage(page);
        double width = page.Width.Point;
        double height = page.Height.Point;
        double centerX = width / 2;
        var calc = calculations.First();

        // Firmenlogo oben zentriert
        double logoY = height * 0.05; // 5% vom oberen Rand
        // The profile logo is skipped when no path is set or the file does not exist.
        if (!string.IsNullOrEmpty(profile.LogoPath) && System.IO.File.Exists(profile.LogoPath))
        {
            var logo = XImage.FromFile(profile.LogoPath);
            double logoWidth = 200;
            // Height is scaled to keep the aspect ratio at a fixed 200-point width; for example,
            // an 800×400 pixel image is drawn 200 wide and 100 high.
            double logoHeight = logo.PixelHeight * logoWidth / logo.PixelWidth;
            gfx.DrawImage(logo, centerX - logoWidth / 2, logoY, logoWidth, logoHeight);
        }

        // MELMEREN-Logo darunter zentriert
        double melmerenLogoY = height * 0.18;
        // The second logo is read from the Assets folder under the application base directory; if
        // the file is absent, the cover is drawn without it.
        string logoPathMelmeren = System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", "MELMERENInternationalLogo.jpg");
        if (System.IO.File.Exists(logoPathMelmeren))
        {
            var logo = XImage.FromFile(logoPathMelmeren);
            double logoWidth = 320;
            double logoHeight = logo.PixelHeight * logoWidth / logo.PixelWidth;
            gfx.DrawImage(logo, centerX - logoWidth / 2, melmerenLogoY, logoWidth, logoHeight);
        }

        // Label columns start at 28% of the page width and values 180 points further right. Blocks
        // sit at 42% (project), 53% (title), 62% (date and author) and 85% (company footer) of the
        // height.
        double y = height * 0.42;

        gfx.DrawString(LocalizationManager.Get("Project") + ":", PdfFonts.CoverProject, XBrushes.Black, new XRect(width * 0.28, y, 180, 40), XStringFormats.TopLeft);
        gfx.DrawString(calc.ProjectName, PdfFonts.CoverProject, XBrushes.Black, new XRect(width * 0.28 + 180, y, 300, 40), XStringFormats.TopLeft);
        y += 40;

        // Component names are deduplicated first. Exactly one distinct name is printed as is;
        // otherwise the count is shown, so three calculations using two names print "2" followed
        // by the localized word.
        var components = calculations.Select(c => c.ComponentName).Distinct().ToList();
        gfx.DrawString(LocalizationManager.Get("StructuralElements") + ":", PdfFonts.CoverInfo, XBrushes.Black, new XRect(width * 0.28, y, 180, 40), XStringFormats.TopLeft);
        gfx.DrawString(components.Count == 1 ? components.First() : $"{components.Count} {LocalizationManager.Get("StructuralElementsCount")}", PdfFonts.CoverInfo, XBrushes.Black, new XRect(width * 0.28 + 180, y, 300, 40), XStringFormats.TopLeft);

        double titleY = height * 0.53;
        // The title rectangle spans the full page width, so TopCenter centers the text
        // horizontally.
        gfx.DrawString("MELMEREN " + LocalizationManager.Get("ProfitabilityAnalysis"), PdfFonts.CoverTitle, XBrushes.Black, new XRect(0, titleY, width, 40), XStringFormats.TopCenter);

        string creator = profile.FirstName + " " + profile.LastName;

        double infoY = height * 0.62;
        gfx.DrawString(LocalizationManager.Get("Date") + ":", PdfFonts.CoverInfo, XBrushes.Black, new XRect(width * 0.28, infoY, 180, 40), XStringFormats.TopLeft);
        gfx.DrawString(DateTime.Now.ToString("dd.MM.yyyy"), PdfFonts.CoverInfo, XBrushes.Black, new XRect(width * 0.28 + 180, infoY, 300, 40), XStringFormats.TopLeft);
        infoY += 35;
        gfx.DrawString(LocalizationManager.Get("PreparedBy") + ":", PdfFonts.CoverInfo, XBrushes.Black, new XRect(width * 0.28, infoY, 180, 40), XStringFormats.TopLeft);
        gfx.DrawString(creator, PdfFonts.CoverInfo, XBrushes.Black, new XRect(width * 0.28 + 180, infoY, 300, 40), XStringFormats.TopLeft);

        double profileY = height * 0.85;
        // Company, address, city line and email are always drawn, even when empty; only the phone
        // line is skipped when blank.
        gfx.DrawString(profile.Company, PdfFonts.SubHeader, XBrushes.Black, new XRect(0, profileY, width, 30), XStringFormats.TopCenter);
        profileY += 25;
        gfx.DrawString(profile.Address, PdfFonts.Normal, XBrushes.Black, new XRect(0, profileY, width, 20), XStringFormats.TopCenter);
        profileY += 20;
        gfx.DrawString(profile.ZipCode + " " + profile.City, PdfFonts.Normal, XBrushes.Black, new XRect(0, profileY, width, 20), XStringFormats.TopCenter);
        profileY += 20;
        gfx.DrawString(profile.Email, PdfFonts.Normal, XBrushes.Black, new XRect(0, profileY, width, 20), XStringFormats.TopCenter);
        profileY += 20;
        if (!string.IsNullOrWhiteSpace(profile.Phone))
            gfx.DrawString(profile.Phone, PdfFonts.Normal, XBrushes.Black, new XRect(0, profileY, width, 20), XStringFormats.TopCenter);
    }

    // Ergebnistabelle
    private static void DrawResultsTable(SavedCalculation calc, PdfDocument doc, ref PdfPage page, ref XGraphics gfx, ref double y)
    {
        // The column fractions add up to 1.0 and are scaled in place to the usable width. On a
        // 595-point-wide page that leaves 535 points, so the first column gets 107.
        double margin = 30;
        double rowHeight = 15;
        double totalWidth = page.Width.Point - margin * 2;
        double[] colWidths = { 0.20, 0.18, 0.22, 0.22, 0.18 };
        for (int i = 0; i < colWidths.Length; i++) colWidths[i] *= totalWidth;

        // Kopfinfo
        gfx.DrawString(LocalizationManager.Get("IfcFile") + ": " + calc.IFCFile, PdfFonts.Normal, XBrushes.Black, margin, y); y += 20;
        gfx.DrawString(LocalizationManager.Get("EffortValues") + ": " + calc.EffortSetName, PdfFonts.Normal, XBrushes.Black, margin, y); y += 13;
        gfx.DrawString(LocalizationManager.Get("CorrectionFactor") + ": " + calc.Korrekturfaktor, PdfFonts.Normal, XBrushes.Black, margin, y); y += 20;
        // The cost set name, construction-time factor and fee lines appear only when a cost set
        // name is stored.
        if (!string.IsNullOrWhiteSpace(calc.ConstructionCostSetName))
        {
            gfx.DrawString(LocalizationManager.Get("CostSet") + ": " + calc.ConstructionCostSetName, PdfFonts.Normal, XBrushes.Black, margin, y); y += 13;
            gfx.DrawString(LocalizationManager.Get("CorrectionFactorConstructionTime") + ": " + calc.BauzeitKorrekturfaktor, PdfFonts.Normal, XBrushes.Black, margin, y); y += 13;
            // Only the two exact zero strings "0.00" and "0,00" count as no fee; any other
            // non-blank text is printed.
            if (!string.IsNullOrWhiteSpace(calc.UmplanungsHonorar)
             && calc.UmplanungsHonorar != "0.00" && calc.UmplanungsHonorar != "0,00")
            {
                // A lump-sum fee shows just the currency symbol; otherwise the unit is currency
                // per mass unit, for example "€/t" or "€/short ton".
                string honorarEinheit = calc.UmplanungsHonorarIsPauschal
                    ? CurrencyManager.Symbol
                    : $"{CurrencyManager.Symbol}/{GetMassUnit(calc)}";
                gfx.DrawString($"{LocalizationManager.Get("ReplanningFee")}: {calc.UmplanungsHonorar} {honorarEinheit}",
                               PdfFonts.Normal, XBrushes.Black, margin, y);
                y += 13;
            }
        }
        y += 7;

        // All header units follow the calculation's unit system, so imperial reports show bar
        // numbers and short tons.
        string[] headers = {
        GetDiameterLabel(calc) + " [" + GetDiameterUnit(calc) + "]",
        LocalizationManager.Get("Mass") + " [" + GetMassUnit(calc) + "]",
        LocalizationManager.Get("InstallTimeSteelBars") + " [h]",
        LocalizationManager.Get("InstallTimeMelmeren") + " [h]",
        LocalizationManager.Get("Savings") + " [h]"
        };

        // The header row is drawn without a space check; it is only repeated if the caller starts
        // a new table.
        DrawRow(gfx, headers, colWidths, ref y, PdfFonts.Bold, true, margin, rowHeight);

        foreach (var r in calc.Results)
        {
            // Each data row needs its height plus 40 points. If that does not fit, drawing
            // continues at y 30 on a new page, and the header row is not repeated there.
            EnsureSpace(doc, ref page, ref gfx, ref y, rowHeight + 40);
            // Row values are the stored strings, printed without reformatting.
            string[] row = { r.Durchmesser, r.MasseT, r.StundenBar, r.StundenMelmeren, r.Ersparnis };
            DrawRow(gfx, row, colWidths, ref y, PdfFonts.Normal, false, margin, rowHeight);
        }

        y += 10;
        // The row's top y is kept because DrawRow advances y, and the colored overlay below must
        // target this row.
        double totalRowY = y;
        DrawRow(gfx, new[] { LocalizationManager.Get("Total") ?? "", calc.TotalMasseT, calc.TotalStundenBar, calc.TotalStundenMelmeren, calc.TotalErsparnis },
                colWidths, ref y, PdfFonts.Bold, true, margin, rowHeight);

        // Example: conventional hours "120,0" and savings "78,0" give 65%, which is green. Zero or
        // unparsable conventional hours yield 0% and therefore red.
        double ersparnisPercent = ParseOrZero(calc.TotalStundenBar) > 0
            ? ParseOrZero(calc.TotalErsparnis) / ParseOrZero(calc.TotalStundenBar) * 100
            : 0;
        // x of the savings column is the margin plus the first four widths. The savings text is
        // drawn again there in the band color, over the black text DrawRow already placed.
        double ersparnisColX = margin + colWidths[0] + colWidths[1] + colWidths[2] + colWidths[3];
        gfx.DrawString(calc.TotalErsparnis, PdfFonts.Bold, GetEfficiencyBrush(ersparnisPercent),
                       new XRect(ersparnisColX + 3, totalRowY + 1, colWidths[4], rowHeight), XStringFormats.CenterLeft);

        // Working-days row: the mass column has no meaning here and shows "-". The header cell
        // names the hours-per-day value used for the conversion.
        DrawRow(gfx, new[] { $"≈ {LocalizationManager.Get("WorkingDays")} ({calc.StundenProTag} h)", "-", calc.TotalTageBar, calc.TotalTageMelmeren, calc.TotalTageErsparnis },
                colWidths, ref y, PdfFonts.Normal, false, margin, rowHeight);

        // Day-based percentage, computed the same way as the hour percentage but from the day
        // totals.
        double ersparnisTagePercent = ParseOrZero(calc.TotalTageBar) > 0
            ? ParseOrZero(calc.TotalTageErsparnis) / ParseOrZero(calc.TotalTageBar) * 100
            : 0;
        // y minus rowHeight points back at the row just drawn, since DrawRow has already moved y
        // past it.
        gfx.DrawString(calc.TotalTageErsparnis, PdfFonts.Bold, GetEfficiencyBrush(ersparnisTagePercent),
                       new XRect(ersparnisColX + 3, y - rowHeight + 1, colWidths[4], rowHeight), XStringFormats.CenterLeft);
        y += 20;
        // The legend marks the band of the hour-based percentage, not the day-based one.
        DrawEfficiencyLegend(gfx, ref y, margin, PdfFonts.Normal, ersparnisPercent);

        // EffortSetValues may be null; the null-conditional call makes a null set skip the effort
        // table like an empty one.
        if (calc.EffortSetValues?.Any() == true)
        {
            y += 25;
            gfx.DrawString(LocalizationManager.Get("UsedEffortValues") + ":", PdfFonts.Header, XBrushes.Black, margin, y);
            y += 15;
            DrawEffortTable(calc, doc, ref page, ref gfx, ref y);
        }

        // Kosten-Zusammenfassung
        if (!string.IsNullOrWhiteSpace(calc.TotalCostBar) && calc.TotalCostBar != "0,00")
        {
            // The divider is drawn before the space check, so it can stay at the foot of the old
            // page while the cost heading moves to a new page.
            y += 25;
            gfx.DrawLine(XPens.LightGray, margin, y, page.Width.Point - margin, y);
            EnsureSpace(doc, ref page, ref gfx, ref y, 60);
            y += 25;
            gfx.DrawString(LocalizationManager.Get("CostEvaluation") + ":", PdfFonts.Header, XBrushes.Black, margin, y);
            y += 15;
            DrawCostTable(calc, doc, ref page, ref gfx, ref y);
        }
    }

    /// <summary>
    /// Draws one table row left to right: text is inset 3 points and vertically centered, and each
    /// cell is outlined. A highlight fills the whole row gray first so text and borders sit on top.
    /// cells must not be longer than widths; fewer cells leave trailing columns undrawn. No space
    /// check happens here; y advances by rowHeight.
    /// </summary>
    private static void DrawRow(XGraphics gfx, string[] cells, double[] widths, ref double y, XFont font, bool highlight, double margin, double rowHeight)
    {
        double x = margin;
        if (highlight) gfx.DrawRectangle(XBrushes.LightGray, margin, y, widths.Sum(), rowHeight);

        for (int c = 0; c < cells.Length; c++)
        {
            gfx.DrawString(cells[c], font, XBrushes.Black, new XRect(x + 3, y + 1, widths[c], rowHeight), XStringFormats.CenterLeft);
            gfx.DrawRectangle(XPens.Gray, x, y, widths[c], rowHeight);
            x += widths[c];
        }
        y += rowHeight;
    }

    private static void DrawCostTable(SavedCalculation calc, PdfDocument doc, ref PdfPage page, ref XGraphics gfx, ref double y)
    {
        // Returns without drawing when the cost breakdown is missing or the conventional total is
        // blank.
        if (calc.Costs == null || string.IsNullOrWhiteSpace(calc.TotalCostBar)) return;

        double margin = 30;
        double rowHeight = 15;
        double totalWidth = page.Width.Point - margin * 2;
        // Four columns split 40/20/20/20 of the usable width: cost type, conventional, alternative
        // system, saving.
        double[] cw = { totalWidth * 0.40, totalWidth * 0.20, totalWidth * 0.20, totalWidth * 0.20 };

        DrawRow(gfx, new[] { LocalizationManager.Get("CostType") ?? "",
        $"{LocalizationManager.Get("SteelBars")} [{calc.CurrencySymbol}]",
        $"MELMEREN [{calc.CurrencySymbol}]",
        $"{LocalizationManager.Get("Savings")} [{calc.CurrencySymbol}]" },
        cw, ref y, PdfFonts.Bold, true, margin, rowHeight);

        // The saving is conventional minus MELMEREN. For example, "1200,50" and "800" give 400.5,
        // formatted with two decimals in the current culture.
        string CalcSaving(string bar, string bam)
        {
            return (ParseOrZero(bar) - ParseOrZero(bam)).ToString("F2");
        }

        // Each category row appears only when its Use flag is set, in the fixed order material,
        // installation, worksite.
        if (calc.UseMaterialCosts)
        {
            EnsureSpace(doc, ref page, ref gfx, ref y, rowHeight + 10);
            DrawRow(gfx, new[] { LocalizationManager.Get("MaterialTotal") ?? "",
            calc.Costs.MaterialBar, calc.Costs.MaterialMelmeren,
            CalcSaving(calc.Costs.MaterialBar, calc.Costs.MaterialMelmeren) },
            cw, ref y, PdfFonts.Normal, false, margin, rowHeight);
        }

        if (calc.UseVerlegeCosts)
        {
            EnsureSpace(doc, ref page, ref gfx, ref y, rowHeight + 10);
            DrawRow(gfx, new[] { LocalizationManager.Get("InstallationTotal") ?? "",
            calc.Costs.VerlegungBar, calc.Costs.VerlegungMelmeren,
            CalcSaving(calc.Costs.VerlegungBar, calc.Costs.VerlegungMelmeren) },
            cw, ref y, PdfFonts.Normal, false, margin, rowHeight);
        }

        if (calc.UseBaustellenCosts)
        {
            EnsureSpace(doc, ref page, ref gfx, ref y, rowHeight + 10);
            DrawRow(gfx, new[] { LocalizationManager.Get("WorksiteTotal") ?? "",
            calc.Costs.BaustelleBar, calc.Costs.BaustelleMelmeren,
            CalcSaving(calc.Costs.BaustelleBar, calc.Costs.BaustelleMelmeren) },
            cw, ref y, PdfFonts.Normal, false, margin, rowHeight);
        }

        // The fee row is added when the fee parses to more than zero, which differs from the
        // string check used in the results header.
        if (!string.IsNullOrWhiteSpace(calc.UmplanungsHonorar)
         && ParseOrZero(calc.UmplanungsHonorar) > 0)
        {
            EnsureSpace(doc, ref page, ref gfx, ref y, rowHeight + 10);
            // A per-mass fee is multiplied by the total mass. For example, 12.5 t at 40 per t
            // gives 500. The fee only applies to MELMEREN, so its saving is shown negated.
            double honorarTotal = calc.UmplanungsHonorarIsPauschal
                ? ParseOrZero(calc.UmplanungsHonorar)
                : ParseOrZero(calc.TotalMasseT) * ParseOrZero(calc.UmplanungsHonorar);
            DrawRow(gfx, new[] { LocalizationManager.Get("ReplanningFee") ?? "", "-",
        honorarTotal.ToString("F2"), (-honorarTotal).ToString("F2") },
                    cw, ref y, PdfFonts.Normal, false, margin, rowHeight);
        }

        // The totals row prints the stored totals and saving, not a sum of the rows shown above.
        y += 10;
        double totalRowY = y;
        DrawRow(gfx, new[] {
    LocalizationManager.Get("TotalCosts") ?? "",
    calc.TotalCostBar,
    calc.TotalCostMelmeren,
    calc.CostSavings
}, cw, ref y, PdfFonts.Bold, true, margin, rowHeight);

        // Example: conventional total "10000" and savings "1500" give 15%, which falls in the
        // 10–20% band and is drawn goldenrod.
        double ersparnisPercent = ParseOrZero(calc.TotalCostBar) > 0
            ? ParseOrZero(calc.CostSavings) / ParseOrZero(calc.TotalCostBar) * 100
            : 0;
        // Savings column x is the margin plus the first three widths; the colored text overlays
        // the black text of the totals row.
        double ersparnisColX = margin + cw[0] + cw[1] + cw[2];
        gfx.DrawString(calc.CostSavings, PdfFonts.Bold, GetCostEfficiencyBrush(ersparnisPercent),
               new XRect(ersparnisColX + 3, totalRowY + 1, cw[3], rowHeight), XStringFormats.CenterLeft);

        y += 20;
        DrawCostEfficiencyLegend(gfx, ref y, margin, PdfFonts.Normal, ersparnisPercent);

        y += 25;

        gfx.DrawString(LocalizationManager.Get("CostDetails") + ":", PdfFonts.Header, XBrushes.Black, margin, y);
        y += 15;
        // The detail table follows the legend and reuses the page references that the rows above
        // may have advanced.
        DrawCostDetailTable(calc, doc, ref page, ref gfx, ref y);
    }

    /// <summary>
    /// Draws one cost category of the detail table as a shaded title bar followed by one row per
    /// detail entry. It writes through the shared page references and checks space before the title
    /// and before each row.
    /// </summary>
    private static void DrawCostSection(string title, List<SavedCostDetailRow>? barRows, List<SavedCostDetailRow>? melmerenRows, double[] colWidths, double margin, double rowHeight, SavedCalculation calc, PdfDocument doc, ref PdfPage page, ref XGraphics gfx, ref double y)
    {
        // Conventional rows are listed first, then MELMEREN rows, under one shared section header.
        var rows = (barRows ?? new List<SavedCostDetailRow>()).Concat(melmerenRows ?? new List<SavedCostDetailRow>()).ToList();
        // With both lists null or empty, nothing is drawn, not even the section title.
        if (rows.Count == 0) return;

        EnsureSpace(doc, ref page, ref gfx, ref y, rowHeight + 10);
        // Title bar: a light gray fill, then a gray outline, then small bold text inset 4 points,
        // spanning the full table width.
        gfx.DrawRectangle(new XSolidBrush(XColor.FromArgb(230, 230, 230)), margin, y, colWidths.Sum(), rowHeight);
        gfx.DrawRectangle(XPens.Gray, margin, y, colWidths.Sum(), rowHeight);
        gfx.DrawString(title, PdfFonts.SmallBold, XBrushes.Black,
            new XRect(margin + 4, y + 1, colWidths.Sum(), rowHeight), XStringFormats.CenterLeft);
        y += rowHeight;

        foreach (var r in rows)
        {
            EnsureSpace(doc, ref page, ref gfx, ref y, rowHeight + 10);

            // Durchmesser-Label: wird die Zeile als durchmesserunabhängig erkannt,
            // nur ein "-" anzeigen. Ansonsten Wert oder "Alle" falls nur null vorliegt.
            string dLabel = !r.DiameterApplicable
                ? "-"
                : (r.Diameter.HasValue ? $"{GetDiameterSymbol(calc)}{r.Diameter}" : LocalizationManager.Get("All"));

            // Basis codes map to unit labels built from CurrencyManager's current symbol, while
            // the table headers use the symbol stored on the calculation. Unknown codes are
            // printed unchanged.
            string einheit = r.Basis switch
            {
                "PerTonne" => $"{CurrencyManager.Symbol}/{GetMassUnit(calc)}",
                "PerHour" => $"{CurrencyManager.Symbol}/h",
                "PerDay" => $"{CurrencyManager.Symbol}/d",
                "LumpSum" => LocalizationManager.Get("LumpSum") ?? "",
                _ => r.Basis
            };

            // Eight cells match the eight columns set up in DrawCostDetailTable; a null quantity
            // or quantity unit prints as "-".
            DrawRow(gfx,
                new[] {
            r.Name,
            dLabel,
            r.Quantity ?? "-",
            r.QuantityUnit ?? "-",
            r.Rate,
            einheit,
            r.System,
            r.Cost
                },
                colWidths, ref y, PdfFonts.SmallNormal, false, margin, rowHeight);
        }
    }

    private static void DrawCostDetailTable(SavedCalculation calc, PdfDocument doc, ref PdfPage page, ref XGraphics gfx, ref double y)
    {
        double margin = 30;
        double rowHeight = 11;
        double totalWidth = page.Width.Point - margin * 2;
        // The eight fractions add up to 1.0, with the widest column (30%) for the cost item name.
        double[] colWidths = { totalWidth * 0.30, totalWidth * 0.08, totalWidth * 0.10, totalWidth * 0.10, totalWidth * 0.12, totalWidth * 0.10, totalWidth * 0.10, totalWidth * 0.10 };

        // Five rows of space are reserved so the header row is not left alone at the bottom of a
        // page.
        EnsureSpace(doc, ref page, ref gfx, ref y, rowHeight * 5);
        DrawRow(gfx,
            new[] { LocalizationManager.Get("CostItem"), GetDiameterSymbol(calc), LocalizationManager.Get("Amount"), LocalizationManager.Get("Unit"), LocalizationManager.Get("Price"), LocalizationManager.Get("PriceUnit"), "System", $"{LocalizationManager.Get("Cost")} [{calc.CurrencySymbol}]" },
            colWidths, ref y, PdfFonts.SmallBold, true, margin, rowHeight);

        // Sections follow the same Use flags and order as the summary rows in DrawCostTable. The
        // material title is a fixed string, while the other two are localized.
        if (calc.UseMaterialCosts)
            DrawCostSection("Material", calc.MaterialDetailRowsBar, calc.MaterialDetailRowsMelmeren, colWidths, margin, rowHeight, calc, doc, ref page, ref gfx, ref y);

        if (calc.UseVerlegeCosts)
            DrawCostSection(LocalizationManager.Get("Installation") ?? "", calc.VerlegeDetailRowsBar, calc.VerlegeDetailRowsMelmeren, colWidths, margin, rowHeight, calc, doc, ref page, ref gfx, ref y);

        if (calc.UseBaustellenCosts)
            DrawCostSection(LocalizationManager.Get("Worksite") ?? "", calc.BaustellenDetailRowsBar, calc.BaustellenDetailRowsMelmeren, colWidths, margin, rowHeight, calc, doc, ref page, ref gfx, ref y);
    }

    /// <summary>
    /// Draws one row per element plus a highlighted totals row on the given page, with no page
    /// breaks. The mass unit in the header comes from the first calculation only.
    /// </summary>
    private static void DrawProjectSummary(List<SavedCalculation> calculations, XGraphics gfx, ref double y, double margin, PdfPage page)
    {
        double rowHeight = 16;
        double totalWidth = page.Width.Point - margin * 2;
        double[] colWidths = { totalWidth * 0.25, totalWidth * 0.15, totalWidth * 0.2, totalWidth * 0.2, totalWidth * 0.2 };
        var firstCalc = calculations.First();

        DrawRow(gfx, new[] { LocalizationManager.Get("StructuralElement"),
        $"{LocalizationManager.Get("Mass")} [{GetMassUnit(firstCalc)}]",
        $"{LocalizationManager.Get("SteelBars")} [h]",
        $"MELMEREN [h]",
        $"{LocalizationManager.Get("Savings")} [h]" },
            colWidths, ref y, PdfFonts.Bold, true, margin, rowHeight);

        foreach (var c in calculations)
        {
            DrawRow(gfx, new[] { c.ComponentName, c.TotalMasseT, c.TotalStundenBar, c.TotalStundenMelmeren, c.TotalErsparnis },
                    colWidths, ref y, PdfFonts.Normal, false, margin, rowHeight);
        }

        y += 10;

        // The overview totals are recomputed from each element's strings through ParseOrZero. Unparsable
        // values count as 0 and do not stop the export.
        double totalMasse = calculations.Sum(c => ParseOrZero(c.TotalMasseT));
        double totalBar = calculations.Sum(c => ParseOrZero(c.TotalStundenBar));
        double totalMelmeren = calculations.Sum(c => ParseOrZero(c.TotalStundenMelmeren));
        double totalErsparnis = calculations.Sum(c => ParseOrZero(c.TotalErsparnis));

        double ersparnisRowY = y;
        // Totals are formatted with two decimals in the current culture. Example: masses "12,5"
        // and "7,25" sum to 19.75. The label cell is a fixed German string.
        DrawRow(gfx, new[] { "Gesamt", totalMasse.ToString("F2"), totalBar.ToString("F2"), totalMelmeren.ToString("F2"), totalErsparnis.ToString("F2") },
                colWidths, ref y, PdfFonts.Bold, true, margin, rowHeight);

        // Same percentage rule as the results table: zero total conventional hours gives 0%, and
        // the savings cell is redrawn in red.
        double ersparnisPercent = totalBar > 0 ? totalErsparnis / totalBar * 100 : 0;
        double ersparnisColX = margin + colWidths[0] + colWidths[1] + colWidths[2] + colWidths[3];
        gfx.DrawString(totalErsparnis.ToString("F2"), PdfFonts.Bold, GetEfficiencyBrush(ersparnisPercent),
                       new XRect(ersparnisColX + 3, ersparnisRowY + 1, colWidths[4], rowHeight), XStringFormats.CenterLeft);
    }

    /// <summary>
    /// Draws three colored boxes, 150 points apart, with labels for the bands &gt;60%, 50–60% and
    /// &lt;50%. A cross is placed in the box whose band contains ersparnisPercent, using the same
    /// limits as GetEfficiencyBrush, so exactly 60 marks the goldenrod box.
    /// </summary>
    private static void DrawEfficiencyLegend(XGraphics gfx, ref double y, double margin, XFont font, double ersparnisPercent)
    {
        double boxSize = 15;
        double boxWidth = 15;
        double textOffsetX = 5;
        double x = margin;
        // Offsets the label so its text block is vertically centered against the 15-point box.
        double textCenterY = (boxSize - font.Height) / 2;
        XPen borderPen = XPens.Black;

        gfx.DrawRectangle(XBrushes.Green, x, y, boxWidth, boxSize);
        gfx.DrawRectangle(borderPen, x, y, boxWidth, boxSize);
        gfx.DrawString(" > 60% " + LocalizationManager.Get("AmountSaved"), font, XBrushes.Black, new XRect(x + boxWidth + textOffsetX, y + textCenterY, 200, boxSize), XStringFormats.TopLeft);
        if (ersparnisPercent > 60)
            DrawCheckMark(gfx, x, y, boxWidth, boxSize);
        x += 150;
        gfx.DrawRectangle(XBrushes.Goldenrod, x, y, boxWidth, boxSize);
        gfx.DrawRectangle(borderPen, x, y, boxWidth, boxSize);
        gfx.DrawString(" 50–60% " + LocalizationManager.Get("AmountSaved"), font, XBrushes.Black, new XRect(x + boxWidth + textOffsetX, y + textCenterY, 200, boxSize), XStringFormats.TopLeft);
        if (ersparnisPercent >= 50 && ersparnisPercent <= 60)
            DrawCheckMark(gfx, x, y, boxWidth, boxSize);

        x += 150;
        gfx.DrawRectangle(XBrushes.Red, x, y, boxWidth, boxSize);
        gfx.DrawRectangle(borderPen, x, y, boxWidth, boxSize);
        gfx.DrawString(" < 50% " + LocalizationManager.Get("AmountSaved"), font, XBrushes.Black, new XRect(x + boxWidth + textOffsetX, y + textCenterY, 200, boxSize), XStringFormats.TopLeft);
        if (ersparnisPercent < 50)
            DrawCheckMark(gfx, x, y, boxWidth, boxSize);

        // Moves y below the legend: box height plus 10 points of spacing.
        y += boxSize + 10;
    }

    /// <summary>
    /// Lists the effort values per diameter in three columns; callers only reach this when
    /// EffortSetValues has entries. The header row is drawn without a space check.
    /// </summary>
    private static void DrawEffortTable(SavedCalculation calc, PdfDocument doc, ref PdfPage page, ref XGraphics gfx, ref double y)
    {
        double margin = 30;
        double rowHeight = 11;
        double totalWidth = page.Width.Point - margin * 2;
        double[] colWidths = { totalWidth * 0.30, totalWidth * 0.35, totalWidth * 0.35 };
        DrawRow(gfx, new[] { GetDiameterLabel(calc) + " [" + GetDiameterUnit(calc) + "]", $"{LocalizationManager.Get("SteelBars")} [h/{GetMassUnit(calc)}]", $"MELMEREN [h/{GetMassUnit(calc)}]" },
                colWidths, ref y, PdfFonts.SmallBold, true, margin, rowHeight);

        // Rows are sorted by ascending diameter, whatever their stored order.
        var efforts = calc.EffortSetValues.OrderBy(v => v.Diameter);
        foreach (var effort in efforts)
        {
            EnsureSpace(doc, ref page, ref gfx, ref y, rowHeight + 10);
            // Diameters use their default text form; both effort values are shown with two
            // decimals in the current culture.
            string[] row = { effort.Diameter.ToString(), effort.BarEffort.ToString("F2"), effort.MelmerenEffort.ToString("F2") };
            DrawRow(gfx, row, colWidths, ref y, PdfFonts.SmallNormal, false, margin, rowHeight);
        }
    }

    /// <summary>
    /// Appends a page built from a tagged text file. Lines start with [header], [text], [bullet] or
    /// [divider]. Blank lines add 8 points, and lines with any other start draw nothing.
    /// </summary>
    private static void DrawMelmerenInfoPage(PdfDocument doc, SavedCalculation calc)
    {
        const double margin = 60;
        var page = doc.AddPage();
        var gfx = XGraphics.FromPdfPage(page);
        double y = margin;
        double contentWidth = page.Width.Point - margin * 2;

        // The German file is chosen when the current culture's language is "de"; any other
        // language gets the English file.
        string lang = LocalizationManager.CurrentCulture.TwoLetterISOLanguageName == "de"
            ? "melmeren_info_de.txt"
            : "melmeren_info_eng.txt";
        string sourcePath = System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", lang);

        // A missing file leaves a single line on the page naming the localized message and the
        // full path, and ends the method.
        if (!System.IO.File.Exists(sourcePath))
        {
            gfx.DrawString(LocalizationManager.Get("FileNotFound") + ": " + sourcePath,
                PdfFonts.Normal, XBrushes.Black, margin, y);
            return;
        }

        string[] lines = System.IO.File.ReadAllLines(sourcePath);

        foreach (string raw in lines)
        {
            if (string.IsNullOrWhiteSpace(raw)) { y += 8; continue; }

            // Each non-blank line reserves 30 points. Continuation pages start at y 30, as set by
            // EnsureSpace, not at this page's 60-point margin.
            EnsureSpace(doc, ref page, ref gfx, ref y, 30);

            if (raw.StartsWith("[header]"))
            {
                // Headers add 10 points before and 20 after, setting them apart from the body
                // text.
                string text = raw.Substring("[header]".Length);
                y += 10;
                gfx.DrawString(text, PdfFonts.Bold, XBrushes.Black, margin, y);
                y += 20;
            }
            else if (raw.StartsWith("[text]"))
            {
                string text = raw.Substring("[text]".Length);
                // Only [text] lines wrap to the content width; headers and bullets are drawn as
                // single lines.
                DrawWrappedText(gfx, text, PdfFonts.SmallNormal, margin, ref y, contentWidth);
                y += 6;
            }
            else if (raw.StartsWith("[bullet]"))
            {
                string text = raw.Substring("[bullet]".Length);
                // Bullets are indented 10 points and advance a fixed 16 points.
                gfx.DrawString("•  " + text, PdfFonts.SmallNormal, XBrushes.Black, margin + 10, y);
                y += 16;
            }
            else if (raw.StartsWith("[divider]"))
            {
                y += 10;
                gfx.DrawLine(XPens.LightGray, margin, y, page.Width.Point - margin, y);
                y += 10;
            }
        }
    }

    /// <summary>
    /// Starts a new page when the needed height would reach the 30-point bottom margin. Example: on
    /// an 842-point page with y 780 and 55 needed, 835 ≥ 812, so a page is added and y becomes 30.
    /// Callers then draw through the replaced page and gfx.
    /// </summary>
    private static void EnsureSpace(PdfDocument doc, ref PdfPage page, ref XGraphics gfx, ref double y, double needed)
    {
        if (y + needed >= page.Height.Point - 30)
        {
            page = doc.AddPage();
            gfx = XGraphics.FromPdfPage(page);
            y = 30;
        }
    }
    /// <summary>
    /// Bands for time savings: above 60 is green, 50 to 60 inclusive is goldenrod, and anything
    /// lower, including negative values, is red.
    /// </summary>
    private static XBrush GetEfficiencyBrush(double percent)
    {
        if (percent > 60)
            return XBrushes.Green;
        else if (percent >= 50)
            return XBrushes.Goldenrod;
        else
            return XBrushes.Red;
    }

    /// <summary>
    /// Bands for cost savings: above 20 is green, 10 to 20 inclusive is goldenrod, and below 10 is
    /// red.
    /// </summary>
    private static XBrush GetCostEfficiencyBrush(double percent)
    {
        if (percent > 20)
            return XBrushes.Green;
        else if (percent >= 10)
            return XBrushes.Goldenrod;
        else
            return XBrushes.Red;
    }

    /// <summary>
    /// Same layout as DrawEfficiencyLegend, with the cost bands of GetCostEfficiencyBrush and the
    /// localized "Saved" label.
    /// </summary>
    private static void DrawCostEfficiencyLegend(XGraphics gfx, ref double y, double margin, XFont font, double ersparnisPercent)
    {
        double boxSize = 15;
        double boxWidth = 15;
        double textOffsetX = 5;
        double x = margin;
        double textCenterY = (boxSize - font.Height) / 2;
        XPen borderPen = XPens.Black;

        gfx.DrawRectangle(XBrushes.Green, x, y, boxWidth, boxSize);
        gfx.DrawRectangle(borderPen, x, y, boxWidth, boxSize);
        gfx.DrawString(" > 20% " + LocalizationManager.Get("Saved"), font, XBrushes.Black, new XRect(x + boxWidth + textOffsetX, y + textCenterY, 200, boxSize), XStringFormats.TopLeft);
        if (ersparnisPercent > 20)
            DrawCheckMark(gfx, x, y, boxWidth, boxSize);
        x += 150;
        gfx.DrawRectangle(XBrushes.Goldenrod, x, y, boxWidth, boxSize);
        gfx.DrawRectangle(borderPen, x, y, boxWidth, boxSize);
        gfx.DrawString(" 10–20% " + LocalizationManager.Get("Saved"), font, XBrushes.Black, new XRect(x + boxWidth + textOffsetX, y + textCenterY, 200, boxSize), XStringFormats.TopLeft);
        if (ersparnisPercent >= 10 && ersparnisPercent <= 20)
            DrawCheckMark(gfx, x, y, boxWidth, boxSize);
        x += 150;
        gfx.DrawRectangle(XBrushes.Red, x, y, boxWidth, boxSize);
        gfx.DrawRectangle(borderPen, x, y, boxWidth, boxSize);
        gfx.DrawString(" < 10% " + LocalizationManager.Get("Saved"), font, XBrushes.Black, new XRect(x + boxWidth + textOffsetX, y + textCenterY, 200, boxSize), XStringFormats.TopLeft);
        if (ersparnisPercent < 10)
            DrawCheckMark(gfx, x, y, boxWidth, boxSize);

        y += boxSize + 10;
    }

    /// <summary>
    /// Marks a box with two diagonals inset 3 points from each corner, forming a cross.
    /// </summary>
    private static void DrawCheckMark(XGraphics gfx, double x, double y, double width, double height)
    {
        double padding = 3;
        gfx.DrawLine(XPens.Black, x + padding, y + padding, x + width - padding, y + height - padding);
        gfx.DrawLine(XPens.Black, x + padding, y + height - padding, x + width - padding, y + padding);
    }


    /// <summary>
    /// Greedy wrap: words split on single spaces are appended until the measured line would exceed
    /// maxWidth, then the line is drawn at baseline y. Each drawn line advances y by the font
    /// height plus 4. A single word wider than maxWidth is drawn unbroken on its own line.
    /// </summary>
    private static void DrawWrappedText(XGraphics gfx, string text, XFont font, double x, ref double y, double maxWidth)
    {
        string[] words = text.Split(' ');
        string line = "";

        foreach (string word in words)
        {
            string testLine = string.IsNullOrEmpty(line) ? word : line + " " + word;
            var width = gfx.MeasureString(testLine, font).Width;

            // The line is flushed only if it already has a word, so an oversized first word starts
            // the line instead of producing an empty one.
            if (width > maxWidth && !string.IsNullOrEmpty(line))
            {
                gfx.DrawString(line, font, XBrushes.Black, x, y);
                y += font.Height + 4;
                line = word;
            }
            else
            {
                line = testLine;
            }
        }

        // Draws the last partial line, which the loop keeps pending.
        if (!string.IsNullOrEmpty(line))
        {
            gfx.DrawString(line, font, XBrushes.Black, x, y);
            y += font.Height + 4;
        }
    }

    /// <summary>
    /// Turns a stored number string into a double: commas become dots, then it is parsed with the
    /// invariant culture. Example: "12,5" gives 12.5. Blank or unparsable input returns 0 instead
    /// of throwing.
    /// </summary>
    internal static double ParseOrZero(string s)
    {
        if (string.IsNullOrWhiteSpace(s)) return 0;

        s = s.Replace(',', '.');

        if (!double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out double result))
            return 0;

        return result;
    }
}
