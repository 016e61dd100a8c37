namespace Melmeren;

public static partial class BamStabgruppe_
{
    /// <summary>
    /// Bringt die Stabgruppen (im GKS) ins LTKS des <paramref name="teppich"/>: in das System der ersten Gruppe mit dem
    /// <see cref="BamTeppich.Ort"/> als Ursprung, ohne Offset, und ohne Lücke zum Ursprung.
    /// </summary>
    public static void TransformToLTKoord(List<BamStabgruppe> sgrpn, BamTeppich teppich)
    {
        if (sgrpn.Count == 0) return;
        var ziel = sgrpn[0].Clone();
        ziel.Offset = teppich.Ort;
        foreach (var sg in sgrpn)
        {
            sg.TransformImLKSysVom(ziel);
            sg.Offset = default;
        }
        sgrpn.LueckeInLTKoordEntf();
    }
}
