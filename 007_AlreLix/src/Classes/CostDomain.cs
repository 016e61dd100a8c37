namespace AlreLix.Classes;

/// <summary>
/// Die Berechnungsbasis einer Kostenposition.
/// </summary>
public enum CostBasisKind
{
    /// <summary>Fixer Gesamtbetrag.</summary>
    LumpSum,

    /// <summary>Menge × Tonnenpreis.</summary>
    PerTonne,

    /// <summary>Menge × Short-Ton-Preis.</summary>
    PerShortTon,

    /// <summary>Stunden × Stundensatz.</summary>
    PerHour,

    /// <summary>Tage × Tagessatz.</summary>
    PerDay,
}

/// <summary>
/// Maßeinheit.
/// </summary>
public enum CostUnit
{
    /// <summary>
    /// Values are implicit in declaration order, so inserting a member renumbers every later one.
    /// </summary>
    Day,
    Hour,
    LumpSum,
    EuroPerTonne,
    EuroPerShortTon,
    /// <summary>
    /// No CostBasisKind member corresponds to the per-pound units.
    /// </summary>
    EuroPerLb,
    EuroPerHour,
    EuroPerDay,
    Euro,
    UsdPerTonne,
    UsdPerShortTon,
    UsdPerLb,
    UsdPerHour,
    UsdPerDay,
    Usd,
    GbpPerTonne,
    GbpPerShortTon,
    GbpPerLb,
    GbpPerHour,
    GbpPerDay,
    Gbp,
}
