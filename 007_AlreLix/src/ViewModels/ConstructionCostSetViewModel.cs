/*
 * Holds a named worksite cost set: its unit system, its currency and three item lists for material
 * purchase, installation and worksite costs. The editor fills these lists when saving, and the
 * calculator prices them as its material, installation and worksite groups. Setters raise change
 * notifications only when the value actually changes.
 */
using System.Collections.ObjectModel;
using AlreLix.Classes;
using ReactiveUI;

namespace AlreLix.ViewModels;

/// <summary>A named worksite cost set: material purchase, installation and worksite items.</summary>
public class ConstructionCostSetViewModel : ReactiveObject
{
    private string _name = "";
    private bool _isImperial;
    private Currency _currency;

    public string Name
    {
        get => _name;
        set => this.RaiseAndSetIfChanged(ref _name, value);
    }

    public bool IsImperial
    {
        get => _isImperial;
        set => this.RaiseAndSetIfChanged(ref _isImperial, value);
    }

    public Currency Currency
    {
        get => _currency;
        set => this.RaiseAndSetIfChanged(ref _currency, value);
    }

    public ObservableCollection<ConstructionCostItemViewModel> Materialeinkauf { get; } = new();
    public ObservableCollection<ConstructionCostItemViewModel> Verlegekosten { get; } = new();
    public ObservableCollection<ConstructionCostItemViewModel> Baustellenkosten { get; } = new();
}
