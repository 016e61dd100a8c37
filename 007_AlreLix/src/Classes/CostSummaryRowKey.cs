namespace AlreLix.Classes;

/// <summary>Stabile Zuordnung einer Summary-Zeile zu ihrer technischen Rolle im Berechnungsmodell.</summary>
public enum CostSummaryRowKey
{
    /// <summary>
    /// A default row key is Material, which has implicit value zero.
    /// </summary>
    Material,
    Verlegung,
    Baustelle,
    Honorar,
    Gesamt,
}
