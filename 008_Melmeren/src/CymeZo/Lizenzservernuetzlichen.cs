/*
 * Holds the license server's settings in one lazily created instance and moves them between memory
 * and the Settings.xml file in the application folder. Dateilesen parses the Server, Bearbeiter
 * and Sonstiges elements into the properties, Dateischreiben writes the properties back into
 * existing attributes, and Document builds or loads the XML underneath both. Errors travel across
 * channels: read failures are mailed, write and mail failures are logged to ServerLog.txt, and a
 * failing log write is mailed in turn. Static helpers check MAC addresses against a blacklist
 * file, derive and verify activation codes from a MAC hex pair sum and a product number, and map
 * product names to enum indices.
 */
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Xml;
using Microsoft.CodeAnalysis;
using Microsoft.Extensions.Logging;
using OneOf;
using Melmeren;
using Index = Melmeren.Index;
using static Melmeren.EMail;
using static Melmeren.String_;
using static Melmeren.XmlExts;
using static Melmeren.CollectionExts;
using static Melmeren.Authentifizierung;
using static Melmeren.Logikstatus_;
using static Melmeren.Compilerdienste;
using static Melmeren.Enum_;

namespace CymeZo
{
    /// <summary>
    /// Verwahrt die vom Server für die Kommunikation mit den <see cref="LizenzClient"/>n unentbehrlichen Feldwerte.
    /// </summary>
    public partial record Lizenzservernuetzlichen
    {
        /// <summary>
        /// Name des "zentralen" Anwendung (also ohne Angabe eines ggf. unterscheidenden Anhängsels)
        /// </summary>
        public static string
        Anwendungsname { get; } = Process.GetCurrentProcess().ProcessName;
        /// <summary>
        /// Dateipfad, Loggendateipfad and Blacklistendateipfad all resolve against
        /// Anwendungsordnerpfad, so settings, log and blacklist sit in the same folder.
        /// </summary>
        internal const string SettingsXmlName = "Settings.xml";

        public static string
        Dateipfad { get; } = Path.Combine(Anwendungsordnerpfad, SettingsXmlName);
        internal static string
        Loggendateipfad { get; } = Path.Combine(Anwendungsordnerpfad, "ServerLog.txt");
        internal static string
        Blacklistendateipfad { get; } = Path.Combine(Anwendungsordnerpfad, "MAC_IP_BlackList.txt");

        /// <summary>
        /// NET-Globalisierungsinformationen für Texte, die wir in Deutschland schreiben.
        /// </summary>
        public static CultureInfo
        CultureInfoDE { get; } = CultureInfo.GetCultureInfo("de-DE");
        /// <summary>
        /// NET-Globalisierungsinformationen für Texte, die auf Englisch verfasst werden.
        /// </summary>
        public static CultureInfo
        CultureInfoEN { get; } = CultureInfo.GetCultureInfo("en-US");

        [Ermittlung("z.B. gemäß FuerPfadBisOrtsname")]
        public const string Logdateispaltentrennzeichen = " <|> ";
        /// <summary>
        /// Smallest code Aktivierungscode yields for BAMTECEASY9 with a positive sum: a hex pair
        /// sum of 1 gives 1 * ((int)BAMTECEASY9 + 30) - 1.
        /// </summary>
        internal static int MinAktivierungscode { get; } = Aktivierungscode(BamAnwendung.BAMTECEASY9, 1);

        /// <remarks>
        /// Bezug auf die statische MaxSchwergradzeichenlaenge_-Klasse ist zurzeit wegen
        /// 'Exception while executing JIT compilation during codegen for method 'Lizenzservernuetzlichen.MaxSchwergradzeichenlaenge'
        /// : System.ArgumentOutOfRangeException' noch nicht möglich 31.03.22
        /// </remarks>
        public static byte MaxSchwergradzeichenlaenge { get; } = (byte)CollectionExts.MaxBy<string, int>(Enum_.GetNames<LogLevel>(), LengthSelector).Length;

        /// <summary>
        /// Colors handed out by Statusmarkierung, as RGB triples: OK (0,255,0), Nichtverifiziert
        /// (255,140,0), Nichtfrei (255,0,0).
        /// </summary>
        public readonly struct Statusfarben
        {
            /// <summary>
            /// Marked obsolete as an error, so any explicit call of this constructor fails to
            /// compile and the struct serves only as a holder of static members; the same holds for
            /// the structs below.
            /// </summary>
            [Obsolete("Konstruktor von static struct ist ungültig", true)]
            public Statusfarben() { }

            public static Color
            OK { get; } = Color.FromArgb(0, 255, 0);
            public static Color
            Nichtverifiziert { get; } = Color.FromArgb(255, 140, 0);
            public static Color
            Nichtfrei { get; } = Color.FromArgb(255, 0, 0);
        }
        /// <summary>
        /// Element names under the root; Dateilesen and Dateischreiben build XPath strings such as
        /// /Settings/Server from them, so changing a value changes which elements existing files
        /// must contain.
        /// </summary>
        public struct XmlKnotennamen
        {
            [Obsolete("Konstruktor von static struct ist ungültig", true)]
            public XmlKnotennamen() { }

            public const string Kontaktdaten = "Adresse";
            public const string Stammelement = "Settings";
            public const string Serversocketaddresse = "Server";
            public const string AdminAnmeldedaten = "Bearbeiter";
            public const string Sonstiges = "Sonstiges";
        }
        /// <summary>
        /// Attribute names matched by exact string in the switch statements of Dateilesen and
        /// Dateischreiben; attributes with any other name are ignored in both directions.
        /// </summary>
        internal struct XmlAttributnamen
        {
            [Obsolete("Konstruktor von static struct ist ungültig", true)]
            public XmlAttributnamen() { }

            public const string IPadressenindex = "IPindex";
            public const string Portnummer = "Port";
            public const string AdminAnmeldename = "Alias";
            public const string AdminEmail = "Email";
            public const string AdminAnmeldekennwort = "Kennwort";
            public const string Wartungsmodus = "Wartungsmodus";
        }
        public struct KontaktdatenXmlAttributnamen
        {
            [Obsolete("Konstruktor von static struct ist ungültig", true)]
            public KontaktdatenXmlAttributnamen() { }

            public const string Name1 = "Ansppartner";
            public const string Name2 = "Firma";
            public const string Strasse = nameof(Strasse);
            public const string Plz = nameof(Plz);
            public const string Ort = nameof(Ort);
            public const string Land = nameof(Land);
            public const string Telefon = "Tel";
            public const string Fax = nameof(Fax);
            public const string Email = nameof(Email);

            /// <summary>
            /// Eight contact fields in order; Fax and Email are grouped as a nested pair in the
            /// eighth position, so Fax is reached as Reihenfolge.Item8.Item1.
            /// </summary>
            public static readonly (string, string, string, string, string, string, string, (string, string))
            Reihenfolge = (Name1, Name2, Strasse, Plz, Ort, Land, Telefon, (Fax, Email));
        }
        /// <summary>
        /// Singelton-Instanz dieser Klasse
        /// </summary>
        private static Lizenzservernuetzlichen
        _Instanz = null;
        /// <summary>
        /// Serialises the check-and-create in Instanz so concurrent first callers end up with one
        /// shared object.
        /// </summary>
        private static readonly Lock
        Instanzsperr = new();
        private static readonly Lock
        Logdateisperre = new();
        /// <summary>
        /// Every BamAnwendung value, read once through Enum_.GetValues at type initialisation.
        /// </summary>
        public static readonly ReadOnlyArray<BamAnwendung>
        Anwendungen = new(Enum_.GetValues<BamAnwendung>());
        /// <see cref="IPindex"/>
        private Index _IPindex;
        /// <see cref="Port"/>
        private short _Port;
        /// <see cref="Adminadresse"/>
        private MailAddress _Adminadresse;
        /// <summary>
        /// (Vorstellbar ist hier ein "Passwort", alternativ ein anderes Authorisierungsattribut.)
        /// </summary>
        private NetworkCredential
        _Admin = new("", "");
        /// <see cref="ServerImWartungsmodus"/>
        private bool _ServerImWartungsmodus;

        /// <summary>
        /// Appended to every mail body in EMailmeldung: two line breaks, then "Quelle:" with the
        /// process name and a full stop.
        /// </summary>
        private readonly string _EMailquellenstempel = $"{Environment.NewLine}{Environment.NewLine}Quelle: {Anwendungsname}.";

        public Index
        IPindex { get => _IPindex; private set => _IPindex = value; }
        public short
        Port { get => _Port; private set => _Port = value; }
        public MailAddress
        Adminadresse { get => _Adminadresse; private set => _Adminadresse = value; }
        public NetworkCredential
        Admin { get => _Admin; private set => _Admin = value; }
        public bool
        ServerImWartungsmodus { get => _ServerImWartungsmodus; private set => _ServerImWartungsmodus = value; }

        /// <summary>
        /// Private, so instances come only from Instanz; the defaults give an invalid index, port
        /// -1, empty alias and password, the fixed default admin address and maintenance mode off.
        /// </summary>
        private Lizenzservernuetzlichen(int ip = Index.DefaultUngueltigerIndex, short port = -1)
        {
            Neusetzen(ip, port, ("", "", new("admin@vendor.example")), false);
        }
        /// <summary>
        /// Overwrites all connection and admin values. Alias and password are written into the
        /// existing NetworkCredential instead of a new one, so any holder of the Admin reference
        /// sees the change. The maintenance flag changes only when wartungsmodus carries a value;
        /// default(Optional&lt;bool&gt;) has HasValue false and keeps the current flag.
        /// </summary>
        public void
        Neusetzen(Index ip, short port, (string Alias, string Kennwort, MailAddress Adresse) admin, Optional<bool> wartungsmodus = default)
        {
            IPindex = ip;
            Port = port;
            Admin.UserName = admin.Alias;
            Admin.Password = admin.Kennwort;
            Adminadresse = admin.Adresse!;
            if (wartungsmodus.HasValue) ServerImWartungsmodus = wartungsmodus.Value;
        }

        /// <summary>
        /// Outside maintenance the default recipient in EMailmeldung, and also passed as the first
        /// element of Senden's last argument.
        /// </summary>
        internal static MailAddress
        Support => MelmerenSupport;

        /// <summary>
        /// Die <see cref="Lizenzservernuetzlichen"/>-Eigenschaften sind standardmäßig leer.  Füllung bei <see cref="Dateilesen"/> oder selbstverständlich auch manuell per <see cref="Neusetzen"/>
        /// </summary>
        public static Lizenzservernuetzlichen
        Instanz
        {
            get
            {
                using (Instanzsperr.EnterScope())
                {
                    // Check and creation happen inside the lock, so the first call constructs the
                    // singleton and every later call returns the same object.
                    return _Instanz ??= new();
                }
            }
        }
        /// <summary>
        /// Requests creation and saving when the file is missing, so the null-forgiving operator
        /// rests on the Yes premise; the neuErstellt flag is discarded.
        /// </summary>
        public XmlDocument
        Document() => Document((TruePremise.Yes, TruePremise.Yes), out _)!;
        /// <param name="neuErstellt">bei Rückgabe true dann NET-Datei neu erstellt</param>
        public XmlDocument?
        Document((TruePremise ErstellenDenn, TruePremise Speichern) fallsnichtvorhanden, out bool neuErstellt)
        {
            neuErstellt = false;

            XmlDocument doc;
            // When Settings.xml is absent, a fresh document is built from the current property
            // values instead of loading; ErstellenDenn = No stops here with null.
            if (!File.Exists(Dateipfad))
            {
                if (fallsnichtvorhanden.ErstellenDenn is TruePremise.No) return null;

                const string NamespaceDerXML_ElementeObneExplizitenPrefix = "";
                // hinzufügen des Stammknotens sowie der Kind-Knoten für :
                doc = CreateDocument(XmlKnotennamen.Stammelement, out XmlElement root, Encoding.UTF8.BodyName, NamespaceDerXML_ElementeObneExplizitenPrefix);
                
                // Die IP-Anbindung des Lizenzserver-Windowsdienstes :
                XmlElement serverANB = doc.CreateElement(NamespaceDerXML_ElementeObneExplizitenPrefix, XmlKnotennamen.Serversocketaddresse, NamespaceDerXML_ElementeObneExplizitenPrefix);
                // Values come from the properties at call time, so a preceding Neusetzen decides
                // what a newly created file holds; after Neusetzen with port 5000 the Port
                // attribute reads "5000".
                XmlExts.CreateAppendAttribute(doc, serverANB, XmlAttributnamen.IPadressenindex, IPindex.ToString());
                XmlExts.CreateAppendAttribute(doc, serverANB, XmlAttributnamen.Portnummer, Port.ToString());
                root.AppendChild(serverANB);

                XmlElement bearbeiter = doc.CreateElement(NamespaceDerXML_ElementeObneExplizitenPrefix, XmlKnotennamen.AdminAnmeldedaten, NamespaceDerXML_ElementeObneExplizitenPrefix);
                XmlExts.CreateAppendAttribute(doc, bearbeiter, XmlAttributnamen.AdminAnmeldename, Admin.UserName);
                XmlExts.CreateAppendAttribute(doc, bearbeiter, XmlAttributnamen.AdminEmail, Adminadresse.Address);
                XmlExts.CreateAppendAttribute(doc, bearbeiter, XmlAttributnamen.AdminAnmeldekennwort, Admin.Password);
                root.AppendChild(bearbeiter);

                // The new Sonstiges node carries Wartungsmodus as the binary digit string from
                // Logikstatus_.ToBinaryNumStr.
                root.AppendChild(NeuerSonstigesknoten(doc, ServerImWartungsmodus));
                
                // The new document is written to disk only when Speichern equals the default
                // TruePremise value; otherwise it exists only in memory, though neuErstellt is
                // still set.
                if (fallsnichtvorhanden.Speichern == default) doc.Save(Dateipfad);
                neuErstellt = true;
                return doc;
            }
            // An existing file is loaded as is; XmlDocument.Load throws on malformed XML and
            // nothing here catches it.
            doc = new();
            doc.Load(Dateipfad);
            return doc;
        }
        /// <param name="fallsNichtvorhanden">Anhand Nichtexistenz der Settings.xml erstellt diese anfangs auf Basis dieses Parametervalue neu, and save falls der bool-Wert darin true ist</param>
        public XmlDocument?
        Dateilesen(Optional<(Index IPadressenindex, short Portnummer, (string Alias, string Kennwort, string Email) Serveradmin, bool Neudateispeichern)> fallsNichtvorhanden)
        {
            try
            {
                // With no file but fallback values given, those values replace the properties (the
                // maintenance flag stays, since no wartungsmodus is passed) and the file is
                // written only when Neudateispeichern is true; otherwise null is returned although
                // the properties were set. Without fallback values a missing file makes Load
                // throw, and the catch below reports it.
                if (!File.Exists(Dateipfad) && fallsNichtvorhanden.HasValue)
                {
                    var (indx, prt, (alias, passwrd, eMail), speicher) = fallsNichtvorhanden.Value;
                    Neusetzen(indx, prt, (alias, passwrd, new(eMail)));
                    return speicher ? Dateischreiben() : null;
                }
                XmlDocument doc = new();
                doc.Load(Dateipfad);

                // The Server element is required; a missing one throws here and ends in the catch,
                // with properties read so far left unchanged.
                XmlNode elementstamm = doc.SelectSingleNode($"/{XmlKnotennamen.Stammelement}/{XmlKnotennamen.Serversocketaddresse}") ?? throw new Exception($"{nameof(XmlNode)} = null");
                foreach (XmlAttribute subnode in elementstamm.Attributes)
                    switch (subnode.Name)
                    {
                        case XmlAttributnamen.IPadressenindex:
                            // short.Parse accepts only -32768 to 32767, so a value such as 70000
                            // throws OverflowException, handled by the catch; the parsed number is
                            // then cast to Index.
                            IPindex = (Index)short.Parse(subnode.Value);
                            break;
                        case XmlAttributnamen.Portnummer:
                            Port = short.Parse(subnode.Value);
                            break;
                    }
                // Bearbeiter is dereferenced without a check, so its absence throws into the
                // catch; absent attributes leave their properties at the previous values.
                foreach (XmlAttribute subnode in doc.SelectSingleNode($"/{XmlKnotennamen.Stammelement}/{XmlKnotennamen.AdminAnmeldedaten}")!.Attributes)
                    switch (subnode.Name)
                    {
                        case XmlAttributnamen.AdminAnmeldename:
                            Admin.UserName = subnode.Value;
                            break;
                        case XmlAttributnamen.AdminEmail:
                            Adminadresse = new(subnode.Value);
                            break;
                        case XmlAttributnamen.AdminAnmeldekennwort:
                            Admin.Password = subnode.Value;
                            break;
                    }
                XmlNode? sonstige = doc.SelectSingleNode($"/{XmlKnotennamen.Stammelement}/{XmlKnotennamen.Sonstiges}");
                // A node made here without wartungsmodus has no attributes and is not appended, so
                // a file without Sonstiges leaves ServerImWartungsmodus as it was and the document
                // unchanged.
                sonstige ??= NeuerSonstigesknoten(doc);
                foreach (XmlAttribute subnode in sonstige.Attributes)
                    if (subnode.Name is XmlAttributnamen.Wartungsmodus)
                        ServerImWartungsmodus = IsBinaryNum1(subnode.Value);

                return doc;
            }
            catch (Exception ex)
            {
                // The subject prefix names this method; the error text goes by mail and into a
                // message box, and the method then returns null.
                string meldenachrichtendateikennung = $"Exception bei {StringOf(nameof(Dateilesen), "nameof(Lizenzservernuetzlichen.Dateilesen)")}: ";
                EMailmeldung(meldenachrichtendateikennung, ex.Message);
                User32.MessageBox.Show(ex.Message, meldenachrichtendateikennung);
            }
            return null;
        }
        public XmlDocument?
        Dateischreiben()
        {
            try
            {
                // When Document reports a newly created document, it was built from the current
                // properties, so it is returned without the update pass below.
                var dokument = Document(default, out bool neu);
                if (neu) return dokument;

                // Only attributes already present are overwritten; a missing IPindex or Port
                // attribute is not added, so that value does not reach the file.
                foreach (XmlAttribute subnode in dokument.SelectSingleNode($"/{XmlKnotennamen.Stammelement}/{XmlKnotennamen.Serversocketaddresse}")!.Attributes)
                    switch (subnode.Name)
                    {
                        case XmlAttributnamen.IPadressenindex: subnode.Value = IPindex.ToString(); break;
                        case XmlAttributnamen.Portnummer: subnode.Value = Port.ToString(); break;
                    }
                foreach (XmlAttribute subnode in dokument.SelectSingleNode($"/{XmlKnotennamen.Stammelement}/{XmlKnotennamen.AdminAnmeldedaten}")!.Attributes)
                    switch (subnode.Name)
                    {
                        case XmlAttributnamen.AdminAnmeldename: subnode.Value = Admin.UserName; break;
                        case XmlAttributnamen.AdminEmail: subnode.Value = Adminadresse.Address; break;
                        case XmlAttributnamen.AdminAnmeldekennwort: subnode.Value = Admin.Password; break;
                    }
                // Sonstiges is ensured first: if absent it is appended carrying the current flag,
                // and the loop then writes the same value again.
                foreach (XmlAttribute subnode in SonstigesknotenExistenzsicherstellung(dokument)!.Attributes)
                    if (subnode.Name is XmlAttributnamen.Wartungsmodus)
                        subnode.Value = Logikstatus_.ToBinaryNumStr(ServerImWartungsmodus);

                // Saves over Dateipfad each time, replacing the whole file with the loaded
                // document plus the updated attributes.
                dokument.Save(Dateipfad);
                return dokument;
            }
            catch (Exception ex)
            {
                string meldenachrichtendateikennung = $"Exception bei {StringOf(nameof(Dateischreiben), "nameof(Lizenzservernuetzlichen.Dateischreiben)")}: ";
                // Write failures go through the instance Loggen, which mails if logging itself
                // fails, and are also shown in a message box titled with the process name.
                Loggen(meldenachrichtendateikennung + ex.Message, -1, LogLevel.Information);
                User32.MessageBox.Show(ex.Message, Anwendungsname);
            }
            return null;
        }
        /// <returns><see cref="XmlKnotennamen.Sonstiges"/></returns>
        public XmlNode
        SonstigesknotenExistenzsicherstellung(XmlDocument doc) => doc.SelectSingleNode($"/{XmlKnotennamen.Stammelement}/{XmlKnotennamen.Sonstiges}")
            ?? doc.DocumentElement!.AppendChild(NeuerSonstigesknoten(doc, ServerImWartungsmodus));
        /// <returns><see cref="XmlKnotennamen.Sonstiges"/></returns>
        private static XmlElement
        NeuerSonstigesknoten(XmlDocument doc, Optional<bool> wartungsmodus = default)
        {
            // Created with an empty prefix and the document's namespace URI; the caller decides
            // whether to append it, and without wartungsmodus the element carries no attributes.
            var neu = doc.CreateElement("", XmlKnotennamen.Sonstiges, doc.NamespaceURI);
            if (wartungsmodus.HasValue) XmlExts.CreateAppendAttribute(doc, neu, XmlAttributnamen.Wartungsmodus, Logikstatus_.ToBinaryNumStr(wartungsmodus.Value));
            return neu;
        }

        /// <summary>
        /// Read during type initialisation by Dateipfad, Loggendateipfad and Blacklistendateipfad,
        /// so AppGlobals must be ready by then, and later changes are not seen by those stored
        /// paths.
        /// </summary>
        public static string
        Anwendungsordnerpfad => AppGlobals.Anwendungsordnerpfad;

        /// <returns>Beispiel : Quelle: BAMTECeasy9.</returns>
        public string
        EMailquellenstempel => _EMailquellenstempel;
        /// <summary>
        /// Kenner becomes the subject and Beschreibung the body of the forwarded call.
        /// </summary>
        public void
        EMailmeldung(Beschreibungssatz<string> mitteilung,
                     Attachment? anlage = null,
                     int aufrufkenner = -1)
            => EMailmeldung(mitteilung.Kenner, mitteilung.Beschreibung, anlage, aufrufkenner);
        public void
        EMailmeldung(string betreff,
                     ReadOnlySpan<char> nachricht,
                     Attachment? anlage = null,
                     int aufrufkenner = -1,
                     MailAddress? kunde = null)
        {
            try
            {
                // The main recipient is kunde when given; otherwise the admin during maintenance
                // and Support outside it.
                MailAddress empfänger = kunde ?? (ServerImWartungsmodus ? Adminadresse : Support);
                // The second slot gets Support unless in maintenance or the recipient is Support,
                // and the third gets Adminadresse unless the recipient is Adminadresse, with ==
                // comparing MailAddress references. In maintenance without kunde this gives
                // (Adminadresse, null, null); a separate kunde object outside maintenance gives
                // (kunde, Support, Adminadresse). The body gets EMailquellenstempel appended.
                Exception? ex = Senden((empfänger, ServerImWartungsmodus || empfänger == Support ? null : Support, empfänger == Adminadresse ? null : Adminadresse)!, betreff, $"{nachricht}{EMailquellenstempel}".ToZeichenfolge(), anlage, (Support, ("mail.vendor.example", Admin)));
                // Senden reports failure by returning an exception; rethrowing it routes that case
                // into the same catch as thrown ones.
                if (ex != null) throw ex;
            }
            catch (Exception ex)
            {
                // Failures go to ServerLog.txt through the four-argument Loggen overload rather
                // than this class's Loggen(nachricht, ...), so this path does not lead back into
                // EMailmeldung; SMTP errors get a text naming SmtpClient.Send.
                if (ex is SmtpException)
                    Loggen(LogLevel.Information, aufrufkenner, $"{nameof(Exception)} bei {nameof(EMailmeldung)} während {StringOf(nameof(SmtpClient.Send))}: {ex.Message}", Loggendateipfad);
                else Loggen(LogLevel.Information, aufrufkenner, $"{nameof(Exception)} bei {nameof(EMailmeldung)}: {ex.Message}", Loggendateipfad);
            }
        }
        public static bool
        IsGeblacklistet(ReadOnlySpan<char> macAdrOhneTrennzeichen)
        {
            // Empty input or a missing blacklist file counts as not blacklisted.
            if (macAdrOhneTrennzeichen.IsEmpty || !File.Exists(Blacklistendateipfad)) return false;
            try
            {
                // Case-insensitive substring search over the whole file text, so entries need no
                // particular line layout; any read error is swallowed and yields false.
                if (File.ReadAllText(Blacklistendateipfad).AsSpan().Contains(macAdrOhneTrennzeichen, StringComparison.OrdinalIgnoreCase)) return true;
            }
            catch { }
            return false;
        }
        public void
        Loggen(ReadOnlySpan<char> nachricht,
               int aufruferkenner,
               LogLevel schwergrad = LogLevel.Information)
        {
            // Empty messages are dropped without touching the log.
            if (nachricht.IsEmpty) return;
            try
            {
                // The overload returns its failure instead of throwing; rethrowing sends it to the
                // catch, which mails the error text together with the caller id.
                Exception? ex = Loggen(schwergrad, aufruferkenner, nachricht, Loggendateipfad);
                if (ex != null) throw ex;
            }
            catch (Exception ex)
            {
                EMailmeldung(nameof(Loggen), ex.Message + Environment.NewLine + nameof(aufruferkenner) + ": " + aufruferkenner);
            }
        }
        public int
        SummeMAChexPaare(ReadOnlySpan<char> macAdrOhneTrennzeichen)
        {
            // Errors of the hex pair sum are only logged with caller id -1; the computed value is
            // returned in every case.
            int hsh = Authentifizierung.SummeMAChexPaare(macAdrOhneTrennzeichen, out Exception? ex);
            if (ex != null) Loggen("Exception bei " + nameof(SummeMAChexPaare) + ": " + ex.Message, -1);
            return hsh;
        }
        /// <summary>
        /// Code = sum * ((int)anwendung + 30) - 1, where the sum is computed from the hex digits
        /// when a string is given (its error discarded) or used directly when an int is given. With
        /// sum 100 and an enum value of 2 the code is 100 * 32 - 1 = 3199.
        /// </summary>
        public static int
        Aktivierungscode(BamAnwendung anwendung, OneOf<string, int> macadresse_HexziffernOrSummeMAChexPaare) =>
            (macadresse_HexziffernOrSummeMAChexPaare.TryPickT0(out string hexMAdr, out int hxsummeMAC_ortrennz) ? Authentifizierung.SummeMAChexPaare(hexMAdr, out _) : hxsummeMAC_ortrennz)
            * ((int)anwendung + 30)
            - 1;
        /// <summary>
        /// Trims and parses the entered text; on failure it returns false with the sum -1 and an
        /// empty hex string. Otherwise it obtains hex digits and their pair sum from
        /// Authentifizierung.SummeMAChexPaare(out ..., true) and compares with the code for that
        /// sum and product.
        /// </summary>
        internal static bool
        AktivierungscodeOK(ReadOnlySpan<char> aktivierungscode, BamAnwendung anwendung, out int code, out string macAdressehexziffern, out int summeMAChexPaare)
        {
            summeMAChexPaare = -1;
            macAdressehexziffern = string.Empty;
            if (!int.TryParse(aktivierungscode.Trim(), out code)) return false;
            summeMAChexPaare = Authentifizierung.SummeMAChexPaare(out macAdressehexziffern, true);
            return code == Aktivierungscode(anwendung, summeMAChexPaare);
        }
        /// <summary>
        /// Same formula as Aktivierungscode, fed either a hex string or a ready sum.
        /// </summary>
        public static bool
        AktivierungscodeOK(int code, BamAnwendung anwendung, OneOf<string, int> macadresse_HexziffernOrBytesumme) => code == Aktivierungscode(anwendung, macadresse_HexziffernOrBytesumme);
        /// <summary>
        /// Dispatches first on the name length, then on one character, to pick candidate spellings
        /// that are each confirmed by exact SequenceEqual; anything unmatched falls back to a
        /// case-sensitive Enum.TryParse, and to defaultreturn (-1 unless given) if that fails too.
        /// "BAMTECeasy9" has length 11 and 'e' at index 6, giving BAMTECEASY9; "BAME9" maps to the
        /// same value; "BEEPLATE Bemessung" (length 18, 'e' at index 10) gives BEE.
        /// </summary>
        public static int
        BamAnwendungsindex(ReadOnlySpan<char> anwendungsname, int defaultreturn = -1) => anwendungsname.Length switch
        {
            6 => anwendungsname[3] switch
            {
                'C' when anwendungsname.SequenceEqual("ZalbeVel".AsSpan())
                       || anwendungsname.SequenceEqual("ZALBEVEL".AsSpan()) => (int)BamAnwendung.ZalbeVel,
                'B' when anwendungsname.SequenceEqual("BamBIM".AsSpan()) => (int)BamAnwendung.BamBIM,
                'T' when anwendungsname.SequenceEqual("SollaVik".AsSpan()) => (int)BamAnwendung.SollaVik,
                'R' when anwendungsname.SequenceEqual("BamRED".AsSpan()) => (int)BamAnwendung.BamRED,
                _ => Enum.TryParse<BamAnwendung>(anwendungsname, out var ganz) ? (int)ganz : defaultreturn
            },
            8 => anwendungsname[1] switch
            {
                'a' when anwendungsname.SequenceEqual("BamLabel".AsSpan()) => (int)BamAnwendung.SollaVik,
                'E' when anwendungsname.SequenceEqual("BEEPLATE".AsSpan()) => (int)BamAnwendung.BEE,
                _ => Enum.TryParse<BamAnwendung>(anwendungsname, out var ganz) ? (int)ganz : defaultreturn
            },
            18 => anwendungsname[10] switch
            {
                'E' when anwendungsname.SequenceEqual("BEEPLATE BEMESSUNG".AsSpan()) => (int)BamAnwendung.BEE,
                'e' when anwendungsname.SequenceEqual("BEEPLATE Bemessung".AsSpan()) => (int)BamAnwendung.BEE,
                _ => Enum.TryParse<BamAnwendung>(anwendungsname, out var ganz) ? (int)ganz : defaultreturn
            },
            11 => anwendungsname[6] switch
            {
                'E' when anwendungsname.SequenceEqual("BAMTECEASY9".AsSpan()) => (int)BamAnwendung.BAMTECEASY9,
                'e' when anwendungsname.SequenceEqual("BAMTECeasy9".AsSpan()) => (int)BamAnwendung.BAMTECEASY9,
                _ => Enum.TryParse<BamAnwendung>(anwendungsname, out var ganz) ? (int)ganz : defaultreturn
            },
            5 => anwendungsname.SequenceEqual("BAME9".AsSpan()) ? (int)BamAnwendung.BAMTECEASY9 : Enum.TryParse<BamAnwendung>(anwendungsname, out var ganz) ? (int)ganz : defaultreturn,
            _ => Enum.TryParse<BamAnwendung>(anwendungsname, out var gz) ? (int)gz : defaultreturn
        };
        /// <summary>
        /// Reverse direction of BamAnwendungsindex: casts the number to BamAnwendung and formats it
        /// with the ToStr extension.
        /// </summary>
        public static string
        BamAnwendungsname(int anwendungsindex) => ((BamAnwendung)anwendungsindex).ToStr();
        /// <summary>
        /// The first color follows verification, the second release: Verifiziert true and Frei
        /// false give (OK, Nichtfrei).
        /// </summary>
        public static (Color Admin, Color Dateispeicherung)
        Statusmarkierung(bool Verifiziert, bool Frei) => (Verifiziert ? Statusfarben.OK : Statusfarben.Nichtverifiziert, Frei ? Statusfarben.OK : Statusfarben.Nichtfrei);
    }
}
