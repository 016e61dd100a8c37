using System.Runtime.InteropServices;

namespace Melmeren;

[StructLayout(LayoutKind.Auto)]
public readonly record struct Linienplazierung(
    in Punkt3D P0,
    double Laenge,
    Ebenenneigung<float> Drehungen = default,
    int Id = -1
)
{
    /// <summary>
    /// Returns a copy where only the XY inclination changes; the angle is added without normalizing
    /// it into a range.
    /// </summary>
    public Linienplazierung GedrehtUmZ(float winkel)
        => this with{ Drehungen = Drehungen with { InklXachseAufKartesischXY = Drehungen.InklXachseAufKartesischXY + winkel } };

    /// <summary>Ort und Länge mit <paramref name="faktor"/> in eine andere Längeneinheit umgerechnet; die Drehungen bleiben.</summary>
    public Linienplazierung LaengeneinheitenUmgerechnet(double faktor) => this with { P0 = P0 * faktor, Laenge = Laenge * faktor };
}
