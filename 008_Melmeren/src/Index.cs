/*
 * Wraps a plain int position in a value type that treats any negative value as invalid, checks it
 * against an element count, and converts implicitly to and from int so it mixes with ordinary
 * arithmetic. Equality, hashing and ordering look only at the wrapped number. It also offers
 * cyclic stepping for ring-shaped collections, one step at a time or four neighbours at once in a
 * Vector128. Further helpers shift a stored position when elements are inserted or removed before
 * it. Instances are immutable, and each operation returns a new value.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;

namespace Melmeren;

public readonly partial struct Index : IEquatable<Index>, IEqualityOperators<Index, Index, bool>, System.IComparable<Index>, IUngueltigerDefaultwert<Index>, IAdditionOperators<Index, Index, Index>
{
	public readonly int Wert;
	public const int DefaultUngueltigerIndex = -1;
	public const int GueltigerMinIndex = 0;

	public Index(int index)
	{
		Wert = index;
	}

	/// <summary>
	/// One-based sequence number: index 0 is number 1.
	/// </summary>
	public int LaufendeNr => Wert + 1;

	public static Index First()
	{
		return new(0);
	}

	public static Index DefaultUngueltig()
	{
		return new(DefaultUngueltigerIndex);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Ungueltig()
	{
		return Wert < GueltigerMinIndex;
	}

	public bool IsValid()
	{
		return !Ungueltig();
	}

	/// <summary>
	/// Valid only in the range 0 to count - 1; for count 3 the value 3 is invalid.
	/// </summary>
	public bool Ungueltig(int count)
	{
		return Ungueltig() || Wert >= count;
	}

	public bool IsValid(int count)
	{
		return !Ungueltig(count);
	}

	/// <summary>
	/// Validity is judged on the current value, not on naechster; with Wert 2 and count 3 this
	/// returns true even though naechster is 3.
	/// </summary>
	public bool IsValid(int count,
		out Index naechster,
		int inkrementAufNaechster = 1)
	{
		naechster = new(Wert + inkrementAufNaechster);

		return IsValid(count);
	}

	/// <summary>
	/// Unlike the overload above, the check is made on the incremented value, so Wert 2 with count
	/// 3 yields false.
	/// </summary>
	public bool InkrementierungIsValid(int count,
		out Index inkrementiert,
		int inkrement = 1)
	{
		inkrementiert = new(Wert + inkrement);

		return inkrementiert.IsValid(count);
	}

	/// <summary>
	/// Falls back to defaultreturn, 0 unless given, instead of failing when the value is negative.
	/// </summary>
	public Index Kontrolliert(int defaultreturn = 0)
	{
		return Ungueltig() ? (Index)defaultreturn : this;
	}

	public Index Kontrolliert(CountValue<int> count, int defaultreturn = 0)
	{
		return Ungueltig(count.Wert) ? (Index)defaultreturn : this;
	}

	public static Index operator +(Index indexA, Index indexB)
	{
		return new(indexA.Wert + indexB.Wert);
	}

	public static Index operator +(Index index, int inkrement)
	{
		return new(index.Wert + inkrement);
	}

	/// <summary>
	/// Returns a plain int rather than an Index, so num + index can be used directly as an int.
	/// </summary>
	public static int operator +(int num, Index index)
	{
		return num + index.Wert;
	}

	public static Index operator -(Index indexA, Index indexB)
	{
		return new(indexA.Wert - indexB.Wert);
	}

	public static Index operator -(Index index, int dekrement)
	{
		return new(index.Wert - dekrement);
	}

	public static int operator -(int num, Index index)
	{
		return num - index.Wert;
	}

	public static bool operator ==(Index indexA, Index indexB)
	{
		return indexA.Wert == indexB.Wert;
	}

	public static bool operator !=(Index indexA, Index indexB)
	{
		return indexA.Wert != indexB.Wert;
	}

	public bool Equals(Index index)
	{
		return this == index;
	}

	public override bool Equals(object obj)
	{
		return obj is Index other && Equals(other);
	}

	public override int GetHashCode()
	{
		return Wert.GetHashCode();
	}

	public static bool operator <(Index indexA, Index indexB)
	{
		return indexA.Wert < indexB.Wert;
	}

	public static bool operator >(Index indexA, Index indexB)
	{
		return indexA.Wert > indexB.Wert;
	}

	public int CompareTo(Index index)
	{
		return Wert.CompareTo(index.Wert);
	}

	/// <summary>
	/// Mit Achtung! Könnte im Segment noch versetzt werden! Der Index wird somit übernommen ohne Änderung! 
	/// </summary>
	public static implicit operator Index(int index)
	{
		// Stores the int unchanged, so no range check happens on conversion.
		return new(index);
	}

	public static implicit operator int(Index index)
	{
		return index.Wert;
	}

	public override string ToString()
	{
		return Wert.ToString();
	}
	/// <summary>
	/// Treats this as the last position of a run of count elements and returns its first: end 7
	/// with count 3 gives 5. Ende is the inverse, so 5 with count 3 gives 7.
	/// </summary>
	internal Index Start(int count)
	{
		return new((int)(this - count + 1));
	}

	public Index Ende(int count)
	{
		return new((int)(this + count - 1));
	}

	public CountValue<int> CountTo(Index end)
	{
		return CountValue<int>.NewUnchecked(CollectionExts.Count_Checked(Wert, end.Wert));
	}
	/// <summary>
	/// Number of elements up to and including this position, e.g. 3 for index 2.
	/// </summary>
	public CountValue<int> AnzahlBisher()
	{
		return CountValue<int>.NewUnchecked(Wert + 1);
	}

	#region Update Upon Remove/Insert

	/// <summary>
	/// falls der Index ≥ dem Einfuegeindex ist, wird der Index um die Einfuegeanzahl erhoeht.
	/// </summary>
	public Index UpdateUponInsertItems(Index insertionPosition, int insertionCount)
	{
		// Example: index 5 with two items inserted at 3 becomes 7, while index 2 stays.
		return (int)this >= (int)insertionPosition ? this + insertionCount : this;
	}

	/// <summary>
	/// falls der Index ≥ dem entfernten Startindex ist, wird der Index um den entfernten Count verringert.
	/// </summary>
	[Deprecated_("")]
	internal Index UpdatedUponRemoveItems(Index removeStartindex, int removeCount)
	{
		return (int)this >= (int)removeStartindex
			? new((int)(this - removeCount))
			: this;
	}

	/// <summary>
	/// falls der Index ≥ dem entfernten Startindex ist, wird der Index um den entfernten Count verringert.
	/// </summary>
	public Index UpdatedUponRemoveItems(Indexoffset entfernterBereich)
	{
		// Any index at or after the start moves back by the removed count, including one inside
		// the removed range: with start 3 and count 2, index 8 becomes 6 and index 4 becomes 2.
		return (int)this >= (int)entfernterBereich.Start
			? new((int)(this - entfernterBereich.Count))
			: this;
	}

	#endregion Update Upon Remove/Insert
	internal Index Naechster(bool vorwaerts, int collectionCount)
	{
		return (Index)Next(Wert, vorwaerts, collectionCount);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int Next(
		int aktuellerIndex,
		bool vorwaerts,
		int collectionCount)
	{
		// Steps with wrap-around: forward from count - 1 returns 0 and backward from 0 returns
		// count - 1, so with count 5, 4 forward gives 0 and 0 backward gives 4.
		if (vorwaerts)
		{
			if ((aktuellerIndex = aktuellerIndex + 1) <= collectionCount - 1) return aktuellerIndex;
			return 0;
		}
		else
		{
			if ((aktuellerIndex = aktuellerIndex - 1) >= 0) return aktuellerIndex;
			return collectionCount - 1;
		}
	}

	internal Index Naechster(WertvorzeichenAngabe<int> offset, int collectionCount)
	{
		// The C# remainder keeps the sign of the dividend, so a negative result is shifted up
		// once; Wert 1 with offset -3 and count 5 gives -2, then 3.
		var r = (Wert + offset.EndgueltigerWert()) % collectionCount;
		if (r < 0) r += collectionCount;
		return (Index)r;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[Ermittlung("Next")]
	internal static Vector128<int> Nexts(int aktuellerIndex, bool vorwaerts, in Vector128<int> collectionCount)
	{
		// Lane i holds the neighbour i + 1 steps away in the chosen direction, for i from 0 to 3.
		return vorwaerts
			? Nachfolgenden(aktuellerIndex, in collectionCount)
			: Vorherigen(aktuellerIndex, in collectionCount);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static Vector128<int> Nachfolgenden(int aktuellerIndex, in Vector128<int> collectionCount)
	{
		// Example: index 3 and count 5 give (4, 5, 6, 7); lanes above count - 1 have count
		// subtracted once, giving (4, 0, 1, 2).
		var incremented = Vector128.Add(Vector128.Create(aktuellerIndex), Vector128.Create(1, 2, 3, 4));
		return Vector128.ConditionalSelect(Vector128.GreaterThan(incremented, collectionCount - Vector128<int>.One), Vector128.Subtract(incremented, collectionCount), incremented);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static Vector128<int> Vorherigen(int aktuellerIndex, in Vector128<int> collectionCount)
	{
		// Example: index 1 and count 5 give (0, -1, -2, -3); negative lanes get count added once,
		// giving (0, 4, 3, 2).
		var decremented = Vector128.Subtract(Vector128.Create(aktuellerIndex), Vector128.Create(1, 2, 3, 4));
		return Vector128.ConditionalSelect(Vector128.LessThan(decremented, Vector128<int>.Zero), Vector128.Add(decremented, collectionCount), decremented);
	}

	/// <summary>
	/// The arguments are swapped in the comparison, so sorting with it yields descending order.
	/// </summary>
	public static int AbsteigendeComparison(Index a, Index b)
	{
		return b.Wert.CompareTo(a.Wert);
	}
}
