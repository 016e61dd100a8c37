namespace Melmeren;

public partial class Polygon
{
    /// <summary>Ob jede Kante dieses Polygons völlig in <paramref name="aussen"/> liegt; sonst der Index der ersten Kante, die es nicht tut (−1 wenn alle).</summary>
    public bool IsVoelligIm(Polygon aussen, out int ersteKanteAusserhalb)
    {
        for (int i = 0; i < Knoten.Length; i++)
        {
            var kante = new Linie(Knoten[i], Knoten[(i + 1) % Knoten.Length]);
            if (!kante.IsVoelligIm(aussen.Knoten))
            {
                ersteKanteAusserhalb = i;
                return false;
            }
        }
        ersteKanteAusserhalb = -1;
        return true;
    }
}
