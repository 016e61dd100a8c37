/*
 * Holds one closed traversal of an outer outline as points, each paired with a marker flag, and
 * cuts it into polygon pieces. SchlitzMitUnikursalVerbinden joins a hole in by splicing the hole's
 * nodes and the cut point in at the slit line's intersection, so the path runs out to the hole,
 * around it and back. The AuschnittErzeugen variants walk the path, copy unmarked nodes into a
 * shared buffer and mark them, so later walks skip nodes already taken;
 * LetzterAuschnittHinzufuegen collects what remains. The InsertRange and RemoveRange overloads
 * keep index lists held by the caller aligned with the list after edits. The static Manage helpers
 * prepare the outline and the holes' slit data, with the coordinate roles swapped depending on
 * whether the bar direction is X.
 */
using System.Runtime.CompilerServices;
using Melmeren;

namespace Melmeren;

/// <summary> <para>Kommentar 28.08.2023 18:53 : Sofern nicht anders angegeben, Markiert die Bool einen Schlitzpunkt.</para> </summary>
[Anwendungskontext("Kommentar 28.08.2023 18:53 : Sofern nicht anders angegeben, Markiert der Bool einen Schlitzpunkt.")]
public sealed partial class Unikursalstreckenzug : List<Punkt_Bool>
{
    /// <summary>
    /// Minimum distance passed to the slit-line intersection search, and also the tolerance for
    /// deciding whether the found cut point coincides with the edge's leader node.
    /// </summary>
    private const double MinSchnittstellenentfernungMitUnikursal = 0.1;	

	/// <summary>
	/// Scratch lists reused across calls and cleared on entry; pieces leave
	/// Auschnittssammlungspuffer only as ToArray copies, so the next call can overwrite it.
	/// </summary>
	private List<Punkt> Auschnittssammlungspuffer { get; } = new();
	private List<Index> RueckkehrendeKnotenPuffer { get; } = new();



	public Unikursalstreckenzug() : base() { }

	public Unikursalstreckenzug(int capacity) : base(capacity) { }
	/// <summary> <para>Der Markstatus wird übernommen.</para> </summary>
	public Unikursalstreckenzug(List<Punkt_Bool> uniCurP) : base(uniCurP) { }
	/// <summary>
	/// Gives every point the same marker value.
	/// </summary>
	public Unikursalstreckenzug(Punkt[] punkte, bool marked) : this(punkte.Length)
	{
		for (int i = 0; i < punkte.Length; i++)
		{
			Add(punkte[i].ToPunkt_Bool(marked));
		}
	}


	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void SchlitzMitUnikursalVerbinden(Polygon loch, (OrthoLinie schlitzlinie, Extremum obererOderUntererPunkt) lochschlitz, bool stabrichtX, ref List<Punkt_Bool> puffer)
	{
		(Punkt schnittpunkt, Indexfolge Schnittkante) = lochschlitz.schlitzlinie.NaehesterSchnittpunktAm<Punkt_Bool>(this.AsSpan(), lochschlitz.obererOderUntererPunkt, out _, 
			MinSchnittstellenentfernungMitUnikursal, default(Span<Index>));
		// An invalid edge means the slit line reaches no edge of this path, so the hole is left
		// unjoined and nothing is inserted.
		if (Schnittkante.Ungueltig()) return;
		Span<Punkt_Bool> einfuegung = AuszufuegendeKnoten(loch, schnittpunkt, Schnittkante, stabrichtX, out Index verbundeinfuegepos, puffer);
		// The inserted run goes right after the cut edge's start node or leader node, so the path
		// travels out to the hole, around it and back to the cut point.
		this.InsertRange((int)verbundeinfuegepos, (ReadOnlySpan<Punkt_Bool>)einfuegung);

		/// <summary> <para>Einfügen in den Polygonzug, in diesem mit unterspannung.</para> 
		/// <para>Die Boolvariablen kennzeichnen Schlitzpunkte...</para> </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		Span<Punkt_Bool> AuszufuegendeKnoten(Polygon loch, Punkt schnittpt, Indexfolge schnittkanteAktuellesUnikursalzugs, 
			bool stabrichtX, out Index verbundeinfuegepos, List<Punkt_Bool> puffer)
		{
			// The enum result decides whether the cut point needs a lead-in node of its own; its
			// integer value also sizes the buffer, together with the hole's node count plus one
			// for the repeated first hole node.
			TernaryNumSys schnittautStart = GetSchnittspunktkoordSchnittautPrioStart(in schnittpt, schnittkanteAktuellesUnikursalzugs, stabrichtX, out verbundeinfuegepos);
			int bufferlength = (int)schnittautStart + loch.Knoten.Length + 1;
			puffer.Clear();
			puffer.EnsureCapacity(bufferlength);

			// N2: the cut point shares its cross coordinate with neither edge endpoint, so it is
			// added as a marked node leading into the hole.
			if (schnittautStart == TernaryNumSys.N2)
			{
				puffer.Add(schnittpt.ToPunkt_Bool(true));
			}
			else
			{//KEIN Abgleich mit der Vorfolgerpunktkoordinate notwendig, da Schnittpunktheuristik gilt.
				// N1: an edge endpoint already shares the cut point's cross coordinate, so no
				// lead-in node is added and the edge's start node is marked as the slit point
				// instead.
				this[(int)schnittkanteAktuellesUnikursalzugs.Start].Markiert = true;
			}
			// Hole nodes follow in their stored order with only the first one marked; the first
			// node is repeated to close the loop and the cut point ends the run. Example with hole
			// A, B, C in case N2: S, A, B, C, A, S with markers true, true, false, false, true,
			// true.
			puffer.Add(loch.Knoten[0].ToPunkt_Bool(true));
			for (int i = 1; i < loch.Knoten.Length; i++)
			{
				puffer.Add(loch.Knoten[i].ToPunkt_Bool(false));
			}		
			puffer.Add(loch.Knoten[0].ToPunkt_Bool(true));
			puffer.Add(schnittpt.ToPunkt_Bool(true));

			return puffer.AsSpan();
		}

		/// <summary> 
		/// <para>Der Unikursal-Bedingung muss ein Schnittpunkt angehören ([erster Wert != (Schnittpunktkoord)], [Sekundärwert == (Schnittpunktkoord)] BZW VICE-VERSA).</para>
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		TernaryNumSys GetSchnittspunktkoordSchnittautPrioStart(in Punkt schnittpt, Indexfolge schnittkanteAktuellesUnikursalzugs, bool stabrichtX, out Index verbundeinfuegepos)
		{
			Punkt schnittvorp = this[(int)schnittkanteAktuellesUnikursalzugs.Vorfolger].P;
			Punkt schnittlp = this[(int)schnittkanteAktuellesUnikursalzugs.Leiter].P;

			// If the cut point falls on the leader node within the tolerance, the run goes after
			// the leader; otherwise it goes right after the edge start.
			if (schnittlp.Equals(in schnittpt, MinSchnittstellenentfernungMitUnikursal))
			{
				verbundeinfuegepos = Schnittkante.Leiter + 1;
			}
			else
			{
				verbundeinfuegepos = Schnittkante.Start + 1;
			}

			// For an X bar direction the Y coordinates are compared, otherwise the X coordinates,
			// both by exact equality. Example with X bar direction and edge (2,0) to (2,5): cut
			// point (2,5) matches the leader's Y and gives N1; cut point (2,3) matches neither
			// endpoint and gives N2.
			return stabrichtX ? (schnittpt.Y == schnittvorp.Y || schnittpt.Y == schnittlp.Y) ? TernaryNumSys.N1 : TernaryNumSys.N2 : (schnittpt.X == schnittvorp.X || schnittpt.X == schnittlp.X) ? TernaryNumSys.N1 : TernaryNumSys.N2;
		}
	}
	/// <summary> <para>Mehrere Schlitze vom Loch/von den Löchern sind vom Aussenumriss zugänglich.</para> </summary>
	public List<Punkt[]> AnSchlitzeTeilen(Polygon aussenUmr, List<Polygon> loecher, bool stabrichtX, int iLage, double gleichheitstoleranz = 1)
	{
		// Both lists are filled by the by-reference overload; the loop below treats
		// unbenutzteLochInd as indices into loecher of holes still to be placed.
		List<Polygon> loecherimmer = new();
		List<int> unbenutzteLochInd = new();
		List<Punkt[]> polygonausschnitte = AnSchlitzeTeilen(aussenUmr, loecher, stabrichtX, ref loecherimmer, ref unbenutzteLochInd, gleichheitstoleranz);

		for (int i = 0; i < polygonausschnitte.Count; i++)
		{
			// Each piece is rebuilt as a closed path with every edge forced to a line at tolerance
			// 0.001.
			polygonausschnitte[i] = Polygonzug.JedeKanteAlsLinieErzwingen(polygonausschnitte[i], Streckenzugende.Geschlossen, 0.001);
		}

		Bool stabrichtung = Logikstatus_.ToBool(stabrichtX);

		// markInd only advances past a hole that no piece took; whenever the list shrinks, markInd
		// is stepped back so the hole that moved into that slot is tried next. The loop ends when
		// the list is empty or markInd runs past its end.
		for (int markInd = 0; unbenutzteLochInd.Count > 0; markInd++)
		{
			if (markInd >= unbenutzteLochInd.Count) break;

			int anzahlUnbenutztVorher = unbenutzteLochInd.Count;
			int auInd = 0;
			List<Punkt[]> neuerAussenumriss = null;
			for (; auInd < polygonausschnitte.Count; auInd++)
			{
				if (markInd >= unbenutzteLochInd.Count) break;

				Polygon unverarbAu = new(polygonausschnitte[auInd], -1, default, false);
				unverarbAu.SetZerlegungsorient(stabrichtung, false);

				Polygon unverarbLoch = loecher[unbenutzteLochInd[markInd]];

				Polygon aktuellerAu = unverarbAu;
				Rechteck rahmen = unverarbAu.Rahmen(0);
				// Cheap containment test of the hole against the piece and the piece's bounding
				// frame; a hole outside every piece leaves neuerAussenumriss null.
				if (unverarbLoch.IstLautEinfachemCheckIm(aktuellerAu, in rahmen, false))
				{
					Unikursalstreckenzug unicurLoch = NewBamUnicursal(stabrichtX, iLage, unverarbAu.Knoten, new List<Polygon>() { loecher[unbenutzteLochInd[markInd]] });
					// The piece is split again using only this hole; the by-reference argument
					// lets that call change unbenutzteLochInd as well.
					neuerAussenumriss = unicurLoch.AnSchlitzeTeilen(unverarbAu, new List<Polygon>() { loecher[unbenutzteLochInd[markInd]] },
						stabrichtX, ref loecherimmer, ref unbenutzteLochInd, gleichheitstoleranz);
					// More than one result: the piece is replaced in place by the new pieces, the
					// scan continues after them, and the hole is removed from the list as placed.
					if (neuerAussenumriss.Count > 1)
					{
						for (int j = 0; j < neuerAussenumriss.Count; j++)
						{
							neuerAussenumriss[j] = Polygonzug.JedeKanteAlsLinieErzwingen(neuerAussenumriss[j], Streckenzugende.Geschlossen, 0.001);
						}
						polygonausschnitte.RemoveAt(auInd);
						polygonausschnitte.InsertRange(auInd, neuerAussenumriss);
						auInd += neuerAussenumriss.Count - 1;//Index auf den letzten Wert der Range setzen.
						unbenutzteLochInd.RemoveAt(markInd);
						continue;
					}
					else
					{
						// At most one result: the hole is dropped from the list without changing
						// the pieces, and the search for it stops.
						unbenutzteLochInd.RemoveAt(markInd);
						break;
					}
				}
			}
			if (neuerAussenumriss == null && auInd == polygonausschnitte.Count - 1) unbenutzteLochInd.RemoveAt(markInd);
			if (unbenutzteLochInd.Count < anzahlUnbenutztVorher) markInd--;
		}
		return polygonausschnitte;
	}
	
	/// <summary> <para>Der Index aller Punkte, innerhalb ab kommen (iPolyStartPt) bis (iCuspStart), ist markiert und bis (iCuspVorher) / (nächsten entlang des Außenumrisses tretenden Schlitz), 
	/// markiert ist. Anfang und Ende des Polygonzugs sind derart untereinander verbunden.
	/// Der von Anfang bis Ende (per Polygonzug) wiederum markierte Schlitz, ist in der Berechnung nicht berücksichtigt. <para>Kommentar 28.08.2023 18:54</para> </para> </summary>
	private Punkt[] AuschnittErzeugen(int iPolyStartPt, int iCuspStart, int schlitzCount, List<(Index schlitzindex, bool bereitsVerwendet)> indexSchlizeAmAussenUmr, ref Index iCuspVorher, 
		int indexSchnittPt, List<Polygon> loecher, bool stabrichtX, ref List<Polygon> loecherNichtBetrachtet, bool schnittPtAmLoch)
	{
		// Walks from the neighbour reached in the false direction forward up to and including
		// iCuspStart, taking each unmarked point and marking it; iCuspStart is unmarked
		// afterwards, so a later walk can take it again.
		void AnfangsknotenHinzufuegen(int iPolyStartPt, int iCuspStart)
		{
			int indCu = this.NextIndex(iPolyStartPt, false);
			while (indCu != iCuspStart)
			{
				indCu = this.NextIndex(indCu, true);
				Punkt_Bool ptBool = this[indCu]; 
				if (!ptBool.Markiert)
				{
					Auschnittssammlungspuffer.Add(ptBool.P);
					ptBool.Markiert = true;
				}
			}
			this[iCuspStart].Markiert = false;
		}
		// Walks forward from the cut point up to, but not including, iPolyStartPt, which closes
		// the piece back to its start.
		void EndknotenBeimSchnittptAmLochHinzufuegen(int iPolyStartPt, int indexSchnittPt)
		{
			for (int indCu = indexSchnittPt; indCu != iPolyStartPt; indCu = this.NextIndex(indCu, true))
			{
				Punkt_Bool ptBool = this[indCu];
				if (!ptBool.Markiert)
				{
					Auschnittssammlungspuffer.Add(ptBool.P);
					ptBool.Markiert = true;
				}
			}
		}


		Auschnittssammlungspuffer.Clear();
		// Reserves room for the nodes between the two indices before the first walk fills the
		// buffer.
		Auschnittssammlungspuffer.EnsureCapacityToAdd(CollectionExts.Count_Fullpath(iPolyStartPt, iCuspStart, Count - 1));

		AnfangsknotenHinzufuegen(iPolyStartPt, iCuspStart);
		if (schnittPtAmLoch)
		{
			EndknotenBeimSchnittptAmLochHinzufuegen(iPolyStartPt, indexSchnittPt);
			// Two points or fewer form no polygon, so null is returned.
			return Auschnittssammlungspuffer.Count <= 2 ? null : Auschnittssammlungspuffer.ToArray();//Rückgabe
		}


		// Coordinate along the bar direction, used to detect where the path turns back.
		Func<Punkt, double> vergleichskoord = stabrichtX ? Punkt.XKoordSelektor : Punkt.YKoordSelektor;
		if (schlitzCount > 1)
		{
			int indCuStart = (int)iCuspVorher;
			// The walk ends Count_minTOmax(indCuStart, iPolyStartPt) positions after the previous
			// cusp, or earlier at the next unused slit on the outer outline.
			int indCuEnd = indCuStart + CollectionExts.Count_minTOmax(indCuStart, iPolyStartPt);
			Index indLetztUnik = (Index)(-1);
			RueckkehrendeKnotenPuffer.Clear();

			// This call also flags the slit it returns as used in the inventory, so later pieces
			// do not stop at it again.
			int naechsteSchlitzindex = NaehsteSchlitzstelleAmAussenumr(indCuStart, indexSchlizeAmAussenUmr, out Index schlitzinventarposition);

			for (int i = indCuStart; i < indCuEnd && i != naechsteSchlitzindex; i++)
			{
				Punkt_Bool curPtBool = this[i];
				if (!curPtBool.Markiert)
				{
					bool letzterZurueckkehrenderKnotenVorhanden = true;
					// A point lower along the bar direction than the last taken one means the path
					// runs backwards. The stretch is skipped up to where the path returns to the
					// last taken coordinate; if it never returns, the point stays unmarked and is
					// not taken.
					if (indLetztUnik != (Index)(-1) && vergleichskoord(curPtBool.P) < vergleichskoord(this[(int)indLetztUnik].P))//Kontrolle auf nächstbessere Alternative
					{
						Index naechsteBesserePositionAufAuSchnittstrecke = NaechsterAussenumrAbschnittDerRueckkehrtZumAusschnitt((Index)i, loecher, ref loecherNichtBetrachtet, vergleichskoord, indCuEnd, indLetztUnik);
						if (letzterZurueckkehrenderKnotenVorhanden = !naechsteBesserePositionAufAuSchnittstrecke.Ungueltig())
						{
							// The returning node is marked and becomes the new reference but is
							// not added to the piece; the loop's increment then moves past it.
							i = (int)naechsteBesserePositionAufAuSchnittstrecke;
							curPtBool = this[i];
						}
					}
					else
					{
						Auschnittssammlungspuffer.Add(curPtBool.P);
					}

					if (letzterZurueckkehrenderKnotenVorhanden)
					{
						curPtBool.Markiert = true;
						indLetztUnik = (Index)i;
					}
				}
			}
		}
		// The caller's previous cusp advances to this piece's cusp, where the next piece's walk
		// starts.
		iCuspVorher = (Index)iCuspStart;
		return Auschnittssammlungspuffer.Count <= 2 ? null : Auschnittssammlungspuffer.ToArray();//Rückgabe
	}

	private int NaehsteSchlitzstelleAmAussenumr(int exklusiverStartindex, List<(Index tindex, bool tVerwendet)> iSchlizPtsAmAussenumr_inventar, out Index inventarDabei)
	{
		// The first pass searches the range Grenzwerte builds from the start index and Count, and
		// the second pass, after wrapping, the range from -1 to the start. Within a pass the first
		// unused entry in inventory order is taken, which is not necessarily the nearest index.
		Grenzwerte<int> grenzWerte = new(exklusiverStartindex, Count);
		Func<int, bool> liegtZwischen = grenzWerte.UmSchliesst;
		bool nachdemUmbruch = false;
		while (true)
		{
			for (inventarDabei = new Index(0); inventarDabei < (Index)iSchlizPtsAmAussenumr_inventar.Count; inventarDabei = inventarDabei + 1)
			{
				(Index tindex, bool tVerwendet) = iSchlizPtsAmAussenumr_inventar[(int)inventarDabei];
				if (!tVerwendet && liegtZwischen((int)tindex))
				{
					iSchlizPtsAmAussenumr_inventar[(int)inventarDabei] = iSchlizPtsAmAussenumr_inventar[(int)inventarDabei].NeuerItem2(true);//als verwendet markieren
					return (int)tindex;
				}
			}

			if (nachdemUmbruch) break;

			//zweiter Loop-Durchlauf wird abhängig vom Bool veranlasst
			grenzWerte = new(-1, exklusiverStartindex);
			liegtZwischen = grenzWerte.UmSchliesst;
			nachdemUmbruch = true;
		}//(while (true))
		// No unused slit in either range: the method returns -1 and an invalid inventory position.
		inventarDabei = Index.DefaultUngueltig();
		return -1;//Erfolg nicht gegeben
	}

	/// <summary> <para>Wird gebraucht, damit im aktuellen Polygonzug nur der erreichbare Außenumriss gemessen werden kann.</para> 
	/// <para>Wird ein Punkt überrrtrtreen werden der im aktuellen Polyzug berücksichtigt wird ... nimm den Nächstbesseren oder nichts.</para> </summary>
	private Index NaechsterAussenumrAbschnittDerRueckkehrtZumAusschnitt(
		Index stand, 
		List<Polygon> loecher, 
		ref List<Polygon> loecherNichtBetrachtet, 
		Func<Punkt, double> stabrichtkoord, 
		int schleifencount, 
		Index letztHinzugefuegt
		)
	{
		// Bar coordinate of the last taken node; the skip ends where the path comes back to
		// exactly this value.
		double stabPosLetzter = stabrichtkoord(this[(int)letztHinzugefuegt].P);//Prüfung auf die nächste unkontrollierte Spanne auf der Homogenisierungsorientierung
		int i = (int)stand;
		Punkt_Bool curPtBool = this[i];
		Punkt_Bool vorherPtBool;
		// Marks and records the run of strictly decreasing bar coordinates starting at stand; the
		// do loop always takes stand itself.
		do
		{
			RueckkehrendeKnotenPuffer.Add((Index)i);
			curPtBool.Markiert = true;
			vorherPtBool = curPtBool;
			i++;
			curPtBool = this[i];
		}
		while (i < schleifencount && stabrichtkoord(vorherPtBool.P) > stabrichtkoord(curPtBool.P));

		// Holes touched by the skipped run are added to the caller's list of holes not considered,
		// then the index buffer is emptied for the next call.
		loecherNichtBetrachtet.AddRange(GetBetroffeneLoecher(RueckkehrendeKnotenPuffer, loecher));
		RueckkehrendeKnotenPuffer.Clear();

		// Further nodes are marked as skipped until one has exactly the saved coordinate. Example
		// with saved value 5 and bar coordinates 4, 3, 2, 3, 5 from stand: the first loop marks 4,
		// 3 and 2, this loop marks 3 and stops at 5, whose index is returned.
		while (i < schleifencount && stabrichtkoord((curPtBool = this[i]).P) != stabPosLetzter)
		{
			curPtBool.Markiert = true;
			i++;
		}	
		// Reaching schleifencount means the path never returned, reported as an invalid index.
		return i >= schleifencount ? Index.DefaultUngueltig() : (Index)i;
	}

	/// <summary> <para>Es werden alle bisher nicht markierten Knoten (=Knoten im Polygonausschnitt) des Außenumrisses ausgegeben.
	/// Kommentar 28.08.2023 18:54 : Es gibt keine Garantie, dass alle Knoten die zum Ausschnitt <b>gehören</b> hier auftreten werden.</para> </summary>
	internal Punkt[] AuschnittErzeugen(int iPolyStartPt, int iPolyEndPt, bool vorwarts)
	{
		Auschnittssammlungspuffer.Clear();
		// The start point is always taken, marked or not; the walk ends on reaching iPolyEndPt,
		// which is taken only if still unmarked.
		Auschnittssammlungspuffer.Add(this[iPolyStartPt].P);
		int ind = iPolyStartPt;
		do
		{
			ind = this.NextIndex(ind, vorwarts);
			Punkt_Bool knBool = this[ind];
			if (!knBool.Markiert)
			{
				Auschnittssammlungspuffer.Add(knBool.P);
				knBool.Markiert = true;
			}			
		}
		while (ind != iPolyEndPt && ind != iPolyEndPt);
		return Auschnittssammlungspuffer.ToArray();
	}
	
	internal void LetzterAuschnittHinzufuegen(List<Punkt[]> polygonausschnitte)
	{
		Auschnittssammlungspuffer.Clear();
		// Takes, in list order, every node that no earlier piece marked.
		foreach (Punkt_Bool knBool in this)
		{
			if (!knBool.Markiert)
			{
				Auschnittssammlungspuffer.Add(knBool.P);
				knBool.Markiert = true;
			}
		}
		// Leftovers of two points or fewer form no piece and are dropped.
		if (Auschnittssammlungspuffer.Count > 2) polygonausschnitte.Add(Auschnittssammlungspuffer.ToArray());
	}
	
	internal static int IndNextSchlitzAmAussenUmrNachCusp(int iCuspStart, List<short> iSchlizPtsAmAussenUmr)
	{
		// Returns the first value above iCuspStart in list order, which is the next slit only if
		// the list is ascending.
		foreach (short v in iSchlizPtsAmAussenUmr)
		{
			int vint = v;
			if (vint > iCuspStart) return vint;
		}
		return -1;// gibt kein primäres Neustarterindex in der vorgegebenen Richtung.
	}
	
	private Polygon Aussenumriss()
	{
		// Works on a copy of the list, so this path keeps all its nodes.
		Unikursalstreckenzug kopie = new Unikursalstreckenzug(this);
		for (int i = 0; i < kopie.Count; i++)
        {
            for (int j = i + 1; j < kopie.Count; j++)
            {
                // For each node, the first later node at the same position closes a round trip,
                // and a run starting at i, with a length Count_minTOmax derives from i and j, is
                // removed.
                if(kopie[j].P .Equals(kopie[i].P))
                {
                    kopie.RemoveRange(i, CollectionExts.Count_minTOmax(i, j));
                    break;
                }                      
            }
        }

		return new Polygon(kopie.SelectToArray(Punkt_Bool.PtSelektor), -1, default, false);
	}

	internal void InsertRange(Index ziel, Punkt_Bool[] knoten, Span<Index>indexe, ref List<(Index, bool)>indexdaten, ref List<Index>indexSchlizeAmGesUmr, 
		ref List<int> indsRsprung, ref List<int> iCuspStarts)
	{
		// Inserts the nodes, then lets UpdateIndexesUponInsertItems update each passed index
		// collection so its entries follow the shifted nodes.
		base.InsertRange((int)ziel, knoten);
		indexe.UpdateIndexesUponInsertItems(ziel, (Index)knoten.Length);
		indexdaten.AsSpan().UpdateIndexesUponInsertItems((int)ziel, knoten.Length);
		indexSchlizeAmGesUmr.UpdateIndexesUponInsertItems(ziel, knoten.Length);
		indsRsprung.UpdateIndexesUponInsertItems((int)ziel, knoten.Length);
		iCuspStarts.UpdateIndexesUponInsertItems((int)ziel, knoten.Length);
	}

	internal void InsertRange(Index ziel, Punkt_Bool[] knoten, Span<Index> indexe, Span<Indexfolge> indexfolgen, ref ListBis2<(Index, Extremum)> indexdaten, List<int> indexliste1, List<Index> indexliste2)
	{
		base.InsertRange((int)ziel, knoten);
		indexe.UpdateIndexesUponInsertItems(ziel, (Index)knoten.Length);
		indexfolgen.UpdateIndexesUponInsertItems(ziel, knoten.Length);
		indexdaten.AsSpan().UpdateIndexesUponInsertItems((int)ziel, knoten.Length);
		indexliste1.UpdateIndexesUponInsertItems((int)ziel, knoten.Length);
		indexliste2.UpdateIndexesUponInsertItems(ziel, knoten.Length);
	}

	internal void InsertRange(int index, List<Punkt_Bool>items, ref List<int> indexeZuUpdaten)
	{
		base.InsertRange(index, items);
		for (int i = 0; i < indexeZuUpdaten.Count; i++)
		{
			// Example: inserting 3 items at 5 turns a stored 7 into 10 and a stored 5 into 8, and
			// leaves 4 unchanged.
			if (indexeZuUpdaten[i] >= index) indexeZuUpdaten[i] += items.Count;
		}
	}

	internal void RemoveRange(int index, int count, ref List<Index> indexeZuUpdaten)
	{
		// Removes the nodes and lets UpdateIndexesUponRemoveItems adjust the caller's stored
		// indices for the removed range.
		base.RemoveRange(index, count);
		indexeZuUpdaten.AsIntList().UpdateIndexesUponRemoveItems(index, count);
	}
	internal void RemoveRange(int index, int count, ref List<int> indexeZuUpdaten)
	{
		base.RemoveRange(index, count);
		indexeZuUpdaten.UpdateIndexesUponRemoveItems(index, count);
	}

	internal void RemoveRange(int index, int count, ref List<List<int>> indexListenZuUpdaten)
	{
		base.RemoveRange(index, count);
		for (int i = 0; i < indexListenZuUpdaten.Count; i++) indexListenZuUpdaten[i].UpdateIndexesUponRemoveItems(index, count);
	}

	internal void RemoveRange(int startIndex, int count, ref List<Index> indexListenZuUpdaten, ref List<(Index, bool)> indexListenZuUpdatenTup)
	{
		base.RemoveRange(startIndex, count);
		indexListenZuUpdaten.AsIntList().UpdateIndexesUponRemoveItems(startIndex, count);
		indexListenZuUpdatenTup.UpdateIndexesUponRemoveItems((Index)startIndex, (Index)count);
	}

	internal unsafe static Unikursalstreckenzug ManageAussenumriss(bool stabrichtX, Punkt[] bfuAussenUmr, out double grenzKoordAussen, out delegate*<Punkt, double> querrichtKoord,
		out delegate*<Punkt, double> stabrichtKoord)
	{
		Unikursalstreckenzug au = new();

		Polygon bfuAussenUmrawrap = new(bfuAussenUmr, -1, default, false);//Polygon ZerlgungsOrient is unbestimmt. (Hier notwendig)
		// For an X bar direction, Y is the cross coordinate and X the bar coordinate: the outline
		// is reordered by NachUntenVerschiebenBis toward its leftmost point, and the limit is the
		// rightmost X. Otherwise the roles swap, using the lowest point and the topmost Y.
		if(stabrichtX)
		{
			querrichtKoord = &Punkt.YKoordSelektor;
			stabrichtKoord = &Punkt.XKoordSelektor;
			Punkte_.NachUntenVerschiebenBis(bfuAussenUmr, bfuAussenUmrawrap.IndexLinkesterPt(Bool3states.False), true);
			grenzKoordAussen = bfuAussenUmrawrap.RechtesterPt().X;
		}
		else
		{
			querrichtKoord = &Punkt.XKoordSelektor;
			stabrichtKoord = &Punkt.YKoordSelektor;
			Punkte_.NachUntenVerschiebenBis(bfuAussenUmr, bfuAussenUmrawrap.IndexUntersterPt(Bool3states.True), true);
			grenzKoordAussen = bfuAussenUmrawrap.ObersterPt().Y;
		}

		// All nodes start unmarked; slit points are marked later.
		au.AddRange(bfuAussenUmr.ToPunkt_Bool(false));
		return au;
	}

	internal static Span<Schlitzdaten> ManageLochloesungspuffer(bool stabrichtX, int iLage, List<Polygon> bfuNormalloecher, Span<Schlitzdaten> loecherschlitzPuffer)
	{
		Index ind = (Index)0;
		for (int i = 0; i < bfuNormalloecher.Count; i++)
		{
			Polygon curLoch = bfuNormalloecher[i];
			// Each hole's Id is set to its list position, which also becomes the owner index in
			// its slit data.
			curLoch.Id = i;
			// Holes without nodes get no entry, so the returned slice can be shorter than the
			// list; the buffer must hold one slot per non-empty hole.
			if (curLoch.Knoten.Length >= 1)
			{
				// The slit starts at the rightmost point for an X bar direction, otherwise at the
				// topmost point; after the reorder it is read as element 0, while pntInd keeps the
				// index it had before.
				int pntInd = stabrichtX ? curLoch.IndexRechtersterPt(Bool3states.False) : curLoch.IndexObersterPt(Bool3states.True);
				Punkte_.NachUntenVerschiebenBis(curLoch.Knoten, pntInd, true);
				loecherschlitzPuffer[(int)ind] = new(i, in curLoch.Knoten[0], (Index)pntInd);
				ind = (Index)((int)ind + 1);
			}
		}
		Span<Schlitzdaten> spanSchlitz = loecherschlitzPuffer.Slice(0, ind.Wert);
		// Sorted ascending by the slit point's X or Y coordinate, matching the bar direction.
		spanSchlitz.Sort(stabrichtX ? (Comparison<Schlitzdaten>)Schlitzdaten.XComparison : (Comparison<Schlitzdaten>)Schlitzdaten.YComparison);
		return spanSchlitz;
	}

	private List<Index> SchlitzknotenSammelnUndZuruecksetzen()
	{
		List<Index> innerUnikursalSchlitzSammlung_inventar = new();
		// Indices come out in ascending order and every marker is cleared, so the path is ready
		// for new marking.
		for (int u = 0; u < Count; u++)
		{
			Punkt_Bool knBuInputy = this[u];
			if (knBuInputy.Markiert)
			{
				innerUnikursalSchlitzSammlung_inventar.Add((Index)u);
				knBuInputy.Markiert = false;
			}
		}
		return innerUnikursalSchlitzSammlung_inventar;
	}

	/// <summary>
	/// <para>Zu prüfende Bedingung. (Rand)Schlitze, dessen Knoten den Außenumriss berühren und keine Schnittpunkte sind (iSchlizPtsAmAussenumr_inventar), werden eingetragen.</para>
	/// </summary>
	private List<Index> SchlitzeAmAussenumrAussortieren(Span<Linie> aussenkanten, bool aussenIsRect, Rechteck aussenrahmen, List<Index>schlitze, out List<(Index schlitz, bool schlitz_Beruehrt2Besitzer)> aussenumrSchlitzenzustand, 
		out List<Punkt> aussenumrSchlitzstellen)
	{
		List<Index> schlitzeAusAU_eingang = new();

		aussenumrSchlitzenzustand = new();
		aussenumrSchlitzstellen = new();
		foreach (Index schlitz in schlitze)
		{
			Punkt schlitzpt = this[(int)schlitz].P;
			// A slit point already recorded counts as on the outer outline even without the edge
			// test, which uses tolerance 1. Outer slits get state false in a list parallel to
			// aussenumrSchlitzstellen; the rest are returned.
			if (aussenumrSchlitzstellen.Contains(schlitzpt) || schlitzpt.IsAm(aussenkanten, aussenIsRect, in aussenrahmen, 1))
			{
				//Schlitze, dessen Knoten den Außenumriss berühren
				aussenumrSchlitzstellen.Add(schlitzpt);
				aussenumrSchlitzenzustand.Add((schlitz, false));
				continue;
			}
			schlitzeAusAU_eingang.Add(schlitz);
		}

		return schlitzeAusAU_eingang;
	}

	internal static void SchlitzeAmAussenumrNachStabrichtungOrdnen(List<(Index, bool)> iSchlitzeAmAussenUmr, List<Punkt> schlitzPtsAmAussenUmr, bool stabrichtX)
	{
		Index niedrigsterWertA = Polygon.Extrempunkt(schlitzPtsAmAussenUmr.AsSpan(), Extremum.Min, stabrichtX ? Hauptrichtung.ETA : Hauptrichtung.XSI, Extremum.Max);
		schlitzPtsAmAussenUmr.ShiftDownTill((int)niedrigsterWertA);//Beinhaltet also ganz stabrichtungsorientiert von links bis rechts sortierte Punktreihenfolge.
		iSchlitzeAmAussenUmr.ShiftDownTill((int)niedrigsterWertA);//iSchlitzeAmAussenUmr muss parallel zu schlitzPtsAmAussenUmr bleiben.
	}


	internal static Index StartindexAmAussenumr(Polygon aussenUmr, bool stabrichtX, double gleichheitstoleranz)
	{
		// Y bar direction: of the lowest edge's two endpoints, the one with larger X; X bar
		// direction: of the leftmost edge's endpoints, the one with smaller Y. Example: a lowest
		// edge from (0,0) to (4,0) gives the index of (4,0).
		if(!stabrichtX)
		{
			Span<Index> untersteKanteIndex = aussenUmr.UntersteKante(gleichheitstoleranz, Bool3states.False);
			Index i0Y = untersteKanteIndex[0];
			Index i1Y = untersteKanteIndex[1];
			return aussenUmr.Knoten[(int)i0Y].X > aussenUmr.Knoten[(int)i1Y].X ? i0Y : i1Y;
		}
		else
		{
			Span<Index> linkeKanteIndex = aussenUmr.LinkesteKante(gleichheitstoleranz, Bool3states.True);
			Index i0X = linkeKanteIndex[0];
			Index i1X = linkeKanteIndex[1];
			return aussenUmr.Knoten[(int)i0X].Y < aussenUmr.Knoten[(int)i1X].Y ? i0X : i1X;
		}
	}

	private RemoveCollItemWrapper<Punkt> AlsEntfernwrapperKopieren(Span<Punkt> kopie, Span<int> _1inlinePointer)
	{
		// kopie must hold at least Count points; the positions are copied into it and then wrapped
		// for removal.
		this.Select(Punkt_Bool.PtSelektor, ref kopie);
		return new RemoveCollItemWrapper<Punkt>(kopie, _1inlinePointer);
	}
}
