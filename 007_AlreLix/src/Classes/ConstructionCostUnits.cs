/*
 * Fixed lookup of the cost units a user may pick for each combination of measurement system
 * (metric or imperial) and currency (euro, pound or dollar), split into the three cost categories.
 * Each list has exactly two entries. Material offers a per-mass rate or a lump sum, installation
 * offers a per-mass rate or an hourly rate, and site costs offer a daily rate or a lump sum. The
 * metric lists rate mass per tonne and the imperial lists per short ton, while the hourly and
 * daily units are the same in both systems.
 */
using System.Collections.ObjectModel;

namespace AlreLix.Classes
{
    /// <summary>
    /// The properties are get-only, so a binding always sees the same collection instance, though
    /// the collections themselves can still be changed.
    /// </summary>
    public class ConstructionCostUnits
    {
        // --- Metric / Euro ---
        public ObservableCollection<CostUnit> MaterialUnitsMetricEuro { get; } = new() { CostUnit.EuroPerTonne, CostUnit.Euro };
        public ObservableCollection<CostUnit> VerlegeUnitsMetricEuro { get; } = new() { CostUnit.EuroPerTonne, CostUnit.EuroPerHour };
        /// <summary>
        /// No combination offers a per-mass unit for site costs.
        /// </summary>
        public ObservableCollection<CostUnit> BaustellenUnitsMetricEuro { get; } = new() { CostUnit.EuroPerDay, CostUnit.Euro };

        // --- Metric / GBP ---
        public ObservableCollection<CostUnit> MaterialUnitsMetricGbp { get; } = new() { CostUnit.GbpPerTonne, CostUnit.Gbp };
        public ObservableCollection<CostUnit> VerlegeUnitsMetricGbp { get; } = new() { CostUnit.GbpPerTonne, CostUnit.GbpPerHour };
        public ObservableCollection<CostUnit> BaustellenUnitsMetricGbp { get; } = new() { CostUnit.GbpPerDay, CostUnit.Gbp };

        // --- Metric / USD ---
        public ObservableCollection<CostUnit> MaterialUnitsMetricUsd { get; } = new() { CostUnit.UsdPerTonne, CostUnit.Usd };
        public ObservableCollection<CostUnit> VerlegeUnitsMetricUsd { get; } = new() { CostUnit.UsdPerTonne, CostUnit.UsdPerHour };
        public ObservableCollection<CostUnit> BaustellenUnitsMetricUsd { get; } = new() { CostUnit.UsdPerDay, CostUnit.Usd };

        // --- Imperial / USD ---
        public ObservableCollection<CostUnit> MaterialUnitsImperialUsd { get; } = new() { CostUnit.UsdPerShortTon, CostUnit.Usd };
        public ObservableCollection<CostUnit> VerlegeUnitsImperialUsd { get; } = new() { CostUnit.UsdPerShortTon, CostUnit.UsdPerHour };
        public ObservableCollection<CostUnit> BaustellenUnitsImperialUsd { get; } = new() { CostUnit.UsdPerDay, CostUnit.Usd };

        // --- Imperial / Euro ---
        public ObservableCollection<CostUnit> MaterialUnitsImperialEuro { get; } = new() { CostUnit.EuroPerShortTon, CostUnit.Euro };
        public ObservableCollection<CostUnit> VerlegeUnitsImperialEuro { get; } = new() { CostUnit.EuroPerShortTon, CostUnit.EuroPerHour };
        public ObservableCollection<CostUnit> BaustellenUnitsImperialEuro { get; } = new() { CostUnit.EuroPerDay, CostUnit.Euro };

        // --- Imperial / GBP ---
        public ObservableCollection<CostUnit> MaterialUnitsImperialGbp { get; } = new() { CostUnit.GbpPerShortTon, CostUnit.Gbp };
        public ObservableCollection<CostUnit> VerlegeUnitsImperialGbp { get; } = new() { CostUnit.GbpPerShortTon, CostUnit.GbpPerHour };
        public ObservableCollection<CostUnit> BaustellenUnitsImperialGbp { get; } = new() { CostUnit.GbpPerDay, CostUnit.Gbp };
    }
}
