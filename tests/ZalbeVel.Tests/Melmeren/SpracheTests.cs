using Melmeren;
using Xunit;

namespace ZalbeVel.Tests.Melmeren;

[Collection(nameof(Programmzustand))]
public class SpracheTests
{
    const int Kopf = 102, Platz = 1000, Plaetze = 12, Saetze = 1910;

    [Fact]
    public void TextWirdNachNummerAusDemPlatzDerSpracheGelesen()
    {
        Programmzustand.Herstellen();
        var gesichert = File.ReadAllBytes(BamSprache.Dateipfad);
        try
        {
            // A language file as the program ships it (1910 records of a 102-byte head and one 1000-character slot per
            // language), with German, English and French texts in records 1001 and 1002.
            int satzlaenge = Kopf + Plaetze * Platz;
            var datei = new byte[Saetze * satzlaenge];
            for (int s = 0; s < Saetze; s++) Array.Fill(datei, (byte)' ', s * satzlaenge + Kopf, satzlaenge - Kopf);
            Schreiben(datei, satzlaenge, 1001, "Tür", "door", "porte");
            Schreiben(datei, satzlaenge, 1002, "# Stäbe", "# bars", "# barres");
            File.WriteAllBytes(BamSprache.Dateipfad, datei);

            BamSprache.NeuLaden(Sprache.ENG);
            Assert.Equal("door", BamSprache.Uebersetzung(1001));
            Assert.Equal("12 bars", BamSprache.Uebersetzung(1002, (Zeichenfolge)12));
            BamSprache.NeuLaden(Sprache.FRA);
            Assert.Equal("porte", BamSprache.Uebersetzung(1001));
            BamSprache.NeuLaden(Sprache.DEU);
            Assert.Equal("12 Stäbe", BamSprache.Uebersetzung(1002, (Zeichenfolge)12));
        }
        finally
        {
            File.WriteAllBytes(BamSprache.Dateipfad, gesichert);
            BamSprache.NeuLaden(Sprache.DEU);
        }
    }

    /// <summary>Record n (counted from 1, as the program numbers them) gets one text per language slot.</summary>
    static void Schreiben(byte[] datei, int satzlaenge, int nr, params string[] texte)
    {
        for (int i = 0; i < texte.Length; i++)
            String_._8BitCharacterSetsCompatibleWithASCII.GetBytes(texte[i]).CopyTo(datei, (nr - 1) * satzlaenge + Kopf + i * Platz);
    }
}
