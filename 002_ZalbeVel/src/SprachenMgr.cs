/*
 * Supplies the UI texts used across the program and translates Windows Forms windows, toolbars and
 * context menus. Most members pass a numeric text id, often with a second string, to BamSprache
 * and return the result, sometimes joined with separators, suffixes or other texts. The
 * translation methods branch on PreSettings.Language and on a fromenglish flag. With fromenglish
 * set, texts go through a fixed English-to-German table used for VDraw dialog texts. Otherwise
 * they go through BamSprache lookups and fall back to the text passed in when the lookup yields an
 * empty string or throws. UebersetzeSymbolleisten keeps the language last applied to the toolbars
 * in the static field VorherigeSprache, and its next call reads that field.
 */
using Melmeren;
using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ZalbeVel;

public static partial class SprachenMgr
{
    #region BamBIM-Texte

    /// <summary>
    /// Auto-properties with an initializer, like this one, are looked up once when the class is
    /// initialized and keep that text for the rest of the run. The expression-bodied members below
    /// (=&gt; without { get; }) call BamSprache again on every access.
    /// </summary>
    internal static string Planerstellung { get; } = BamSprache.Uebersetzung(119, nameof(Planerstellung));

    internal static string AktuellerStand { get; } = BamSprache.Uebersetzung(1579, "Aktueller Stand");

    /// <summary>
    /// Joins two separate lookups with the separator b, so Planindex_Anmerkungen(" / ") puts " / "
    /// between the two texts instead of the default " &amp; ".
    /// </summary>
    internal static string Planindex_Anmerkungen(string b = " & ") => BamSprache.Uebersetzung(1211, "Planindex") + b + BamSprache.Uebersetzung(1580, "Anmerkungen");

    internal static string PlankopfstatuszeileAenderungsfrage() => BamSprache.Uebersetzung(1843, "Der Planstatus im Plankopf wird geändert. Möchten Sie die bisherige Information der Statuszeile sichern?");

    /// <summary>
    /// A fixed English constant that bypasses the lookup. Being const, its value is copied into
    /// every call site at compile time.
    /// </summary>
    internal const string Planlayout = "Plan layout";

    /// <summary>
    /// Static initializers run in the order they appear in this declaration, so AktuellerStand
    /// (above) is already set here. Moving this line above it would put an empty value in front of
    /// the colon. The result has two lines: the status part, then the question part after
    /// Environment.NewLine.
    /// </summary>
    internal static string MaszliniennichtaktualisierenstatusDeaktivierenfrage { get; } = $"{AktuellerStand}: {BamSprache.Uebersetzung(1645, "Maßlinien nicht aktualisieren")}{Environment.NewLine}{BamSprache.Uebersetzung(286, "Frage")}: {BamSprache.Uebersetzung(1552, "Deaktivieren")}?";

    /// <summary>
    /// Goes through this class's own Uebersetzung(int), not BamSprache directly, so an exception in
    /// the lookup yields an empty string instead of propagating. Overload resolution picks the
    /// one-parameter overload over the one with optional parameters.
    /// </summary>
    internal static string Referenz() => Uebersetzung(1795);

    internal static string DasZuVeraenderndeObjekt() => BamSprache.Uebersetzung(1794, "Das zu verändernde Objekt");

    internal static string PolylinieWaehlen() => BamSprache.Uebersetzung(1242, "Wählen Sie die Polylinie:");

    internal static string StabgruppeWaehlen() => BamSprache.Uebersetzung(1259, "Wählen Sie die Stabgruppe:");

    internal static string StabgruppenWaehlen() => BamSprache.Uebersetzung(261, "Wählen Sie die Stabgruppen:");

    internal static string WaehlenSieDasElement_ { get; } = BamSprache.Uebersetzung(1195, "Wählen Sie das Element:");

    /// <summary>
    /// Copies BamSprache's value once at class initialization, so a later change on the BamSprache
    /// side is not seen through this property.
    /// </summary>
    internal static string WaehlenSieDasObjekt { get; } = BamSprache.WaehlenSieDasObjekt;

    internal static string Objektname_Pfeil_WaehlenSieDasObjekt(string objektname) => BamSprache.Objektname_Pfeil_WaehlenSieDasObjekt(objektname);

    internal static string WaehlenSieDieObjekte { get; } = BamSprache.WaehlenSieDieObjekte;

    internal static string Objektname_Pfeil_WaehlenSieDieObjekte(string objektname) => BamSprache.Objektname_Pfeil_WaehlenSieDieObjekte(objektname);

    internal static string DasWarKeineStabgruppe_ { get; } = BamSprache.Uebersetzung(1260, "Das war keine Stabgruppe!");

    /// <summary>
    /// The suffix is appended with no separator, e.g. Weiter("...") puts "..." right after the
    /// looked-up word.
    /// </summary>
    internal static string Weiter(string suffix = "") => $"{BamSprache.Uebersetzung(788, "Weiter")}{suffix}";

    /// <summary>
    /// Expression-bodied, so each access reads BamSprache.BitteWarten_Auslassungspunkte again. This
    /// also means DatensicherungBitteWarten below does not depend on declaration order for it.
    /// </summary>
    internal static string BitteWarten_Auslassungspunkte => BamSprache.BitteWarten_Auslassungspunkte;

    internal static string DatensicherungBitteWarten { get; } = $"{BamSprache.Uebersetzung(1563, "Datensicherung")}: {BitteWarten_Auslassungspunkte}";

    internal static string Pos_Dot => BamSprache.Uebersetzung(638, "Pos.");

    internal static string Projekt() => BamSprache.Uebersetzung(333);

    /// <summary>
    /// The default true selects id 1406; passing false selects id 28, which Bauvorhabenstitel uses
    /// for its second element.
    /// </summary>
    internal static string Bauteil(bool abgekürzt = true) => BamSprache.Uebersetzung(abgekürzt ? 1406 : 28);

    internal static string ProjektNr { get; } = BamSprache.Uebersetzung(22, "Projekt-Nr.");

    internal static string Projektbezeichnung { get; } = BamSprache.Uebersetzung(23, nameof(Projektbezeichnung));

    internal static string BauteilNr { get; } = BamSprache.Uebersetzung(355, "Bauteil-Nr.");

    internal static string Bauteilbezeichnung { get; } = BamSprache.Uebersetzung(474, nameof(Bauteilbezeichnung));

    /// <summary>
    /// Returns two labels as a named tuple. Projektzweig joins ProjektNr and BamSprache.Name with "
    /// / " and ends in a colon. Bauteilzweig is the long form of Bauteil followed by a colon.
    /// </summary>
    internal static (string Projektzweig, string Bauteilzweig) Bauvorhabenstitel() => new($"{ProjektNr} / {BamSprache.Name}:", $"{Bauteil(false)}:");

    /// <summary>
    /// Only Bauaufsichtsebene.Projekt gets the project text. Every other value of the enum falls to
    /// the Bauteilordner text.
    /// </summary>
    internal static string Ordner(Bauaufsichtsebene e) => e == Bauaufsichtsebene.Projekt ? BamSprache.Uebersetzung(1458, "Projektordner") : BamSprache.Uebersetzung(131, "Bauteilordner");

    internal static string Verzeichnis_umbenennen() => BamSprache.Uebersetzung(1333, "Verzeichnis umbenennen");

    internal static string Verzeichnis_umbenennen(Bauaufsichtsebene e) => e == Bauaufsichtsebene.Projekt ? BamSprache.Uebersetzung(1401, "Projektverzeichnis umbenennen") : BamSprache.Uebersetzung(1174, "Bauteilverzeichnis umbenennen");

    internal static string Bewehrungsfeldumriss { get; } = BamSprache.Uebersetzung(922, nameof(Bewehrungsfeldumriss));

    internal static string Generierung { get; } = BamSprache.Uebersetzung(1614, nameof(Generierung));

    internal static string Lage { get; } = BamSprache.Uebersetzung(569, nameof(Lage));

    internal static string Bewehrungslage { get; } = BamSprache.Uebersetzung(89, nameof(Bewehrungslage));

    internal static string Bewehrungslagen { get; } = BamSprache.Uebersetzung(872, nameof(Bewehrungslagen));

    internal static string Lagenordner { get; } = BamSprache.Uebersetzung(1651, nameof(Lagenordner));

    internal static string Ausrollrichtung { get; } = BamSprache.Uebersetzung(188, nameof(Ausrollrichtung));

    internal static string Nichtgrundbewehrung { get; } = BamSprache.Uebersetzung(848, nameof(Nichtgrundbewehrung));

    internal static string Betonstahl { get; } = BamSprache.Uebersetzung(1688, nameof(Betonstahl));

    internal static string StahllisteFuer1MELMEREN_Element { get; } = BamSprache.Uebersetzung(332, "Stahlliste für 1 MELMEREN-Element");

    internal static string Stabgruppe { get; } = BamSprache.Uebersetzung(1270, nameof(Stabgruppe));

    internal static string Stabgruppen { get; } = BamSprache.Uebersetzung(440, nameof(Stabgruppen));

    /// <summary>
    /// Depends on Stabgruppe being initialized first, which holds because it is declared above. It
    /// adds one trailing space.
    /// </summary>
    internal static string Stabgruppe_Leerraum { get; } = $"{Stabgruppe} ";

    internal static string Zusatz { get; } = BamSprache.Uebersetzung(803);

    internal static string Zusatzbewehrung() => BamSprache.Uebersetzung(820);

    internal static string VerschiebenSieDieTabelle { get; } = $"{Environment.NewLine}{BamSprache.Uebersetzung(168, "Verschieben Sie die Tabelle:")}";

    internal static string Element_Nr { get; } = BamSprache.Uebersetzung(335, "Element-Nr.");

    internal static string Elementnummer { get; } = BamSprache.Uebersetzung(758, nameof(Elementnummer));

    internal static string Element { get; } = BamSprache.Uebersetzung(1441, nameof(Element));

    /// <summary>
    /// Depends on Element above being initialized first. The prefix is fixed and not translated.
    /// </summary>
    internal static string MELMEREN_Element { get; } = $"MELMEREN {Element}";

    internal static string MELMEREN_Elemente { get; } = BamSprache.Uebersetzung(716, "MELMEREN-Elemente");

    internal static string Spirale { get; } = BamSprache.Uebersetzung(857, nameof(Spirale));

    internal static string Band { get; } = BamSprache.Uebersetzung(191, nameof(Band));

    internal static string Baender { get; } = BamSprache.Uebersetzung(1007, "Bänder");

    /// <summary>
    /// ToUpper() without arguments uses the current culture's casing rules.
    /// </summary>
    internal static string FEHLER { get; } = BamSprache.Fehler_.ToUpper();

    internal static string Keinem { get; } = BamSprache.Uebersetzung(1578, nameof(Keinem));

    internal static string EsGibtKeineElementeAusrufzeichen() => BamSprache.Uebersetzung(265, "Es gibt keine Elemente!");

    internal static string InDieserPhaseIsDasObjektNichtAenderbar => BamSprache.Uebersetzung(1258, "In dieser Arbeitsphase ist das Objekt nicht änderbar!");

    internal static string PlanbereichKonnteNichtFestgestelltWerden_() => BamSprache.Uebersetzung(1119, "Planbereich konnte nicht festgestellt werden! Fügen Sie das Planlayout ein!");

    internal static string IFCladen { get; } = BamSprache.Uebersetzung(1515, "IFC laden");

    internal static string IFCDatenDieserLageIsLeer() => BamSprache.Uebersetzung(1743, "IFC Daten dieser Lage ist leer!");

    internal static string BewehrungslageKopieren { get; } = BamSprache.Uebersetzung(615, "Bewehrungslage kopieren");

    internal static string NeuplanungDerBewehrung { get; } = BamSprache.Uebersetzung(46);

    internal static string UmplanungDerBewehrung { get; } = BamSprache.Uebersetzung(47);

    internal static string VorgangErfolgreichAbgeschlossen { get; } = BamSprache.VorgangErfolgreichAbgeschlossen;

    /// <summary>
    /// Concatenates without a separator, so any space or punctuation must be included in anhang.
    /// </summary>
    internal static string VorgangErfolgreichAbgeschlossen_(string anhang) => VorgangErfolgreichAbgeschlossen + anhang;

    internal static string VorgangAbgeschlossen(string anhang = "") => $"{BamSprache.Uebersetzung(1629, "Vorgang abgeschlossen")}{anhang}";

    internal static string ElementladenAbschlusshinweis() => BamSprache.Uebersetzung(1628, "Die Elemente wurden aus den vorhandenen Dateien geladen. Prüfen Sie unbedingt, ob die Elemente produzierbar sind, in dem Sie sie unter manueller Nachbearbeitung aktualisieren.");

    /// <summary>
    /// Built only from fixed English text and the arguments, with no BamSprache lookup.
    /// FehlenderBlock("X") gives "Missing block X...".
    /// </summary>
    internal static string FehlenderBlock(string blockname, string anhang = "...") => $"Missing block {blockname}{anhang}";

    internal static string FalschesObjektAusgewaehlt(string anhang = "") => $"{BamSprache.Uebersetzung(1889, "Falsches Objekt ausgewählt")}{anhang}";

    internal static string KeinObjektAusgewaehlt() => BamSprache.KeinObjektAusgewaehlt();

    internal static string ObjektNichtGefunden() => BamSprache.Uebersetzung(1646, "Objekt nicht gefunden");

    /// <summary>
    /// Builds objektkenner + trenner + the looked-up text + anhangsatz. With ("Stab") this is
    /// "Stab: " followed by the text of id 1646.
    /// </summary>
    internal static string ObjektNichtGefunden(string objektkenner, string trenner = ": ", Nichts _ = default, string anhangsatz = "") => $"{objektkenner}{trenner}{ObjektNichtGefunden()}{anhangsatz}";

    /// <summary>
    /// With x = "A12" and the defaults, the result is "A12 " + looked-up text + "!".
    /// </summary>
    internal static string X_NichtgefundenBitteEingabeAndern(string x, string b = " ", string endzeichen = "!") => $"{x}{b}{BamSprache.Uebersetzung(616, "nicht gefunden. Bitte Eingabe ändern!")}{endzeichen}";

    internal static string UngueltigerWertAusrufzeichen { get; } = BamSprache.Uebersetzung(1180, "Ungültiger Wert!");

    internal static string Eingabefehler { get; } = BamSprache.Uebersetzung(224, nameof(Eingabefehler));

    /// <summary>
    /// Which overload runs is decided by T's constraints: binary integer types reach this one and
    /// floating-point types the one below. The two also differ in parameter count.
    /// </summary>
    public static string EingabewertMussZwischenMinUndMaxliegen_<T>(
        T min, T max, byte maxZeichenlaenge = 11)
        where T : IBinaryInteger<T>, IMinMaxValue<T>
    {
        // min goes in slot 0 and max in slot 1 of a two-element inline buffer, which is passed
        // with message id 619 as the values to format.
        InlineArray2<T> zulaessigerBereich = default;
        zulaessigerBereich[0] = min;
        zulaessigerBereich[1] = max;

        // Integers get an empty format specifier, invariant culture and a length limit of
        // maxZeichenlaenge characters, 11 by default. The struct is held in a local because it is
        // passed by ref.
        var formatierdaten = new Zahlzeichenformatierdaten(default(ReadOnlySpan<char>), BamGlo.InvariantCulture, maxZeichenlaenge);
        return BamSprache.Uebersetzung<T>(619,
            zulaessigerBereich,
            ref formatierdaten);
    }

    public static string EingabewertMussZwischenMinUndMaxliegen_<T>(
        T min, T max, byte nachkommastellenanzahl = 3,
        byte maxZeichenlaenge = 36)
        where T : IFloatingPoint<T>, IMinMaxValue<T>
    {
        InlineArray2<T> zulaessigerBereich = default;
        zulaessigerBereich[0] = min;
        zulaessigerBereich[1] = max;

        // The number of decimal places selects the entry of NachkommastellenSpezifizierer used as
        // format specifier, 3 by default. Floating-point values get a wider default length limit
        // of 36.
        var formatierdaten = new Zahlzeichenformatierdaten(Zahlzeichenformatierdaten.NachkommastellenSpezifizierer[nachkommastellenanzahl].AsSpan(), BamGlo.InvariantCulture, maxZeichenlaenge);
        return BamSprache.Uebersetzung<T>(619,
            zulaessigerBereich,
            ref formatierdaten);
    }

    internal static string EsSindFehlerEntdecktWorden_usw { get; } = BamSprache.Uebersetzung(269, "Es sind Fehler entdeckt worden. Diese müssen unbedingt korrigiert werden!");

    internal static string ZeichnenSieZuerstDenGrundriss(string anhang = "!") => $"{BamSprache.Uebersetzung(253, "Zeichnen Sie zuerst den Grundriss")}{anhang}";

    internal static string StaebefeldGenLieferteKeinenStab() => BamSprache.Uebersetzung(1118, "Stäbefeld Generierung lieferte keinen Stab.");

    internal static string Sollstoss() => BamSprache.Uebersetzung(176, "Sollstoß");

    internal static string Stosseingabe() => BamSprache.Uebersetzung(959, "Stoßeingabe");

    internal static string ErsterPunkt_ { get; } = BamSprache.Uebersetzung(1090);

    internal static string ZweiterPunkt { get; } = BamSprache.Uebersetzung(1125);

    internal static string Endpunkt_ { get; } = BamSprache.Uebersetzung(1091, "Endpunkt:");

    internal static string Entfernung { get; } = BamSprache.Uebersetzung(1217, nameof(Entfernung));

    internal static string Laenge { get; } = BamSprache.Uebersetzung(551, "Länge");

    internal static string Masse { get; } = BamSprache.Uebersetzung(795, nameof(Masse));

    internal static string Massen { get; } = BamSprache.Uebersetzung(561, nameof(Massen));

    internal static string Bewehrungsmassen { get; } = BamSprache.Uebersetzung(1110, nameof(Bewehrungsmassen));

    internal static string MELMEREN_Element_Massen { get; } = BamSprache.Uebersetzung(1105, "MELMEREN-Element-Massen");

    internal static string Lasttraverse { get; } = BamSprache.Uebersetzung(1366, nameof(Lasttraverse));

    /// <summary>
    /// Removes every hyphen from the looked-up text, so a result of "Gesamt-" becomes "Gesamt".
    /// </summary>
    internal static string Gesamt { get; } = BamSprache.Uebersetzung(354, "Gesamt-").Replace("-", "");

    internal static string Summe { get; } = BamSprache.Uebersetzung(564, nameof(Summe));

    internal static string Maschinendatei { get; } = BamSprache.Uebersetzung(30, nameof(Maschinendatei));

    internal static string ManuelleNachbearbeitung { get; } = BamSprache.Uebersetzung(1183, "Manuelle Nachbearbeitung");

    internal static string Datensicherung { get; } = BamSprache.Uebersetzung(1563, nameof(Datensicherung));

    /// <summary>
    /// Wraps the single placeholder in a one-element ReadOnlySpan created over the in argument, so
    /// no array is allocated. anhang is appended after the translated text.
    /// </summary>
    internal static string _anAlleLagenUebertragen(Zeichenfolge anPlatzhalter, ReadOnlySpan<char> anhang) => $"{BamSprache.Uebersetzung(1855, new ReadOnlySpan<Zeichenfolge>(in anPlatzhalter))}{anhang}";

    internal static string _0Nein_1Ja => BamSprache._0Nein_1Ja;

    /// <summary>
    /// Needs WaehlenSieDasElement_ to be initialized earlier in this declaration, which it is.
    /// _0Nein_1Ja is expression-bodied and read at this point.
    /// </summary>
    internal static string OptionBandlayoutbeibehalten_WaehlenSieDasElement_ { get; } = $"[{BamSprache.Uebersetzung(1551, "Option")} → {BamSprache.Uebersetzung(1874, "Bandlayout beibehalten")}? {_0Nein_1Ja}], {WaehlenSieDasElement_}";

    /// <summary>
    /// Maps three Bamlayerkenner values to their plan names. Any other value returns defaultreturn,
    /// which is empty by default.
    /// </summary>
    internal static string BamPlanartname(Bamlayerkenner plan, string defaultreturn = "")
    {
        if (plan == Bamlayerkenner.RollOut) return BamSprache.Rolloutplan;
        if (plan == Bamlayerkenner.Overview) return BamSprache.Uebersichtsplan;
        if (plan == Bamlayerkenner.Production) return BamSprache.Uebersetzung(449, "Fertigungsplan");
        return defaultreturn;
    }

    internal static string Vormontageplan { get; } = BamSprache.Uebersetzung(1898, nameof(Vormontageplan));

    #endregion

    /// <summary>
    /// Filled through a collection initializer, which calls Add for each entry, so a duplicate key
    /// would throw during class initialization. The frozen copy uses the default ordinal string
    /// comparison, so "Id" and "id" need separate entries.
    /// </summary>
    [SuppressMessage("Style", "IDE0300")]
    private static readonly FrozenDictionary<string, string> VDrawDlgWoerterverzeichnisEN_DE = new Dictionary<string, string>
        {
            { "Points Editor"                                 , "Punkte editieren" },
            { "Table"                                         , "Tabelle" },
            { "Id"                                            , "Nr" },
            { "id"                                            , "Nr" },
            { "Bulge:"                                        , "Biegung" },
            { "Bulge"                                         , "Biegung" },
            { "Close"                                         , "OK" },
            { "Cancel and Exit"                               , "Teil" },
            { "Layer Properties Manager"                      , "Layer Eigenschaften Manager" },
            { "On"                                            , "Ein" },
            { "Freeze"                                        , "Frieren" },
            { "Lock"                                          , "Sperre" },
            { "Color"                                         , "Farbe" },
            { "Linetype"                                      , "Linientyp" },
            { "LineWeight"                                    , "Linienstärke" },
            { "New Layer"                                     , "Neu" },
            { "Delete Layer"                                  , "Löschen" },
            { "Set Current"                                   , "Aktiv" },
            { "Select All"                                    , "Alle" },
            { "Clear"                                         , "Entfernen" },
            { "Cancel"                                        , "Abbruch" },
            { "Search"                                        , "Suchen" },
            { "Save to file"                                  , "als Datei" },
            { "Number of Copies : "                           , "Exemplare : " },
            { "Paper"                                         , "Papier" },
            { "by"                                            , "by" },
            { "Custom"                                        , "Benutzer" },
            { "Select Printer"                                , "Drucker wählen" },
            { "Print"                                         , "Drucken" },
            { "Plot Margins"                                  , "Plot Ränder" },
            { "Upside-Down"                                   , "um 180 gedreht" },
            { "Center To Paper"                               , "Zentrisch" },
            { "Right:"                                        , "Rechts:" },
            { "Bottom:"                                       , "Unten:" },
            { "Left:"                                         , "Links:" },
            { "Top:"                                          , "Oben:" },
            { "Orientation"                                   , "Ausrichtung" },
            { "Landscape"                                     , "Quer" },
            { "Portrait"                                      , "Hoch" },
            { "Scale"                                         , "Maßstab" },
            { "Scale to Fit"                                  , "Anpassen" },
            { "Drawing Units:"                                , "Zeich. Einheit:" },
            { "Printer Units:"                                , "Drucker Einheit:" },
            { "Output Options"                                , "Output Optionen" },
            { "Ignore gradient background color"              , "Gradient Hintergrundfarbe ignorieren" },
            { "Greyscale"                                     , "Grau" },
            { "As bitmap"                                     , "als bitmap" },
            { "Pen Assigment"                                 , "Stifte" },
            { "Black and White"                               , "Schwarzweiss" },
            { "Print Area"                                    , "Print Gebiet" },
            { "Pick"                                          , "Zeigen" },
            { "Window"                                        , "Fenster" },
            { "Extents"                                       , "Extents" },
            { "Exit"                                          , "Exit" },
            { "Preview Options"                               , "Vorschau Optionen" },
            { "Full"                                          , "Voll" },
            { "Partial"                                       , "Teil" },
            { "Update"                                        , "Update" },
            { "Select LineType"                               , "Linientyp auswählen" },
            { "Line Types"                                    , "Linientypen" },
            { "Select LineWeight"                             , "Linienstärke auswählen" },
            { "Line Weights"                                  , "Linienstärke" },
            { "Appearance"                                    , "Ansicht" },
            { "Description"                                   , "Beschreibung" },
            { "Index Color"                                   , "Indexfarbe" },
            { "True Color"                                    , "Echtfarbe" },
            { "Selected Color"                                , "Gewählte Farbe" },
            { "Standard Color"                                , "Standard Farbe" },
            { "Gray Shades"                                   , "Grauschattierungen" },
            { "Current Color"                                 , "Aktuelle Farbe" },
            { "Foreground"                                    , "Vordergrund" },
            { "Saturation"                                    , "Sättigung" },
            { "Transparency"                                  , "Transparenz" },
            { "Luminance"                                     , "Helligkeit" },
            { "By Layer"                                      , "Von Layer" },
            { "By Block"                                      , "Von Block" },
            { "Dimension Styles"                              , "Bemaßungsstile" },
            { "Dimension Style"                               , "Bemaßungsstil" },
            { "Rename"                                        , "Umbenenen" },
            { "Delete"                                        , "Löschen" },
            { "New"                                           , "Neu" },
            { "Dimension Preview"                             , "Bemaßung Vorschau" },
            { "Represents the name of the vdDimstyle object." , "Stellt den Namen des vdDimstyle-Objekts dar." },
        }.ToFrozenDictionary();

    /// <summary>
    /// Language last applied by UebersetzeSymbolleisten. Sprache.Keine means no earlier pass has
    /// been recorded.
    /// </summary>
    [SuppressMessage(
        "Style", "IDE0044")]
    private static Sprache VorherigeSprache = Sprache.Keine;

    /// <summary>
    /// Runs TranslateToolStrip over the menu strip, three toolbars and the status strip of
    /// Gl.MdiParent, passing the flag through unchanged.
    /// </summary>
    public static void TranslateToolbars(bool aufDeutsch)
    {
        foreach (var t in new ToolStrip[]
        {
            Gl.MdiParent.menuStrip,
            Gl.MdiParent.DialogbereichTools,
            Gl.MdiParent.ModellbereichTools,
            Gl.MdiParent.ModellbereichToolset2,
            Gl.MdiParent.status
        }) TranslateToolStrip(t, aufDeutsch);
    }

    /// <summary>
    /// Same as TranslateToolbars, but for the single node context menu of Gl.MdiParent.
    /// </summary>
    public static void TranslateContext(bool togerman)
    {
        foreach (var l in new ContextMenuStrip[] { Gl.MdiParent.nodeContext })
            TranslateToolStrip(l, togerman);
    }

    /// <summary>
    /// When PreSettings.Language is Keine and fromenglish is false, only the title is set, straight
    /// from id iFrmTxt, and controls are not touched. In every other case the current title is the
    /// fallback for the lookup and all controls are translated as well.
    /// </summary>
    public static void TranslateForm(Form form, int iFrmTxt, bool fromenglish = false, params Zeichenfolge[] fuerPlatzhalter)
    {
        // An empty placeholder array selects the id-only lookup. Otherwise the array is cast to a
        // ReadOnlySpan and passed as placeholder values.
        if (PreSettings.Language == Sprache.Keine && !fromenglish) form.Text = fuerPlatzhalter.Length == 0 ? BamSprache.Uebersetzung(iFrmTxt) : BamSprache.Uebersetzung(iFrmTxt, (ReadOnlySpan<Zeichenfolge>)fuerPlatzhalter);
        else
        {
            form.Text = Uebersetzung(iFrmTxt, form.Text, fromenglish, fuerPlatzhalter);
            TranslateFormControls(form, fromenglish);
        }
    }

    /// <summary>
    /// Without an id, nothing is changed in the Keine case unless fromenglish is set. Otherwise the
    /// title and controls are translated from their current texts.
    /// </summary>
    public static void TranslateForm(Form form, bool fromenglish = false)
    {
        if (PreSettings.Language == Sprache.Keine && !fromenglish) { return; }

        form.Text = Uebersetze(form.Text, fromenglish);
        TranslateFormControls(form, fromenglish);
    }

    #region Private Methods

    /// <summary>
    /// Collects the form's child controls into a list, then rewrites their visible texts with
    /// Uebersetze. The fromenglish flag selects either the VDraw table or the BamSprache lookup.
    /// </summary>
    private static void TranslateFormControls(Form form, bool fromenglish = false)
    {
        var contrls = new List<Control>();
        form.GetAllChildControls_NoForm(ref contrls);
        // TextBox and ComboBox are skipped, since their Text holds the entered or selected value
        // rather than a label.
        foreach (var cont in contrls.Where(cont => cont is not TextBox and not ComboBox))
        {
            if (cont is ListView listView)
            {
                // For a ListView only the column headers change. The continue keeps the ListView's
                // own Text as it is.
                foreach (ColumnHeader c in listView.Columns)
                    c.Text = Uebersetze(c.Text, fromenglish);
                continue;
            }
            else if (cont is DataGridView datagrid)
            {
                // Only visible DataGridView columns get a translated header. Unlike a ListView,
                // the grid then falls through, so its own Text is translated too.
                foreach (DataGridViewColumn c in datagrid.Columns)
                    if (c.Visible) c.HeaderText = Uebersetze(c.HeaderText, fromenglish);
            }
            // A control named "ModeButt" keeps its text.
            if (cont.Name != "ModeButt")
                cont.Text = Uebersetze(cont.Text, fromenglish);
        }
        // The form's context menu is not among the child controls, so it is handled here.
        if (form.ContextMenuStrip != null)
            TranslateToolStrip(form.ContextMenuStrip, fromenglish);
    }

    #endregion

    /// <summary>
    /// If an earlier language was recorded, both translations first run with true. Then, unless the
    /// current language is Keine, they run with false and the language is recorded. E.g. Deutsch,
    /// then Keine: the second call does the true pass and returns, leaving VorherigeSprache at
    /// Deutsch, so a third call repeats the true pass.
    /// </summary>
    public static void UebersetzeSymbolleisten()
    {
        if (VorherigeSprache != Sprache.Keine)
        {
            TranslateToolbars(true);
            TranslateContext(true);
        }
        if (PreSettings.Language == Sprache.Keine) return;

        TranslateToolbars(false);
        TranslateContext(false);
        VorherigeSprache = PreSettings.Language;
    }

    /// <summary>
    /// The lookup is exact and case-sensitive. Unknown, null and empty texts come back unchanged,
    /// as does every text when the language is neither Sprache.Deutsch nor Sprache.Keine.
    /// </summary>
    public static string UebersetzeVDrawDialogtext(string englishtext)
    {
        if (PreSettings.Language is not (Sprache.Deutsch or Sprache.Keine)) return englishtext;
        if (String_.IsNullOrEmpty(englishtext)) return englishtext;
        return VDrawDlgWoerterverzeichnisEN_DE.TryGetValue(englishtext, out var deutscher_Text) ? deutscher_Text : englishtext;
    }

    /// <summary>
    /// fromenglish selects the English-to-German table; otherwise the BamSprache lookup by text is
    /// used.
    /// </summary>
    public static string Uebersetze(string input, bool fromenglish = false)
    {
        if (!fromenglish) return Uebersetze(input);
        return UebersetzeVDrawDialogtext(input);
    }

    /// <summary>
    /// Empty input is returned at once, and so is every text when the language is Keine. An empty
    /// lookup result also falls back to the input, so a text without a match is kept.
    /// </summary>
    public static string Uebersetze(string input)
    {
        if (input == string.Empty) return input;
        if (PreSettings.Language == Sprache.Keine) return input;

        var output = BamSprache.Uebersetze(input);
        return output == string.Empty ? input : output;
    }

    /// <summary>
    /// Checks run in order. First, with Keine, no fromenglish and a non-empty input, the input is
    /// returned without any lookup. Next, fromenglish uses only the table on input, ignoring iTxt
    /// and the placeholders. Last comes the id lookup, where an exception returns input.
    /// </summary>
    public static string Uebersetzung(int iTxt, string input = "", bool fromenglish = false, params Zeichenfolge[] fuerPlatzhalter)
    {
        if (PreSettings.Language == Sprache.Keine && !fromenglish && input != "") return input;
        if (fromenglish) return UebersetzeVDrawDialogtext(input);

        string deutscher_Text;
        try { deutscher_Text = BamSprache.Uebersetzung(iTxt, (ReadOnlySpan<Zeichenfolge>)fuerPlatzhalter); }
        catch { return input; }

        // An empty result with non-empty input returns input. With both empty, GetDE is tried, and
        // its result is used unless it is null. E.g. Keine with input "" still reaches the lookup,
        // because the first check needs non-empty input.
        if (deutscher_Text.Length < 1)
        {
            if (input.Length < 1)
            {
                deutscher_Text = BamSprache.GetDE(iTxt, (ReadOnlySpan<Zeichenfolge>)fuerPlatzhalter);
                if (deutscher_Text is not null) return deutscher_Text;
            }
            return input;
        }

        return deutscher_Text;
    }

    /// <summary>
    /// Any exception from the lookup becomes an empty string, so callers such as Referenz never see
    /// it.
    /// </summary>
    public static string Uebersetzung(int iTxt)
    {
        try { return Melmeren.BamSprache.Uebersetzung(iTxt); }
        catch { return string.Empty; }
    }

    private static string TransEnToDE(string input) =>
        input switch
        {
            "" => input,
            _ => input,
        };
}
