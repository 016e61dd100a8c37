using GeometryGym.Ifc;

namespace BamExportIFC;

/// <summary>
/// Creates the IFC databases of the export and writes them as IFC files.
/// </summary>
public static class Dateischreiber
{
    /// <summary>
    /// An empty database in the given schema and model view, with <paramref name="organisation"/> as
    /// the author's organisation. <paramref name="radians"/>: angles in radians; the exported
    /// entities hold directions, not angles, so the file is the same either way.
    /// </summary>
    public static DatabaseIfc GenerateDatabase(ReleaseVersion schema, ModelView modellsicht, bool radians, string organisation)
        => new(schema, modellsicht) { Organization = organisation ?? "" };

    /// <summary>
    /// Writes the model of one machine file and, when there is one, the combined model of all files
    /// so far (rewritten after each file, so it is complete after the last).
    /// </summary>
    public static void WriteFile(DatabaseIfc einzelmodell, string dateipfad, DatabaseIfc gesamtmodell, string dateipfadGesamtmodell)
    {
        einzelmodell.WriteFile(dateipfad);
        if (gesamtmodell != null && !string.IsNullOrEmpty(dateipfadGesamtmodell))
            gesamtmodell.WriteFile(dateipfadGesamtmodell);
    }
}
