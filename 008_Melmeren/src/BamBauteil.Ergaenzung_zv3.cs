namespace Melmeren;

public sealed partial class BamBauteil
{
  /// <summary>Writes the component file to its own path (<see cref="Dateischreiben(string)"/> with none given).</summary>
  public bool WriteFile() => Dateischreiben(null);

  /// <summary>
  /// Reads the component file from its own path; false when there is none or it cannot be read. Only
  /// <see cref="Bool3states.Contra"/> skips the check of the project names.
  /// </summary>
  public bool ReadFile(Bool3states projektnamenPruefen = default)
    => File.Exists(Dateipfad()) && Dateilesen(Dateipfad(), projektnamenPruefen != Bool3states.Contra);

  /// <summary>Whether the component file exists.</summary>
  public bool FileExist() => File.Exists(Dateipfad());

  /// <summary>
  /// Splits the bar fields <paramref name="mono"/> of layer <paramref name="iLage"/> into elements, numbered from
  /// <paramref name="teppichnummerVersatzzahl"/> + 1; the elements of the cross layer already made give the lap zones.
  /// <paramref name="problembenachrichtigung"/> is the splitting's report, empty without one.
  /// </summary>
  public List<BamTeppich> GenTeppiche(int iLage, Stabfeldfamilien mono, int teppichnummerVersatzzahl, out string problembenachrichtigung)
  {
    var querordner = Lagenordnerpfad(BamLage.QuerRichtung(iLage));
    string[]? querdateien = iLage != BamLage.QuerRichtung(iLage) && Directory.Exists(querordner)
      ? Directory.GetFiles(querordner, BamTeppich.DateiSuchmuster) : null;
    if (querdateien is { Length: 0 }) querdateien = null;
    var zerlegung = new BamPlattenzerlegung(BamLage.IsETA(iLage), BamLage.Seite(iLage), querdateien);
    var teppiche = zerlegung.PlatteZerteilen(iLage, mono, teppichnummerVersatzzahl);
    problembenachrichtigung = zerlegung.Berichttext();
    return teppiche;
  }
}
