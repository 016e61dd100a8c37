namespace Melmeren;

/// <summary>
/// Ein Platz (<see cref="Index"/>, z.B. Teppich oder Gruppe) samt dem, was ihn einnimmt bzw. dazu gehört
/// (z.B. Platz in der Gruppe, ausgenommene Kanten). Gleichheit nach Wert.
/// </summary>
public readonly record struct Index<T>(T Platzinhaber, Index Platz);
