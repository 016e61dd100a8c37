/*
 * Supplies the program's fixed drawing colours and helper methods for System.Drawing.Color. The
 * static constructor sets every colour field and property first. It then builds StabdmsrFarben by
 * running each StabdmsrStandardEquivPaar through Stab_ISO, so the colour fields must be set before
 * that step. Bar colours come from rounding or converting a diameter to millimetres and matching
 * it in Stab_ISO. Layer colours are indexes into Einbaureihenfolge, which is built from the four
 * bLogo_UntenNachOben colours. The remaining extension methods parse, format, lighten, darken,
 * blend and compare colours.
 */
namespace Melmeren
{
using System;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Text.Json;
using System.Text.Json.Nodes;
using static Melmeren.CollectionExts;
using static Melmeren.Stabdmsrfarbe<System.Drawing.Color>;


public static partial class BamFarben
{
    /// <summary>
    /// Bar colours returned by Stab_ISO. Like the fields below, it is set only in the static
    /// constructor.
    /// </summary>
    internal static readonly Color Blau;
    internal static readonly Color Magenta;
    internal static readonly Color Zyan;
    internal static readonly Color Sattelbraun;
    internal static readonly Color Blauviolett;
    /// <summary>
    /// The fields named with underscores are named after their own RGB components.
    /// </summary>
    internal static readonly Color _210_50_10;
    internal static readonly Color _63_81_51;
    internal static readonly Color _110_140_90;
    internal static readonly Color _139_30_63;
    internal static readonly Color Koralle;
    internal static readonly Color Oliv;
    /// <summary>
    /// Pairs an inch diameter with a millimetre diameter. The last pair, 99, matches no case in
    /// Stab_ISO and gets Oliv.
    /// </summary>
    public static readonly ReadOnlyArray<StabdmsrStandardEquivPaar> StabdmsrFarbengruppe;
    /// <summary>
    /// One entry per StabdmsrFarbengruppe pair, in the same order, built by GetDmsrFarben.
    /// </summary>
    public static ReadOnlyArray<Stabdmsrfarbe<Color>> StabdmsrFarben { get; }

    public static (Color, Color, Color, Color) bLogo_UntenNachOben { get; }

    /// <summary>
    /// Holds the four logo colours in tuple order, and Lage(byte) indexes into it.
    /// </summary>
    public static readonly Lagencontainer<Color> Einbaureihenfolge;

    static BamFarben()
    {
        // Must come before Einbaureihenfolge, which reads the tuple items.
        bLogo_UntenNachOben = (
        Color.FromArgb(157,157,156), 
        Color.FromArgb(22, 65, 148),
        Color.FromArgb(220, 13, 21),
        Color.FromArgb(2, 153, 57));
        Einbaureihenfolge = new Lagencontainer<Color>(
        bLogo_UntenNachOben.Item1,
        bLogo_UntenNachOben.Item2,
        bLogo_UntenNachOben.Item3,
        bLogo_UntenNachOben.Item4);
        // Color.Empty has alpha 0 and no name, unlike any of the FromArgb colours below.
        Teppichfuellung = Color.Empty;
        Ausrollsymbol = Color.FromArgb(220, 13, 21);
        Band = Color.FromArgb(0, 33, 71);
        Betonumriss = Color.FromArgb(210, 210, 210);
        Betonumrissfuellung = Color.FromArgb(210, 210, 210);
        Lochfuellung = Color.FromArgb(255, 255, 255);
        Ueberrolllochfuellung = Color.FromArgb(255, 255, 0);
        BewFUmrissfuellung = Color.FromArgb(220, 250, 250);
        NGB = Color.FromArgb(0, 255, 0);
        Fehler = Color.FromArgb(255, 0, 0);
        DunkelmodusTastenhintergrund = Color.FromArgb(50, 50, 50);

        Blau = Color.FromArgb(0, 0, 255);
        Magenta = Color.FromArgb(255, 0, 255);
        Zyan = Color.FromArgb(0, 255, 255);
        Sattelbraun = Color.FromArgb(139, 69, 19);
        Blauviolett = Color.FromArgb(138, 43, 226);
        _210_50_10 = Color.FromArgb(210, 50, 10);
        _63_81_51 = Color.FromArgb(63, 81, 51);
        _110_140_90 = Color.FromArgb(110, 140, 90);
        _139_30_63 = Color.FromArgb(139, 30, 63);
        Koralle = Color.FromArgb(255, 127, 80);
        Oliv = Color.FromArgb(128, 128, 255);

        // Colour fields are assigned above this line because GetDmsrFarben calls Stab_ISO, which
        // reads them.
        StabdmsrFarbengruppe = CollectionExts.AsReadOnlyArray<StabdmsrStandardEquivPaar>(new StabdmsrStandardEquivPaar[]
        {
                new StabdmsrStandardEquivPaar(0.25f, 6),
                new StabdmsrStandardEquivPaar(0.315f, 8),
                new StabdmsrStandardEquivPaar(0.375f, 10),
                new StabdmsrStandardEquivPaar(0.5f, 12),
                new StabdmsrStandardEquivPaar(0.551f, 14),
                new StabdmsrStandardEquivPaar(0.625f, 16),
                new StabdmsrStandardEquivPaar(0.709f, 18),
                new StabdmsrStandardEquivPaar(0.75f, 20),
                new StabdmsrStandardEquivPaar(0.875f, 22),
                new StabdmsrStandardEquivPaar(99f, 99),
        });
        StabdmsrFarben = CollectionExts.AsReadOnlyArray<Stabdmsrfarbe<Color>>(GetDmsrFarben(StabdmsrFarbengruppe.AsSpan()));

    }

    #region Stereotyp
    public const char RGBtrenner = ',';
    #region Zeichenfarben
    #region Zukünftig für Bewehrung

    /// <summary>
    /// Builds an array of the same length as the span. Each colour is chosen only from IsoMM, and
    /// the pair is carried along. For example, (0.315, 8) gets Blau, and an empty span gives an
    /// empty array.
    /// </summary>
    public static Stabdmsrfarbe<Color>[] GetDmsrFarben(ReadOnlySpan<StabdmsrStandardEquivPaar> farbengruppe)
    {
        var arr = new Stabdmsrfarbe<Color>[farbengruppe.Length];
        for (int i = 0; i < farbengruppe.Length; i++)
        {
            var bLogo_MITPaar = farbengruppe[i];
            // Rebuilds the pair in the (inch, millimetre) order used by the table.
            arr[i] = new Stabdmsrfarbe<Color>(Stab_ISO(bLogo_MITPaar.IsoMM), new(bLogo_MITPaar.AstmZoll, bLogo_MITPaar.IsoMM));

        }
        return arr;
    }
    #endregion

    public static Color Teppichfuellung { get; }

    public static Color Ausrollsymbol { get; }

    public static Color Band { get; }
    public static Color Betonumriss { get; }
    public static Color Betonumrissfuellung { get; }
    public static Color Lochfuellung { get; }
    public static Color Ueberrolllochfuellung { get; }
    /// <summary>
    /// Alias with no storage of its own, so it always equals Betonumriss.
    /// </summary>
    public static Color Bewehrungsfeldumriss => Betonumriss;
    public static Color BewFUmrissfuellung { get; }
    #region NGB
    public static Color NGB { get; }
    #endregion
    #region Fehler
    public static Color Fehler { get; }
    #endregion

    #region main.cs__Checkbox_CheckedChanged
    public static Color DunkelmodusTastenhintergrund { get; }
    #endregion
    #endregion
    #endregion

    #region DesWendens

    #region Ermittlung von Farben des Betonstabstahlfarben

    /// <summary>
    /// Reads the span from the read-only array on each access.
    /// </summary>
    private static ReadOnlySpan<Stabdmsrfarbe<Color>> StabdmsrFarbenSpan => StabdmsrFarben.AsSpan();
    #region Rundstahl nach "ISO"(im Grunde DIN) ODER Baraufmachung EN 1792 

    /// <summary>
    /// Uses exact float matches, so 8 gives Blau but 8.4 falls to Oliv. A value of 6 reuses the
    /// colour for 8. Stab rounds inputs first for this reason.
    /// </summary>
    public static Color Stab_ISO(float dmsrISO_mm) => dmsrISO_mm switch
    {
        8 => Blau,
        10 => Magenta,
        12 => Zyan,
        14 => Sattelbraun,
        16 => Blauviolett,
        18 => _210_50_10,
        20 => _139_30_63,
        22 => Koralle,
        6 => Stab_ISO(8),
        _ => Oliv
    };
    /// <summary>
    /// Passes the precomputed table to the span overload.
    /// </summary>
    public static Color StabdmsrISO(int dmsr_mm) => StabdmsrISO(StabdmsrFarbenSpan, dmsr_mm);
    /// <summary>
    /// Needs unsafe to pass EqualsASTM as a function pointer, which Farbe&lt;float&gt; uses to
    /// match table entries by inch value.
    /// </summary>
    public unsafe static Color FarbeASTM(float dmsr_inch_3Dezimal) => BamFarben.Farbe<float>(StabdmsrFarbenSpan, dmsr_inch_3Dezimal, &StabdmsrStandardEquivPaar.EqualsASTM);

    /// <summary>
    /// Rounds an arbitrary millimetre value to a nearby ISO diameter before the exact match in
    /// Stab_ISO.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Color Stab(float durchmesserMM) => Stab_ISO(Rundstahlmasz.RundenDmsrMmAufNaeheISO((float)durchmesserMM));


    /// <summary>
    /// Converts inches to millimetres and then takes the same rounding path as Stab.
    /// </summary>
    public static Color Stab_ASTM(float dmsrInch) => Stab(dmsrInch * Einheiten.FLT_FactorInToMm);

    /// <summary>
    /// Invokes the given delegate directly, so a null delegate throws.
    /// </summary>
    public static Color Stab(float dmsrMM, Func<float, Color> farbenErmittler) => farbenErmittler(dmsrMM);

    /// <summary>
    /// An imperial bar number is cast to byte and turned into an inch diameter. Otherwise a value
    /// that Rundstahlmasz judges to be inches is converted to millimetres. Any other value is taken
    /// as millimetres.
    /// </summary>
    public static Color Stab(float barSize, bool isImperialBarNum) => isImperialBarNum
        ? Stab_ASTM(Rundstahlmasz.FindImperialBarD_InchOf((byte)barSize))
        : Rundstahlmasz.BarDiameterIsInInch(barSize) ? Stab(barSize * Einheiten.FLT_FactorInToMm) : Stab(barSize);

    #endregion Rundstahl nach "ISO"(im Grunde DIN) ODER Baraufmachung EN 1792 

    #endregion 

    #region Farben von Lagen


    #region Ist Verkrüppelung
    /// <summary>
    /// Obsolete with error set to true, so any call fails to compile.
    /// </summary>
    [Obsolete("12.02.2025 Ersatz: Lage mit byte Parameter",true)]
    internal static Color Lage(Lagenseite seitenbezDE, Hauptrichtung stabrichtungDE)
    {
        return seitenbezDE == Lagenseite.O
            ? (byte)stabrichtungDE == 0 ? Color.FromArgb(220, 13, 21) : Color.FromArgb(22, 65, 148)
            : (byte)stabrichtungDE == 0 ? Color.FromArgb(22, 65, 148) : Color.FromArgb(157, 157, 156);
    }
    public static Color Lage(byte einbaufolge)
    {
        // Normalises the install order before indexing, so the index always falls inside the four
        // colours. The second output is discarded.
        return Einbaureihenfolge[BamLage.Einbau.NormalisierterIndex(einbaufolge, out _)];
    }



    #endregion

    #endregion

    #endregion


    #region Greift system.drawing.color
    #region Überprüfen

    /// <summary>
    /// Compares packed ARGB values only. A named colour and a FromArgb colour with the same
    /// channels therefore match, whereas Color's equality operator also compares names.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool Matches(this in Color lhs, Color rhs) => lhs.ToArgb() == rhs.ToArgb();
    #endregion
    #region String -> Color
    /// <summary>
    /// Leaves the splitting on commas and the byte conversion to Zahlen_.TryParse.
    /// </summary>
    public static bool TryParseRGB(string farbeRGB, out (byte r, byte g, byte b) farbe) => Zahlen_.TryParse<byte>(farbeRGB, out farbe, [',']);
    public static bool TryParseRGB(string farbeRGB, out Color farbe)
    {
        var ret = TryParseRGB(farbeRGB, out (byte r, byte g, byte b) mitExt);
        // On success the colour is opaque. On failure it is default(Color), the same as
        // Color.Empty.
        farbe = ret ? Color.FromArgb(mitExt.r, mitExt.g, mitExt.b) : default;
        return ret;
    }


    #endregion
    #region Besorgen 附加功效

    /// <summary>
    /// Keeps R, G and B and replaces only alpha.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Color TransparenzErsetzt(this in Color f, byte transparenzwertAlpha)
        => Color.FromArgb(transparenzwertAlpha, f.R, f.G, f.B);

    public static ProportionalRGB<T> ToProportionalRGB<T>(in this Color farbe) where T : IFloatingPoint<T>, IMinMaxValue<T> => new(farbe);
    /// <summary>
    /// https://learn.microsoft.com/de-de/dotnet/api/system.drawing.color.fromargb?view=net-10.0
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining), Ermittlung("Siehe FromArgb")]
    public static Color FromBitmasksOfRGB(int rgbBitmask)
    {
        // Masking keeps only the low three bytes. Red is the lowest byte, so 0x00FF8000 gives
        // R=0x00, G=0x80, B=0xFF, and the result is always opaque.
        var rgb = (uint)rgbBitmask;
        return Color.FromArgb
        (
          (int)(rgb & 0xFF),       // Rot
          (int)((rgb >> 8) & 0xFF), // Grün
          (int)((rgb >> 16) & 0xFF) // Blau
      );
    }
    #region CellBored
    public static int ToOle(in this Color color) => System.Drawing.ColorTranslator.ToOle(color);
    #endregion
    /// <summary>
    /// Writes uppercase hex without alpha, e.g. (22,65,148) gives "#164194". This matches ZuHex
    /// with mitAlpha left false.
    /// </summary>
    public static string BamStringFormat(this Color clr) => $"#{clr.R:X2}{clr.G:X2}{clr.B:X2}";
    /// <summary>
    /// Joins R, G and B with RGBtrenner, the same comma that TryParseRGB splits on.
    /// </summary>
    public static string ToStringRGB(in this Color farbe) => (farbe.R, farbe.G, farbe.B).ToChSV(RGBtrenner);
    #region Proxy F{optimal}{api...}
    [Ermittlung("absAufhellfaktor: analog zu zu GetBrightness")]
    internal static Color Aufhellen(in this Color farbe, Intervall01stelle<float> absAufhellfaktor)
    {
        // Moves each channel toward 255 by the factor and truncates. For example, R=100 with 0.5
        // gives 100+155*0.5=177.5, which becomes 177. Alpha is kept.
        int neuesR = (int)(farbe.R + (255 - farbe.R) * absAufhellfaktor.Wert);
        int neuesG = (int)(farbe.G + (255 - farbe.G) * absAufhellfaktor.Wert);
        int neuesB = (int)(farbe.B + (255 - farbe.B) * absAufhellfaktor.Wert);

        return Color.FromArgb(farbe.A, (neuesR), (neuesG), (neuesB));
    }
    [Ermittlung("absAbdunkelfaktor: analog zu zu GetBrightness")]
    internal static Color Abdunkeln(in this Color farbe, Intervall01stelle<float> absAbdunkelfaktor)
    {
        // Scales each channel toward 0. For example, R=200 with 0.25 gives 150. Alpha is kept.
        int neuesR = (int)(farbe.R * (1 - absAbdunkelfaktor)); // 同时等于 (int)(farbe.R - (farbe.R * absAbdunkelfaktor))
        int neuesG = (int)(farbe.G * (1 - absAbdunkelfaktor));
        int neuesB = (int)(farbe.B * (1 - absAbdunkelfaktor));

        return Color.FromArgb(farbe.A, neuesR, neuesG, neuesB);
    }

    /// <summary>
    /// Interpolates all four channels linearly. A factor of 0 returns this colour and 1 returns the
    /// other. Results are truncated, not rounded.
    /// </summary>
    internal static Color MischenMit(in this Color farbe, in Color andereFarbe, Intervall01stelle<float> mischFaktor)
    {
        int neuesR = (int)(farbe.R + (andereFarbe.R - farbe.R) * mischFaktor.Wert);
        int neuesG = (int)(farbe.G + (andereFarbe.G - farbe.G) * mischFaktor.Wert);
        int neuesB = (int)(farbe.B + (andereFarbe.B - farbe.B) * mischFaktor.Wert);
        int neuesAlpha = (int)(farbe.A + (andereFarbe.A - farbe.A) * mischFaktor.Wert);
        return Color.FromArgb(neuesAlpha, neuesR, neuesG, neuesB);
    }
    #region Api...
    internal static string ZuHex(this Color farbe, bool mitAlpha = false)
    {
        return mitAlpha ? $"#{farbe.A:X2}{farbe.R:X2}{farbe.G:X2}{farbe.B:X2}" : $"#{farbe.R:X2}{farbe.G:X2}{farbe.B:X2}";
    }

    /// <summary>
    /// Weighted luma scaled to 0..1. For example, (22,65,148) gives 61.605/255, about 0.24, and
    /// white gives 1.
    /// </summary>
    internal static float Helligkeit(this Color farbe)
    {
        return (0.299f * farbe.R + 0.587f * farbe.G + 0.114f * farbe.B) / 255f;
    }

    internal static bool IstHell(this Color farbe)
    {
        return BamFarben.Helligkeit(farbe) > 0.5f;
    }

    /// <summary>
    /// Returns an opaque grey whose level is 1 minus the luma, so the input alpha is dropped and
    /// white becomes black.
    /// </summary>
    internal static Color InvertierteHelligkeit(this Color farbe)
    {
        float helligkeit = BamFarben.Helligkeit(farbe);
        int CAbgleich = (int)((1 - helligkeit) * 255);
        return Color.FromArgb(CAbgleich, CAbgleich, CAbgleich);
    }


    internal static Color KontrastVordergrundSchwarzOrWeiss(this Color hintergrund)
    {
        // Uses a strict comparison, so luma of exactly 0.5 gets white text.
        return BamFarben.Helligkeit(hintergrund) > 0.5 ? Color.Black : Color.White;
    }

    /// <summary>
    /// The ratio does not depend on argument order and ranges from 1 (equal luminance) to 21 (black
    /// against white, 1.05/0.05).
    /// </summary>
    internal static double KontrastVerhältnis(this Color farbe, Color andereFarbe)
    {
        double s1 = RelativeLeuchtdichte(farbe);
        double s2 = RelativeLeuchtdichte(andereFarbe);
        double hellste = Math.Max(s1, s2);
        double dunkelste = Math.Min(s1, s2);
        return (hellste + 0.05) / (dunkelste + 0.05);
    }

    private static double RelativeLeuchtdichte(Color farbe)
    {
        double r = farbe.R / 255.0;
        double g = farbe.G / 255.0;
        double b = farbe.B / 255.0;

        // Linearises the sRGB channel: small values are divided by 12.92 and the rest use the 2.4
        // power curve.
        r = r <= 0.03928 ? r / 12.92 : Math.Pow((r + 0.055) / 1.055, 2.4);
        g = g <= 0.03928 ? g / 12.92 : Math.Pow((g + 0.055) / 1.055, 2.4);
        b = b <= 0.03928 ? b / 12.92 : Math.Pow((b + 0.055) / 1.055, 2.4);

        // Weights the linear channels into relative luminance in 0..1, which KontrastVerhältnis
        // offsets by 0.05.
        return 0.2126 * r + 0.7152 * g + 0.0722 * b;
    }

    #endregion

    #endregion


    #endregion
    #endregion
}
}
