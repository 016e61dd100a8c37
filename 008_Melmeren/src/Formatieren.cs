/*
 * Provides formatting helpers: ready-made numeric format strings ("D0" to "D9", "N0" to "N27",
 * "0.###"-style patterns and "F<n>"), ref structs that bundle a format with a provider and a
 * buffer size or buffer, and DateTime/DateOnly helpers for German-culture text, tick-multiple
 * rounding and month ends. The span-based methods write into caller buffers and return the filled
 * slice, so buffers must be large enough or slicing throws. Small numeric wrappers follow: a count
 * that rejects negatives in its public constructor, a 1-based running number where 0 means
 * invalid, and a partial arithmetic sequence.
 */
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melmeren;

/// <param name="puffergroesse">Der Speicherplatz, der für ein erfolgreiches Formatieren mindestens erforderlich ist.</param>
public readonly ref struct Zahlzeichenformatierdaten(ReadOnlySpan<char> format, IFormatProvider provider, byte puffergroesse)
{
  public readonly ReadOnlySpan<char> Format = format;
  public readonly IFormatProvider Provider = provider;
  /// <summary>
  /// Stored as a byte, so the stated minimum buffer size can be at most 255 characters.
  /// </summary>
  public readonly byte Puffergroesse = puffergroesse;

  const char Zwangstellenplatzhalter = '0';
  const char Optionalstellenplatzhalter = '#';

  /// <summary>
  /// <see cref="NachkommastellenSpezifizierer_(ushort)"/>
  /// </summary>
  [Ermittlung("Zwangstellenplatzhalter")]
  internal const string Einerstellenplatzhalter_Dezimaltrennzeichen = "0.";

  /// <summary>
  /// Formatiert den Integralteil einer Zahl.
  /// </summary>
  public const char IntegralwertSpezifizierer = 'D';

  public const char ExponentenSpezifizierer = 'E';

  #region Zahlzeichenformatspezifizierer

  /// <summary>
  /// Indexed by minimum digit count: element 3 is "D3", which pads an integer to at least three
  /// digits.
  /// </summary>
  public static ReadOnlyArray<string> MinZiffernanzahlSpezifizierer = new(new[] { "D0", "D1", "D2", "D3", "D4", "D5", "D6", "D7",
    "D8", "D9" });
  /// <summary>
  /// Element n is "N{n}", a group-separated number with exactly n decimals, for n from 0 to 27.
  /// </summary>
  public static ReadOnlyArray<string> ZwangNachkommastellenSpezifizierer = new(Enumerable.Range(0, 28).Select(n => $"N{n}").ToArray());

  /// <summary>
  /// Builds one required integer digit, a point and n optional fraction digits; n = 3 gives
  /// "0.###", so 1.5 formats as "1.5" and 1.23456 as "1.235".
  /// </summary>
  internal static string NachkommastellenSpezifizierer_(ushort nachkommastellenanzahl) => $"{Zwangstellenplatzhalter}." +
    new string(Optionalstellenplatzhalter, nachkommastellenanzahl);

  internal static Span<char> NachkommastellenSpezifizierer_(ushort nachkommastellenanzahl,
    [Ermittlung("Length + eine von MaxAnzahlNachkommastellen und maximaler Exponent gemäß 20.08.2025 13:31")]
    Span<char> puffer)
  {
    // The characters of "0." are copied to the start of the buffer, and the copied length becomes
    // the offset for the fraction placeholders.
    int anzEinerzeichen = Einerstellenplatzhalter_Dezimaltrennzeichen
      .AsSpan().CopyTo(puffer, (Index)0).Count;
    var rest = puffer[anzEinerzeichen..];
    // The buffer must hold at least 2 + nachkommastellenanzahl characters, otherwise this slice
    // throws ArgumentOutOfRangeException.
    rest[..nachkommastellenanzahl].Fill(Optionalstellenplatzhalter);
    // Only the written prefix is returned; for n = 3 these are the five characters "0.###", and
    // the rest of the buffer is left as it was.
    return puffer[..(anzEinerzeichen + nachkommastellenanzahl)];
  }

  /// <summary>
  /// Precomputed once for 0 to 27 fraction digits, so callers index the table instead of building
  /// strings.
  /// </summary>
  public static ReadOnlyArray<string> NachkommastellenSpezifizierer =
    new(Enumerable.Range(0, 28)
    .Select(n => NachkommastellenSpezifizierer_((ushort)n)).ToArray());


  public const char GleitkommazahlSpezifizierer = 'F'; // Beste Option für double, sofern alle
  // relevanten Stellen im Parameter Präzision angegeben werden.
  /// <summary>
  /// Gleitkomma<br/>
  /// Rundung nach den üblichen mathematischen Regeln<br/>
  /// Geeignet für:
  /// <list type="number">
  /// <item>
  /// <c>float</c> (single, <c><see cref="float"/></c>), das max. 6 signifikante Dezimalstellen hat.
  /// </item>
  /// <item>
  /// <c>double</c> (das <c>System.Double-Struktur</c>, <c><see cref="System.Double"/></c>)
  /// </item>
  /// <item>
  /// <c>decimal</c> (das <c>System.Decimal-Struktur</c>, <c><see cref="System.Decimal"/></c>)
  /// </item>
  /// </list>
  /// </summary>
  internal static Span<char> GleitkommazahlSpezifizierer_(byte nachkommastellenanzahl, Span<char> puffer)
  {
    // Position 0 takes the 'F' specifier and the decimal text of the digit count follows from
    // position 1.
    Index i = (Index)0;
    puffer[(int)i] = GleitkommazahlSpezifizierer;
    i = (Index)((int)i + 1);
    // The digit count is written in invariant form; its length moves the position, so 2 yields
    // "F2" and 15 yields "F15", at most four characters for a byte.
    i += Zahlen_.ToSpan_Invariant(nachkommastellenanzahl, puffer[i.Wert..]).Length;
    return puffer[..i.Wert];
  }
  #endregion
}

/// <summary>
/// Unlike Zahlzeichenformatierdaten, which only states a required size, this carries the actual
/// output buffer alongside format and provider.
/// </summary>
public readonly ref struct Zahlzeichenformatierpuffer
    (ReadOnlySpan<char> format, IFormatProvider provider, Span<char> puffer)
{
  public readonly ReadOnlySpan<char> Format = format;
  public readonly IFormatProvider Provider = provider;
  public readonly Span<char> Puffer = puffer;
}

public static class DatumZeit
{
  /// <summary>
  /// <see cref="DateTime.MaxValue"/> <see cref="DateTime.ToString()"/>.Length = 19
  /// </summary>
  public const byte MaxZeichenlaenge = 19;

  public const byte VernünftigeZeitFuerAufnahmeMitSnippingtool = 4;

  public const char Defaultuhrzeitkomponententrenner = ':';

  public const string ZeichenformatspezifiziererSortierbar = "s";

  /// <summary>
  /// DateOnly in German culture gives the short date; the DateTime overload below also appends the
  /// time.
  /// </summary>
  public static string ToStringDE(this DateOnly datum) => datum.ToString(AppGlobals.CultureInfoDEU);
  public static string ToStringDE(this DateTime datum) => datum.ToString(AppGlobals.CultureInfoDEU);

  /// <summary>
  /// "T" is the standard long-time pattern, so only the time of day in German form is written into
  /// the buffer.
  /// </summary>
  public static Span<char> LangzeitformatDE(this DateTime datum, Span<char> puffer) =>
    datum.ToSpan(puffer, "T".AsSpan(), AppGlobals.CultureInfoDEU);

  public static string HeuteTagDE(bool jahrErstes, int maxStrLen = 10)
  {
    // German default output starts with the 10-character date, so the [..10] cut drops the time;
    // the year-first form is exactly 10 characters long, so a maxStrLen above 10 throws there.
    return !jahrErstes ? DateTime.Today.ToString(AppGlobals.CultureInfoDEU)[..maxStrLen] :
      DateTime.Today.ToString("yyyy.MM.dd")[..maxStrLen];
  }

  /// <summary>
  /// <example>
  /// <c>this.heute.Text = <see cref="HeuteTagDE"/>(true);</c>
  /// </example>
  /// </summary>
  public static Span<char> HeuteTagDEspan(
    HexadezNumSys ausgabeZeichenlaenge = HexadezNumSys.N10, Span<char> puffer = default)
  {
    var heuteLan = DateTime.Today;
    // A buffer shorter than the 19-character maximum is replaced by a new heap array, so the
    // returned span may not point into the caller's memory.
    if (puffer.Length < MaxZeichenlaenge)
      puffer = new char[MaxZeichenlaenge];
    // If TryFormat fails, the allocating ToString result is used instead.
    var ganzeListe = heuteLan.TryFormat(puffer, out int anzStrByts, default, AppGlobals.CultureInfoDEU) ?
      puffer[..anzStrByts] : String_.Span(DateTime.Today.ToString(AppGlobals.CultureInfoDEU));
    // Cut to the numeric value of the enum; a value above the formatted length throws
    // ArgumentOutOfRangeException.
    return ganzeListe[..(int)ausgabeZeichenlaenge];
  }

  /// <inheritdoc cref="HeuteTagDEspan(HexadezNumSys, Span{char})"/>
  public static string HeuteTagDE(HexadezNumSys ausgabeZeichenlaenge = HexadezNumSys.N10)
  {
    Span<char> puffer = stackalloc char[MaxZeichenlaenge];
    // The span points into this stack frame, so ToString copies it before the stackalloc memory
    // goes away.
    return HeuteTagDEspan(ausgabeZeichenlaenge, puffer).ToString(); // Eigenartig, aber es klappt.
  }

  public static string HeuteTag(string format = "dd-MM-yyyy") => DateTime.Today.ToString(format);

  /// <summary>
  /// Wie <see cref="DateTime.Now"/> mit Formatierung, Uhrzeit 24 Stunden.
  /// </summary>
  public static string JetztDE() => DateTime.Now.ToString(AppGlobals.CultureInfoDEU);

  /// <summary>
  /// Builds a custom pattern such as "yyyy.MM.dd HH:mm:ss"; in .NET custom formats ':' stands for
  /// the current culture's time separator, while '.' and ' ' stay literal.
  /// </summary>
  public static string ToStringSortierbar(
    this DateTime zeit,
    char datumkomponententrenner = '.',
    char trenner = ' ',
    char zeitkomponententrenner = ':')
    => zeit.ToString(
       "yyyy" + datumkomponententrenner + "MM" + datumkomponententrenner + "dd" + trenner + "HH" +
       zeitkomponententrenner + "mm" + zeitkomponententrenner + "ss");

  /// <summary>
  /// The "s" pattern is ISO 8601 style and culture-invariant, e.g. "yyyy-MM-ddTHH:mm:ss", so the
  /// text sorts chronologically.
  /// </summary>
  public static string JetztSortierbar() => DateTime.Now.ToString("s");

  /// <summary>
  /// OLE Automation date: whole days plus the time of day as fraction; converting back with AusDBL
  /// keeps only millisecond precision.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static double JetztDBL() => DateTime.Now.ToOADate();

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static DateTime AusDBL(double dateTimeVal) => DateTime.FromOADate(dateTimeVal);

  /// <summary>
  /// Gerundet, DateTime.Ticks
  /// </summary>
  public static DateTime Gerundet_Takte(this DateTime probe, long ticks)
    => new((probe.Ticks + ticks / 2) / ticks * ticks, probe.Kind);

  /// <summary>
  /// Adding ticks - 1 before the integer division rounds up; with a 10-minute step, 10:00:00 stays
  /// and 10:00:01 becomes 10:10. A step of 0 throws DivideByZeroException, and a result past
  /// DateTime.MaxValue throws.
  /// </summary>
  public static DateTime Aufgerundet_Takte(this DateTime probe, long ticks)
    => new((probe.Ticks + ticks - 1) / ticks * ticks, probe.Kind);

  /// <summary>
  /// Integer division truncates to the previous multiple of the step; Kind is kept in all three
  /// rounding variants.
  /// </summary>
  public static DateTime Abgerundet_Takte(this DateTime probe, long ticks) =>
    new(probe.Ticks / ticks * ticks, probe.Kind);

  public static DateTime Gerundet(this DateTime probe, TimeSpan round) => Gerundet_Takte(probe, round.Ticks);
  public static DateTime Aufgerundet(this DateTime probe, TimeSpan round) => Aufgerundet_Takte(probe, round.Ticks);
  public static DateTime Abgerundet(this DateTime probe, TimeSpan round) => Abgerundet_Takte(probe, round.Ticks);

  /// <summary>
  /// One minute is 60 × 10,000,000 ticks; the long literal makes minutes * 600000000L a 64-bit
  /// multiplication, so large counts do not overflow int.
  /// </summary>
  public static DateTime Gerundet_Minuten(this DateTime probe, int minutes = 1)
    => Gerundet_Takte(probe, minutes * 600000000L);

  public static DateTime Aufgerundet_Minuten(this DateTime probe, int minutes = 1)
    => Aufgerundet_Takte(probe, minutes * 600000000L);

  public static DateTime Abgerundet_Minuten(this DateTime probe, int minutes = 1)
    => Abgerundet_Takte(probe, minutes * 600000000L);

  /// <summary>
  /// Gerundet, Stunden
  /// </summary>
  public static DateTime Gerundet_Stunden(this DateTime probe, int hours = 1)
    => Gerundet_Takte(probe, hours * 36000000000L);

  /// <summary>
  /// 36,000,000,000 ticks are one hour.
  /// </summary>
  public static DateTime Aufgerundet_Stunden(this DateTime probe, int hours = 1)
    => Aufgerundet_Takte(probe, hours * 36000000000L);

  public static DateTime Abgerundet_Stunden(this DateTime probe, int hours = 1)
    => Abgerundet_Takte(probe, hours * 36000000000L);

  /// <summary>
  /// Gerundet, Tage
  /// </summary>
  public static DateTime Gerundet_Tage(this DateTime probe, int days = 1)
    => Gerundet_Takte(probe, days * 864000000000L);

  /// <summary>
  /// 864,000,000,000 ticks are one day; because Ticks start at midnight, day multiples fall on
  /// midnight boundaries.
  /// </summary>
  public static DateTime Aufgerundet_Tage(this DateTime probe, int days = 1)
    => Aufgerundet_Takte(probe, days * 864000000000L);

  public static DateTime Abgerundet_Tage(this DateTime probe, int days = 1)
    => Abgerundet_Takte(probe, days * 864000000000L);

  public static DateOnly NaehestesMonatsende(this DateTime date)
  {
    int jahr = date.Year, monat = date.Month;
    int tageImMonat = DateTime.DaysInMonth(jahr, monat);
    // Integer half of the month length: in a 31-day month the half is 15, so day 14 returns the
    // previous month's last day and day 15 returns day 31 of the current month.
    return date.Day < tageImMonat / 2 ? new DateOnly(jahr, monat, 1).AddDays(-1) : new DateOnly(jahr, monat, tageImMonat);
  }

  /// <summary>
  /// The day before the 1st of the month; for January this rolls back to the last day of the
  /// previous year.
  /// </summary>
  public static DateOnly Vormonatsende(this DateTime date) => new DateOnly(date.Year, date.Month, 1).AddDays(-1);
  public static DateOnly LetzterTagDesMonats(this DateTime referenz) => new(referenz.Year, referenz.Month,
    DateTime.DaysInMonth(referenz.Year, referenz.Month));

  /// <summary>
  /// TimeOnly.MaxValue is 23:59:59.9999999, and the resulting Kind is Unspecified.
  /// </summary>
  public static DateTime LetzterZeitpunktDesMonats(this DateTime referenz) => new(LetzterTagDesMonats(referenz),
    TimeOnly.MaxValue);

  /// <summary>
  /// Drops the sub-second part; for negative spans all components are negative, so this truncates
  /// toward zero.
  /// </summary>
  public static TimeSpan OhneMillisekunden(this TimeSpan time) =>
    new(time.Days, time.Hours, time.Minutes, time.Seconds);

  /// <summary>
  /// <c>s</c>ortierbar als <c><see langword="string"/></c>, hier mit "-" als Ersatz für die Kolons.
  /// </summary>
  public static string ZeichenformatSortierbarMitKolonersatz => AppGlobals.InvariantCulture.DateTimeFormat.
    SortableDateTimePattern.Replace(':', '-');
}

/// <summary>
/// Gut, "an-linke", "nach-rechte" (beim Blick auf das "=").
/// </summary>
public readonly record struct ZahlensinnLinksNachRechts<T>(T Zahl);

/// <summary>
/// Gut, "an-rechte", "nach-linke" (beim Blick auf das "=").
/// </summary>
public readonly record struct ZahlensinnRechtsNachLinks<T>(T Zahl)
{
  /// <summary>
  /// ConstantExpected tells analyzers that the converted value should be a compile-time constant.
  /// </summary>
  public static implicit operator ZahlensinnRechtsNachLinks<T>([ConstantExpected] T t) => new(t);
}

/// <summary>
/// Spezialisierung auf dynamische aufsteigende Folge.
/// </summary>
[StructLayout(LayoutKind.Auto)]
public ref partial struct FiniteArithFolge<T> where T : INumber<T>
{
  ref InlineSammlung4<T> Speicher;
  readonly unsafe delegate*<T, T, bool> Reset;
  const int iStand = 3;

  /// <summary>
  /// Calls Next() exactly anzahl times; zero does nothing.
  /// </summary>
  public readonly void Next(uint anzahl) { while (anzahl-- > 0) Next(); }
}

[StructLayout(LayoutKind.Auto)]
public readonly partial record struct CountValue<T> :
  IAdditionOperators<CountValue<T>, CountValue<T>, CountValue<T>>,
  IMultiplyOperators<CountValue<T>, CountValue<T>, CountValue<T>> where T : IBinaryInteger<T>
{
  public readonly T Wert;

  public const sbyte DefaultUngueltigeNr = -1;

  private CountValue(T wert, Nichts _) => Wert = wert;

  /// <summary>
  /// Only this public constructor rejects negative values; the factories below go through the
  /// private constructor without the check.
  /// </summary>
  public CountValue(T wert) : this(wert, default(Nichts)) => ArgumentOutOfRangeException.ThrowIfNegative(wert);

  /// <summary>
  /// Restricted to unsigned integer types, so the value cannot be negative and needs no check.
  /// </summary>
  public static CountValue<IBU> New<IBU>(IBU wert) where IBU : IBinaryInteger<IBU>, IUnsignedNumber<IBU>
    => new(wert, default);

  /// <summary>
  /// Span and list lengths are never negative, so they are wrapped unchecked.
  /// </summary>
  public static CountValue<int> New<TSpan>(ReadOnlySpan<TSpan> anzahlquelle) => new(anzahlquelle.Length, default);

  public static CountValue<int> New<TList>(IList<TList> anzahlquelle) => new(anzahlquelle.Count, default);

  /// <summary>
  /// Signed values pass without the negativity check, so the result may hold a negative number.
  /// </summary>
  public static CountValue<IBS> NewUnchecked<IBS>(IBS wert) where IBS : IBinaryInteger<IBS>, ISignedNumber<IBS>
    => new(wert, default);

  public static CountValue<T> Zero => new(T.Zero, default);
}

/// <summary>
/// LFD NR
/// - Ungültig = 0
/// - "LaufendeNr" ist kurz.
/// </summary>
public readonly partial record struct LaufendeNr<T>(T Wert) :
#pragma warning disable CS0618 // Typ oder Element ist veraltet
  IComparable<LaufendeNr<T>> where T : IBinaryInteger<T>
#pragma warning restore CS0618 // Typ oder Element ist veraltet
{
  /// <summary>
  /// Numbering starts at 1; 0, also the default value of the struct, marks an invalid number.
  /// </summary>
  public const byte DefaultUngueltigeNr = 0, GueltigeMinNr = 1;

  /// <summary>
  /// error: true makes every call of new LaufendeNr&lt;T&gt;() a compile error, so a value has to
  /// be passed explicitly.
  /// </summary>
  [Obsolete(message: "Ungültiger Konstruktor", error: true)]
  public LaufendeNr() : this(default(T)!) { }

  /// <summary>
  /// Converts the 1-based number to a 0-based position: Wert 5 gives 4; values beyond the int range
  /// are clamped by CreateSaturating.
  /// </summary>
  public Index Index() => (Index)(int.CreateSaturating(Wert) - 1);

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool Ungueltig() => !IsValid();

  /// <summary>
  /// Delegates to the static IsValid overload on the stored value.
  /// </summary>
  public bool IsValid() => IsValid(Wert);

  public int CompareTo(LaufendeNr<T> other) => Wert.CompareTo(other.Wert);

  #region weitere, an sich auch andere indirekte "DUBLETTE" sind davon "enthalten"
  /// <summary>
  /// Conversion from T performs no validity check, so 0 turns into an invalid LaufendeNr without an
  /// error.
  /// </summary>
  public static implicit operator LaufendeNr<T>(T n) => new(n);
  public static implicit operator T(LaufendeNr<T> n) => n.Wert;

  /// <summary>
  /// Prints only the number, not the record's default form with type and property name.
  /// </summary>
  public override string ToString() => Wert.ToString();
  #endregion
}
