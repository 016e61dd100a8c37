using System;
using System.IO;

namespace BamRED;

public partial class REDteppichenzug
{
    /// <summary>
    /// Folder of the RED files next to a source machine file: Red_TEC for .tec files, Red_PXML
    /// for .pxml files (see <see cref="Maschinendateikennung"/>).
    /// </summary>
    internal static string REDausgabeordnerpfad(string quellpfad, bool istTEC)
        => Path.Combine(Path.GetDirectoryName(quellpfad)!, istTEC ? "Red_TEC" : "Red_PXML");

    /// <summary>
    /// Path of the RED file of this carpet: in the RED folder beside its source file, named after
    /// the source file with <paramref name="stammdateinamensanhang"/> appended; the folder is
    /// created when missing.
    /// </summary>
    private string Maschinendateipfad(ReadOnlySpan<char> stammdateinamensanhang, bool forceTEC)
    {
        string ordner = Path.Combine(Path.GetDirectoryName(Quellmaschinendateipfad)!, Maschinendateikennung(forceTEC));
        Directory.CreateDirectory(ordner);
        string dateiendung = forceTEC || !Ispxml ? ".tec" : ".pxml";
        return Path.Combine(ordner, string.Concat(Path.GetFileNameWithoutExtension(Quellmaschinendateipfad.AsSpan()), stammdateinamensanhang, dateiendung));
    }
}
