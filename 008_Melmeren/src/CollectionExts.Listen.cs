using System.Numerics;
using System.Runtime.InteropServices;

namespace Melmeren;

// Growing, shrinking, reordering and copying lists, arrays and spans in place.
public static partial class CollectionExts
{
	/// <summary>Removes every item from <paramref name="index"/> on.</summary>
	public static void RemoveFrom<T>(this List<T> liste, int index) => liste.RemoveRange(index, liste.Count - index);
	public static void RemoveLast<T>(this List<T> liste) => liste.RemoveAt(liste.Count - 1);
	public static int RemoveWhere<T>(this List<T> liste, Predicate<T> bedingung) => liste.RemoveAll(bedingung);
	public static void PrependRange<T>(this List<T> liste, IEnumerable<T> items) => liste.InsertRange(0, items);

	/// <summary>Adds <paramref name="item"/> only when it meets <paramref name="bedingung"/>.</summary>
	public static bool Add<T>(List<T> liste, T item, Func<T, bool> bedingung)
	{
		if (!bedingung(item)) return false;
		liste.Add(item);
		return true;
	}

	/// <summary>Inserts <paramref name="anzahl"/> items of <paramref name="quelle"/> from <paramref name="quellstart"/> on.</summary>
	/// <param name="kapazitaetVorabSichern">Grows the list's capacity for the items before inserting.</param>
	public static void InsertRange<T>(this List<T> ziel, int index, List<T> quelle, int quellstart, int anzahl, bool kapazitaetVorabSichern)
	{
		if (kapazitaetVorabSichern) ziel.EnsureCapacity(ziel.Count + anzahl);
		ziel.InsertRange(index, CollectionsMarshal.AsSpan(quelle).Slice(quellstart, anzahl));
	}
	/// <summary>Inserts the items of <paramref name="quelle"/> from <paramref name="quellstart"/> to its end.</summary>
	public static void InsertRange<T>(this List<T> ziel, int index, List<T> quelle, int quellstart, bool kapazitaetVorabSichern)
		=> InsertRange(ziel, index, quelle, quellstart, quelle.Count - quellstart, kapazitaetVorabSichern);

	/// <summary>Adds default items until the list holds <paramref name="anzahl"/>.</summary>
	public static void EnsureCount<T>(this List<T> liste, int anzahl)
	{
		if (liste.Count < anzahl) CollectionsMarshal.SetCount(liste, anzahl);
	}
	/// <inheritdoc cref="EnsureCount{T}(List{T}, int)"/>
	public static void EnsureMinCount<T>(this List<T> liste, int anzahl) => EnsureCount(liste, anzahl);
	/// <summary>Adds default items until <paramref name="index"/> exists.</summary>
	public static void EnsureIndex<T>(this List<T> liste, int index) => EnsureCount(liste, index + 1);
	public static void EnsureCapacityToAdd<T>(this List<T> liste, int anzahl) => liste.EnsureCapacity(liste.Count + anzahl);

	/// <summary>Inserts <paramref name="anzahl"/> new, empty items at <paramref name="index"/>.</summary>
	public static void LueckeHinzufuegen<T>(this List<T> liste, int index, int anzahl) where T : new()
	{
		var luecke = new T[anzahl];
		for (int i = 0; i < anzahl; i++) luecke[i] = new T();
		liste.InsertRange(index, luecke);
	}

	/// <summary>Removes repeated items, keeping the first of each, in order.</summary>
	public static void Distinct_<T>(this List<T> liste)
	{
		var gesehen = new HashSet<T>(liste.Count);
		liste.RemoveAll(item => !gesehen.Add(item));
	}

	public static List<T> CloneValueTypes<T>(this List<T> liste) where T : struct => new(liste);
	public static T[] CloneValueTypes<T>(this T[] feld) where T : struct => (T[])feld.Clone();
	public static T[] CloneValueTypesToArray<T>(this T[] feld) where T : struct => (T[])feld.Clone();
	/// <summary>Copies the items into <paramref name="ziel"/>, which is replaced by a new array when too short.</summary>
	public static void CloneValueTypes<T>(this ReadOnlySpan<T> quelle, ref Span<T> ziel) where T : struct
	{
		if (ziel.Length < quelle.Length) ziel = new T[quelle.Length];
		quelle.CopyTo(ziel);
		ziel = ziel[..quelle.Length];
	}

	public static void Swap<T>(this Span<T> span, int i, int j) => (span[i], span[j]) = (span[j], span[i]);
	public static void Swap<T>(this List<T> liste, int i, int j) => (liste[i], liste[j]) = (liste[j], liste[i]);

	/// <summary>
	/// Turns the items round so the one at <paramref name="index"/> comes first; against the index direction,
	/// the order is reversed too (index, index - 1, ...).
	/// </summary>
	public static void ShiftDownTill<T>(this Span<T> span, int index, bool dirIndexPlus = true)
	{
		if (dirIndexPlus)
		{
			span[..index].Reverse();
			span[index..].Reverse();
			span.Reverse();
		}
		else
		{
			span[..(index + 1)].Reverse();
			span[(index + 1)..].Reverse();
		}
	}
	public static void ShiftDownTill<T>(this List<T> liste, int index, bool dirIndexPlus = true) => ShiftDownTill(CollectionsMarshal.AsSpan(liste), index, dirIndexPlus);
	public static void ShiftDownTill<T>(this T[] feld, int index, bool dirIndexPlus = true) => ShiftDownTill(feld.AsSpan(), index, dirIndexPlus);
	/// <summary>Turns the items round so the one at <paramref name="index"/> comes first.</summary>
	public static void ReorderFrom<T>(this Span<T> span, int index) => ShiftDownTill(span, index);

	/// <summary>
	/// Moves the item at <paramref name="ort"/> past its <paramref name="anzahl"/> right-hand neighbours; they move one place down.
	/// </summary>
	public static void ShiftRHSneighboursDown<T>(this Span<T> span, Index ort, int anzahl, out Index neuerOrt)
	{
		int o = ort.Wert;
		var item = span[o];
		span.Slice(o + 1, anzahl).CopyTo(span[o..]);
		span[o + anzahl] = item;
		neuerOrt = new(o + anzahl);
	}
	/// <summary>
	/// Moves the item at <paramref name="ort"/> before its <paramref name="anzahl"/> left-hand neighbours; they move one place up.
	/// </summary>
	public static void ShiftLHSneighboursUpward<T>(this Span<T> span, Index ort, int anzahl, out Index neuerOrt)
	{
		int o = ort.Wert;
		var item = span[o];
		span.Slice(o - anzahl, anzahl).CopyTo(span[(o - anzahl + 1)..]);
		span[o - anzahl] = item;
		neuerOrt = new(o - anzahl);
	}

	/// <summary>Sorts <paramref name="schluessel"/> and moves <paramref name="items"/> along.</summary>
	public static void Sort<TKey, T>(this Span<TKey> schluessel, Span<T> items, bool absteigend = false)
	{
		if (absteigend) MemoryExtensions.Sort(schluessel, items, static (a, b) => Comparer<TKey>.Default.Compare(b, a));
		else MemoryExtensions.Sort(schluessel, items);
	}

	public static void Sort<TKey, T>(this Span<TKey> schluessel, List<T> items, bool absteigend = false) => Sort(schluessel, CollectionsMarshal.AsSpan(items), absteigend);
	public static void Sort<T>(List<T> liste, bool absteigend)
	{
		if (absteigend) liste.Sort(static (a, b) => Comparer<T>.Default.Compare(b, a));
		else liste.Sort();
	}

	/// <summary>Copies the items into the start of <paramref name="ziel"/>.</summary>
	public static void CopyTo<T>(this IReadOnlyList<T> quelle, Span<T> ziel)
	{
		for (int i = 0; i < quelle.Count; i++) ziel[i] = quelle[i];
	}

	/// <summary>The items of the tuple, in order, into the span.</summary>
	public static void WerteSetzen<T>(this Span<T> ziel, (T, T, T, T) werte) => (ziel[0], ziel[1], ziel[2], ziel[3]) = werte;

	public static void Reverse<T>(List<T> liste) => liste.Reverse();
	public static void Reverse<T>(Span<T> span) => span.Reverse();

	/// <summary>Fills the span with <paramref name="anzahl"/> values from <paramref name="start"/> on, <paramref name="schritt"/> apart.</summary>
	public static Span<T> Range<T>(this Span<T> puffer, T start, int anzahl, T schritt) where T : INumber<T>
	{
		T wert = start;
		for (int i = 0; i < anzahl; i++, wert += schritt) puffer[i] = wert;
		return puffer[..anzahl];
	}

	/// <summary>
	/// Moves the first of each run of equal neighbours to the front, in order; <paramref name="distinkte"/> is that front part
	/// (on a sorted span: the distinct values). Returns their number.
	/// </summary>
	public static int MoveDistinctsForward<T>(this Span<T> span, out Span<T> distinkte)
	{
		if (span.IsEmpty) { distinkte = span; return 0; }
		int n = 1;
		var vergleicher = EqualityComparer<T>.Default;
		for (int i = 1; i < span.Length; i++)
			if (!vergleicher.Equals(span[i], span[n - 1])) span[n++] = span[i];
		distinkte = span[..n];
		return n;
	}
	/// <summary>Sorts the span, then moves the distinct values forward (<see cref="MoveDistinctsForward{T}"/>).</summary>
	public static int Sort_MoveDistinctsForward<T>(this Span<T> span, out Span<T> distinkte, bool aufsteigend = true)
	{
		if (aufsteigend) span.Sort();
		else span.Sort(static (a, b) => Comparer<T>.Default.Compare(b, a));
		return MoveDistinctsForward(span, out distinkte);
	}

	/// <summary>Shifts the indexes at or behind <paramref name="einfuegestelle"/> by the <paramref name="anzahl"/> items inserted there.</summary>
	public static void UpdateIndexesUponInsertItems(this Span<int> indexe, int einfuegestelle, int anzahl)
	{
		foreach (ref var i in indexe) if (i >= einfuegestelle) i += anzahl;
	}
	public static void UpdateIndexesUponInsertItems(this List<int> indexe, int einfuegestelle, int anzahl) => UpdateIndexesUponInsertItems(CollectionsMarshal.AsSpan(indexe), einfuegestelle, anzahl);
	public static void UpdateIndexesUponInsertItems(this Span<Index> indexe, int einfuegestelle, int anzahl) => UpdateIndexesUponInsertItems(MemoryMarshal.Cast<Index, int>(indexe), einfuegestelle, anzahl);
	public static void UpdateIndexesUponInsertItems(this List<Index> indexe, int einfuegestelle, int anzahl) => UpdateIndexesUponInsertItems(CollectionsMarshal.AsSpan(indexe), einfuegestelle, anzahl);
	public static void UpdateIndexesUponInsertItems(this Span<Indexfolge> indexfolgen, int einfuegestelle, int anzahl)
	{
		foreach (ref var f in indexfolgen)
			f = new Indexfolge(f.Vorfolger >= einfuegestelle ? f.Vorfolger + anzahl : f.Vorfolger, f.Leiter >= einfuegestelle ? f.Leiter + anzahl : f.Leiter);
	}
	public static void UpdateIndexesUponInsertItems<T>(this Span<(Index, T)> indexe, int einfuegestelle, int anzahl)
	{
		foreach (ref var i in indexe) if (i.Item1 >= einfuegestelle) i.Item1 += anzahl;
	}

	/// <summary>Adjusts the indexes to the removal of <paramref name="anzahl"/> items at <paramref name="start"/> (<see cref="Index.UpdatedUponRemoveItems"/>).</summary>
	public static void UpdateIndexesUponRemoveItems(this Span<int> indexe, int start, int anzahl)
	{
		foreach (ref var i in indexe) i = new Index(i).UpdatedUponRemoveItems(start, anzahl).Wert;
	}
	public static void UpdateIndexesUponRemoveItems(this List<int> indexe, int start, int anzahl) => UpdateIndexesUponRemoveItems(CollectionsMarshal.AsSpan(indexe), start, anzahl);
	public static void UpdateIndexesUponRemoveItems<T>(this List<(Index, T)> indexe, Index start, Index anzahl)
	{
		foreach (ref var i in CollectionsMarshal.AsSpan(indexe)) i.Item1 = i.Item1.UpdatedUponRemoveItems(start, anzahl);
	}
}
