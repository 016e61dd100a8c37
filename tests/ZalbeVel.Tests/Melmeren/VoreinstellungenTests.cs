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
            Assert.True(geschrieben.Dateischreiben(pfad).IsProblemlos());

            var gelesen = new BamVoreinstellungen();
            Assert.True(gelesen.Dateilesen(pfad).IsProblemlos());
            Assert.Equal(pfad, gelesen.Dateipfad);
            Assert.Equal(Builddaten.LibraryVersion.Zahl, gelesen.ZuletztgeleseneDateiversion);
            Assert.Equal(("Prüfer", (short)18300, 7800f, true), (gelesen.Bearbeiter, gelesen.BamMaschine.Laenge, gelesen.Stahldichte, gelesen.SchreibTEC));
            Assert.Equal(geschrieben.Stabdmsrn, gelesen.Stabdmsrn);
            Assert.Equal((geschrieben.Stahlguetebez, geschrieben.Firma1, geschrieben.AnzahlHelixwindung), (gelesen.Stahlguetebez, gelesen.Firma1, gelesen.AnzahlHelixwindung));
        }
        finally { File.Delete(pfad); }
    }
}
