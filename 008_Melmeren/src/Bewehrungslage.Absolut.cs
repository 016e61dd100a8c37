using System.Numerics;

namespace Melmeren;

public partial struct Bewehrungslage<T>
{
    /// <summary>Absolute Einbaunummer: Einbaunummer im Plattenquerabschnitt plus dessen Versatz.</summary>
    public readonly T Absolut() => Basis.Wert + Plattenquerabschnittsoffset;
}
