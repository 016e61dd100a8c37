using System.Numerics;

namespace Melmeren;

public readonly partial struct BamMaschinendaten
{
    /// <summary>
    /// Eine von links gemessene Entfernung in Maschinenkoordinaten: PXML zählt vom Teppichort links an (unverändert), TEC als
    /// Laufmeterkoordinate von der anderen Maschinenseite (an der Maschinenlänge gespiegelt), wie die TEC-Stäbe längs gespiegelt
    /// geschrieben werden.
    /// </summary>
    public T VonlinksgemesseneEntfernungNormalisiertFuer<T>(bool ursprungsptAmPxmlTepOrt, T entfernungVonLinks) where T : INumber<T>
        => ursprungsptAmPxmlTepOrt ? entfernungVonLinks : T.CreateChecked(Laenge) - entfernungVonLinks;
}
