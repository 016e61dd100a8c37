using Melmeren;
using MiviTro.Professional.vdObjects;

namespace ZalbeVel;

public static partial class VdDocumentExts
{
    /// <summary>
    /// True while the current drawing is saved: its file exists and it holds no unsaved changes. Only then does
    /// <see cref="Sicherungsmgr.SpeicherungBeiBedarfCAD"/> back up its folder.
    /// </summary>
    internal static bool Gesichert => Gl.Doc() is { } doc && !doc.IsModified && File.Exists(doc.FileName);

    /// <summary>
    /// Asks for a bar size out of the project's list (<see cref="Project.Stabdmsrn"/>): the bar number ('#') in imperial units,
    /// the diameter in mm ('Ø') otherwise. <paramref name="stabindex"/> is its place in that list, invalid for a size outside
    /// it; on cancel the size is <paramref name="defaultreturn"/>.
    /// </summary>
    public static Rundstahlmasz BenutzerStabdmsrangabe(this vdDocument doc, bool imperial, out Melmeren.Index stabindex, float defaultreturn = float.NaN)
    {
        stabindex = Melmeren.Index.DefaultUngueltig();
        Span<byte> bezeichnungen = new byte[Gl.AktuellesProjekt.Stabdmsrn.Count];
        Gl.AktuellesProjekt.RebarSizeLabelNumbers(out char symbol, ref bezeichnungen);
        var hinweis = $"[{symbol} {string.Join(", ", bezeichnungen.ToArray())}]";
        float eingabe = doc.GetBenutzerZahl<float>(hinweis, BamSprache.Uebersetzung(74, "Stabdurchmesser"), float.NaN);
        if (float.IsNaN(eingabe)) return new Rundstahlmasz(defaultreturn, symbol);
        int i = bezeichnungen.IndexOf((byte)eingabe);
        if (i >= 0 && bezeichnungen[i] == eingabe) stabindex = new Melmeren.Index(i);
        return new Rundstahlmasz(eingabe, symbol);
    }
}
