using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.CodeAnalysis;

namespace Melmeren;

// Views on lists and arrays as spans, slicing, splitting and plain index helpers.
public static partial class CollectionExts
{
	/// <summary>The list's items as span; valid until the list grows.</summary>
	public static Span<T> AsSpan<T>(this List<T> liste) => CollectionsMarshal.AsSpan(liste);
	public static ReadOnlySpan<T> AsReadOnlySpan<T>(this List<T> liste) => CollectionsMarshal.AsSpan(liste);
	public static ReadOnlySpan<T> AsReadOnlySpan<T>(this T[] feld) => feld;
	public static ReadOnlySpan<T> AsReadOnly<T>(this Span<T> span) => span;
	public static ReadOnlyCollection<T> AsReadOnly<T>(this T[] feld) => new(feld);
	/// <summary>The values as read-only collection.</summary>
	public static ReadOnlyCollection<T> AsReadOnly<T>(params ReadOnlySpan<T> werte) => new(werte.ToArray());
	public static ReadOnlyArray<T> AsReadOnlyArray<T>(this T[] feld) => new(feld);

	/// <summary>The items of an array or list in place; any other list is copied.</summary>
	public static Span<T> ArrayOrListAsSpan<T>(this IList<T> sammlung) => sammlung switch
	{
		null => default,
		T[] feld => feld,
		List<T> liste => CollectionsMarshal.AsSpan(liste),
		_ => sammlung.ToArray(),
	};

	/// <summary>The first <paramref name="laenge"/> items of an inline array.</summary>
	public static Span<T> InlineArrayAsSpan<T>(this ref InlineArray4<T> feld, int laenge) => MemoryMarshal.CreateSpan(ref Unsafe.As<InlineArray4<T>, T>(ref feld), laenge);
	public static ReadOnlySpan<T> InlineArrayAsReadOnlySpan<T>(this in InlineArray4<T> feld, int laenge) => MemoryMarshal.CreateReadOnlySpan(ref Unsafe.As<InlineArray4<T>, T>(ref Unsafe.AsRef(in feld)), laenge);

	/// <summary>The <see cref="Index"/>es as their numbers, in place.</summary>
	public static Span<int> AsIntList(this List<Index> indexe) => MemoryMarshal.Cast<Index, int>(CollectionsMarshal.AsSpan(indexe));
	public static Span<Index> AsIndexSpan(this Span<int> indexe) => MemoryMarshal.Cast<int, Index>(indexe);

	public static Span<T> Slice<T>(this Span<T> span, Indexoffset bereich) => span.Slice(bereich.Start.Wert, bereich.Count);
	public static Span<T> Slice<T>(Span<T> span, System.Range bereich) => span[bereich];
	public static ReadOnlySpan<T> SliceAmongst<T>(this ReadOnlySpan<T> span, Indexoffset bereich) => span.Slice(bereich.Start.Wert, bereich.Count);

	/// <summary>
	/// The part before <paramref name="index"/>; <paramref name="rest"/> gets the part after it. The item at the index goes
	/// with the part <paramref name="trennerzugehoerigkeit"/> names, and is dropped when none is given. An invalid index
	/// keeps everything in front.
	/// </summary>
	public static Span<T> SplitAt<T>(this Span<T> span, int index, out Span<T> rest, Optional<Ablaufgrenze> trennerzugehoerigkeit = default)
	{
		if (index < 0 || index >= span.Length) { rest = default; return span; }
		bool vorne = trennerzugehoerigkeit.HasValue && trennerzugehoerigkeit.Value == Ablaufgrenze.Anfang;
		bool hinten = trennerzugehoerigkeit.HasValue && trennerzugehoerigkeit.Value == Ablaufgrenze.Ende;
		rest = span[(hinten ? index : index + 1)..];
		return span[..(vorne ? index + 1 : index)];
	}
	/// <inheritdoc cref="SplitAt{T}(Span{T}, int, out Span{T}, Optional{Ablaufgrenze})"/>
	public static ReadOnlySpan<T> SplitAt<T>(this ReadOnlySpan<T> span, int index, out ReadOnlySpan<T> rest, Optional<Ablaufgrenze> trennerzugehoerigkeit = default)
	{
		if (index < 0 || index >= span.Length) { rest = default; return span; }
		bool vorne = trennerzugehoerigkeit.HasValue && trennerzugehoerigkeit.Value == Ablaufgrenze.Anfang;
		bool hinten = trennerzugehoerigkeit.HasValue && trennerzugehoerigkeit.Value == Ablaufgrenze.Ende;
		rest = span[(hinten ? index : index + 1)..];
		return span[..(vorne ? index + 1 : index)];
	}

	public static int LastIndex<T>(this List<T> liste) => liste.Count - 1;
	public static int LastIndex<T>(this IList<T> liste) => liste.Count - 1;
	public static int LastIndex<T>(this T[] feld) => feld.Length - 1;
	public static int LastIndex<T>(this ReadOnlySpan<T> span) => span.Length - 1;
	public static int LastIndex<T>(this Span<T> span) => span.Length - 1;

	/// <summary>Index of the middle item (the upper one of two).</summary>
	public static int Mittelindex<T>(this List<T> liste) => liste.Count / 2;

	public static bool IsNullOrEmpty<T>(this ReadOnlySpan<T> span) => span.IsEmpty;
	public static bool IsNullOrEmpty<T>(this Span<T> span) => span.IsEmpty;
	public static bool IsNullOrEmpty<T>(this T[] feld) => feld is null || feld.Length == 0;
	public static bool IsNullOrEmpty<T>(this List<T> liste) => liste is null || liste.Count == 0;

	/// <summary>True when the list is null or holds fewer than <paramref name="mindestanzahl"/> items.</summary>
	public static bool IsNullOrNotEnough<T>(this List<T> liste, Anzahl<int> mindestanzahl) => liste is null || liste.Count < mindestanzahl.Wert;
	/// <summary>True when the span's length is not <paramref name="anzahl"/> (an empty span counts as null).</summary>
	public static bool IsNullOrWrongLength<T>(this ReadOnlySpan<T> span, Anzahl<int> anzahl) => span.IsEmpty || span.Length != anzahl.Wert;

	public static bool IndexBesteht<T>(this Span<T> span, Index index) => index.IsValid(span.Length);

	public static T ElementAtOr<T>(this ReadOnlySpan<T> span, int index, T ersatz) => index >= 0 && index < span.Length ? span[index] : ersatz;

	public static T First<T>(this ReadOnlySpan<T> span) => span[0];
	public static T First<T>(this Span<T> span) => span[0];
	public static T First<T>(ReadOnlyCollection<T> sammlung) => sammlung[0];

	public static int NextIndex<T>(this List<T> liste, int index, bool vorwaerts = true) => NextIndex(CollectionsMarshal.AsSpan(liste), index, vorwaerts);
	public static int NextIndex<T>(this T[] feld, int index, bool vorwaerts = true) => NextIndex((ReadOnlySpan<T>)feld, index, vorwaerts);

	/// <summary>The item after (or before) <paramref name="index"/>, going round.</summary>
	public static T Next<T>(this ReadOnlySpan<T> span, int index, bool vorwaerts = true) => span[NextIndex(span, index, vorwaerts)];
	public static T Next<T>(this Span<T> span, int index, bool vorwaerts = true) => span[NextIndex(span, index, vorwaerts)];
	public static T Next<T>(this T[] feld, int index, bool vorwaerts = true) => feld[NextIndex(feld, index, vorwaerts)];
	public static T Next<T>(this List<T> liste, int index, bool vorwaerts = true) => liste[NextIndex(liste, index, vorwaerts)];

	/// <summary>The indexes from <paramref name="start"/> to the end, or down to 0.</summary>
	public static IEnumerable<int> IndexeAb<T>(this Span<T> span, int start, bool vorwaerts) => IndexeAb(span.Length, start, vorwaerts);
	private static IEnumerable<int> IndexeAb(int laenge, int start, bool vorwaerts)
	{
		if (vorwaerts) for (int i = Math.Max(start, 0); i < laenge; i++) yield return i;
		else for (int i = Math.Min(start, laenge - 1); i >= 0; i--) yield return i;
	}

	/// <summary>True when both indexes lie next to each other in a ring of <paramref name="anzahl"/> items.</summary>
	public static bool IndexeBenachbart(int index, int index_, int anzahl)
	{
		int abstand = Math.Abs(index - index_);
		return abstand == 1 || (anzahl > 2 && abstand == anzahl - 1);
	}

	/// <summary>Number of indexes from <paramref name="von"/> to <paramref name="bisInklusiv"/>.</summary>
	public static int Count<T>(IList<T> sammlung, int von, int bisInklusiv) => bisInklusiv - von + 1;
	/// <summary>Number of items from <paramref name="ab"/> to the end.</summary>
	public static int Count<T>(Span<T> span, int ab) => span.Length - ab;
	/// <summary>Number of items the <paramref name="gleichheit"/> finds equal to <paramref name="wert"/>.</summary>
	public static int Count<T, TGleichheit>(this Span<T> span, TGleichheit gleichheit, T wert) where TGleichheit : IGleichheitsrechner<T>
	{
		int anzahl = 0;
		foreach (var item in span) if (gleichheit.Equals(item, wert)) anzahl++;
		return anzahl;
	}
}
