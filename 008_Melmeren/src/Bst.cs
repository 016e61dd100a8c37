/*
 * Collects small generic helpers: tests against one or two candidates, replacing a value when a
 * condition holds, span formatting with an optional prefix and suffix, and accessors for Roslyn's
 * Optional<T>. It also holds scope guards that run callbacks at construction and disposal, and a
 * struct whose value may be assigned once. There is a printer settings record that reads and
 * writes itself in a fixed binary field order. A check number is built from the current day and
 * month and from the byte sum of a MAC address. The helpers share no state; only Authentifizierung
 * caches values in static properties set at type initialization.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Microsoft.CodeAnalysis;
using ZeichenfolgeL = System.ReadOnlySpan<char>;

namespace Melmeren;

public static partial class ErweiterungenBCL
{
    /// <summary>
    /// True only when the boxed object is one of these twelve numeric types; nint, nuint, char and
    /// null all give false.
    /// </summary>
    public static bool IsNumeric(object obj) => obj is int or double or short or float or byte or uint or ushort or sbyte or Half or long or ulong or decimal;
    public static bool IsFloatingPointIeee754<T>() where T : ISpanParsable<T>
    {
        var type = typeof(T);
        // Returns true for exactly double, float, decimal and Half, so every integer type gives
        // false.
        return type == typeof(double) ||  type ==  typeof(float) || type == typeof(decimal) || type == typeof(Half);
    }

    /// <summary>
    /// Any non-string, including null, yields defaultreturn, which is an empty span unless the
    /// caller passes one.
    /// </summary>
    public static ReadOnlySpan<char> AsSpanIfString(object? obj, ZeichenfolgeL defaultreturn = default) => obj is string str ? str.AsSpan() : defaultreturn;

    public static bool EqualToOnly<T>(this T a, T expected, T excluded) where T: System.IEquatable<T>
    {
        // If expected and excluded are equal, the result is always false; e.g. 3.EqualToOnly(3, 4)
        // is true, 3.EqualToOnly(3, 3) is false.
        return a.Equals(expected) && (!a.Equals(excluded));
    }

    public static bool EqualToOnlyE<T>(this T a, T erwartet, T ausschluss) where T:System.Enum
    {
        // Same rule as EqualToOnly, with the comparison done by EqualityComparer<T>.Default
        // because Enum offers no IEquatable<T>.
        return EqualityComparer<T>.Default.Equals(a, erwartet) && (!EqualityComparer<T>.Default.Equals(a, ausschluss));
    }

    internal static bool EqualToOnly_<T>(this T a, T expected, T excluded) where T: class
    {
        // With only a class constraint, == and != compare references, so an equal but distinct
        // instance does not count as expected.
        return a == expected && (a != excluded);
    }

    public static bool EqualsAny_<T>(this T referenz, T probe, T probe_) where T: class
    {
        // Reference comparison as well: true only when referenz is the very same instance as one
        // of the probes.
        return (referenz == probe) || (referenz == probe_);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool EqualsAny<T>(this T referenz, T probe, T probe_) where T: System.IEquatable<T>
    {
        // Equals is called on referenz, so referenz must not be null; probe is checked first and
        // probe_ is skipped on a match.
        return referenz.Equals(probe) || referenz.Equals(probe_);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool EqualsAnyE<T>(this T referenz, T probe, T probe_) where T:Enum
    {
        return EqualityComparer<T>.Default.Equals(referenz, probe)
               || EqualityComparer<T>.Default.Equals(referenz, probe_);
    }

    /// <summary>
    /// Each comparison covers the whole span, element by element and length included; a matching
    /// prefix alone does not count.
    /// </summary>
    public static bool SequenceEqualsAny<T>(this ReadOnlySpan<T> referenz, ReadOnlySpan<T> probe, ReadOnlySpan<T> probe_) where T: System.IEquatable<T> => referenz.SequenceEqual(probe) || referenz.SequenceEqual(probe_);

    public static Zeichenfolge ToZeichenfolge<T>(this T instanz) => new(instanz.ToString());

    /// <summary>
    /// Returns ersatz only if the whole span equals match; otherwise the same span comes back
    /// unchanged.
    /// </summary>
    public static ReadOnlySpan<T> ErsatzFallsSequenzGleich<T>(this ReadOnlySpan<T> instanz, ReadOnlySpan<T> match, ReadOnlySpan<T> ersatz) where T: System.IEquatable<T> => instanz.SequenceEqual(match) ? ersatz : instanz;

    public static T ErsatzFallsGleich<T>(this T instanz, T match, T ersatz) where T: System.IEquatable<T> => instanz.Equals(match) ? ersatz : instanz;

    /// <summary>
    /// With ersatzAuchBeiNull true, a null instanz short-circuits to ersatz before Equals is
    /// called.
    /// </summary>
    public static T ErsatzFallsGleich<T>(this T instanz, T match, T ersatz, bool ersatzAuchBeiNull) where T: class, System.IEquatable<T> => (ersatzAuchBeiNull && (instanz == null)) || instanz.Equals(match) ? ersatz : instanz;

    /// <summary>
    /// Replaces only when instanz is the same reference as match.
    /// </summary>
    public static T ErsatzFallsGleich_Operator<T>(this T instanz, T match, T ersatz) where T: class => instanz == match ? ersatz : instanz;

    internal static T ErsatzFallsVergleichbarZu<T>(this T instanz, T match, T ersatz, ListBis2<Vorzeichen> vergleichsZielergebnis) where T: IComparable<T> => instanz.ComparesTo(match, vergleichsZielergebnis) ? ersatz : instanz;

    internal static void ErsatzFallsVergleichbar<T>(ref T lhs_ziel, T rhs, T ersatz, ListBis2<Vorzeichen> vergleichsZielergebnis) where T : IComparable<T>
    {
        // Writes ersatz into the caller's variable only when the comparison result is among the
        // allowed outcomes; otherwise the variable keeps its value.
        if (lhs_ziel.ComparesTo(rhs, vergleichsZielergebnis))
            lhs_ziel = ersatz;
    }
    /// <summary>
    /// Uses rhs_ersatz both as comparand and as replacement, so with only Vorzeichen.Negativ
    /// allowed, lhs_ziel 3 and rhs 5 turn lhs_ziel into 5, acting as a lower bound.
    /// </summary>
    internal static void ErsatzFallsVergleichbar<T>(ref T lhs_ziel, T rhs_ersatz, ListBis2<Vorzeichen> vergleichsZielergebnis) where T : IComparable<T> => ErsatzFallsVergleichbar(ref lhs_ziel, rhs_ersatz, rhs_ersatz, vergleichsZielergebnis);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Span<char> ToSpan<T>(this T wert,
        Span<char> puffer,
        ZeichenfolgeL format,
        IFormatProvider provider) where T: ISpanFormattable
    {
        // TryFormat writes into the caller's buffer; slicing to the written length hands back only
        // the formatted characters.
        if(wert.TryFormat(puffer, out var geschrieben, format, provider))
            return puffer[..geschrieben];
        // When the buffer is too small, falls back to string.Format with only the provider, so the
        // format argument is not applied on this path.
        return String_.Span(string.Format(provider, "{0}", wert));
    }

    public static Span<char> ToSpan<T>(this T wert,
        Span<char> puffer_genungMitAnhang,
        ZeichenfolgeL format,
        IFormatProvider provider,
        RefTuple<ZeichenfolgeL, ZeichenfolgeL> praefix_suffix) where T: System.ISpanFormattable
    {
        // Fallback that builds prefix, text and suffix as one new string and passes it to
        // String_.Span, leaving the buffer unused.
        static Span<char> Default(ZeichenfolgeL grundlegend, RefTuple<ZeichenfolgeL, ZeichenfolgeL> d) => String_.Span($"{d.Item1}{grundlegend}{d.Item2}");
        // If prefix and suffix alone exceed the buffer, the value is formatted to a string with
        // the given format and the fallback is taken.
        if (praefix_suffix.Item1.Length + praefix_suffix.Item2.Length > puffer_genungMitAnhang.Length)
            return Default(wert.ToString(format.ToString(), provider), praefix_suffix);
        // Copies the prefix to the buffer start; the position after it is where the value's text
        // begins.
        var indexDanach = praefix_suffix.Item1.CopyTo(puffer_genungMitAnhang, 0).Danach.Wert;
        // Formats into the remainder of the buffer, so the value's text follows the prefix
        // directly.
        var wk = wert.ToSpan(puffer_genungMitAnhang[indexDanach..], format, provider);
        // Total length; e.g. prefix "[", value 42 and suffix "]" in a 10-char buffer give 1 + 2 +
        // 1 = 4.
        var k = (praefix_suffix.Item1.Length + wk.Length + praefix_suffix.Item2.Length);
        // The value fits but the suffix does not: fall back with the text already formatted.
        if (puffer_genungMitAnhang.Length < k)
            return Default(wk, praefix_suffix);
        // The suffix goes right after the value, in the example at index 3, so the first 4
        // characters read "[42]".
        praefix_suffix.Item2.CopyTo(puffer_genungMitAnhang, praefix_suffix.Item1.Length + wk.Length);
        return puffer_genungMitAnhang[..k];
    }

    /// <summary>
    /// C# extension block adding a static Optional&lt;T&gt;.Default property, usable for reference
    /// types as well.
    /// </summary>
    extension<T>(Optional<T>)
    {
        /// <summary>
        /// Wenn T ein value type ist, kann auch bloßes <see langword="default"/> benutzt werden.
        /// </summary>
        public static Optional<T> Default => default;
    }

    /// <remarks>
    /// (oder pattern matching)
    /// </remarks>
    /// <returns>Sofern es keinen Wert gibt, ist der Rückgabewert <c>false</c> und <paramref name="value"/> wird auf <c><see langword="default"/>(<typeparamref name="T"/>)</c> gesetzt; ansonsten ist der Rückgabewert <c>true</c> und <paramref name="value"/> wird auf den vorhandenen Wert gesetzt.
    /// </returns>
    public static bool HasValue<T>(in this Optional<T> quelle, [NotNullWhen(true)] out T value)
    {
        value = quelle.Value;
        return quelle.HasValue;
    }

    /// <returns><see cref="Optional{T}.Value"/> vom <paramref name="quelleFallVorhanden"/> sofern dieser vorhanden ist (<see cref="Optional{T}.HasValue"/> ist also <see langword="true"/>), ansonsten <paramref name="defaultreturn"/></returns>
    public static T ValueOr<T>(this in Optional<T> quelleFallVorhanden, T defaultreturn) where T: IComparable<T>
    {
        // Without a value, defaultreturn is returned; the stored Value is read only when HasValue
        // is true.
        return quelleFallVorhanden.HasValue ? quelleFallVorhanden.Value : defaultreturn;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool HasValueAndEquals<T>(in this Optional<T> equalityCheckCandidate, T other) where T:IEquatable<T>
    {
        // An empty Optional never counts as equal, not even to default(T).
        return equalityCheckCandidate.HasValue ? equalityCheckCandidate.Value.Equals(other) : false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool HasValueAndEquals_<T>(in this Optional<T> equalityCheckCandidate, T other) where T: struct, Enum
    {
        // For enums the match is tested by CompareTo returning 0, which holds when the underlying
        // values are equal.
        return equalityCheckCandidate.HasValue ? equalityCheckCandidate.Value.CompareTo(other) == 0 : false;
    }

    internal static bool NoValueOrEquals<T>(in this Optional<T> equalityCheckCandidate, T other) where T: IEquatable<T>
    {
        // Opposite rule for the empty case: an Optional without a value counts as matching
        // anything.
        return equalityCheckCandidate.HasValue ? equalityCheckCandidate.Value.Equals(other) : true;
    }
    internal static bool NoValueOrEquals_<T>(in this Optional<T> equalityCheckCandidate, T other) where T: struct, Enum
    {
        // Same rule as NoValueOrEquals, with the enum comparison done through CompareTo.
        return equalityCheckCandidate.HasValue ? equalityCheckCandidate.Value.CompareTo(other) == 0 : true;
    }

    /// <summary>
    /// Prüft ob das erwartbare Ergebnis eintritt, z.B.:
    /// <list type="bullet">
    /// <item>
    /// .ComparesTo(.., Vorzeichen.Null) zum Prüfen auf Gleichheit
    /// </item>
    /// <item>
    /// .ComparesTo(.., Vorzeichen.Positiv) zum Prüfen auf größer
    /// </item>
    /// <item>
    /// .ComparesTo(.., Vorzeichen.Negativ) zum Prüfen auf kleiner
    /// </item>
    /// <item>
    /// .ComparesTo(.., System.ValueTuple&lt;Vorzeichen, Vorzeichen>(Vorzeichen.Null, Vorzeichen.Positiv) zum Prüfen auf größer-oder-gleich
    /// </item>
    /// <item>
    /// .ComparesTo(..,System.ValueTuple&lt;Vorzeichen, Vorzeichen>(Vorzeichen.Null, Vorzeichen.Negativ) zum Prüfen auf klein-oder-gleich
    /// </item>
    /// </list>
    /// </summary>
    public static bool ComparesTo<T>(this T lhs, T comparand, Vorzeichen targetResult) where T:IComparable<T> => lhs.CompareTo(comparand).Sign() == targetResult;
    /// <summary>
    /// Prüft ob die Ergebnisse des <see cref="IComparable{T}.CompareTo"/>-Vergleich übereinstimmen, gegeben deren Auflistung der zulässigen Ergebnisse
    /// </summary>
    public static bool ComparesTo<T>(this T lhs, T comparand, ListBis2<Vorzeichen> targetResultOptions) where T:IComparable<T> => targetResultOptions.Contains(lhs.CompareTo(comparand).Sign());
    /// <summary>
    /// Prüft ob die Ergebnisse des <see cref="IComparable{T}.CompareTo"/>-Vergleich übereinstimmen, gegeben deren Auflistung der zulässigen Ergebnisse
    /// </summary>
    public static bool ComparesTo<T>(this T lhs, T comparand, System.ValueTuple<Vorzeichen, Vorzeichen> targetResultOptions) where T:IComparable<T> => lhs.CompareTo(comparand).Sign().EqualsAnyE(targetResultOptions.Item1, targetResultOptions.Item2);

    /// <summary>
    /// The Optional(T) constructor marks the value as present, so HasValue is true even when inhalt
    /// is default(T).
    /// </summary>
    public static Optional<T> OptionInstanz<T>(this T inhalt) where T : struct => new(inhalt);

    /// <summary>
    /// z.B. für Array-Operationen, bei denen der Rückgabewert der Methode (z.B. <see cref="Array.IndexOf(Array, object, int, int)"/>) einerseits an dick stelle verarbeitet und aber auch als neuer Parametrirbarerer Anfangspunkt benutzt wird.
    /// </summary>
    /// <param name="t">Zu übergebende Parameter</param>
    /// <param name="_t">Der Out-Parameter-Variable der Aufrufenden Instanz</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public static T Identity<T>(this T t, out T _t) where T: allows ref struct => _t = t;

    /// <summary>
    /// Stores newValue and returns what the variable held before; e.g. target 7 with newValue 9
    /// leaves target at 9 and returns 7.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public static T Identity<T>(ref T target, T newValue) where T: struct, allows ref struct
    {
        T old_target = target;
        target = newValue;
        return old_target;
    }

    /// <summary>
    /// Wraps Socket.EndReceive so that a null or disconnected socket yields 0 bytes and an empty
    /// Optional without calling into the socket.
    /// </summary>
    public static int EndReceive(this Socket Antragssteller, IAsyncResult asyn, out Optional<SocketError> _se)
    {
        // The property pattern also fails for null, so no separate null check is needed.
        if(Antragssteller is { Connected: true })
        {
            var r = Antragssteller.EndReceive(asyn, out SocketError se);
            _se = se;
            return r;
        }
        else
        {
            // default is an Optional without a value, telling the caller that no SocketError was
            // obtained.
            _se = default;
            return 0;
        }
    }
}
public static class Environment_
{
    /// <summary>
    /// Each access builds a new string of two or three platform line breaks in a row.
    /// </summary>
    public static string NewLine2 => Environment.NewLine + Environment.NewLine;
    public static string NewLine3 => Environment.NewLine + Environment.NewLine + Environment.NewLine;
}

/// <summary>
/// Scope guard: the constructor calls erstruf with the state at once and Dispose calls rueckruf
/// with the same state, so a using block brackets its body between the two; as a ref struct it
/// cannot be boxed or stored on the heap.
/// </summary>
public readonly ref struct Aktionenrufdienst<T> : System.IDisposable
{
    readonly T Zustand;
    readonly Action<T> Rueckruf;
    /// <summary>
    /// Marked as an error so that new Aktionenrufdienst&lt;T&gt;() does not compile and the
    /// callbacks cannot be left unset this way.
    /// </summary>
    [Obsolete("Ungültiger Konstruktor. Nutzen Sie den parametrisierten Konstruktor.", true)]
    public Aktionenrufdienst()
    {
        Zustand = default!;
        Rueckruf = null!;
    }
    public Aktionenrufdienst(T zustand, Action<T> erstruf, Action<T> rueckruf)
    {
        Zustand = zustand;
        Rueckruf = rueckruf;
        // erstruf runs after both fields are set; if it throws, no instance is produced and
        // rueckruf never runs.
        erstruf(zustand);
    }
    public void Dispose()
    {
        Rueckruf(Zustand);
    }
}
public readonly unsafe ref partial struct Methodenrufdienst(delegate*<void> rueckruf_) : IDisposable
{
    /// <summary>
    /// Function pointer to a static method with no parameters and no result, taken from the primary
    /// constructor parameter.
    /// </summary>
    readonly delegate*<void> Rueckruf = rueckruf_;
    /// <summary>
    /// The error-level Obsolete blocks the parameterless form, which would pass a default function
    /// pointer.
    /// </summary>
    [Obsolete("Ungültiger Konstruktor", true)]
    public Methodenrufdienst() : this(default) { }
}
/// <summary>
/// Carries no data; since its parameterless constructor is an error, a value is written as
/// default(Nichts) at the call site.
/// </summary>
[Anwendungskontext("Als Trenner zwischen Methodenparameter, deren Typen implizit austauschbar sind, gedacht, um Missverständnis zu vermeiden")]
public struct Nichts
{
    [Obsolete("Ungültiger Konstruktor", true)] public Nichts() { }
}
public static class Authentifizierung
{
    internal const byte SoftwareherstellerNrHIN = 2;
    /// <summary>
    /// Depends on the local day and month, so the result changes from day to day; e.g.
    /// softwareherstellerNr 2 and day plus month 10 give floor(1E9 / ((4 + 13) * 10)) = 5882352,
    /// minus 2 = 5882350.
    /// </summary>
    public static int SoftwareAbgleich(int softwareherstellerNr)
    {
        var now = System.DateTime.Now;
        int factor = now.Day + now.Month;
        return (int)System.Math.Floor(1E9 / (( (softwareherstellerNr * softwareherstellerNr) + 13 ) * factor)) - softwareherstellerNr;
    }
    #region MAC adresse
    public const byte MACadressenzifferanzahl = 12;
    /// <summary>
    /// The static initializer runs once per process, so the value reflects the date on which the
    /// class was first used and is not recomputed afterwards.
    /// </summary>
    public static int SoftwareAbgleichHIN
        { get; } = SoftwareAbgleich((int)SoftwareherstellerNrHIN);
    /// <summary>
    /// Built from the cached number, so it also stays fixed for the lifetime of the process.
    /// </summary>
    public static string GlobalIdHIN
        { get; } = "BeispielherstellerKG" + SoftwareAbgleichHIN;
    public static readonly ReadOnlyArray<char> MACadresseBytegruppentrenner = new ReadOnlyArray<char>(new[] { ':', '-' });
    /// <summary>
    /// Expects exactly 12 digits, i.e. a MAC written without separators; null gives false.
    /// </summary>
    public static bool MACadressenzifferanzahlOK(string? macAdressenziffern) => macAdressenziffern != null && macAdressenziffern.Length == (int)MACadressenzifferanzahl;
    public const byte MinMACbytesumme = 1;
    /// <summary>
    /// Reads the machine's MAC address through DieserPC, passes it back through the out parameter
    /// and returns its byte sum.
    /// </summary>
    internal static int SummeMAChexPaare(out string macAdrOhneTrennzeichen, bool nutztErsteNichtleereMACUnbedingt = true)
    {
        macAdrOhneTrennzeichen = DieserPC.MACadresse(nutztErsteNichtleereMACUnbedingt);
        var fehlerId = SummeMAChexPaare(macAdrOhneTrennzeichen.AsSpan(), out Exception? anliegen);
        // Parse failures are logged only when a global Einsatzmgr exists; the partial sum is still
        // returned.
        if (anliegen != null && BamGlo.Einsatzmgr != null)
            BamGlo.Einsatzmgr.SchreibeLog("F", nameof(Authentifizierung), nameof(SummeMAChexPaare), anliegen.Message.AsSpan());
        return fehlerId;
    }
    public static int SummeMAChexPaare(ReadOnlySpan<char> macAdrOhneTrennzeichen, out Exception? anliegen)
    {
        int macbytesumme = 0;
        anliegen = null;
        try
        {
            // Steps two hex digits at a time; e.g. "0A1B" gives 10 + 27 = 37. An odd length makes
            // the last Slice throw, and separators such as ':' fail parsing.
            for(int i=0;i<macAdrOhneTrennzeichen.Length;i+=2)
                macbytesumme += System.Convert.ToByte(System.Int32.Parse(macAdrOhneTrennzeichen.Slice(i, 2), System.Globalization.NumberStyles.HexNumber, null));
        }
        catch(Exception exc) { anliegen = exc; }
        // After an exception the sum holds only the pairs added before it, and the exception is
        // passed back through anliegen instead of being thrown.
        return macbytesumme;
    }
    /// <summary>
    /// Zero, which an empty input produces, counts as invalid.
    /// </summary>
    public static bool MACbytesummeUngueltig(int summe) => summe < MinMACbytesumme;
    /// <summary>
    /// Succeeds only for an integer of at least MinMACbytesumme.
    /// </summary>
    public static bool TryParseMACbytesumme(ReadOnlySpan<char> summeStr, out int summe) => int.TryParse(summeStr, out summe) && !MACbytesummeUngueltig(summe);
    #endregion
}
/// <summary>
/// Printer settings serialized in a fixed order: Devicename, Fontsize, Orientation, PaperSize,
/// ScaleMode, ScaleWidth, scaleHeight. DateiSchreibe and DateiLies must keep the same order and
/// types, or reading misaligns every later field.
/// </summary>
public class Drucker
{
    public string Devicename = null!;
    public float Fontsize;
    public short Orientation;
    public float PaperSize;
    public short ScaleMode;
    public int ScaleWidth;
    public int scaleHeight;
    public Drucker() { }
    internal Drucker(ref BinaryReader binReader)
    {
        DateiLies(ref binReader);
    }
    internal bool DateiSchreibe(ref BinaryWriter binWriter)
    {
        // BinaryWriter.Write(string) writes a length prefix, which ReadString relies on, so the
        // stored name keeps whatever length MinLaengeSicherstellen returns for 255.
        binWriter.Write(String_.MinLaengeSicherstellen(this.Devicename, 255));
        binWriter.Write(this.Fontsize);
        binWriter.Write(this.Orientation);
        binWriter.Write(this.PaperSize);
        binWriter.Write(this.ScaleMode);
        binWriter.Write(this.ScaleWidth);
        binWriter.Write(this.scaleHeight);
        return true;
    }
    internal bool DateiLies(ref BinaryReader binReader)
    {
        this.Devicename = binReader.ReadString();
        this.Fontsize = binReader.ReadSingle();
        this.Orientation = binReader.ReadInt16();
        this.PaperSize = binReader.ReadSingle();
        this.ScaleMode = binReader.ReadInt16();
        this.ScaleWidth = binReader.ReadInt32();
        this.scaleHeight = binReader.ReadInt32();
        // Both methods return true once they finish; stream errors surface as exceptions from the
        // reader or writer.
        return true;
    }
}

/// <summary>
/// Single-assignment wrapper: Wert may be set once, after which Zugewiesen is true and any further
/// set throws InvalidOperationException.
/// </summary>
[Ermittlung("Setzen der Variable Wert is nur einmal zulässig.")]
public readonly struct EinmaligerSetter<T>
{   
    /// <remarks>Unbedingt die Instanzierungsguardie beachten!</remarks>
    private readonly T _Wert;
    public readonly bool Zugewiesen;
    [Obsolete("Ungültiger Konstruktor", true)] public EinmaligerSetter() { _Wert = default!; Zugewiesen = false; }
    public required T Wert
    {
        readonly get => _Wert;
        set
        {
            // The flag lives in this struct value, so a copy taken before assignment carries its
            // own false flag.
            if(Zugewiesen)
                throw new System.InvalidOperationException($"{nameof(EinmaligerSetter<>)} value already set");
            else
            {
                // Unsafe.AsRef yields writable references to the readonly fields, which the
                // readonly struct would otherwise forbid; the value is stored before the flag is
                // raised.
                Unsafe.AsRef(in _Wert) = value;
                Unsafe.AsRef(in Zugewiesen) = true;
            }
        }
    }
    /// <summary>
    /// Reads Wert without checking Zugewiesen.
    /// </summary>
    public static implicit operator T(EinmaligerSetter<T> value) => value.Wert;
    public override string ToString() => Wert!.ToString()!;
}
