/*
 * Builds, formats and parses carpet labels: a component label, the '_' separator, then a running
 * number combined with an installation layer label, as in F.003_5.102. The ref struct holds the
 * two parts as spans over memory it does not own; ToString joins them and Parse splits them at the
 * last '_'. LaufendeNrMitLagebez builds the number part from project settings in AppGlobals. It
 * picks one of three forms: plain layer number, prefix label or suffix label. The remaining
 * helpers recover a running number from a label, a float code, a carpet file or file names, and
 * KontrollierteLfdNr picks a number that is not yet taken.
 */
using System.Buffers;
using System.Collections.Frozen;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using static Melmeren.Zahlzeichenformatierdaten;

using Bezeichnung = string;
using LfdNrMitLagebez = System.ReadOnlySpan<char>;

namespace Melmeren;

public ref partial struct Teppichbezeichnung
{
    public const char Lfdnr_SuffixformatTrenner = ' ';
    public const char Komponententrenner = '_';
    public const int MinZeichenlaenge = 5;
    public const byte MaxZeichenlaengeSuffixEinbaulagenbez = 4;
    public const byte Richtwert_MaxBauteilbezkomponentenzeichenanzahl = 6;
    public const byte Richtwert_MaxZeichenanzahl = 14;
    /// <summary>
    /// Both parts are spans over caller memory, so a value must not outlive the string it was built
    /// or parsed from; being a ref struct, it cannot be stored on the heap.
    /// </summary>
    public ReadOnlySpan<char> Bauteilbez;
    public ReadOnlySpan<char> LfdNrMitLagebez;

    /// <summary>
    /// Separator characters of the label format: '_' between components, '.' between layer and
    /// number, and a space before a suffix layer label.
    /// </summary>
    public static FrozenSet<char> ReservierteZeichen = new char[] { '_', '.', Lfdnr_SuffixformatTrenner }.ToFrozenSet();

    public static Zeichenfolge DefaultSuffixEinbaulagenbezeichnung { get; } = Zeichenfolge.Empty;

    /// <param name="bauteilbez">e.g. F.003</param>
    /// <param name="lfdNrMitLagebez">e.g. 5.102</param>
    public Teppichbezeichnung(ReadOnlySpan<char> bauteilbez, ReadOnlySpan<char> lfdNrMitLagebez)
    {
        Bauteilbez = bauteilbez;
        LfdNrMitLagebez = lfdNrMitLagebez;
    }
    /// <summary>
    /// The number part is a freshly built string, so the span stays valid for as long as this value
    /// is in use.
    /// </summary>
    public Teppichbezeichnung(int lfdNr, string bauteilbez, byte lageEinbaureihenfolge, byte offsetAufLageEinbaureihe) :
        this(bauteilbez.AsSpan(), LaufendeNrMitLagebez(lfdNr, lageEinbaureihenfolge, offsetAufLageEinbaureihe).AsSpan())
    {
    }

    public static string LaufendeNrMitLagebez(int lfdNr, byte lageEinbaureihe, byte offsetAufLageEinbaureihe)
    {
        // One stack buffer serves whichever branch runs; the interpolated string copies the
        // formatted span before the method returns.
        Span<char> zeichenpuffer = stackalloc char[11];
        var einbaulagenbez = AppGlobals.Bauteil.EinbauLagenbezeichnungSelektion(lageEinbaureihe, (AppGlobals.Projekt.BenutzerEinbaubezeichnungen, AppGlobals.Projekt.BenutzerEinbaubezeichnungIsPraefix), out var isPraefix);
        var lfdnrformat = MinZiffernanzahlSpezifizierer[AppGlobals.Bauteil.FuehrendeNullenFuerTeppichLfdnr];
        // With no layer label, the number is prefixed by the numeric layer. The byte sum is
        // widened to int, so a layer of 200 with an offset of 100 gives "300", not a wrapped byte.
        if (einbaulagenbez.Length==0)
        {
            return $"{lageEinbaureihe + offsetAufLageEinbaureihe}{'.'}{lfdNr.ToSpan_Invariant(zeichenpuffer, lfdnrformat.AsSpan())}";
        }
        // Anything but an explicit True, including an undetermined state, selects the suffix form:
        // number, space, layer label.
        if (isPraefix != Bool3states.True)
        {
            return $"{lfdNr.ToSpan_Invariant(zeichenpuffer, lfdnrformat.AsSpan())}{Lfdnr_SuffixformatTrenner}{einbaulagenbez}";
        }
        else
        {
            return $"{einbaulagenbez}{'.'}{lfdNr.ToSpan_Invariant(zeichenpuffer, lfdnrformat.AsSpan())}";
        }
    }
    public static string EinbauLagenbezeichnung(byte lageEinbaureihenfolge) => AppGlobals.Bauteil.EinbauLagenbezeichnung_(lageEinbaureihenfolge, (AppGlobals.Projekt.BenutzerEinbaubezeichnungen, AppGlobals.Projekt.BenutzerEinbaubezeichnungIsPraefix));
    /// <summary>Z. B.: F.001_0.001 bzw. W.001_1.001</summary>
    public override readonly string ToString()
    {
        // Allocates exactly the joined length: with "F.003" and "5.102" that is 5 + 1 + 5 = 11
        // characters, giving "F.003_5.102".
        var vollausgeschrieben = new Span<char>(new char[Bauteilbez.Length + 1 + LfdNrMitLagebez.Length]);
        Bauteilbez.CopyTo(vollausgeschrieben);
        vollausgeschrieben[Bauteilbez.Length] = Komponententrenner;
        LfdNrMitLagebez.CopyTo(vollausgeschrieben, Bauteilbez.Length + 1);
        return vollausgeschrieben.ToString();
    }

    public static Teppichbezeichnung Parse(string vollkomponententeppichbez, ReadOnlySpan<char> defaultreturn = default)
    {
        var span = vollkomponententeppichbez.AsSpan();
        // Splits at the last separator, so a component label that contains '_' stays whole. For
        // "F.003_5.102", idx is 5 and the parts are "F.003" and "5.102".
        var idx = span.LastIndexOf(Komponententrenner);
        var lfdnramtrenner = idx + 1;
        if (idx >= 0 && lfdnramtrenner < span.Length)
        {
            return new(span[..idx], span[lfdnramtrenner..]);
        }
        // Covers a missing separator, a trailing '_' with nothing after it, and a null string,
        // whose span is empty.
        return new(defaultreturn, defaultreturn);
    }
    public static int ParseFuerLfdNr(LfdNrMitLagebez lfdNrMitLagebez)
    {
        Index senkpunkt = Index.DefaultUngueltig();
        if (lfdNrMitLagebez.IsNullOrEmpty())
        {
            return 0;
        }
        {
            // The index of the dot is assigned only when the float parse succeeds. A plain number
            // such as "42" returns 42 here, with any fraction truncated by the cast.
            if (float.TryParse(lfdNrMitLagebez, AppGlobals.InvariantCulture, out var gesamtzahl) && (senkpunkt =
                        lfdNrMitLagebez.IndexOf('.')).Ungueltig())
            {
                return (int)gesamtzahl;
            }
        }
        if (senkpunkt.Ungueltig())
        {
            // Runs when the text is not a number, or when the float parse failed. The final
            // character is excluded, so a trailing dot is never taken as the separator.
            var letztepunktidx = lfdNrMitLagebez[..^1].LastIndexOf('.');
            senkpunkt = letztepunktidx;
        }
        // For "5.102" the separator is at 1, so the digits start at 2 and parse to 102.
        Index lfdnr = (int)senkpunkt + 1;
        if (senkpunkt.IsValid() && lfdnr.IsValid(lfdNrMitLagebez.Length)
            && int.TryParse(lfdNrMitLagebez.Slice(lfdnr.Wert), out var lfdnrVollstaendig))
        {
            return lfdnrVollstaendig;
        }
        // Reached by suffix forms such as "102 W", where there is no usable dot; the first number
        // parsed from position 0 is returned.
        return lfdNrMitLagebez.AnyParsed(0).Value.Item1;
    }
    public static int ParseFuerLfdNr_FuerAlleQuelle(string tepbezeichnung)
    {
        if (tepbezeichnung.IsNullOrEmpty())
        {
            return 0;
        }
        {
            // Unlike Parse, this splits at the first '_', so everything after it goes to
            // ParseFuerLfdNr, and the result is used only if LaufendeNr accepts it.
            Index defaultultimo = tepbezeichnung.IndexOf(Komponententrenner);
            int lfdnr;
            if (defaultultimo.IsValid()
                    && (defaultultimo = 1 + (int) defaultultimo) < tepbezeichnung.Length
                    && Melmeren.LaufendeNr<int>.IsValid(lfdnr = ParseFuerLfdNr(tepbezeichnung.AsSpan((int) defaultultimo))))
            {
                return lfdnr;
            }
        }
        var teppichbez = LetzteKomponente(tepbezeichnung.AsSpan());
        var erstesIntegerzeichenIdx = teppichbez.IndexOfAny(CharExts.Integerzeichen);
        if (erstesIntegerzeichenIdx == -1)
        {
            return 0;
        }
        var ziffernseparatorenSuffixformateIdx = teppichbez.IndexOf('.');
        // The scan starts after the first dot if there is one, otherwise at the first digit. Each
        // number found is stored, and the loop jumps to its end. The last one wins.
        var auf_Lfdnr_relevanteAb_mehrstellig =
            ziffernseparatorenSuffixformateIdx > -1 ? ziffernseparatorenSuffixformateIdx + 1 : erstesIntegerzeichenIdx;
        var zifferninfleszenzen = new int[Math.Max(auf_Lfdnr_relevanteAb_mehrstellig.Count_minTOmax(teppichbez.LastIndex()), 0)];
        Index zifferninflex_count = 0;
        for (var i = auf_Lfdnr_relevanteAb_mehrstellig; i < teppichbez.Length; i++)
        {
            var zifferninflex = teppichbez.AnyParsedInZahlenChSV<int>(i, Lfdnr_SuffixformatTrenner);
            if (zifferninflex.HasValue)
            {
                zifferninfleszenzen[(int)zifferninflex_count++] = zifferninflex.Value.Item1;
                i = (int)zifferninflex.Value.Item2.Ende;
            }
        }
        if (zifferninflex_count > 0)
        {
            return zifferninfleszenzen[(int)(zifferninflex_count - 1)];
        }
        else
        {
            return 0;
        }
    }

    /// <summary>Ermittelt eine freie laufende Nr.<br/>
    /// Prüft auch bezeichnung auf gültige LfdNr, falls lfdNr ungültig ist.</summary>
    public static int KontrollierteLfdNr(int lfdNr, string bezeichnung, SortierteSammlung<int> besetzteNrs, int startNr = 1)
    {
        // An invalid lfdNr is first recovered from the label. A recovered or given number that is
        // already taken is replaced by the next free one from startNr.
        if (!Melmeren.LaufendeNr<int>.IsValid(lfdNr))
        {
            if (!bezeichnung.IsNullOrEmpty())
            {
                lfdNr = ParseFuerLfdNr_FuerAlleQuelle(bezeichnung);
            }
            if (!Melmeren.LaufendeNr<int>.IsValid(lfdNr)
                    || besetzteNrs.Contains(lfdNr))
            {
                lfdNr = NextFreieLfdNr(besetzteNrs.AsSpan(), startNr);
            }
        }
        else if (besetzteNrs.Contains(lfdNr))
        {
            lfdNr = NextFreieLfdNr(besetzteNrs.AsSpan(), startNr);
        }
        // The chosen number is added to the caller's collection, so later calls with the same
        // collection see it as occupied.
        besetzteNrs.Add(lfdNr);
        return lfdNr;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Bezeichnung Bezeichnung(int lfdnr, byte einbauLageIndex, byte offsetAufEinbaulageindex, Bezeichnung bauteilbez) =>
        new Teppichbezeichnung(lfdnr, bauteilbez, einbauLageIndex, offsetAufEinbaulageindex).ToString();
    internal static Bezeichnung Bezeichnung(Bezeichnung bauteilbez, Bezeichnung bezeichnungszahl) => $"{bauteilbez}{Komponententrenner}{bezeichnungszahl}";
    /// <summary>
    /// Combines layer and number into one float with '.' as the separator; LaufendeNr reverses it.
    /// </summary>
    internal static float BezeichnungsZahl(int lfdNr, byte einbauLageIndex) => Zahlen_.New<float>(einbauLageIndex, lfdNr, float.NaN, '.');
    /// <summary>Bezeichnungszahl.Bruchteil ohne einbauLageIndex, dann jedoch bei lfdNr&gt;9999 evtl. fehlerhaft.</summary>
    internal static int LaufendeNr(float bezeichnungsZahl)
    {
        // A whole value holds the layer as its leading digit. 5007 has four digits and leading
        // digit 5, so 5007 − 5·10³ = 7.
        if (bezeichnungsZahl.IsGanzzahl())
        {// 5007 von 5.007
            var gzahlvorLfdnr = (int)bezeichnungsZahl;
            var ziffernZzahl = gzahlvorLfdnr.ZiffernanzahlIn();
            return (int)(gzahlvorLfdnr - (gzahlvorLfdnr.ErsteZiffer()*Math.Pow(10, ziffernZzahl - 1)));
        }
        return bezeichnungsZahl.FraktionsteilAs<float,int>();
    }
    [Deprecated_("09.07.2024: Nutzt SortierteSammlung")]
    public static int NextFreeSequenceNumber(Span<int> besetzteLfdNrn, [Optional, DefaultParameterValue(1)] int startNr, bool besetztNrsSortiert=false)
    {
        if (besetzteLfdNrn.IsNullOrEmpty())
        {
            return (int)startNr;
        }
        if (!besetztNrsSortiert)
        {
            // Sorts the caller's data in place when it is not flagged as sorted; an empty input
            // returns startNr unchanged.
            besetzteLfdNrn.Sort();
        }
        return NextFreieLfdNr(besetzteLfdNrn, (int)startNr);
    }
    [Deprecated_("09.07.2024: Nutzt SortierteSammlung")]
    public static int NextFreeSequenceNumber(int[] besetzteLfdNrn, [Optional, DefaultParameterValue(1)] int startNr, bool besetztNrsSortiert=false)
    {
        if (besetzteLfdNrn.IsNullOrEmpty())
        {
            return (int)startNr;
        }
        if (!besetztNrsSortiert)
        {
            besetzteLfdNrn.Sort();
        }
        return NextFreieLfdNr(besetzteLfdNrn, (int)startNr);
    }
    internal static float NxtFreieTeppichZahl(List<int> besetzteLfdNrn, byte einbauIndex)
    {
        var zahlzeichenS = besetzteLfdNrn.AsSpan();
        var lfdnr = NextFreeSequenceNumber(zahlzeichenS, 1, false);
        return Teppichbezeichnung.BezeichnungsZahl(lfdnr, einbauIndex);
    }
    public static int LeseLfdNrAusDatei(string teppichdateipfad)
    {
        try
        {
            // Any failure is swallowed and gives 0: a missing file, fewer than nine lines, or a
            // ninth line shorter than the three-character prefix.
            var zeilen = File.ReadAllLines(teppichdateipfad);
            var zeileLfdNr = zeilen[8];
            if (int.TryParse(zeileLfdNr.AsSpan("C  ".Length).Trim(), out var lfdNr))
            {
                return lfdNr;
            }
        }
        catch { }
        return 0;
    }
    public static byte LeseLageindexAusDatei(string teppichdateipfad)
    {
        try
        {
            var zeilen = File.ReadAllLines(teppichdateipfad);
            var zeileLageindex = zeilen[13];
            // byte.TryParse rejects values above 255 as well as non-numbers, and both give 0.
            // Exceptions are shown in a message box instead of being swallowed.
            if (byte.TryParse(zeileLageindex.AsSpan("C  ".Length).Trim(), out var lagenr))
            {
                return lagenr;
            }
        }
        catch (Exception ex) { User32.MessageBox.Show(ex.Message, nameof(LeseLfdNrAusDatei)); }
        return 0;
    }
    public static int[] LfdNrnAusDateipfadExtrahieren(FileInfo[] btFiles, int defaultLfdNr = 0)
    {
        if (btFiles.IsNullOrEmpty())
        {
            return Array.Empty<int>();
        }
        // The first file's extension length is applied to every file in the array.
        var ExtensionLen = btFiles[0].Extension.Length;
        int[] lfdNrn = new int[btFiles.Length];
        (int ExtensionLen, bool canConcat) übersprung = (ExtensionLen, true);
        var defaultLfdNrstring = defaultLfdNr.ToString();
        for (var i = 0; i < btFiles.Length; i++)
        {
            // Each file's extracted text is parsed as a whole number, with defaultLfdNr both as
            // the fallback text and as the parse default.
            lfdNrn[i] = LfdNrAusDateipfadSub(btFiles, i, übersprung, defaultLfdNrstring).ParseGanzzahl(defaultLfdNr);
        }
        return lfdNrn;
    }
    public static string[] LfdNrnAusDateipfadXtrahieren(FileInfo[] btFiles, string defaultLfdNr = "0")
    {
        if (btFiles.IsNullOrEmpty())
        {
            return Array.Empty<string>();
        }
        var ExtensionLen = btFiles[0].Extension.Length;
        string[] lfdNrn = new string[btFiles.Length];
        (int ExtensionLen, bool canConcat) übersprung = (ExtensionLen, true);
        for (var i = 0; i < btFiles.Length; i++)
        {
            lfdNrn[i] = LfdNrAusDateipfadSub(btFiles, i,übersprung, defaultLfdNr);
        }
        return lfdNrn;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static string LfdNrAusDateipfadSub(FileInfo[] btDateien, int iDatei, (int ExtensionLen, bool canConcat) ubersprung, string defaultreturnLfdNr = "0")
    {
        // A negative index means no usable dot was found, and the default string is returned.
        // Otherwise the text runs from just after that dot up to the last dot index reported.
        int PunktIdxExtrahiertbasis_Bitok = String_.IndexOf(btDateien[iDatei].FullName, '.', ubersprung, out var letztesPunktindex);
        if (PunktIdxExtrahiertbasis_Bitok > -1)
        {
            var dateipfad = btDateien[iDatei].FullName;
            var lfdNrStart = PunktIdxExtrahiertbasis_Bitok + 1;
            return dateipfad.Substring(lfdNrStart, lfdNrStart.Count_minTOmax(letztesPunktindex));
        }
        return defaultreturnLfdNr;
    }
}
