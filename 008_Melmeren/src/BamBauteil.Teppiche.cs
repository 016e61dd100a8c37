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
    // Felder und Sollstöße in die Feldachsen, in denen die Stäbe des Monoteppichs liegen; Teppiche und Gruppen danach ins GKS.
    var stoesse = Stoesse[iLage];
    Stoesse[iLage] = stoesse.Clone();
    // StoesseInLagenachsenDrehen dreht nur die Stöße, deren Feld es findet; die übrigen bleiben im GKS.
    var stossfelder = BamSollstoss.BFUmrissFamilien(iLage, Stoesse[iLage], Bewehrungsumrisse[iLage]);
    StoesseInLagenachsenDrehen(Stoesse[iLage], Bewehrungsumrisse[iLage], iLage);
    var lageachsenZurueck = AchsenMatrixGKSzuLSKS(iLage, 0).Kehrmatrix();
    for (int k = 0; k < stossfelder.Length; k++)
      if (!stossfelder[k].Ungueltig()) lageachsenZurueck.Transformiere2D(Stoesse[iLage][k].Stossstreckenzug);
    var insGKS = InFeldachsen(Bewehrungsumrisse[iLage], iLage);
    var nbb = NBB[iLage].Stabgruppen;
    int nbbVorher = nbb.Count;
    try
    {
      var teppiche = zerlegung.PlatteZerteilen(iLage, mono, teppichnummerVersatzzahl);
      foreach (var tep in teppiche)
      {
        Span<Punkt> ort = [tep.Ort];
        insGKS[tep.BFUmrFamilie].Transformiere2D(ort);
        tep.Ort = ort[0];
        foreach (var sg in tep.Stabgruppen) InsGKS(sg, in insGKS[tep.BFUmrFamilie]);
      }
      for (int j = nbbVorher; j < nbb.Count; j++) InsGKS(nbb[j], in insGKS[nbb[j].BFUmrFamilie]);
      problembenachrichtigung = zerlegung.Berichttext();
      return teppiche;
    }
    finally
    {
      for (int k = 0; k < insGKS.Length; k++) Bewehrungsumrisse[iLage][k].DrehenUm(insGKS[k], Punkt3D.Nullpt());
      Stoesse[iLage] = stoesse;
    }
  }

  /// <summary>
  /// Dreht die Feldfamilien in ihre Achsen, in denen die Stäbe der Lage wie bei X-Achse 0 liegen: mit <see cref="FamilienInLagenachsenDrehen"/> in das
  /// Lagensystem ihres Feldes, ohne die Drehung der Lage selbst (<see cref="AchsenMatrixGKSzuLSKS(int, float)"/> bei X-Achse 0).
  /// Liefert je Familie die Drehung zurück ins GKS.
  /// </summary>
  internal static Matrix4x4[] InFeldachsen(BamPolyfamilien<Bewehrungsfeld> familien, int iLage)
  {
    var lageachsen = AchsenMatrixGKSzuLSKS(iLage, 0);
    familien.DrehenUm(lageachsen.Kehrmatrix(), Punkt3D.Nullpt());
    Span<Matrix4x4> drehMatrizen = new Matrix4x4[familien.Count];
    FamilienInLagenachsenDrehen(familien, iLage, ref drehMatrizen);
    var insGKS = new Matrix4x4[familien.Count];
    for (int k = 0; k < insGKS.Length; k++) insGKS[k] = lageachsen * drehMatrizen[k].Kehrmatrix();
    return insGKS;
  }

  /// <summary>Dreht die Gruppe um den Ursprung aus den Feldachsen ins GKS: ihr Offset wird mitgedreht, ihre Querrichtung um den Drehwinkel.</summary>
  private static void InsGKS(BamStabgruppe sg, in Matrix4x4 insGKS)
  {
    Span<Punkt> offset = [sg.Offset];
    insGKS.Transformiere2D(offset);
    sg.Offset = offset[0];
    sg.QuerrichtungsInklination += insGKS.DrehwinkelAufEbeneXY();
  }
}
