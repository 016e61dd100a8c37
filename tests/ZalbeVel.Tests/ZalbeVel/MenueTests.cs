using System.Windows.Forms;
using BamIfc;
using Melmeren;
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
}
