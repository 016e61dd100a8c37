/*
 * Turns plain values into count values, and adds or multiplies count values by their Wert values.
 */
namespace Melmeren;

public readonly partial record struct CountValue<T>
{
  public static implicit operator CountValue<T>(T wert) => new(wert);
  /// <summary>
  /// Builds the result through the same two-argument constructor as the Anzahl conversion.
  /// </summary>
  public static CountValue<T> operator +(CountValue<T> a, CountValue<T> b) => new(a.Wert + b.Wert, default);
  public static CountValue<T> operator *(CountValue<T> a, CountValue<T> b) => new(a.Wert * b.Wert, default);
}
