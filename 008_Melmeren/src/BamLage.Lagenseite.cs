namespace Melmeren;

public static partial class BamLage
{
    /// <summary>Both layers of a slab side (X first), none for <see cref="Lagenseite.Keine"/>.</summary>
    public static LageDE[] LagenDEU(this Lagenseite seite) => seite switch
    {
        Lagenseite.O => [LageDE.BwbXObenliegendeBewehrung, LageDE.BwbYObenliegendeBewehrung],
        Lagenseite.U => [LageDE.BwbXUntenliegendeBewehrung, LageDE.BwbYUntenliegendeBewehrung],
        _ => [],
    };

    /// <summary>No layer at all (<see cref="LageDE.Keine"/>).</summary>
    public static bool IsNichts(this LageDE lage) => lage == LageDE.Keine;
}
