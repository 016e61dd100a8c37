using System.Text.RegularExpressions;
using Melmeren;
using SharedVDraw;
using MiviTro.Geometry;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace ZalbeVel;

/// <summary>
/// Befehlssuche in der Befehlstabelle von <see cref="CmdFuncsMgr"/> und Befehle, die auf die ganze
/// Zeichnung wirken (Blöcke auflösen, MText-Formatierungen aufheben, Zeichnungsreihenfolge).
/// </summary>
internal static partial class CmdMgr
{
    /// <summary>Ergebnis der Suche für einen Namen, der nicht in der Tabelle steht: ohne <see cref="CommandFunc.Method"/>.</summary>
    private static readonly CommandFunc KeinBefehl = new(string.Empty, null!, OsnapMode.NONE, default, false, null!);

    /// <summary>Der Tabelleneintrag mit dem Befehlsnamen oder ein Eintrag ohne Methode.</summary>
    internal static CommandFunc Suche(ReadOnlyArray<CommandFunc> befehle, string befehlsname, bool grossKleinschreibungIgnorieren)
    {
        var vergleich = grossKleinschreibungIgnorieren ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        foreach (var befehl in befehle)
        {
            if (string.Equals(befehl.Name, befehlsname, vergleich))
                return befehl;
        }
        return KeinBefehl;
    }

    /// <summary>Löst alle Blockreferenzen des Modellbereichs auf, auch verschachtelte, bis keine mehr übrig ist.</summary>
    internal static bool ExplodeAllBlocks(vdDocument doc)
    {
        var bisherige = int.MaxValue;
        for (var bloecke = Blockreferenzen(doc); bloecke.Count > 0 && bloecke.Count < bisherige; bloecke = Blockreferenzen(doc))
        {
            bisherige = bloecke.Count;
            doc.CommandAction.CmdExplode(bloecke);
        }
        doc.Redraw(true);
        return true;

        static vdSelection Blockreferenzen(vdDocument doc)
        {
            var auswahl = new vdSelection();
            foreach (vdFigure figur in doc.ActiveLayOut.Entities)
            {
                if (figur is vdInsert && !figur.Deleted)
                    auswahl.AddItem(figur);
            }
            return auswahl;
        }
    }

    internal static bool ExplodeAllBlocks_MTextformatAufheben(vdDocument doc)
        => ExplodeAllBlocks(doc) && MTextueberschreibungenAufheben(doc, Gl.MdiParent);

    /// <summary>
    /// Entfernt in allen MTexten des Modellbereichs die eingebetteten Formatierungen (Schrift, Höhe,
    /// Farbe, Breite, Ausrichtung, Unter-/Überstreichung, Gruppenklammern), so dass der Textstil gilt.
    /// Absatzumbrüche (\P) bleiben.
    /// </summary>
    internal static bool MTextueberschreibungenAufheben(vdDocument doc, ParentMDI hauptfenster)
    {
        var anzahl = 0;
        foreach (vdFigure figur in doc.ActiveLayOut.Entities)
        {
            if (figur is not vdMText mtext)
                continue;
            var ohneFormat = MTextformatierung().Replace(mtext.TextString, string.Empty);
            if (ohneFormat == mtext.TextString)
                continue;
            mtext.TextString = ohneFormat;
            mtext.Update();
            anzahl++;
        }
        doc.Redraw(true);
        MsgBox.Inform($"{SprachenMgr.VorgangErfolgreichAbgeschlossen} ({anzahl} MText)", "MText", 4, hauptfenster);
        return true;
    }

    /// <summary>\A \C \c \F \f \H \Q \T \W mit Wert bis ";", \L \l \O \o \K \k und unmaskierte { }.</summary>
    [GeneratedRegex(@"\\[ACcFfHQTW][^;]*;|\\[LlOoKk]|(?<!\\)[{}]")]
    private static partial Regex MTextformatierung();

    /// <summary>Bringt eine Figur in der Zeichnungsreihenfolge ganz nach hinten bzw. nach vorne.</summary>
    internal static void ZeichnungsreihenfolgeBewegen(vdDocument doc, vdFigure figur, bool nachHinten)
        => doc.ActiveLayOut.Entities.ChangeOrder(figur, nachHinten);

    /// <summary>
    /// Bringt die Figuren der Auswahl ganz nach hinten bzw. nach vorne, ihre Reihenfolge untereinander
    /// bleibt. Ohne Auswahl wählt der Benutzer die Figuren.
    /// </summary>
    internal static void ZeichnungsreihenfolgeBewegen(vdDocument doc, vdSelection? auswahl, bool nachHinten)
    {
        auswahl ??= Benutzerauswahl(doc);
        if (auswahl is null || auswahl.Count == 0)
            return;

        // Nach hinten kommt die letzte zuerst, nach vorne die erste, damit die Reihenfolge bleibt.
        for (var i = 0; i < auswahl.Count; i++)
            ZeichnungsreihenfolgeBewegen(doc, auswahl[nachHinten ? auswahl.Count - 1 - i : i], nachHinten);
        doc.Redraw(true);

        static vdSelection? Benutzerauswahl(vdDocument doc)
        {
            doc.Prompt(SprachenMgr.WaehlenSieDieObjekte);
            doc.CommandAction.CmdSelect("USER");
            doc.Prompt(null);
            return doc.Selections.FindName("VDRAW_PREVIOUS_SELSET");
        }
    }
}
