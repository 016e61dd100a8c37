using Melmeren;

using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace ZalbeVel;

internal static partial class LayerMgr
{
    /// <summary>
    /// Erases the objects of type <paramref name="objekttyp"/> (all when null) on the given layers.
    /// Bit 1 of <paramref name="auswaehlbarkeitschaltablauf"/> unlocks locked layers for the erase,
    /// bit 2 locks them again afterwards.
    /// </summary>
    public static void LoescheObjekte(vdDocument doc, TernaryNumSys auswaehlbarkeitschaltablauf, string? objekttyp = null, params ReadOnlySpan<vdLayer> Ebenen)
    {
        var gesperrt = new bool[Ebenen.Length];
        var namen = new string[Ebenen.Length];
        for (int i = 0; i < Ebenen.Length; i++)
        {
            gesperrt[i] = Ebenen[i].Lock;
            if (((byte)auswaehlbarkeitschaltablauf & 1) != 0) Ebenen[i].Lock = false;
            namen[i] = Ebenen[i].Name;
        }
        using (var sel = objekttyp is null ? doc.GetObjects(namen) : doc.GetObjects(namen, objekttyp))
            doc.CommandAction.CmdErase(sel);
        if (((byte)auswaehlbarkeitschaltablauf & 2) != 0)
            for (int i = 0; i < Ebenen.Length; i++) Ebenen[i].Lock = gesperrt[i];
    }
}
