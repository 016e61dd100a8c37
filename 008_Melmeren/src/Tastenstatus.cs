/*
 * Immutable value pairing two flags, with a shortcut for pressable states.
 */
namespace Melmeren;

public readonly record struct Tastenstatus(bool HinterlegteFunktionAktiv, bool Betaetigbar)
{
    /// <summary>
    /// Betaetigbar is always true here; only the first flag varies.
    /// </summary>
    public static Tastenstatus Betaetigbarer(bool funktionsweiseAktiv)
        => new(funktionsweiseAktiv, Betaetigbar: true);
}
