namespace Melmeren;

/// <summary>
/// Planarten, die der Planer selbst zeichnet: Verlege-/Lieferplan (Rollout) oder Übersichtsplan.
/// </summary>
public enum BamBauplantyp : byte
{
    Verlege = 0, Lieferplan = Verlege, BAMBlock = Verlege,
    Overview = 1, AusRev = Overview, Wandmattenanschlagplan = Overview,
}

/// <summary>
/// Herkunft der Teppiche einer Lage: nur die erzeugten oder auch die Kopien der Zwillingslage.
/// </summary>
public enum Beschaffungsoption : byte
{
    NurErzeugnisteppiche = 0,
    Kopieren = 1, WarenkorbKopien = Kopieren,
}

/// <summary>
/// Was an einem Pfadort gemeint ist (Dateien, Ordner, der Zielordner selbst).
/// </summary>
[Flags]
public enum Pfadortsoptionen : byte
{
    Keine = 0,
    Datei = 1,
    Ordner = 2,
    Zielordnerpfad = 4,
}

public enum Uberrollbarkeit : byte
{
    NichtUberrollbar = 0,
    Uberrollbar = 1,
}

/// <summary>
/// Form des Rollenstützteils (Spirale) eines Bandes; binär als byte gespeichert.
/// </summary>
public enum Rollenstuetzteil : byte
{
    Ohne = 0,
    SchweissHelikal = 1,
}

/// <summary>
/// Form eines Trapezschenkels (Längsmax- bzw. Längsmin-Seite einer Stabgruppe).
/// </summary>
public enum TrapezSchenkelform : byte
{
    UseDefaultZuPruefendes = 0,
    Flach = 1,
    Schraeg = 2,
}

public static class Schenkelform
{
    /// <summary>Noch nicht ermittelte Schenkelform.</summary>
    public const TrapezSchenkelform Null = TrapezSchenkelform.UseDefaultZuPruefendes;
}
