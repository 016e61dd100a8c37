/*
 * Carries a value of type T together with the Durch flag, compared by value.
 */
namespace Melmeren;

public readonly record struct Status<T>(T Wert, bool Durch);
