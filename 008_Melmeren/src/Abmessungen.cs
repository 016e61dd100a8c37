using System.Numerics;

namespace Melmeren;

/// <summary>
/// Breite (X-Ausdehnung) und Länge (Y-Ausdehnung, auch Höhe) einer Figur.
/// </summary>
public readonly record struct Abmessungen<T>(T Breite, T Laenge) where T : INumber<T>
{
    /// <summary>Die Länge, wo die Figur als Höhe gemessen wird (Blatt, Rechteck).</summary>
    public T AliasHoehe => Laenge;

    /// <summary>Breite und Länge vertauscht (Drehung um 90°).</summary>
    public Abmessungen<T> Ausgetauscht() => new(Laenge, Breite);
}
