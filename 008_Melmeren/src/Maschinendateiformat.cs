namespace Melmeren;

/// <summary>
/// Formate der Maschinendateien und der übrigen Ausgabedateien.
/// </summary>
public enum Maschinendateiformat : byte
{
    TEC = 0, Tec = TEC, _tec = TEC, BAM = TEC,
    PXML = 1, Pxml = PXML, pxml = PXML,
    AUT = 3,
    XLSX = 4,
    XML = 5,
    UserDefinedFP5Path = 6,
    GeometriccodPath = 7,
}

public static class MaschinendateiformatExts
{
    /// <summary>"*" + Dateiendung des Formats, z. B. "*.tec".</summary>
    public static string Dateisuchmuster(this Maschinendateiformat format) => "*." + format.ToString().ToLowerInvariant();
}
