/*
 * Checks the pure number helpers: parsing, reducing and printing fractions, splitting lengths into
 * feet and inches, rounding and converting bar diameters, and unit names. None of these tests set
 * up the program state or join the serial collection.
 */
using Melmeren;
using Xunit;

namespace ZalbeVel.Tests.Zahlwerte;

public class ZahlwerteTests
{
    [Fact]
    public void BruchzahlenWerdenGelesenGekuerztUndGeschrieben()
    {
        // The mixed number 3 1/2 parses to the improper fraction 7/2.
        Assert.True(Bruchzahl.TryParse("3 1/2", out var gemischt));
        Assert.Equal(new Bruchzahl(7, 2), gemischt);
        // 6/16 is reduced by the common factor 2 to 3/8.
        Assert.True(Bruchzahl.TryParse("6/16", out var gekuerzt));
        Assert.Equal((3, 8), (gekuerzt.Zaehler, gekuerzt.Nenner));
        // A decimal comma is accepted: 0,25 becomes 1/4.
        Assert.True(Bruchzahl.TryParse("0,25", out var dezimal));
        Assert.Equal("1/4", dezimal.ToString());
        // A zero denominator and non-numeric text both make TryParse return false.
        Assert.False(Bruchzahl.TryParse("1/0", out _));
        Assert.False(Bruchzahl.TryParse("Zoll", out _));

        Assert.Equal("3 1/2", gemischt.BruchZuEchtemBruch().ToString());
        Assert.Equal("-2 3/8", new GemischteZahl(-2.375, 3).ToString());
        // 4.9996 rounds to a whole 5 rather than showing a fraction part.
        Assert.Equal("5", new GemischteZahl(4.9996, 3).ToString());
        Assert.Equal(new Bruchzahl(7, 2), new GemischteZahl(3.5).UmgewandeltImBruch());
    }

    [Fact]
    public void ZollWerdenInFussUndZollZerlegt()
    {
        // With false the value is in inches: 41.5 = 3 × 12 + 5.5, so 3 ft and 5 1/2.
        var (fuss, zoll) = GemischteZahl.ImperialLaengenwertkomponenten((41.5, false));
        Assert.Equal((3, "5 1/2"), (fuss, zoll.ToString()));

        // 2 3/4 ft = 2' 9"; Rundung auf einen ganzen Fuß wird übertragen.
        Assert.Equal((2, "9"), ToTuple(GemischteZahl.ImperialLaengenwertkomponenten((2.75, true))));
        // 11.9999 in rounds to 12 in, which carries into 1 ft 0.
        Assert.Equal((1, "0"), ToTuple(GemischteZahl.ImperialLaengenwertkomponenten((11.9999, false))));

        static (int, string) ToTuple((int Feet, GemischteZahl Zoll) t) => (t.Feet, t.Zoll.ToString());
    }

    [Fact]
    public void StabdurchmesserWerdenJeEinheitGerundetUndUmgerechnet()
    {
        // mm auf ganze mm (Stab #4 = 0.5" = 12.7 mm → 13), Zoll auf 3 Stellen.
        Assert.Equal(13f, Rundstahlmasz.Runden(0.5f * 25.4f));
        // 12 mm × 0.03937008 = 0.47244 in, kept to three places as 0.472; likewise 1.12835 becomes
        // 1.128.
        Assert.Equal(0.472f, Rundstahlmasz.Runden(12f * 0.03937008f));
        Assert.Equal(1.128f, Rundstahlmasz.Runden(1.12835f));

        Assert.True(Rundstahlmasz.TryParse("#4", out var stab4));
        Assert.Equal((0.5f, '#', "#4"), (stab4.Dmsr, stab4.Nennsymbol, stab4.ToString()));
        // The reverse format gives 12 mm for #4, not the exact 12.7, and 16 mm maps back to 0.625
        // in.
        Assert.Equal(12f, stab4.StandardformatUmgekehrt().Dmsr);
        Assert.Equal(0.625f, new Rundstahlmasz(16f).StandardformatUmgekehrt().Dmsr);
        Assert.True(Rundstahlmasz.TryParse("Ø 12,5", out var metrisch));
        Assert.Equal(12.5f, metrisch.Dmsr);
        // "#12" is rejected.
        Assert.False(Rundstahlmasz.TryParse("#12", out _));

        // 1 m Stab Ø12: π/4 · 144 mm² · 1000 mm · 7.85e-6 kg/mm³
        Assert.Equal(0.888, Rundstahlmasz.MasseKg(12, 1000), 3);
    }

    [Fact]
    public void LaengeneinheitenHeissenWieIhreSymbole()
    {
        // Mit Aliasnamen (Millimeter, Zoll, Fuss, Meter ...) muss ToString die Einheitenzeichen liefern.
        Assert.Equal("mm inch ft m km mi cm", string.Join(" ", new[] { LaengeneinheitStufe.mm, LaengeneinheitStufe.Zoll, LaengeneinheitStufe.Fuss, LaengeneinheitStufe.Meter, LaengeneinheitStufe.km, LaengeneinheitStufe.mi, LaengeneinheitStufe.cm }));
    }
}
