using System.IO;
using System.Xml;

using ClosedXML.Excel;

using Melmeren;

using MiviTro.Professional.vdObjects;

namespace ZalbeVel;

internal partial class Export
{
    /// <summary>
    /// Path in the component folder for a file about all the component's machine data: the
    /// component's full name (characters invalid in a file name replaced by '-'), the suffix and
    /// the extension, e.g. "Wall 1 pxml.zip".
    /// </summary>
    internal static string ZieldateipfadFuerBauteilMaschinendatei(string dateiendung, bool erstelleZielordnerFallsNichtVorhanden = true, string namenszusatz = "")
    {
        var ordnerpfad = Gl.AktuellesBauteil.Ordnerpfad();
        if (erstelleZielordnerFallsNichtVorhanden) Directory.CreateDirectory(ordnerpfad);
        return Path.Combine(ordnerpfad, SystempfadMgr.UngueltigeZeichen.ImOrtsnameErsetzen(Gl.AktuellesBauteil.Vollname, '-') + namenszusatz + dateiendung);
    }

    /// <summary>
    /// Output folder of a component file: the layer folder for a single layer, the component folder
    /// for all layers and for mass tables. No node type is added to the name.
    /// </summary>
    internal static string ZieldateipfadImBauteil_Zielordnerpfad(LageDE lage, bool erstelleZielordnerFallsNichtVorhanden, bool massentabelle, out string auslassungKnotentyp)
    {
        auslassungKnotentyp = string.Empty;
        var ordnerpfad = massentabelle || !BamLage.IsEinzellage(lage) ? Gl.AktuellesBauteil.Ordnerpfad() : Gl.AktuellesBauteil.Lagenordnerpfad(lage);
        if (erstelleZielordnerFallsNichtVorhanden) Directory.CreateDirectory(ordnerpfad);
        return ordnerpfad;
    }

    /// <summary>Takes over the project and component entered in the program before machine data are written.</summary>
    private static void BamdatenSynchronisieren()
    {
        ObnoRio_.SyncData(BamGlo.Projekt, Gl.AktuellesProjekt);
        ObnoRio_.SyncDataOk(BamGlo.Bauteil, Gl.AktuellesBauteil, Gl.AktuellesProjekt);
    }

    /// <summary>
    /// All mats of all layers of the component in one PXML file in the component folder (one
    /// Product per mat). Always true; nothing is written without mats.
    /// </summary>
    internal static bool BauteilPXML(vdDocument doc)
    {
        var titel = SprachenMgr.Bauteil(false) + " → PXML";
        BamdatenSynchronisieren();
        var xml = BamPXML.DateischreibenStarten(BamGlo.Projekt, BamGlo.Bauteil, out var order, out var root);
        int anzahl = 0;
        foreach (var lage in LagenMgr.EinzelBewehrungslagenDE)
        {
            var teppiche = TeppichMgr.GetTeppiche(lage);
            teppiche.Sort(ATeppichdaten.LfdNrComparison);
            foreach (var teppich in teppiche)
            {
                BamPXML.AddProductInOrder(order, teppich, BamGlo.Projekt, BamGlo.Bauteil);
                anzahl++;
            }
        }
        if (anzahl == 0)
        {
            MsgBox.Inform(BamSprache.Uebersetzung(1646, "Objekt nicht gefunden"), titel);
            return true;
        }
        root.AppendChild(order);
        var pfad = ZieldateipfadFuerBauteilMaschinendatei(".pxml");
        xml.Save(pfad);
        MsgBox.DateivorgangErfolgreichAbgeschlossen(pfad, titel);
        return true;
    }

    /// <summary>
    /// The additional (non-mat) reinforcement of all layers as one PXML file in the component
    /// folder, one Product per bar group. False when nothing was written.
    /// </summary>
    internal static bool NBBzuPXML()
    {
        var titel = SprachenMgr.Zusatzbewehrung() + " → PXML";
        var (startLfdNr, stabpositionenBevorzugen) = StartLfdNrNBB(Gl.Doc());
        BamdatenSynchronisieren();
        var xml = BamPXML.DateischreibenStarten(BamGlo.Projekt, BamGlo.Bauteil, out var order, out var root);
        int anzahlLagen = 0;
        Span<int> pufferLfdNr = default;
        foreach (var lage in LagenMgr.EinzelBewehrungslagenDE)
            ZieldateipfadImBauteil_ExportiereStäbe(order, ref anzahlLagen, startLfdNr, stabpositionenBevorzugen, ref pufferLfdNr, lage, Gl.AktuellesBauteil.EinbauLageIndex(lage));
        if (anzahlLagen == 0)
        {
            MsgBox.Inform(BamSprache.Uebersetzung(1646, "Objekt nicht gefunden"), titel);
            return false;
        }
        root.AppendChild(order);
        var pfad = ZieldateipfadFuerBauteilMaschinendatei(".pxml", true, " NBB");
        xml.Save(pfad);
        MsgBox.DateivorgangErfolgreichAbgeschlossen(pfad, titel);
        return true;
    }

    /// <summary>
    /// Writes a PXML file next to each TEC file, with the same name. False when a file could not
    /// be read or written (the others are still converted, the problems are reported).
    /// </summary>
    internal static bool SchreibPxmlAusTEC(ReadOnlySpan<string> tecDateien)
    {
        bool erfolgreich = tecDateien.Length > 0;
        foreach (var tec in tecDateien)
        {
            var bericht = MelmeRen.Dateilesen(tec, out var staebe, out var teppich, out _, out var bauteil);
            if (!bericht.IsFehler())
                bericht = BamPXML.DateiSchreibe(teppich, bauteil, Gl.AktuellesProjekt.Rollenstuetzkorb.Windungszahl, staebe.AsSpan(), Path.ChangeExtension(tec, ".pxml"));
            if (bericht.IsFehler())
            {
                erfolgreich = false;
                MsgBox.GgfMelden(bericht);
            }
        }
        return erfolgreich;
    }

    /// <summary>
    /// Delivery note (Excel) of the mats in the given machine files, written into their folder:
    /// one row per mat with its name, length, width and mass, and the total mass. Empty when there
    /// is no readable file.
    /// </summary>
    internal static Dateipfad Lieferschein(ReadOnlySpan<string> maschinendateien)
    {
        var teppiche = new List<Teppichdaten>(maschinendateien.Length);
        foreach (var datei in maschinendateien)
        {
            Teppichdaten teppich;
            var bericht = Path.GetExtension(datei).Equals(".pxml", StringComparison.OrdinalIgnoreCase)
                ? BamPXML.Dateilesen(datei, out _, out _, out teppich, out _)
                : MelmeRen.Dateilesen(datei, out _, out teppich, out _, out _);
            if (bericht.IsFehler()) MsgBox.GgfMelden(bericht);
            else teppiche.Add(teppich);
        }
        if (teppiche.Count == 0) return Dateipfad.Empty;
        teppiche.Sort(ATeppichdaten.LfdNrComparison);

        string titel = BamSprache.Uebersetzung(1095, "Lieferschein");
        Span<int> seitendaten = stackalloc int[4];
        using var wb = ProdPhaseAusgabeMgr.ExcelWorkBook(out var seite, 5, seitendaten, false, titel, Gl.AktuellesProjekt.Vollname, Gl.AktuellesBauteil.Vollname,
            (BamSprache.Uebersetzung(1095, "Lieferschein"), Gl.AktuellesProjekt.Addresses?.Baustelle));
        var ws = wb.Worksheet(ClosedXmlExts.WorksheetId);
        ws.WriteColums([SprachenMgr.Pos_Dot, SprachenMgr.Element_Nr, BamSprache.Laenge + " [mm]", BamSprache.Uebersetzung(1169, "Breite") + " [mm]", SprachenMgr.Masse + " [kg]"],
            seite.StandZeileNr++, 1, -1, -1, 1, 1, 1, 1);
        double summe = 0;
        for (int i = 0; i < teppiche.Count; i++)
        {
            var t = teppiche[i];
            summe += t.Gesamtmasse;
            ws.WriteColums([i + 1, t.Bez, Math.Round(t.Laenge), Math.Round(t.Breite), Math.Round(t.Gesamtmasse, ProdPhaseAusgabeMgr.MassenNkommastellen)],
                seite.StandZeileNr++, 1, -1, -1, 1, 1, 1, 1);
        }
        ws.Cell(seite.StandZeileNr, 1).Set(SprachenMgr.Summe, 4, -1, bold: Bool3states.Richtig);
        ws.Cell(seite.StandZeileNr, 5).Set(Math.Round(summe, ProdPhaseAusgabeMgr.MassenNkommastellen), -1, -1, bold: Bool3states.Richtig);
        var pfad = Path.Combine(Path.GetDirectoryName(maschinendateien[0])!, "DeliveryNote.xlsx");
        return wb.DateiFertigGestellt(pfad, ws, 5) ? new Dateipfad(pfad.ToZeichenfolge()) : Dateipfad.Empty;
    }
}
