/*
 * Maps each CostUnit to the label shown in the interface. Day, hour and per-day labels come from
 * localization, and lump sum follows the currently selected currency symbol. The other currency
 * units use a fixed symbol written into the code, independent of the selected currency.
 */
using AlreLix.Localization;  
  
namespace AlreLix.Classes;

public static class CostUnitExtensions
{
    /// <summary>
    /// Any unlisted unit falls back to its enum member name instead of throwing. UsdPerDay joins
    /// "$" directly to the localized PerDay text, so any separator must come from that text.
    /// </summary>
    public static string ToDisplay(this CostUnit unit) => unit switch
    {
        // Zeitbasierte Einträge – sprachabhängig
        CostUnit.Day       => LocalizationManager.Get("Days"),
        CostUnit.Hour      => LocalizationManager.Get("Hours"),

        // Pauschale – sprachabhängig (Symbol aus dem Klassen-Helfer)
        CostUnit.LumpSum   => CurrencyManager.Symbol,

        CostUnit.EuroPerTonne    => "€/t",
        CostUnit.EuroPerLb       => "€/lb",
        CostUnit.EuroPerShortTon => "€/short ton",
        CostUnit.EuroPerHour     => "€/h",
        CostUnit.EuroPerDay      => "€" + LocalizationManager.Get("PerDay"),
        CostUnit.Euro            => "€",

        CostUnit.UsdPerTonne     => "$/t",
        CostUnit.UsdPerLb        => "$/lb",
        CostUnit.UsdPerShortTon  => "$/short ton",
        CostUnit.UsdPerHour      => "$/h",
        CostUnit.UsdPerDay       => "$" + LocalizationManager.Get("PerDay"),
        CostUnit.Usd             => "$",

        CostUnit.GbpPerTonne     => "£/t",
        CostUnit.GbpPerLb        => "£/lb",
        CostUnit.GbpPerShortTon  => "£/short ton",
        CostUnit.GbpPerHour      => "£/h",
        CostUnit.GbpPerDay       => "£" + LocalizationManager.Get("PerDay"),
        CostUnit.Gbp             => "£",

        _ => unit.ToString()
    };
}
