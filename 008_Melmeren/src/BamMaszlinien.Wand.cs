namespace Melmeren;

public sealed partial class BamMaszlinien
{
    /// <summary>
    /// Pre-assembly pairs of a wall side: each mat of <paramref name="teppiche"/> with the mat of
    /// <paramref name="querteppiche"/> whose outline overlaps it most (mats without overlap get no
    /// pair), with the line from the mat's centre to the cross mat's centre.
    /// </summary>
    public static List<(Index IndexStammteppich, Index IndexQuerteppich, Linie Montagelinie)> MontagepaareFuerWand(ReadOnlySpan<BamTeppich> teppiche, ReadOnlySpan<BamTeppich> querteppiche)
    {
        var paare = new List<(Index, Index, Linie)>(teppiche.Length);
        for (int i = 0; i < teppiche.Length; i++)
        {
            var rahmen = teppiche[i].Rahmen().BoundingBox();
            int bester = -1;
            double besteFlaeche = 0;
            for (int j = 0; j < querteppiche.Length; j++)
            {
                var quer = querteppiche[j].Rahmen().BoundingBox();
                double flaeche = Math.Max(0, Math.Min(rahmen.Xmax, quer.Xmax) - Math.Max(rahmen.Xmin, quer.Xmin))
                               * Math.Max(0, Math.Min(rahmen.Ymax, quer.Ymax) - Math.Max(rahmen.Ymin, quer.Ymin));
                if (flaeche > besteFlaeche) (bester, besteFlaeche) = (j, flaeche);
            }
            if (bester < 0) continue;
            paare.Add((new Index(i), new Index(bester), new Linie(rahmen.Mitte(), querteppiche[bester].Rahmen().BoundingBox().Mitte())));
        }
        return paare;
    }
}
