namespace Melmeren;

public partial class Kontaktdaten
{
    /// <summary>
    /// Teilt "PLZ Ort" am ersten <paramref name="trenner"/> in Postleitzahl und Ort; ohne Trenner ist alles der Ort.
    /// </summary>
    /// <summary>"PLZ Ort" als Text, z. B. für Kopfzeilen.</summary>
    public string PLZ_Ort(char trenner) => PLZ_Ort(new char[(PLZ?.Length ?? 0) + (Ort?.Length ?? 0) + 1], trenner).ToString();

    public static (string plz, string ort) SplitPlzOrt(string plzOrt, char trenner = ' ')
    {
        plzOrt = plzOrt?.Trim() ?? "";
        int i = plzOrt.IndexOf(trenner);
        return i < 0 ? ("", plzOrt) : (plzOrt[..i], plzOrt[(i + 1)..].Trim());
    }
}
