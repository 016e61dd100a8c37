/*
 * Turns the reinforcement masses of an imported IFC file into a comparison of installation time
 * and cost between loose bars and Melmeren carpets. LoadIfc fills the per-diameter masses, and
 * each change of an input runs Recalculate. Recalculate rebuilds Results from the selected effort
 * set, derives the hour and day totals, sets the unit notice and then calls BerechneKosten.
 * BerechneKosten prices every item of the selected cost set into detail rows, grouped by cost
 * group and system in _details, and sums them into the summary rows. BuildSavedCalculation reads
 * whatever the last Recalculate left behind.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using Avalonia.Controls;
using AlreLix.Calculator;
using AlreLix.Classes;
using AlreLix.Helpers;
using AlreLix.Localization;
using AlreLix.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Melmeren;
using MsBox.Avalonia;

namespace AlreLix.ViewModels;

/// <summary>
/// Savings calculator: the reinforcement of an IFC file, per diameter, gives the installation hours
/// of loose bars and of Melmeren carpets (effort values in h/t times mass, times the correction
/// factor), the working days, and with a worksite cost set the costs of both; the result can be
/// saved into the calculation history.
/// </summary>
public partial class CalculatorWindowViewModel : ViewModelBase
{
    /// <summary>
    /// Numbers are parsed and written with the invariant culture, so stored text always uses a dot,
    /// whatever language the user picked.
    /// </summary>
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>Mass per diameter of the imported file, in t (short tons for imperial files).</summary>
    private Dictionary<decimal, double> _mengen = new();
    /// <summary>
    /// The length unit of the last imported file, handed to every result row; it stays null until a
    /// file has been read.
    /// </summary>
    private LaengeneinheitStufe? _laengeneinheit;
    /// <summary>
    /// Detail rows per cost group and system, rebuilt by each BerechneKosten. The same row objects
    /// also go into CostDetailRows, so the lists saved by BuildSavedCalculation match the displayed
    /// ones.
    /// </summary>
    private readonly Dictionary<(CostSummaryRowKey, ReinforcementSystem), List<CostDetailRowVm>> _details = new();

    public CalculatorWindowViewModel()
    {
        // Both lists are copied from the profile once, so sets saved after this window opens do
        // not show up here.
        EffortSets = new(AppSession.Profile.SavedSets.Select(EffortValueSetViewModel.FromDto));
        CostSets = new(AppSession.Profile.SavedConstructionCostSets.Select(ConstructionCostMapper.FromDto));
        // This assigns the backing field, which skips OnSelectedEffortSetChanged; nothing is
        // computed before a file is loaded.
        selectedEffortSet = EffortSets.FirstOrDefault();
        CostSummaryRows = new()
        {
            new(CostSummaryRowKey.Material, LocalizationManager.Get("MaterialCosts")),
            new(CostSummaryRowKey.Verlegung, LocalizationManager.Get("InstallationCosts")),
            new(CostSummaryRowKey.Baustelle, LocalizationManager.Get("WorksiteCosts")),
            new(CostSummaryRowKey.Honorar, LocalizationManager.Get("ReplanningFee")),
            new(CostSummaryRowKey.Gesamt, LocalizationManager.Get("TotalCosts")),
        };
        // Switching a summary row on or off recomputes, so the total reflects only the enabled
        // groups. Recalculate only sets Bar, Melmeren and Saving on the rows, so this handler does
        // not fire again.
        foreach (var row in CostSummaryRows)
            row.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(CostSummaryRowVm.IsEnabled)) Recalculate(); };
    }

    public ObservableCollection<EffortValueSetViewModel> EffortSets { get; }
    public ObservableCollection<ConstructionCostSetViewModel> CostSets { get; }

    [ObservableProperty] private string ifcFilePath = "";
    [ObservableProperty] private bool isImperial;
    [ObservableProperty] private EffortValueSetViewModel? selectedEffortSet;
    [ObservableProperty] private ConstructionCostSetViewModel? selectedCostSet;
    /// <summary>
    /// The inputs are kept as text so the user can type freely; each use goes through Zahl.
    /// </summary>
    [ObservableProperty] private string korrekturfaktor = "1.00";
    [ObservableProperty] private string bauzeitKorrekturfaktor = "1.00";
    [ObservableProperty] private string umplanungHonorar = "0.00";
    [ObservableProperty] private bool umplanungHonorarIsPauschal;
    [ObservableProperty] private string stundenProTag = "8.00";

    partial void OnSelectedEffortSetChanged(EffortValueSetViewModel? value) => Recalculate();
    partial void OnSelectedCostSetChanged(ConstructionCostSetViewModel? value) => Recalculate();
    partial void OnKorrekturfaktorChanged(string value) => Recalculate();
    partial void OnBauzeitKorrekturfaktorChanged(string value) => Recalculate();
    partial void OnUmplanungHonorarChanged(string value) => Recalculate();
    partial void OnUmplanungHonorarIsPauschalChanged(bool value) => Recalculate();
    partial void OnStundenProTagChanged(string value) => Recalculate();

    public ObservableCollection<InstallationComparisonResultViewModel> Results { get; } = new();
    public ObservableCollection<CostSummaryRowVm> CostSummaryRows { get; }
    /// <summary>The cost positions of all groups, as computed for the selected cost set.</summary>
    public ObservableCollection<CostDetailRowVm> CostDetailRows { get; } = new();

    [ObservableProperty] private double totalMasseT;
    [ObservableProperty] private double totalStundenBar;
    [ObservableProperty] private double totalStundenMelmeren;
    [ObservableProperty] private double totalErsparnis;
    [ObservableProperty] private double ersparnisProzent;
    [ObservableProperty] private double totalTageBar;
    [ObservableProperty] private double totalTageMelmeren;
    [ObservableProperty] private double totalTageErsparnis;
    /// <summary>Set when the effort values or the cost set do not fit the file's unit system.</summary>
    [ObservableProperty] private string? hinweis;

    /// <summary>
    /// Rewrites the text in canonical form, for example "1,5" becomes "1.50" and "-2" becomes
    /// "1.00". The setter then triggers a Recalculate.
    /// </summary>
    public void NormalizeKorrekturfaktor() => Korrekturfaktor = Zahl(Korrekturfaktor, 1).ToString("F2", Inv);
    public void NormalizeBauzeitKorrekturfaktor() => BauzeitKorrekturfaktor = Zahl(BauzeitKorrekturfaktor, 1).ToString("F2", Inv);
    public void NormalizeUmplanungHonorar() => UmplanungHonorar = Zahl(UmplanungHonorar, 0).ToString("F2", Inv);

    /// <summary>Comma or dot as decimal separator; anything not positive gives the standard value.</summary>
    private static double Zahl(string? text, double standard)
        => double.TryParse(text?.Replace(',', '.'), NumberStyles.Float, Inv, out var v) && v > 0 ? v : standard;

    [RelayCommand]
    private async Task ImportIfc(Window window)
    {
        var path = await FileDialogHelper.PickIFCFileAsync(window);
        // A null path means the file dialog was cancelled.
        if (path == null) return;
        try
        {
            // If reading fails, _mengen and the shown results stay as they were, because LoadIfc
            // assigns state only after the file has been read.
            LoadIfc(path);
        }
        catch (Exception ex)
        {
            await MessageBoxManager.GetMessageBoxStandard(LocalizationManager.Get("Error"), ex.Message).ShowAsync();
        }
    }

    /// <summary>Reads the reinforcement of the file and calculates with it.</summary>
    public void LoadIfc(string path)
    {
        // Each group has a diameter as its key and members that carry a mass; the file's length
        // unit comes back in einheit.
        var gruppen = IfcHelper.LeseBewehrung(path, out var einheit);
        // kg to t, or lb to short tons.
        double teiler = Einheiten.IsImperial(einheit) ? 2000 : 1000;
        // For example, members of 400 kg and 600 kg at diameter 12 give 1.0 t; 4000 lb gives 2
        // short tons. ToDictionary throws if two groups have the same key.
        _mengen = gruppen.ToDictionary(g => (decimal)g.Key, g => g.Mitglieder.Sum(s => s.Masse) / teiler);
        _laengeneinheit = einheit;
        IsImperial = Einheiten.IsImperial(einheit);
        IfcFilePath = path;
        // The assignments above do not trigger a recalculation, so it is started here.
        Recalculate();
    }

    private void Recalculate()
    {
        // Guards against a call before the constructor has built the summary rows, which
        // BerechneKosten iterates.
        if (CostSummaryRows == null) return;
        // Both values come from Zahl, so they are positive. That rules out division by zero in the
        // day totals.
        double faktor = Zahl(Korrekturfaktor, 1), stundenProTag = Zahl(StundenProTag, 8);

        // Without an effort set, Results stays empty and every total below comes out as 0.
        Results.Clear();
        if (SelectedEffortSet != null)
            foreach (var r in InstallationTimeComparison.CompareInstallationTimes(_mengen, SelectedEffortSet))
                Results.Add(new InstallationComparisonResultViewModel(r, _laengeneinheit));

        TotalMasseT = Results.Sum(r => r.MasseT);
        // The correction factor scales only the totals; the hours per row in Results stay
        // unscaled. For example, 100 h bar and 60 h Melmeren at a factor of 1.2 give 120 h and 72
        // h, a saving of 48 h.
        TotalStundenBar = Results.Sum(r => r.StundenBar) * faktor;
        TotalStundenMelmeren = Results.Sum(r => r.StundenMelmeren) * faktor;
        TotalErsparnis = TotalStundenBar - TotalStundenMelmeren;
        // Continuing the example, 48 / 120 × 100 gives 40 %. With no bar hours the result is 0
        // rather than a division by zero.
        ErsparnisProzent = TotalStundenBar > 0 ? TotalErsparnis / TotalStundenBar * 100 : 0;
        // At 8 h per day, 120 h and 72 h make 15 and 9 days, a saving of 6 days.
        TotalTageBar = TotalStundenBar / stundenProTag;
        TotalTageMelmeren = TotalStundenMelmeren / stundenProTag;
        TotalTageErsparnis = TotalTageBar - TotalTageMelmeren;

        // No notice is shown until a file is loaded. A mismatch of the effort set takes precedence
        // over one of the cost set, so only one message appears at a time.
        Hinweis = _mengen.Count == 0 ? null
            : SelectedEffortSet != null && SelectedEffortSet.IsImperial != IsImperial ? LocalizationManager.Get("EffortValueUnitNotCompatible")
            : SelectedCostSet != null && SelectedCostSet.IsImperial != IsImperial ? LocalizationManager.Get("CostSetUnitNotCompatible")
            : null;

        // This must run last: Position reads Results and the hour totals, and the fee reads
        // TotalMasseT.
        BerechneKosten(faktor, stundenProTag);
    }

    /// <summary>
    /// Each item of the cost set costs its amount times the mass (per t), the installation hours
    /// (per h) or the working days times the construction-time factor (per day), or the amount
    /// itself (lump sum), for bars, for Melmeren or for both. An item with a diameter counts only
    /// that diameter. The replanning fee is a Melmeren cost, per t or lump sum.
    /// </summary>
    private void BerechneKosten(double faktor, double stundenProTag)
    {
        // Both collections are emptied even without a cost set, so stale rows never remain.
        _details.Clear();
        CostDetailRows.Clear();
        var set = SelectedCostSet;
        if (set != null)
        {
            double bauzeitFaktor = Zahl(BauzeitKorrekturfaktor, 1);
            // Only the three item groups come from the cost set. The fee and the total rows are
            // filled in the summary loop below.
            foreach (var (gruppe, items) in new[] { (CostSummaryRowKey.Material, set.Materialeinkauf),
                         (CostSummaryRowKey.Verlegung, set.Verlegekosten), (CostSummaryRowKey.Baustelle, set.Baustellenkosten) })
                foreach (var item in items)
                    foreach (var system in item.System == ReinforcementSystem.Both
                                 ? new[] { ReinforcementSystem.Bar, ReinforcementSystem.Melmeren } : new[] { item.System })
                    {
                        // An item for both systems is expanded into two rows. Each row is priced
                        // with the quantities of its own system and carries the full amount.
                        var zeile = Position(item, system, faktor, stundenProTag, bauzeitFaktor);
                        Details(gruppe, system).Add(zeile);
                        CostDetailRows.Add(zeile);
                    }
        }

        // For example, a fee of 50 per t at 20 t gives 1000; as a lump sum it gives 50.
        decimal honorar = (decimal)Zahl(UmplanungHonorar, 0) * (UmplanungHonorarIsPauschal ? 1 : (decimal)TotalMasseT);
        decimal gesamtBar = 0, gesamtMelmeren = 0;
        // The total row is last in the constructor's order, so by the time it is reached the sums
        // hold every enabled group above it.
        foreach (var row in CostSummaryRows)
        {
            // Without a cost set, every cell is blanked, including the total.
            if (set == null) { row.Bar = row.Melmeren = row.Saving = null; continue; }
            (row.Bar, row.Melmeren) = row.Key switch
            {
                CostSummaryRowKey.Honorar => (0m, Math.Round(honorar, 2)),
                CostSummaryRowKey.Gesamt => (gesamtBar, gesamtMelmeren),
                _ => (Details(row.Key, ReinforcementSystem.Bar).Sum(z => z.Cost), Details(row.Key, ReinforcementSystem.Melmeren).Sum(z => z.Cost)),
            };
            // For the total row this is the saving over the enabled groups only.
            row.Saving = row.Bar - row.Melmeren;
            // A disabled group still shows its own figures but adds nothing to the total. Bar and
            // Melmeren were just assigned, so .Value always holds a number here.
            if (row.Key != CostSummaryRowKey.Gesamt && row.IsEnabled)
            {
                gesamtBar += row.Bar.Value;
                gesamtMelmeren += row.Melmeren.Value;
            }
        }
    }

    /// <summary>
    /// The list is created on first use and returned as the same instance afterwards. After
    /// _details.Clear() a read yields a new, empty list.
    /// </summary>
    private List<CostDetailRowVm> Details(CostSummaryRowKey gruppe, ReinforcementSystem system)
        => _details.TryGetValue((gruppe, system), out var liste) ? liste : _details[(gruppe, system)] = new();

    private CostDetailRowVm Position(ConstructionCostItemViewModel item, ReinforcementSystem system,
        double faktor, double stundenProTag, double bauzeitFaktor)
    {
        // The basis is taken from the end of the unit's enum name. For example, a name ending in
        // PerTonne is priced per t, and any unit matching none of the cases is a lump sum.
        var name = item.Unit.ToString();
        var basis = name.EndsWith("PerTonne") ? CostBasisKind.PerTonne
            : name.EndsWith("PerShortTon") ? CostBasisKind.PerShortTon
            : name.EndsWith("PerHour") || item.Unit == CostUnit.Hour ? CostBasisKind.PerHour
            : name.EndsWith("PerDay") || item.Unit == CostUnit.Day ? CostBasisKind.PerDay
            : CostBasisKind.LumpSum;
        // An item without a diameter covers every result row; an item with one covers only the
        // matching row.
        var zeilen = Results.Where(r => item.Diameter == null || r.Durchmesser == item.Diameter).ToList();
        // The hours are scaled by the same factor as TotalStundenBar and TotalStundenMelmeren, so
        // per-diameter items add up consistently.
        double stunden = zeilen.Sum(r => system == ReinforcementSystem.Bar ? r.StundenBar : r.StundenMelmeren) * faktor;
        // Days always come from the system's total hours whatever the diameter, which is why
        // DiameterApplicable is false for per-day items.
        double gesamtStunden = system == ReinforcementSystem.Bar ? TotalStundenBar : TotalStundenMelmeren;
        // Both per-t and per-short-ton items use MasseT, which already holds short tons for
        // imperial files. For example, 120 h / 8 h × 1.1 gives 16.5 days. A lump sum has no
        // quantity.
        decimal? menge = basis switch
        {
            CostBasisKind.PerTonne or CostBasisKind.PerShortTon => (decimal)zeilen.Sum(r => r.MasseT),
            CostBasisKind.PerHour => (decimal)stunden,
            CostBasisKind.PerDay => (decimal)(gesamtStunden / stundenProTag * bauzeitFaktor),
            _ => null,
        };
        // The cost is the rate times the quantity, rounded to cents; a lump sum costs its amount.
        // For example, 85.50 per t at 12.3 t gives 1051.65.
        return new CostDetailRowVm
        {
            Name = item.Name,
            System = system,
            Diameter = item.Diameter,
            DiameterApplicable = basis is not (CostBasisKind.PerDay or CostBasisKind.LumpSum),
            Rate = item.Amount,
            Basis = basis,
            Quantity = menge,
            QuantityUnit = basis switch
            {
                CostBasisKind.PerTonne => "t",
                CostBasisKind.PerShortTon => "short ton",
                CostBasisKind.PerHour => "h",
                CostBasisKind.PerDay => LocalizationManager.Get("Days"),
                _ => null,
            },
            Cost = Math.Round(menge.HasValue ? item.Amount * menge.Value : item.Amount, 2),
        };
    }

    [RelayCommand]
    private async Task SaveCalculation(Window window)
    {
        // There are no results when no effort set is selected or the file held no reinforcement.
        if (Results.Count == 0)
        {
            await Meldung("Warning", "NoCalculationToSave");
            return;
        }
        var dialog = new SaveCalculationDialogWindow();
        // A false or cancelled dialog result saves nothing. The names are checked only after the
        // dialog has been confirmed.
        if (!await dialog.ShowDialog<bool>(window)) return;
        if (string.IsNullOrWhiteSpace(dialog.ProjectName) || string.IsNullOrWhiteSpace(dialog.ComponentName))
        {
            await Meldung("Error", "InvalidProjectOrComponentName");
            return;
        }
        await SaveAsync(dialog.ProjectName, dialog.ComponentName);
        await Meldung("Success", "CalculationSaved");
    }

    private static Task Meldung(string titleKey, string textKey)
        => MessageBoxManager.GetMessageBoxStandard(LocalizationManager.Get(titleKey), LocalizationManager.Get(textKey)).ShowAsync();

    /// <summary>Adds the calculation to the profile's history and stores the profile.</summary>
    public async Task SaveAsync(string projectName, string componentName)
    {
        // Each save appends an entry, so saving the same names twice gives two history entries.
        AppSession.Profile.SavedCalculations.Add(BuildSavedCalculation(projectName, componentName));
        await ProfileStore.SaveAsync(AppSession.Profile);
        // The history view model is refreshed only if one exists; otherwise the new entry appears
        // when the history loads.
        AppSession.CalculationHistoryVM?.Reload();
    }

    /// <summary>The calculation as the history and the PDF show it, numbers with two decimals.</summary>
    public SavedCalculation BuildSavedCalculation(string projectName, string componentName)
    {
        // Every value is written as invariant text with two decimals, and a null decimal becomes
        // an empty string.
        static string F(double v) => v.ToString("F2", Inv);
        static string D(decimal? v) => v?.ToString("F2", Inv) ?? "";
        // The constructor creates one row per key, so ToDictionary cannot meet a duplicate.
        var summe = CostSummaryRows.ToDictionary(r => r.Key);
        // The correction factors and hours per day are stored as parsed values, so text that Zahl
        // rejects is saved as its standard value.
        var calc = new SavedCalculation
        {
            Timestamp = DateTime.Now,
            ProjectName = projectName.Trim(),
            ComponentName = componentName.Trim(),
            IFCFile = Path.GetFileName(IfcFilePath),
            IsImperial = IsImperial,
            TotalMasseT = F(TotalMasseT),
            TotalStundenBar = F(TotalStundenBar),
            TotalStundenMelmeren = F(TotalStundenMelmeren),
            TotalErsparnis = F(TotalErsparnis),
            Korrekturfaktor = F(Zahl(Korrekturfaktor, 1)),
            TotalTageBar = F(TotalTageBar),
            TotalTageMelmeren = F(TotalTageMelmeren),
            TotalTageErsparnis = F(TotalTageErsparnis),
            StundenProTag = F(Zahl(StundenProTag, 8)),
            EffortSetName = SelectedEffortSet?.SetName ?? "",
            Results = Results.Select(r => new SavedInstallationComparisonResult
            {
                Durchmesser = r.Durchmesser.ToString(Inv),
                MasseT = F(r.MasseT),
                StundenBar = F(r.StundenBar),
                StundenMelmeren = F(r.StundenMelmeren),
                Ersparnis = F(r.Ersparnis),
            }).ToList(),
            EffortSetValues = SelectedEffortSet?.Values.Select(v => new EffortValue
                { Diameter = v.Diameter, BarEffort = v.BarEffort, MelmerenEffort = v.MelmerenEffort }).ToList() ?? new(),
            UmplanungsHonorar = F(Zahl(UmplanungHonorar, 0)),
            UmplanungsHonorarIsPauschal = UmplanungHonorarIsPauschal,
            BauzeitKorrekturfaktor = F(Zahl(BauzeitKorrekturfaktor, 1)),
            // Without a cost set the history and the PDF show no costs.
            TotalCostBar = "",
        };
        // Without a cost set, the cost fields keep their initial values.
        if (SelectedCostSet == null) return calc;

        // This reads the lists of the last BerechneKosten, so the saved rows are exactly the ones
        // on screen.
        List<SavedCostDetailRow> Saved(CostSummaryRowKey gruppe, ReinforcementSystem system)
            => Details(gruppe, system).Select(r => new SavedCostDetailRow
            {
                Diameter = r.Diameter,
                DiameterApplicable = r.DiameterApplicable,
                Name = r.Name,
                System = r.SystemDisplay,
                Basis = r.Basis.ToString(),
                Quantity = r.Quantity?.ToString("F2", Inv),
                QuantityUnit = r.QuantityUnit,
                Rate = r.Rate.ToString("F2", Inv),
                Cost = r.Cost.ToString("F2", Inv),
            }).ToList();

        // The currency's enum value serves as an index into the symbol list, so the two orders
        // have to match.
        calc.CurrencySymbol = CurrencyManager.AvailableSymbols[(int)SelectedCostSet.Currency];
        calc.ConstructionCostSetName = SelectedCostSet.Name;
        // The enable flags are saved next to the totals, which already leave out the disabled
        // groups.
        calc.UseMaterialCosts = summe[CostSummaryRowKey.Material].IsEnabled;
        calc.UseVerlegeCosts = summe[CostSummaryRowKey.Verlegung].IsEnabled;
        calc.UseBaustellenCosts = summe[CostSummaryRowKey.Baustelle].IsEnabled;
        calc.TotalCostBar = D(summe[CostSummaryRowKey.Gesamt].Bar);
        calc.TotalCostMelmeren = D(summe[CostSummaryRowKey.Gesamt].Melmeren);
        calc.CostSavings = D(summe[CostSummaryRowKey.Gesamt].Saving);
        calc.Costs = new SavedCostBreakdown
        {
            MaterialBar = D(summe[CostSummaryRowKey.Material].Bar),
            MaterialMelmeren = D(summe[CostSummaryRowKey.Material].Melmeren),
            VerlegungBar = D(summe[CostSummaryRowKey.Verlegung].Bar),
            VerlegungMelmeren = D(summe[CostSummaryRowKey.Verlegung].Melmeren),
            BaustelleBar = D(summe[CostSummaryRowKey.Baustelle].Bar),
            BaustelleMelmeren = D(summe[CostSummaryRowKey.Baustelle].Melmeren),
        };
        calc.MaterialDetailRowsBar = Saved(CostSummaryRowKey.Material, ReinforcementSystem.Bar);
        calc.MaterialDetailRowsMelmeren = Saved(CostSummaryRowKey.Material, ReinforcementSystem.Melmeren);
        calc.VerlegeDetailRowsBar = Saved(CostSummaryRowKey.Verlegung, ReinforcementSystem.Bar);
        calc.VerlegeDetailRowsMelmeren = Saved(CostSummaryRowKey.Verlegung, ReinforcementSystem.Melmeren);
        calc.BaustellenDetailRowsBar = Saved(CostSummaryRowKey.Baustelle, ReinforcementSystem.Bar);
        calc.BaustellenDetailRowsMelmeren = Saved(CostSummaryRowKey.Baustelle, ReinforcementSystem.Melmeren);
        return calc;
    }
}
