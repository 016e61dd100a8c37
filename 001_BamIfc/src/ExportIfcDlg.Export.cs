using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BamExportIFC;
using Melmeren;

namespace BamIfc {

public partial class ExportIfcDlg {

    /// <summary>The single IFC files go to this folder inside the folder of the machine files.</summary>
    internal const string Zielunterordner = "IFC";

    public ExportIfcDlg()
    {
        // The language chosen in this dialog earlier applies before its texts are translated.
        if (Einstellungen.Sprachindex >= 0 && Einstellungen.Sprachindex != (int)BamGlo.Einsatzmgr.Sprach)
            BamSprache.NeuLaden((Sprache)Einstellungen.Sprachindex);
        InitializeComponent();
        // The designer texts are sentence numbers of the translation table.
        this.UebersetzenPerSatzNr(toolTip1);
        Func<string, string> satz = text => WinformSprachenmgr.UebersetzungPerSatznr(text) ?? text;
        tsOptionenmenue.UebersetzeDropDownItems(WinformSprachenmgr.TextstringSelektor, satz, WinformSprachenmgr.TextstringSetter);
        tsOptionenmenue.UebersetzeDropDownItems(i => i.ToolTipText, satz, (i, text) => i.ToolTipText = text);
        tsmiMaschdateienOrdnerpfadwahlOeffner.Text = satz(tsmiMaschdateienOrdnerpfadwahlOeffner.Text);
        comboSprachen.Items.AddRange(Enum.GetNames<Sprache>().Where(n => n.Length == 3 && n.All(char.IsUpper)).ToArray());
        if (Einstellungen.Sprachindex < comboSprachen.Items.Count) comboSprachen.SelectedIndex = Einstellungen.Sprachindex;
        toolStripIfcVersion.SelectedIndex = 0;
        tsComboMaschinendateien.SelectedIndex = Einstellungen.Maschinendateiindex is >= 0 and < 2 ? Einstellungen.Maschinendateiindex : 0;
    }

    /// <summary>
    /// Asks for the folder of the machine files (searched to the chosen depth of subfolders) and
    /// exports them.
    /// </summary>
    private void maschdateienOrdnerpfadwahl_Click(object sender, EventArgs e)
    {
        if (button1AlreadyClicked) return;
        var (ordnerpfad, dateipfade) = WinExplorer.GetFiles(new Dateiensuchdaten(Dateityp.Dateisuchmuster(), (byte)numUpDownUnterordnertiefe.Value, [BamGlo.Backupverzeichnis]),
            ZuletztgewaehlterMaschdateienOrdnerpfad ?? "", true);
        if (dateipfade.Count == 0) return;
        ZuletztgewaehlterMaschdateienOrdnerpfad = ordnerpfad;
        var fehler = Exportieren(ordnerpfad, dateipfade);
        if (fehler != null) MsgBox.InformError(fehler, Text);
        else MsgBox.DateivorgangErfolgreichAbgeschlossen(Path.Combine(ordnerpfad, Zielunterordner), Text);
    }

    /// <summary>
    /// Writes one IFC file per machine file into the folder <see cref="Zielunterordner"/> and, when
    /// the box is checked, the combined model into its "All IFC BIM" folder. Returns the error that
    /// stopped the export, or null.
    /// </summary>
    internal Exception Exportieren(string maschdateienOrdnerpfad, List<string> maschinendateipfade)
    {
        var zielordnerpfad = Path.Combine(maschdateienOrdnerpfad, Zielunterordner);
        if (!ZielordnerVorbereiten(zielordnerpfad, out var zielordnerpfadGesamtIFC, out var stammdateinameGesamtIFC)) return null;
        button1AlreadyClicked = true;
        MaschinendateiAnzahl = maschinendateipfade.Count;
        SetzeSchaltflaechenBeruehrbarkeit(Schaltzustand.Aus);
        FortschrittsdarstellungUmschalten(Schaltzustand.Ein);
        try
        {
            var kostengrundlagen = (Zahl(tSTBoxBewPreis.Text), Zahl(tSTBoxVzeit.Text), tSTBoxCurr.Text);
            return new Modellersteller(Dateityp, maschdateienOrdnerpfad, zielordnerpfadGesamtIFC, kostengrundlagen, Einstellungen.Durchmesserfarben, stammdateinameGesamtIFC)
                .Generate(CollectionsMarshal.AsSpan(maschinendateipfade), zielordnerpfad, SchemaVersion(), Modellsicht(), true, FortschrittUpdaten);
        }
        catch (Exception ex)
        {
            return ex;
        }
        finally
        {
            SetzeSchaltflaechenBeruehrbarkeit(Schaltzustand.Ein);
            button1AlreadyClicked = false;
        }
    }

    /// <summary>A number of the options menu (written with a point); anything else counts as 0.</summary>
    static double Zahl(string text) => double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var zahl) ? zahl : 0;

} // partial class

} // namespace
