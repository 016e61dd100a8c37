using Melmeren;
using Xbim.Common;
using Xbim.Ifc4.Interfaces;

namespace ZalreTix;

public static partial class ExtractIFC
{
    /// <summary>
    /// Splits one source bar: the straight runs suited to MELMEREN become new bars in the first map's
    /// model (returned), the rest new bars in the other map's model (<paramref name="nichtMelmerenStaebe"/>).
    /// Each swept-disk body of the bar is split by <see cref="AddSplitRebars"/>; the new bars keep the
    /// source bar's placement, including that of a mapped item.
    /// </summary>
    internal static List<IIfcReinforcingBar> MelmerenExtrahieren(IIfcReinforcingBar quelle, XbimInstanceHandleMap melmerenMap, out List<IIfcReinforcingBar> nichtMelmerenStaebe, XbimInstanceHandleMap nichtMelmerenMap)
    {
        nichtMelmerenStaebe = [];
        List<IIfcReinforcingBar> melmerenStaebe = [];
        var oberflaeche = quelle.BarSurface ?? IfcReinforcingBarSurfaceEnum.TEXTURED;
        foreach (var darstellung in ImportIFC.Stabdarstellungen(quelle, 1d, out Matrix4x4 platzierung))
        {
            if (ImportIFC.Betonstahlkoerper(darstellung, out Matrix4x4 abbildung, 1d).Value is not IIfcSweptDiskSolid scheibenkoerper)
                continue;
            Matrix4x4 gesamt = platzierung * abbildung;
            AddSplitRebars(quelle, melmerenMap, nichtMelmerenStaebe, nichtMelmerenMap, melmerenStaebe, oberflaeche,
                melmerenMap.ToModel.NewIfcLocalPlacement(in gesamt), nichtMelmerenMap.ToModel.NewIfcLocalPlacement(in gesamt), scheibenkoerper);
        }
        return melmerenStaebe;
    }
}
