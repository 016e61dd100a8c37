using GeometryGym.Ifc;

namespace BamIfc;

internal static class ModellsichtMgr
{
    /// <summary>The model views the export offers for an IFC schema; the first is the one it needs.</summary>
    internal static ModelView[] Modellsichtenauswahl(ReleaseVersion schema)
        => schema >= ReleaseVersion.IFC4 ? [ModelView.Ifc4NotAssigned] : [ModelView.Ifc2x3NotAssigned];
}
