/*
 * Describes a 2D line as a base point P plus a direction V, so a parameter s gives the point P +
 * s·V. The constructors take the direction directly, as the vector from P to a second point, or
 * from a Linie.
 */
namespace Melmeren;

/// <summary> <para>2024-08-18: Vektoroberklasse.</para> </summary>
public readonly struct Vektorgleichung
{
    public readonly Punkt P;
    public readonly Vektor V;



    public Vektorgleichung(in Punkt p, in Vektor v)
    {
        P = p;
        V = v;
    }

    public Vektorgleichung(in Punkt p0, in Punkt p1)
    {
        P = p0;
        V = p0.VektorZu(p1);
    }
    public Vektorgleichung(in Linie linie)
    {
        P = linie.P0;
        V = linie.ToVektor();
    }


    /// <summary>
    /// Parameter s = 1: the point reached by the full direction vector.
    /// </summary>
    internal Punkt Endpunkt() => new(P.X + V.X, P.Y + V.Y);
    internal Punkt NaechsterPunktMitSkalar(double skalar) => new(P.X + skalar * V.X, P.Y + skalar * V.Y);
    /// <summary> <para>defaultreturn: nur für 'V.X==0'. Default auf NaN.</para> </summary>
    internal Punkt PunktBeiX(double x, double defaultreturn = double.NaN)
    {
        // Solves P.X + s·V.X = x for s. Example: P (1,2), V (2,4) and x = 3 give s = 1 and the
        // point (3,6). A vertical direction has no single answer, so defaultreturn fills both
        // coordinates.
        if (V.X != 0) return NaechsterPunktMitSkalar((x - P.X) / V.X);
        else return new(defaultreturn, defaultreturn);
    }
    /// <summary> <para>defaultreturn: nur für 'V.Y==0'. Default auf NaN.</para> </summary>
    internal Punkt PunktBeiY(double y, double defaultreturn = double.NaN)
    {
        if (V.Y != 0) return NaechsterPunktMitSkalar((y - P.Y) / V.Y);
        else return new(defaultreturn, defaultreturn);
    }
}
