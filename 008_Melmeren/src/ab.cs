/*
 * Extension helpers that keep per-group state for splice building in general-purpose fields of
 * BamStabgruppe. Markiert0 and Markiert1 hold whether the min or max leg may overlap. Id and
 * Kenner0 mark already drawn edges with ±10. A shared nonzero Kenner1 pairs two alternating
 * distributions. Also included are an in-place filter for polygon lists and a deep copy of carpet
 * lists.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Melmeren;

internal static class ab
{
    /// <summary>
    /// Marker values: Id is set to -10 for a drawn min edge and Kenner0 to 10 for a drawn max edge.
    /// </summary>
    internal const short MaxKanteBereitsGezogen = 10;
    internal const short MinKanteBereitsGezogen = -MaxKanteBereitsGezogen;

    #region Readonly und selten setzende funktionen
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool MinSchenkelKannUebergreifen(this BamStabgruppe sg) => sg.Markiert0;
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool MaxSchenkelKannUebergreifen(this BamStabgruppe sg) => sg.Markiert1;
    /// <summary>
    /// Extremum.Min selects Markiert0, and any other value selects Markiert1.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool SchenkelKannUebergreifen(this BamStabgruppe sg, Extremum schenkel) => schenkel == Extremum.Min ? sg.Markiert0 : sg.Markiert1;
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void SetzeSchenkelUebergreiferstatus(this BamStabgruppe sg, Extremum schenkel, bool kannUebergreifen)
    { if (schenkel == Extremum.Min) sg.Markiert0 = kannUebergreifen; else sg.Markiert1 = kannUebergreifen; }
    internal static void SetzeSchenkelUebergreiferstatus(this IList<BamStabgruppe> sgrpn, Extremum schenkel, bool kannUebergreifen)
    {
        foreach (var sg in sgrpn)
            sg.SetzeSchenkelUebergreiferstatus(schenkel, kannUebergreifen);
    }
    /// <summary>
    /// Only the sibling's flag is set, not the reference group's. With Bool.Yes both groups'
    /// Kenner1 are reset to 0, which ends their pairing by tag. Nothing happens when no sibling is
    /// found.
    /// </summary>
    internal static void SetzeAbwechselndVerteilungsgeschwisterSchenkelUebergreiferstatus(this TeppichStossbildung teppich, Index iReferenz, Extremum schenkel, bool kannUebergreifen, Bool kennerZuruecksetzen = Bool.No,
        Vorzeichensoffenintervallstelle<double> toleranz = default)
    {
        var sgrp = teppich.FindeAbwechselndesVerteilungsgeschwister(iReferenz, out var irSg2, toleranz);
        if (sgrp is not null)
        {
            sgrp.SetzeSchenkelUebergreiferstatus(schenkel, kannUebergreifen);
            if (kennerZuruecksetzen is Bool.Yes)
                teppich.Stabgruppen[(int)iReferenz].Kenner1 = sgrp.Kenner1 = 0;
        }
    }
    /// <summary>
    /// Returns the first other group that shares a nonzero Kenner1 with the reference, or that the
    /// geometric test accepts as its alternating partner. The &amp;&amp; binds first, so two groups
    /// with Kenner1 0 are only paired through the geometric test. On null, iGeschwister stays
    /// invalid.
    /// </summary>
    internal static BamStabgruppe? FindeAbwechselndesVerteilungsgeschwister(this TeppichStossbildung teppich, Index iReferenz, out Index iGeschwister, Vorzeichensoffenintervallstelle<double> toleranz)
    {
        var sg0 = teppich.Stabgruppen[(int)iReferenz];
        iGeschwister = Index.DefaultUngueltig();
        for (int iVrtl = 0; iVrtl < teppich.Stabgruppen.Count; iVrtl++)
        {
            var sg1 = teppich.Stabgruppen[iVrtl];
            if ((Index)iVrtl != iReferenz && (sg1.Kenner1 != 0 && sg1.Kenner1 == sg0.Kenner1 || BamStabgruppe.SindAbwechsendeZweiVerteilungen(sg0, sg1, toleranz, true, true, QuaternaryNumSys.N2)))
            {
                iGeschwister = (Index)iVrtl;
                return sg1;
            }
        }
        return null;
    }
    #endregion Readonly und selten setzende funktionen

    #region setzende funktionen

    /// <summary>
    /// Id and Kenner0 double as edge markers, so any other use of these fields can make these
    /// checks true.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool MinSchenkelBereitsGezogen(this BamStabgruppe sg) => sg.Id == MinKanteBereitsGezogen;
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool MaxSchenkelBereitsGezogen(this BamStabgruppe sg) => sg.Kenner0 == MaxKanteBereitsGezogen;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void SetzeSchenkelBereitsGezogen(this BamStabgruppe sg, Extremum schenkel)
    {
        if (schenkel == Extremum.Min) sg.Id = MinKanteBereitsGezogen;
        else sg.Kenner0 = MaxKanteBereitsGezogen;
    }

    /// <summary>
    /// Writes one tag into both groups. A tag of 0 cannot be found again, since the lookup ignores
    /// Kenner1 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void SetzeGuidAnAbwechselndenVerteilungen(this ListBis2<BamStabgruppe> zweiVerteilungen, int kenner) { zweiVerteilungen[BinaryNumSys.N0].Kenner1 = zweiVerteilungen[BinaryNumSys.N1].Kenner1 = kenner; }

    #endregion setzende funktionen

    /// <summary>
    /// The check runs in the axis other than the bar direction. Polygons for which it returns false
    /// are removed in place.
    /// </summary>
    internal static void OrthoGrenzenSicherstellen(this List<Polygon> ausrollbarenPuffer, bool stabrichtY)
    {
        var hoehenstabrr = !stabrichtY;
        for (int i = 0; i < ausrollbarenPuffer.Count;)
            if (!ausrollbarenPuffer[i].OrthoGrenzenSicherstellen(hoehenstabrr))
                ausrollbarenPuffer.RemoveAt(i);
            else i++;
    }
    /// <summary>
    /// Each carpet is cloned into a new list of the same capacity.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static List<TeppichStossbildung> Clone(this List<TeppichStossbildung> tep) { var neu = new List<TeppichStossbildung>(tep.Count); tep.ForEach(item => neu.Add(item.Clone())); return neu; }
}
