/*
 * Derives paper dimensions for the ISO, ANSI and ARCH series from one base size per standard,
 * reaching smaller formats by repeatedly halving the long side; ArchE1 instead has fixed
 * dimensions. The Papierformat enum is treated as consecutive blocks of five values per standard:
 * ISO from 0, ANSI from 5 and ARCH from 10, with ARCH having a sixth slot. The standard, the
 * position within a standard and the A4 equivalent are therefore all computed by arithmetic on the
 * enum value. Papiermasze is the central lookup, and the Papiergroesse constructor, the margin
 * helpers and the conversion factors all start from its result. Papiergroesse itself holds an
 * immutable width, height and unit and formats them as text.
 */
using System.Buffers;
using System.Xml.XPath;

namespace Melmeren;
public readonly partial struct Papiergroesse
{
    public static readonly (short Breite, short Hoehe) A4masze = (210, 297);

    #region Normenreihe

    public static Papierstandard[] Papierstandards { get; } =
       Enum_.GetValues<Papierstandard>();

    public static string[] PapierstandardsStr { get; } = Enum_.GetNames<Papierstandard>();

    public static Papierformat[] Papierformate { get; } = Enum_.GetValues<Papierformat>();

    /// <summary>
    /// Holds one base size per standard, in millimetres for ISO and in inches for ANSI and ARCH.
    /// Papiermasze and Seitenverhaeltnis find the entry by the standard's byte value, while
    /// ISO_FormateA and UmrechnungsfaktorVonA0 read position 0 directly as the ISO base.
    /// </summary>
    public static ReadOnlyArray<(Papierstandard Standard, short Breite, short Hoehe)
       > StandardmaszeVonGrundlagen = new (Papierstandard Standard, short Breite, short Hoehe)[]
       {
          (Papierstandard.ISO, 841, 1189), (Papierstandard.ANSI, 34, 44),
          (Papierstandard.ARCH, 36, 48)
       }.AsReadOnlyArray();

    /// <summary>
    /// ArchE1 in inches; it does not follow the halving rule from the ARCH base, so it is
    /// special-cased wherever sizes or ratios are derived.
    /// </summary>
    public static (byte, byte) StandardmaszeArchE1 => (30, 42);

    /// <summary>
    /// Halves the height with integer division and makes the old width the new height, so the
    /// result stays portrait: 841 x 1189 gives 594 x 841, and 210 x 297 gives 148 x 210 after
    /// truncating 148.5.
    /// </summary>
    public static (int Breite, int Hoehe) NxtStandardmaszeNachRegel(int aktuelleBreite,
                                                                    int aktuelleHoehe)
    {
        (int Breite, int Hoehe) result = (aktuelleHoehe / 2, aktuelleBreite);
        return result;
    }

    #endregion

    public bool IstImQuerformat => Breite > Hoehe;

    public readonly float Breite;
    public readonly float Hoehe;
    public readonly LaengeneinheitStufe Einheit;

    /// <summary>
    /// Takes the format's portrait size and unit from Papiermasze, then scales it by the factor
    /// pair via FaktorisierteAbmessungen, with the precision chosen by StdNachkommastellenanzahl
    /// for the unit.
    /// </summary>
    public Papiergroesse(Papierformat grundlage, (float Wert, float Prozentualer) faktor)
    {
        (var breite, var hoehe, Einheit) = grundlage.Papiermasze(false, 1);
        var norm =
          FaktorisierteAbmessungen<float>(
             new Tupel<float>(breite, hoehe),
             faktor, StdNachkommastellenanzahl(Einheit.IsImperial()));
        (Breite, Hoehe) = norm;
    }
    /// <summary>
    /// Stores the dimensions unchanged and derives only the unit from the flag.
    /// </summary>
    public Papiergroesse((float Breite, float Hoehe) abmessungen, bool imperial)
    {
        Einheit = (imperial ? LaengeneinheitStufe.inch : LaengeneinheitStufe.mm);
        Breite = abmessungen.Breite;
        Hoehe = abmessungen.Hoehe;
    }

    /// <summary>
    /// Starts from the ISO base and applies the halving rule seven times, each step reading the
    /// previous entry truncated to int: 841 x 1189, 594 x 841, 420 x 594, 297 x 420, 210 x 297, 148
    /// x 210, 105 x 148, 74 x 105 mm.
    /// </summary>
    public static Papiergroesse[] ISO_FormateA()
    {
        var result = new Papiergroesse[8];
        result[0] = new Papiergroesse(
           ((float)StandardmaszeVonGrundlagen[0].Breite, 
            (float)StandardmaszeVonGrundlagen[0].Hoehe), false);
        for (var i = 1; i < result.Length; i++)
        {
            result[i] = new Papiergroesse(NxtStandardmaszeNachRegel
               ((int)result[i - 1].Breite, (int)result[i - 1].Hoehe), false);
        }

        return result;
    }

    /// <summary>
    /// A5 and A6 come from scaling A3 and A4 by one half on both factor components, not from the
    /// halving rule.
    /// </summary>
    public static Papiergroesse A5() => new Papiergroesse(Papierformat.A3, (0.5f, 0.5f));

    public static Papiergroesse A6() => new Papiergroesse(Papierformat.A4, (0.5f, 0.5f));

    /// <summary>
    /// Uses the standard's A4 equivalent, which is the fifth format of its block, with the factor
    /// pair (1, 0.25).
    /// </summary>
    public static Papiergroesse ViertelhoeheA4EquivVom(Papierstandard std)
    {
        return new Papiergroesse(std.A4Equiv(),  
            (1f, 0.25f));
    }

    /// <summary>
    /// Orders the two dimensions with Itemsgruppen.Sortiert so the text does not depend on
    /// orientation. Each value is written into its own 18-character stack buffer before the spans
    /// go to the static overload.
    /// </summary>
    public string MaszeFormat(string suffix = "")
    {
        var sortiert = Itemsgruppen.Sortiert((Breite, Hoehe));
        Span<char> pufferA = stackalloc char[18];
        Span<char> pufferB = stackalloc char[18];
        return MaszeFormat(sortiert.Item1.ToSpanEN(pufferA), sortiert.Item2.ToSpanEN(pufferB),
                           Einheit, suffix);
    }

    /// <summary>
    /// The space before the suffix is always written, so an empty suffix leaves a trailing space
    /// after the unit's Bezeichnung.
    /// </summary>
    public static string MaszeFormat(ReadOnlySpan<char> abmessungA,
                                     ReadOnlySpan<char> abmessungB,
                                     LaengeneinheitStufe einheit,
                                     ReadOnlySpan<char> suffix = default)
    {
        return $"{abmessungA} x {abmessungB} {einheit.Bezeichnung()} {suffix}";
    }

    /// <returns>A0 oder ARCH E1</returns>
    public static Papierformat DefaultPaperformat(bool imperial)
    {
        return imperial ? Papierformat.ArchE1 : Papierformat.A0;
    }

    public static (Papierstandard Standard, Papierformat Format)
       DefaultPaper(bool imperial)
    {
        var format = DefaultPaperformat(imperial);
        return (format.Standard(), format);
    }

    /// <summary>
    /// Imperial sizes such as 8.5 in get the N1 setting, and whole millimetres get N0.
    /// </summary>
    public static BinaryNumSys StdNachkommastellenanzahl(bool imperial) =>
       imperial ? 
       BinaryNumSys.N1 : BinaryNumSys.N0;

    public Abmessungen<float> Abmessungen() => new (Breite, Hoehe);
}
public static class PapierExts
{
    /// <summary>
    /// Formats the unscaled portrait size through the Papiergroesse constructor with the factor
    /// pair (1, 1).
    /// </summary>
    public static string MaszeFormat(this Papierformat format)
    {
        return new Papiergroesse(format, (1f, 1f)).MaszeFormat("");
    }

    /// <param name="landscape">Querformat</param>
    public static (float Breite, float Hoehe, LaengeneinheitStufe Einheit) 
       Papiermasze(
       this Papierformat format, bool landscape = false, float abmessungSkalierfaktor = 1)
    {
        var standard = format.Standard();
        var einheit = standard.IsImperial() ? LaengeneinheitStufe.inch : LaengeneinheitStufe.mm;
        float breite, hoehe;
        if (format == Papierformat.ArchE1)
        {
            (breite, hoehe) = Papiergroesse.StandardmaszeArchE1;
        }
        else
        {
            // Looks up the standard's base size. The loop then applies the halving rule once per
            // step, from the standard's first format up to the requested one. For example, ANSI at
            // index 9 takes four steps: 34 x 44, 22 x 34, 17 x 22, 11 x 17, 8 x 11.
            var grundlage = Papiergroesse.StandardmaszeVonGrundlagen
               .AsSpan()
               .FirstBy(PapierstandardsIndexSelektor, (byte)standard);
            (int Breite, int Hoehe) format4Masse = (grundlage.Item2, grundlage.Item3);
            // The increment sits in the condition, so the step count is the format value minus the
            // start index; a standard's first format keeps the base size unchanged.
            for (var i = (int)standard.StartindexInPapierformate();
                 i++ < (int)format;
                 format4Masse = Papiergroesse.NxtStandardmaszeNachRegel(
                    format4Masse.Breite, format4Masse.Hoehe))
            {
            }

            breite = format4Masse.Breite;
            hoehe = format4Masse.Hoehe;
            // alle anderen Fälle ok
            if (breite == 8)
            {
                // Integer halving turns 17 into 8. Among the shown bases, only the ANSI chain
                // reaches 8 within its steps, which yields 8.5 x 11 in.
                breite += 0.5F;
            }
        }

        // Both sides are scaled before any landscape swap, so the swap exchanges the already
        // scaled values.
        if (abmessungSkalierfaktor != 1)
        {
            breite *= abmessungSkalierfaktor;
            hoehe *= abmessungSkalierfaktor;
        }

        return landscape ? (hoehe, breite, einheit) : (breite, hoehe, einheit);
    }

    /// <summary>
    /// The margin is given in millimetres and is converted with FactorMmToIn for imperial formats,
    /// so the sum is in the format's own unit. With the defaults, A4 gives 297 + 10 = 307 mm.
    /// </summary>
    public static double HoehePlusSpielraum(this Papierformat papier,
                                            bool querformat = false,
                                            double spielabstandMM = 10)
    {
        if (papier.IsImperial())
        {
            spielabstandMM *= Einheiten.FactorMmToIn;
        }

        return papier.Papiermasze(querformat).Hoehe + spielabstandMM;
    }

    /// <summary>
    /// For ISO the ternary picks A4, which is also what A4Equiv returns for ISO (index 4), so both
    /// branches agree there.
    /// </summary>
    public static double A4EquivHoehePlusSpielraum(this Papierstandard std, double spielabstandMM = 10)
    {
        return (std.IsImperial() ?
                   std.A4Equiv() :
                   Papierformat.A4)
               .HoehePlusSpielraum(false, spielabstandMM);
    }

    /// <summary>
    /// Works like the height variant but on the width, converting the margin only on the imperial
    /// path; ISO gives 210 + 10 = 220 mm.
    /// </summary>
    public static double A4EquivBreitePlusSpielraum(this Papierstandard std, double spielabstandMM = 10)
    {
        if (!std.IsImperial())
        {
            return Papierformat.A4.Papiermasze().Breite + spielabstandMM;
        }

        return std
               .A4Equiv()
               .Papiermasze().Breite +
               spielabstandMM * Einheiten.FactorMmToIn;
    }
    #region Standard

    /// <summary>
    /// Returns width over height without walking the whole chain. Halving alternates between just
    /// two ratios, so at most one step from the base is needed.
    /// </summary>
    public static double Seitenverhaeltnis(this Papierformat format)
    {
        if (format == Papierformat.ArchE1)
        {
            return Papiergroesse.StandardmaszeArchE1.Quotient<byte, double>();
        }
        var std = format.Standard();
        var i = (int)format;
        var grundlage = Papiergroesse.StandardmaszeVonGrundlagen
           .AsSpan()
           .FirstBy(PapierstandardsIndexSelektor, (byte)std);
        (int Breite, int Hoehe) format4Masse = (grundlage.Item2, grundlage.Item3);
        // The parity test uses the global enum index. ANSI starts at 5, an odd value, so its even
        // indices take one step; index 6 gives 22 / 34. ARCH starts at 10, an even value, so its
        // odd indices step; index 11 gives 24 / 36. ISO keeps 841 / 1189 for every format.
        if (std == Papierstandard.ANSI && i.IsGerade()
            || std == Papierstandard.ARCH && i.IsUngerade())
        {
            format4Masse = Papiergroesse.NxtStandardmaszeNachRegel(format4Masse.Breite,
               format4Masse.Hoehe);
        }

        return (double)format4Masse.Breite / format4Masse.Hoehe;
    }

    public static (double X, double Y) UmrechnungsfaktorVonA0(this Papierformat zielformat)
    {
        var (breite, hoehe, _) = zielformat.Papiermasze();
        // Divides the target by the ISO base 841 x 1189 per axis, with no unit conversion; for A4
        // this is 210 / 841 and 297 / 1189, both about 0.25.
        return ((double)(breite / Papiergroesse.StandardmaszeVonGrundlagen[0].Breite)
            , (double)(hoehe / Papiergroesse.StandardmaszeVonGrundlagen[0].Hoehe));
    }

    /// <summary>
    /// Returns per-axis factors that scale the first format to the second; A3 to A4 gives 210 / 297
    /// and 297 / 420, both about 0.707. When the flag is set and the units differ, the source is
    /// converted into the target's unit before dividing.
    /// </summary>
    public static (double X, double Y) UmrechnungsfaktorZu(
       this Papierformat zustand, Papierformat zielformat,
       bool einheitenKonsistentMachen = false)
    {
        var zstd = zustand.Papiermasze();
        var zlst = zielformat.Papiermasze();
        if (einheitenKonsistentMachen && zstd.Einheit != zlst.Einheit)
        {
            var faktor = (float)Einheiten.FaktorTo(zstd.Einheit, zlst.Einheit);
            zstd = (zstd.Breite * faktor, zstd.Hoehe * faktor, zlst.Einheit);
        }

        return ((double)(zlst.Breite / zstd.Breite), (double)(zlst.Hoehe / zstd.Hoehe));
    }
    /// <summary>
    /// ANSI and ARCH names drop the first four characters of the enum name and receive a readable
    /// prefix, while ISO names are returned as they are.
    /// </summary>
    public static string NormalSchreibname(this Papierformat format)
    {
        var std = format.Standard();

        var result = std switch
        {
            Papierstandard.ANSI => "Ansi " + format.ToString()[4..],
            Papierstandard.ARCH => "Arch " + format.ToString()[4..],
            _ => format.ToString()
        };
        return result;
    }
    /// <returns>IsImperial&lt;=&gt;NotIsISO</returns>
    public static bool IsImperial(this Papierstandard std) => (byte)std is not (byte)Papierstandard.ISO;

    /// <summary>
    /// These ranges match Standard(): 0 to 4 is ISO, 5 to 9 is ANSI, and 10 and above is ARCH.
    /// </summary>
    public static bool IsISO(this Papierformat format) =>
       (int)format is < 5;
    public static bool IsImperial(this Papierformat format) => (int)format >= 5;
    public static bool IsANSI(this Papierformat format) =>
       (int)format >= 5 && (int)format < 10;
    public static bool IsARCH(this Papierformat format) => (int)format >= 10;
    public static LaengeneinheitStufe Einheit(this Papierformat format) =>
       format.IsImperial() ? LaengeneinheitStufe.inch : LaengeneinheitStufe.mm;

    /// <summary>
    /// Maps a format to the first format of its standard, which is the unhalved base size. ArchE1
    /// maps to itself because it lies outside the halving chain.
    /// </summary>
    public static Papierformat StandardformatsBasic(
       this Papierformat format)
    => format == Papierformat.ArchE1 ? format : (Papierformat)format.Standard().StartindexInPapierformate().Wert;

    /// <summary>
    /// Im Kleinen ISO ANSI, und im Großen ISO detto ARCH
    /// </summary>
    public static Papierformat A4Equiv(this Papierstandard std) =>
       (Papierformat)std.SchemaRegelLetztesIndex().Wert;

    /// <summary>
    /// Gives the position within the standard; for example, global index 7 is position 2 in ANSI.
    /// </summary>
    public static Index IndexImStandard(this Papierformat format) =>
       new((int)format - 5 * (byte)format.Standard());

    public static Index StartindexInPapierformate(this Papierstandard std) =>
       new((byte)std * 5);
    /// <summary>
    /// Gives the fifth slot of the block: 4, 9 or 14.
    /// </summary>
    private static Index SchemaRegelLetztesIndex(this Papierstandard std) => new(((byte)std + 1) * 5 - 1);
    /// <summary>
    /// For ARCH the range extends one slot further to include its sixth format, which matches the
    /// count of 6 from Papieranzahl.
    /// </summary>
    public static Index EndindexInPapierformate(this Papierstandard std) => new((int)(std == Papierstandard.ARCH
                                                                                    ? std.SchemaRegelLetztesIndex() + 1
                                                                                    : std.SchemaRegelLetztesIndex()));

    public static int Papieranzahl(this Papierstandard std) =>
       (byte)std >= 2
          ? 6
          : 5;

    public static int PapieranzahlDesStandards(this Papierformat format) =>
       format.Standard().Papieranzahl();

    public static Papierstandard Standard(this Papierformat format) =>
       (int)format < 5 ? Papierstandard.ISO :
       (int)format >= 10
          ? Papierstandard.ARCH
          : Papierstandard.ANSI;

    /// <summary>
    /// Maps a position within a standard to the global value. ARCH position 5 is ArchE1; any other
    /// position is moved in steps of 5 into the standard's range, so ANSI position 2 becomes 7 and
    /// ISO position 7 becomes 2.
    /// </summary>
    public static Papierformat Format(this Papierstandard std, int iFormatImStandard)
    {
        //ARCH
        if (std is Papierstandard.ARCH && iFormatImStandard is 5)
        {
            return Papierformat.ArchE1;
        }

        var istFormatImStandard = (int)std.StartindexInPapierformate();
        var endFormatImStandard = (int)std.EndindexInPapierformate();
        for (; iFormatImStandard < istFormatImStandard; iFormatImStandard += 5) { }

        for (; iFormatImStandard > endFormatImStandard; iFormatImStandard -= 5) { }

        return (Papierformat)iFormatImStandard;
    }

    /// <summary>
    /// Copies the standard's consecutive run of formats from the global list, stopping early if
    /// that list ends before the count is reached.
    /// </summary>
    public static Papierformat[] Papierformate(this Papierstandard std)
    {
        var papierformate = Papiergroesse.Papierformate;
        var result = new Papierformat[std.Papieranzahl()];
        for (int i = 0, j = (int)std.StartindexInPapierformate();
             j < papierformate.Length && i < result.Length; 
             j++)
        {
            result[i++] = papierformate[j];
        }

        return result;
    }

    public static string[] PapierformateStr(this Papierstandard std)
    {
       var formate = Papierformate(std);
       var result = new string[formate.Length];
       for (var i = 0; i < formate.Length; i++)
       {
          result[i] = formate[i].ToString();
       }

       return result;
    }

    /// <summary>
    /// True when the stated standard equals the one derived from the format; the overload also
    /// requires the format's imperial flag to match.
    /// </summary>
    public static bool Stimmt(this (Papierstandard Standard, Papierformat Format) kombi) =>
       kombi.Standard == kombi.Format.Standard();

    public static bool Stimmt(this (Papierstandard Standard, Papierformat Format) kombi,
                              bool imperial) =>
       kombi.Stimmt() && kombi.Format.IsImperial() == imperial;
    #endregion

    /// <summary>
    /// Key selector for FirstBy, comparing base entries by their standard's byte value.
    /// </summary>
    private static int PapierstandardsIndexSelektor((Papierstandard, short, short) instanz) =>
       (byte)instanz.Item1;
}
