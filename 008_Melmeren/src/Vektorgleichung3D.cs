/*
 * Describes a 3D line as a base point P plus a direction V, given directly or as the vector from
 * p0 to p1.
 */
using Melmeren;

namespace Melmeren;

/// <summary> <para>2024-08-18: Vektoroberklasse.</para> </summary>
internal readonly partial struct Vektorgleichung3D
{
    public readonly Punkt3D P;
    public readonly Vektor3D V;



    public Vektorgleichung3D(in Punkt3D p, in Vektor3D v)
    {
        P = p;
        V = v;
    }

    public Vektorgleichung3D(in Punkt3D p0, in Punkt3D p1)
    {
        P = p0;
        V = p0.VektorZu(in p1);
    }
}
