/*
 * Groups an outer polygon with its holes into families, and families into lists, for counting,
 * bounding frames, deep copies, unit conversion, rotation and edge collection. BamPolyfamilien
 * sums over or forwards to its BamPolyfamilie items. BamPolyfamilie adds a second hole list,
 * Ueberrollloecher, and enumerates normal holes before rollover holes. Cloning goes through
 * CloneAussen, so a Bewehrungsfeld outline keeps its inclination, reinforcement and manual splice
 * length. KantenSammlung fills caller-supplied spans with edges, outline first as polygon id -1
 * and then holes from 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melmeren;

public sealed class BamPolyfamilien<T> : List<BamPolyfamilie<T>>, ICloneable<BamPolyfamilien<T>> where T : Polygon, new()
{
	public BamPolyfamilien()
	{
	}

	/// <summary>
	/// A call with no arguments binds to the parameterless constructor above, because C# prefers
	/// the overload that needs no default values.
	/// </summary>
	public BamPolyfamilien(int capacity = 0) : base(capacity)
	{
	}

	/// <summary>
	/// Deep copy: each family is copied through its own Clone, so outlines and hole lists are not
	/// shared with the source.
	/// </summary>
	public BamPolyfamilien<T> Clone()
	{
		var list = new BamPolyfamilien<T>(this.Count);

		for(int i = 0; i < this.Count; i++)
		{
			list.Add(base[i].Clone());
		}

		return list;
	}

	/// <summary>
	/// Knotenanzahl Aussenumriss
	/// </summary>
	public int KnotenanzahlAussenumr()
	{
		// Counts only outline nodes; hole nodes are not included, and an empty list gives 0.
		var r = 0;
		foreach(var poly in this)
		{
			r += poly.Aussenumriss.Knoten.Length;
		}

		return r;
	}

	public int Normallochanzahl()
	{
		// Reads each family's Normalloecher directly, not through the null-checking
		// BamPolyfamilie.Normallochanzahl.
		var r = 0;
		foreach(var poly in this)
		{
			r += poly.Normalloecher.Count;
		}

		return r;
	}

	public int UeberrollLochanzahl()
	{
		var r = 0;
		foreach(var poly in this)
		{
			r += poly.Ueberrollloecher.Count;
		}

		return r;
	}

	/// <summary>
	/// Puts every family's outline nodes into one array and builds a single Rechteck from it, so
	/// holes never widen the frame.
	/// </summary>
	public Rechteck Aussenbegrenzungsrahmen(double defaultreturn = 0)
	{
		// Heap buffer sized by the total outline node count.
		Span<Punkt> ptAlle = new Punkt[KnotenanzahlAussenumr()];
		// When there are no outline nodes, all four coordinates take defaultreturn.
		if(ptAlle.Length == 0)
			return new Rechteck(defaultreturn, defaultreturn, defaultreturn, defaultreturn, 0);
		int j = 0;
		foreach(var poly in this)
		{
			// j is the running offset, so outlines land back to back. For example, outlines with 4
			// and 3 nodes fill slots 0–3 and 4–6 of a 7-slot buffer.
			poly.Aussenumriss.Knoten.AsSpan().CopyTo(ptAlle, (Index)j);
			j += poly.Aussenumriss.Knoten.Length;
		}
		return new Rechteck(ptAlle);
	}

	/// <summary>
	/// The caller's buffer is used only if it holds at least Count frames, otherwise a new array is
	/// made. Callers must read the returned slice, not their own buffer.
	/// </summary>
	internal Span<Rechteck> Aussenrahmen(Span<Rechteck> puffer)
	{
		if(puffer.Length < this.Count)
			puffer = new Rechteck[this.Count];
		var i = 0;
		foreach(var poly in this)
		{
			puffer[i++] = poly.Aussenumriss.Rahmen();
		}
		return puffer.Slice(0, i);
	}

	/// <summary>
	/// The span views the list's backing array without copying, so it must not be kept across Add
	/// or Remove calls.
	/// </summary>
	public Span<BamPolyfamilie<T>> AsSpan()
		=> System.Runtime.InteropServices.CollectionsMarshal.AsSpan(this);

	public void DrehenUm(in Matrix4x4 drehmat, in Punkt3D basisPt)
	{
		foreach(var fam in this)
		{
			fam.DrehenUm(drehmat, basisPt);
		}
	}
}

/// <summary>
/// T has no new() constraint here, so the outline is created through Polygon.New&lt;T&gt;.
/// </summary>
public class Polyfamilie<T> : ICloneable<Polyfamilie<T>> where T : Polygon
{
	/// <summary>
	/// Kontur-Polygon-Objekt.
	/// </summary>
	public T Aussenumriss;

	/// <summary>
	/// Innenumrisspolygone bzw. Ausschnitte.
	/// </summary>
	public Polygone Normalloecher;

	public Polyfamilie(int anzKnoten = 0, bool marked = false)
	{
		this.Aussenumriss = Polygon.New<T>(anzKnoten, marked);
		this.Normalloecher = new Polygone();
	}

	/// <summary>
	/// Stores the given references as they are; no copy is made.
	/// </summary>
	public Polyfamilie(T kontur, Polygone inneren)
	{
		this.Aussenumriss = kontur;
		this.Normalloecher = inneren;
	}

	public T CloneAussen()
	{
		// A Bewehrungsfeld outline uses its own Clone, which also carries inclination,
		// reinforcement, splice length, id and a copy of the nodes.
		if(Aussenumriss is Bewehrungsfeld)
			return ((Bewehrungsfeld)(object)Aussenumriss).Clone() as T;
		return Aussenumriss.Clone() as T;
	}

	public virtual Polyfamilie<T> Clone()
	{
		return new Polyfamilie<T>(CloneAussen(), Normalloecher.Clone());
	}

	/// <summary>
	/// Converts the outline and normal-hole coordinates with faktor.Angabe. For a Bewehrungsfeld
	/// outline it also converts the reinforcement data, which updates ManuelleStosslaenge through
	/// the ref argument.
	/// </summary>
	public void EinheitenUmrechnen(MehrpraezisionsZahl<double, float> faktor, byte dezimal = Bewehrungsfeld.UmrisskoordNachkommastellenanzahl)
	{
		Aussenumriss.EinheitenUmrechnen(faktor.Angabe, dezimal);
		foreach(var loch in Normalloecher)
		{
			loch.EinheitenUmrechnen(faktor.Angabe, dezimal);
		}
		if(Aussenumriss is Bewehrungsfeld bew)
		{
			bew.Bewehrung = bew.Bewehrung.EinheitenUmgerechnet(faktor, ref bew.ManuelleStosslaenge);
		}
	}
	#region statische funktionen

	public static int AussenknotenanzahlSelektor(Polyfamilie<T> fam) => fam.Aussenumriss.Knoten.Length;

	public static int LochknotenanzahlSelektor(Polyfamilie<T> fam) => fam.Normalloecher.Knotenanzahl();

	public static int NormallochanzahlSelektor(Polyfamilie<T> fam) => fam.Normalloecher.Count;

	#endregion


	/// <summary>
	/// Each polygon takes a slice as long as its node count. For example, an outline of 4 and holes
	/// of 3 and 5 give edges 0–3 (id -1), 4–6 (id 0) and 7–11 (id 1), plus 3 offset records. indY
	/// changes only through the ref into Indexoffset, and the slices depend on it moving forward.
	/// </summary>
	internal static SpanKombi<Linie> KantenSammlung(Span<Punkt> aussenpoly, List<Polygon> loecher,
		ref Span<Punkt_Index> ecken, Span<Linie> kantenContainer, Span<Indexoffset> positionenContainer)
	{
		int k = 0;
		Index indY = (Index)0;
		int polyId = -1;
		Polygon.Kanten<Punkt>(aussenpoly, ref kantenContainer, polyId);
		Punkte_.ToPunkt_Index(aussenpoly, ref ecken, polyId);
		positionenContainer[k++] = new Indexoffset(ref indY, aussenpoly.Length);
		foreach(var loch in loecher)
		{
			polyId++;
			var container = kantenContainer.Slice((int)indY, loch.Knoten.Length);
			loch.Kanten(ref container, polyId);
			var eckencont = ecken.Slice((int)indY, loch.Knoten.Length);
			Punkte_.ToPunkt_Index(loch.Knoten, ref eckencont, polyId);
			positionenContainer[k++] = new Indexoffset(ref indY, loch.Knoten.Length);
		}
		return new SpanKombi<Linie>(kantenContainer, positionenContainer);
	}
}

public class BamPolyfamilie<T> : Polyfamilie<T> where T : Polygon, new()
{
	/// <summary>
	/// Die Öffnungen im Aussenumriss / Überrollpolygone.
	/// </summary>
	public Polygone Ueberrollloecher;

	/// <summary>
	/// base() already builds an outline and a hole list; both are replaced here.
	/// </summary>
	public BamPolyfamilie() : base()
	{
		this.Aussenumriss = new T();
		this.Normalloecher = new Polygone();
		this.Ueberrollloecher = new Polygone();
	}

	public BamPolyfamilie(T aussenumriss) : base()
	{
		this.Aussenumriss = aussenumriss;
		this.Normalloecher = new Polygone();
		this.Ueberrollloecher = new Polygone();
	}

	public BamPolyfamilie(T aussenumriss, Polygone normaleLoecher, Polygone ueberrollLoecher) : base()
	{
		this.Aussenumriss = aussenumriss;
		this.Normalloecher = normaleLoecher;
		this.Ueberrollloecher = ueberrollLoecher;
	}

	public override BamPolyfamilie<T> Clone()
	{
		return new BamPolyfamilie<T>(CloneAussen(), this.Normalloecher.Clone(), this.Ueberrollloecher.Clone()) as BamPolyfamilie<T>;
	}

	/// <summary>
	/// Unlike the two counters below, this does not check for null lists.
	/// </summary>
	public int Lochanzahl()
	{
		return this.Normalloecher.Count + this.Ueberrollloecher.Count;
	}

	public int Normallochanzahl()
	{
		if(this.Normalloecher != null)
			return this.Normalloecher.Count;
		else
			return 0;
	}

	public int Ueberrolllochanzahl()
	{
		if(this.Ueberrollloecher != null)
			return this.Ueberrollloecher.Count;
		else
			return 0;
	}

	/// <summary>
	/// Splits only Normalloecher by LochArt; Ueberrollloecher is not read. Holes of any other kind
	/// go into neither list, and false is returned only when Normalloecher is null.
	/// </summary>
	internal bool LoecherNachArtTeilen(out List<Hole> normalLoecher, out List<Hole> uberolLoecher)
	{
		if(Normalloecher == null)
		{
			uberolLoecher = new List<Hole>(0);
			normalLoecher = new List<Hole>(0);
			return false;
		}
		uberolLoecher = new List<Hole>(Normalloecher.Count);
		normalLoecher = new List<Hole>(Normalloecher.Count);
		// The foreach casts each entry to Hole, so a plain Polygon in the list throws
		// InvalidCastException.
		foreach(Hole loch in Normalloecher)
		{
			if(loch.LochArt == Uberrollbarkeit.NichtUberrollbar)
			{
				normalLoecher.Add(loch);
			}
			else if(loch.LochArt == Uberrollbarkeit.Uberrollbar)
			{
				uberolLoecher.Add(loch);
			}
		}
		return true;
	}

	/// <summary>
	/// This hides the base method rather than overriding it. A call through a Polyfamilie&lt;T&gt;
	/// reference therefore leaves rollover holes unconverted.
	/// </summary>
	public new void EinheitenUmrechnen(MehrpraezisionsZahl<double, float> faktor, byte dezimal = Bewehrungsfeld.UmrisskoordNachkommastellenanzahl)
	{
		base.EinheitenUmrechnen(faktor, dezimal);
		foreach(var loch in Ueberrollloecher)
		{
			loch.EinheitenUmrechnen(faktor.Angabe, dezimal);
		}
	}

	internal IEnumerable<Polygon> Enumerate()
	{
		yield return this.Aussenumriss;
		foreach(var loch in this.GetLochEnumerator())
		{
			yield return loch;
		}
	}

	public IEnumerable<Polygon> GetLochEnumerator()
	{
		foreach(var loch in Normalloecher)
		{
			yield return loch;
		}
		foreach(var loch in Ueberrollloecher)
		{
			yield return loch;
		}
	}

	/// <summary>
	/// A hole is added only if it has a segment inside the outline with ber false. It is then
	/// checked against every existing hole in both directions: a crossing gives Schnittmenge, a
	/// segment of the new hole inside another gives Gemeinbereich, and the reverse gives
	/// BeideVollstaendig.
	/// </summary>
	public bool AddLoch(Polygon loch, bool isUeberoll, out Gemeinbereiche kategorie_lochZuLoecher)
	{
		bool ber;
		kategorie_lochZuLoecher = Gemeinbereiche.Keine;
		if(loch.HatEinSegmentIm(Aussenumriss, out ber) && !ber)
		{
			foreach(var anderesLoch in GetLochEnumerator())
			{
				if(loch.HatEinSegmentIm(anderesLoch, out ber) | ber)
				{
					kategorie_lochZuLoecher = ber ? Gemeinbereiche.Schnittmenge : Gemeinbereiche.Gemeinbereich;
					return false;
				}
				else if(anderesLoch.HatEinSegmentIm(loch, out ber) | ber)
				{
					kategorie_lochZuLoecher = ber ? Gemeinbereiche.Schnittmenge : Gemeinbereiche.BeideVollstaendig;
					return false;
				}
			}
			if(isUeberoll)
				this.Ueberrollloecher.Add(loch);
			else
				this.Normalloecher.Add(loch);
			return true;
		}
		// If the outline test fails, the result is Schnittmenge when ber was set, otherwise Keine.
		if(ber)
			kategorie_lochZuLoecher = Gemeinbereiche.Schnittmenge;
		return false;
	}

	#region statische funktionen

	public static int UeberolllochanzahlSelektor(BamPolyfamilie<T> fam) => fam.Ueberrollloecher.Count;

	public static int LochanzahlSelektor(BamPolyfamilie<T> fam)
		=> fam.Normalloecher.Count + fam.Ueberrollloecher.Count;

	internal int MaxKnotenanzahl()
	{
		return Math.Max(Aussenumriss.Knotenanzahl, GetLochEnumerator().MaxValueBy(IKnoten.KnotenanzahlFunc));
	}

	/// <summary>
	/// Rotates every node in place about basisPt, holes included.
	/// </summary>
	public void DrehenUm(in Matrix4x4 drehmat, in Punkt3D basisPt)
	{
		Aussenumriss.Knoten.AsSpan().DrehenUm(drehmat, basisPt);
		foreach(var poly in this.GetLochEnumerator())
		{
			poly.Knoten.AsSpan().DrehenUm(drehmat, basisPt);
		}
	}

	#endregion

	/// <summary>
	/// The outline gets false as the second argument and every hole gets true.
	/// </summary>
	public void SetZerlegungsorient(Bool stabrichtX)
	{
		Aussenumriss.SetZerlegungsorient(stabrichtX, false);
		foreach(var poly in this.GetLochEnumerator())
		{
			poly.SetZerlegungsorient(stabrichtX, true);
		}
	}
}
