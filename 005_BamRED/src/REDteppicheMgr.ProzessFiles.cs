using System;
using System.Collections.Generic;
using System.IO;

using Melmeren;

namespace BamRED;

public static partial class REDteppicheMgr
{
    /// <summary>
    /// Name part appended to the RED files (beside the source file name).
    /// </summary>
    const string REDdateinamensanhang = "-RED";

    /// <summary>
    /// Combines the carpets of the listed machine files: within each layer, in the order of their
    /// numbers, each carpet is added to the combined carpet before it as long as
    /// <see cref="CombineError"/> finds nothing against the pair within
    /// <paramref name="zulMaxTeppichmaszen"/>. Each combined carpet is written as RED file
    /// (<see cref="REDteppichenzug.WriteAsRed"/>) and set as <see cref="Maschinenateibezeichnung.REDpfad"/>
    /// of its component files; every pair tried and every RED file go into Combination_report.txt.
    /// </summary>
    /// <returns>false when the files could not be read or grouped.</returns>
    public static bool ProzessFiles(in Teppichmaszen zulMaxTeppichmaszen)
    {
        if (Teppichdateien == null || Teppichdateien.Count == 0)
            return false;
        NewIteration();
        if (!BuildElementList(true))
            return false;
        var lagengruppen = TeppicheNachLagenGruppieren();
        if (lagengruppen.IsEmpty)
            return false;

        string protokollpfad = ProtokollpfadErmitteln(Teppichdateien[0].Quellpfad, out string filerpath);
        using (var protokollant = new StreamWriter(protokollpfad))
        {
            MaximalmaszeProtokollieren(protokollant, in zulMaxTeppichmaszen);
            foreach (var lagengruppe in lagengruppen)
            {
                protokollant.WriteLine();
                protokollant.WriteLine($"Layer {lagengruppe.Key}:");
                REDteppichenzug inner = null;
                foreach (var kenner in lagengruppe.Mitglieder)
                {
                    var outher = GetTeppich(kenner);
                    if (inner == null)
                    {
                        inner = outher;
                        continue;
                    }
                    string fehler = CombineError(inner, outher, zulMaxTeppichmaszen.Laenge, zulMaxTeppichmaszen.RollenmasseProLaenge,
                                                 zulMaxTeppichmaszen.Stabanzahl, zulMaxTeppichmaszen.Anzahl);
                    protokollant.WriteLine($"{Komponentdateinamen(inner)} + {Komponentdateinamen(outher)}: {fehler ?? "combined"}");
                    if (fehler == null)
                        inner = CombineCarpets(inner, outher, filerpath);
                    else
                    {
                        REDdateiSchreiben(inner, protokollant);
                        inner = outher;
                    }
                }
                REDdateiSchreiben(inner, protokollant);
            }
        }
        File.Delete(filerpath);
        return true;
    }

    /// <summary>
    /// A combined carpet is written as RED file; its path and numbers go to the files of its
    /// components. A carpet left alone, or whose RED file could not be written, keeps its source file.
    /// </summary>
    static void REDdateiSchreiben(REDteppichenzug teppich, StreamWriter protokollant)
    {
        if (teppich == null || teppich.Komponentteppiche.Count == 0)
            return;
        string redpfad = teppich.WriteAsRed(REDdateinamensanhang);
        if (redpfad.Length == 0)
            return;
        string lfdnrn = teppich.KomponentteppicheLfdnrChSV();
        foreach (var dateibez in KomponentDateien(teppich))
        {
            dateibez.REDpfad = redpfad;
            dateibez.SetzeREDkomponentstatuskenner_Suffix($" [RED {lfdnrn}]");
        }
        protokollant.WriteLine($"RED file {redpfad}: {Komponentdateinamen(teppich)}");
    }

    /// <summary>
    /// The listed files whose carpets are the components of <paramref name="teppich"/> (the
    /// carpet itself when it has none), in the order of the components.
    /// </summary>
    static List<Maschinenateibezeichnung> KomponentDateien(REDteppichenzug teppich)
    {
        var dateien = new List<Maschinenateibezeichnung>();
        void Hinzufuegen(int lfdNr)
        {
            var kenner = new Teppicheinbaurangkenner(teppich.LageEinbaurangstelle, lfdNr);
            foreach (var dateibez in Teppichdateien)
                if (dateibez.Teppich != null && dateibez.Teppich.Entspricht(kenner))
                {
                    dateien.Add(dateibez);
                    return;
                }
        }
        if (teppich.Komponentteppiche.Count == 0)
            Hinzufuegen(teppich.LfdNr);
        foreach (var komponente in teppich.Komponentteppiche)
            Hinzufuegen(komponente.LfdNr);
        return dateien;
    }

    static string Komponentdateinamen(REDteppichenzug teppich)
        => string.Join(" + ", KomponentDateien(teppich).ConvertAll(d => $"{Path.GetFileName(d.Quellpfad)} (Nr {d.Teppich.LfdNr})"));
}
