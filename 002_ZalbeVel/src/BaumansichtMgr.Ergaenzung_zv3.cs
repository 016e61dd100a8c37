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
        if (bauteil is null || bauteil.Nodes.Count == 0)
        {
            lagen = [];
            return [];
        }
        var knoten = new TreeNode[bauteil.Nodes.Count];
        bauteil.Nodes.CopyTo(knoten, 0);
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
