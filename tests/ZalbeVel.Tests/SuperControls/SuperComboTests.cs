/*
 * Checks numeric SuperCombo input in a metric and an imperial project. Each test swaps
 * BamGlo.Projekt and restores the old project in finally, so later tests see it unchanged. The
 * shared field takes doubles with a factor of 25.4 from imperial to SI, a range of 50 to 457.2 in
 * millimetres and a default of 150 in Tag.
 */
using Melmeren;
using SuperControls;
using Xunit;
using ZalbeVel.Tests.Melmeren;

namespace ZalbeVel.Tests.Eingabefelder;

[Collection(nameof(Programmzustand))]
public class SuperComboTests
{
    public SuperComboTests() => Programmzustand.Herstellen();

    private static SuperCombo Stababstandsfeld() => new()
    {
        Input = InputTyp.Dbl, FactorImperialToSI = "25.4", NumericRange = "50;457.2", Tag = "150",
    };

    [Fact]
    public void MetrischeEingabeWirdGelesenUndGegenDenBereichGeprueft()
    {
        var altesProjekt = BamGlo.Projekt;
        BamGlo.Projekt = new BamProjekt(Bool3states.False);
        try
        {
            using var feld = Stababstandsfeld();
            feld.SText = "150";
            // 150 lies in range, 40 is below 50, and text that is not a number yields
            // FehlerrueckgabeNumeric.
            Assert.Equal((150d, false), (feld.GetDBL(), feld.EingabeIsFehlerhaft()));
            feld.SText = "40";
            Assert.True(feld.EingabeIsFehlerhaft());
            feld.SText = "abc";
            Assert.Equal(SuperCombo.FehlerrueckgabeNumeric, feld.GetDBL());
        }
        finally { BamGlo.Projekt = altesProjekt; }
    }

    [Fact]
    public void ImperialeEingabeWirdInZollGelesenUndDerVorgabewertUmgerechnet()
    {
        var altesProjekt = BamGlo.Projekt;
        BamGlo.Projekt = new BamProjekt(Bool3states.True);
        try
        {
            using var feld = Stababstandsfeld();
            // 1' 2" = 14 in = 355.6 mm, inside the range.
            feld.SText = "1' 2\"";
            // Bereich 50..457.2 mm gilt als 1.97..18 Zoll.
            Assert.Equal((14d, false), (feld.GetDBL(), feld.EingabeIsFehlerhaft()));
            feld.SText = "2'";
            // 2' = 24 in = 609.6 mm, above 457.2, so it is flagged.
            Assert.True(feld.EingabeIsFehlerhaft());

            // Leeres Feld: der Vorgabewert 150 mm aus Tag erscheint in Zoll.
            double zoll = SuperCombo.SetNumericComboDefault(feld, true, double.NaN);
            // 150 / 25.4 ≈ 5.906 in; the field's text is checked to one decimal only.
            Assert.Equal(150 / 25.4, zoll, 9);
            Assert.Equal(150 / 25.4, feld.GetDBL(), 1);
        }
        finally { BamGlo.Projekt = altesProjekt; }
    }
}
