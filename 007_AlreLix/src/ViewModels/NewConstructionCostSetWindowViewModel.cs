/*
 * Edits a new worksite cost set and stores it in the profile. The unit lists on offer depend on
 * the unit system and the currency. When either changes, Umstellen moves each item to the unit at
 * the same position in the new list, and a change of unit system also resets the item diameters.
 * Save checks the name, has SaveSetAsync replace any stored set of that name, and closes the
 * window with true.
 */
using System.Collections.ObjectModel;
using Avalonia.Controls;
using AlreLix.Classes;
using AlreLix.Helpers;
using AlreLix.Localization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MsBox.Avalonia;

namespace AlreLix.ViewModels;

/// <summary>One choice of a diameter list: null stands for all diameters.</summary>
public record DiameterOption(int? Value, string Display);

/// <summary>
/// Editor of a new worksite cost set: material, installation and worksite items with amount and
/// unit; the units offered follow the unit system and the currency. Save stores the set in the
/// profile (a set of the same name is replaced).
/// </summary>
public partial class NewConstructionCostSetWindowViewModel : ViewModelBase
{
    /// <summary>
    /// The unit lists for the six combinations of unit system and currency all come from this
    /// single shared instance.
    /// </summary>
    private static readonly ConstructionCostUnits Einheiten = new();

    public Window? Window { get; set; }

    [ObservableProperty]
    private string newSetName = "";

    [ObservableProperty]
    private bool isImperial;

    public IEnumerable<string> CurrencyOptions => CurrencyManager.AvailableSymbols;

    [ObservableProperty]
    private string selectedCurrency = CurrencyManager.Symbol;

    public ObservableCollection<ConstructionCostItemViewModel> Materials { get; set; } = new();
    public ObservableCollection<ConstructionCostItemViewModel> Installations { get; set; } = new();
    public ObservableCollection<ConstructionCostItemViewModel> WorksiteCosts { get; set; } = new();

    public IList<ReinforcementSystem> SystemOptions { get; } = Enum.GetValues<ReinforcementSystem>();

    /// <summary>EUR, USD, GBP in the order of CurrencyManager.AvailableSymbols.</summary>
    private static Currency ToCurrency(string? symbol) => (Currency)Math.Max(0, CurrencyManager.AvailableSymbols.IndexOf(symbol ?? ""));

    /// <summary>
    /// Each read recomputes the list from the current unit system and currency. Umstellen raises
    /// the change notifications so the view reads them again.
    /// </summary>
    public IList<CostUnit> MaterialUnits => Units(IsImperial, ToCurrency(SelectedCurrency)).Material;
    public IList<CostUnit> InstallationUnits => Units(IsImperial, ToCurrency(SelectedCurrency)).Verlegung;
    public IList<CostUnit> WorksiteUnits => Units(IsImperial, ToCurrency(SelectedCurrency)).Baustelle;

    /// <summary>
    /// Any currency other than EUR and USD falls through to the GBP lists.
    /// </summary>
    private static (IList<CostUnit> Material, IList<CostUnit> Verlegung, IList<CostUnit> Baustelle) Units(bool imperial, Currency currency) => (imperial, currency) switch
    {
        (false, Currency.EUR) => (Einheiten.MaterialUnitsMetricEuro, Einheiten.VerlegeUnitsMetricEuro, Einheiten.BaustellenUnitsMetricEuro),
        (false, Currency.USD) => (Einheiten.MaterialUnitsMetricUsd, Einheiten.VerlegeUnitsMetricUsd, Einheiten.BaustellenUnitsMetricUsd),
        (false, _) => (Einheiten.MaterialUnitsMetricGbp, Einheiten.VerlegeUnitsMetricGbp, Einheiten.BaustellenUnitsMetricGbp),
        (true, Currency.EUR) => (Einheiten.MaterialUnitsImperialEuro, Einheiten.VerlegeUnitsImperialEuro, Einheiten.BaustellenUnitsImperialEuro),
        (true, Currency.USD) => (Einheiten.MaterialUnitsImperialUsd, Einheiten.VerlegeUnitsImperialUsd, Einheiten.BaustellenUnitsImperialUsd),
        (true, _) => (Einheiten.MaterialUnitsImperialGbp, Einheiten.VerlegeUnitsImperialGbp, Einheiten.BaustellenUnitsImperialGbp),
    };

    /// <summary>The diameters of the standard effort values (mm) or the rebar numbers (imperial).</summary>
    public List<DiameterOption> DiameterOptions =>
        new[] { new DiameterOption(null, LocalizationManager.Get("All")) }
            .Concat((IsImperial ? StandardEffortValues.GetImperialValues() : StandardEffortValues.GetMetricValues())
                .Select(v => new DiameterOption(v.Diameter, (IsImperial ? "#" : "Ø") + v.Diameter)))
            .ToList();

    /// <summary>
    /// IsImperial already holds the new value at this point, so the old lists have to be built from
    /// oldValue.
    /// </summary>
    partial void OnIsImperialChanged(bool oldValue, bool newValue)
    {
        Umstellen(Units(oldValue, ToCurrency(SelectedCurrency)));
        // Millimetres and rebar numbers do not match: the items fall back to all diameters.
        foreach (var item in Materials.Concat(Installations).Concat(WorksiteCosts))
        {
            item.IsImperial = newValue;
            item.Diameter = null;
        }
        OnPropertyChanged(nameof(DiameterOptions));
    }

    /// <summary>
    /// SelectedCurrency already holds the new symbol, so the old lists come from oldValue.
    /// </summary>
    partial void OnSelectedCurrencyChanged(string? oldValue, string newValue)
        => Umstellen(Units(IsImperial, ToCurrency(oldValue)));

    /// <summary>Each item keeps its place in its unit list, e.g. €/t becomes $/t.</summary>
    private void Umstellen((IList<CostUnit> Material, IList<CostUnit> Verlegung, IList<CostUnit> Baustelle) alt)
    {
        var neu = Units(IsImperial, ToCurrency(SelectedCurrency));
        Ersetzen(Materials, alt.Material, neu.Material);
        Ersetzen(Installations, alt.Verlegung, neu.Verlegung);
        Ersetzen(WorksiteCosts, alt.Baustelle, neu.Baustelle);
        OnPropertyChanged(nameof(MaterialUnits));
        OnPropertyChanged(nameof(InstallationUnits));
        OnPropertyChanged(nameof(WorksiteUnits));
    }

    /// <summary>
    /// Mapping is by position: for example, a unit at index 2 in the old list becomes the unit at
    /// index 2 in the new one. A unit missing from the old list maps to the first entry. The new
    /// list needs an entry at each index used.
    /// </summary>
    private static void Ersetzen(IEnumerable<ConstructionCostItemViewModel> items, IList<CostUnit> alt, IList<CostUnit> neu)
    {
        foreach (var item in items)
            item.Unit = neu[Math.Max(0, alt.IndexOf(item.Unit))];
    }

    /// <summary>
    /// A new item starts with the first unit of the current list and with no diameter.
    /// </summary>
    private ConstructionCostItemViewModel NeuePosition(IList<CostUnit> units)
        => new() { IsImperial = IsImperial, Unit = units[0] };

    [RelayCommand]
    private void AddMaterial() => Materials.Add(NeuePosition(MaterialUnits));

    [RelayCommand]
    private void AddInstallation() => Installations.Add(NeuePosition(InstallationUnits));

    [RelayCommand]
    private void AddWorksiteCost() => WorksiteCosts.Add(NeuePosition(WorksiteUnits));

    [RelayCommand]
    private void RemoveItem(ConstructionCostItemViewModel item)
    {
        // Remove returns false for a collection that lacks the item, so the search stops at the
        // collection that held it.
        if (!Materials.Remove(item) && !Installations.Remove(item)) WorksiteCosts.Remove(item);
    }

    [RelayCommand]
    private void Cancel() => Window?.Close(false);

    [RelayCommand]
    private async Task Save()
    {
        // Without a valid name nothing is stored and the window stays open.
        if (string.IsNullOrWhiteSpace(NewSetName))
        {
            await MessageBoxManager.GetMessageBoxStandard(LocalizationManager.Get("Error"),
                LocalizationManager.Get("InvalidValuesName")).ShowAsync();
            return;
        }
        await SaveSetAsync();
        Window?.Close(true);
    }

    public async Task SaveSetAsync()
    {
        // The name is trimmed, so the replacement below also matches names typed with extra
        // spaces. The item objects themselves go into the set.
        var set = new ConstructionCostSetViewModel { Name = NewSetName.Trim(), IsImperial = IsImperial, Currency = ToCurrency(SelectedCurrency) };
        foreach (var item in Materials) set.Materialeinkauf.Add(item);
        foreach (var item in Installations) set.Verlegekosten.Add(item);
        foreach (var item in WorksiteCosts) set.Baustellenkosten.Add(item);

        var sets = AppSession.Profile.SavedConstructionCostSets;
        // An existing set with that name is removed first, so a replaced set moves to the end of
        // the list.
        sets.RemoveAll(s => s.Name == set.Name);
        sets.Add(ConstructionCostMapper.ToDto(set));
        await ProfileStore.SaveAsync(AppSession.Profile);
    }
}
