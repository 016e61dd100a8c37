namespace Melmeren;

public static partial class Einheiten
{
    /// <summary>
    /// Faktor zu mm für einen Längeneinheitennamen, wie IFC ihn schreibt: SI-Einheit mit Vorsatz (MILLIMETRE, CENTIMETRE,
    /// DECIMETRE, METRE, KILOMETRE) oder umgerechnete Einheit (INCH, FOOT, YARD, MILE); Groß-/Kleinschreibung egal. 0 wenn unbekannt.
    /// </summary>
    public static double UmrechnungsfaktorZuMM(string einheitenname) => einheitenname?.ToUpperInvariant() switch
    {
        "MILLIMETRE" or "MILLIMETER" => 1,
        "CENTIMETRE" or "CENTIMETER" => 10,
        "DECIMETRE" or "DECIMETER" => 100,
        "METRE" or "METER" => 1000,
        "KILOMETRE" or "KILOMETER" => 1000000,
        "INCH" => FactorInToMm,
        "FOOT" => FactorFtToMm,
        "YARD" => 914.4,
        "MILE" => 1609344.0,
        _ => 0,
    };
}
