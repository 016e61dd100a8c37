using System;
using System.Collections.Generic;

using System.Runtime.CompilerServices;

namespace Melmeren;

/// <summary>
/// A range of Count consecutive positions beginning at Start; Count is not clamped here, only by
/// the shifting helpers.
/// </summary>
public readonly partial struct Indexoffset
{
	public readonly Index Start;
	public readonly int Count;

	public Indexoffset(Index start, int count)
	{
		Start = start;
		Count = count;
	}
	/// <summary>
	/// Cursor form: builds the range at start_nxt and then advances start_nxt past it, so repeated
	/// calls lay ranges end to end without gaps.
	/// </summary>
	public Indexoffset(ref Index start_nxt, int count)
	{
		Start = start_nxt;
		Count = count;
		start_nxt = start_nxt+ Count;
	}
	public Indexoffset(Index start, System.Index end_max) : this(start, CollectionExts.Count_minTOmax(start, end_max.Value))
	{

	}
	public static Indexoffset DefaultUngueltig(BinaryNumSys count=BinaryNumSys.N0)
	{
		return new Indexoffset(Index.DefaultUngueltig(), (int)count);
	}

	/// <summary>
	/// Inclusive last position; for Count 0 this is Start-1, one before Start.
	/// </summary>
	public Index Ende { get { return Start+Count-1; } }
	/// <summary>
	/// Auch nicht ewig lang sinnvoll?
	/// </summary>
	internal Index RueckwaertsgezaehltsEnde()
		{ return Start.Start(Count); }
	/// <summary>
	/// Exclusive end: Start 4, Count 3 gives Ende 6 and Danach 7.
	/// </summary>
	public Index Danach { get { return Start+Count; } }

	public Index VorDemStart { get { return Start - 1; } }
	/// <param name="getMaxBeiGeradezahl"> Wählt Position mit kleinerer Distanz zum Ende aus. </param>
	public Index Mitte(bool getMaxBeiGeradezahl)
	{
		// For an even Count and getMaxBeiGeradezahl false, the count is lowered by one first, so
		// Count 4 yields 1 instead of 2; Count 0 stays 0.
		int is_even = Count;
		if (is_even.IsGerade() && !getMaxBeiGeradezahl && is_even>0)
			is_even--;
		// The result is relative to the range, not offset by Start.
		return new(is_even / 2);
	}
	internal static Indexoffset Vereinigungsmenge(Indexoffset io,Indexoffset _io)
	{
		// The union spans from the smaller Start to the larger Ende, so any gap between two
		// disjoint ranges is included.
		return new Indexoffset(new(Math.Min(io.Start, _io.Start)), new System.Index(Zahlen_.Max(io.Ende.Wert, _io.Ende.Wert) ,false ));
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining), Ermittlung("Siehe IsValid")]
	static int CountKontrolliert(int count)
		=> Zahlen_.Clamp(count,0, int.MaxValue);

	/// <summary>
	/// Invalid when Start is out of the collection or fewer than Count items remain from Start
	/// onward.
	/// </summary>
	public bool Ungueltig(int collectionCount)
		=> Start.Ungueltig(collectionCount) || collectionCount- Start<Count;

	internal Grenzwerte<int> Grenze()
		=> new(Start.Wert, Count==0? Start: Ende);
	internal System.Range ToSystemRange()
	{
		return new System.Range(new System.Index(Start.Wert), new System.Index(Danach.Wert));
	}
	/// <summary>
	/// Moving the start by count shrinks the range by the same amount, keeping the end fixed; the
	/// count is clamped to zero if it would go negative.
	/// </summary>
	public Indexoffset StartVerlagernUm(int count)
		=> new(Start + count, CountKontrolliert(Count - count));
	internal Indexoffset EndeErweitertUm(int count)
		=> new(Start, CountKontrolliert(Count + count));
	/// <summary>
	/// Widens by count on both sides, so Count grows by twice count.
	/// </summary>
	internal Indexoffset KnotenUebergriffenUm(int count)
		=> new(Start - count, CountKontrolliert(Count + (2 * count)));
	/// <summary>
	/// Verschiebt gesamt-Indexoffset um delta. Damit kommt parallele Kollektion an neue Indizes.
	/// </summary>
	internal Indexoffset VerschobenUm(int delta) // Absicht: Kein CountKontrolliert
		=> new(Start + delta, Count);

	/// <summary>
	/// Wenn ein Bereich aus einer Collection gelöscht wurde, müssen Aufrufstellen, die genau diesen Indexbereich genutzt
	/// haben, angepasst werden. Diese liefert die angepasste (resultierende Stelle)
	/// </summary>
	public Indexoffset UpdatedUponRemoveItems(Index removeStartindex, int removeCount)
	{
		// Start and end are adjusted separately; if the end became invalid the result is an empty
		// range at the adjusted start.
		Index _iStart = Start.UpdatedUponRemoveItems(removeStartindex, removeCount);
		Index _iEnd = Ende.UpdatedUponRemoveItems(removeStartindex, removeCount);
		return !_iEnd.IsValid() ? new(_iStart, 0) : new(_iStart, new System.Index(_iEnd.Wert));
	}

	public IEnumerator<Index> GetEnumerator()
	{
		Index _iEnd = Danach;
		// Yields Start through Ende; nothing is yielded for Count 0.
		for (Index i = Start; i < _iEnd; i++)
			yield return i;
	}
}
public static partial class Indexe_
{
	public static void Add(this List<Index> list, Indexfolge indf)
	{
		// The Vorfolger is added before the Leiter; this order is kept in the list.
		list.Add(indf.Vorfolger);
		list.Add(indf.Leiter);
	}
	public static void Neusetzen<T>(this ref Index stelle, ref T stelleninhalt, Span<T> quelle, Index neueStellen, T defaultstelleninhalt=default)
	{
		// On an invalid target both the position and its content are reset together, so they never
		// disagree.
		if (neueStellen.Ungueltig(quelle.Length))
		{
			stelle = Index.DefaultUngueltig();
			stelleninhalt = defaultstelleninhalt;
		}
		else
		{
			stelle = neueStellen;
			stelleninhalt = quelle[stelle];
		}
	}
	/// <remarks>
	/// Ab Vorgänger des <paramref name="suchbasis"/>index bis zum ersten Liegen auf oder Überspringen einer Mitgliedsstelle
	/// (Einer Stelle des <paramref name="stellen"/>)
	/// </remarks>
	/// <param name="stellen">
	/// ReadOnlyCollection. Zwischen dieser Liste sind unter der Bedingung der umgebenden
	/// .Net-Collections und dieser Extensionmethod keine Änderungen möglich. Wenn solche gewollt sind,
	/// muss die ReadOnlyCollection d. h. Liste ein Moment-/Snapshot sein.
	/// </param>
	/// <param name="ziel">Zielstelle</param>
	/// <param name="suchbasis">Differenzrichung</param>
	/// <returns>Dem Bedingten nach die Stelle unter den <paramref name="stellen"/>, welche als nächstenach dem <paramref name="ziel"/> liegt.</returns>
	[NichtGetestet("")]
	internal static Index AmNaechstenStelleBisZum(this List<Index> stellen, Index ziel,(int suchbasis, bool differenzrichtung) suchbasis)
	{
		// The walk starts at the base index and steps through the list in the given direction,
		// wrapping via NextIndex until it returns to the base.
		Index _naechsteStelle = stellen[suchbasis.suchbasis];
		int besteStelle = suchbasis.suchbasis;
		int vorgStelle = stellen.NextIndex(suchbasis.suchbasis, suchbasis.differenzrichtung);
		int td = Math.Abs(ziel - _naechsteStelle),
			vorgBesteStelle = besteStelle;
		while (vorgStelle != suchbasis.suchbasis)
		{
			Index vstelle = stellen[vorgStelle];
			// Stops once the target lies between the current and the next stored position.
			if (Zahlen_.IsZwischenT(ziel.Wert, _naechsteStelle.Wert, vstelle.Wert))
				break;
			else
			{
				int tdNeu;
				if ((tdNeu = Math.Abs(ziel - _naechsteStelle)) < td)
				{
					td = tdNeu;
					// The index kept is the one before the step, matching _naechsteStelle measured
					// above.
					besteStelle = vorgBesteStelle;
				}
			}
			_naechsteStelle = vstelle;
			vorgBesteStelle = vorgStelle;
			vorgStelle = stellen.NextIndex(vorgStelle, suchbasis.differenzrichtung);
		}
		return stellen[besteStelle];

	}
	public static Index ToIndex(this System.Index i) => new Index(i.Value);
	extension(Index<Index> beziehung)
	{
		public Index Gruppe
			=> beziehung.Platz;
		public Index PlatzInGruppe
			=> beziehung.Platzinhaber;
	}
	
	/// <summary>
	/// Argument order is swapped on purpose: the place in the group goes first, the group second.
	/// </summary>
	public static Index<Index> In(Index gruppe, Index platzInDerGruppe) => new(platzInDerGruppe, gruppe);
}
public static partial class Indexe_
{
	extension(System.Range ir)
	{
		internal int Delta => ir.End.Value - ir.Start.Value;
		internal Index EndeInklusiv => new Index(ir.End.Value - System.Range.DifferenzExklusivesEnd_Inklusiv);
	}
	extension(System.Range)
	{
		// Converts an exclusive Range end to the inclusive last index by subtracting one.
		internal static byte DifferenzExklusivesEnd_Inklusiv => 1;
	}
	internal static Span<Index> Indizierungsfolge(this System.Range ir, Span<Index> _puffer = default)
	{
		Anzahl<int> indsGlnz = ir.Indizierungsfolgengliedzahl();
		// Uses the caller's buffer when it is long enough, otherwise allocates; the returned span
		// is sized to exactly the sequence length.
		var flg = _puffer.Length < indsGlnz.Wert ? new Index[indsGlnz.Wert] : _puffer.Slice(0, indsGlnz.Wert);
		int ir_e_incl= ir.EndeInklusiv.Wert, ir_s = ir.Start.Value, i = ir_s;
		// A Range whose end lies before its start is enumerated downward, so 5..2 yields 5, 4, 3,
		// 2? No: inclusive end 1, yielding 5 down to 1.
		if (ir_e_incl >= ir_s) for (int j = 0; j < flg.Length; j++) { flg[j] = i++; }
		else for (int j = 0; i >= ir_e_incl; j++) { flg[j] = i--; }
		return flg;
	}
	internal static Anzahl<int> Indizierungsfolgengliedzahl(this System.Range ir, [Ermittlung("Length")] int exklusivesHoechstfolgenglied)
	{
		int ir_s = ir.Start.Value, ir_e_incl = ir.EndeInklusiv, dif = exklusivesHoechstfolgenglied - 1;
		return Anzahl<int>.NewUnchecked(CollectionExts.Count_Fullpath(ir_s, ir_e_incl, dif));
	}
	internal static Anzahl<int> Indizierungsfolgengliedzahl(this System.Range ir)
		=> Anzahl<int>.NewUnchecked(CollectionExts.Count_Checked(ir.Start.Value, ir.EndeInklusiv.Wert));
}
