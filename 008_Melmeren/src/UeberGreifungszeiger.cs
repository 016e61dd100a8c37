using System.Runtime.CompilerServices;

namespace Melmeren;

/// <summary>
/// Die drei Knoten eines Übergreifungszeigers am Anfang oder Ende eines Gesamtstoßzugs (Zeigerende, Knick, nächster Knoten
/// des Stoßstreckenzugs); <see cref="Sollstoss.ValidiereUebergreifungszeiger"/> verlangt, dass sie nicht kollinear sind.
/// </summary>
[InlineArray(3)]
public struct UeberGreifungszeiger
{
    private Punkt _knoten0;
}
