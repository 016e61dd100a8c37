using System.IO;
using Melmeren;

namespace SollaVik;

public partial class Etikettform
{
    /// <summary>
    /// The labels' PDF is named after the machine file and lies beside it (or beside its output
    /// path, once one is set). With <paramref name="createDirs" /> a missing folder is created.
    /// </summary>
    private static string Etikettendateipfad(IOPfadortsnamenkennung maschinendatei, bool createDirs)
    {
        string pfad = Path.ChangeExtension(maschinendatei.IOstatuspfad(out _), ".pdf");
        if (createDirs) Directory.CreateDirectory(Path.GetDirectoryName(pfad));
        return pfad;
    }
}
