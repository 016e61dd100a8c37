using BamIfc;
using Melmeren;
using System.Text.RegularExpressions;
using Xbim.Ifc;
using Xbim.Ifc4.Interfaces;
using Xunit;
using ZalbeVel.Tests.Melmeren;

namespace ZalbeVel.Tests.BamExportIFC;

[Collection(nameof(Programmzustand))]
public class IfcExportTests
{
    [Fact]
    public void TecTeppichWirdImDialogMitSeinenStaebenAlsIfcExportiert()
    {
        Programmzustand.Herstellen();
        var ordner = Directory.CreateTempSubdirectory("zv-ifc-").FullName;
        try
        {
            var bauteil = new BauteilDaten("Decke über EG", 240, "D1", MelmerenArten.Plate, new Baubeteiligtenkontaktinfo(""), "Prüfer") { HkoteOK = 3000 };
            var teppich = new Teppichdaten(4)
            {
                Bez = "Di-7", LfdNr = 7, NennstabrichtungGR = Hauptrichtung.XSI, Breite = 5000, Laenge = 300, HkoteGrundbew = 2950,
                Stahlguetebez = "B500B", Placement = new Bewehrungsplatzierung(new Punkt3D(1000, 2000, 2950), 0, 1, 0, 1, 0, 0),
            };
            List<Stab3D> staebe = [
                new(10, new Linie3D(0, 0, 0, 5000, 0, 0), 1, laenge_Buffer: 5000),
                new(12, new Linie3D(0, 150, 0, 4500, 150, 0), 2, laenge_Buffer: 4500),
                new(12, new Linie3D(500, 300, 0, 5000, 300, 0), 2, laenge_Buffer: 4500)];
            var tec = Path.Combine(ordner, teppich.Bez + MelmeRen.Dateiendung);
            Assert.True(MelmeRen.Dateischreiben(teppich, Maschinendateiformat.TEC, bauteil, staebe, tec).IsProblemlos());

            var kontext = SynchronizationContext.Current;
            using (var dlg = new ExportIfcDlg())
            {
                dlg.Show(); // Load sets up the progress display the export reports to
                Assert.Null(dlg.Exportieren(ordner, [tec]));
            }
            // A form leaves WinForms' synchronization context on the test thread; xunit would post its next step there.
            SynchronizationContext.SetSynchronizationContext(kontext);

            using var modell = IfcStore.Open(Path.Combine(ordner, ExportIfcDlg.Zielunterordner, teppich.Bez + ".ifc"));
            var staebeIfc = modell.Instances.OfType<IIfcReinforcingBar>().ToList();
            Assert.Equal(staebe.Select(s => ((double)s.Dmsr, Math.Round(s.Laenge(), 3))),
                staebeIfc.Select(s => ((double)s.NominalDiameter!.Value, Math.Round((double)s.BarLength!.Value, 3))));
            // The file holds no band count, so the bands are worked out from the carpet's width.
            Assert.Equal(3, modell.Instances.OfType<IIfcBuildingElementProxy>().Count(p => p.Tag == "Band"));
            // The roll symbol, its labels too, is made of shell-based surface models.
            var rollsymbol = Regex.Match(File.ReadAllText(Path.Combine(ordner, ExportIfcDlg.Zielunterordner, teppich.Bez + ".ifc")), @"IFCSHAPEREPRESENTATION\(#\d+,'Annotation','(\w+)'");
            Assert.Equal("SurfaceModel", rollsymbol.Groups[1].Value);
            // The carpet's name is written beside the roll symbol: the dot of its i is no hole of the stem, every hole of a face lies within the face's outer bound.
            static List<IIfcCartesianPoint> Punkte(IIfcFaceBound b) => ((IIfcPolyLoop)b.Bound).Polygon.ToList();
            Func<IIfcCartesianPoint, double>[] achsen = [p => p.X, p => p.Y, p => p.Z];
            foreach (var flaeche in modell.Instances.OfType<IIfcFace>())
            {
                var aussen = Punkte(flaeche.Bounds.OfType<IIfcFaceOuterBound>().Single());
                foreach (var loch in flaeche.Bounds.Where(b => b is not IIfcFaceOuterBound))
                    Assert.All(Punkte(loch), p => Assert.All(achsen, k => Assert.InRange(k(p), aussen.Min(k) - 1e-6, aussen.Max(k) + 1e-6)));
            }
        }
        finally { Directory.Delete(ordner, true); }
    }

    [Fact]
    public void GesamtmodellSchaetztDieStahlmasseJedesTeppichsEinmal()
    {
        Programmzustand.Herstellen();
        var ordner = Directory.CreateTempSubdirectory("zv-ifc-").FullName;
        try
        {
            var bauteil = new BauteilDaten("Decke über EG", 240, "D1", MelmerenArten.Plate, new Baubeteiligtenkontaktinfo(""), "Prüfer") { HkoteOK = 3000 };
            List<Stab3D> staebe = [new(10, new Linie3D(0, 0, 0, 5000, 0, 0), 1, laenge_Buffer: 5000), new(12, new Linie3D(0, 150, 0, 4500, 150, 0), 2, laenge_Buffer: 4500)];
            List<string> tecs = [];
            foreach (var nr in (int[])[7, 8])
            {
                var teppich = new Teppichdaten(4)
                {
                    Bez = "D1-" + nr, LfdNr = nr, NennstabrichtungGR = Hauptrichtung.XSI, Breite = 5000, Laenge = 300, HkoteGrundbew = 2950,
                    Stahlguetebez = "B500B", Placement = new Bewehrungsplatzierung(new Punkt3D(1000, 2000 * nr, 2950), 0, 1, 0, 1, 0, 0),
                };
                tecs.Add(Path.Combine(ordner, teppich.Bez + MelmeRen.Dateiendung));
                Assert.True(MelmeRen.Dateischreiben(teppich, Maschinendateiformat.TEC, bauteil, staebe, tecs[^1]).IsProblemlos());
            }

            var kontext = SynchronizationContext.Current;
            using (var dlg = new ExportIfcDlg())
            {
                dlg.Show();
                // The user asks for the combined model of the component as well.
                ((CheckBox)dlg.Controls.Find("bauteilIfcBox", true)[0]).Checked = true;
                Assert.Null(dlg.Exportieren(ordner, tecs));
            }
            SynchronizationContext.SetSynchronizationContext(kontext);

            // The summary estimate of the combined model holds the steel mass of its two carpets, each counted once.
            var gesamtmodell = File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(ordner, ExportIfcDlg.Zielunterordner, "All IFC BIM"), "*.ifc")));
            var massen = Regex.Matches(gesamtmodell, @"IFCQUANTITYWEIGHT\('([^']*)',\$,[^,]*,([^,]+),").Select(m => (Name: m.Groups[1].Value, Wert: double.Parse(m.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture))).ToList();
            var teppichmassen = massen.Where(m => m.Name == BamSprache.Uebersetzung(204, "Gesamtmasse") + " ").Select(m => m.Wert).ToList();
            Assert.Equal(2, teppichmassen.Count);
            Assert.Equal(teppichmassen.Sum(), massen.Single(m => m.Name == "MELMEREN " + BamSprache.Uebersetzung(795, "Masse") + " ").Wert, 0.02);
        }
        finally { Directory.Delete(ordner, true); }
    }
}
