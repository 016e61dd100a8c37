/*
 * Defines the error codes of the IFC import; the trailing members are aliases that reuse the
 * numeric values of earlier codes.
 */
namespace ZalreTix;

/// <inheritdoc cref="FehlerIfcImport{TCode}"/>
public enum FehlercodeIfcImport
{
    /// <summary>
    /// Value 0, the default of an unset field, means no error.
    /// </summary>
    Keiner,
    Dateipfad,
    Datei,
    Version,
    Einheitensystem,
    Projekt,
    MehrereBaustellen,
    MehrereGebäude,
    Plattenform,
    Stabdmsr,
    UnbekannteAusnahme,
    IFC_Import_kein_Geometry_Body,
    PolygonOverlap,
    IFC_Import_kein_IfcProduct,

    // The names the import (004) and the program (002) use for the codes above.
    IFC_Import_Datei_fehlt = Dateipfad,
    /// <summary>
    /// Both this and the next alias equal Version, so turning the value back into text may yield
    /// any of the three names.
    /// </summary>
    Schemanichterkannt = Version,
    IFC_Import_Version_nicht_supported = Version,
    Einheit = Einheitensystem,
    NichtIfcIo = Projekt,
    IFC_Import_kein_Projekt = Projekt,
    MehrereSites = MehrereBaustellen,
    IFC_Import_kein_Bauteil_Grundriss = Plattenform,
    IFC_Import_kein_Stabtyp_in_Stahlsorte = Stabdmsr,
}
