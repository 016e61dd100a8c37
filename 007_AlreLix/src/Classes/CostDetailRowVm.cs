/*
 * Builds the text shown for one cost entry in a table. Callers set the raw values, and each
 * Display property turns them into text whenever it is read, using the current currency symbol and
 * localization.
 */
using System.Globalization;
using AlreLix.Localization;

namespace AlreLix.Classes;

public class CostDetailRowVm
{
    public string Name { get; set; } = "";
    public ReinforcementSystem System { get; set; } = ReinforcementSystem.Both;
    public bool DiameterApplicable { get; set; } = true;
    public decimal Rate { get; set; }
    public CostBasisKind Basis { get; set; } = CostBasisKind.LumpSum;
    public decimal? Quantity { get; set; }          // Menge (nur für PerTonne/PerHour/PerDay)
    public string? QuantityUnit { get; set; }        // z.B. „t", „h", „Tage"
    public decimal Cost { get; set; }
    
    public int? Diameter { get; set; }
    
    public string SystemDisplay => System.ToDisplay();
    /// <summary>
    /// There are three cases: a diameter that does not apply gives "-", no diameter set gives the
    /// localized "All" text, and otherwise Diameter 12 gives "Ø12".
    /// </summary>
    public string DiameterDisplay => DiameterApplicable
        ? (Diameter.HasValue ? $"Ø{Diameter}" : LocalizationManager.Get("All"))
        : "-";

    /// <summary>
    /// The symbol is read on every access, so a currency change shows without rebuilding the row.
    /// An unlisted basis gives an empty string.
    /// </summary>
    public string BasisDisplay => Basis switch
    {
        CostBasisKind.LumpSum => CurrencyManager.Symbol,
        CostBasisKind.PerTonne => CurrencyManager.Symbol + "/t",
        CostBasisKind.PerShortTon => CurrencyManager.Symbol + "/s. ton",
        CostBasisKind.PerHour => CurrencyManager.Symbol + "/h",
        CostBasisKind.PerDay => CurrencyManager.Symbol + "/d",
        _ => ""
    };

    /// <summary>
    /// Quantity is shown with two decimals in the app's culture, or in the thread culture when none
    /// is set.
    /// </summary>
    public string QuantityDisplay => Quantity.HasValue
        ? Quantity.Value.ToString("N2", LocalizationManager.CurrentCulture ?? CultureInfo.CurrentCulture)
        : "-";

    /// <summary>
    /// Lump-sum rows show "-" even if a unit was stored.
    /// </summary>
    public string QuantityUnitDisplay => Basis == CostBasisKind.LumpSum ? "-" : (QuantityUnit ?? "-");
}
