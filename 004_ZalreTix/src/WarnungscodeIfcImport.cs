/*
 * Defines the warning codes of the IFC import; the trailing members are aliases that add no values
 * of their own.
 */
namespace ZalreTix;

/// <inheritdoc cref="AllgemeinerWarnerIfcImport"/>
public enum WarnungscodeIfcImport
{
    /// <summary>
    /// Value 0, the default of an unset field, means no warning.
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
    /// <summary>
    /// Values follow declaration order, so inserting a code above here would shift every later
    /// value along with the aliases bound to it.
    /// </summary>
    StabdmsrStimmtMitBetonstahlkoerperNicht,

    // The names the program (002) uses for the codes above.
    Bauteil_nicht_im_Model = KeinBauteil,
    /// <summary>
    /// Because an alias equals its target, a switch cannot list both as separate case labels.
    /// </summary>
    SlabCountGreaterThanOne = MehrereBauteile,
    InvalidProjektName = FalschIfcProjektname,
    StraightProfileEliminated = GeradeEisenNichtImportiert,
    NoStraightProfileGirde = NichtGeradeStaebe,
    AngeledProfiles = SchraegStaebe,
    SomeGroups_NotIn_Slabobb = StabgruppenDraussen,
    MinStabachsabstandUnterschritten = FalschMinStababstand,
}
