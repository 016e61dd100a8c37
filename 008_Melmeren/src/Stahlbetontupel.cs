/*
 * Generic pair holding one value for concrete and one for steel.
 */
namespace Melmeren;

public readonly record struct Stahlbetontupel<T>(T Beton, T Stahl);
