using System.Runtime.InteropServices;

namespace Melmeren;

/// <summary>
/// Daten einer Bandstelle: Schaltzustand, Rollenstützkorb (Spirale) und der Bewehrungsquerschnitt, den das Band trägt.
/// Der Schaltzustand aller Bänder eines Teppichs steht als "1;0;1" (ChSV, eine Ziffer je Band) in den Teppichdaten.
/// </summary>
public class Bandstelledaten
{
    public Schaltzustand Schaltstatus = Schaltzustand.Ein;
    /// <summary>Bezeichnung der Bandstelle (laufende Nummer, siehe <see cref="LfdNrBezeichnungPool"/>).</summary>
    public string Name;
    /// <summary>Durchmesser des Rollenstützkorbs in mm.</summary>
    public short RollenstuetzkorbDmsr;
    /// <summary>Stablänge des Rollenstützteils in mm.</summary>
    public int RollenstuetzkorbStablaenge;
    /// <summary>Summe der Stabquerschnitte am Band in mm².</summary>
    public double BewQuerschnitteAmBand;

    /// <summary>Querschnitt des Stahlbandes: 0,8 mm × 19 mm.</summary>
    public const float Bandquerschnitt = 0.8f * 19f;

    public int RollenstuetzteilStablaenge(float windungszahl) => BamRollenstuetzteil.Stablaenge(RollenstuetzkorbDmsr, windungszahl);

    /// <summary>Masse eines Stahlbandes der Länge <paramref name="laengeMM"/> (Dichte 7850 kg/m³).</summary>
    public static double MasseKg(double laengeMM) => 7850d * laengeMM * Bandquerschnitt * 1e-9;
    /// <summary>Laufende Bandbezeichnungen "1" bis <paramref name="anzahl"/>.</summary>
    public static string[] LfdNrBezeichnungPool(int anzahl)
    {
        var pool = new string[Math.Max(0, anzahl)];
        for (int i = 0; i < pool.Length; i++) pool[i] = (i + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
        return pool;
    }

    public static short RollenstuetzkorbDmsrSelektor(Bandstelledaten band) => band.RollenstuetzkorbDmsr;
    public static int RollenstuetzkorbStablaengeSelektor(Bandstelledaten band) => band.RollenstuetzkorbStablaenge;
    public static double BewQuerschnitteAmBandSelektor(Bandstelledaten band) => band.BewQuerschnitteAmBand;
    public static void RollenstuetzkorbDmsrSetzer<T>(T band, short dmsr) where T : Bandstelledaten => band.RollenstuetzkorbDmsr = dmsr;

    /// <summary>
    /// Schaltzustände aller Bänder als durch ';' getrennte Ziffern ('1' aktiv, '0' stillgelegt).
    /// </summary>
    public static class Schaltungszustand
    {
        public const char Trenner = ';';
        public static int LaengeChSV(int bandanzahl) => bandanzahl <= 0 ? 0 : 2 * bandanzahl - 1;
        /// <summary>Zustandszeichen des Bandes <paramref name="i"/>; ohne Eintrag gilt es als aktiv ('1').</summary>
        public static char Status(Index i, string chsv)
        {
            int stelle = 2 * (int)i;
            return chsv is not null && stelle >= 0 && stelle < chsv.Length ? chsv[stelle] : '1';
        }
        public static bool IsStillgelegt(Index i, string chsv) => Status(i, chsv) == '0';
        /// <summary>Alle Bänder aktiv, so viele wie die längste Maschine haben kann.</summary>
        public static string ChSV_AlleAktiv() => ChSV_AlleAktiv(BamMaschinendaten.AllerMaxBandanzahl);
        public static string ChSV_AlleAktiv(int bandanzahl)
            => bandanzahl <= 0 ? "" : string.Join(Trenner, Enumerable.Repeat('1', bandanzahl));
        /// <summary>Gültig, wenn je Band genau eine Ziffer 0 oder 1 steht.</summary>
        public static bool ChSV_IsGueltig(string chsv, int bandanzahl)
        {
            if (chsv is null || chsv.Length != LaengeChSV(bandanzahl)) return false;
            for (int i = 0; i < chsv.Length; i++)
                if (i % 2 == 0 ? chsv[i] is not ('0' or '1') : chsv[i] != Trenner) return false;
            return true;
        }
        public static bool ChSV_IsGueltig(string chsv, double bandanzahl) => ChSV_IsGueltig(chsv, (int)bandanzahl);
        /// <summary>Ungültig ist ein leerer Text oder einer, der nicht aus 0/1 mit ';' dazwischen besteht.</summary>
        public static bool ChSV_Ungueltig(string chsv) => string.IsNullOrEmpty(chsv) || !ChSV_IsGueltig(chsv, (chsv.Length + 1) / 2);
    }
}

/// <summary>Band mit Geometrie: Länge und Schwerpunkt, dazu der Rollenstützkorb der Bandstelle.</summary>
public abstract class ABand : Bandstelledaten
{
    public abstract double Laenge();
    /// <summary>Schwerpunkt des Bandes im Koordinatensystem des Teppichs.</summary>
    public abstract Punkt OrthoSchwerpunkt();
    public double RollenstuetzteilMasseKg(float stabdmsr, float windungszahl) => Rundstahlmasz.MasseKg(stabdmsr, RollenstuetzteilStablaenge(windungszahl));
}

/// <summary>
/// Band einer PXML-Maschinendatei: Umriss aus vier Ecken (X relativ zur Bandachse bei <see cref="Offset"/>, Y längs des Teppichs).
/// </summary>
public class BandPXML : ABand
{
    /// <summary>Halbe Bandbreite (das Band ist 19 mm breit).</summary>
    public const short Halbbreite = 10;
    /// <summary>Lage der Bandachse quer zu den Stäben.</summary>
    public short Offset;
    public short X1, X2, X3, X4;
    public double Y1, Y2, Y3, Y4;

    public BandPXML() => SetzeX(-Halbbreite);
    /// <param name="anfang">Anfang der Bandachse (X = Offset, Y = Bandanfang).</param>
    public BandPXML(in Punkt anfang, double laenge, string name, double bewQuerschnitteAmBand)
    {
        Offset = (short)Math.Round(anfang.X);
        Y1 = Y4 = anfang.Y;
        Y2 = Y3 = anfang.Y + laenge;
        Name = name;
        BewQuerschnitteAmBand = bewQuerschnitteAmBand;
        SetzeX(-Halbbreite);
    }
    /// <summary>Die erste Seite des Umrisses liegt bei <paramref name="x"/>, die zweite spiegelbildlich dazu.</summary>
    public void SetzeX(short x) { X1 = X2 = x; X3 = X4 = (short)-x; }
    public override double Laenge() => Math.Abs(Y2 - Y1);
    public override Punkt OrthoSchwerpunkt() => new(Offset, (Y1 + Y2) / 2);
    public BandPXML Clone() => (BandPXML)MemberwiseClone();
}

/// <summary>Band im orthogonalen Teppichkoordinatensystem: die Bandachse quer zu den Stäben.</summary>
public class OrthoBand : ABand
{
    public OrthoLinie Axis;
    public OrthoBand(OrthoLinie axis, string name, double bewQuerschnitteAmBand)
    {
        Axis = axis;
        Name = name;
        BewQuerschnitteAmBand = bewQuerschnitteAmBand;
    }
    public override double Laenge() => Axis.Laenge();
    public override Punkt OrthoSchwerpunkt() => Axis.MitteLSKS();
}

/// <summary>Band mit beliebig liegender Achse (Gesamtkoordinaten).</summary>
public class Band : ABand
{
    public Linie Axis;
    public Band(in Linie axis, string name, double bewQuerschnitteAmBand)
    {
        Axis = axis;
        Name = name;
        BewQuerschnitteAmBand = bewQuerschnitteAmBand;
    }
    public override double Laenge() => Axis.Laenge();
    public override Punkt OrthoSchwerpunkt() => new((Axis.P0.X + Axis.P1.X) / 2, (Axis.P0.Y + Axis.P1.Y) / 2);
}

/// <summary>
/// Bänder mit den Bezeichnungen in der Reihenfolge der TEC-Datei (dort von der Gegenseite gezählt). Liegen sie noch in
/// PXML-Reihenfolge vor, werden die Bezeichnungen an Ort und Stelle umgekehrt; ein zweiter solcher Wrapper stellt sie wieder her.
/// </summary>
public readonly ref struct BaenderwrapperTEC
{
    public readonly Span<BandPXML> Baender;
    public BaenderwrapperTEC(Span<BandPXML> baender, bool bereitsInTecReihenfolge)
    {
        Baender = baender;
        if (!bereitsInTecReihenfolge) BezeichnungsreihenfolgeUmkehren(baender);
    }
    public int Length => Baender.Length;
    public BandPXML this[int i] => Baender[i];
    /// <summary>Kehrt die Reihenfolge der Bezeichnungen um; die Bänder selbst bleiben an ihrer Stelle.</summary>
    public static void BezeichnungsreihenfolgeUmkehren<T>(Span<T> baender) where T : Bandstelledaten
    {
        for (int i = 0, j = baender.Length - 1; i < j; i++, j--)
            (baender[i].Name, baender[j].Name) = (baender[j].Name, baender[i].Name);
    }
}

public static partial class BandExts
{
    /// <summary>Setzt die Stablänge der Rollenstützteile aller Bänder: die feste Angabe oder die aus Korbdurchmesser und Windungszahl.</summary>
    public static void SetzeRollenstuetzteilStablaengen<T>(this Span<T> baender, BamRollenstuetzteil grundlage) where T : Bandstelledaten
    {
        foreach (var band in baender)
            band.RollenstuetzkorbStablaenge = !grundlage.Stablaengenangabe.NachBerechnung && grundlage.Stablaengenangabe.Wert != 0
                ? (int)grundlage.Stablaengenangabe.Wert
                : band.RollenstuetzteilStablaenge(grundlage.Windungszahl);
    }
    public static void SetzeRollenstuetzteilStablaengen<T>(this List<T> baender, BamRollenstuetzteil grundlage) where T : Bandstelledaten
        => SetzeRollenstuetzteilStablaengen(CollectionsMarshal.AsSpan(baender), grundlage);
    /// <summary>
    /// Übernimmt den Schaltzustand der Bänder aus dem ChSV (ein ungültiger Text schaltet alle ein) und gibt den angepassten ChSV zurück.
    /// </summary>
    public static string StatusAnpassen<T>(this Span<T> baender, (string status, Maschinendateiformat format) bandstatus) where T : Bandstelledaten
    {
        var status = Bandstelledaten.Schaltungszustand.ChSV_IsGueltig(bandstatus.status, baender.Length)
            ? bandstatus.status : Bandstelledaten.Schaltungszustand.ChSV_AlleAktiv(baender.Length);
        baender.SetzeBandstatus(status);
        return status;
    }
}
