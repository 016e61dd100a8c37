/*
 * Holds one construction cost entry for a ReactiveUI view. Each setter raises change notification.
 * The setters of Unit, System, Diameter and BarNumber also notify the read-only display text built
 * from them. DiameterDisplay shows either the metric diameter or the imperial bar number,
 * depending on IsImperial.
 */
using ReactiveUI;
using AlreLix.Classes;
using AlreLix.Localization;

namespace AlreLix.ViewModels;

/// <summary>ViewModel einer einzelnen Konstruktionskosten-Position.</summary>
public class ConstructionCostItemViewModel : ReactiveObject
{
    private string _name = "";
    private bool _isImperial;
    private decimal _amount;
    private CostUnit _unit;
    /// <summary>
    /// Starts as ReinforcementSystem.Both rather than the enum's default value.
    /// </summary>
    private ReinforcementSystem _system = ReinforcementSystem.Both;
    /// <summary>
    /// Null stands for no specific diameter, and DiameterDisplay then shows the localized "All"
    /// text; BarNumber is handled the same way.
    /// </summary>
    private int? _diameter;
    private int? _barNumber;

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

    public decimal Amount
    {
        get => _amount;
        set => this.RaiseAndSetIfChanged(ref _amount, value);
    }

    public CostUnit Unit
    {
        get => _unit;
        set
        {
            this.RaiseAndSetIfChanged(ref _unit, value);
            this.RaisePropertyChanged(nameof(UnitDisplay));
        }
    }

    public ReinforcementSystem System
    {
        get => _system;
        set
        {
            this.RaiseAndSetIfChanged(ref _system, value);
            this.RaisePropertyChanged(nameof(SystemDisplay));
        }
    }

    public int? Diameter
    {
        get => _diameter;
        set
        {
            this.RaiseAndSetIfChanged(ref _diameter, value);
            this.RaisePropertyChanged(nameof(DiameterDisplay));
        }
    }

    public int? BarNumber
    {
        get => _barNumber;
        set
        {
            this.RaiseAndSetIfChanged(ref _barNumber, value);
            // BarNumber feeds DiameterDisplay in imperial mode, so changing it also notifies that
            // property.
            this.RaisePropertyChanged(nameof(DiameterDisplay));
        }
    }

    public string UnitDisplay => Unit.ToDisplay();
    public string SystemDisplay => System.ToDisplay();

    public string DiameterDisplay
    {
        get
        {
            // Metric shows the diameter, so Diameter 12 gives "Ø12". Imperial shows the bar
            // number, so BarNumber 4 gives "#4".
            if (!IsImperial)
                return Diameter != null ? $"Ø{Diameter}" : LocalizationManager.Get("All");
            return BarNumber != null ? $"#{BarNumber}" : LocalizationManager.Get("All");
        }
    }
}
