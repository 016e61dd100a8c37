/*
 * Loads and saves the program's default settings file, which holds contact addresses, company
 * lines, spiral and roller-support values, steel data, the norm and a language number. Three
 * readers handle successive file layouts. DateiLiesVers11 reads the current binary layout and on
 * any exception falls back to DateiLiesVers10, which in turn falls back to the fixed-width text
 * reader DateiLiesVers9. Each reader sets Dateipfad first, fills the public fields in file order,
 * and calls SetDefaultWennVersionNichtAktuell once the stored version is known. If that prompt is
 * answered Yes, SetzeWerkseinstellungen resets the fields and Dateischreiben writes them in the
 * current layout to the standard path.
 */
namespace Melmeren;
using System.Collections.ObjectModel;
using System.Text;

/// <summary>
///     Diese Klasse enthält die Voreinstellungen von Melmeren, die in der gleichnamigen
///     Datei gespeichert sind.
/// </summary>
public sealed partial class BamVoreinstellungen {
    #region Felder

    /// <summary>Dateiendung ".vor".</summary>
    public const string Dateiendung = ".vor";
    /// <summary>Suchmuster für Voreinstellungsdateien ("*.vor").</summary>
    public const string Dateisuchmuster = "*" + Dateiendung;
    /// <summary>Dateiauswahlfilter für Voreinstellungsdateien ("VOR (*.vor)|*.vor").</summary>
    public const string Dateiauswahlfilter = "VOR (*" + Dateiendung + ")|*" + Dateiendung;
    /// <summary>Melmeren-Voreinstellungsdateiname.</summary>
    public const string Dateiname = "Melmeren" + Dateiendung;

    /// <summary>
    /// Address set that is read and written as a whole; each reader fills every index, and
    /// SetzeWerkseinstellungen replaces it with Baubeteiligtenkontaktinfo.Muster().
    /// </summary>
    public Baubeteiligtenkontaktinfo Addresses;
    public Rollenstuetzteil RollenstuetzteilTyp;

    /// <summary>Anzahl der Durchmesserfelder für Rollenstützen = 15.</summary>
    public const byte AnzahlStabdmsrn = 15;

    /// <summary>Name des Bearbeiters</summary>
    public string Bearbeiter;
    public string Firma1;
    public string Firma2;
    public string Logopfad;
    public bool SchreibTEC;
    public BamMaschinendaten BamMaschine = new();
    /// <summary>
    /// Defaults to the first character of Flaechenbew.StababstandVorzeichen; only DateiLiesVers11
    /// reads it back from a file.
    /// </summary>
    public char StababstandVorsilbe = Flaechenbew.StababstandVorzeichen[0];
    public float AnzahlHelixwindung = 2;

    /// <summary>
    /// Starts with the default suffix labels, and SetzeWerkseinstellungen recreates it the same
    /// way; Dateischreiben writes its indices 1 to 4.
    /// </summary>
    public Lagen<Zeichenfolge> BenutzerEinbaubezeichnungen = new(Teppichbezeichnung.DefaultSuffixEinbaulagenbezeichnung);
    public bool BenutzerTeppichEinbaubezIsPraefix;
    /// <summary>Automatische oder manuelle Stabzufuhr</summary>
    public bool ManuelleStabzuf;

    public Norm Norm;

    /// <summary>
    /// Language number; the readers log it together with the file version after a successful read.
    /// </summary>
    public short SprachNr;
    /// <summary>Dichte in [kg/m³]</summary>
    public float Stahldichte;
    /// <summary>Bezeichnung der Spirale</summary>
    public string SpiralformBez;
    public float SpiralStabdmsr;
    public short Spirallaenge;

    /// <summary>
    /// Allowed numbers of decimal places: 0 or 1 for quantity calculations, 0 to 3 for masses.
    /// </summary>
    public static (ReadOnlyCollection<byte> Mengenberechnungen, ReadOnlyCollection<byte> Massen) AnzahlNachkommastellen { get; } =
        (new([0, 1]), new([0, 1, 2, 3]));

    public string Stahlguetebez;
    /// <summary>
    /// DateiLiesVers11 reads each precision record as a byte numbering system followed by a double,
    /// and Dateischreiben writes it through Genauigkeitsdaten.DateiSchreiben;
    /// SetzeWerkseinstellungen resets both records to default.
    /// </summary>
    public Genauigkeitsdaten StababstandGenakt;
    public Genauigkeitsdaten LaengenmaszGenakt;

    #endregion




    #region Konstruktoren und Destruktor

    /// <summary>Legt eine neue Instanz dieser Klasse BamVoreinstellungen fest.</summary>
    public BamVoreinstellungen() {
        // Sets only the values that must not stay empty: an empty address set, 15 zero diameters
        // and a steel density of 7850 kg/m³. Exceptions are logged and shown but not rethrown, so
        // the caller still gets an instance even when setup failed.
        try {
            Addresses = new("");
            Stabdmsrn = Array.AsReadOnly(new float[AnzahlStabdmsrn]);
            Stahldichte = 7850;
            AppGlobals.MainManager.SchreibeLog("D", nameof(BamVoreinstellungen), "Constructor", DateTime.Now.ToString().AsSpan());
        }
        catch(Exception ex) {
            AppGlobals.MainManager.SchreibeLog("F", nameof(BamVoreinstellungen), "Constructor", ex.Message.AsSpan());
            User32.MessageBox.Show(nameof(BamVoreinstellungen) + " Constructor" + Environment.NewLine + ex.Message, AppGlobals.MainManager.Progdaten.Name.ToStr());
        }
    }

    /// <summary>
    /// Picks the reader from the version the caller expects; every reader starts from the empty
    /// addresses and the 15 zero diameters set here. Stahldichte is not set before reading, so the
    /// readers' own fallback to 7850 covers a missing file.
    /// </summary>
    public BamVoreinstellungen(string dateipfad, short dateiversionZuLesen) {
        try {
            Addresses = new("");
            Stabdmsrn = Array.AsReadOnly(new float[AnzahlStabdmsrn]);
            if(dateiversionZuLesen == 11) {
                DateiLiesVers11(dateipfad);
            }
            else if(dateiversionZuLesen == 10) {
                DateiLiesVers10(dateipfad);
            }
            else if(dateiversionZuLesen == 9) {
                DateiLiesVers9(dateipfad);
            }
            else {
                // Any version other than 9, 10 or 11 goes to Dateilesen.
                Dateilesen(dateipfad);
            }
        }
        catch(Exception ex) {
            // As in the default constructor, a failure is logged and shown, and the instance keeps
            // whatever fields were read before the exception.
            AppGlobals.MainManager.SchreibeLog("F", nameof(BamVoreinstellungen), "Constructor", ex.Message.AsSpan());
            User32.MessageBox.Show(nameof(BamVoreinstellungen) + " Constructor" + Environment.NewLine + ex.Message, AppGlobals.MainManager.Progdaten.Name.ToStr());
        }
    }

    #endregion




    #region Eigenschaften




    /// <summary>Datei-Pfad der geladenen Voreinstellung.</summary>
    public string Dateipfad {
        get;
        private set;
    }

    /// <summary>Werte für die Längenfelder für Rollenstützen in mm (15 Stück)</summary>
    public ReadOnlyCollection<float> Stabdmsrn {
        get;
        private set;
    }

    /// <summary>
    /// Version number of the last file read. DateiLiesVers11 takes it straight from the file. The
    /// older readers set it only when the stored text parses as a short; otherwise the previous
    /// value stays, which is 0 for a new instance. SetDefaultWennVersionNichtAktuell compares it
    /// with 11.
    /// </summary>
    public float ZuletztgeleseneDateiversion {
        get;
        private set;
    }
    #endregion




    #region Methoden

    /// <summary>Dateipfad, wie er sein sollte: "Benutzerordnerpfad (Anwendungsordner)\Melmeren.vor"</summary>
    public static string GetDateipfad() => Path.Combine(AppGlobals.Anwendungsordnerpfad, Dateiname);

    /// <summary>
    /// A stabdmsr of 0 or less means the stored spiral diameter is used. With SpiralStabdmsr = 12,
    /// Rollenstuetzkorb() builds a basket with diameter 12, while Rollenstuetzkorb(16) uses 16.
    /// Length and helix windings always come from Spirallaenge and AnzahlHelixwindung.
    /// </summary>
    public BamRollenstuetzteil Rollenstuetzkorb(float stabdmsr = 0) => new(new RebarDiameter(stabdmsr <= 0 ? SpiralStabdmsr : stabdmsr), new Zahlwertangabe<float>(Spirallaenge, true), AnzahlHelixwindung);

    /// <summary>Liest von einer Datei mit dem optionalen Dateinamen aus dem Parameter pfad Voreinstellungen Melmeren Version 9.</summary>
    /// <param name="pfad">Voller Datei-Pfad (optional)</param>
    /// <returns>Aufgabenbericht.Vollerfolgsbericht wenn keine Ausnahme</returns>
    public Aufgabenbericht DateiLiesVers9(string pfad = "") {
        // Starts as a full-success report. Only the exception path marks it as Ausnahmefehler; a
        // missing file just sets its text.
        var bericht = Aufgabenbericht.Vollerfolgsbericht;
        try {
            // A pfad that does not name an existing file, including the empty default, falls back
            // to the standard path from GetDateipfad.
            if(!File.Exists(pfad)) {
                Dateipfad = GetDateipfad();
            }
            else {
                Dateipfad = pfad;
            }
            if(File.Exists(Dateipfad)) {
                // The old layout is fixed-width text decoded with the system default encoding.
                // laufeInLaenge is the running character offset and must grow by exactly each
                // field's width, or every later field is read from the wrong place. A Substring
                // past the end of the text throws and leads to the catch block.
                var meintext = File.ReadAllText(Dateipfad, Encoding.Default);
                var bytes = new byte[0];
                int laufeInLaenge = 0;
                // Each address takes eight 60-character fields, 480 characters in all, so address
                // i starts at offset i × 480.
                for(var i = 0; i < Addresses.Length; i++) {
                    Addresses[i] = new("") { Name1 = meintext.Substring(laufeInLaenge, 60).Trim() };
                    laufeInLaenge += 60;
                    Addresses[i].Name2 = meintext.Substring(laufeInLaenge, 60).Trim();
                    laufeInLaenge += 60;
                    Addresses[i].Strasse = meintext.Substring(laufeInLaenge, 60).Trim();
                    laufeInLaenge += 60; //(PLZ Ort)
                    (Addresses[i].PLZ, Addresses[i].Ort) = Kontaktdaten.SplitPlzOrt(meintext.Substring(laufeInLaenge, 60).Trim(), ' ');
                    laufeInLaenge += 60;
                    Addresses[i].Land = meintext.Substring(laufeInLaenge, 60).Trim();
                    laufeInLaenge += 60;
                    Addresses[i].Telefon = meintext.Substring(laufeInLaenge, 60).Trim();
                    laufeInLaenge += 60;
                    Addresses[i].Fax = meintext.Substring(laufeInLaenge, 60).Trim();
                    laufeInLaenge += 60;
                    Addresses[i].Email = meintext.Substring(laufeInLaenge, 60).Trim();
                    laufeInLaenge += 60;
                }
                bytes = Encoding.Default.GetBytes(meintext.Substring(laufeInLaenge, 2).Trim());
                laufeInLaenge += 2;
                var nichtverwendet = BitConverter.ToInt16(bytes, 0);
                bytes = Encoding.Default.GetBytes(meintext.Substring(laufeInLaenge, 8).Trim());
                laufeInLaenge += 8;
                var nichtverwendet2 = BitConverter.ToDouble(bytes, 0);
                // The editor name field is 20 characters wide.
                Bearbeiter = meintext.Substring(laufeInLaenge, 20).Trim();
                laufeInLaenge += 20;
                var nichtverwendet3 = meintext.Substring(laufeInLaenge, 255).Trim();
                laufeInLaenge += 255;
                // Numeric fields are turned back into bytes with the default encoding and then
                // decoded by BitConverter. If Trim leaves fewer bytes than the conversion needs,
                // BitConverter throws and the catch block runs.
                bytes = Encoding.Default.GetBytes(meintext.Substring(laufeInLaenge, 2).Trim());
                laufeInLaenge += 2;
                // Logikstatus_.ToBinaryNum turns the stored flag into 0 or 1, which is then cast
                // to Rollenstuetzteil.
                RollenstuetzteilTyp = (Rollenstuetzteil)((byte)Logikstatus_.ToBinaryNum(BitConverter.ToBoolean((bytes), 0)));
                var werteEins = new float[AnzahlStabdmsrn];
                // Fifteen 2-character slots, each decoded as Int16 and stored as a float diameter.
                for(var i = 0; i < werteEins.Length; i++) {
                    bytes = Encoding.Default.GetBytes(meintext.Substring(laufeInLaenge, 2).Trim());
                    laufeInLaenge += 2;
                    werteEins[i] = BitConverter.ToInt16(bytes, 0);
                }
                Stabdmsrn = Array.AsReadOnly(werteEins);
                var werteZwei = new int[AnzahlStabdmsrn];
                for(var i = 0; i < werteZwei.Length; i++) {
                    bytes = Encoding.Default.GetBytes(meintext.Substring(laufeInLaenge, 4).Trim());
                    laufeInLaenge += 4;
                    werteZwei[i] = BitConverter.ToInt16(bytes, 0);
                }
                Firma1 = meintext.Substring(laufeInLaenge, 255).Trim();
                laufeInLaenge += 255;
                Firma2 = meintext.Substring(laufeInLaenge, 255).Trim();
                laufeInLaenge += 255;
                bytes = Encoding.Default.GetBytes(meintext.Substring(laufeInLaenge, 2).Trim());
                laufeInLaenge += 2;
                SchreibTEC = BitConverter.ToBoolean(bytes, 0);
                Logopfad = meintext.Substring(laufeInLaenge, 255).Trim();
                laufeInLaenge += 255;
                bytes = Encoding.Default.GetBytes(meintext.Substring(laufeInLaenge, 2).Trim());
                laufeInLaenge += 2;
                // For example, a stored 3 becomes Norm 2, while a stored 0 stays 0.
                Norm = (Norm)(byte)BitConverter.ToInt16(bytes, 0);
                if((byte)Norm > 0) {
                    Norm = (Norm)((byte)Norm - 1);
                }//im alten Dialog gab es "--Leerauswahl--"
                SpiralformBez = meintext.Substring(laufeInLaenge, 15).Trim();
                laufeInLaenge += 15;
                bytes = Encoding.Default.GetBytes(meintext.Substring(laufeInLaenge, 4).Trim());
                laufeInLaenge += 2;
                SpiralStabdmsr = BitConverter.ToInt16(bytes, 0);
                bytes = Encoding.Default.GetBytes(meintext.Substring(laufeInLaenge, 4).Trim());
                laufeInLaenge += 2;
                Spirallaenge = BitConverter.ToInt16(bytes, 0);
                bytes = Encoding.Default.GetBytes(meintext.Substring(laufeInLaenge, 4).Trim());
                laufeInLaenge += 2;
                SprachNr = BitConverter.ToInt16(bytes, 0);
                bytes = Encoding.Default.GetBytes(meintext.Substring(laufeInLaenge, 4).Trim());
                laufeInLaenge += 4;
                Stahldichte = BitConverter.ToSingle(bytes, 0);
                // All three readers normalise the density the same way: 0 or a negative value
                // becomes 7850, and a value below 10 is multiplied by 1000, so 7.85 becomes 7850.
                // Values of 10 or more are kept.
                if(Stahldichte <= 0) {
                    Stahldichte = 7850;
                }
                else if(Stahldichte < 10) {
                    Stahldichte *= 1000;
                }
                Stahlguetebez = meintext.Substring(laufeInLaenge, 10).Trim();
                laufeInLaenge += 10;
                var wandelDoubleToString = meintext.Substring(laufeInLaenge, 10).Trim();
                laufeInLaenge += 10;
                // The version is stored as text, so "9" gives 9; text that is not a short leaves
                // ZuletztgeleseneDateiversion unchanged.
                if(short.TryParse(wandelDoubleToString, out short zuletztgeleseneDateiversion)) {
                    ZuletztgeleseneDateiversion = zuletztgeleseneDateiversion;
                }
                // The check comes before the last two flags, so a Yes answer returns without
                // reading them. Dateischreiben() gets no path and therefore writes to the standard
                // path, not to pfad.
                if(SetDefaultWennVersionNichtAktuell(pfad, nameof(DateiLiesVers9)) == User32.MessageBoxResult.Yes) {
                    SetzeWerkseinstellungen();
                    return Dateischreiben();
                }
                bytes = Encoding.Default.GetBytes(meintext.Substring(laufeInLaenge, 2).Trim());
                laufeInLaenge += 2;
                BenutzerTeppichEinbaubezIsPraefix = BitConverter.ToBoolean(bytes, 0);
                bytes = Encoding.Default.GetBytes(meintext.Substring(laufeInLaenge, 2).Trim());
                laufeInLaenge += 2;
                ManuelleStabzuf = BitConverter.ToBoolean(bytes, 0);
                AppGlobals.MainManager.SchreibeLog("D", nameof(BamVoreinstellungen), nameof(DateiLiesVers9), (Dateipfad + " Version: " + ZuletztgeleseneDateiversion + " SprachNr=" + SprachNr).AsSpan());
            }
            else {
                // A missing file keeps the success status and only records the not-found text and
                // a log entry.
                bericht.Text = BamSprache.DateiNichtGefunden(" ");
                AppGlobals.MainManager.SchreibeLog("F", nameof(BamVoreinstellungen), nameof(DateiLiesVers9), (bericht.Text + Dateipfad + " Version: " + ZuletztgeleseneDateiversion).AsSpan());
            }
            // Covers the file-path constructor, where Stahldichte is still 0 when no file was
            // found.
            if(Stahldichte == 0) {
                Stahldichte = 7850;
            }
        }
        catch(Exception ex) {
            // Any read failure, including a file shorter than the layout, asks the user whether to
            // restore the factory defaults. On Yes they are written and Dateischreiben's report is
            // returned; on No the report is returned marked Ausnahmefehler with the exception
            // text.
            AppGlobals.MainManager.SchreibeLog("F", nameof(BamVoreinstellungen), nameof(DateiLiesVers9), (ex.Message + " Datei " + Dateipfad).AsSpan());
            bericht.Fall.Item1 = Angelegenheitstand.Ausnahmefehler;
            bericht.Text = ex.Message;
            if(User32.MessageBox.Show(BamSprache.Uebersetzung(1220), BamSprache.Uebersetzung(8), User32.MessageBoxButtons.YesNo, User32.MessageBoxIcon.Question) == User32.MessageBoxResult.Yes) {
                SetzeWerkseinstellungen();
                return Dateischreiben();

            }
        }
        return bericht;
    }

    /// <summary>
    ///     Liest von einer Datei mit dem optionalen Dateinamen aus dem Parameter pfad, ansonsten pfad =
    ///     Benutzerordnerpfad\Melmeren.vor Voreinstellungen für Melmeren.
    /// </summary>
    /// <param name="pfad">Voller Datei-Pfad (optional)</param>
    /// <returns>Aufgabenbericht.Vollerfolgsbericht wenn keine Ausnahme</returns>
    public Aufgabenbericht DateiLiesVers10(string pfad = "") {
        // Declared outside the try so that the catch block can close it before falling back.
        BinaryReader binRead = null;
        string meldungAusDatei = null;
        try {
            // Same path rule as in DateiLiesVers9: a pfad that is not an existing file is replaced
            // by GetDateipfad.
            Dateipfad = File.Exists(pfad) ? pfad : GetDateipfad();
            if(File.Exists(Dateipfad)) {
                // File.Open with only a mode opens the file for reading and writing without
                // sharing. The reader must therefore be closed before Dateischreiben or another
                // reader opens the same file.
                binRead = new(File.Open(Dateipfad, FileMode.Open));
                for(int i = 0; i < Addresses.Length; i++) {
                    Addresses[i] = new(binRead, float.NaN);
                }
                // Values in this layout that the settings no longer use are still read, so the
                // stream stays aligned with the fields that follow.
                binRead.ReadInt16();
                binRead.ReadInt32();
                Bearbeiter = binRead.ReadString().Trim();
                var nichtverwendet3 = binRead.ReadString().Trim();
                RollenstuetzteilTyp = binRead.ReadRollenaussteifung();
                var werteEins = new float[AnzahlStabdmsrn];
                // Diameters are stored as Int16 here and widened to float.
                for(var i = 0; i < werteEins.Length; i++) {
                    werteEins[i] = binRead.ReadInt16();
                }
                Stabdmsrn = Array.AsReadOnly(werteEins);
                // Fifteen Int32 values follow the diameters and are read only to advance the
                // position.
                for(var i = 0; i < AnzahlStabdmsrn; i++) {
                    binRead.ReadInt32();
                }
                Firma1 = binRead.ReadString().Trim();
                Firma2 = binRead.ReadString().Trim();
                SchreibTEC = binRead.ReadBoolean();
                Logopfad = binRead.ReadString().Trim();
                // Stored as Int16 and narrowed to byte before the cast; unlike in DateiLiesVers9,
                // no offset is subtracted.
                Norm = (Norm)(byte)binRead.ReadInt16();
                SpiralformBez = binRead.ReadString().Trim();
                SpiralStabdmsr = binRead.ReadInt16();
                Spirallaenge = binRead.ReadInt16();
                SprachNr = binRead.ReadInt16();
                Stahldichte = binRead.ReadSingle();
                if(Stahldichte <= 0) {
                    Stahldichte = 7850;
                }
                else if(Stahldichte < 10) {
                    Stahldichte *= 1000;
                }
                Stahlguetebez = binRead.ReadString().Trim();
                // The version is read as a string and parsed as a short; a failed parse leaves the
                // previous value.
                var wandelDoubleToString = binRead.ReadString().Trim();
                if(short.TryParse(wandelDoubleToString, out short byteZahlenkennung)) {
                    ZuletztgeleseneDateiversion = byteZahlenkennung;
                }
                // The check comes before the last two booleans, so a Yes answer skips them. The
                // reader is closed first because Dateischreiben may recreate the file that the
                // reader still holds open.
                if(SetDefaultWennVersionNichtAktuell(pfad, nameof(DateiLiesVers10)) == User32.MessageBoxResult.Yes) {
                    binRead.Close();
                    SetzeWerkseinstellungen();
                    return Dateischreiben();
                }
                BenutzerTeppichEinbaubezIsPraefix = binRead.ReadBoolean();
                ManuelleStabzuf = binRead.ReadBoolean();
                AppGlobals.MainManager.SchreibeLog("D", nameof(BamVoreinstellungen), nameof(DateiLiesVers10), (Dateipfad + " Version: " + ZuletztgeleseneDateiversion + " SprachNr=" + SprachNr).AsSpan());

                binRead.Close();
                return Aufgabenbericht.Vollerfolgsbericht;

            }

            // Reached only when no file exists at Dateipfad; the method then returns a Warnung
            // report instead of failing.
            meldungAusDatei = BamSprache.DateiNichtGefunden(" ");
            AppGlobals.MainManager.SchreibeLog("F", nameof(BamVoreinstellungen), nameof(DateiLiesVers10), (meldungAusDatei + Dateipfad + " Version: "
                + Zahlen_.ToStringEN(ZuletztgeleseneDateiversion)).AsSpan());
            if(Stahldichte == 0) {
                Stahldichte = 7850;
            }
        }
        catch(Exception ex) {
            AppGlobals.MainManager.SchreibeLog("F", nameof(BamVoreinstellungen), nameof(DateiLiesVers10), (ex.Message + " Datei " + Dateipfad).AsSpan());
            // After closing the reader, a read error falls back to the text layout through
            // DateiLiesVers9 with the original pfad, and its result is returned.
            binRead?.Close();
            return DateiLiesVers9(pfad);
        }
        // The not-found text is preferred; translated message 1667 with the path is used only if
        // that text is null.
        return new(Angelegenheitstand.Warnung, meldungAusDatei ?? BamSprache.Uebersetzung(1667, new Zeichenfolge(Dateipfad)), nameof(DateiLiesVers10));
    }

    /// <summary>Liest von einer Datei mit dem optionalen Dateinamen aus dem Parameter pfad Voreinstellungen für Melmeren.</summary>
    /// <param name="pfad">Voller Datei-Pfad (optional)</param>
    /// <returns>Aufgabenbericht.Vollerfolgsbericht wenn keine Ausnahme</returns>
    /// <remarks>Melmeren 11</remarks>
    public Aufgabenbericht DateiLiesVers11(string pfad = "") {
        // Uses the same close-before-fallback pattern as DateiLiesVers10.
        BinaryReader binRead = null;
        try {
            Dateipfad = File.Exists(pfad) ? pfad : GetDateipfad();
            if(File.Exists(Dateipfad)) {
                binRead = new(File.Open(Dateipfad, FileMode.Open));
                // The version comes first in this layout, so the user can be asked before any
                // other field is read; it is also passed to each address constructor.
                ZuletztgeleseneDateiversion = binRead.ReadSingle();
                if(SetDefaultWennVersionNichtAktuell(pfad, nameof(Dateilesen)) == User32.MessageBoxResult.Yes) {
                    binRead.Close();
                    SetzeWerkseinstellungen();
                    return Dateischreiben();
                }
                for(int i = 0; i < Addresses.Length; i++) {
                    Addresses[i] = new(binRead, ZuletztgeleseneDateiversion);
                }
                // Counterpart of Dateischreiben writing BamMaschine.Laenge; the Int16 value builds
                // a new machine data object.
                BamMaschine = new(binRead.ReadInt16());
                StababstandVorsilbe = binRead.ReadChar();
                Bearbeiter = binRead.ReadString();
                RollenstuetzteilTyp = binRead.ReadRollenaussteifung();
                var werteEins = new float[AnzahlStabdmsrn];
                // Unlike in version 10, the diameters are stored as Single.
                for(int i = 0; i < werteEins.Length; i++) {
                    werteEins[i] = binRead.ReadSingle();
                }
                Stabdmsrn = Array.AsReadOnly(werteEins);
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
                if(Stahldichte <= 0) {
                    Stahldichte = 7850;
                }
                else if(Stahldichte < 10) {
                    Stahldichte *= 1000;
                }
                Stahlguetebez = binRead.ReadString();
                BenutzerTeppichEinbaubezIsPraefix = binRead.ReadBoolean();
                ManuelleStabzuf = binRead.ReadBoolean();
                AnzahlHelixwindung = binRead.ReadSingle();
                // C# evaluates arguments from left to right, so the byte is read before the
                // double, matching the byte-then-double order of each precision record.
                StababstandGenakt = new((HexadezNumSys)binRead.ReadByte(), binRead.ReadDouble());
                LaengenmaszGenakt = new((HexadezNumSys)binRead.ReadByte(), binRead.ReadDouble());
                AppGlobals.MainManager.SchreibeLog("D", nameof(BamVoreinstellungen), nameof(Dateilesen), (Dateipfad + " Version: " + ZuletztgeleseneDateiversion + " SprachNr=" + SprachNr).AsSpan());

                binRead.Close();
                return Aufgabenbericht.Vollerfolgsbericht;

            }
            // Reached only when no file exists. It applies the density fallback and returns
            // Abbruchfehler, unlike the Warnung returned by DateiLiesVers10.
            if(Stahldichte == 0) {
                Stahldichte = 7850;
            }

            string meldungAusDatei = BamSprache.DateiNichtGefunden(" ");
            AppGlobals.MainManager.SchreibeLog("F", nameof(BamVoreinstellungen), nameof(Dateilesen), (meldungAusDatei + Dateipfad + " Version: " + ZuletztgeleseneDateiversion).AsSpan());
            return new(Angelegenheitstand.Abbruchfehler, meldungAusDatei, nameof(Dateilesen));
        }
        catch(Exception ex) {
            AppGlobals.MainManager.SchreibeLog("F", nameof(BamVoreinstellungen), nameof(Dateilesen), (ex.Message + " Datei " + Dateipfad).AsSpan());
            // The reader must be closed before the fallback, because DateiLiesVers10 reopens the
            // same file without sharing.
            binRead?.Close();
            return DateiLiesVers10(pfad);  //hier Aufruf der Vorgängerversion
        }
    }

    /// <summary>Schreibt die Voreinstellungen in eine Datei.</summary>
    /// <param name="dateipfad">Voller Datei-Name</param>
    /// <returns>Aufgabenbericht.Vollerfolgsbericht wenn keine Ausnahme</returns>
    public Aufgabenbericht Dateischreiben(string dateipfad = "") {
        // An empty path, or one that does not exist yet, is replaced by the standard path, so this
        // method writes to a caller's path only when that file already exists.
        if(string.IsNullOrEmpty(dateipfad) || !File.Exists(dateipfad)) {
            dateipfad = GetDateipfad();
        }
        using BinaryWriter binWrite = new(new FileStream(dateipfad, FileMode.Create));
        try {
            // The first value is the library version, which DateiLiesVers11 reads back as
            // ZuletztgeleseneDateiversion. The fields that follow, up to LaengenmaszGenakt, must
            // keep the order in which DateiLiesVers11 reads them.
            binWrite.Write(Builddaten.LibraryVersion);
            for(int i = 0; i < Addresses.Length; i++) {
                binWrite.Write(Addresses[i]);
            }
            binWrite.Write(BamMaschine.Laenge);
            binWrite.Write(StababstandVorsilbe);
            binWrite.Write(Bearbeiter);
            binWrite.Write(RollenstuetzteilTyp);
            // The readers take exactly AnzahlStabdmsrn diameters, so a shorter list (e.g. a norm's 12 after
            // SetzeWerkseinstellungen) is padded with zeros.
            for(int i = 0; i < AnzahlStabdmsrn; i++) {
                binWrite.Write(i < Stabdmsrn.Count ? Stabdmsrn[i] : 0f);
            }
            binWrite.Write(Firma1);
            binWrite.Write(Firma2);
            binWrite.Write(SchreibTEC);
            binWrite.Write(Logopfad);
            binWrite.Write(Norm);
            binWrite.Write(SpiralformBez);
            binWrite.Write(SpiralStabdmsr);
            binWrite.Write(Spirallaenge);
            binWrite.Write(SprachNr);
            binWrite.Write(Stahldichte);
            binWrite.Write(Stahlguetebez);
            binWrite.Write(BenutzerTeppichEinbaubezIsPraefix);
            binWrite.Write(ManuelleStabzuf);
            binWrite.Write(AnzahlHelixwindung);
            StababstandGenakt.DateiSchreiben(binWrite);
            LaengenmaszGenakt.DateiSchreiben(binWrite);
            // Writes the four user labels at indices 1 to 4.
            for(int i = 1; i < 5; i++) {
                binWrite.Write(BenutzerEinbaubezeichnungen[i]);
            }

        }
        catch(Exception ex) {
            // Errors are shown and logged, and Dateipfad keeps its old value because it is updated
            // only after a successful write.
            User32.MessageBox.Show(BamSprache.Fehler("") + " Dateischreiben" + Environment.NewLine + dateipfad);
            AppGlobals.MainManager.SchreibeLog("F", nameof(BamVoreinstellungen), nameof(Dateischreiben), (ex.Message + " Datei " + dateipfad).AsSpan());
            return new(Angelegenheitstand.Abbruchfehler, ex.Message, nameof(Dateischreiben));
        }
        Dateipfad = dateipfad;
        return Aufgabenbericht.Vollerfolgsbericht;
    }

    /// <summary>
    /// Falls back to "un" when Windowsmgr.Benutzername is null or empty.
    /// </summary>
    private static string Benutzername() => String_.ErsatzFallsNullOrEmpty(Windowsmgr.Benutzername, "un");

    /// <summary>
    /// Asks the user whether settings from a file older than version 11 should be replaced with
    /// factory defaults. It returns the Yes/No answer, or Ignore when the version is 11 or higher
    /// and nothing is shown. Callers reset and rewrite only on Yes.
    /// </summary>
    public User32.MessageBoxResult SetDefaultWennVersionNichtAktuell(string dateipfadBamVoreinstellung = "", [System.Diagnostics.CodeAnalysis.ConstantExpected] string aufrufer = "") {
        if(ZuletztgeleseneDateiversion < 11) {
            AppGlobals.MainManager.SchreibeLog("D", nameof(BamVoreinstellungen), aufrufer,
                (BamSprache.Uebersetzung(1778) + Environment.NewLine + "Pfad: " + dateipfadBamVoreinstellung).AsSpan());
            return User32.MessageBox.Show(BamSprache.Uebersetzung(1778) + Environment.NewLine + "Version "
                + Zahlen_.ToStringEN(ZuletztgeleseneDateiversion) + " ≠ " + AppGlobals.MainManager.EingabeObnoRioVersion + "."
                + Environment.NewLine + BamSprache.Uebersetzung(1220),
                BamSprache.Uebersetzung(8), User32.MessageBoxButtons.YesNo, User32.MessageBoxIcon.Question);
        }
        return User32.MessageBoxResult.Ignore;
    }
    /// <summary>
    /// Restores factory values, mostly taken from the sample addresses and a fresh Eurocode2
    /// instance (default steel name and diameters). ZuletztgeleseneDateiversion is set to 0 and
    /// both precision records to default. Dateipfad, the language number, norm, machine data, bar
    /// spacing prefix, SchreibTEC and ManuelleStabzuf keep their current values.
    /// </summary>
    public void SetzeWerkseinstellungen() {
        Bearbeiter = Benutzername();
        Addresses = Baubeteiligtenkontaktinfo.Muster();
        Firma1 = Addresses.Planner.Name1;
        Firma2 = Addresses.Planner.Name2;
        Logopfad = "";
        SpiralformBez = "Spiral";
        SpiralStabdmsr = 12;
        Spirallaenge = BamRollenstuetzteil.Stablaengenbereich.Ideal;
        RollenstuetzteilTyp = Rollenstuetzteil.SchweissHelikal;
        AnzahlHelixwindung = 2f;
        Eurocode2 eurocode2 = new();
        Stahldichte = 7850;
        Stahlguetebez = eurocode2.DefaultStahl.Bezeichnung;
        Stabdmsrn = Array.AsReadOnly((float[])RebarDiameter.DmsrnKopierenAus(eurocode2.Dmsrn, true, true));
        ZuletztgeleseneDateiversion = 0;
        StababstandGenakt = default;
        LaengenmaszGenakt = default;
        BenutzerEinbaubezeichnungen = new(Teppichbezeichnung.DefaultSuffixEinbaulagenbezeichnung);
        BenutzerTeppichEinbaubezIsPraefix = false;
    }

    #endregion

}
