namespace Melmeren;

public static partial class Punkte_
{
    /// <summary>Flächeninhalt eines ebenen Polygons im Raum (Newell: halber Betrag der Summe der Kreuzprodukte), Faktor positiv.</summary>
    public static WertvorzeichenAngabe<double> Flaeche(this Span<Punkt3D> knoten)
    {
        double x = 0, y = 0, z = 0;
        for (int i = 0, j = knoten.Length - 1; i < knoten.Length; j = i++)
        {
            x += (knoten[j].Y - knoten[i].Y) * (knoten[j].Z + knoten[i].Z);
            y += (knoten[j].Z - knoten[i].Z) * (knoten[j].X + knoten[i].X);
            z += (knoten[j].X - knoten[i].X) * (knoten[j].Y + knoten[i].Y);
        }
        return new(0.5 * Math.Sqrt(x * x + y * y + z * z), Vorzeichen.Positiv);
    }
}
