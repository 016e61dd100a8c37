/*
 * Holds the data of one layer (Lage): bar groups, generated table rows and positions, and the
 * positioning settings. Bar groups are saved to a versioned binary file. Dateilesen reads a
 * leading version number and branches on it. Versions below 11 go to a raw byte parser. Newer
 * files get an optional positioning header and then fixed-order records until the end of the
 * stream. On any error it retries with the version-10 and version-9 file names. Dateischreiben
 * always writes the current layout through a temporary file. The second part of the class adds
 * imperial length parsing, moving positions within a span, and TabellenMgr, which builds the paged
 * header and footer rows of the exported steel list.
 */
#nullable enable
namespace Melmeren
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Numerics;
    using System.Text.Json.Serialization;

    public sealed partial class NichtBamBewEinerLage
    {
        /// <summary>
        /// A property, so each access yields a fresh tuple: 1, an empty path and false.
        /// </summary>
        public static (int NachkommaSt, string NachkommaVonPfad, bool LaengeFuerPos) DefaultPositionierungsbasis => (1, "",false);
        /// <summary>
        /// Starts at the defaults. The first constructor replaces it only when pos.Item1 passes
        /// LaufendeNr&lt;int&gt;.IsValid.
        /// </summary>
        public (int Item1, string Item2, bool Item3) Positionierung = DefaultPositionierungsbasis;
        public List<string[]> Tabellenzeilen;
        public List<Stabposition> Positionen;
        public int Positionenanzahl => Positionen is not null ? Positionen.Count : 0;
        public CircaGleichheit<double, double> LaengenvergleichZurPositionierung;
        public List<BamStabgruppe> Stabgruppen;
        /// <summary>
        /// Both constructors set it, as declared by SetsRequiredMembers.
        /// </summary>
        public required short Lage;
        /// <summary>
        /// Base extension. Dateiendung_ appends a version's HauptBez to it.
        /// </summary>
        private const string VersionsloseDateiendung = ".bz";

        /// <param name="pos">
        /// pos besteht aus : ([0|1|2|3]int aroBasis, string aroPos, bool ausLSStabgrpnAbgeleitet)
        /// falls pos == null dann Defaultwerte, falls nicht null aber lückenhaft wird gecheckt
        /// </param>
        [SetsRequiredMembers]
        public NichtBamBewEinerLage(int iLage, int stabgruppenanzahl = 0, (int, string, bool) pos = default)
        {
            Tabellenzeilen = [];
            // A null pos.Item2 falls back to the current path, which is the default "". Item3 is
            // taken as given.
            if (LaufendeNr<int>.IsValid(pos.Item1))
                Positionierung = (pos.Item1, pos.Item2 ?? Positionierung.Item2, pos.Item3);
            Positionen = [];
            // Only reserves capacity; the list starts empty.
            Stabgruppen = new(stabgruppenanzahl);
            // The layer number is narrowed to short by a plain cast.
            Lage = (short)iLage;
        }
        /// <summary>
        /// Chains to the first constructor with the default pos, then loads the file. The read
        /// result is discarded, and a missing file leaves Stabgruppen empty.
        /// </summary>
        [SetsRequiredMembers]
        public NichtBamBewEinerLage(int iLage, string dateipfad, int anzStabgrpn = 0) : this(iLage, anzStabgrpn)
            => Dateilesen(dateipfad);

        /// <summary>
        /// Replaces null collections with empty ones and a null positioning path with "". This lets
        /// Clear, Add and the string writes in Dateischreiben run without a null check.
        /// </summary>
        public void AufNullKontrollieren()
        {
            Tabellenzeilen ??= [];
            Positionen ??= [];
            Stabgruppen ??= [];
            // The ref local points into the tuple field itself, so ??= updates Positionierung in
            // place and not a copy.
            ref string? ar = ref Positionierung.Item2; ar ??= "";
        }

        /// <summary>
        /// Expects all three collections to be non-null; AufNullKontrollieren restores them if
        /// needed.
        /// </summary>
        public void ClearCollections()
        {
            Tabellenzeilen.Clear();
            Positionen.Clear();
            Stabgruppen.Clear();
        }
        /// <summary>
        /// One call to TabelleGenerieren replaces Tabellenzeilen, Positionen and
        /// LaengenvergleichZurPositionierung. It returns true only when the new row list is neither
        /// null nor empty.
        /// </summary>
        public bool Tabellengenerierung(string rolloutplanNr)
            => !(Tabellenzeilen = TabelleGenerieren(rolloutplanNr, Stabgruppen.AsSpan(), out LaengenvergleichZurPositionierung, out Positionen, Positionierung)).IsNullOrEmpty();
#nullable disable
        /// <summary>
        /// Creates the list when it is null. Any exception is logged with level "F" and reported as
        /// false.
        /// </summary>
        public bool StabgruppeAppend(BamStabgruppe nbb)
        {
            try
            {
                Stabgruppen ??= [];
                Stabgruppen.Add(nbb);
                return true;
            }
            catch (Exception e) { BamGlo.Einsatzmgr.SchreibeLog("F", nameof(BamNBB), "StabgruppeAppend",
                $"iLage: {Lage} Stabgruppenanzahl: {Stabgruppen.Count} Error: {e.Message}");
                return false;
            }
        }
        /// <summary>
        /// An index at or beyond Count is ignored but still returns true and still writes when
        /// requested. A negative index makes RemoveAt throw, which is logged and returns false.
        /// With write set, the file is saved to the default path and the save result is ignored.
        /// </summary>
        public bool StabgruppeDelete(int iGruppe, bool write = false)
        {
            try {
                if (Stabgruppen is not null && Stabgruppen.Count > iGruppe)
                    Stabgruppen.RemoveAt(iGruppe); // Platz mit folgender Stabgruppe füllen
                if (write)
                    _ = Dateischreiben(null);
                return true;
            }
            catch (Exception e) {
                BamGlo.Einsatzmgr.SchreibeLog("F", nameof(BamNBB), "StabgruppeDelete",
                $"iLage: {Lage} Stabgruppenindex: {iGruppe} Error: {e.Message}");
                return false; 
            }
        }
#nullable enable
        public void Clear()
        {
            Tabellenzeilen.Clear();
            Positionen.Clear();
            Stabgruppen.Clear();
        }


        // =========================================================== Datenverwaltung ===================================================
        public void Vers9ToVers10()
        {
            if (Stabgruppen is null) return;
            foreach (BamStabgruppe sg in Stabgruppen)
            {
                if(!sg.IsVert)
                {
                    sg.LaengsmaxQmin *= -1; sg.LaengsminQmin *= -1; sg.LaengsminQmax *= -1; sg.LaengsmaxQmax *= -1;
                    sg.Reset(true);
                }
            }
        }
        /// <summary>
        /// Does the same as Vers9ToVers10 and also sets the transverse inclination to π/2. Running
        /// Vers9ToVers10 and then this method negates the bounds twice, so their signs end where
        /// they began.
        /// </summary>
        public void Vers10ToVers11()
        {
            if (Stabgruppen is null) return;
            const double π_Halbe = Math.PI * .5d;
            foreach (BamStabgruppe sg in Stabgruppen)
            {
                if(!sg.IsVert)
                {
                    sg.QuerrichtungsInklination = π_Halbe;
                    sg.LaengsmaxQmin *= -1; sg.LaengsminQmin *= -1; sg.LaengsminQmax *= -1; sg.LaengsmaxQmax *= -1;
                    sg.Reset(true);
                }
            }
        }

        /// <summary>
        /// The name is "Zusatz_", then the layer folder name, then the extension.
        /// </summary>
        public static string Dateiname(int iLage, Versionszahl version = default)
        => "Zusatz_" +
           BamLage.OrdnernameDeGr(iLage) + Dateiendung_(version);
        /// <summary>
        /// The default or an invalid version gives the current library extension. Any other version
        /// gives ".bz" plus its HauptBez, which is how the version-9 and version-10 files are
        /// located.
        /// </summary>
        public static string Dateiendung_(Versionszahl version = default)
            => version.IsUngueltig() ? Dateiendung : VersionsloseDateiendung + version.HauptBez;
        public static string Dateiendung { get; } = VersionsloseDateiendung + Builddaten.LibraryVersion.HauptBez;
        /// <summary>
        /// Matches only files with the current version's extension.
        /// </summary>
        public static string DateiSuchmuster { get; } = "*" + Dateiendung;
        public string Dateipfad()
            => Dateipfad(Lage, BamGlo.Bauteil.OrdnerPfad);
        /// <summary>
        /// The path is the component folder, then the layer folder, then the file name.
        /// </summary>
        public static string Dateipfad(int iLage, string bauteilOrdnerPfad, Versionszahl version = default)
            => Path.Combine(bauteilOrdnerPfad, BamLage.OrdnernameDeGr(iLage), Dateiname(iLage, version));
        /// <summary>
        /// Stabgruppen is emptied before the existence check, so a missing file returns false with
        /// an empty list.
        /// </summary>
        public bool Dateilesen(string? dateipfad = null)
        {
            BinaryReader? br = null;
            try
            {
                dateipfad ??= Dateipfad();
                Stabgruppen = [];
                if (!File.Exists(dateipfad))
                {
                    BamGlo.Einsatzmgr.SchreibeLog("D", nameof(BamNBB), "Dateilesen", $"Datei nicht gefunden: ({dateipfad})");
                    return false;
                }

                using (br = new(new FileStream(dateipfad, FileMode.Open)))
                {
                    // The first four bytes are read as a single-precision version. Every later
                    // field depends on this value.
                    float version = br.ReadSingle();
                    bool isVert = BamLage.IsETA(Lage);

                    // Old files are not parsed from this stream. The reader is closed and
                    // DateiLiesVers9_10 reads the file whose extension belongs to the version
                    // found.
                    if (version < 11f)
                    {
                        br.Close();
                        return DateiLiesVers9_10(Path.ChangeExtension(dateipfad, Dateiendung_(new(version))));
                    }
                    // The positioning header exists from 12.13 on. Its boolean was added in
                    // 12.203; before that LaengeFuerPos keeps its default false.
                    if (version >= 12.13f) // seit 12.13 associative Stabpositionierungen
                    {
                        Positionierung = (br.ReadInt32(), br.ReadString(), version >= 12.203f ? br.ReadBoolean() : DefaultPositionierungsbasis.LaengeFuerPos);
                    }
                    // Capacity is estimated at about 50 bytes per record, so a 1000-byte stream
                    // reserves 21 entries.
                    Stabgruppen.EnsureCapacity(1 + (int)(br.BaseStream.Length / 50));
                    // From 12.207 on, the inclination is stored as an 8-byte double, before that
                    // as a 4-byte float.
                    bool leseMit_64BitInkination = version >= 12.207f;
                    // Records are read until the end of the stream. A truncated last record throws
                    // inside the read, which leads to the catch and the version-9/10 fallback.
                    while (br.BaseStream.Position != br.BaseStream.Length)
                    {
                        // Object initializers run in textual order, so this order must equal the
                        // write order in Dateischreiben. IsVert comes from the layer, not from the
                        // file.
                        BamStabgruppe nbb = new()
                        {
                            Dmsr = br.ReadSingle(), IsVert = isVert, Quermin = br.ReadDouble(), Quermax = br.ReadDouble(),
                            LaengsmaxQmin = br.ReadDouble(), LaengsminQmin = br.ReadDouble(),
                            LaengsmaxQmax = br.ReadDouble(), LaengsminQmax = br.ReadDouble(),
                            Stabanzahl = br.ReadUInt16(),
                            QuerrichtungsInklination = leseMit_64BitInkination ? br.ReadDouble() : br.ReadSingle(),
                            Offset = br.ReadXY_DBL(),
                            Zusatzbeschriftung = version >= 12.11f ? br.ReadString() : "",
                            Verlegungskategorie = version >= 12.12f ? br.ReadByte<TernaryNumSys>() : default
                        };
                        Stabgruppen.Add(nbb);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // After logging, the version-10 file is tried first. Because of ||, the version-9
                // file is read only if that attempt fails.
                br?.Close();
                BamGlo.Einsatzmgr.SchreibeLog("F", nameof(BamNBB),"Dateilesen", "iLage: " + Lage.ToString() + " Pfad: " + dateipfad.Trim() + " Error: " + e.Message);
                return DateiLiesVers9_10(Path.ChangeExtension(dateipfad!, Dateiendung_(new(10f)))) ||
                       DateiLiesVers9_10(Path.ChangeExtension(dateipfad!, Dateiendung_(new(9f))));
            }
        }
        /// <summary>
        /// Parses the legacy layout from raw bytes with BitConverter in host byte order. A
        /// non-empty byteArr is used directly and no file is read. A record has 30 bytes: a float,
        /// six Int32 values and a UInt16 (4 + 24 + 2).
        /// </summary>
        private bool DateiLiesVers9_10(string dateipfad, byte[]? byteArr = null)
        {
            try
            {
                if (byteArr.IsNullOrEmpty())
                {
                    if (!File.Exists(dateipfad))
                    {
                        BamGlo.Einsatzmgr.SchreibeLog("D", nameof(BamNBB), "DateiLiesVers9_10", "Datei nicht gefunden:( " + dateipfad + ")");
                        Stabgruppen = [];
                        return false;
                    }
                    byteArr = File.ReadAllBytes(dateipfad);
                }
                int i = 0;
                int groese = 30;
                // The first four bytes are taken as a version and rounded to one decimal. At 10.1
                // or above, they are skipped as a header and each record grows to 50 bytes.
                bool leseMit11Zusatz = Zahlen_.Gerundet(BitConverter.ToSingle(byteArr, i), 1) >= 10.1f;
                if (leseMit11Zusatz)
                {
                    i += 4;
                    groese = 50;
                }

                bool isVert = BamLage.IsETA(Lage);
                Stabgruppen = new(1 + (byteArr.Length / groese));
                while (i < byteArr.Length)
                {
                    BamStabgruppe nbb = new() { Dmsr = BitConverter.ToSingle(byteArr, i) };
                    i += 4;
                    nbb.IsVert = isVert;
                    // The stored Int32 values are widened into the double fields.
                    nbb.Quermin = BitConverter.ToInt32(byteArr, i);
                    i += 4;
                    nbb.Quermax = BitConverter.ToInt32(byteArr, i);
                    i += 4;
                    nbb.LaengsmaxQmin = BitConverter.ToInt32(byteArr, i);
                    i += 4;
                    nbb.LaengsminQmin = BitConverter.ToInt32(byteArr, i);
                    i += 4;
                    nbb.LaengsmaxQmax = BitConverter.ToInt32(byteArr, i);
                    i += 4;
                    nbb.LaengsminQmax = BitConverter.ToInt32(byteArr, i);
                    i += 4;
                    nbb.Stabanzahl = BitConverter.ToUInt16(byteArr, i);
                    i += 2;
                    if (leseMit11Zusatz)
                    {
                        // Skips the 20 extra bytes per record that this layout carries and that
                        // are not read.
                        i += 20;
                    }
                    Stabgruppen.Add(nbb);
                }
                return true;
            }
            catch (Exception e) { BamGlo.Einsatzmgr.SchreibeLog("F", nameof(BamNBB), "DateiLiesVers9_10",
                $"iLage: {Lage} Pfad: {dateipfad} Error: {e.Message}")
            ; }
            return false;
        }
        public bool Dateischreiben(string? dateipfad = null)
        {
            // The write order below matches what Dateilesen expects for versions from 12.207 on:
            // version, positioning int, string and bool, then each group's fields.
            dateipfad ??= Dateipfad();

            // The old file is replaced only after the new one has been written completely, so a
            // failure while writing keeps the previous file.
            try {
            if (Stabgruppen != null)
                {
                    string tmpPfad = dateipfad + ".tmp";
                    using (BinaryWriter bw = new(new FileStream(tmpPfad, FileMode.Create)))
                    {
                    BinaryWriterReader.Write(bw, Builddaten.LibraryVersion); bw.Write(Positionierung.Item1); bw.Write(Positionierung.Item2); bw.Write(Positionierung.Item3);
                    for (int i = 0; i < Stabgruppen.Count; i++)
                    {
                        BamStabgruppe nbb_i = Stabgruppen[i];
                        bw.Write(nbb_i.Dmsr); bw.Write(nbb_i.Quermin); bw.Write(nbb_i.Quermax);
                        bw.Write(nbb_i.LaengsmaxQmin); bw.Write(nbb_i.LaengsminQmin); bw.Write(nbb_i.LaengsmaxQmax); bw.Write(nbb_i.LaengsminQmax);
                        bw.Write(nbb_i.Stabanzahl); bw.Write(nbb_i.QuerrichtungsInklination);
                        bw.WriteXY_DBL(in nbb_i.Offset);
                        bw.Write(nbb_i.Zusatzbeschriftung);
                        // Pairs with ReadByte<TernaryNumSys> in Dateilesen.
                        bw.WriteByte(nbb_i.Verlegungskategorie);
                    }
                    }
                    // The old file is deleted first because File.Move without an overwrite flag
                    // throws when the target exists.
                    if (File.Exists(dateipfad)) File.Delete(dateipfad);
                    File.Move(tmpPfad, dateipfad);
                    return true;
                }
                // With a null Stabgruppen nothing is written; the case is logged at level "D".
                BamGlo.Einsatzmgr.SchreibeLog("D", nameof(BamNBB), "Dateischreiben", $"iLage: {Lage} sg = null ");
                return false;
            }
            catch (Exception e) {
                BamGlo.Einsatzmgr.SchreibeLog("F", nameof(BamNBB), "Dateischreiben",
                    $"iLage: {Lage} Pfad: {dateipfad.Trim()} Error: {e.Message}");
                return false;
            }
        }
        // ======================================================== Tabellenmgr ================================================================
        public static void VordefiniertePositionenAnwenden(Span<Stabposition> positionen, string? csvDateipfad, out CircaGleichheit<double, double> laengenvergleichZurPositionierung)
        {
            // With no positions there is nothing to apply, and the comparison stays default.
            if (positionen.Length == 0)
            {
                laengenvergleichZurPositionierung = default;
                return;
            }
            // Only the first position's diameter decides between the inch tolerance and the metric
            // tolerance for the whole span.
            bool isImperialReinforcement = Rundstahlmasz.IsImperialBarDiameter(positionen[0].Dmsr);
            laengenvergleichZurPositionierung = isImperialReinforcement ?
                BamGlo.Projekt.StabpositionLaengentoleranzZollGR() : BamGlo.Projekt.StabpositionLaengentoleranzGR();
            VordefiniertePositionenAnwenden(positionen, laengenvergleichZurPositionierung, csvDateipfad, isImperialReinforcement);
        }

    }
}
#nullable disable
namespace Melmeren
{
    #nullable enable

    using Microsoft.CodeAnalysis;
    using System;
    using System.Collections.Generic;
    using System.Numerics;    

    public sealed partial class NichtBamBewEinerLage
    {
        internal static float ImperialeStabnummer(float astmBarDiameter_Inch) => Rundstahlmasz.ImperialBarNrOf(astmBarDiameter_Inch);
        /// <summary>
        /// Returns an empty Optional when the text does not parse as feet, inches and fractions.
        /// Otherwise the total in inches is rounded by Rundstahlmasz.Runden.
        /// </summary>
        internal static Optional<T> ImperialeLaengeGerundet<T>(string imperialDist) where T : IFloatingPoint<T>
            => FootInchFractionSys.TryParseTotalInch(imperialDist, out T laenge) ? Rundstahlmasz.Runden<T>(laenge) : default(Optional<T>);
        internal static Optional<T> ImperialeLaenge<T>(string imperialDist) where T : IFloatingPoint<T>
            => FootInchFractionSys.TryParseTotalInch(imperialDist, out T laenge) ? laenge : default(Optional<T>);
        internal static Optional<T> ZahlwertParsen<T>(string txt) where T : IFloatingPoint<T>
            => Zahlen_.TryParse(txt, out T wert) ? wert : default(Optional<T>);
        /// <summary>
        /// The dummy index is invalid, so no external index is adjusted.
        /// </summary>
        internal static void PositionVerschieben(Span<Stabposition> positionen, Index aktuellerOrt, System.Index zielort)
        {
            Index dummy = Index.DefaultUngueltig();
            PositionVerschiebenUndIndexAktualisieren(positionen, aktuellerOrt, zielort, ref dummy);
        }
        /// <summary>
        /// Only zielort.Value is used, so a from-end System.Index such as ^2 is treated like 2. V
        /// is the move direction, +1 or -1. The method returns early when the target equals the
        /// start, when the first neighbour in that direction lies outside the span, or when
        /// abstände_1 is zero or less. Moving right shifts right-hand neighbours down; moving left
        /// shifts left-hand neighbours up. A valid tracked index is then corrected as if one item
        /// were removed at zielort (V = 1) or inserted there (V = -1).
        /// </summary>
        internal static void PositionVerschiebenUndIndexAktualisieren(Span<Stabposition> positionen, Index aktuellerOrt, System.Index zielort, [System.Runtime.InteropServices.Optional] ref Index zuAktualisierender)
        {
            // zielort bekommt den ausgewählten Nachbarn. Der aktuelle index schiebt sich in Richtung des Nachbarn
            if ((Index)zielort.Value == aktuellerOrt) return;
            int V = Zahlen_.Sign(zielort.Value - aktuellerOrt, 1);
            if ((aktuellerOrt + V).Ungueltig(positionen.Length)) return;
            int abstände_1 = zielort.Value.Count_Checked(aktuellerOrt.Wert) - 1;
            if (abstände_1 <= 0) return;
            if (V == 1)
                positionen.ShiftRHSneighboursDown(aktuellerOrt, abstände_1, out _);
            else
                positionen.ShiftLHSneighboursUpward(aktuellerOrt, abstände_1, out _);

            if (zuAktualisierender.IsValid(positionen.Length))
            {
                zuAktualisierender = V == 1 ? zuAktualisierender.UpdatedUponRemoveItems((Index)zielort.Value, 1) : zuAktualisierender.UpdateUponInsertItems((Index)zielort.Value, 1);
            }		
        }
        /// <summary>
        /// für Excelexport. Eine Kopie gilt mit Änderungen in DotNetExportToExcel
        /// </summary>
        public class TabellenMgr
        {
            public string[][] Kopfzeilen;
            public int Seitenanzahl, AktuelleSeitenNr;
            public const byte Kopfzeilenanzahl = 5;
            public const byte Fusszeilenanzahl = 2;
            public const byte RegelSpaltenanzahl = 6;
            public const byte SpaltenanzahlVorSeitennummerBeschriftung = 0;
            /// <summary>
            /// Equals Kopfzeilenanzahl + StabpositionszeilenanzahlProSeite + Fusszeilenanzahl, that
            /// is 5 + 30 + 2.
            /// </summary>
            public const byte ZeilenanzahlProSeite = 37;
            public const byte StabpositionszeilenanzahlProSeite = 30;
            public const byte LaengenNkommastellen = 2;
            public const byte MassenNkommastellen = 3;
            /// <summary>
            /// Two footer rows, each with one empty cell.
            /// </summary>
            private static readonly string[][] Fusszeilen = [[""], [""]];		
            public TabellenMgr(string rolloutplanNr, EinheitenMLT units, int positionenCount, out List<string[]> textZeilenStahlListe)
            {
                AktuelleSeitenNr = 1;
                // The page count is rounded up, so 65 positions give 3 pages and 0 positions give
                // 0.
                Seitenanzahl = (int)Math.Ceiling(positionenCount / (double)StabpositionszeilenanzahlProSeite);
                Zeichenfolge stahlBez = new(BamGlo.Projekt.Stahlbez);
                // The diameter unit reads "Ø mm" for millimetres; any other length base gets "Ø
                // #".
                string rm = units.Laengenbasis == LaengeneinheitStufe.mm ? "Ø " + units.Laengenbasis.ToString() : "Ø #";
                string restMeter = Einheiten.Bezeichnung(units.LaengeNaechsteStufe);
                Kopfzeilen = [[$"{BamGlo.Bauteil.Vollname} | " +
                               $"{BamSprache.Uebersetzung(797)} {rolloutplanNr}"],
                              [BamSprache.Uebersetzung(791, stahlBez)],
                              [SeitennummerBeschriftung()],
                              [BamSprache.Uebersetzung(638), BamSprache.Uebersetzung(401), BamSprache.Uebersetzung(1782),
                              BamSprache._1x_Laenge, BamSprache.Sigma_Laenge, BamSprache.Uebersetzung(795)],
                              ["[" + BamSprache.Uebersetzung(796) +
                              "]", "[" + BamSprache.Uebersetzung(93) +
                              "]", "[" + rm + //Ø [mm]
                              "]", "[" + restMeter + //1x Länge
                              "]", "[" + restMeter + //Σ Länge
                              "]", "[" + Einheiten.Bezeichnung(units.Masse) + //Gewicht
                              "]"]];
                // Reserves 8 rows per page plus one per position; 65 positions on 3 pages reserve
                // 89.
                textZeilenStahlListe = new(8 * Seitenanzahl + positionenCount);
                // The first page's five header rows go in here. AddRange adds the same array
                // references that Kopfzeilen holds.
                textZeilenStahlListe.AddRange(Kopfzeilen);
            }
            public string SeitennummerBeschriftung()
            {
                // Page 2 of 3 gives the Page label followed by " 2/3".
                return "" + $"{BamSprache.Page} " + $"{AktuelleSeitenNr}" + $"/" + $"{Seitenanzahl}";
            }
            /// <summary>
            /// Order matters: the previous page's footers are added first, then the page number is
            /// raised, then the headers are appended. Count-3 is the third of the five header rows
            /// just added, which is the page label. That row is cloned before it is changed because
            /// every page shares the Kopfzeilen arrays; editing in place would relabel all pages.
            /// </summary>
            public void NeueSeiteHinzufuegenIn(List<string[]> stahllistezeilen, bool fusszeilenDavorEinschliessen = true)
            {
                if (fusszeilenDavorEinschliessen)
                    stahllistezeilen.AddRange(Fusszeilen);
                AktuelleSeitenNr++;
                stahllistezeilen.AddRange(Kopfzeilen);
                int i = stahllistezeilen.Count-3;
                string[] Neu = (string[])stahllistezeilen[i].Clone();
                Neu[0] = SeitennummerBeschriftung();
                stahllistezeilen[i] = Neu;
            }
        }
    }
}
#nullable disable
