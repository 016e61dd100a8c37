/*
 * Reads the settings file as a binary stream whose field order must match the writer exactly,
 * since nothing in the stream marks where one field ends and the next begins. A missing file is
 * logged and reported as an abort. A stored version that prompts a reset makes the method write
 * factory defaults instead of reading. Any exception hands the same path to the older reader.
 * Fields assigned before a failure keep their new values.
 */
namespace Melmeren;

public sealed partial class BamVoreinstellungen {
    /// <summary>Liest die Voreinstellungen im aktuellen Format, in der Reihenfolge von <see cref="Dateischreiben"/>.</summary>
    /// <param name="pfad">Voller Datei-Pfad (optional)</param>
    /// <returns>Aufgabenbericht.Vollerfolgsbericht wenn keine Ausnahme</returns>
    /// <remarks>Wie <see cref="DateiLiesVers11"/>, dazu am Ende die Einbaubezeichnungen der Lagen 1 bis 4.</remarks>
    public Aufgabenbericht Dateilesen(string pfad = "") {
        BinaryReader binRead = null;
        try {
            // An existing explicit path wins; otherwise the default path is used, and it is
            // checked again below.
            Dateipfad = File.Exists(pfad) ? pfad : GetDateipfad();
            if(!File.Exists(Dateipfad)) {
                // Density is set only while still zero, so a value already present survives a
                // missing file.
                if(Stahldichte == 0) {
                    Stahldichte = 7850;
                }
                string meldung = BamSprache.DateiNichtGefunden(" ");
                AppGlobals.MainManager.SchreibeLog("F", nameof(BamVoreinstellungen), nameof(Dateilesen), (meldung + Dateipfad).AsSpan());
                return new(Angelegenheitstand.Abbruchfehler, meldung, nameof(Dateilesen));
            }
            binRead = new(File.Open(Dateipfad, FileMode.Open, FileAccess.Read));
            // The version comes first because each address entry below is parsed according to it.
            ZuletztgeleseneDateiversion = binRead.ReadSingle();
            // On Yes the reader is closed before rewriting, and the result is the write's report,
            // not a read report.
            if(SetDefaultWennVersionNichtAktuell(pfad, nameof(Dateilesen)) == User32.MessageBoxResult.Yes) {
                binRead.Close();
                SetzeWerkseinstellungen();
                return Dateischreiben();
            }
            for(int i = 0; i < Addresses.Length; i++) {
                Addresses[i] = new(binRead, ZuletztgeleseneDateiversion);
            }
            BamMaschine = new(binRead.ReadInt16());
            StababstandVorsilbe = binRead.ReadChar();
            Bearbeiter = binRead.ReadString();
            RollenstuetzteilTyp = binRead.ReadRollenaussteifung();
            // The count comes from a constant, not from the file, so both sides must agree on it.
            var dmsrn = new float[AnzahlStabdmsrn];
            for(int i = 0; i < dmsrn.Length; i++) {
                dmsrn[i] = binRead.ReadSingle();
            }
            Stabdmsrn = Array.AsReadOnly(dmsrn);
            Firma1 = binRead.ReadString();
            Firma2 = binRead.ReadString();
            SchreibTEC = binRead.ReadBoolean();
            Logopfad = binRead.ReadString();
            Norm = binRead.ReadNorm();
            SpiralformBez = binRead.ReadString();
            SpiralStabdmsr = binRead.ReadSingle();
            Spirallaenge = binRead.ReadInt16();
            SprachNr = binRead.ReadInt16();
            Stahldichte = binRead.ReadSingle();
            Stahlguetebez = binRead.ReadString();
            BenutzerTeppichEinbaubezIsPraefix = binRead.ReadBoolean();
            ManuelleStabzuf = binRead.ReadBoolean();
            AnzahlHelixwindung = binRead.ReadSingle();
            // Each pair is a byte taken as the number system, followed by a double.
            StababstandGenakt = new((HexadezNumSys)binRead.ReadByte(), binRead.ReadDouble());
            LaengenmaszGenakt = new((HexadezNumSys)binRead.ReadByte(), binRead.ReadDouble());
            // Only slots 1 to 4 are read; slot 0 keeps its value.
            for(int i = 1; i < 5; i++) {
                BenutzerEinbaubezeichnungen[i] = binRead.ReadZeichenfolge();
            }
            binRead.Close();
            AppGlobals.MainManager.SchreibeLog("D", nameof(BamVoreinstellungen), nameof(Dateilesen), (Dateipfad + " Version: " + ZuletztgeleseneDateiversion + " SprachNr=" + SprachNr).AsSpan());
            return Aufgabenbericht.Vollerfolgsbericht;
        }
        catch(Exception ex) {
            // A truncated file surfaces here, since the reader throws at end of stream.
            AppGlobals.MainManager.SchreibeLog("F", nameof(BamVoreinstellungen), nameof(Dateilesen), (ex.Message + " Datei " + Dateipfad).AsSpan());
            binRead?.Close();
            // Wie bei den älteren Lesern folgt bei einem Fehler die Vorgängerversion.
            return DateiLiesVers11(pfad);
        }
    }
}
