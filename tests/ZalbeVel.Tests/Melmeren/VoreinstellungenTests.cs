/*
 * Checks the presets file in both directions. A settings object with a few non-factory values is
 * written to a temporary file and read into a fresh object. The shipped factory-settings file is
 * read and compared with SetzeWerkseinstellungen. Both tests set up the program state first and
 * run serially in the Programmzustand collection.
 */
using Melmeren;
using Xunit;

namespace ZalbeVel.Tests.Melmeren;

[Collection(nameof(Programmzustand))]
public class VoreinstellungenTests
{
    [Fact]
    public void EinstellungenWerdenGeschriebenUndGleichGelesen()
    {
        Programmzustand.Herstellen();
        // The N-format GUID gives a name of bare hex digits, unique per run, with the presets
        // file's own extension.
        var pfad = Path.Combine(Path.GetTempPath(), $"zv-{Guid.NewGuid():N}{BamVoreinstellungen.Dateiendung}");
        // Dateischreiben writes to a given path only if the file is there already.
        File.WriteAllBytes(pfad, []);
        try
        {
            var geschrieben = new BamVoreinstellungen();
            geschrieben.SetzeWerkseinstellungen();
            geschrieben.Bearbeiter = "Prüfer";
            geschrieben.BamMaschine = new BamMaschinendaten(18300);
            geschrieben.Stahldichte = 7800;
            geschrieben.SchreibTEC = true;
            // Writes into the empty file created above.
            Assert.True(geschrieben.Dateischreiben(pfad).IsProblemlos());

            var gelesen = new BamVoreinstellungen();
            Assert.True(gelesen.Dateilesen(pfad).IsProblemlos());
            Assert.Equal(pfad, gelesen.Dateipfad);
            // The reader records the version it found, which must be the running library's number.
            Assert.Equal(Builddaten.LibraryVersion.Zahl, gelesen.ZuletztgeleseneDateiversion);
            Assert.Equal(("Prüfer", (short)18300, 7800f, true), (gelesen.Bearbeiter, gelesen.BamMaschine.Laenge, gelesen.Stahldichte, gelesen.SchreibTEC));
            // The file holds 15 diameters; the norm's 12 come back followed by zeros.
            Assert.Equal(BamVoreinstellungen.AnzahlStabdmsrn, gelesen.Stabdmsrn.Count);
            // Compares only the first as many diameters as the written list holds, whatever the
            // factory count is.
            Assert.Equal(geschrieben.Stabdmsrn, gelesen.Stabdmsrn.Take(geschrieben.Stabdmsrn.Count));
            Assert.All(gelesen.Stabdmsrn.Skip(geschrieben.Stabdmsrn.Count), d => Assert.Equal(0f, d));
            Assert.Equal((geschrieben.Stahlguetebez, geschrieben.Firma1, geschrieben.AnzahlHelixwindung), (gelesen.Stahlguetebez, gelesen.Firma1, gelesen.AnzahlHelixwindung));
        }
        finally { File.Delete(pfad); }
    }

    [Fact]
    public void MitgelieferteWerkseinstellungenWerdenGelesen()
    {
        Programmzustand.Herstellen();
        var gelesen = new BamVoreinstellungen();
        // Relies on the shipped presets file being present at the path GetDateipfad gives.
        Assert.True(gelesen.Dateilesen(BamVoreinstellungen.GetDateipfad()).IsProblemlos());
        var werk = new BamVoreinstellungen();
        werk.SetzeWerkseinstellungen();
        // Only these three texts are compared, so other factory values may differ from the file
        // without failing the test.
        Assert.Equal((werk.Stahlguetebez, werk.SpiralformBez, werk.Firma1), (gelesen.Stahlguetebez, gelesen.SpiralformBez, gelesen.Firma1));
    }
}
