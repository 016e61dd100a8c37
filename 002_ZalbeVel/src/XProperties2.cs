/*
 * Marks polylines as drivable-over holes and bar groups as carpet members by writing extended
 * properties. Hole marking writes the type key, an optional "UU" flag, and a position key built by
 * LochLagenkey, which gives no key for the "none" or "all" positions. Bar groups receive a running
 * number, a layer chosen from the first group's position, and optional offset and eccentricity
 * values, followed by a tooltip refresh and an update.
 */
using RebarGroup;
using SharedVDraw;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdPrimaries;

namespace ZalbeVel;
public static class XProperties2
{
    public static void SetUeberrollbaresLoch(vdPolyline poly, bool isBFU)
    {
        // Every hole gets the type marker, and "UU" is written only when isBFU is true.
        poly.SetXPropStr("Ty", Bamlayerkenner.DDB);
        if (isBFU)
        {
            poly.SetXPropBool("UU", true);
        }
    }
    public static void SetUeberrollbaresLoch(vdPolyline poly, Melmeren.LageDE lage, bool isBFU)
    {
        SetUeberrollbaresLoch(poly, isBFU);
        string? xpkey = LochLagenkey(lage);
        if (null != xpkey)
        {
            poly.SetXPropBool(xpkey, true);
        }
    }
    /// <summary>
    /// Converts the German position into the two-character English form and reuses that overload.
    /// </summary>
    public static string? LochLagenkey(Melmeren.LageDE lage)
    => LochLagenkey(Melmeren.BamLage.ToLage2CharsEN(lage));
    /// <summary>
    /// Spezielle Überrollbarkeit an der Längsseite oder an beiden Querseiten
    /// </summary>
    public static string? LochLagenkey(Melmeren.Lage2CharsEN lage)
    => Melmeren.BamLage.IsKeineOrAlle(lage) ? null : $"{Melmeren.BamLage.ToStr(lage)}E";
    internal static void SetTeppichParamsAn(this vdSelection stabgruppen, int lfdNr,
        float currBandOffset1 = float.NaN, Microsoft.CodeAnalysis.Optional<Melmeren.VorzeichensintervallStelle<float>> rollsymachsenMittenabweichung = default)
    {
        // An empty selection is left unchanged, since the layer is derived from its first element.
        if (stabgruppen.Count == 0)
        {
            return;
        }
        var lyr0 = LagenMgr.Lage(stabgruppen[0]);
        // Number 0 selects the BarGroupsA layer and every other number selects BarGroups, both
        // resolved for the first group's position.
        vdLayer lyr = LayerMgr.Get(lfdNr == 0 ? Bamlayerkenner.BarGroupsA : Bamlayerkenner.BarGroups, lyr0);
        foreach (Stabgruppe sg in stabgruppen)
        {
            sg.SetXPropInt("E", lfdNr);
        }
        // An offset is written only when it is neither NaN nor zero.
        bool bandoffs = !float.IsNaN(currBandOffset1) && 0 != currBandOffset1;
        foreach (Stabgruppe sg in stabgruppen)
        {
            sg.Layer = lyr;
            if (bandoffs)
            {
                sg.SetXPropFLT("tOffs", currBandOffset1);
            }
            if (rollsymachsenMittenabweichung.HasValue)
            {
                sg.SetXPropZahl("rollsymEccentric", rollsymachsenMittenabweichung.Value.Wert);
            }
            // The tooltip is refreshed after all properties and the layer are set, then each group
            // is updated.
            StabgruppeMgr.SetToolTip(sg);
            sg.Update();
        }
    }
}
