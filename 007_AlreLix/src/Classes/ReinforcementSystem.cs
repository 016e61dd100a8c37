using System;
using System.Collections.Generic;
using ReactiveUI;

namespace AlreLix.Classes {
    /// <summary>
    /// Groups saved calculations by project name.
    /// </summary>
    public class ProjectGroup
    {
        public string ProjectName { get; set; }
        public List<SavedCalculation> Calculations { get; set; }
    }
    /// <summary>
    /// Extension members for ReinforcementSystem; unknown enum values still render rather than
    /// throw.
    /// </summary>
    public static class ReinforcementSystemExtensions
    {
        /// <summary>
        /// Returns the display name of the stored enum value in the current culture.
        /// Falls back to the raw value for values without a display name.
        /// </summary>
        public static string ToDisplay(this ReinforcementSystem s) => s switch
        {
            ReinforcementSystem.Bar => Localization.LocalizationManager.Get("SteelBars"),
            ReinforcementSystem.Melmeren => "MELMEREN",
            ReinforcementSystem.Both => Localization.LocalizationManager.Get("Both"),
            _ => s.ToString()
        };
    }
    /// <summary>
    /// Snapshot of one saved calculation for later display. Only project, component, unit system
    /// and currency symbol raise change notifications; the other members are set once on restore
    /// and do not notify bindings.
    /// </summary>
    public class SavedCalculation : ReactiveUI.ReactiveObject
    {
        public DateTime Timestamp { get; set; }
        private string _projectName;
        public string ProjectName { get => _projectName; set => this.RaiseAndSetIfChanged(ref _projectName, value); }
        private string _componentName;
        public string ComponentName { get => _componentName; set => this.RaiseAndSetIfChanged(ref _componentName, value); }
        public string IFCFile { get; set; } = "";
        private bool _isImperial;
        public bool IsImperial { get => _isImperial; set => this.RaiseAndSetIfChanged(ref _isImperial, value); }
        /// <summary>
        /// Captures the currency symbol current when the instance is created, so a later currency
        /// switch does not relabel costs saved under the old currency.
        /// </summary>
        private string _currencySymbol = Localization.CurrencyManager.Symbol;
        public string CurrencySymbol { get => _currencySymbol; set => this.RaiseAndSetIfChanged(ref _currencySymbol, value); }

        // Always t or short ton here, no toggle
        public string CostMassUnit => IsImperial ? "short ton" : "t";
        // Fields for UI bindings
        public string TotalMasseT { get; set; } = "0.00";
        /// <summary>
        /// Totals are stored as already formatted strings, so they display exactly as saved and are
        /// not recomputed or reformatted by culture on restore.
        /// </summary>
        public string TotalStundenBar { get; set; } = "0.00";
        public string TotalStundenMelmeren { get; set; } = "0.00";
        public string TotalErsparnis { get; set; } = "0.00";
        public string Korrekturfaktor { get; set; } = "1.00";
        public string TotalTageBar { get; set; } = "0.00";
        public string TotalTageMelmeren { get; set; } = "0.00";
        public string TotalTageErsparnis { get; set; } = "0.00";
        public string StundenProTag { get; set; } = "0.00";
        public string EffortSetName { get; set; } = "";
        /// <summary>
        /// Initialised to empty lists so views can bind and enumerate without null checks when a
        /// saved record lacks rows.
        /// </summary>
        public List<SavedInstallationComparisonResult> Results { get; set; } = new();
        public List<EffortValue> EffortSetValues { get; set; } = new();
        public string UmplanungsHonorar { get; set; } = "0.00";

        /// <summary>
        /// Defaults to 1.00, the neutral factor, so a record without a stored value leaves the
        /// construction time unchanged.
        /// </summary>
        public string BauzeitKorrekturfaktor { get; set; } = "1.00";
        public string ConstructionCostSetName { get; set; }
        public bool UseMaterialCosts { get; set; }
        public bool UseVerlegeCosts { get; set; }
        public bool UseBaustellenCosts { get; set; }
        public bool UmplanungsHonorarIsPauschal { get; set; }

        public string TotalCostBar { get; set; } = "0.00";
        public string TotalCostMelmeren { get; set; } = "0.00";
        public string CostSavings { get; set; } = "0.00";

        /// <summary>
        /// Per-group cost breakdown for expandable summary card. Values formatted in currency.
        /// </summary>
        public SavedCostBreakdown Costs { get; set; } = new SavedCostBreakdown();

        /// <summary>
        /// Per-row calculation detail rows restored from a saved calculation, for the
        /// expanded material/fixation/setup cost views. Values are stored formatted,
        /// with a separate Diameter field.
        /// </summary>
        public List<SavedCostDetailRow> MaterialDetailRowsBar { get; set; } = new();
        /// <summary>
        /// Each cost group keeps separate Bar and Melmeren row lists so both systems can be shown
        /// side by side in the expanded card.
        /// </summary>
        public List<SavedCostDetailRow> MaterialDetailRowsMelmeren { get; set; } = new();
        public List<SavedCostDetailRow> VerlegeDetailRowsBar { get; set; } = new();
        public List<SavedCostDetailRow> VerlegeDetailRowsMelmeren { get; set; } = new();
        public List<SavedCostDetailRow> BaustellenDetailRowsBar { get; set; } = new();
        public List<SavedCostDetailRow> BaustellenDetailRowsMelmeren { get; set; } = new();
    }

    /// <summary>
    /// Formatted per-group cost totals.
    /// </summary>
    public class SavedCostBreakdown
    {
        public string MaterialBar { get; set; } = "0.00";
        public string MaterialMelmeren { get; set; } = "0.00";
        public string VerlegungBar { get; set; } = "0.00";
        public string VerlegungMelmeren { get; set; } = "0.00";
        public string BaustelleBar { get; set; } = "0.00";
        public string BaustelleMelmeren { get; set; } = "0.00";
    }

    /// <summary>
    /// One formatted calculation-detail row (diameter, quantity, rate, resulting cost) for
    /// a restored cost card.
    /// </summary>
    public class SavedCostDetailRow
    {
        /// <summary>
        /// Nullable because some rows have no bar diameter; DiameterApplicable tells the view
        /// whether to show the column.
        /// </summary>
        public int? Diameter { get; set; }
        public bool DiameterApplicable { get; set; }
        public string Name { get; set; } = "";
        public string System { get; set; } = "";
        public string Basis { get; set; } = "";
        public string Quantity { get; set; }
        public string QuantityUnit { get; set; }
        public string Rate { get; set; } = "0.00";
        public string Cost { get; set; } = "0.00";
    }
    /// <summary>
    /// Numeric summary of a calculation, unlike SavedCalculation which holds formatted strings.
    /// </summary>
    public class SavedCalculationDto
    {
        public string Title { get; set; } = "";
        public DateTime Timestamp { get; set; }
        public double TotalBarWeight { get; set; }
        public double TotalMelmerenWeight { get; set; }
        public double TotalBarHours { get; set; }
        public double TotalMelmerenHours { get; set; }
        public double SavingHours { get; set; }
        public double SavingPercent { get; set; }
    }

    public class SavedInstallationComparisonResult
    {
        public string Durchmesser { get; set; } = "0";
        public string MasseT { get; set; } = "0.00";
        public string StundenBar { get; set; } = "0.00";
        public string StundenMelmeren { get; set; } = "0.00";
        public string Ersparnis { get; set; } = "0.00";
    }
}
