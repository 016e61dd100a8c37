namespace Melmeren;

public partial class Trapez
{
    /// <summary>Bringt das Trapez in das lokale System von <paramref name="zielLKSys"/> (dessen Inklination und Offset).</summary>
    public void TransformImLKSysVom(Trapez zielLKSys) => TransformImLKSysVom(zielLKSys, zielLKSys.Orientierungsmatrix().Kehrmatrix());

    /// <summary>Verschiebt nur quer, längs bleibt alles.</summary>
    public void VerschiebenUm(double deltaQuer) => VerschiebenUm(deltaQuer, 0d);

    /// <summary>Längswert des max- bzw. min-Schenkels am Stab <paramref name="stabindex"/> bei <paramref name="stababstand"/> ab Quermin.</summary>
    public double Laengs(bool max, int stabindex, double stababstand) => Laengs(Quermin + stababstand * stabindex, max);
}
