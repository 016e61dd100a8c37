namespace Melmeren;

public sealed partial class Bewehrungsfeld
{
    /// <summary>Ob alle Knoten des <paramref name="loch"/>s im Feld liegen (auf dem Rand zählt als darin).</summary>
    private bool UmschliesstVoellig(Polygon loch)
    {
        var rahmen = Rahmen();
        foreach (var p in loch.Knoten)
            if (!p.IsIm(this, true, in rahmen)) return false;
        return loch.Knoten.Length > 0;
    }

    /// <summary>Die völlig im Feld liegenden <paramref name="loecher"/>; die Liste bleibt unverändert.</summary>
    public Polygone VolligInnenliegendenAus_(List<Polygon>? loecher)
    {
        var innen = new Polygone();
        if (loecher is null) return innen;
        foreach (var loch in loecher)
            if (UmschliesstVoellig(loch)) innen.Add(loch);
        return innen;
    }

    /// <summary>Nimmt die völlig im Feld liegenden <paramref name="loecher"/> aus der Liste heraus und gibt sie zurück.</summary>
    public Polygone VolligInnenliegendenExtrahieren(ref List<Polygon> loecher)
    {
        var innen = VolligInnenliegendenAus_(loecher);
        if (innen.Count > 0) loecher.RemoveAll(innen.Contains);
        return innen;
    }
}
