/*
 * Loads the language file into the in-memory sentence table and lets the language be switched at
 * run time. The file is a run of fixed 12102-byte records; each record skips 102 bytes and decodes
 * the next 12000 bytes as 8-bit text, which a Satz constructor slices into 1000-character
 * translations. NeuLaden and the static constructor both set SprachNr and the selection count,
 * then call Dateilesen and then Initialisieren. That order matters because Initialisieren reads
 * Saetze through Uebersetzung.
 */
namespace Melmeren;

partial class BamSprache
{
    #region Methods    (3)

    private static void Dateilesen(string dateipfad, Sprache spracheindex, BinaryNumSys spracheindexbasis)
    {
        using FileStream fileStream = new(dateipfad, FileMode.Open, FileAccess.Read);
        var byteArray = new byte[fileStream.Length];
        // Integer division drops a trailing partial record, matching the loop bound below. For
        // example, a 24300-byte file yields 2 records.
        var anzSätze = fileStream.Length / 12102;
        FileStreamLength = fileStream.Length;
        var positionDerZuÜbersetzendenSprache = (int)spracheindex;
        UebersetzungszielsprachePos = positionDerZuÜbersetzendenSprache;
        QuaternaryNumSys realsprachanzahl = QuaternaryNumSys.N1;
        // With index base N0, a non-first language and a reduced selection, the target slot
        // becomes the selection count minus one. That is the last slot of the shortened
        // Uebersetzungen array.
        if (spracheindexbasis == BinaryNumSys.N0 && positionDerZuÜbersetzendenSprache>0
            && BamGlo.Einsatzmgr.SprachenAuswahlanzahl > QuaternaryNumSys.N1)
        {
            realsprachanzahl = BamGlo.Einsatzmgr.SprachenAuswahlanzahl;
            UebersetzungszielsprachePos = (int)BamGlo.Einsatzmgr.SprachenAuswahlanzahl - 1;
        }
        int arrayindex = 0;
        // Base 0 prepends an empty Satz so that file record k lands at array index k+1.
        if (spracheindexbasis == 0)
        {
            anzSätze++;
            Saetze = new Satz[anzSätze];
            Saetze[0] = new Satz(string.Empty);
            arrayindex++;
        }
        else
        {
            Saetze = new Satz[anzSätze];
        }

        int index2 = 0;
        var stringDecoder = String_._8BitCharacterSetsCompatibleWithASCII;
        for (long i = 0; i + 12102 <= fileStream.Length; i += 12102)
        {
            // The buffer spans the whole file and each record is read to its own offset, so
            // startindex below points into the record just read.
            _ = fileStream.Read(byteArray, (int)i, 12102);
            int startindex = index2 * 12102 + 102;
            // The selection count picks how many translations each Satz keeps. N2 keeps German
            // plus the chosen language, and N3 keeps the first realsprachanzahl slices. Any other
            // count keeps every language.
            Saetze[arrayindex] = BamGlo.Einsatzmgr.SprachenAuswahlanzahl switch
            {
                QuaternaryNumSys.N2 => new Satz(stringDecoder.GetString(byteArray, startindex, 12000), positionDerZuÜbersetzendenSprache)
            ,QuaternaryNumSys.N3 => new Satz(stringDecoder.GetString(byteArray, startindex, 12000), realsprachanzahl),
                _ => new Satz(stringDecoder.GetString(byteArray, startindex, 12000))
            };
            index2++;
            arrayindex++;
        }
    }
    /// <summary>
    /// The method always throws, with the constant's name as the message, so no caller continues
    /// past it.
    /// </summary>
    private static void FehlendeDateiMelden(string aufrufer) => throw new FileNotFoundException(nameof(Dateiname));
    /// <param name="sprache">Die nachträglich zu ändernde <see cref="Sprache"/>.</param>
    public static void NeuLaden(Sprache sprache)
    {
        var dateipfad = Dateipfad;
        if (!File.Exists(dateipfad))
        {
            FehlendeDateiMelden(nameof(NeuLaden));
            return;
        }
        BamGlo.Einsatzmgr.Sprach = sprache;
        SprachNr = (int)BamGlo.Einsatzmgr.Sprach;
        // Forcing N2 makes every reloaded Satz hold only German and the newly chosen language.
        BamGlo.Einsatzmgr.SprachenAuswahlanzahl = QuaternaryNumSys.N2;
        Dateilesen(dateipfad, BamGlo.Einsatzmgr.Sprach, BamGlo.Einsatzmgr.Sprachindexbasis);
		Initialisieren();
    }
    #endregion Methods
}
