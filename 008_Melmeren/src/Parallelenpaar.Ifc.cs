namespace Melmeren;

public readonly partial struct GleichorientierteParallelen
{
    /// <summary>
    /// Liest ein Rechteckpolygon (4 Knoten, ein wiederholter Schlussknoten wird übergangen) als Parallelenpaar:
    /// Startkante Knoten 0→1, Endkante Knoten 3→2 (gleich orientiert). Beide Kantenpaare müssen innerhalb
    /// <paramref name="toleranz"/> (Sinus bzw. Kosinus der Einheitsrichtungen) parallel und die Ecke bei Knoten 0 rechtwinklig sein;
    /// ist <paramref name="umlaufsinn"/> bestimmt, muss das Vorzeichen der Polygonfläche ihm entsprechen.
    /// </summary>
    public static bool TryPolygon(Punkt[] knoten, out GleichorientierteParallelen parallelen, double toleranz, Vorzeichen umlaufsinn)
    {
        parallelen = default;
        int n = knoten.Length;
        if (n == 5 && knoten[0].AbstandZum(knoten[4]) <= toleranz) n = 4;
        if (n != 4) return false;
        if (umlaufsinn != Vorzeichen.Unbestimmt && Math.Sign(Polygon.Flaeche(knoten.AsSpan(0, 4)).Rohwert) != (int)umlaufsinn) return false;

        Vektor e01 = new Linie(knoten[0], knoten[1]).ToVektor().Normiert(), e32 = new Linie(knoten[3], knoten[2]).ToVektor().Normiert(),
               e03 = new Linie(knoten[0], knoten[3]).ToVektor().Normiert(), e12 = new Linie(knoten[1], knoten[2]).ToVektor().Normiert();
        static double Kreuz(in Vektor a, in Vektor b) => a.X * b.Y - a.Y * b.X;
        static double Skalar(in Vektor a, in Vektor b) => a.X * b.X + a.Y * b.Y;
        if (Math.Abs(Kreuz(e01, e32)) > toleranz || Skalar(e01, e32) <= 0) return false;
        if (Math.Abs(Kreuz(e03, e12)) > toleranz || Skalar(e03, e12) <= 0) return false;
        if (Math.Abs(Skalar(e01, e03)) > toleranz) return false;

        parallelen = new GleichorientierteParallelen(new Linie(knoten[0], knoten[1]), new Linie(knoten[3], knoten[2]));
        return true;
    }
}
