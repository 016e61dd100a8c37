namespace Melmeren;

// Füllen eines Umrisses mit parallelen Stablinien (Streifenverfahren mit gerade/ungerade-Regel über Umriss und Löcher).

public partial class Polygon
{
    /// <summary>
    /// Die Abschnitte der Geraden in Richtung <paramref name="richtungRad"/> im Abstand <paramref name="abstand"/>, die innerhalb des Umrisses und
    /// außerhalb der <paramref name="loecher"/> liegen. Die erste Gerade liegt <paramref name="startoffset"/> hinter dem Rand; mit
    /// <paramref name="zentrieren"/> wird der Rest gleichmäßig auf beide Ränder verteilt. Ein gültiger <paramref name="pruefstreifen"/>
    /// beschränkt die Abschnitte auf ihn. Jede Linie läuft in Richtung wachsender Richtungskoordinate.
    /// </summary>
    List<Linie> Fuellen(double abstand, double startoffset, double richtungRad, List<Polygon>? loecher, in Rechteck pruefstreifen, bool zentrieren, byte? nachkommastellen)
    {
        var linien = new List<Linie>();
        if (abstand <= 0 || Knoten.Length < Polygonzug.MinKnotenanzahl) return linien;
        var (s, c) = Math.SinCos(richtungRad);
        // Achsparallele Richtungen exakt, damit senkrechte Stäbe genau eine X-Koordinate haben.
        if (Math.Abs(s) < 1e-12) (s, c) = (0, Math.Sign(c));
        else if (Math.Abs(c) < 1e-12) (s, c) = (Math.Sign(s), 0);
        // Richtungskoordinate u = (x, y)·(c, s), Querkoordinate v = (x, y)·(−s, c).
        double U(in Punkt p) => p.X * c + p.Y * s;
        double V(in Punkt p) => -p.X * s + p.Y * c;
        double vMin = double.PositiveInfinity, vMax = double.NegativeInfinity;
        foreach (var p in Knoten) { vMin = Math.Min(vMin, V(p)); vMax = Math.Max(vMax, V(p)); }
        double erste = vMin + startoffset;
        if (zentrieren)
        {
            double nutzbar = vMax - vMin - 2 * startoffset;
            erste = vMin + startoffset + (nutzbar - Math.Floor(nutzbar / abstand + 1e-9) * abstand) / 2;
        }
        var umrisse = new List<Punkt[]> { Knoten };
        if (loecher is not null) foreach (var loch in loecher) umrisse.Add(loch.Knoten);
        var stellen = new List<double>();
        for (double v = erste; v <= vMax - startoffset + 1e-9; v += abstand)
        {
            if (v <= vMin || v >= vMax) continue;
            stellen.Clear();
            foreach (var umriss in umrisse)
                for (int i = 0; i < umriss.Length; i++)
                {
                    Punkt a = umriss[i], b = umriss[(i + 1) % umriss.Length];
                    double va = V(a), vb = V(b);
                    // Halboffene Regel: ein Knoten genau auf der Geraden zählt nur für die Kante, die nach oben weiterläuft.
                    if ((va > v) == (vb > v)) continue;
                    stellen.Add(U(a) + (U(b) - U(a)) * (v - va) / (vb - va));
                }
            stellen.Sort();
            for (int k = 0; k + 1 < stellen.Count; k += 2)
            {
                if (stellen[k + 1] - stellen[k] <= 1e-9) continue;
                Punkt p0 = new(stellen[k] * c - v * s, stellen[k] * s + v * c), p1 = new(stellen[k + 1] * c - v * s, stellen[k + 1] * s + v * c);
                if (nachkommastellen is byte nk) (p0, p1) = (p0.Gerundet(nk, nk), p1.Gerundet(nk, nk));
                Linie linie = new(p0, p1, Id);
                if (!pruefstreifen.IsUngueltig() && !(p0.IsIm(in pruefstreifen) && p1.IsIm(in pruefstreifen))) continue;
                linien.Add(linie);
            }
        }
        return linien;
    }

    /// <summary>
    /// Füllt den Umriss mit Stablinien in Richtung <paramref name="inklination"/> im Abstand <paramref name="abstand"/> ab
    /// <paramref name="startoffset"/>, ohne die Löcher. Mit <paramref name="pruefeUeberstand"/> werden die Linien über den Umriss hinaus
    /// nicht verlängert, sondern auf ihn begrenzt (der Rest gleichmäßig auf beide Ränder verteilt).
    /// </summary>
    public List<Linie> FillLinesAusgerichtet(double abstand, double startoffset, Winkel<double> inklination, Polygone? loecher, bool pruefeUeberstand, in Rechteck pruefstreifen)
        => Fuellen(abstand, startoffset, inklination.Rad(), loecher, in pruefstreifen, pruefeUeberstand, null);

    /// <summary>
    /// Füllt den Umriss mit achsparallelen Stablinien (<paramref name="stabrichtung"/> in Grad, 0 waagerecht, 90 senkrecht) im Abstand
    /// <paramref name="abstand"/> ab <paramref name="startoffset"/>, ohne Löcher und Überrolllöcher. <paramref name="zentrieren"/> bzw.
    /// <paramref name="pruefeUeberstand"/> verteilen den Rest auf beide Ränder, <paramref name="gerundet"/> rundet die Knoten auf 3 Nachkommastellen.
    /// </summary>
    public Linie[] FillOrthoLines(double abstand, double startoffset, Winkel<float> stabrichtung, Polygone? loecher, Polygone? ueberrollloecher,
        bool pruefeUeberstand, in Rechteck pruefstreifen, bool zentrieren, Bool gerundet)
    {
        var alle = new List<Polygon>();
        if (loecher is not null) alle.AddRange(loecher);
        if (ueberrollloecher is not null) alle.AddRange(ueberrollloecher);
        double rad = Math.Round(Winkel.NormalisierterWinkel(stabrichtung.Rad(), Math.PI) / Winkel.HalbPI) * Winkel.HalbPI;
        return [.. Fuellen(abstand, startoffset, rad, alle, in pruefstreifen, zentrieren || pruefeUeberstand, gerundet == Bool.Yes ? (byte)3 : null)];
    }
}
