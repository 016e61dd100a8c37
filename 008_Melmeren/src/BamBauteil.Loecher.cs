namespace Melmeren;

public sealed partial class BamBauteil
{
    /// <summary>Alle Löcher der Bewehrungsfelder der Lage; die Überrolllöcher sind markiert, damit sie sich wieder abtrennen lassen.</summary>
    internal List<Polygon> BFUmrLoecher(int iLage) => BFUmrLoecher(iLage, -1, true);

    /// <summary>
    /// Jedes Loch muss ganz im Außenumriss seiner Familie liegen, ohne ihn zu schneiden, und darf kein anderes Loch der Familie
    /// schneiden, enthalten oder in ihm liegen (dieselben Regeln wie <see cref="BamPolyfamilie{T}.AddLoch"/>).
    /// Beim ersten verletzenden Loch ein Fehlerbericht mit dessen Kanten in <see cref="UmrissCheckbericht.Strecken"/>.
    /// </summary>
    public static UmrissCheckbericht LoecherPruefen<T>(BamPolyfamilien<T> familien) where T : Polygon, new()
    {
        if (familien == null) return UmrissCheckbericht.Vollerfolgsbericht;
        foreach (var familie in familien)
        {
            var loecher = familie.GetLochEnumerator().ToList();
            for (int i = 0; i < loecher.Count; i++)
            {
                var loch = loecher[i];
                bool fehler = !loch.HatEinSegmentIm(familie.Aussenumriss, out bool schneidet) || schneidet;
                for (int j = 0; !fehler && j < loecher.Count; j++)
                {
                    if (j == i) continue;
                    fehler = loch.HatEinSegmentIm(loecher[j], out schneidet) | schneidet;
                }
                if (!fehler) continue;
                var bericht = new UmrissCheckbericht(Angelegenheitstand.Fehler, 205, BamSprache.Uebersetzung(205, "Loch") + " " + (i + 1), loch.Knotenanzahl);
                Span<Linie> kanten = new Linie[loch.Knotenanzahl];
                loch.Kanten(ref kanten);
                bericht.Strecken.AddRange(kanten);
                bericht.AnzahlStrecken = (short)bericht.Strecken.Count;
                bericht.AnzahlPunkte = (short)loch.Knotenanzahl;
                return bericht;
            }
        }
        return UmrissCheckbericht.Vollerfolgsbericht;
    }
}
