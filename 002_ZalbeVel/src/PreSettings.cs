/*
 * Holds the program-wide default settings in static fields and moves them to and from Settings.xml
 * in the application's startup folder. ReadFile loads the file and fills the fields from the
 * globs, company, Rf, CAD and Melmeren nodes, and can then push the display values into the active
 * CAD document through AnwendenIm. SaveFields goes the other way through the *schreiben helpers;
 * it loads the existing file first, so nodes it does not touch are kept. SetzWerkeinstellung
 * overwrites the fields with metric or imperial factory values and can save them. Smaller helpers
 * read only the language, change one attribute in place, or check the project root folder and fall
 * back to a temp folder.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Security.Principal;
using Melmeren;
using Index = Melmeren.Index;

namespace ZalbeVel
{
    /// <summary>
    /// Stellt serialisierbare Voreinstellungen des Programms dar.
    /// </summary>
    public static class PreSettings
    {
        #region Felder

        /// <summary>
        /// Standard-MindestAbstand der Bandage von einem Stabende.
        /// </summary>
        internal static float Stabendebandoffset;

        /// <summary>
        /// Bar diameter and length used by Rollenstuetzkorb; they are stored in the Rf node as
        /// rdiam, length and autoSpiralLen.
        /// </summary>
        public static Rundstahlmasz SpiralStabdmsr;
        public static Zahlwertangabe<float> Spirallaenge;
        /// <summary>
        /// Stock bar length, stored as Rf deflength. The factory value is converted to inches when
        /// imperial units are selected, so the unit follows Imperialeinheiten.
        /// </summary>
        public static int Lagerstablaenge;

        /// <summary>
        /// Model window background and crosshair colours, stored in the CAD node. AnwendenIm swaps
        /// the crosshair colour when it equals the background.
        /// </summary>
        public static Color Modellfensterfarbe;
        public static Color Fadenkreuzfarbe;
        /// <summary>
        /// Grip size, which also serves as the pick box size through Pickboxgroesse. ReadFile falls
        /// back to DefaultAuswahlgriffgroesse when the attribute is missing.
        /// </summary>
        public static byte Auswahlgriffgroesse;
        public const byte DefaultAuswahlgriffgroesse = 10;
        /// <summary>
        /// Stored as the byte value of the enum in the Rf norm attribute and read back by casting.
        /// </summary>
        internal static Norm NormIndex;
        public static bool SelPreview;
        public static bool DunkelmodusErkennen = false;
        internal static bool BewehrungsbeschriftungInSchwarzweiss;
        public static bool Imperialeinheiten;
        public static Baubeteiligtenkontaktinfo Adresses = new Baubeteiligtenkontaktinfo(string.Empty);
        public static string FirmenlogoPfad = string.Empty;
        public static string Stahlbez = string.Empty;
        public static Sprache Language = Sprache.German;
        public static string Stammordnerpfad = string.Empty;
        public static string BauteilXmlVorlagepfad = string.Empty;
        /// <summary>
        /// Read from the Melmeren iMachine attribute by ReadFile; SaveFields does not write it.
        /// </summary>
        public static Index MaschinenIndex = 0;
        public static bool DYN;
        /// <summary>
        /// Prefix character for bar spacing labels. It starts as the first entry of
        /// Flaechenbew.StababstandVorzeichen, which is also the fallback when reading.
        /// </summary>
        public static char StababstandVorsilbe = Flaechenbew.StababstandVorzeichen[0];
        /// <summary>
        /// Decimal places: Spacing is stored as spcPrecision and Raster as lenDimPrecision. The
        /// factory value is (1, 3) for imperial and (0, 0) otherwise.
        /// </summary>
        public static (byte Spacing, byte Raster) AnzahlNachkommastellen;
        /// <summary>
        /// Written as Rf nbrLenTolerance by Rf_schreiben; ReadFile does not assign it.
        /// </summary>
        public static float StabpositionLaengentoleranz;
        /// <summary>
        /// Mat limits, written to the Melmeren node as maxl, maxkg and maxlfkg only when
        /// Rollenstuetzkorb_schreiben gets teppichdatenSchreiben; SetzWerkeinstellung fills them
        /// with imperial-dependent defaults.
        /// </summary>
        internal static float MaxTepBreite;
        internal static float MaxTepMasse;
        internal static float TepRollLineareDichte;
        internal static bool ExtraMengenauswertung;
        /// <summary>
        /// Per-layer installation labels, addressed with indexes 1 to 4 in this class and stored as
        /// layerTag1 to layerTag4 together with the prefix flag below.
        /// </summary>
        public static Lagen<Zeichenfolge> BenutzerEinbaubezeichnungen = new Lagen<Zeichenfolge>(Teppichbezeichnung.DefaultSuffixEinbaulagenbezeichnung);
        internal static bool BenutzerTeppichEinbaubezIsPraefix;

        /// <summary>
        /// Names of XML elements used by the settings file, grouped as constants.
        /// </summary>
        internal struct XmlKnotennamen
        {
            public const string CAD = "CAD";
            public const string Plannerfirma = "company";
            public const string Globs2 = "globs2";
            public const string Section = "Section";

            /// <summary>
            /// Marked obsolete with error set, so any explicit `new XmlKnotennamen()` fails to
            /// compile; the struct is used only for its constants.
            /// </summary>
            [Obsolete("Konstruktor von static struct ist ungültig", true)]
            public XmlKnotennamen()
            {
            }
        }

        /// <summary>
        /// Attribute names of the settings file; reading and writing must use the same constant for
        /// a value to round-trip.
        /// </summary>
        internal struct XmlAttributnamen
        {
            public const string Logo = "logo";
            public const string Modellfensterfarbe = "bg";
            public const string Fadenkreuzfarbe = "cursor";
            public const string Auswahlvorschau = "sPrev";
            public const string Auswahlgriffgroesse = "gripsize";
            public const string Dunkelmodus = "darkmode";
            public const string SchwarzweissBewehrungsbeschriftung = "reinfLabelColor";
            public const string Maschinenindex = "iMachine";
            public const string EinbaubezeichnungLage1 = "layerTag1";
            public const string EinbaubezeichnungLage2 = "layerTag2";
            public const string EinbaubezeichnungLage3 = "layerTag3";
            public const string EinbaubezeichnungLage4 = "layerTag4";
            public const string EinbaubezeichnungIsPraefix = "layerTagIsPrefix";
            public const string Stammordnerpfad = "root";
            public const string BauteilvorlagepfadXML = "bauteilvorlage";
            public const string Sprachindex = "lang";
            public const string Stababstandbeschriftungsvorsilbe = "spcPrefix";
            public const string Stababstandsnachkommast = "spcPrecision";
            public const string Laengenwertnachkommast = "lenDimPrecision";
            public const string ExtraMengenauswertung = "extraTable";
            public const string Lagerstablaenge = "deflength";

            [Obsolete("Konstruktor von static struct ist ungültig", true)]
            public XmlAttributnamen()
            {
            }
        }

        #endregion
        #region Eigenschaften

        /// <summary>
        /// Builds a new support part from the current spiral diameter and length; the number of
        /// windings defaults to 2. Each call creates a new object, so later changes to the settings
        /// do not affect parts already built.
        /// </summary>
        public static BamRollenstuetzteil Rollenstuetzkorb(float windungszahl = 2f)
        {
            return new BamRollenstuetzteil(SpiralStabdmsr, Spirallaenge, windungszahl);
        }

        /// <summary>
        /// Pick box size is not stored separately; it always equals the grip size.
        /// </summary>
        public static byte Pickboxgroesse => Auswahlgriffgroesse;

        /// <summary>
        /// Darf das CAD-Programm das Windows-Farbschema im CAD-Modellfenster anwenden?
        /// </summary>
        public static bool SetzeDunkelmodus => DunkelmodusErkennen;

        /// <summary>
        /// Computed once, when the class is initialised, from the startup folder and Dateiname.
        /// </summary>
        internal static string Dateipfad { get; } = Path.Combine(Application.StartupPath, Dateiname);
        public const string Dateiname = "Settings.xml";
        public const string DateinameWerkseinstellung = "Factory.xml";
        /// <summary>
        /// LiesSprache and UpdateOneNode put this root name literally into their XPath strings, so
        /// a rename must be made there too.
        /// </summary>
        public const string XmlStammknotenname = "Program_defaults";

        /// <summary>
        /// Taken from the planner entry of Adresses, so they change whenever ReadFile or
        /// SetzWerkeinstellung replaces Adresses.
        /// </summary>
        public static string Firmenname1 => Adresses.Planner.Name1;
        public static string Firmenname2 => Adresses.Planner.Name2;

        /// <summary>
        /// Colour sets for dark and light themes: window, drawing area, dark grey controls and
        /// drawing elements, in that order.
        /// </summary>
        internal static (Color FensterFarbe, Color Zeichenfeldfarbe, Color SteuerelementeGrauDunkel, Color ZeichenElementeHell)
                    Dunkelmodusthemen { get; } = (
                    Color.FromArgb(32,32,32), Color.FromArgb(51, 0, 25), Color.FromArgb(60, 60, 60),
                    Color.White);

        internal static (Color FensterFarbe, Color Zeichenfeldfarbe, Color SteuerelementeGrauDunkel, Color ZeichenElementeHell)
                    Hellmodusthemen { get; } = (
                    Color.White, Color.FromArgb(245, 245, 245), Color.FromArgb(220, 220, 220),
                    Color.FromArgb(50, 50, 50));

        #endregion
        #region Methoden

        /// <summary>
        /// Returns FileNotFound without changing any field when the file is missing; otherwise it
        /// overwrites the fields section by section and returns None. MaxTepBreite, MaxTepMasse,
        /// TepRollLineareDichte and StabpositionLaengentoleranz are not assigned here and keep
        /// their current values.
        /// </summary>
        public static FileMgmtErrorCode ReadFile(bool ggfAnwendenImVDrawdoc = true)
        {
            string pfad = Dateipfad;
            if (!File.Exists(pfad)) { return FileMgmtErrorCode.FileNotFound; }
            XmlDocument doc = new XmlDocument();
            doc.Load(pfad);

            // Looked up with the create flag false, whereas the save path passes true.
            XmlNode globs = doc.Root().Unterknotensuche("globs", false);

            // A missing root attribute falls back to the temp project folder rather than to an
            // empty string.
            Stammordnerpfad = globs.GetAttributwert(XmlAttributnamen.Stammordnerpfad, null) ?? TempStammordnerpfad();
            BauteilXmlVorlagepfad = globs.GetAttributwert(XmlAttributnamen.BauteilvorlagepfadXML, string.Empty);
            // -1 is the fallback for a missing attribute. For example, no lang attribute gives -1
            // and the culture's language, while lang="1" casts 1 to Sprache.
            int sprache = XmlMgr.ReadAttributenummer<int>(globs, XmlAttributnamen.Sprachindex, -1);
            Language = sprache < 0 ? BamSprache_.CultureInfoSprache() : (Sprache)sprache;

            // Must be read before the Rf section, because the fallback bar diameter below depends
            // on Imperialeinheiten.
            Imperialeinheiten = XmlMgr.ReadBool(globs, "imperial");

            // Re-created with the default suffix when null, so the indexer assignments in Setzen
            // have a target.
            if (BenutzerEinbaubezeichnungen == null)
            {
                BenutzerEinbaubezeichnungen = new Lagen<Zeichenfolge>(Teppichbezeichnung.DefaultSuffixEinbaulagenbezeichnung);
            }
            BenutzerEinbaubezeichnungen.Setzen(globs, out BenutzerTeppichEinbaubezIsPraefix);

            // Stays null if the attribute is missing, because null is passed as the fallback.
            FirmenlogoPfad = doc.Nachkommensuche(XmlKnotennamen.Plannerfirma).GetAttributwert(XmlAttributnamen.Logo, null);
            
            XmlNode Rf = doc.Nachkommensuche("Rf");
            // Missing norm gives 0, which is cast to Norm.
            NormIndex = (Norm)XmlMgr.ReadAttributenummer<byte>(Rf, "norm", 0);
            Stahlbez = Rf.GetAttributwert("qual", null);
            StababstandVorsilbe = XmlMgr.ReadChar(Rf, XmlAttributnamen.Stababstandbeschriftungsvorsilbe, Flaechenbew.StababstandVorzeichen[0]);
            // The first value fills Spacing and the second fills Raster, matching the order used
            // by Rf_schreiben.
            AnzahlNachkommastellen = (XmlMgr.ReadAttributenummer<byte>(Rf, XmlAttributnamen.Stababstandsnachkommast,0),
                                        XmlMgr.ReadAttributenummer<byte>(Rf, XmlAttributnamen.Laengenwertnachkommast,0));
            ExtraMengenauswertung = XmlMgr.ReadBool(Rf, XmlAttributnamen.ExtraMengenauswertung);
            // Uses the current Lagerstablaenge as fallback, so a missing attribute leaves the
            // field unchanged.
            Lagerstablaenge = XmlMgr.ReadAttributenummer<int>(Rf, XmlAttributnamen.Lagerstablaenge, Lagerstablaenge);

            // Missing length reads as 0; the flag read below defaults to true, so the length is
            // then marked as automatic.
            float lgeSpiral = XmlMgr.ReadAttributezahl<float>(Rf, "length", 0f);
            // Falls back to the first available diameter for the unit system read above.
            SpiralStabdmsr = XmlMgr.ReadRebar(Rf, "rdiam", BamRollenstuetzteil.Stabdmsrn(Imperialeinheiten).First());
            Spirallaenge = new Zahlwertangabe<float>(XmlMgr.ReadBool(Rf, "autoSpiralLen", true), lgeSpiral);

            Adresses = ObnoRio_.BaubeteiligtenkontaktdatenLesen(doc);

            XmlNode CAD = doc.Root().Unterknotensuche(XmlKnotennamen.CAD, false);

            // Both colours fall back to white when missing; the crosshair swap in AnwendenIm then
            // keeps the crosshair visible against a white background.
            Modellfensterfarbe = XmlMgr.ReadColor(CAD, XmlAttributnamen.Modellfensterfarbe, KnownColor.White);
            Fadenkreuzfarbe = XmlMgr.ReadColor(CAD, XmlAttributnamen.Fadenkreuzfarbe, KnownColor.White);
            SelPreview = XmlMgr.ReadBool(CAD, XmlAttributnamen.Auswahlvorschau);
            Auswahlgriffgroesse = XmlMgr.ReadAttributenummer<byte>(CAD, XmlAttributnamen.Auswahlgriffgroesse, DefaultAuswahlgriffgroesse);
            DunkelmodusErkennen = XmlMgr.ReadBool(CAD, XmlAttributnamen.Dunkelmodus);
            BewehrungsbeschriftungInSchwarzweiss = XmlMgr.ReadBool(CAD, XmlAttributnamen.SchwarzweissBewehrungsbeschriftung);

            XmlNode Melmeren = doc.Nachkommensuche("Melmeren");
            Stabendebandoffset = XmlMgr.ReadAttributezahl<float>(Melmeren, "mindist", 0f);
            // Melmeren here is a local XmlNode that hides the namespace of the same name inside
            // this method.
            MaschinenIndex = (Index)XmlMgr.ReadAttributenummer<int>(Melmeren, XmlAttributnamen.Maschinenindex, 0);
            DYN = XmlMgr.ReadBool(Melmeren, "dyn");

            // Applies the values only when asked and when a CAD document exists; with no document,
            // the fields are still updated.
            if (ggfAnwendenImVDrawdoc && Gl.Doc() != null) AnwendenIm(Gl.Doc());
            return FileMgmtErrorCode.None;
        }

        /// <summary>
        /// Zuweisung von benutzerEinbaubezeichnungen und benutzerTeppichEinbaubezIsPraefix aus den Attributen der XmlNode.
        /// </summary>
        public static void Setzen(this Lagen<Zeichenfolge> benutzerEinbaubezeichnungen, XmlNode quelle, out bool benutzerTeppichEinbaubezIsPraefix)
        {
            // Each of the four layers takes its attribute or the default suffix when the attribute
            // is missing. The out flag is false unless the prefix attribute reads as true.
            benutzerEinbaubezeichnungen[1] = quelle.GetAttributZeichenfolge(XmlAttributnamen.EinbaubezeichnungLage1, Teppichbezeichnung.DefaultSuffixEinbaulagenbezeichnung);
            benutzerEinbaubezeichnungen[2] = quelle.GetAttributZeichenfolge(XmlAttributnamen.EinbaubezeichnungLage2, Teppichbezeichnung.DefaultSuffixEinbaulagenbezeichnung);
            benutzerEinbaubezeichnungen[3] = quelle.GetAttributZeichenfolge(XmlAttributnamen.EinbaubezeichnungLage3, Teppichbezeichnung.DefaultSuffixEinbaulagenbezeichnung);
            benutzerEinbaubezeichnungen[4] = quelle.GetAttributZeichenfolge(XmlAttributnamen.EinbaubezeichnungLage4, Teppichbezeichnung.DefaultSuffixEinbaulagenbezeichnung);
            benutzerTeppichEinbaubezIsPraefix = XmlMgr.ReadBool(quelle, XmlAttributnamen.EinbaubezeichnungIsPraefix);
        }

        /// <summary>
        /// Speichern von benutzerEinbaubezeichnungen und benutzerTeppichEinbaubezIsPraefix als Attributwerte in der XmlNode.
        /// </summary>
        public static void SchreibeAlsAttributIn(this Lagen<Zeichenfolge> benutzerEinbaubezeichnungen, XmlNode ziel, bool benutzerTeppichEinbaubezIsPraefix)
        {
            // Attributes are created through the node's owner document, so ziel must belong to a
            // document.
            XmlDocument loc = ziel.OwnerDocument;

            // Booleans are written with ToBinaryNumStr, the same form that XmlMgr.ReadBool reads
            // back in Setzen.
            loc.CreateAppendAttribute(ziel, XmlAttributnamen.EinbaubezeichnungLage1, benutzerEinbaubezeichnungen[1].Zeichen);
            loc.CreateAppendAttribute(ziel, XmlAttributnamen.EinbaubezeichnungLage2, benutzerEinbaubezeichnungen[2].Zeichen);
            loc.CreateAppendAttribute(ziel, XmlAttributnamen.EinbaubezeichnungLage3, benutzerEinbaubezeichnungen[3].Zeichen);
            loc.CreateAppendAttribute(ziel, XmlAttributnamen.EinbaubezeichnungLage4, benutzerEinbaubezeichnungen[4].Zeichen);
            loc.CreateAppendAttribute(ziel, XmlAttributnamen.EinbaubezeichnungIsPraefix, benutzerTeppichEinbaubezIsPraefix.ToBinaryNumStr());
        }

        /// <summary>
        /// Writes all sections: globs, company logo, addresses, Rf, Melmeren, CAD and a Section node
        /// named MainFrame. A missing file is created with XmlStammknotenname as root.
        /// </summary>
        public static FileMgmtErrorCode SaveFields(bool teppichdatenSchreiben = false) 
        {
            // An existing file is loaded and edited so that nodes not written here are kept;
            // otherwise a new document is created with XmlStammknotenname as the root.
            string pfad = Dateipfad;
            XmlDocument doc = new XmlDocument();
            if (File.Exists(pfad))
            {
                doc.Load(pfad);
            }
            else
            {
                doc = XmlExts.CreateDocument(XmlStammknotenname, out _);
            }

            globalschreiben(doc);

            // Only makes sure a globs2 node exists under the root; no attributes are written to
            // it.
            doc.Root().Unterknotensuche("globs2", true);
            
            XmlMgr.SchreibAttribut(doc, XmlKnotennamen.Plannerfirma, XmlAttributnamen.Logo, FirmenlogoPfad);

            ObnoRio_.ToXmlAttributes(Adresses, doc);
            Rf_schreiben(doc);
            // Mat limits are written only when teppichdatenSchreiben is true, so a normal save
            // leaves earlier values in the file.
            Rollenstuetzkorb_schreiben(teppichdatenSchreiben, doc);

            CADFensterschreiben(doc);

            XmlNode sect = doc.Root().Unterknotensuche("Section", true);
            doc.CreateAppendAttribute(sect, "name", "MainFrame");

            doc.Save(pfad);
            return FileMgmtErrorCode.None;
        }

        /// <summary>
        /// Resets all fields to factory values for the chosen unit system. Nothing is written when
        /// dateischreiben is false; otherwise the result of SaveFields, including the mat limits,
        /// is returned.
        /// </summary>
        internal static FileMgmtErrorCode SetzWerkeinstellung(bool imperial, bool dateischreiben)
        {
            Adresses = Baubeteiligtenkontaktinfo.Muster();
            FirmenlogoPfad = string.Empty;
            SpiralStabdmsr = BamRollenstuetzteil.Stabdmsrn(imperial).First();
            Spirallaenge = new Zahlwertangabe<float>(BamRollenstuetzteil.DefaultStablaenge(imperial), true);

            NormIndex = imperial ? Norm.US : Norm.DE;
            // The norm helper is created after NormIndex is set, because the default steel grade
            // below depends on it.
            ABaunorm normmgr = ABaunorm.New(NormIndex);

            Imperialeinheiten = imperial;
            SelPreview = true;
            DunkelmodusErkennen = false;
            BewehrungsbeschriftungInSchwarzweiss = false;

            // Takes the second item of the first machine length entry. In imperial mode it is
            // scaled by the mm-to-inch factor and truncated by the int cast; for example, 6000 mm
            // with a factor of 1/25.4 gives 236.2, stored as 236.
            Lagerstablaenge = BamMaschinendaten.Laengen[0].Item2;
            if (imperial) Lagerstablaenge = (int)(Lagerstablaenge * Einheiten.FactorMmToIn);
            Stahlbez = normmgr.Stahlbez(normmgr.DefaultStahlgueteIndex, "", imperial ? Bool3states.True : Bool3states.False);
            Stabendebandoffset = BamMaschinendaten.DefaultBandoffsetVomStabende(imperial: imperial, dezimal: 2);
            MaxTepBreite = BamTeppich.DefaultZulBreite(imperial);
            MaxTepMasse = BamTeppich.DefaultZulMasse(imperial);
            TepRollLineareDichte = BamTeppich.DefaultZulLineareDichte(imperial);

            Language = BamSprache_.CultureInfoSprache();
            Stammordnerpfad = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            Modellfensterfarbe = Color.Black;
            Fadenkreuzfarbe = Color.White;
            Auswahlgriffgroesse = DefaultAuswahlgriffgroesse;
            MaschinenIndex = 0;
            DYN = false;
            // Imperial selects the '@' entry from the spacing prefix list; metric uses the first
            // entry.
            StababstandVorsilbe = imperial ? Flaechenbew.StababstandVorzeichen.AsSpan().FirstBy(e => e == '@', true) : Flaechenbew.StababstandVorzeichen[0];
            AnzahlNachkommastellen = imperial ? ((byte)1, (byte)3) : default;
            ExtraMengenauswertung = false;

            if (!dateischreiben) return FileMgmtErrorCode.None;
            return SaveFields(teppichdatenSchreiben: true);
        }

        /// <summary>
        /// Pushes the colours and sizes into the CAD document. Each property is assigned only when
        /// it differs from the current value.
        /// </summary>
        internal static void AnwendenIm(MiviTro.Professional.vdObjects.vdDocument doc)
        {
            static void FarbeAnwenden(MiviTro.Professional.vdObjects.vdDocument g)
            {
                if (g.ActiveLayOut.BkColorEx != Modellfensterfarbe)
                {
                    g.ActiveLayOut.BkColorEx = Modellfensterfarbe;
                }

                // Keeps the crosshair visible: if its ARGB equals the background's, it becomes
                // black on a white background and white otherwise. For example, a black background
                // with a black crosshair gives white.
                Color fadenkreuzFarbe = Fadenkreuzfarbe;
                int hintergrundArgb = Modellfensterfarbe.ToArgb();
                if (fadenkreuzFarbe.ToArgb() == hintergrundArgb)
                {
                    fadenkreuzFarbe = (hintergrundArgb == Color.White.ToArgb()) ? Color.Black : Color.White;
                }

                // The axis, pick cursor and grip colours all use the same resolved crosshair
                // colour.
                if (g.GlobalRenderProperties.CursorAxisColor != fadenkreuzFarbe)
                {
                    g.GlobalRenderProperties.CursorAxisColor = fadenkreuzFarbe;
                }

                if (g.GlobalRenderProperties.CursorPickColor != fadenkreuzFarbe)
                {
                    g.GlobalRenderProperties.CursorPickColor = fadenkreuzFarbe;
                }

                if (g.GlobalRenderProperties.GripColor != fadenkreuzFarbe)
                {
                    g.GlobalRenderProperties.GripColor = fadenkreuzFarbe;
                }
            }

            FarbeAnwenden(doc);

            if (doc.GlobalRenderProperties.GripSize != Auswahlgriffgroesse)
            {
                doc.GlobalRenderProperties.GripSize = Auswahlgriffgroesse;
            }

            // Pickboxgroesse returns Auswahlgriffgroesse, so grip size and pick size end up equal.
            if (doc.GlobalRenderProperties.PickSize != Pickboxgroesse)
            {
                doc.GlobalRenderProperties.PickSize = Pickboxgroesse;
            }
        }

        /// <summary>
        /// Path of Factory.xml in the startup folder, built on each call.
        /// </summary>
        internal static string DateipfadWerkseinstellung() => Path.Combine(Application.StartupPath, DateinameWerkseinstellung);

        /// <summary>
        /// Es soll die Sprache der Serialisierten Daten ausgelesen werden unabhängig vom ProgrammIstImDeutsch-Ergebnis.
        /// </summary>
        public static Sprache LiesSprache()
        {
            // Reads only the language attribute and does not assign Language. A missing file, node
            // or attribute, or an unparsable value, gives the culture's language.
            string pfad = Dateipfad;
            if (!File.Exists(pfad))
            {
                return BamSprache_.CultureInfoSprache();
            }

            XmlDocument doc = new XmlDocument();
            doc.Load(pfad);
            // The XPath is hardcoded to the root name Program_defaults.
            XmlNode globs = doc.SelectSingleNode("/Program_defaults/globs");

            try
            {
                // A missing node or attribute makes this line throw NullReferenceException, which
                // the catch below turns into the culture's language.
                string? erg = globs.Attributes[XmlAttributnamen.Sprachindex].Value;
                return erg == null ? BamSprache_.CultureInfoSprache() : (Sprache)short.Parse(erg);
            }
            catch (Exception)
            {
                return BamSprache_.CultureInfoSprache();
            }
        }

        /// <summary>
        /// Im Knoten mit dem Namen nodeName wird das Attribut attrName auf attrWert geändert.
        /// </summary>
        internal static bool UpdateOneNode(string nodeName, string attrName, string attrWert, bool save = true, bool createIfAttriNotExist = false)
        {
            // Loads the file without checking that it exists, unlike ReadFile. The node is
            // searched directly under the root by nodeName.
            string pfad = Dateipfad;
            XmlDocument doc = new XmlDocument();
            doc.Load(pfad);
            XmlNode globs = doc.SelectSingleNode("/Program_defaults/" + nodeName);

            if (globs != null)
            {
                // Only an existing attribute with exactly matching name is changed; the file is
                // saved only when save is true, and true is returned.
                foreach (XmlAttribute node in globs.Attributes)
                {
                    if (node.Name == attrName)
                    {
                        node.Value = attrWert;
                        if (save) { doc.Save(pfad); }
                        return true;
                    }
                }
            }

            // Reached when the node or attribute was not found. Without createIfAttriNotExist the
            // method returns false and writes nothing.
            if (createIfAttriNotExist)
            {
                XmlAttribute n = doc.CreateAppendAttribute(globs, attrName, attrWert);
                if (save) { doc.Save(pfad); }
                return n != null;
            }

            return false;
        }

        /// <summary>
        /// Die Angelegenheit abhandeln, ob der globale Stammordnerpfad existiert, anderenfalls einrichten der Ersatzangelegenheit.
        /// </summary>
        public static Angelegenheitstand StammordnerpfadKontrolliert(bool OneDriveAbraten = false)
        {
            // Makes sure the root folder exists. The returned value is used only for the OneDrive
            // hint; an exception is reported through ausnahme.
            var _ersatzPfad = Melmeren.SystempfadMgr.OrdnerexistenzSicherstellen(Stammordnerpfad, false, out var ausnahme);

            Angelegenheitstand e = Angelegenheitstand.KeinAngelegenheitstand;
            // On failure the state becomes Fehlerhaft and the temp folder is tried instead. If
            // that works, the state becomes InErsatzsangelegenheitGeraten and the temp path is
            // written to the settings file. A warning is shown either way.
            if (ausnahme != null)
            {
                string wasFehlschlug = ausnahme.Message + Environment.NewLine + BamSprache.Uebersetzung(1145, "Stellen Sie das Projektverzeichnis ein, und starten Sie das Programm neu!");
                e = Angelegenheitstand.Fehlerhaft;
                Stammordnerpfad = TempStammordnerpfad();
                Melmeren.SystempfadMgr.OrdnerexistenzSicherstellen(Stammordnerpfad, false, out ausnahme);
                string ersweg = string.Empty;
                if (ausnahme == null)
                {
                    e = Angelegenheitstand.InErsatzsangelegenheitGeraten;
                    XmlExts.SchreibAttributInDatei(Dateipfad, "globs", XmlAttributnamen.Stammordnerpfad, Stammordnerpfad);
                    ersweg = $"{Environment.NewLine + Environment.NewLine}Temp {BamSprache.Uebersetzung(1416, "Verzeichnis")}:{Environment.NewLine}{Stammordnerpfad}";
                }
                MsgBox.Warn(wasFehlschlug + ersweg, BamSprache.Uebersetzung(1276, "Projekte Root-Verzeichnis"));
            }
            else if (OneDriveAbraten) { WinExplorer.OneDriveSpeicherortAbraten(_ersatzPfad!.Value != null ? _ersatzPfad.Value.FullName : Stammordnerpfad, BamSprache.Uebersetzung(1276, "Projekte Root-Verzeichnis")); }
            return e;
        }
        /// <summary>
        /// Path.GetTempPath ends with a directory separator, so plain concatenation gives a
        /// Projects folder inside the temp folder.
        /// </summary>
        public static string TempStammordnerpfad() => Path.GetTempPath() + @"Projects";

        /// <summary>
        /// Does nothing when the path is unchanged.
        /// </summary>
        internal static void StammordnerpfadUpdaten(string neuerPfad, bool ggfDateiUpdaten = true, Bool OneDriveAbraten = Bool.False)
        {
            if (neuerPfad != Stammordnerpfad)
            {
                Stammordnerpfad = neuerPfad;
                // The non-short-circuit & makes the check, with its possible warnings and temp
                // fallback, run even when ggfDateiUpdaten is false. The value written afterwards
                // is Stammordnerpfad after the check, which can be the temp path instead of
                // neuerPfad.
                if (!StammordnerpfadKontrolliert(OneDriveAbraten.IsTrue()).IsFehlerhaft() & ggfDateiUpdaten)
                {
                    UpdateOneNode("globs", XmlAttributnamen.Stammordnerpfad, Stammordnerpfad);
                }
            }
        }

        #region Serialisierer

        /// <summary>
        /// Writes the globs section. SetOrCreateAppendAttribute overwrites existing attributes, so
        /// repeated saves do not add duplicates.
        /// </summary>
        internal static void globalschreiben(XmlDocument doc)
        {
            var globs = doc.Root().Unterknotensuche("globs", true);

            globs.SetOrCreateAppendAttribute("cadvers", Build.Info.Hauptnebenversion.ToString()); // Workaround für Erkennung der Section-Versionen im VDrawIstDatei_Dialog.cs
            globs.SetOrCreateAppendAttribute("imperial", Imperialeinheiten.ToBinaryNumStr());
            // Language is written as its byte value; ReadFile reads it as int and LiesSprache
            // parses it as short.
            globs.SetOrCreateAppendAttribute(XmlAttributnamen.Sprachindex, ((byte)Language).ToString());
            globs.SetOrCreateAppendAttribute(XmlAttributnamen.Stammordnerpfad, Stammordnerpfad);
            globs.SetOrCreateAppendAttribute(XmlAttributnamen.EinbaubezeichnungLage1, BenutzerEinbaubezeichnungen[1].Zeichen);
            globs.SetOrCreateAppendAttribute(XmlAttributnamen.EinbaubezeichnungLage2, BenutzerEinbaubezeichnungen[2].Zeichen);
            globs.SetOrCreateAppendAttribute(XmlAttributnamen.EinbaubezeichnungLage3, BenutzerEinbaubezeichnungen[3].Zeichen);
            globs.SetOrCreateAppendAttribute(XmlAttributnamen.EinbaubezeichnungLage4, BenutzerEinbaubezeichnungen[4].Zeichen);
            globs.SetOrCreateAppendAttribute(XmlAttributnamen.EinbaubezeichnungIsPraefix, BenutzerTeppichEinbaubezIsPraefix.ToBinaryNumStr());
        }

        /// <summary>
        /// Writes the Rf section. Floating-point values go through ToStringEN, booleans through
        /// ToBinaryNumStr, and enums and bytes as plain numbers.
        /// </summary>
        internal static void Rf_schreiben(System.Xml.XmlDocument doc)
        {
            XmlNode Rf = doc.Root().Unterknotensuche("Rf", true);

            Rf.SetOrCreateAppendAttribute("norm", ((byte)NormIndex).ToString());
            Rf.SetOrCreateAppendAttribute("qual", Stahlbez);
            Rf.SetOrCreateAppendAttribute("length", Spirallaenge.Wert.ToStringEN());
            Rf.SetOrCreateAppendAttribute("rdiam", SpiralStabdmsr.ToString());
            Rf.SetOrCreateAppendAttribute("autoSpiralLen", Spirallaenge.NachBerechnung.ToBinaryNumStr());
            Rf.SetOrCreateAppendAttribute(XmlAttributnamen.Lagerstablaenge, Lagerstablaenge.ToString());
            Rf.SetOrCreateAppendAttribute(XmlAttributnamen.Stababstandbeschriftungsvorsilbe, StababstandVorsilbe.ToString());
            Rf.SetOrCreateAppendAttribute(XmlAttributnamen.Stababstandsnachkommast, AnzahlNachkommastellen.Spacing.ToString());
            Rf.SetOrCreateAppendAttribute(XmlAttributnamen.Laengenwertnachkommast, AnzahlNachkommastellen.Raster.ToString());
            Rf.SetOrCreateAppendAttribute("nbrLenTolerance", StabpositionLaengentoleranz.ToStringEN());
            Rf.SetOrCreateAppendAttribute(XmlAttributnamen.ExtraMengenauswertung, ExtraMengenauswertung.ToBinaryNumStr());
        }
        
        /// <summary>
        /// Writes the Melmeren node: the band offset always, and the three mat limits only when
        /// teppichdatenSchreiben is true.
        /// </summary>
        internal static void Rollenstuetzkorb_schreiben(bool teppichdatenSchreiben, System.Xml.XmlDocument doc)
        {
            XmlNode melmeren = doc.Root().Unterknotensuche("Melmeren", true);

            melmeren.SetOrCreateAppendAttribute("mindist", Stabendebandoffset.ToStringEN());

            if (teppichdatenSchreiben)
            {
                melmeren.SetOrCreateAppendAttribute("maxkg", MaxTepMasse.ToStringEN());
                melmeren.SetOrCreateAppendAttribute("maxl", MaxTepBreite.ToStringEN());
                melmeren.SetOrCreateAppendAttribute("maxlfkg", TepRollLineareDichte.ToStringEN());
            }
        }
        /// <summary>
        /// Writes the CAD display settings; colours use BamStringFormat and booleans
        /// ToBinaryNumStr, which ReadFile reads back with ReadColor and ReadBool.
        /// </summary>
        internal static void CADFensterschreiben(System.Xml.XmlDocument doc)
        {
            XmlNode CAD = doc.Root().Unterknotensuche(XmlKnotennamen.CAD, true);

            CAD.SetOrCreateAppendAttribute(XmlAttributnamen.Modellfensterfarbe, Modellfensterfarbe.BamStringFormat());
            CAD.SetOrCreateAppendAttribute(XmlAttributnamen.Fadenkreuzfarbe, Fadenkreuzfarbe.BamStringFormat());
            CAD.SetOrCreateAppendAttribute(XmlAttributnamen.Auswahlvorschau, SelPreview.ToBinaryNumStr());
            CAD.SetOrCreateAppendAttribute(XmlAttributnamen.Auswahlgriffgroesse, Auswahlgriffgroesse.ToString());
            CAD.SetOrCreateAppendAttribute(XmlAttributnamen.Dunkelmodus, DunkelmodusErkennen.ToBinaryNumStr());
            CAD.SetOrCreateAppendAttribute(XmlAttributnamen.SchwarzweissBewehrungsbeschriftung, BewehrungsbeschriftungInSchwarzweiss.ToBinaryNumStr());
        }

        #endregion

        #endregion

    }
}
