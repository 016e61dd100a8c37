namespace Melmeren;

public partial class Polygon
{
    /// <summary>Mean of the vertices (Punkte_.Mitte), not the area centroid.</summary>
    public Punkt Mitte() => Knoten.Mitte();
}
