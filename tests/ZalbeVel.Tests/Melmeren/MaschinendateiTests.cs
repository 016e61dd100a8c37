/*
 * Writes one carpet of three bars as a TEC machine file and reads it back. It then writes what the
 * TEC reader returned as a PXML file and reads that back. Both read results are checked against
 * the original inputs by the shared comparison. The program state is set up first, and the test
 * sits in the Programmzustand collection, so it never runs alongside other tests that change
 * BamGlo. The temporary folder is removed in the finally block even when an assertion fails.
 */
using System.Runtime.InteropServices;
using Melmeren;
using Xunit;

namespace ZalbeVel.Tests.Melmeren;

[Collection(nameof(Programmzustand))]
public class MaschinendateiTests
{
    [Fact]
    public void TeppichWirdAlsTecUndPxmlGeschriebenUndGleichGelesen()
    {
        // Must come before the PXML step, which reads BamGlo.Einstell.AnzahlHelixwindung.
        Programmzustand.Herstellen();
        // A fresh folder with the "zv-" prefix per run, so files of earlier runs cannot be read
        // back by mistake.
        var ordner = Directory.CreateTempSubdirectory("zv-").FullName;
        try
        {
            var bauteil = new BauteilDaten("Decke über EG", 240, "D1", MelmerenArten.Plate, new Baubeteiligtenkontaktinfo(""), "Prüfer") { HkoteOK = 3000 };
            var teppich = new Teppichdaten(4)
            {
                Bez = "D1-7", LfdNr = 7, NennstabrichtungGR = Hauptrichtung.XSI, Breite = 5000, Laenge = 300, HkoteGrundbew = 2950,
                Stahlguetebez = "B500B", Placement = new Bewehrungsplatzierung(new Punkt3D(1000, 2000, 2950), 0, 1, 0, 1, 0, 0),
            };
            // Three bars of 10, 12 and 12 mm, 150 apart, along the carpet.
            List<Stab3D> staebe = [
                new(10, new Linie3D(0, 0, 0, 5000, 0, 0), 1, laenge_Buffer: 5000),
                new(12, new Linie3D(0, 150, 0, 4500, 150, 0), 2, laenge_Buffer: 4500),
                new(12, new Linie3D(500, 300, 0, 5000, 300, 0), 2, laenge_Buffer: 4500)];

            // Both file names are the carpet's Bez plus the extension of each format, e.g. "D1-7"
            // plus the TEC extension.
            var tec = Path.Combine(ordner, teppich.Bez + MelmeRen.Dateiendung);
            Assert.True(MelmeRen.Dateischreiben(teppich, Maschinendateiformat.TEC, bauteil, staebe, tec).IsProblemlos());
            Assert.True(MelmeRen.Dateilesen(tec, out var tecStaebe, out var tecTeppich, out _, out var tecBauteil).IsProblemlos());
            Vergleichen(staebe, teppich, bauteil, tecStaebe, tecTeppich, tecBauteil);

            var pxml = Path.Combine(ordner, teppich.Bez + BamPXML.Dateiendung);
            Assert.True(BamPXML.DateiSchreibe(tecTeppich, tecBauteil, BamGlo.Einstell.AnzahlHelixwindung, CollectionsMarshal.AsSpan(tecStaebe),
                new Dateipfad(new Zeichenfolge(pxml), false)).IsProblemlos());
            Assert.True(BamPXML.Dateilesen(pxml, out var pxmlStaebe, out _, out var pxmlTeppich, out var pxmlBauteil).IsProblemlos());
            Vergleichen(staebe, teppich, bauteil, pxmlStaebe, pxmlTeppich, pxmlBauteil);
        }
        finally { Directory.Delete(ordner, true); }
    }

    /// <summary>
    /// Pairs bars by index, so each reader must return the bars in the order they were written;
    /// only diameter, start point and length buffer are compared per bar.
    /// </summary>
    static void Vergleichen(List<Stab3D> staebe, Teppichdaten teppich, BauteilDaten bauteil, List<Stab3D> gelesen, Teppichdaten teppichGelesen, BauteilDaten bauteilGelesen)
    {
        Assert.Equal(staebe.Count, gelesen.Count);
        for (int i = 0; i < staebe.Count; i++)
        {
            Assert.Equal(staebe[i].Dmsr, gelesen[i].Dmsr);
            Assert.Equal(staebe[i].Axis.P0, gelesen[i].Axis.P0);
            Assert.Equal(staebe[i].Laengenpuffer, gelesen[i].Laengenpuffer);
        }
        // Of the carpet only LfdNr and the placement origin are checked, of the component only its
        // thickness of 240.
        Assert.Equal(teppich.LfdNr, teppichGelesen.LfdNr);
        Assert.Equal(teppich.Placement.Ort, teppichGelesen.Placement.Ort);
        Assert.Equal(bauteil.Dicke, bauteilGelesen.Dicke);
    }
}
