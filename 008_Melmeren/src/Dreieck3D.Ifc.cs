namespace Melmeren;

public readonly partial record struct Dreieck3D
{
    /// <summary>
    /// Dreieck aus den Knoten eines ebenen Polygons: der erste Knoten, sein Nachfolger und der Knoten,
    /// der mit beiden das flächengrößte Dreieck bildet (so stören kollineare Nachbarknoten die Ebene nicht).
    /// </summary>
    public Dreieck3D(ReadOnlySpan<Punkt3D> knoten)
    {
        P0 = knoten[0];
        P1 = knoten[1];
        P2 = knoten[2];
        var basis = P0.VektorZu(in P1);
        double maxQuadrat = -1;
        for (int i = 2; i < knoten.Length; i++)
        {
            var v = P0.VektorZu(in knoten[i]);
            var kreuz = new Vektor3D(basis.Y * v.Z - basis.Z * v.Y, basis.Z * v.X - basis.X * v.Z, basis.X * v.Y - basis.Y * v.X);
            if (kreuz.Betragsquadrat() > maxQuadrat) (maxQuadrat, P2) = (kreuz.Betragsquadrat(), knoten[i]);
        }
    }
}
