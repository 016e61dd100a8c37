using System.Numerics;
using System.Runtime.InteropServices;

namespace Melmeren;

public static partial class CollectionExts
{
    public static bool IsNullOrNotEnough<T>(this IList<T> sammlung, int mindestanzahl) => sammlung is null || sammlung.Count < mindestanzahl;

    public static bool IsNullOrEmpty<T>(this IEnumerable<T> folge) => folge is null || !folge.Any();

    /// <summary>Die ausgewählten Werte der Elemente, die <paramref name="bedingung"/> erfüllen.</summary>
    public static List<TResult> Select_<T, TResult>(this List<T> liste, Func<T, TResult> selektor, Func<T, bool> bedingung)
    {
        var ergebnis = new List<TResult>();
        foreach (var e in CollectionsMarshal.AsSpan(liste))
            if (bedingung(e)) ergebnis.Add(selektor(e));
        return ergebnis;
    }

    public static List<TResult> SelectToList<T, TResult>(this T[] feld, Func<T, TResult> selektor)
    {
        var ergebnis = new List<TResult>(feld.Length);
        foreach (var e in feld) ergebnis.Add(selektor(e));
        return ergebnis;
    }

    /// <summary>Sortiert <paramref name="schluessel"/> aufsteigend nach <paramref name="selektor"/> und <paramref name="elemente"/> im Gleichschritt mit.</summary>
    public static void Sort<TKey, TItem, TSort>(this Span<TKey> schluessel, Span<TItem> elemente, Func<TKey, TSort> selektor)
        => schluessel.Sort(elemente, (a, b) => Comparer<TSort>.Default.Compare(selektor(a), selektor(b)));

    /// <summary>Index des vorletzten Elements.</summary>
    public static int IndexB4Last<T>(this T[] feld) => feld.Length - 2;

    public static List<T> ToList<T>(this ReadOnlySpan<T> span) => [.. span];

    /// <summary>Kopiert <paramref name="quelle"/> an den Anfang von <paramref name="puffer"/> und gibt den belegten Teil zurück.</summary>
    public static Span<T> CopyFrom<T>(this Span<T> puffer, T[] quelle)
    {
        quelle.CopyTo(puffer);
        return puffer[..quelle.Length];
    }

    /// <summary>Kleinster und größter Wert von <paramref name="selektor"/> über die Elemente; für eine leere Spanne beide <paramref name="leerwert"/>.</summary>
    public static Grenzwerte<TWert> ExtremumValuesBy<T, TWert>(this Span<T> elemente, Func<T, TWert> selektor, TWert leerwert) where TWert : INumber<TWert>
    {
        if (elemente.IsEmpty) return new(leerwert, leerwert);
        TWert min = selektor(elemente[0]), max = min;
        foreach (var e in elemente[1..])
        {
            var w = selektor(e);
            if (w < min) min = w;
            if (w > max) max = w;
        }
        return new(min, max);
    }
}
