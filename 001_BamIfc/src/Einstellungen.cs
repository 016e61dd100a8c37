using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Melmeren;

namespace BamIfc;

/// <summary>
/// The settings of the IFC export dialog, kept between runs in BamBIM.ini (lines Name=Wert) in the
/// user's application data folder.
/// </summary>
internal static class Einstellungen
{
    static readonly string Dateipfad = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MELMEREN", "BamBIM.ini");

    /// <summary>The language chosen in the dialog (a <see cref="Sprache"/>); -1: that of the program.</summary>
    internal static int Sprachindex = -1;
    /// <summary>The chosen machine file type, the index of the combo box (TEC, PXML).</summary>
    internal static int Maschinendateiindex;
    /// <summary>The colour of each bar diameter in the IFC model.</summary>
    internal static Stabdmsrfarbe<Color>[] Durchmesserfarben = BamFarben.StabdmsrFarben.AsSpan().ToArray();

    static Einstellungen()
    {
        if (!File.Exists(Dateipfad)) return;
        foreach (var zeile in File.ReadLines(Dateipfad))
        {
            var teile = zeile.Split('=', 2);
            if (teile.Length != 2 || !int.TryParse(teile[1], out var wert)) continue;
            if (teile[0] == nameof(Sprachindex)) Sprachindex = wert;
            else if (teile[0] == nameof(Maschinendateiindex)) Maschinendateiindex = wert;
            else if (teile[0].StartsWith("Farbe") && byte.TryParse(teile[0].AsSpan(5), out var mm))
                for (int i = 0; i < Durchmesserfarben.Length; i++)
                    if (Durchmesserfarben[i].StandardPair.IsoMM == mm)
                        Durchmesserfarben[i] = Durchmesserfarben[i] with { Farbe = Color.FromArgb(wert) };
        }
    }

    internal static void DateiSchreibe()
    {
        var zeilen = new List<string> { $"{nameof(Sprachindex)}={Sprachindex}", $"{nameof(Maschinendateiindex)}={Maschinendateiindex}" };
        foreach (var f in Durchmesserfarben)
            zeilen.Add($"Farbe{f.StandardPair.IsoMM}={f.Farbe.ToArgb()}");
        Directory.CreateDirectory(Path.GetDirectoryName(Dateipfad));
        File.WriteAllLines(Dateipfad, zeilen);
    }
}
