namespace Melmeren;

public readonly partial struct IdealGrenzwerte<T>
{
  /// <summary>
  /// Whether <paramref name="wert"/> lies between <see cref="Min"/> and <see cref="Max"/>; <paramref name="imLeitbereich"/>
  /// tells whether it also lies in the recommended part <see cref="Min"/> to <see cref="Ideal"/>.
  /// </summary>
  public bool Miteinschliesst(T wert, out Bool3states imLeitbereich)
  {
    imLeitbereich = Min_Ideal().Miteinschliesst(wert) ? Bool3states.Yes : Bool3states.Not;
    return Extreme().Miteinschliesst(wert);
  }
}
