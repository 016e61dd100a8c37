using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using BamAPP;
using BamIfc;
using Melmeren;
using Microsoft.Win32;
using Xunit;
using ZalbeVel.Tests.Melmeren;

namespace ZalbeVel.Tests.ZalbeVel;

/// <summary>The other parts opened from the main window's menu.</summary>
[Collection(nameof(Programmzustand))]
public class MenueTests
{
    [Fact]
    public void IfcExport_aus_dem_Menue_schreibt_die_IFC_der_Maschinendatei()
    {
        Programmzustand.Herstellen();
        var kontext = SynchronizationContext.Current;
        var hauptfenster = new ParentMDI();
        Gl.MdiParent = hauptfenster;
        var ordner = Directory.CreateTempSubdirectory("zv-menue-").FullName;
        try
        {
            var bauteil = new BauteilDaten("Wand", 200, "W1", MelmerenArten.Plate, new Baubeteiligtenkontaktinfo(""), "Prüfer");
            var teppich = new Teppichdaten(4) { Bez = "W1-1", LfdNr = 1, NennstabrichtungGR = Hauptrichtung.XSI, Breite = 2000, Laenge = 150, Stahlguetebez = "B500B",
                Placement = new Bewehrungsplatzierung(new Punkt3D(0, 0, 0), 0, 1, 0, 1, 0, 0) };
            var tec = Path.Combine(ordner, teppich.Bez + MelmeRen.Dateiendung);
            Assert.True(MelmeRen.Dateischreiben(teppich, Maschinendateiformat.TEC, bauteil, [new(10, new Linie3D(0, 0, 0, 2000, 0, 0), 1, laenge_Buffer: 2000)], tec).IsProblemlos());

            // "IFC Export" in the options menu opens the export dialog; its export runs on the machine files the user picks.
            hauptfenster.tsBtnExportIFC.PerformClick();
            using var dialog = Application.OpenForms.OfType<ExportIfcDlg>().Single();
            Assert.Null(dialog.Exportieren(ordner, [tec]));

            Assert.True(File.Exists(Path.Combine(ordner, ExportIfcDlg.Zielunterordner, teppich.Bez + ".ifc")));
        }
        finally
        {
            Directory.Delete(ordner, true);
            // The forms leave WinForms' synchronization context on the test thread; xunit would post its next step there.
            SynchronizationContext.SetSynchronizationContext(kontext);
        }
    }

    [Fact]
    public void BamAPP_aus_dem_Menue_laedt_das_Bauteil_mit_der_Projektdatei_hoch() => BefehlTests.ImProgramm(fenster =>
    {
        using var bamapp = new Ablageserver(0, Directory.CreateTempSubdirectory("zv-bamapp").FullName);
        Registry.CurrentUser.DeleteSubKeyTree(BamAPPmgmt.Registrypfad, false);
        fenster.Navigationsbaum.SelectedNode = fenster.Navigationsbaum.Nodes[0].Nodes[0];

        // Without a BamAPP server set, the user is told which value is missing, and nothing is sent.
        Assert.Contains("RemoteHost", Meldung(fenster.tsBtnHochladenAufBamAPP.PerformClick));
        Assert.Empty(Directory.GetFiles(bamapp.Ordner));

        using (var schluessel = Registry.CurrentUser.CreateSubKey(BamAPPmgmt.Registrypfad))
        {
            schluessel.SetValue("RemoteHost", "127.0.0.1");
            schluessel.SetValue("RemotePort", bamapp.Port.ToString());
        }
        var meldung = Meldung(fenster.tsBtnHochladenAufBamAPP.PerformClick);
        Registry.CurrentUser.DeleteSubKeyTree(BamAPPmgmt.Registrypfad, false);

        var abgelegt = Assert.Single(Directory.GetFiles(bamapp.Ordner));
        Assert.EndsWith(Path.GetFileName(abgelegt), meldung);
        Assert.EndsWith(" + " + Gl.AktuellesBauteil.Ordnername + ".zip", abgelegt);
        // The component's folder with its files, and the project file at the top.
        using (var zip = ZipFile.OpenRead(abgelegt))
            Assert.Equal([$"{Gl.AktuellesBauteil.Ordnername}/{Einstellungen.Bauteildateiname}", $"{Gl.AktuellesBauteil.Ordnername}/CADFile.vdcl", Project.DateinameXML],
                zip.Entries.Select(e => e.FullName).Order(StringComparer.Ordinal));
        Directory.Delete(bamapp.Ordner, true);
    });

    /// <summary>Runs <paramref name="bedienung"/> and gives the text of the message it shows under BamAPP's upload title; the user confirms it.</summary>
    private static string Meldung(Action bedienung)
    {
        string text = null;
        using var leser = new System.Windows.Forms.Timer { Interval = 100 };
        leser.Tick += (_, _) =>
        {
            var box = FindWindow("#32770", BamAPPmgmt.HauptthemaUpload);
            if (box == 0) return;
            var feld = new StringBuilder(1024);
            GetWindowText(GetDlgItem(box, 0xFFFF), feld, feld.Capacity);
            text = feld.ToString();
            PostMessage(box, 0x0111 /*WM_COMMAND*/, 1 /*IDOK*/, 0);
        };
        leser.Start();
        bedienung();
        return text;
    }

    [DllImport("user32.dll", CharSet = CharSet.Unicode)] private static extern nint FindWindow(string klasse, string titel);
    [DllImport("user32.dll")] private static extern nint GetDlgItem(nint dialog, int id);
    [DllImport("user32.dll", CharSet = CharSet.Unicode)] private static extern int GetWindowText(nint fenster, StringBuilder text, int laenge);
    [DllImport("user32.dll")] private static extern bool PostMessage(nint fenster, uint nachricht, nint w, nint l);
}
