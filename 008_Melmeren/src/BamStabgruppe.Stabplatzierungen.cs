namespace Melmeren;

public partial class BamStabgruppe
{
    /// <summary>
    /// The bars of the group as placements in the global system of layer <paramref name="iLage"/>:
    /// start at längsmin, the length, and the bar direction as inclination in the XY plane (degrees).
    /// The bars lie in the layer's plane (Z 0); <paramref name="bezugAufSchwerpunktlinieTragstablage"/>
    /// and <paramref name="erkannteStabposition"/> are kept for the callers and change nothing here.
    /// </summary>
    public Stabplatzierung[] Stabplatzierungen(int iLage, ref CircaGleichheit<double, double> erkannteStabposition, bool bezugAufSchwerpunktlinieTragstablage)
    {
        var orient = Orientierungsmatrix(default);
        var r = new Stabplatzierung[Stabanzahl];
        for (int i = 0; i < r.Length; i++)
        {
            var achse = Stabachse(i, in orient);
            float winkel = (float)(Math.Atan2(achse.P1.Y - achse.P0.Y, achse.P1.X - achse.P0.X) * 180 / Math.PI);
            r[i] = new Stabplatzierung(Dmsr, new Linienplazierung(new Punkt3D(achse.P0.X, achse.P0.Y, 0), achse.Laenge(), new Ebenenneigung<float>(0, 0, winkel, true)));
        }
        return r;
    }
}
