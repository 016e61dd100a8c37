namespace ZalreTix;

/// <inheritdoc cref="AllgemeinerWarnerIfcImport"/>
public enum WarnungscodeIfcImport
{
    /// <summary>
    /// Keiner is the zero value, so a default code means no warning.
    /// </summary>
    Keiner,
    KeinBauteil,
    MehrereBauteile,
    BauteilDurchBboxErsetzt,
    FalschLochKontur,
    FalschIfcProjektname,
    GeradeEisenNichtImportiert,
    NichtGeradeStaebe,
    SchraegStaebe,
    StabgruppenDraussen,
    StabgruppenAusragend,
    FalschMinStababstand,
    IgnorierbarAusnahme,
    StabdmsrStimmtMitBetonstahlkoerperNicht,
}
