using System;
using System.Collections.Generic;
using System.Linq;





#nullable enable

namespace Melmeren;

/// <summary>
/// Sonderfall statt <see cref="GenericTuple{T}"/>. Dessen Parameter sind nach Inkrement immer gleich.
/// <br/><paramref name="vorvorfolger"/>.<see cref="Index.Equals"/>(<paramref name="vorfolger"/>) || <paramref name="vorvorfolger"/> == <paramref name="stand"/> || <paramref name="vorfolger"/> == <paramref name="stand"/>
/// </summary>
public readonly struct Indexfolge3
{
	public readonly Index Vorvorfolger;
	public readonly Index Vorfolger;
	public readonly Index Stand;
	public const byte Laenge = 3;
	internal Indexfolge3(Index vorvorfolger, Index vorfolger, Index aktuellerStand)
	{
		Vorvorfolger = vorvorfolger;
		Vorfolger = vorfolger;
		Stand = aktuellerStand;
	}

	public static Indexfolge3 Create<T>(IList<T> coll, Index aktuellerStand)
	{ return Create(coll.Count, aktuellerStand); }
	/// <summary>
	/// Stand is the given index. Vorfolger is it advanced once and Vorvorfolger advanced twice by
	/// Index.Next within collectionCount.
	/// </summary>
	public static Indexfolge3 Create(int collectionCount, Index aktuellerStand)
	{
		Index stand = Index.Next(aktuellerStand, false, collectionCount);
		return new Indexfolge3(Index.Next(stand, false, collectionCount), stand, aktuellerStand);
	}
	/// <summary>
	/// N2 gives Stand and N1 gives Vorfolger. Every other value gives Vorvorfolger.
	/// </summary>
	public Index this[TernaryNumSys index]
	{
		get
		{
			switch (index)
			{
				case TernaryNumSys.N2: return Stand;
				case TernaryNumSys.N1: return Vorfolger;
				default: return Vorvorfolger;
			}
		}
	}
	/// <summary>
	/// Unter welcher der Vorbedingungen ungültig:
	/// <br/>- einer der Indizes (<see cref="Vorvorfolger"/>; <see cref="Vorfolger"/>; <see cref="Stand"/>) <see cref="Index.Equals"/>() zwei andere
	/// <br/>- ein einzelner Index ungültig ist
	/// </summary>
	public bool Ungueltig() => Vorvorfolger == Vorfolger || Vorfolger == Stand || Stand == Vorvorfolger
		|| Vorvorfolger.Ungueltig() || Vorfolger.Ungueltig() || Stand.Ungueltig();

	/// <summary>
	/// Each field moves up one place. Unlike Create, the new Stand is Stand + 1 and is not bounded
	/// by a collection count.
	/// </summary>
	public Indexfolge3 SchleifenweiseInkrementiert()
	{ return new Indexfolge3(Vorfolger, Stand, new Index(Stand + 1)); }

}
