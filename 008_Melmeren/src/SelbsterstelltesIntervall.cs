using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melmeren;
/// <summary>
/// Indexe sind solange eigentlich offene Intervalle wie
/// 1. Diese dienen 1. + 2. nur als Kandidat für:
///	1. Zum Wert &lt; TupleD.Item(1) beträchtlich kleine positive Differenz. Siehe e
///	2. Vorzeichensoffen, Verstehe notfalls ich selbst, nur theoretisch aufslackendes Intervall,
///	genau so eigentlich schon 1. Als zugrundeliegende Werte nicht nachhaltig.
///	3. Unten abgeschlossen, also Nullpunkt mit transparentem Reiz um Interoolsswerte abzulesen. 
///	Klappt auch umgekehrt.
/// </summary>
public readonly partial struct Vorzeichensoffenintervallstelle<T>
	: IEinheitsintervallstelle<Vorzeichensoffenintervallstelle<T>,T>
	, IMultiplyOperators<Vorzeichensoffenintervallstelle<T>, Vorzeichensoffenintervallstelle<T>, Vorzeichensoffenintervallstelle<T>>
	where T: IFloatingPointIeee754<T>
{
	public T Wert { get; }
	public Vorzeichensoffenintervallstelle(T wert)
	{
		Wert = wert;
	}
	/// <summary>
	/// Korrektur des Zahlenwertes bei Abweichung vom vorgesehenen Typen-leichenwertebereich.
	/// </summary>
	public static Vorzeichensoffenintervallstelle<T> New_Checked(T wert)
		=> new(wert.Clamp(Min, Max));
	/// <summary>
	/// The upper bound is the largest representable value below 1, so clamping keeps values
	/// strictly less than one.
	/// </summary>
	public static T Max => Zahlen_.DarstellbarerWertKleinerAls1<T>();
	internal Bruchzahl Verhaeltnis()
		=> Bruchzahl.AusDBL(double.CreateTruncating(Wert));

	/// <summary>
	/// The implicit conversion does not clamp; only New_Checked limits the value to Min..Max.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static implicit operator Vorzeichensoffenintervallstelle<T>([ConstantExpected] T wert) => new Vorzeichensoffenintervallstelle<T>(wert);
}
/// <summary>
/// Einseitig offenes Intervall beginnt an der Stelle Wert=0, das Intervall ist dort geschlossen. 
/// Ist auf der anderen Seite unbeschränkt.
/// </summary>
public readonly partial struct RechtsoffenIntervall01stelle<T>
	: IEinheitsintervallstelle<RechtsoffenIntervall01stelle<T>, T>
	, IMultiplyOperators<RechtsoffenIntervall01stelle<T>, RechtsoffenIntervall01stelle<T>, RechtsoffenIntervall01stelle<T>>
	where T : IFloatingPointIeee754<T>
{
	public T Wert { get; }

	public RechtsoffenIntervall01stelle(T wert)
	{
		Wert = wert;
	}
	/// <summary>
	/// Korrektur des Zahlenwertes bei Abweichung vom vorgesehenen Typen-leichenwertebereich.
	/// </summary>
	public static RechtsoffenIntervall01stelle<T> New_Checked(T wert)
		=> new(wert.Clamp(Min, Max));
	public static T Max => Zahlen_.DarstellbarerWertKleinerAls1<T>();
	internal Bruchzahl Verhaeltnis()
		=> Bruchzahl.AusDBL(double.CreateTruncating(Wert));

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static implicit operator RechtsoffenIntervall01stelle<T>([ConstantExpected] T wert) => new RechtsoffenIntervall01stelle<T>(wert);
	/// <summary>
	/// Widening to the sign-open type copies the value unchanged.
	/// </summary>
	public static implicit operator Vorzeichensoffenintervallstelle<T>(RechtsoffenIntervall01stelle<T> rechtsoffen) => new Vorzeichensoffenintervallstelle<T>(rechtsoffen.Wert);
}
/// <summary>
/// IGrouping implementieren
/// </summary>
/// <remarks>
/// Ich habe nichts gegen IGrouping. Ich wollte nur Leistung, optimieren und den Rest hat der Rest angeklatscht.
/// </remarks>
internal class Grouping<TKey,TElement>
	: List<TElement>
	, IGrouping<TKey, TElement>
{
	public Grouping(TKey key) 
		=> Key = key; 
	public Grouping(TKey key, int capacity) : base(capacity) 
		=> Key = key; 
	public Grouping(TKey key, List<TElement> collection) : base(collection) 
		=> Key = key;
	public TKey Key { get; }
}

/// <summary>
/// Eine öffentlich handhabbare Gruppierung, die ohne (aufgrund eincodierter Tpiendefinition) mit erhöhtem organisatorischen Aufwand einher kommt.
/// </summary>
/// <remarks>
/// Ursprünglich (14.06.2024 12:36) für das handliche Zusammentragen von Zeichenkettenbausteinen gedacht. Dazu kann dann
/// die Gruppen-Selbst (<seealso cref="Key"/>) sowie das darin sich befindende Element sortiert werden.
/// </remarks>
[StructLayout(LayoutKind.Auto)]
[DebuggerDisplay("Key: {Key}, Count: {Count}")]
public readonly struct Gruppierung<TKey, TElement>
	: IEnumerable<TElement>
	where TKey : IEquatable<TKey>
{
	public readonly TKey Key;
	/// <summary>
	/// The list is stored by reference; changes made through it are visible in every copy of this
	/// struct.
	/// </summary>
	public readonly List<TElement> Mitglieder;
	public Gruppierung(TKey key, List<TElement> collection)
	{
		Key = key;
		Mitglieder = collection;
	}
	public int Count => Mitglieder.Count;
	public IEnumerator<TElement> GetEnumerator() => Mitglieder.GetEnumerator();
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
	public static TKey KeySelektor(Gruppierung<TKey, TElement> grp) => grp.Key;
	public static List<TElement> MitgliederSelektor(Gruppierung<TKey, TElement> grp) => grp.Mitglieder;
	/// <summary>
	/// Für <seealso cref="IComparer{T}"/>
	/// </summary>
	public static int KeyComparision<Tkey>(Gruppierung<Tkey, TElement> a, Gruppierung<Tkey, TElement> b)
		where Tkey : IEquatable<Tkey>, IComparable<Tkey>
		=> a.Key.CompareTo(b.Key);
	public static int CountSelektor(Gruppierung<TKey, TElement> grp) => grp.Mitglieder.Count;
	/// <summary>
	/// <seealso cref="IComparer{T}"/>
	/// </summary>
	public static int CountComparision(Gruppierung<TKey, TElement> a, Gruppierung<TKey, TElement> b) => a.Count.CompareTo(b.Count);
}
/// <summary>
/// Ersatz des Tupel<T, T> Zwecks Anschaulichkeit und Endcodierung im maschinennahen Code
/// </summary>
[StructLayout(LayoutKind.Auto)]
[Anwendungskontext("Wegen des fehlenden öffentlichen Indexers in ValueTuple")]
public readonly struct Tupel<T>(in T item1, in T item2) : ITuple
{
	public readonly T Item1 = item1;
	public readonly T Item2 = item2;
	/// <summary>
	/// Always 2; it is also the value reported through ITuple.Length.
	/// </summary>
	public readonly byte Length = 2;
	public static Tupel<T> Create(T item1, T item2) => new(item1,item2);
	public static implicit operator ValueTuple<T, T>(Tupel<T> tup) => new(tup.Item1, tup.Item2);
	public static implicit operator Tupel<T>(ValueTuple<T, T> systemTup) => new(systemTup.Item1, systemTup.Item2);

	public void Deconstruct(out T item1, out T item2)
	{ 
		item1 = Item1; item2 = Item2;
	}
	public ValueTuple<T,T> AsTuple() => new(Item1, Item2); // Kann nicht implizit wehen des doppelten Tupels
	/// <summary>
	/// Any value other than N0 selects Item2.
	/// </summary>
	public T this[BinaryNumSys index] => index == BinaryNumSys.N0 ? Item1 : Item2;
	/// <summary>
	/// Wegen der Umgekehrten
	/// </summary>
	public T this[int index] => index switch
	{
		1 => Item2,
		0 => Item1,	
		_ => throw new ArgumentOutOfRangeException(index.ToString()),
	};
	/// <summary>
	/// Für zielorientierte Gewalttaten, keine allgemeingültig empfehlenswerte Methode
	/// </summary>
	public ref T AsRef(int index)
	{
		if (index == 0)
			return ref Unsafe.AsRef(in Item1);
		if (index == 1)
			return ref Unsafe.AsRef(in Item2);
		throw new ArgumentOutOfRangeException(index.ToString());
	}
	public Tupel<T> Umgekehrt()
		=> new(Item2, Item1);
	#region ITuple
	int ITuple.Length => Length;
	/// <summary>
	/// Boxes the item and throws IndexOutOfRangeException, not ArgumentOutOfRangeException like the
	/// public indexers.
	/// </summary>
	object? ITuple.this[int index] => index switch { 0 => Item1, 1 => Item2, _ => throw new IndexOutOfRangeException() };
	#endregion
}
/// <summary>
/// Siehe SpanTuple in Debugging
/// </summary>
[StructLayout(LayoutKind.Auto)]
[Obsolete("09.02.2026 12:37: Keim Problem gemerkt ... Es geht um Erweiterung. Ersatz:  RefTuple", error: true)]
ref struct SpanTuple<T1,T2>(ReadOnlySpan<T1> item1, ReadOnlySpan<T2> item2)
{
	public ReadOnlySpan<T1> Item1 = item1;
	public ReadOnlySpan<T2> Item2 = item2;
	public readonly byte Length = 2;

	public readonly void Deconstruct(out ReadOnlySpan<T1> item1, out ReadOnlySpan<T2> item2)
	{ item1 = Item1; item2 = Item2; }
}
