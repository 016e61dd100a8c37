using Melmeren;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using SharedVDraw;

namespace ZalbeVel;

public static partial class VdDocumentExts
{
    /// <summary>
    /// Teilt geschlossene Umrisse in Familien aus Außenumriss und Löchern. Größte Fläche zuerst: ein
    /// Umriss, der in einer schon gebildeten Familie liegt, wird ihr Loch (mit XProp „UU“ ein
    /// überrollbares); einer, der eine Familie oder ihr Loch schneidet, kommt nach
    /// <paramref name="schneidenAndereAnKante"/>; jeder andere beginnt eine neue Familie.
    /// Die Umrisse kommen schon nach Lage gefiltert (Layername), <paramref name="filtereUmrisseNachLage"/> ändert daran nichts.
    /// </summary>
    internal static List<vdBamPolyfamilie> InFamilienKlassifizieren(this List<vdPolyline> umrisse, vdDocument doc, out List<(vdPolyline vp, Gemeinbereiche gb)> schneidenAndereAnKante,
                                                                  LageDE lage, bool ohneUeberolls, Bool filtereUmrisseNachLage)
    {
        schneidenAndereAnKante = new();
        var familien = new List<vdBamPolyfamilie>();
        foreach (var umriss in umrisse.OrderByDescending(u => u.Area()))
        {
            var ueberoll = !ohneUeberolls && umriss.GetXPropBool("UU");
            if (familien.InnenumrissZuordnen(umriss, ueberoll, out var fall))
                continue;
            if (fall == Gemeinbereiche.Keine && familien.Exists(f => umriss.IsInside(f.Aussenumriss, out var schneidet) || schneidet))
                fall = Gemeinbereiche.Schneidend;
            if (fall != Gemeinbereiche.Keine)
                schneidenAndereAnKante.Add((umriss, fall));
            else
                familien.Add(new vdBamPolyfamilie(umriss));
        }
        return familien;
    }

    /// <summary>Die Figuren der Sammlung, die <typeparamref name="T"/> sind, als Liste.</summary>
    internal static List<T> ToList<TSammlung, T>(this TSammlung sammlung, int kapazitaet) where TSammlung : IEnumerable<vdFigure>
    {
        var liste = new List<T>(kapazitaet);
        foreach (var figur in sammlung)
            if (figur is T t) liste.Add(t);
        return liste;
    }
}
