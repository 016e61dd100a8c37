/*
 * Extension helpers for value tuples, ITuple, OneOf and Beschreibungssatz. They format pairs and
 * triples as text or into a caller buffer, convert tuples to other containers, copy tuples with
 * one item replaced or appended, and compare pairs exactly, with a tolerance or in either order.
 * Pairs of doubles also serve as numeric ranges: ZwischenraumVon and SchnittmengeVon first sort
 * each pair ascending and then return the gap or the overlap as a Range, with default meaning
 * none. The ITuple overloads of Select and SelectToList allocate the result and pass it to one
 * span-filling core. Abgleichfazit also reads BamGlo.Bauteil to build its message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Melmeren;
using Microsoft.Win32;
using OneOf;

using static System.OperationCanceledException;
using static System.StringComparison;
using static System.MathF;
using static Melmeren.Zahlen_;

#pragma warning disable RCS1085 //Use auto-implemented property.

namespace Melmeren;

public static partial class Itemsgruppen
{
    public const string DefaultKomponententrenner = ",";

    /// <summary>
    /// Each value is followed by a space and its name, so (3, 4) with "m" and "s" gives "(3 m, 4
    /// s)". With the default empty names it gives "(3 , 4 )".
    /// </summary>
    public static string ToString<T1, T2>(this (T1 Item1, T2 Item2) tup, string nameItem1 = "", string nameItem2 = "")
    => $"({tup.Item1} {nameItem1}, {tup.Item2} {nameItem2})";

    /// <summary>
    /// The single char is wrapped as a one-element span over the parameter itself, and ToDSV
    /// consumes it before this call returns.
    /// </summary>
    public static string ToChSV<T1, T2>(this (T1 Item1, T2 Item2) tup, char trennzeichen = ',')
    => tup.ToDSV(new ReadOnlySpan<char>(in trennzeichen));

    /// <summary>
    /// The separator is inserted verbatim between the items, so (1, 2) with "; " gives "1; 2".
    /// </summary>
    public static string ToDSV<T1, T2>(this (T1 Item1, T2 Item2) tup, ReadOnlySpan<char> trennzeichen)
    => $"{tup.Item1}{trennzeichen}{tup.Item2}";

    public static string ToChSV<T1, T2, T3>(this (T1 Item1, T2 Item2, T3 Item3) tup, char trennzeichen = ',')
    => tup.ToDSV(new ReadOnlySpan<char>(in trennzeichen));

    public static string ToDSV<T1, T2, T3>(this (T1 Item1, T2 Item2, T3 Item3) tup, ReadOnlySpan<char> trennzeichen)
    => $"{tup.Item1}{trennzeichen}{tup.Item2}{trennzeichen}{tup.Item3}";

    /// <summary>
    /// Writes the opening bracket, Item1, the separator, Item2 and the closing bracket into puffer,
    /// and returns the filled prefix. belegt always holds the next free index. A buffer that is too
    /// short throws instead of being truncated.
    /// </summary>
    public static Span<char> ToSpanEN<T1, T2>(this (T1 Item1, T2 Item2) tup,
    [Ermittlung("1 + 2xVernuenftigeMaxZeichenanzahl + Length + 1")]
    Span<char> puffer,
    char klammerauf = '(',
    ReadOnlySpan<char> trenner = default,
    char klammerZu = ')'
    ) where T1 : IFloatingPoint<T1> where T2 : IFloatingPoint<T2> {
        int belegt = 0;
        puffer[belegt++] = klammerauf;
        // The number is written into the remaining slice, and the length of the returned span
        // moves belegt past it.
        belegt += Zahlen_.ToSpanEN(tup.Item1, puffer[belegt..]).Length;
        // The separator is copied at the current position, and belegt advances by the reported
        // count, which is zero when trenner is left at default.
        belegt += trenner.CopyTo(puffer, (Index)belegt).Count;
        belegt += Zahlen_.ToSpanEN(tup.Item2, puffer[belegt..]).Length;
        puffer[belegt++] = klammerZu;
        Span<char> result = puffer[..belegt];
        return result;
    }

    #region K.MA (Konvertierung Mehrelementestrukt AllgemeingültigeSignatur) zu eigener Signatur:

    public static Tupel<T> ToTupel<T>(this (T Item1, T Item2) tup)
    => new(tup.Item1, tup.Item2);
    public static System.Numerics.Vector2 ToVector2(this (float Item1, float Item2) tup)
    => new(tup.Item1, tup.Item2);
    public static T[] ToArray<T>(this (T item1, T item2) tup)
    => [tup.item1, tup.item2];

    public static InlineArray2<T> ToArray2<T>(this (T item1, T item2) tup)
    => _Inlinesammlungsausdruecke.Create2(tup.item1, tup.item2);
    public static InlineArray4<T> ToArray4<T>(this (T item1, T item2, T item3, T item4) tup)
    => _Inlinesammlungsausdruecke.Create4(tup.item1, tup.item2, tup.item3, tup.item4);
    /// <summary>
    /// The eighth element of a C# nine-item tuple is the nested pair, so Item8.Item1 and
    /// Item8.Item2 become the last two slots in order.
    /// </summary>
    public static InlineArray9<T> ToArray9<T>(this (T, T, T, T, T, T, T, (T, T)) tup)
    => _Inlinesammlungsausdruecke.Create9(
        tup.Item1, tup.Item2, tup.Item3, tup.Item4,
        tup.Item5, tup.Item6,
        tup.Item7, tup.Item8.Item1, tup.Item8.Item2);

    #endregion

    public static (TResult, TResult) OfType<T, TResult>(this (T item1, T item2) tup)
    where T : INumber<T> where TResult : INumber<TResult>
    => tup.OfType<T, T, TResult>();

    public static (TResult, TResult, TResult) OfType<T, TResult>(this (T item1, T item2, T item3) tup)
    where T : INumber<T> where TResult : INumber<TResult>
    => tup.OfType<T, T, T, TResult>();

    /// <summary>
    /// Each item is converted with "as", so an item that is not of the target type becomes null
    /// instead of throwing.
    /// </summary>
    public static (T1result item1, T2result item2) As<T1, T2, T1result, T2result>(this (T1 item1, T2 item2) tup)
    where T1result : class where T2result : class
    => (tup.item1 as T1result, tup.item2 as T2result);

    /// <summary>
    /// Item1 wins when both items match. The result is null only if neither item converts.
    /// </summary>
    public static TResult? AnyAs<T1, T2, TResult>(this (T1 item1, T2 item2) tup) where TResult : class
    => tup.item1 as TResult ?? tup.item2 as TResult;
    public static TResult? AnyAs<TInterface, TResult>(this (TInterface item1, TInterface item2) tup) where TResult : class
    => tup.AnyAs<TInterface, TInterface, TResult>();

    public static (T item1, T item2) Abs<T>
    (this (WertvorzeichenAngabe<T> item1, WertvorzeichenAngabe<T> item2) tup) where T : ISignedNumber<T>, INumber<T>
    => (tup.item1.Abs(), tup.item2.Abs());
    /// <summary>
    /// A ValueTuple with a nested rest reports, through ITuple, the flattened Length of nine and
    /// indexes into the rest, so all nine strings are counted. Assigning to the interface boxes the
    /// tuple once. A null element throws at .Length.
    /// </summary>
    internal static int Gesamtzeichenlaenge(this (string, string, string, string, string, string, string, (string, string)) tuple)
    {
        ITuple tupleauszaehlung = tuple;
        int anzZeichen = 0;
        for (int i = 0; i < tupleauszaehlung.Length; i++)
        {
            anzZeichen += (tupleauszaehlung[i] as string)!.Length;
        }
        return anzZeichen;
    }

    /// <summary>
    /// The same prefix goes before all nine strings, including both in the nested pair. A null
    /// vorhang acts as an empty string in the concatenation.
    /// </summary>
    public static (string, string, string, string, string, string, string, (string, string)) Vorhaengen
    (this (string, string, string, string, string, string, string, (string, string)) tuple
    , string vorhang)
    => (vorhang + tuple.Item1, vorhang + tuple.Item2, vorhang + tuple.Item3, vorhang + tuple.Item4
    , vorhang + tuple.Item5, vorhang + tuple.Item6, vorhang + tuple.Item7
    , (vorhang + tuple.Item8.Item1, vorhang + tuple.Item8.Item2)
    );

    public static (string, string, string, string, string, string, string, (string, string)) Anhaengen(this (string, string, string, string, string, string, string, (string, string)) tuple, string anhang)
    => (tuple.Item1 + anhang, tuple.Item2 + anhang, tuple.Item3 + anhang, tuple.Item4 + anhang, tuple.Item5 + anhang, tuple.Item6 + anhang, tuple.Item7 + anhang, (tuple.Item8.Item1 + anhang, tuple.Item8.Item2 + anhang));

    /// <summary>
    /// Both items are rounded to the same number of decimal places with the same midpoint rule.
    /// </summary>
    public static (T item1, T item2) Gerundet<T>(this (T item1, T item2) tup, byte anzahlNkommast, MidpointRounding mode = MidpointRounding.ToEven) where T : IFloatingPoint<T>
    => (tup.item1.Gerundet(anzahlNkommast, mode),
            tup.item2.Gerundet(anzahlNkommast, mode));

    #region Item « Erweiterung

    /// <summary>
    /// Tuples are passed by value, so these copies leave the caller's tuple unchanged. The ByRef
    /// variants below write into the caller's variable instead.
    /// </summary>
    public static (T1, T2) NeuerItem1<T1, T2>(this (T1 item1, T2 item2) tup, T1 neuerItem1)
    => (neuerItem1, tup.item2);

    public static (T1, T2, T3, T4) NeuerItem1<T1, T2, T3, T4>(this (T1 Item1, T2 Item2, T3 Item3, T4 Item4) tup, T1 neuerItem1)
    => (neuerItem1, tup.Item2, tup.Item3, tup.Item4);

    /// <summary>
    /// Because this is a ref extension, it can only be called on a variable, not on a temporary.
    /// </summary>
    public static void NeuerItem1ByRef<T1, T2>(this ref (T1 item1, T2 item2) tup, T1 neuerItem1)
    => tup.item1 = neuerItem1;

    public static (T1, T2) NeuerItem2<T1, T2>(this (T1 item1, T2 item2) tup, T2 neuerItem2)
    => (tup.item1, neuerItem2);

    public static void NeuerItem2ByRef<T1, T2>(this ref (T1 item1, T2 item2) tup, T2 neuerItem2)
    => tup.item2 = neuerItem2;

    public static (T1, T2, T3) NeuerItem3<T1, T2, T3>(this (T1 item1, T2 item2, T3 item3) tup, T3 neuerItem3)
    => (tup.item1, tup.item2, neuerItem3);

    public static (T1, T2, T3) Erweitert<T1, T2, T3>(this in (T1 item1, T2 item2) tup, in T3 neuerItem3)
    => (tup.item1, tup.item2, neuerItem3);

    public static (T1, T2, T3, T4) Erweitert<T1, T2, T3, T4>(this in (T1 item1, T2 item2) tup, in T3 neuerItem3, in T4 neuerItem4)
    => (tup.item1, tup.item2, neuerItem3, neuerItem4);
    #endregion

    public static (T1, T2) Item1and2<T1, T2, T3>(this (T1 la, T2 le, T3) tup)
    => (tup.la, tup.le);


    public static (T, T) Swapped<T>(this (T item1, T item2) tup)
    => (tup.item2, tup.item1);

    internal static (T, T, T) EndsSwapped<T>(this (T, T, T) tup)
    => (tup.Item3, tup.Item2, tup.Item1);

    public static bool HasNull<T1, T2>(this (T1? item1, T2? item2) tup) where T1 : class where T2 : class
    => tup.item1 is null || tup.item2 is null;

    /// <summary>
    /// With class constraints, == on the generic parameters compares references and ignores any
    /// overloaded operator. Two nulls count as a match.
    /// </summary>
    public static bool ContainsAny<T1, T2>(this (T1? item1, T2? item2) tup, T1? wert1, T2? wert2)
    where T1 : class where T2 : class
    => tup.item1 == wert1 || tup.item2 == wert2;

    public static bool AnyUngueltig(this (Index item1, Index item2) tup)
    => tup.item1.Ungueltig() || tup.item2.Ungueltig();

    /// <summary>
    /// Equality is judged by CompareTo returning 0, not by Equals.
    /// </summary>
    public static bool AnyEquals_<T>(this (T item1, T item2) tup, T wert) where T : struct, IComparable<T>
    => tup.item1.CompareTo(wert) == 0 || tup.item2.CompareTo(wert) == 0;

    /// <summary>
    /// Each component is checked separately against the inclusive tolerance. For example, (1.0,
    /// 2.0) against (1.05, 1.98) with tolerance 0.1 is true. Any NaN difference makes the result
    /// false.
    /// </summary>
    public static bool Equals(this (double Item1, double Item2) tup1
    , (double Item1, double Item2) tup2
    , double positivToleranz)
    => Zahlen_.Abs(tup1.Item1 - tup2.Item1) <= positivToleranz
    && Zahlen_.Abs(tup1.Item2 - tup2.Item2) <= positivToleranz;

    /// <summary>
    /// The comparison is exact. Because &amp;&amp; binds tighter than ||, the check reads as
    /// (straight match) or (crossed match).
    /// </summary>
    public static bool EqualsAnyOrderOf<T>(this (double Item1, double Item2) tup, in Range r)
    => tup.Item1 == r.Von && tup.Item2 == r.Bis || tup.Item1 == r.Bis && tup.Item2 == r.Von;

    public static bool EqualsAnyOrderOf<T>(this (T Item1, T Item2) tup1, (T Item1, T Item2) tup2)
    => tup1.Equals(tup2) || tup1.Item1!.Equals(tup2.Item2) && tup1.Item2!.Equals(tup2.Item1);

    /// <summary>
    /// The second pair is checked once as given and once with its items swapped.
    /// </summary>
    public static bool EqualsAnyOrderOf(this (double Item1, double Item2) tup1, (double Item1, double Item2) tup2, double positivToleranz)
    => Equals(tup1, tup2, positivToleranz) || Equals(tup1, tup2.Swapped(), positivToleranz);

    public static bool EqualsAnyOrderOf(this (double Item1, double Item2) tup, in Range r, double positivToleranz)
    => Math.Abs(tup.Item1 - r.Von) <= positivToleranz && Math.Abs(tup.Item2 - r.Bis) <= positivToleranz ||
    Math.Abs(tup.Item1 - r.Bis) <= positivToleranz && Math.Abs(tup.Item2 - r.Von) <= positivToleranz;

    /// <summary>
    /// Same as the overload above, but the limit is a Genauigkeitsdaten value, which is compared
    /// directly with each double difference.
    /// </summary>
    public static bool EqualsAnyOrderOf(this (double Item1, double Item2) tup, in Range r, Genauigkeitsdaten precision)
    => Math.Abs(tup.Item1 - r.Von) <= precision && Math.Abs(tup.Item2 - r.Bis) <= precision ||
    Math.Abs(tup.Item1 - r.Bis) <= precision && Math.Abs(tup.Item2 - r.Von) <= precision;

    /// <summary>
    /// Ermittelt den zusammenhängenden Zahlenbereich zwischen den beiden Zahlenbereichen.
    /// </summary>
    /// <returns>und beim Fehlen eines Zwischenraums <see langword="default"/></returns>
    public static Range ZwischenraumVon((double, double) tup1, (double, double) tup2)
    {
        //Die Eingabedefekte werden reparert.
        if (tup1.Item1 > tup1.Item2) tup1 = tup1.Swapped();
        // After sorting, Item1 is each range's lower bound, and the case analysis below relies on
        // that.
        if (tup2.Item1 > tup2.Item2) tup2 = tup2.Swapped();

        // If tup1 ends last, a gap exists only when tup1 starts at or after tup2's end. For
        // example, (5, 8) and (1, 3) give Range(3, 5). Touching ranges such as (1, 3) and (3, 5)
        // give the zero-width Range(3, 3). Any overlap or containment falls through to default.
        if (tup1.Item2 >= tup2.Item2)
        {
            if (tup1.Item1 >= tup2.Item2) return new Range(tup2.Item2, tup1.Item1);
        }
        else
        {
            // This mirrors the case above with tup2 ending last. For example, (1, 3) and (5, 8)
            // also give Range(3, 5).
            if (tup2.Item1 >= tup1.Item2) return new Range(tup1.Item2, tup2.Item1);
        }
        return default;
    }

    /// <summary>
    /// Die gemeinsamen Stellen bzw. der Schnittlinienbereich oder die Überlagerung.
    /// </summary>
    /// <returns>und beim Fehlen von Schnittmenge <see langword="default"/></returns>
    public static Range SchnittmengeVon((double, double) tup1, (double, double) tup2)
    {
        //Die Eingabedefekte werden reparert.
        if (tup1.Item1 > tup1.Item2) tup1 = tup1.Swapped();
        if (tup2.Item1 > tup2.Item2) tup2 = tup2.Swapped();

        // Ranges that are disjoint or only touch at an end, such as (1, 3) and (3, 5), have no
        // overlap and give default.
        if (tup1.Item1 >= tup2.Item2 || tup1.Item2 <= tup2.Item1)
        {
            return default;
        }
        else
        {
            // The overlap runs from the larger start to the smaller end. For example, (1, 5) and
            // (3, 8) give Range(3, 5), and a contained range such as (2, 3) inside (0, 10) comes
            // back unchanged.
            double item1 = tup1.Item1 < tup2.Item1 ? tup2.Item1 : tup1.Item1;
            double item2 = tup1.Item2 < tup2.Item2 ? tup1.Item2 : tup2.Item2;
            return new Range(item1, item2);
        }
    }
    /// <summary>
    /// Ähnliches wie <see cref="SchnittmengeVon"/> aber als bestätigende Wahr-Falsch-Aussage in einer schnelleren
    /// Methode.
    /// </summary>
    /// <returns>Den Antwortwert »true« bei Gleichstand steuern die Parameter
    /// <paramref name="gleichheitGiltAlsSchnitt"/> im Programmcode.</returns>
    public static bool SchnittmengeBestehtMit(this (double, double) bereich1, (double, double) bereich2
    , bool gleichheitGiltAlsSchnitt = true)
    => bereich1.Item1.IstZwischen(bereich2.Item1, bereich2.Item2, gleichheitGiltAlsSchnitt)
    || bereich2.Item1.IstZwischen(bereich1.Item1, bereich1.Item2, gleichheitGiltAlsSchnitt)
    || bereich1.Item2.IstZwischen(bereich2.Item1, bereich2.Item2, gleichheitGiltAlsSchnitt)
    || bereich2.Item2.IstZwischen(bereich1.Item1, bereich1.Item2, gleichheitGiltAlsSchnitt);
    /// <inheritdoc cref="SchnittmengeBestehtMit"/>
    public static bool SchnittmengeBestehtMit(this (double, double) bereich1, in Range bereich2
    , bool gleichheitGiltAlsSchnitt = true)
    => bereich1.Item1.IstZwischen(bereich2.Von, bereich2.Bis, gleichheitGiltAlsSchnitt)
    || bereich2.Von.IstZwischen(bereich1.Item1, bereich1.Item2, gleichheitGiltAlsSchnitt)
    || bereich1.Item2.IstZwischen(bereich2.Von, bereich2.Bis, gleichheitGiltAlsSchnitt)
    || bereich2.Bis.IstZwischen(bereich1.Item1, bereich1.Item2, gleichheitGiltAlsSchnitt);

    /// <summary>
    /// The range is included only if both of its endpoints lie within bereich by the IsZwischenT
    /// test.
    /// </summary>
    public static bool Miteinschliesst(this (double Item1, double Item2) bereich, (double Item1, double Item2) tuple)
    => tuple.Item1.IsZwischenT(bereich.Item1, bereich.Item2)
    && tuple.Item2.IsZwischenT(bereich.Item1, bereich.Item2);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool Miteinschliesst<T>(this (T Item1, T Item2) bereich, T wert) where T : INumber<T>
    => wert.IsZwischenT(bereich.Item1, bereich.Item2);
    internal static bool Miteinschliesst<T1, T2>(this (T1 Item1, T2 Item2) bereich, double wert) where T1 : INumber<T1> where T2 : INumber<T2>
    => wert.IsZwischen(bereich.Item1, bereich.Item2);

    public static bool Miteinschliesst<T>(this (T Item1, T Item2) bereich, T wert, double absToleranz) where T : INumber<T>
    => wert.IsZwischen(bereich.Item1, bereich.Item2, absToleranz);
    public static bool Miteinschliesst<T1, T2>(this (T1 Item1, T2 Item2) bereich, double wert, double absToleranz) where T1 : INumber<T1> where T2 : INumber<T2>
    => wert.IsZwischen(bereich.Item1, bereich.Item2, absToleranz);

    /// <summary>
    /// Both items are converted to double first. CompareTo counts NaN as equal to NaN, so a NaN
    /// item matches a NaN wert, which == would not do.
    /// </summary>
    public static bool AnyEquals<T1, T2>(this (T1 item1, T2 item2) tup, double wert) where T1 : INumber<T1> where T2 : INumber<T2>
    => double.CreateChecked(tup.item1).CompareTo(wert) == 0 || double.CreateChecked(tup.item2).CompareTo(wert) == 0;

    public static TResult[] Select<T, TResult>(this (T, T) tup, Func<T, TResult> selector)
    => [selector(tup.Item1), selector(tup.Item2)];

    public static List<TResult> SelectToList<T, TResult>(this (T, T) tup, Func<T, TResult> selector)
    => [selector(tup.Item1), selector(tup.Item2)];

    /// <summary>
    /// CollectionsMarshal.AsSpan covers only the list's current Count, so EnsureCount is called
    /// first so that the span reaches tup.Length slots. The core Select then writes straight into
    /// the list's storage.
    /// </summary>
    internal static List<TResult>? SelectToList<T, TResult>(this ITuple tup, Func<T, TResult> selector)
    {
        if (tup is null) return null;
        List<TResult> r = new(tup.Length);
        r.EnsureCount(tup.Length);
        tup.Select(selector, CollectionsMarshal.AsSpan(r));
        return r;
    }

    internal static TResult[]? Select<T, TResult>(this ITuple tup, Func<T, TResult> selector)
    {
        if (tup is null) return null;
        // The array already has tup.Length slots, so the core never has to substitute its own
        // buffer here.
        TResult[] r = new TResult[tup.Length];
        tup.Select(selector, r.AsSpan());
        return r;
    }

    /// <summary>
    /// Nicht ermittelte Elemente ergeben <see langword="default"/>.
    /// </summary>
    /// <param name="selection">Ziel der Ergebnisse. Ist es kürzer als
    /// <paramref name="tup"/>.<see cref="ITuple.Length"/>, wird stattdessen ein neuer Puffer verwendet.</param>
    internal static void Select<T, TResult>(this ITuple tup, Func<T, TResult> selector, Span<TResult> selection)
    {
        // A null tuple leaves selection untouched.
        if (tup is null) return;
        // The substitute buffer is local to this method, so a caller who passes a span that is too
        // short never sees any of the results.
        if (selection.Length < tup.Length) selection = new TResult[tup.Length];
        // Each element is cast to T, which throws on a type mismatch. A null result is skipped,
        // leaving that slot's previous content; for a value-type TResult the pattern always
        // matches.
        for (int i = 0; i < tup.Length; i++) if (selector((T)tup[i]!) is { } ergebnis) selection[i] = ergebnis;
    }

    /// <summary>
    /// Linear scan that calls the selector on each element until the first match and returns its
    /// index, or -1 if nothing matches.
    /// </summary>
    public static int IndexOf<T1, T2, TItem>(this IList<(T1, T2)> coll, TItem item
    , Func<(T1, T2), TItem> itemSelektor) where TItem : IEquatable<TItem>
    {
        for (int i = 0; i < coll.Count; i++)
            if (itemSelektor(coll[i]).Equals(item)) return i;
        return -1;
    }
    public static bool Contains<T1, T2, TItem>(this IList<(T1, T2)> coll, TItem item
    , Func<(T1, T2), TItem> itemSelektor) where TItem : IEquatable<TItem>
    => coll.IndexOf(item, itemSelektor) > -1;

    /// <summary>
    /// Returns Item1 and passes Item2 out, so a pair can be split inside an expression where a
    /// deconstruction is not allowed.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T1 Item1<T1, T2>(this (T1 item1, T2) tup, out T2 item2)
    {
        item2 = tup.Item2;
        return tup.item1;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T1 Item1<T1, T2, T3>(this (T1 item1, T2, T3) tup, out (T2, T3) item2_item3)
    {
        item2_item3 = (tup.Item2, tup.Item3);
        return tup.item1;
    }

    #region Messen, welches Element der besetzten Elemente in einer OneOf - Liste ist.
    /// <param name="t0">Rückgabewert bei Eignung.</param>
    /// <param name="optionT1">Der Wert von »OneOf.Type1«, falls dieser belegt ist.</param>
    public static bool TryPickT0<T0, T1>(this OneOf<T0, T1> inventar, out T0? t0,
    out Microsoft.CodeAnalysis.Optional<T1> optionT1
    )
    {
        // On success, optionT1 is an empty Optional. Otherwise the T1 value that OneOf handed back
        // is wrapped by Optional's implicit conversion.
        if (inventar.TryPickT0(out t0, out T1? typ1Ausschliessung))
        {
            optionT1 = default;
            return true;
        }
        optionT1 = typ1Ausschliessung;
        return false;
    }
    #endregion

    /// <summary>
    /// True when item1 occurs and item2 occurs at a later position. For example, with the order [x,
    /// a, y, b], the pair (a, b) is true and (b, a) is false. Because item2 is checked before the
    /// start flag is set, the pair (a, a) needs two occurrences of a. An empty order gives false.
    /// </summary>
    public static bool IsInDerReihenfolge<T>(this (T item1, T item2) pair, params ReadOnlySpan<T> reihenfolge) where T : IEquatable<T>
    {
        bool bereichStarten = false;
        foreach (var element in reihenfolge)
        {
            if (bereichStarten && element.Equals(pair.item2)) return true;
            if (element.Equals(pair.item1)) bereichStarten = true;
        }
        return false;
    }

    /// <summary>
    /// A null Kenner gives an empty span, so null, "" and whitespace-only values all count as
    /// invalid.
    /// </summary>
    public static bool KennerUngueltig(this Beschreibungssatz<string> bs)
    => bs.Kenner.AsSpan().Trim().IsEmpty;

    public static Beschreibungssatz<string> Umgekehrt(this Beschreibungssatz<string> bs)
    => new(bs.Beschreibung, bs.Kenner);
    /// <summary>
    /// N0 selects Kenner, and every other value selects Beschreibung.
    /// </summary>
    public static string? ElementAt(this Beschreibungssatz<string> bs, BinaryNumSys komponentindex)
    => komponentindex is BinaryNumSys.N0 ? bs.Kenner : bs.Beschreibung;

    /// <returns>Fazit und Eigenschaftsbefund; stimmen beide Komponenten überein, <see langword="default"/>.</returns>
    public static (ListBis2<BinaryNumSys> Fazit, Beschreibungssatz<string> Eigenschaftsbefund) Abgleichfazit(this Beschreibungssatz<string> bs, Beschreibungssatz<string> probe, ReadOnlySpan<char> fazitbeschreibungsanhang = default, (string Kenner, string Beschreibung) oberbegriffDerVergleichenden = default, char komponententrenner = '/')
    {
        // Both components are compared with ordinal string equality.
        bool kennergleich = bs.Kenner == probe.Kenner;
        bool beschrgleich = bs.Beschreibung == probe.Beschreibung;
        if (kennergleich && beschrgleich) return default;
        // The fazit lists the components that differ, N0 for Kenner and N1 for Beschreibung. Only
        // Beschreibung differing gives [N1], both differing gives [N0, N1], and only Kenner
        // differing gives [N0].
        ListBis2<BinaryNumSys> fazit = kennergleich ? new(BinaryNumSys.N1)
            : !beschrgleich ? new(BinaryNumSys.N0, BinaryNumSys.N1) : new(BinaryNumSys.N0);
        ReadOnlySpan<char> trenner = [komponententrenner];
        const string kenner = "Kenner", beschreibung = "Beschreibung";
        // The tuple parameter is a local copy, so filling in the missing label names changes
        // nothing for the caller. The default tuple gets both "Kenner" and "Beschreibung".
        _ = oberbegriffDerVergleichenden.Kenner ?? (oberbegriffDerVergleichenden.Kenner = kenner);
        _ = oberbegriffDerVergleichenden.Beschreibung ?? (oberbegriffDerVergleichenden.Beschreibung = beschreibung);

        // The new Kenner is the two label names joined by the separator. The description sets
        // probe's Kenner and Beschreibung against BamGlo.Bauteil's Projektbez and Projektvollname,
        // followed by a period and the appendix. For example, probe ("A", "x") with '/' gives "A/x
        // ≠ {Projektbez}/{Projektvollname}.".
        Beschreibungssatz<string> beschriftung = new(new Beschreibungssatz<string>(oberbegriffDerVergleichenden.Kenner, oberbegriffDerVergleichenden.Beschreibung).ToString(trenner)
        , $"{probe.Kenner}{trenner}{probe.Beschreibung} ≠ {BamGlo.Bauteil.Projektbez}{trenner}{BamGlo.Bauteil.Projektvollname}.{fazitbeschreibungsanhang}");
        return (fazit, beschriftung);
    }
}
