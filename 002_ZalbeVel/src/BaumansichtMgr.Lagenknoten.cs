using System.Windows.Forms;

namespace ZalbeVel;

using Melmeren;

public static partial class BaumansichtMgr
{
    /// <summary>
    /// The layer nodes of the current component, ordered by installation order, with their layers
    /// in <paramref name="lagen"/>; <paramref name="standlage"/> is the layer node of the current
    /// selection (null when none is selected), to which callers return afterwards.
    /// </summary>
    internal static TreeNode[] LagenknotenInEinbaureihenfolge(out TreeNode? standlage, out LageDE[] lagen)
    {
        standlage = Lageknoten();
        var bauteil = Bauteilknoten();
        // Only the layer nodes: the component's phase nodes (prep, outline, holes) stand beside them.
        var knoten = bauteil?.Nodes.Cast<TreeNode>().Where(k => BamLage.GetLage2CharsEN(k.Tag.ToString()) != Lage2CharsEN.KEINE).ToArray() ?? [];
        if (knoten.Length == 0)
        {
            lagen = [];
            return [];
        }
        lagen = new LageDE[knoten.Length];
        var reihenfolge = new byte[knoten.Length];
        for (int i = 0; i < knoten.Length; i++)
        {
            lagen[i] = BamLage.GetLage2CharsEN(knoten[i].Tag.ToString()).ToLageDE();
            reihenfolge[i] = Gl.AktuellesBauteil.EinbauLageIndex(lagen[i]);
        }
        var lagenKopie = (byte[])reihenfolge.Clone();
        Array.Sort(reihenfolge, knoten);
        Array.Sort(lagenKopie, lagen);
        return knoten;
    }
}
