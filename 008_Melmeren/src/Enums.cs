namespace Melmeren;

/// <summary>
/// Undef is value 0, so a default or zero-filled field reads as Undef until a side is assigned.
/// </summary>
internal enum BargroupSide : byte { Undef, Links, Rechts };

/// <summary>
/// Undef is 0 and thus the default; the other members take 1 to 5 by their order.
/// </summary>
public enum ZusmhangVonGeraden : int {
    /// <summary>
    /// Undefiniert! Wird nur temporär verwendet
    /// </summary>
    Undef,
    /// <summary>
    /// GLEICHE RICHTUNGEN: sind paralle, laufen in die gleiche Richtung und haben den gleichen Fußpunkt - dies wäre nur durch die doppelte Eingabe vom gleichen Bar möglich
    /// </summary>
    GleicheRichtung,
    /// GEGEN RICHTUNGEN: 180-0 || sind paralell und haben den gleichen Fußpunkt, auchd dies ist nur durch die doppelte Eingabe vom gleichen Bar möglich
    Entgegenrichtungen,
    /// KOLLINEAR: sind parallel und aufeinander | SONDERFALL: sind grade so groß dass sie sich berühren?!
    Kollinear,
    /// Schnittstelle 0°<->179°
    Schnittstelle,
    /// ORTHOGONAL: geraden rechtwinklig zueinander
    Orthogonal
}
