/*
 * Holds a triangle as three points and derives its side vectors, normal, area, centroid, shifted
 * copy, spanning plane and ray hit from them. Anfangsseitenvektoren supplies the first two sides
 * to both Seitenvektoren and the plane builders. Every result is recomputed from P0, P1 and P2 on
 * each call.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
namespace Melmeren;
using static Melmeren.Bool3states;
public readonly partial record struct Dreieck3D
{
    public readonly Punkt3D P0, P1, P2;

    public Dreieck3D(in Punkt3D p0, in Punkt3D p1, in Punkt3D p2)
    {
        P0 = p0;
        P1 = p1;
        P2 = p2;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private (Vektor3D, Vektor3D) Anfangsseitenvektoren()   =>   (P0.VektorZu(in P1), P1.VektorZu(in P2)); // Die Differenz der End- und Anfangsvektoren ergibt gerade den restlichen Vektor der Drejeckseite.

    public (Vektor3D AB, Vektor3D BC, Vektor3D CA) Seitenvektoren()
    {
        var anfangsseiten = Anfangsseitenvektoren();
        Vektor3D ca = P2.VektorZu(in P0);
        return anfangsseiten.Erweitert(in ca);
    }

    /// <summary>
    /// The cross product is not normalised. Its length is twice the triangle's area, which Flaeche
    /// relies on, and its direction follows the P0, P1, P2 order.
    /// </summary>
    internal Vektor3D Normal()
    {
        Vektor3D ab = P0.VektorZu(P1),
        ac = P0.VektorZu(P2);
        return Vektor3D.KreuzProdukt(in ab, in ac); // Kreuzprodukt
    }

    public Ebene Ebene(out Vektor3D evDarauf0, out Vektor3D evDarauf1, Bool3states vektorenursprungspunkteEntgegengesetzt = Undef)
    {
        (evDarauf0, evDarauf1) = Vektor3D.Normieren(Anfangsseitenvektoren());
        // The caller's value is kept when it differs from the enum's default or when P0→P1 lies
        // only along Z within the tolerance. In every other case True is passed on.
        Bool3states entgegengesetzt = vektorenursprungspunkteEntgegengesetzt != default
            || P0.VektorZu(in P1).IsNurInKartesischeZ(new TasksguenstigeToleranz<RechtsoffenIntervall01stelle<double>>(RechtsoffenIntervall01stelle<double>.VernuenftigesEpsilon))
            ? vektorenursprungspunkteEntgegengesetzt
            : True;
        return new(in evDarauf0, in evDarauf1, P0, entgegengesetzt);
    }

    public Ebene Ebene(Bool3states vektorenursprungspunkteEntgegengesetzt = Undef) => Ebene(out _, out _, vektorenursprungspunkteEntgegengesetzt);

    public Ebene Ebene(out Matrix2x3 ebeneXYselektor, Bool3states vektorenursprungspunkteEntgegengesetzt = Undef)
    {
        Ebene result = Ebene(vektorenursprungspunkteEntgegengesetzt);
        // The two axis indices of the cartesian plane nearest in angle choose the cartesian
        // vectors the selector is built from.
        var (e0, e1) = Koord_Systeme.Achsenindexe(result.AmWinkelnaechsteKartesischeEbene());
        ebeneXYselektor = new(Vektor3D.Cartesian((Raumachse)e0), Vektor3D.Cartesian((Raumachse)e1));
        return result;
    }

    internal double Flaeche()
    {
        Vektor3D normal = Normal();
        // Example: P0 (0,0,0), P1 (1,0,0), P2 (0,1,0) give normal (0,0,1) of length 1, so the area
        // is 0.5.
        return double.Sqrt(Vektor3D.DotProdukt(in normal, in normal)) / 2;
    }

    internal Punkt3D Mitte()
    {
        // Centroid as the mean of the three vertices, e.g. (0,0,0), (3,0,0), (0,3,0) give (1,1,0).
        return new((P0.X + P1.X + P2.X)/3,
             (P0.Y + P1.Y + P2.Y)/3,
             (P0.Z + P1.Z + P2.Z)/3);
    }

    internal Dreieck3D Verschoben(in Vektor3D delta) => new(P0 + delta, P1 + delta, P2 + delta);

    /// <summary>
    /// Möller–Trumbore-Algorithmus
    /// </summary>
    internal bool SchneidetStrahl(in Punkt3D strahlUrsprung, in Vektor3D strahlRichtung,
         out double t, out double u, out double v, double epsilon = 1e-7)
    {
        // The outs are zeroed first so every early false return still assigns them. u and v are
        // the barycentric weights of P1 and P2, and t is the hit distance in multiples of
        // strahlRichtung's length.
        t = u = v = 0;
        Vektor3D edge1 = P0.VektorZu(P1);
        Vektor3D edge2 = P0.VektorZu(P2);
        Vektor3D h = Vektor3D.KreuzProdukt(in strahlRichtung, in edge2); // Kreuzprodukt
        double a = Vektor3D.DotProdukt(edge1, h);
        if (double.Abs(a) < epsilon)
            return false; // Strahl ist parallel zur Dreiecksebene
        double f = 1.0 / a;
        Vektor3D s = P0.VektorZu(strahlUrsprung);
        u = Vektor3D.DotProdukt(s, h) * f;
        if (u < 0.0 || u > 1.0)
            return false;
        Vektor3D q = Vektor3D.KreuzProdukt(in s, in edge1); // Kreuzprodukt
        v = Vektor3D.DotProdukt(strahlRichtung, q) * f;
        // u + v above 1 puts the hit beyond edge P1–P2, outside the triangle.
        if (v < 0.0 || u + v > 1.0)
            return false;
        t = Vektor3D.DotProdukt(edge2, q) * f;
        // Nur positive t sind gültige Schnittpunkte entlang des Strahls
        return (t > epsilon);
    }
}
