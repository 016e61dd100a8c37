using Melmeren;

namespace ZalbeVel;

/// <summary>Meldungen des Programms, die an mehreren Stellen gleich lauten.</summary>
internal static partial class Meldungsbox
{
    /// <summary>Meldet das Ergebnis einer Umrissprüfung, mit Arbeitsphase und Bewehrungslage im Titel.</summary>
    internal static void UmrissCheckBerichten(Bamlayerkenner phase, LageDE lage, string bericht)
        => MsgBox.InformError(bericht, $"{phase} | {lage}");

    /// <summary>Der Befehl geht nur, wenn in der Baumansicht der genannte Knoten gewählt ist.</summary>
    internal static void BaumansichtsknotenUngleich(string erforderlicherKnoten, string thema)
        => MsgBox.Inform($"{SprachenMgr.InDieserPhaseIsDasObjektNichtAenderbar}{Environment.NewLine}→ {erforderlicherKnoten}", thema);

    internal static void InDieserPhaseKoennenSieNGBnichtAendern(string thema = null)
        => MsgBox.Inform(SprachenMgr.InDieserPhaseIsDasObjektNichtAenderbar, thema ?? BamSprache.Uebersetzung(241, "Nichtgrundbewehrungen"));

    /// <summary>Meldet den Erfolg für die genannten Objekte, z. B. „Bewehrungslagen 1, 2, 4“, mit Text davor und danach.</summary>
    internal static void ErfolgreicheVorgangsobjekteInformieren(string thema, string objektart, ReadOnlySpan<byte> objekte, (string davor, string danach) zusatz)
    {
        var liste = new List<string>(objekte.Length);
        foreach (var o in objekte) liste.Add(o.ToString());
        MsgBox.Inform($"{zusatz.davor}{BamSprache.VorgangErfolgreichAbgeschlossen}: {objektart} {string.Join(", ", liste)}{zusatz.danach}", thema);
    }
}
