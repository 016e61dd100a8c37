namespace Melmeren;

public readonly partial struct Ebenengleichung
{
    /// <summary>Gleichung der Ebene mit Normale (A, B, C) durch <paramref name="aufpunkt"/>.</summary>
    public Ebenengleichung(in Vektor3D normal, in Punkt3D aufpunkt, Gleichungsform form = Gleichungsform.Homogen)
        : this(normal.X, normal.Y, normal.Z,
               (form == Gleichungsform.Homogen ? -1d : 1d) * (normal.X * aufpunkt.X + normal.Y * aufpunkt.Y + normal.Z * aufpunkt.Z), form)
    { }

    /// <summary>Winkel in Grad (0 bis 90) zwischen der Ebene und einer Richtung: 0 parallel, 90 senkrecht zur Ebene.</summary>
    public double WinkelMit(in Vektor3D richtung)
    {
        var n = Normal();
        return Winkel.RadInGrad(Math.Asin(Math.Min(1d, Math.Abs(n * richtung) / (n.Betrag() * richtung.Betrag()))));
    }

    private bool PrintMembers(System.Text.StringBuilder builder)
    {
        builder.Append($"A = {A}, B = {B}, C = {C}, D = {D}, Form = {Form}");
        return true;
    }
}
