/*
 * Holds a minimum, an ideal and a maximum of one numeric type, and returns either pair as
 * Grenzwerte.
 */
using System.Numerics;

namespace Melmeren;
public readonly partial struct IdealGrenzwerte<T>(T min, T standard, T max) where T : INumber<T>
{
  public readonly T Min = min, Ideal = standard, Max = max;

  public Grenzwerte<T> Min_Ideal() => new(Min, Ideal);
  public Grenzwerte<T> Extreme() => new(Min, Max);
}
