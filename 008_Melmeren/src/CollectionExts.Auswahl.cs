using System.Numerics;
using System.Runtime.InteropServices;

namespace Melmeren;

/// <summary>How <see cref="CollectionExts.FindIndex{T, TKey}(ReadOnlySpan{T}, Func{T, TKey}, TKey, FindMode)"/> matches the key.</summary>
public enum FindMode : byte
{
	/// <summary>The first item whose key equals the one sought.</summary>
	Exact = 0,
	/// <summary>The item whose key lies nearest to the one sought.</summary>
	Nearest = 1,
}

// Projections, groupings, sums, extremes and searches by key selectors.
public static partial class CollectionExts
{
	public static List<TResult> Select_<T, TResult>(this List<T> liste, Func<T, TResult> selektor)
	{
		var ergebnis = new List<TResult>(liste.Count);
		foreach (var item in CollectionsMarshal.AsSpan(liste)) ergebnis.Add(selektor(item));
		return ergebnis;
	}
	public static TResult[] Select_<T, TResult>(this T[] feld, Func<T, TResult> selektor) => SelectToArray((ReadOnlySpan<T>)feld, selektor);
	public static TResult[] Select_<T, TResult>(ReadOnlySpan<T> span, Func<T, TResult> selektor) => SelectToArray(span, selektor);

	public static TResult[] SelectToArray<T, TResult>(this ReadOnlySpan<T> span, Func<T, TResult> selektor)
	{
		var ergebnis = new TResult[span.Length];
		for (int i = 0; i < span.Length; i++) ergebnis[i] = selektor(span[i]);
		return ergebnis;
	}
	public static TResult[] SelectToArray<T, TResult>(this IReadOnlyList<T> liste, Func<T, TResult> selektor)
	{
		var ergebnis = new TResult[liste.Count];
		for (int i = 0; i < ergebnis.Length; i++) ergebnis[i] = selektor(liste[i]);
		return ergebnis;
	}

	/// <summary>The items at <paramref name="indexe"/>.</summary>
	public static T[] Select<T>(this ReadOnlySpan<T> span, Span<Index> indexe)
	{
		var ergebnis = new T[indexe.Length];
		for (int i = 0; i < indexe.Length; i++) ergebnis[i] = span[indexe[i].Wert];
		return ergebnis;
	}
	/// <summary>Writes the selected values into <paramref name="ziel"/>, which is replaced when too short, and cuts it to their number.</summary>
	public static void Select<T, TResult>(this ReadOnlySpan<T> span, Func<T, TResult> selektor, ref Span<TResult> ziel)
	{
		if (ziel.Length < span.Length) ziel = new TResult[span.Length];
		for (int i = 0; i < span.Length; i++) ziel[i] = selektor(span[i]);
		ziel = ziel[..span.Length];
	}
	public static void Select<T, TResult>(this List<T> liste, Func<T, TResult> selektor, ref Span<TResult> ziel) => Select(CollectionsMarshal.AsSpan(liste), selektor, ref ziel);

	/// <summary>The results for the items whose key equals <paramref name="schluessel"/>.</summary>
	public static List<TResult> Where<T, TKey, TResult>(this ReadOnlySpan<T> span, Func<T, TKey> selektor, TKey schluessel, Func<T, TResult> ergebnis)
	{
		var liste = new List<TResult>();
		foreach (var item in span) if (EqualityComparer<TKey>.Default.Equals(selektor(item), schluessel)) liste.Add(ergebnis(item));
		return liste;
	}

	/// <summary>The items without those the <paramref name="gleichheit"/> finds equal to an earlier one.</summary>
	public static List<T> Distinct<T, TGleichheit>(this IEnumerable<T> items, TGleichheit gleichheit) where TGleichheit : IGleichheitsrechner<T>
	{
		var ergebnis = new List<T>();
		foreach (var item in items)
		{
			bool schonDa = false;
			foreach (var d in ergebnis) if (gleichheit.Equals(d, item)) { schonDa = true; break; }
			if (!schonDa) ergebnis.Add(item);
		}
		return ergebnis;
	}

	/// <summary>True when all items have the same key (also for none or one item).</summary>
	public static bool AllEqual<T, TKey>(this ReadOnlySpan<T> span, Func<T, TKey> selektor)
	{
		if (span.IsEmpty) return true;
		var erster = selektor(span[0]);
		foreach (var item in span[1..]) if (!EqualityComparer<TKey>.Default.Equals(selektor(item), erster)) return false;
		return true;
	}

	public static T Last<T>(this ReadOnlySpan<T> span) => span[^1];
	public static T Last<T>(this Span<T> span) => span[^1];

	/// <summary>Number of leading items equal to <paramref name="wert"/>.</summary>
	public static int CountWhile<T>(this ReadOnlySpan<T> span, T wert) where T : IEquatable<T>
	{
		int i = 0;
		while (i < span.Length && span[i].Equals(wert)) i++;
		return i;
	}

	/// <summary>The step from <paramref name="von"/> towards <paramref name="bis"/>: 1, or -1 when it lies below.</summary>
	public static int IndexInkrement(this int von, int bis) => bis < von ? -1 : 1;

	/// <summary>Rounds every value in place.</summary>
	public static void Runden<T>(this List<T> liste, Func<T, T> rundung)
	{
		foreach (ref var wert in CollectionsMarshal.AsSpan(liste)) wert = rundung(wert);
	}

	/// <summary>Groups by equal keys, in the order the keys first appear.</summary>
	public static List<Gruppierung<TKey, T>> GroupBy_<T, TKey>(this ReadOnlySpan<T> span, Func<T, TKey> schluessel) where TKey : IEquatable<TKey>
	{
		var gruppen = new List<Gruppierung<TKey, T>>();
		var nachSchluessel = new Dictionary<TKey, List<T>>();
		foreach (var item in span)
		{
			var key = schluessel(item);
			if (!nachSchluessel.TryGetValue(key, out var mitglieder))
			{
				nachSchluessel.Add(key, mitglieder = []);
				gruppen.Add(new(key, mitglieder));
			}
			mitglieder.Add(item);
		}
		return gruppen;
	}
	public static List<Gruppierung<TKey, T>> GroupBy_<T, TKey>(this List<T> liste, Func<T, TKey> schluessel) where TKey : IEquatable<TKey> => GroupBy_(CollectionsMarshal.AsSpan(liste), schluessel);
	public static List<Gruppierung<TKey, T>> GroupBy_<T, TKey>(this T[] feld, Func<T, TKey> schluessel) where TKey : IEquatable<TKey> => GroupBy_((ReadOnlySpan<T>)feld, schluessel);

	/// <summary>Groups by equal keys the <paramref name="selektor"/> gives.</summary>
	public static List<Gruppierung<TKey, T>> GroupBy<T, TKey, TSelektor>(this ReadOnlySpan<T> span, in TSelektor selektor)
		where TKey : IEquatable<TKey> where TSelektor : ISelektor<T, TKey>
	{
		var s = selektor;
		var gruppen = new List<Gruppierung<TKey, T>>();
		var nachSchluessel = new Dictionary<TKey, List<T>>();
		foreach (var item in span)
		{
			var key = s.Selekt(item);
			if (!nachSchluessel.TryGetValue(key, out var mitglieder))
			{
				nachSchluessel.Add(key, mitglieder = []);
				gruppen.Add(new(key, mitglieder));
			}
			mitglieder.Add(item);
		}
		return gruppen;
	}
	/// <summary>
	/// Groups by keys the <paramref name="gleichheit"/> finds equal: an item joins the first group whose key (that of
	/// the group's first item) equals its own.
	/// </summary>
	public static List<Gruppierung<TKey, T>> GroupBy<T, TKey, TSelektor, TGleichheit>(this ReadOnlySpan<T> span, in TSelektor selektor, in TGleichheit gleichheit)
		where TKey : IEquatable<TKey> where TSelektor : ISelektor<T, TKey> where TGleichheit : IGleichheitsrechner<TKey>
	{
		var s = selektor;
		var g = gleichheit;
		var gruppen = new List<Gruppierung<TKey, T>>();
		foreach (var item in span)
		{
			var key = s.Selekt(item);
			int i = 0;
			while (i < gruppen.Count && !g.Equals(gruppen[i].Key, key)) i++;
			if (i == gruppen.Count) gruppen.Add(new(key, []));
			gruppen[i].Mitglieder.Add(item);
		}
		return gruppen;
	}

	public static TSum SumBy<T, TSum>(this ReadOnlySpan<T> span, Func<T, TSum> selektor) where TSum : INumberBase<TSum>
	{
		TSum summe = TSum.Zero;
		foreach (var item in span) summe += selektor(item);
		return summe;
	}

	/// <summary>The item with the smallest (or largest) key; <paramref name="index"/> is its place, -1 in an empty span.</summary>
	public static T ExtremumBy<T, TKey>(this ReadOnlySpan<T> span, Func<T, TKey> selektor, Extremum extremum, out int index) where TKey : IComparable<TKey>
	{
		index = -1;
		if (span.IsEmpty) return default!;
		index = 0;
		var besterKey = selektor(span[0]);
		for (int i = 1; i < span.Length; i++)
		{
			var key = selektor(span[i]);
			int vergleich = key.CompareTo(besterKey);
			if (extremum == Extremum.Max ? vergleich > 0 : vergleich < 0) { besterKey = key; index = i; }
		}
		return span[index];
	}
	public static T ExtremumBy<T, TKey>(this Span<T> span, Func<T, TKey> selektor, Extremum extremum, out int index) where TKey : IComparable<TKey>
		=> ExtremumBy((ReadOnlySpan<T>)span, selektor, extremum, out index);

	/// <summary>Smallest and largest value.</summary>
	public static (T Min, T Max) Extremums<T>(this ReadOnlySpan<T> span) where T : INumber<T>
	{
		T min = span[0], max = span[0];
		foreach (var wert in span)
		{
			if (wert < min) min = wert;
			if (wert > max) max = wert;
		}
		return (min, max);
	}
	public static (T Min, T Max) Extremums<T>(this Span<T> span) where T : INumber<T> => Extremums((ReadOnlySpan<T>)span);

	/// <summary>The largest key, or <paramref name="ersatz"/> when there is no item.</summary>
	public static TKey MaxValueBy<T, TKey>(this IEnumerable<T> items, Func<T, TKey> selektor, TKey ersatz = default!) where TKey : IComparable<TKey>
		=> ExtremerWert(items, selektor, ersatz, 1);
	/// <summary>The smallest key, or <paramref name="ersatz"/> when there is no item.</summary>
	public static TKey MinValueBy<T, TKey>(this IEnumerable<T> items, Func<T, TKey> selektor, TKey ersatz = default!) where TKey : IComparable<TKey>
		=> ExtremerWert(items, selektor, ersatz, -1);
	private static TKey ExtremerWert<T, TKey>(IEnumerable<T> items, Func<T, TKey> selektor, TKey ersatz, int richtung) where TKey : IComparable<TKey>
	{
		bool leer = true;
		TKey bester = ersatz;
		foreach (var item in items)
		{
			var key = selektor(item);
			if (leer || key.CompareTo(bester) * richtung > 0) bester = key;
			leer = false;
		}
		return bester;
	}

	/// <summary>The first item whose key equals <paramref name="schluessel"/>, else <paramref name="ersatz"/>.</summary>
	public static T FirstBy<T, TKey>(this ReadOnlySpan<T> span, Func<T, TKey> selektor, TKey schluessel, T ersatz = default!)
	{
		foreach (var item in span) if (EqualityComparer<TKey>.Default.Equals(selektor(item), schluessel)) return item;
		return ersatz;
	}

	public static bool Any<T>(this ReadOnlySpan<T> span) => !span.IsEmpty;
	public static bool Any<T>(this ReadOnlySpan<T> span, Func<T, bool> bedingung)
	{
		foreach (var item in span) if (bedingung(item)) return true;
		return false;
	}
	/// <summary>The item with the largest key (the first of equal ones).</summary>
	public static T MaxBy<T, TKey>(this ReadOnlySpan<T> span, Func<T, TKey> selektor) where TKey : IComparable<TKey> => ExtremumBy(span, selektor, Extremum.Max, out _);

	/// <summary>Number of items whose key equals <paramref name="schluessel"/>.</summary>
	public static int Count<T, TKey>(this ReadOnlySpan<T> span, Func<T, TKey> selektor, TKey schluessel)
	{
		int anzahl = 0;
		foreach (var item in span) if (EqualityComparer<TKey>.Default.Equals(selektor(item), schluessel)) anzahl++;
		return anzahl;
	}

	/// <summary>True when any item's key equals <paramref name="schluessel"/>.</summary>
	public static bool Any<T, TKey>(this ReadOnlySpan<T> span, Func<T, TKey> selektor, TKey schluessel)
	{
		foreach (var item in span) if (EqualityComparer<TKey>.Default.Equals(selektor(item), schluessel)) return true;
		return false;
	}

	/// <summary>Index of the first item whose key equals <paramref name="schluessel"/> (or, <see cref="FindMode.Nearest"/>, lies nearest to it); -1 if none.</summary>
	public static int FindIndex<T, TKey>(this ReadOnlySpan<T> span, Func<T, TKey> selektor, TKey schluessel, FindMode modus = FindMode.Exact) where TKey : INumber<TKey>
	{
		int gefunden = -1;
		TKey besterAbstand = TKey.Zero;
		for (int i = 0; i < span.Length; i++)
		{
			var abstand = TKey.Abs(selektor(span[i]) - schluessel);
			if (modus == FindMode.Exact) { if (TKey.IsZero(abstand)) return i; }
			else if (gefunden < 0 || abstand < besterAbstand) { gefunden = i; besterAbstand = abstand; }
		}
		return gefunden;
	}
	public static int FindIndex<T, TKey>(this Span<T> span, Func<T, TKey> selektor, TKey schluessel, FindMode modus = FindMode.Exact) where TKey : INumber<TKey>
		=> FindIndex((ReadOnlySpan<T>)span, selektor, schluessel, modus);
	/// <summary>Index of the last item whose key equals <paramref name="schluessel"/>, searching back from <paramref name="startindex"/>; -1 if none.</summary>
	public static int FindLastIndex<T, TKey>(this Span<T> span, Func<T, TKey> selektor, TKey schluessel, int startindex)
	{
		for (int i = Math.Min(startindex, span.Length - 1); i >= 0; i--)
			if (EqualityComparer<TKey>.Default.Equals(selektor(span[i]), schluessel)) return i;
		return -1;
	}

	public static int DistinctCount<T>(this Span<T> span)
	{
		var werte = new HashSet<T>(span.Length);
		foreach (var wert in span) werte.Add(wert);
		return werte.Count;
	}
	public static unsafe int DistinctCountBy<T, TKey>(this List<T> liste, delegate*<T, TKey> selektor)
	{
		var werte = new HashSet<TKey>(liste.Count);
		foreach (var item in CollectionsMarshal.AsSpan(liste)) werte.Add(selektor(item));
		return werte.Count;
	}

	/// <summary>The most frequent value and how often it occurs (the first such value on a tie).</summary>
	public static (T Wert, int Anzahl) Modus<T>(this List<T> liste) where T : notnull
	{
		var haeufigkeit = new Dictionary<T, int>();
		(T, int) modus = (default!, 0);
		foreach (var wert in liste)
		{
			haeufigkeit[wert] = haeufigkeit.TryGetValue(wert, out var n) ? ++n : n = 1;
			if (n > modus.Item2) modus = (wert, n);
		}
		return modus;
	}

	/// <summary>True when an item's key is <paramref name="folge"/> in either order.</summary>
	public static bool ContainsAnyOrderOf<T>(this List<T> liste, Indexfolge folge, Func<T, Indexfolge> selektor)
	{
		var umgekehrt = folge.Reversed();
		foreach (var item in CollectionsMarshal.AsSpan(liste))
		{
			var f = selektor(item);
			if (f.Equals(folge) || f.Equals(umgekehrt)) return true;
		}
		return false;
	}

	/// <summary>True when one of the texts equals <paramref name="text"/>.</summary>
	public static bool ContainsSequence(this ReadOnlySpan<string> texte, ReadOnlySpan<char> text, bool caseSensitive)
	{
		foreach (var t in texte) if (String_.SequenceEqual(t, text, caseSensitive)) return true;
		return false;
	}

	public static float Average(this Span<float> werte)
	{
		float summe = 0f;
		foreach (var w in werte) summe += w;
		return summe / werte.Length;
	}

	/// <summary>The middle value, or the two middle values of an even number of values.</summary>
	public static Span<T> Mitte<T>(this Span<T> span) => span.Length % 2 == 0 ? span.Slice(span.Length / 2 - 1, 2) : span.Slice(span.Length / 2, 1);

	/// <summary>Sets each item's value from the <c>;</c>-separated values; Contra (nothing set) when their number or a value doesn't fit, Undef for no values.</summary>
	public static Bool3states SetzeWerteAusChSV<T, TWert>(this Span<T> ziel, ReadOnlySpan<char> werteChSV, Action<T, TWert> setzer) where TWert : INumberBase<TWert>
	{
		if (werteChSV.IsEmpty) return Bool3states.Undef;
		int anzahl = werteChSV.Count(';') + 1;
		if (anzahl != ziel.Length) return Bool3states.Contra;
		var werte = new TWert[anzahl];
		int i = 0;
		foreach (var bereich in werteChSV.Split(';'))
			if (!werteChSV[bereich].TryParse(out werte[i++])) return Bool3states.Contra;
		for (i = 0; i < anzahl; i++) setzer(ziel[i], werte[i]);
		return Bool3states.True;
	}
}

public static partial class CollectionExts
{
	/// <summary>The numbers inside the running numbers, in place.</summary>
	public static ReadOnlySpan<T> AsSpanT<T>(this ReadOnlySpan<LaufendeNr<T>> laufendeNrn) where T : struct, IBinaryInteger<T>
		=> MemoryMarshal.Cast<LaufendeNr<T>, T>(laufendeNrn);

	/// <summary>Each item as its text.</summary>
	public static string[] EachItemToString<T>(ReadOnlySpan<T> items)
	{
		var texte = new string[items.Length];
		for (int i = 0; i < items.Length; i++) texte[i] = items[i]?.ToString() ?? string.Empty;
		return texte;
	}

	/// <summary>A new collection of the same kind with the items that meet <paramref name="bedingung"/>.</summary>
	public static TSammlung Where_<TSammlung, T>(TSammlung sammlung, Func<T, bool> bedingung) where TSammlung : ICollection<T>, new()
	{
		var ergebnis = new TSammlung();
		foreach (var item in sammlung) if (bedingung(item)) ergebnis.Add(item);
		return ergebnis;
	}
}
