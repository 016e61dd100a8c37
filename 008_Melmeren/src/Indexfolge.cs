/*
 * Holds an ordered pair of positions, Start and End, such as an edge between two entries of a
 * cyclic sequence, built on Index. It checks validity for both ends and compares pairs either in
 * order or in either order. It also slides a pair along by whole steps and orients it so it runs
 * forward around a ring of a given size. Some internal members write through the readonly fields
 * in place. The span accessors expose both fields as a two-element span, which depends on the two
 * fields being declared next to each other in this order.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using System.Text;

namespace Melmeren;

[DebuggerDisplay("Start = {Start}, End = {End}")]
public readonly struct Indexfolge : IUngueltigerDefaultwert<Indexfolge>, IFolgeUmgekehrt<Indexfolge>, IEquatable<Indexfolge>
{
	/// <summary>
	/// Vorfolger backs Start and Leiter backs End; the names are aliases for the same values.
	/// </summary>
	public readonly Index Vorfolger;
	public readonly Index Leiter;
	public const byte Laenge = 2;

	public Index Start => Vorfolger;

	/// <summary>Dieselben beiden Indexe in umgekehrter Folge.</summary>
	public Indexfolge Umgekehrt() => new(Leiter, Vorfolger);
	public Index End => Leiter;

	public Indexfolge(Index start, Index end)
	{
		Vorfolger = start;
		Leiter = end;
	}

	/// <summary>
	/// Builds a pair of consecutive positions, e.g. 4 gives (4, 5).
	/// </summary>
	internal Indexfolge(int start) : this((Index)start, (Index)(start + 1)) { }

	public static Indexfolge Create(int collectionCount, Index aktuellerStand)
	{
		// The start is the cyclic predecessor of aktuellerStand, so with count 5 and position 0
		// the pair is (4, 0).
		return new((Index)Index.Next(aktuellerStand, false, collectionCount), aktuellerStand);
	}

	public Index this[BinaryNumSys pos] => pos == BinaryNumSys.Null ? Start : End;

	public static Indexfolge DefaultUngueltig()
	{
		return new(Index.DefaultUngueltig(), Index.DefaultUngueltig());
	}

	/// <summary>
	/// Invalid as soon as either end is negative; IsValid(count) additionally needs both ends below
	/// count.
	/// </summary>
	public bool Ungueltig()
	{
		return Vorfolger.Ungueltig() || Leiter.Ungueltig();
	}

	public bool IsValid(int count)
	{
		return Vorfolger.IsValid(count) && Leiter.IsValid(count);
	}

	public int Count()
	{
		return CollectionExts.Count_minTOmax((int)Start, (int)End);
	}

	public static Indexfolge operator +(Indexfolge indexf, int inkrement)
	{
		return new((Index)(indexf.Vorfolger.Wert + inkrement), (Index)(indexf.Leiter.Wert + inkrement));
	}

	public static Indexfolge operator -(Indexfolge indexf, int dekrement)
	{
		return new((Index)(indexf.Vorfolger.Wert - dekrement), (Index)(indexf.Leiter.Wert - dekrement));
	}

	public bool AnyEquals(Index index)
	{
		return Vorfolger == index || Leiter == index;
	}

	public bool EqualsAnyOrderOf(Indexfolge indexf2)
	{
		// Order-insensitive match: (1, 2) matches (2, 1) here, while == and Equals treat them as
		// different.
		return this == indexf2 || this == indexf2.Reversed();
	}

	public Indexfolge Reversed()
	{
		return new(Leiter, Vorfolger);
	}

	public bool Benachbart(int collCount)
	{
		return CollectionExts.IndexeBenachbart(Vorfolger, Leiter, collCount);
	}

	internal Indexfolge3 NaechstenInkrementiertenAngehaengt()
	{
		// Appends the following positions without wrap: (2, 3) gives (2, 3, 4), and the vector
		// form below gives (2, 3, 4, 5).
		return new(Vorfolger, Leiter, Leiter + 1);
	}

	internal Vector128<int> NaechsteInkrementiertenAngehaengt()
	{
		return Vector128.Create(Vorfolger, Leiter, Leiter+1, Leiter + 2);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Indexfolge SchleifenweiseInkrementiert()
	{
		// Slides one step forward, with the old end becoming the new start: (2, 3) gives (3, 4),
		// and no wrap is applied.
		return new(Leiter, new(Leiter + 1));
	}

	internal static Vector128<int> SchleifenweiseInkrementiert(in Vector128<int> indexfolge)
	{
		return indexfolge.Linksgerueckt(indexfolge[3]+1);
	}

	internal Indexfolge SchleifenweiseDekrementiert()
	{
		// Slides one step backward: (2, 3) gives (1, 2).
		return new(new(Vorfolger - 1), Vorfolger);
	}

	internal void UpdateIndexesUponInsertItems(Index insertion, int count)
	{
		// Mutates the fields in place through Unsafe.AsRef despite the readonly struct, so the
		// change lands in whatever storage this was called on. Each end moves by count only if it
		// lies at or after the insertion position.
		if ((int)Vorfolger >= (int)insertion)
		{
			ref var r = ref Unsafe.AsRef(in Vorfolger);
			r += count;
		}
		if ((int)Leiter >= (int)insertion)
		{
			ref var r = ref Unsafe.AsRef(in Leiter);
			r += count;
		}
	}

	internal void ZwangNeusetze(Index start, Index end)
	{
		Unsafe.AsRef(in Vorfolger) = start;
		Unsafe.AsRef(in Leiter) = end;
	}

	internal bool UmlaufIstVorwaerts(int collectionCount)
	{
		// && binds tighter than ||, so the pair counts as forward if it is the wrap step from
		// count - 1 to 0 or if End exceeds Start. With count 5, (4, 0), (2, 3) and also (0, 4) are
		// forward, while (3, 2) is not.
		return Start == collectionCount - 1 && End == 0 || End > Start;
	}

	internal static Indexfolge KanteInPolygonfolgeAngeordnet(Indexfolge kante, int knotenanzahl)
	{
		// Returns the edge in forward orientation, e.g. (3, 2) becomes (2, 3).
		return kante.UmlaufIstVorwaerts(knotenanzahl)
			? kante
			: kante.Reversed();
	}

	public void Deconstruct(out Index start, out Index end)
	{
		start = Start;
		end = End;
	}

	public Grenzwerte<int> Grenze()
	{
		return Grenzwerte<int>.New_Checked(Start.Wert, End.Wert);
	}

	#region Schnittstellen
	public Index[] ToArray() => [Vorfolger, Leiter];

	public ReadOnlySpan<Index> AsReadOnlySpan()
	{
		// The span of length Laenge starts at Vorfolger and relies on Leiter directly following it
		// in memory.
		return MemoryMarshal.CreateReadOnlySpan(in Vorfolger, Laenge);
	}

	public Span<Index> AsSpan()
	{
		// Writes through this span change the pair's fields in place.
		return MemoryMarshal.CreateSpan(ref Unsafe.AsRef(in Vorfolger), Laenge);
	}
	#endregion

	public static int StartAbsteigendeComparison(Indexfolge a, Indexfolge b)
	{
		return b.Start.CompareTo(a.Start);
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("Indexfolge");
		stringBuilder.Append(" { ");
		if (PrintMembers(stringBuilder))
		{
			stringBuilder.Append(' ');
		}

		stringBuilder.Append('}');
		return stringBuilder.ToString();
	}

	private bool PrintMembers(StringBuilder builder)
	{
		builder.Append("Vorfolger = ");
		builder.Append(Vorfolger.ToString());
		builder.Append(", Leiter = ");
		builder.Append(Leiter.ToString());
		builder.Append(", Start = ");
		builder.Append(Start.ToString());
		builder.Append(", End = ");
		builder.Append(End.ToString());
		return true;
	}

	public static bool operator !=(Indexfolge left, Indexfolge right)
	{
		return !(left == right);
	}

	public static bool operator ==(Indexfolge left, Indexfolge right)
	{
		return left.Equals(right);
	}

	public override int GetHashCode()
	{
		// Mixes both hashes with a fixed multiplier so that (1, 2) and (2, 1) usually hash
		// differently, in line with the order-sensitive Equals.
		return -1521134295 * System.Collections.Generic.EqualityComparer<Index>.Default.GetHashCode(Vorfolger) + System.Collections.Generic.EqualityComparer<Index>.Default.GetHashCode(Leiter);
	}

	public override bool Equals(object obj)
	{
		return obj is Indexfolge other
			&& Equals(other);
	}

	public bool Equals(Indexfolge other)
	{
		return System.Collections.Generic.EqualityComparer<Index>.Default.Equals(Vorfolger, other.Vorfolger)
			&& System.Collections.Generic.EqualityComparer<Index>.Default.Equals(Leiter, other.Leiter);
	}
}
