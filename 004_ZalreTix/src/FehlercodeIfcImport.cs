using MelmerenLIB.Fehlerstack;

namespace ZalreTix;

/// <inheritdoc cref="FehlerIfcImport{TCode}"/>
public enum FehlercodeIfcImport
{
    /// <summary>
    /// Keiner is the zero value, so a default code means no error.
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
}
