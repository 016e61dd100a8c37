namespace Melmeren;

/// <summary>
/// Represents the basic data for a secondary reinforcement bar, including its diameter, number of bars,
/// and connection details to the base reinforcement.
/// </summary>
/// <param name="Dmsr">The diameter of the bar.</param>
/// <param name="AnzahlNGBstaebeInGB">The number of these bars within the base reinforcement.</param>
/// <param name="AnzGBFaecherVorRgasse">The number of base reinforcement compartments located before the edge lane.</param>
/// <param name="AbstandZumGrundbewstab">The distance to the base reinforcement bar. Defaults to NaN when not given.</param>
public readonly record struct NGBewBasisdaten(float Dmsr, short AnzahlNGBstaebeInGB, byte AnzGBFaecherVorRgasse,
                                              double AbstandZumGrundbewstab = double.NaN);
