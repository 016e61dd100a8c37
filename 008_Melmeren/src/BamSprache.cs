/*
 * Holds the application's localized strings, read from a language file next to the program. The
 * static constructor stops with an exception if the file is missing. Otherwise it loads every
 * record into Saetze and then Initialisieren copies fixed sentence numbers into the cached
 * properties below. Until then those properties hold null, and NeuLaden rebuilds them after a
 * language change. Each Satz stores one sentence's translations in an array, and
 * UebersetzungszielsprachePos selects the entry that is returned.
 */
namespace Melmeren;

public static partial class BamSprache
{
    #region Satzdeklarationen

    public static string Eingabefehler { get; private set; } = null!;
    public static string Fehler_ { get; private set; } = null!;
    public static string Warnung_ { get; private set; } = null!;

    /// <summary><para>[<see cref="string"/>] Name</para></summary>
    public static string Name { get; private set; } = null!;
    /// <summary><para>[<see cref="string"/>] Stabgröße</para></summary>
    public static string Stabgroesse { get; private set; } = null!;
    public static string BitteWarten_Auslassungspunkte { get; private set; } = null!;
    public static string VorgangErfolgreichAbgeschlossen { get; private set; } = null!;
    public static string Nein { get; private set; } = null!;
    public static string Ja { get; private set; } = null!;
    /// <summary>
    /// Built from the current Nein and Ja on each access, so it follows a reload.
    /// </summary>
    public static string _0Nein_1Ja => "0 = " + Nein + ", 1 = " + Ja;
    public static string Page { get; private set; } = null!;
    /// <summary>
    /// Looked up on each call instead of being cached by Initialisieren.
    /// </summary>
    public static string Side() => Uebersetzung(1822);
    public static string Rolloutplan { get; private set; } = null!;
    public static string Uebersichtsplan { get; private set; } = null!;
    /// <summary>
    /// Every plan type other than Overview gets the rollout label.
    /// </summary>
    public static string Bamplan(BamBauplantyp typ) => typ != BamBauplantyp.Overview ? Rolloutplan : Uebersichtsplan;
    public static string Laenge { get; private set; } = null!;
    public static string _1x_Laenge { get; private set; } = null!;
    public static string Sigma_Laenge { get; private set; } = null!;
    /// <summary>
    /// Returns a message and a title for layer iLage. The title is sentence 224, the same text as
    /// Eingabefehler.
    /// </summary>
    internal static (string, string) RuettelgasseNichtAusreichend(int iLage)
    {
        float ruettelgasse = BamGlo.Bauteil.Grundbew.Ruettelgasse(iLage);
        string einheit = " mm: ";
        // In imperial projects the millimetre value is converted to inches and the unit label
        // changes to match.
        if (BamGlo.Projekt.Imperialeinheiten)
        {
            ruettelgasse *= Einheiten.FLT_FactorMmToIn;
            einheit = " in: ";
        }
        return ($"{BamLage.Seite_Bew_InRichtTxt(iLage, true)} {ruettelgasse}{einheit}{Uebersetzung(692)}", Uebersetzung(224));
    }
    public static string WaehlenSieDasObjekt { get; private set; } = null!;
    public static string Objektname_Pfeil_WaehlenSieDasObjekt(string objektname) => objektname + " → " + WaehlenSieDasObjekt;
    public static string WaehlenSieDieObjekte { get; private set; } = null!;
    public static string Objektname_Pfeil_WaehlenSieDieObjekte(string objektname) => objektname + " → " + WaehlenSieDieObjekte;
    /// <summary>
    /// Falls back to the given German text when German is selected or the translation is empty or
    /// fails.
    /// </summary>
    public static string KeinObjektAusgewaehlt() => Uebersetzung(1521, "Kein Objekt ausgewählt");
	/// <summary>
	/// A throw from FehlendeDateiMelden here makes every later access to the class fail with a
	/// type-initialization exception.
	/// </summary>
	static BamSprache()
    {
        if (!File.Exists(Dateipfad))
        {
            FehlendeDateiMelden(nameof(BamSprache));
            return;
        }
        // This matches NeuLaden: only German and the configured language are kept per sentence.
        BamGlo.Einsatzmgr.SprachenAuswahlanzahl = QuaternaryNumSys.N2;
        SprachNr = (int)BamGlo.Einsatzmgr.Sprach;
        Dateilesen(Dateipfad, BamGlo.Einsatzmgr.Sprach, BamGlo.Einsatzmgr.Sprachindexbasis);
        Initialisieren();
    }
    /// <summary>
    /// Sentence numbers are fixed positions in the file. Calls with a German default fall back to
    /// it, while calls without one depend on the index being present.
    /// </summary>
    private static void Initialisieren()
    {
            Eingabefehler = Uebersetzung(224);
            Fehler_ = Uebersetzung(227);
            Warnung_ = Uebersetzung(285);
                    Page = Uebersetzung(409);
                      Rolloutplan = Uebersetzung(450);
                      Uebersichtsplan = Uebersetzung(451);
                                  // The first category is a "-" entry ahead of the two translated
                                  // ones.
                                  Bewehrungsverlegungkategorien = ["-", Uebersetzung(849, "Grundbewehrung"), Uebersetzung(848, "Nichtgrundbewehrung")];
                                              Laenge = Uebersetzung(551);
                                                        // These are derived from Laenge, so they must stay
                                                        // after it.
                                                        _1x_Laenge = "1x " + Laenge;
                                                        Sigma_Laenge = "Σ " + Laenge;
        VorgangErfolgreichAbgeschlossen = Uebersetzung(1625, "Vorgang erfolgreich abgeschlossen");
		              BitteWarten_Auslassungspunkte = Uebersetzung(1549, "Bitte warten") + "...";
          Stabgroesse = Uebersetzung(87, "Stabgröße");
          Nein = Uebersetzung(1852);Ja = Uebersetzung(1853);
    WaehlenSieDasObjekt = Uebersetzung(248, "Wählen Sie das Objekt:");
    WaehlenSieDieObjekte = Uebersetzung(1121, "Wählen Sie die Objekte:");
	    Name = Uebersetzung(379, "Name");
    }
    #endregion Satzdeklarationen
    #region Fields
    public const char Platzhalter = '#';
    /// <summary>
    /// This name is combined with the application folder to form Dateipfad.
    /// </summary>
    public const string Dateiname = "bamteclang.ran";
    /// <summary>enthält den Dateipfad zur Sprachendatei</summary>
    public static string Dateipfad { get; } = SystempfadMgr.Combine(BamGlo.Anwendungsordnerpfad.AsSpan(), Dateiname.AsSpan());
    /// <summary>
    /// Stays at -1 until a load runs. A value of 0 makes the German defaults win in
    /// Uebersetzung(int, string).
    /// </summary>
    public static int SprachNr { get; private set; } = -1;
    /// <summary>
    /// Index into Satz.Uebersetzungen for the target language, set by Dateilesen.
    /// </summary>
    private static Index UebersetzungszielsprachePos;
    /// <summary>
    /// Byte length of the last loaded language file.
    /// </summary>
    public static long FileStreamLength { get; private set; }
    public static string[] Bewehrungsverlegungkategorien { get; private set; } = [];
    /// <summary>
    /// Every Sprache value. Its length is the number of 1000-character slices a full Satz reads.
    /// </summary>
    public static Sprache[] Sprachen { get; } = [ .. Enum_.GetValues<Sprache>()];
    /// <summary>Die Zeichenfolgen aus der Aufzählung <see cref="Sprache"/>.
    /// <para>DEU, ENG, FRA, ITA, ESP, POR, NLD, RUS, TUR, POL, FIN.</para></summary>
    public static string[] SprachenStr() => CollectionExts.Select_(Sprachen, Delegaten.ToStringF<Sprache>);
    #endregion Fields

    /// <summary>
    /// One sentence in several languages, with translations in fixed 1000-character slices of the
    /// decoded record.
    /// </summary>
    private sealed class Satz
    {
        internal Satz(string satzAlleSprache)
        {
            var sprachendreizahl = Sprachen.Length;
            Uebersetzungen = new string[sprachendreizahl];
            // An empty record still gets one empty string per language, so indexing never hits
            // null.
            if (String_.IsNullOrEmpty(satzAlleSprache))
            {
                for (int i = 0; i < sprachendreizahl; i++)
                {
                    Uebersetzungen[i] = String.Empty;
                }
                return;
            }
            for (int i = 0; i < sprachendreizahl; i++)
            {
                // Slice i starts at i*1000. For example, i = 2 covers characters 2000 to 2999,
                // with surrounding whitespace trimmed.
                Uebersetzungen[i] = satzAlleSprache.Substring(i * 1000, 1000).Trim();
            }
        }
        /// <summary>Jede Übersetzung hat 1000 Zeichen.</summary>
        internal Satz(string satzDeUndEineAndere, int realLangIndex)
        {
            if (satzDeUndEineAndere == string.Empty)
            {
                Uebersetzungen = [string.Empty, string.Empty];
                return;
            }
            // Keeps the first slice and the slice at realLangIndex. For example, realLangIndex 3
            // reads characters 3000 to 3999. The target is always at index 1.
            Uebersetzungen = [satzDeUndEineAndere[..1000].Trim(), satzDeUndEineAndere.Substring(1000 * realLangIndex, 1000).Trim()];
        }
        /// <summary>Jede Übersetzung hat 1000 Zeichen.</summary>
        /// <param name="sprachanzahl">Anzahl der Sprachen der vorhandenen Sätze</param>
        internal Satz(string satzDeEnUndEineAndere, QuaternaryNumSys sprachanzahl)
        {
            // Only the first sprachanzahl slices are kept, in file order.
            Uebersetzungen = new string[(int)sprachanzahl];
            if (String_.IsNullOrEmpty(satzDeEnUndEineAndere))
            {
                for (int i = 0; i < Uebersetzungen.Length; i++)
                {
					Uebersetzungen[i] = string.Empty;
                }
                return;
            }
            for (int i = 0; i < Uebersetzungen.Length; i++)
            {
                Uebersetzungen[i] = satzDeEnUndEineAndere.Substring(1000 * i, 1000).Trim();
            }
        }
        /// <param name="sprachanzahl">Anzahl der Sprachen der vorhandenen Sätze</param>
        internal Satz(QuaternaryNumSys sprachanzahl) => Uebersetzungen = new string[(int)sprachanzahl];
        /// <summary>
        /// The reference is readonly but the elements can be assigned. Satz(QuaternaryNumSys)
        /// leaves them all null.
        /// </summary>
        internal readonly string[] Uebersetzungen;
    }
    /// <summary>
    /// Null until Dateilesen fills it. Index 0 is the empty placeholder when the index base is 0.
    /// </summary>
    static Satz[] Saetze  = null!;
}
