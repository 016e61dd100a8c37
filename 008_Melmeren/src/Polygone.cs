/*
 * Holds a list of polygons, with a deep clone built from each polygon's Clone and a node count
 * summed over all polygons. KantenSammlung writes every polygon's edges into one shared span.
 */
using System;
using System.Collections.Generic;

namespace Melmeren;

public sealed class Polygone : List<Polygon>, ICloneable<Polygone>
{
    public Polygone(int capacity = 0) : base(capacity)
	{
	}

	public Polygone Clone()
	{
		var list = new Polygone(this.Count);

		for(int i = 0; i < this.Count; i++)
		{
			list.Add(base[i].Clone());
		}

		return list;
	}

	public int Knotenanzahl()
	{
		var r = 0;
		foreach(var poly in this)
		{
			r += poly.Knoten.Length;
		}

		return r;
	}

	/// <summary>
	/// Same layout as Polyfamilie.KantenSammlung but without an outline: ids start at 0, and each
	/// polygon's edges fill a slice as long as its node count.
	/// </summary>
	internal static SpanKombi<Linie> KantenSammlung(Span<Polygon> polygone, Span<Linie> kantenContainer, Span<Indexoffset> positionenContainer)
	{
		int k = 0;
		Index indY = (Index)0;
		int polyId = -1;
		foreach(var poly in polygone)
		{
			polyId++;
			var container = kantenContainer.Slice((int)indY, poly.Knoten.Length);
			poly.Kanten(ref container, polyId);
			positionenContainer[k++] = new Indexoffset(ref indY, poly.Knoten.Length);
		}
		return new SpanKombi<Linie>(kantenContainer, positionenContainer);
	}
}
