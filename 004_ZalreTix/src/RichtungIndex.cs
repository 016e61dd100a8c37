namespace ZalreTix;

/// <summary>
/// Schraeg is the zero value, so a default index means neither horizontal nor vertical.
/// </summary>
internal enum RichtungIndex
{
    /// <summary>
    /// Richtungsvektor und Normalenvektor zeigen nicht in eine der drei kartesischen Richtungen x, y oder z
    /// </summary>
    Schraeg,
    /// <summary>
    /// Richtungsvektor oder Normalenvektor liegen in der horizontalen x-y-Ebene
    /// </summary>
    Horizontal,
    /// <summary>
    /// Richtungsvektor oder Normalenvektor zeigen in vertikale z-Richtung
    /// </summary>
    Vertikal,
}
