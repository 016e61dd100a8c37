using System.IO;
using System.Runtime.InteropServices;

namespace Melmeren;

public static partial class SystempfadMgr
{
    /// <summary>
    /// Ein Name (Datei oder Ordner), der im Ordner noch nicht vorkommt: der Name selbst, wenn er frei ist, sonst die erste freie
    /// Kopie "Name - (2).ext", "Name - (3).ext" … (<see cref="Ortskopienname(ReadOnlySpan{char}, LaufendeNr{int}, ReadOnlySpan{char})"/>);
    /// <paramref name="defaultreturn"/>, wenn der Name leer ist oder kein freier Name bis <see cref="MaxOrtsnamenzeichenanzahl"/> Zeichen gefunden wird.
    /// </summary>
    public static string? OrtsnameAnpassenWennVorhandenIm(ReadOnlySpan<char> ordnerpfad, string ortsname, string? defaultreturn = null)
    {
        if (string.IsNullOrEmpty(ortsname)) return defaultreturn;
        string ordner = ordnerpfad.ToString();
        if (!Vorhanden(ortsname)) return ortsname;
        var basis = Path.GetFileNameWithoutExtension(ortsname.AsSpan());
        var endung = Path.GetExtension(ortsname.AsSpan());
        for (int nr = 2; nr < int.MaxValue; nr++)
        {
            var kopie = Ortskopienname(basis, new LaufendeNr<int>(nr), endung);
            if (kopie.Length > MaxOrtsnamenzeichenanzahl) break;
            if (!Vorhanden(kopie)) return kopie;
        }
        return defaultreturn;

        bool Vorhanden(string name) => Path.Exists(Path.Combine(ordner, name));
    }

    [LibraryImport("mpr.dll", EntryPoint = "WNetGetConnectionW", StringMarshalling = StringMarshalling.Utf16)]
    private static partial int WNetGetConnection(string lokalerName, [Out] char[] fernerName, ref int laenge);

    /// <summary>
    /// Der Pfad in UNC-Schreibweise (\\server\freigabe\...), wenn er auf einem verbundenen Netzlaufwerk liegt; sonst unverändert.
    /// </summary>
    public static ReadOnlySpan<char> UNCPath(ReadOnlySpan<char> pfad)
    {
        if (pfad.Length < 2 || pfad[1] != VolumeSeparator || !char.IsAsciiLetter(pfad[0])) return pfad;
        var puffer = new char[MaxOrtsnamenzeichenanzahl + 1];
        int laenge = puffer.Length;
        if (WNetGetConnection(pfad[..2].ToString(), puffer, ref laenge) != 0) return pfad;
        var freigabe = puffer.AsSpan(0, Array.IndexOf(puffer, '\0') is int ende and >= 0 ? ende : puffer.Length);
        return Combine(freigabe, pfad[2..].TrimStart(DirectorySeparator)).AsSpan();
    }
}
