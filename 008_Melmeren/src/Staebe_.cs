/*
 * Extension methods over reinforcing rods. They compute volumes and masses, look up and assign
 * position numbers, and test band offsets near rod ends. They also pick a dominant
 * diameter-and-spacing pair, split rods into groups of even spacing, and move or mirror rod
 * coordinates. IStab volumes use d²·L·π/4, with L taken either from Laenge() or from the stored
 * Laengenpuffer, and totals pass through Rundstahlmasz.MasseKg to become masses. SetPositionen
 * builds a position table with Stabposition.Generieren when none is passed, then hands it to every
 * rod. Several methods change their input in place: SetzePlatzierung,
 * LaengsUrsprungsseiteWechseln, MassenNeuberechnen, both EinheitenUmrechnen overloads, and the
 * sorting steps in Grundbew and Gruppen_.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;

#pragma warning disable IDE0057 // Bereich verwenden
namespace Melmeren;

public static partial class Staebe_
{
	#region 0. Stäbe allgemein
	/// <summary>
	/// Takes the length from Laenge(), while MasseKg_Buffer below reads Laengenpuffer, so the two
	/// give different results whenever those two values differ.
	/// </summary>
	public static double MasseKg(this IStab stab) => Rundstahlmasz.MasseKg(stab.Dmsr, stab.Laenge());
	/// <param name="stab">Sein <see cref="IStab.Laengenpuffer"/>-Wert gibt die zu verwendende Stablänge an.</param>
	public static double MasseKg_Buffer(this IStab stab) => Rundstahlmasz.MasseKg(stab.Dmsr, stab.Laengenpuffer);
	/// <summary>
	/// Cylinder volume d²·L·π/4 with the Laengenpuffer length. Example: d = 10 and L = 1000 give
	/// 100·1000·0.7854 ≈ 78 540.
	/// </summary>
	public static double Volumen_Buffer(this IStab stab) => stab.DmsrquadratMalLaenge_Buffer() * (Math.PI / 4.0);
	public static double Volumen(this IStab stab) => stab.DmsrQuadratMalLaenge() * (Math.PI / 4.0);
	/// <summary>
	/// Shared by the volume helpers; the constant π/4 is applied by the caller, so this returns
	/// only d²·L.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static double DmsrquadratMalLaenge_Buffer(this IStab stab) => stab.Dmsr * stab.Dmsr * stab.Laengenpuffer;
	public static double DmsrQuadratMalLaenge(this IStab stab) => stab.Dmsr * stab.Dmsr * stab.Laenge();

	/// <summary>
	/// Returns the Nr of the first position whose diameter is exactly dmsr and whose length matches
	/// laenge within laengenGR, or -1 if none does. Both paths scan in span order, so the earliest
	/// match wins whichever path finds it.
	/// </summary>
	public static int PositionNrVon(this Span<Stabposition> positionen, float dmsr, double laenge, in CircaGleichheit<double, double> laengenGR)
	{
		int i = 0;
		// The vector path runs only with 256-bit hardware support and at least 16 entries; shorter
		// spans go straight to the scalar loop.
		if (Vector256.IsHardwareAccelerated && positionen.Length > 15)
		{
			var laenge256 = Vector256.Create(laenge);
			var laengenTol256 = Vector256.Create(laengenGR.Toleranz);
			//[ use scalar approach for remainder ]
			for (; i + 4 < positionen.Length;)
			{
				// The four post-increments move i past the block, so the scalar loop below resumes
				// right after the last block. Because the condition is i + 4 < Length, the final
				// four entries always fall to the scalar loop: with 16 entries, blocks start at 0,
				// 4 and 8, and 12..15 are scanned one by one.
				ref var w = ref positionen[i++];
				ref var x = ref positionen[i++];
				ref var y = ref positionen[i++];
				ref var z = ref positionen[i++];

				// Cheap prefilter. It asks only whether any of the four diameters equals dmsr and
				// whether any of the four lengths is near laenge, without tying the two to the
				// same entry.
				if (Vector128.EqualsAny(Vector128.Create(w.Dmsr, x.Dmsr, y.Dmsr, z.Dmsr), Vector128.Create(dmsr))
					&& SIMD.AnyEqualsApprox(laenge256, Vector256.Create(w.Laenge, x.Laenge, y.Laenge, z.Laenge), default(Nichts), laengenTol256))
				{
					// The prefilter can pass when one entry matches the diameter and a different
					// one matches the length, so each entry is rechecked for both conditions. If
					// none passes, the loop simply continues with the next block.
					if (w.Dmsr == dmsr && laengenGR.Equals(w.Laenge, laenge))
						return w.Nr;
					else if (x.Dmsr == dmsr && laengenGR.Equals(x.Laenge, laenge))
						return x.Nr;
					else if (y.Dmsr == dmsr && laengenGR.Equals(y.Laenge, laenge))
						return y.Nr;
					else if (z.Dmsr == dmsr && laengenGR.Equals(z.Laenge, laenge))
						return z.Nr;
				}
			}
		}
		//[scalar approach für das Remainder]
		for (int j = i; j < positionen.Length; j++)
		{
			ref var stabPos = ref positionen[j];
			if (dmsr == stabPos.Dmsr && laengenGR.Equals(laenge, stabPos.Laenge))
				return stabPos.Nr;
		}
		// -1 is the not-found signal, including for an empty span.
		return -1;
	}
	/// <summary>
	/// Looks the rod up by its Laengenpuffer, not by Laenge().
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int PositionNrVom(this Span<Stabposition> positionen, IStab stab, in CircaGleichheit<double, double> laengenGR) => PositionNrVon(positionen, stab.Dmsr, stab.Laengenpuffer, laengenGR);

	/// <summary>
	/// The List and array overloads only forward to the span version with start number 1.
	/// </summary>
	public static void SetPositionen<T>(this List<T> staebe, in CircaGleichheit<double, double> laengenGR, Span<Stabposition> positionen = default) where T : IStab => staebe.AsSpan().SetPositionen(laengenGR, positionen);
	public static void SetPositionen<T>(this T[] staebe, in CircaGleichheit<double, double> laengenGR, Span<Stabposition> positionen = default) where T : IStab => staebe.AsSpan().SetPositionen(laengenGR, positionen);
	/// <summary>
	/// Without a supplied table, positions are generated from these same rods, numbered from
	/// startpositionsnrBeiNeuemGenerieren. Each rod then receives the table through
	/// SetzePositionsnummer.
	/// </summary>
	public static void SetPositionen<T>(this Span<T> staebe, in CircaGleichheit<double, double> laengenGR, Span<Stabposition> positionen = default, int startpositionsnrBeiNeuemGenerieren = 1) where T : IStab
	{
		if (positionen.IsNullOrEmpty())
			positionen = Stabposition.Generieren(staebe.AsReadOnly(), laengenGR, out _, startpositionsnrBeiNeuemGenerieren).AsSpan();
		for (int i = 0; i < staebe.Length; i++)
			staebe[i].SetzePositionsnummer(positionen, laengenGR);
	}
	/// <summary>
	/// Each element is replaced through the ref loop variable with its converted copy, so the
	/// caller's span itself is updated.
	/// </summary>
	public static void EinheitenUmrechnen(this Span<Stabposition> positionen, MehrpraezisionsZahl<double, float> faktor)
	{
		foreach (ref var pos in positionen)
			pos = pos.EinheitenUmgerechnet(faktor);
	}

	/// <param name="massenpuffer">Falls angegeben und mindestens so lang wie die Anzahl der bestehenden Gruppen, wird er für die Ausgabe verwendet; andernfalls wird ein neuer Puffer angelegt.</param>
	/// <returns>Wird von der Länge her immer zumindest die Anzahl der Gruppen im übergebenen Listenbehälter haben. Wenn das Argument für <paramref name="massenpuffer"/> Längentechnisch hierzu ausreichend effizient ist, gehört es zur Ausgabe, ist also bereits in dieser enthalten.</returns>
	public static Span<double> Gruppenmassen<T>(this IList<IList<T>> gruppen, out double gesamtmasse, Span<double> massenpuffer = default) where T : IStab
	{
		// The buffer is reused only if it already holds one slot per group; otherwise a fresh
		// array is made and the passed buffer is left untouched. With zero groups any buffer
		// qualifies and an empty slice is returned with a total of 0.
		if (massenpuffer.Length < gruppen.Count)
			massenpuffer = new double[gruppen.Count];
		gesamtmasse = 0;
		Index z = 0;
		foreach (var gruppe in gruppen)
		{
			// Each group's mass comes from Gesamtmasse over Laenge() lengths, not over
			// Laengenpuffer.
			var masse = Gesamtmasse<T>(gruppe.ArrayOrListAsSpan());
			massenpuffer[z++] = masse;
			gesamtmasse += masse;
		}
		// The result is the first gruppen.Count slots of the buffer. Example: three groups of 2.5,
		// 4 and 1.5 kg written into a buffer of length 5 return a 3-element view [2.5, 4, 1.5] of
		// that same buffer, with gesamtmasse 8.
		return massenpuffer[..z.Wert];
	}
	/// <summary>
	/// Converts the summed volume to a mass in one call, rather than adding up per-rod masses.
	/// </summary>
	public static double Gesamtmasse<T>(this Span<T> staebe) where T : IStab => Rundstahlmasz.MasseKg(staebe.Gesamtvolumen());
	/// <summary>
	/// The _Laengenpuffer overloads differ from Gesamtmasse only in reading Laengenpuffer instead
	/// of Laenge().
	/// </summary>
	internal static double Gesamtmasse_Laengenpuffer<T>(this List<T> staebe) where T : IStab => Rundstahlmasz.MasseKg(staebe.Gesamtvolumen_Laengenpuffer());
	internal static double Gesamtmasse_Laengenpuffer<T>(this T[] staebe) where T : IStab => Rundstahlmasz.MasseKg(staebe.AsSpan().Gesamtvolumen_Laengenpuffer());
	internal static double Gesamtmasse_Laengenpuffer<T>(this Span<T> staebe) where T : IStab => Rundstahlmasz.MasseKg(staebe.Gesamtvolumen_Laengenpuffer());

	/// <summary>
	/// Sums d²·L over all rods and multiplies by π/4 once at the end; an empty span gives 0.
	/// </summary>
	public static double Gesamtvolumen<T>(this Span<T> staebe) where T : IStab
	{
		var davor = 0d;
		for (int i = 0; i < staebe.Length; i++)
		{
			var st = staebe[i];
			davor += st.Dmsr * st.Dmsr * st.Laenge();
		}
		return davor * (Math.PI / 4d);
	}
	internal static double Gesamtvolumen_Laengenpuffer<T>(this List<T> staebe) where T : IStab => staebe.AsSpan().Gesamtvolumen_Laengenpuffer();
	internal static double Gesamtvolumen_Laengenpuffer<T>(this Span<T> staebe) where T : IStab
	{
		var davor = 0d;
		for (int i = 0; i < staebe.Length; i++)
		{
			var st = staebe[i];
			davor += st.Dmsr * st.Dmsr * st.Laengenpuffer;
		}
		return davor * (Math.PI / 4d);
	}
	/// <summary>
	/// Total cross-section area in float: Σd² · π/4. Example: diameters 10 and 12 give (100 +
	/// 144)·0.7854 ≈ 191.6.
	/// </summary>
	public static float Gesamtquerschnitte<T>(this Span<T> staebe) where T : IStab
	{
		var davor = 0f;
		for (int i = 0; i < staebe.Length; i++)
		{
			var st = staebe[i];
			davor += st.Dmsr * st.Dmsr;
		}
		return davor * ((float)Math.PI / 4f);
	}
	#endregion
	#region 1. Linien
	/// <summary>
	/// Writes each rod's Id into puffer through the OrthoLinie.IdSelektor projection, then lets
	/// MoveDistinctsForward gather the distinct values. The span it reports is what is returned.
	/// </summary>
	internal static Span<int> DistinkteIds(this ReadOnlySpan<OrthoStab> staebe, [InlineInstanceExpected] Span<int> puffer)
	{
		staebe.Select(OrthoLinie.IdSelektor<OrthoStab>, ref puffer);
		puffer.MoveDistinctsForward(out var distinkte);
		return distinkte;
	}
	#endregion
	#region 2. (Ortho-)Bänder
	/// <summary>
	/// Checks both rod ends, and stops at the start end if that one fails. The start end uses the
	/// overhang given for the first band. The far end's overhang comes from
	/// BamTeppich.UeberstandAmAnderenEnde, using that overhang, the number of bands on the rod and
	/// Laengenpuffer.
	/// </summary>
	internal static bool BandoffsetVomEndeOK(this OrthoStab stab, double stabsueberstandAnErstemBand, Span<OrthoBand> teppichbaender, Indexoffset baenderAmStab, string bandstatusKombi, double mindestoffsetVomEnde = 30)
		=> BandoffsetAmBandOK(teppichbaender, stab, (Ablaufgrenze.Start, stabsueberstandAnErstemBand), baenderAmStab, bandstatusKombi, mindestoffsetVomEnde)
		&& BandoffsetAmBandOK(teppichbaender, stab, (Ablaufgrenze.Ende, BamTeppich.UeberstandAmAnderenEnde(stabsueberstandAnErstemBand, baenderAmStab.Count, stab.Laengenpuffer)), baenderAmStab, bandstatusKombi, mindestoffsetVomEnde);

	/// <summary>
	/// First the rod's own overhang must reach the minimum. Then the band just outside the rod's
	/// band range is examined: the one before Start for the start end, the one at Danach for the
	/// far end. If that band qualifies and band and rod each reach across the other's cross
	/// coordinate, the gap left to it (Bandabstand minus the overhang) must also reach the minimum.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool BandoffsetAmBandOK(Span<OrthoBand> allBands, OrthoStab stab, (Ablaufgrenze position, double stabsueberstandAmBand) stabsueberstandAmBand, Indexoffset baenderAmStab, string bandstatusKombi, double mindestoffsetVomEnde)
	{
		if (!OffsetVomEndeAusreichend(stabsueberstandAmBand.stabsueberstandAmBand, mindestoffsetVomEnde))
			return false;
		Index bandIndex = stabsueberstandAmBand.position == Ablaufgrenze.Start ? baenderAmStab.Start - 1 : baenderAmStab.Danach;
		OrthoBand band;
		// The && chain assigns band only after AufOffsetVomStabendePruefenBeim returns true, so
		// allBands is read at bandIndex only in that case.
		var gegenseitigEingeschlossen = BandExts.AufOffsetVomStabendePruefenBeim(allBands, bandIndex, bandstatusKombi)
			&& (band = allBands[(int)bandIndex]).Axis.LaengsMiteinschliesst(stab.Quer)
			&& stab.LaengsMiteinschliesst(band.Axis.Quer);
		// Example: with a minimum of 30 and an overhang of 45, the first test passes. If a
		// neighbouring band is enclosed and Bandabstand were 70, the remaining 25 falls short and
		// the check fails.
		return !gegenseitigEingeschlossen || OffsetVomEndeAusreichend(BamTeppich.Bandabstand - stabsueberstandAmBand.stabsueberstandAmBand, mindestoffsetVomEnde);
	}

	/// <summary>
	/// Adds a slack of 0.1 plus 0.0005f (about 0.0005 once widened to double) before comparing.
	/// Example: 29.9 + 0.1005 ≥ 30 passes, while 29.89 gives 29.9905 and fails.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool OffsetVomEndeAusreichend(double bandoffsetVomStabende, double mindestoffsetVomEnde) => bandoffsetVomStabende + 0.1 + 0.0005f >= mindestoffsetVomEnde;

	/// <summary>
	/// Returns the chosen group's diameter key with its derived spacing, and the Id of that group's
	/// first member; empty input returns defaultWert with id -1. When bereitsNachQuerSortiert is
	/// false, the caller's span is sorted by Quer in place.
	/// </summary>
	public static unsafe Flaechenbew Grundbew(this Span<OrthoStab> staebe, out int idGrundbewMitglied, bool bereitsNachQuerSortiert = false, Flaechenbew defaultWert = default)
	{
		idGrundbewMitglied = -1;
		if (staebe.IsNullOrEmpty())
			return defaultWert;
		// die diversen Verfahrensspezifischen .OrderByThenBy(...) ... raus, falls bereits eine nach Abstandsbereich gruppierte Eingabe vorliegt:
		if (!bereitsNachQuerSortiert)
			staebe.Sort(OrthoLinie.QuerComparison);
		// The groups are keyed by diameter (DmsrSelektor), then ordered by member count, so the
		// pass below begins with the group at the front of that order.
		var gruppenNachStababstand = staebe.GroupBy_(IStabdurchmesser.DmsrSelektor).AsSpan();
		gruppenNachStababstand.SortBy(Gruppierung<float, OrthoStab>.CountSelektor, true);
		Index i = 0;
		var gruppe1 = gruppenNachStababstand[i];
		// The starting candidate is the rounded Quer gap between the first two members of that
		// group, or 0 if it has only one member.
		var potenziellerGrundbew = gruppe1.Mitglieder.Count > 1 ? (gruppe1.Mitglieder[1].Quer - gruppe1.Mitglieder[0].Quer).AbstandRunden() : 0;
		var toleranz = BamTeppich.Stababstandpruefungsdaten().AngewendeteToleranz;
		// This list is never cleared, so the mode taken in a later pass also counts spacings
		// collected from earlier groups.
		List<double> stababstandsvarianten = [];
		for (int durchgang = 0; durchgang < gruppenNachStababstand.Length && !i.Ungueltig(gruppenNachStababstand.Length); durchgang++)
		{
			var iPlus1 = (int)(i + 1);
			double neuerMofid;
			// When the next groups have the same member count, the one with the widest
			// longitudinal extent (largest Laengsmax minus smallest Laengsmin) replaces gruppe1
			// for this pass.
			if (gruppenNachStababstand.Length > iPlus1 && gruppe1.Mitglieder.Count == gruppenNachStababstand[iPlus1].Mitglieder.Count)
			{
				var breite1 = Math.Abs(gruppe1.Mitglieder.MaxBy(OrthoLinie.LaengsmaxSelektor<OrthoStab>).Laengsmax - gruppe1.Mitglieder.MinBy(OrthoLinie.LaengsminSelektor<OrthoStab>).Laengsmin);
				for (int j = iPlus1; j < gruppenNachStababstand.Length && gruppenNachStababstand[j].Mitglieder.Count == gruppe1.Mitglieder.Count; j++)
				{
					var breite = Math.Abs(gruppenNachStababstand[j].Mitglieder.MaxBy(OrthoLinie.LaengsmaxSelektor<OrthoStab>).Laengsmax - gruppenNachStababstand[j].Mitglieder.MinBy(OrthoLinie.LaengsminSelektor<OrthoStab>).Laengsmin);
					if (breite > breite1)
					{
						Indexe_.Neusetzen(ref i, ref gruppe1, gruppenNachStababstand, (Index)j, default);
						breite1 = breite;
					}
				}
			}
			StababstaendeSammeln(gruppe1, stababstandsvarianten, toleranz);
			//H8.1.3. Den/die (hoffentlich) _1_ häufigste(n) Wert(e):
			var iden = stababstandsvarianten.Modus();
			neuerMofid = iden.Item1;
			// The mode is accepted if it occurs more than once, or if the current candidate is
			// about zero and the mode is not. Example: collected spacings 150, 150, 150 give mode
			// 150 with count 3, which is accepted at once. Otherwise the next group is tried.
			if (iden.Item2 > 1 || (potenziellerGrundbew.EqualsApprox(0, toleranz) && !neuerMofid.EqualsApprox(0, toleranz)))
			{
				potenziellerGrundbew = neuerMofid;
				break;
			}
			//Andernfalls die nächste Gruppe prüfen _bis_ Abbruch:
			Indexe_.Neusetzen(ref i, ref gruppe1, gruppenNachStababstand, i + 1, default);
		}
		// If every group was tried without acceptance, the index has run past the end and falls
		// back to the last group. In that case the spacing is whatever candidate was held last.
		if (i.Ungueltig(gruppenNachStababstand.Length))
			Indexe_.Neusetzen(ref i, ref gruppe1, gruppenNachStababstand, (Index)gruppenNachStababstand.LastIndex(), default);
		idGrundbewMitglied = gruppe1.Mitglieder[0].Id;
		return new(gruppe1.Key, potenziellerGrundbew);
	}
	[Obsolete]
	internal static List<List<OrthoStab>> Gruppen_(this List<OrthoStab> staebe, bool bereitsInQuerSortiert = true, (bool mitLaengsRundung, byte nkommast) rundungMasznahme = default)
	{
		// Rounding changes the caller's rods before any grouping is done.
		if (rundungMasznahme.mitLaengsRundung)
			Linien_.LaengsRunden(staebe, rundungMasznahme.nkommast);

		var rtLst = new List<List<OrthoStab>>();
		if (staebe.Count == 0)
			return rtLst;
		if (!bereitsInQuerSortiert)
			staebe = staebe.OrderBy(static e => e.Quer).ThenBy(static e => e.Laengsmin).ToList();
		else
			SortThenByLaengsAfterSortByQuer(staebe, true);
		// LINQ GroupBy keeps first-seen order and source order inside each group. So after
		// bucketing by Laengenpuffer, then Laengsmin, then Dmsr, each bucket is still in Quer
		// order.
		var dLst1 = staebe.GroupBy(static i => i.Laengenpuffer).ToList();
		for (int j = 0; j < dLst1.Count; j++)
			foreach (var f1e in dLst1[j].GroupBy(static i => i.Laengsmin))
				foreach (var dia in f1e.GroupBy(static i => i.Dmsr))
					rtLst.Add(dia.ToList());
		List<List<OrthoStab>> lostab;
		List<int> indexe;
		List<Tuple<int, OrthoStab>> endliste;
		static void SortThenByLaengsAfterSortByQuer(List<OrthoStab> staebeInQuerSortiert, bool min)
		{
			var gleichheitErmittler = OrthoLinie.GleichheitErmittlerFuerSortByLaengs(min);
			for (int i = 0; i < staebeInQuerSortiert.Count; i++)
			{
				var ersterMitWert = i;
				while (++i < staebeInQuerSortiert.Count)
					if (!ReferenceEquals(staebeInQuerSortiert[i], staebeInQuerSortiert[ersterMitWert]))
						break;
				// i is stepped back to the run's last member so that the outer i++ starts the next
				// run. The sort is skipped for single-member runs.
				var anzLetzteI = CollectionExts.Count_minTOmax(ersterMitWert, --i);
				if (anzLetzteI > 1) //Die Sortierung ist bei 1 Element tatsächlich lohnfrei.
					staebeInQuerSortiert.Sort(ersterMitWert, anzLetzteI, gleichheitErmittler);
			}
		}
		lostab = [];
		indexe = [];
		endliste = [];
		for (int i = 0; i < rtLst.Count; i++)
		{
			// Singletons, and pairs that do not overlap, become candidates for the regrouping
			// below. A pair that does overlap stays as its own bucket.
			if (rtLst[i].Count == 1)
				endliste.Add(Tuple.Create(i, rtLst[i][0]));
			else if (rtLst[i].Count == 2)
			{
				if (rtLst[i][0].NichtUebergreift(rtLst[i][1]))
				{
					endliste.Add(Tuple.Create(i, rtLst[i][0]));
					endliste.Add(Tuple.Create(i, rtLst[i][1]));
				}
			}
			else
			{
				// Buckets of three or more are cut wherever two neighbours do not overlap or the
				// rounded Quer gap changes. Every finished run goes into lostab, and the bucket
				// index goes into indexe so the original bucket can later be replaced.
				var f = true;
				var schritt4 = true;
				var rand = 0;
				var indxLetztZwsp = 0;
				var sstand = (rtLst[i][1].Quer - rtLst[i][0].Quer).AbstandRunden();
				rand = 2;
				do
				{
					if (rand > rtLst[i].Count - 1)
					{
						if (indxLetztZwsp > -1 && indxLetztZwsp < rtLst[i].Count)
						{
							f = false;
							lostab.Add(rtLst[i].GetRange(indxLetztZwsp, CollectionExts.Count_minTOmax(indxLetztZwsp, rtLst[i].Count - 1)));
							indexe.Add(i);
						}

						break;
					}
					// Example: Quer values 0, 100, 200, 350, 450, all overlapping, start with
					// sstand 100. At rand 3 the gap of 150 differs, so run 0..2 is closed and
					// sstand becomes 100 for 350 → 450. At rand 4 the last element is reached and
					// run 3..4 is closed.
					if (rtLst[i][rand - 1].NichtUebergreift(rtLst[i][rand]))
					{
						indexe.Add(i);
						lostab.Add(rtLst[i].GetRange(indxLetztZwsp, CollectionExts.Count_minTOmax(indxLetztZwsp, rand - 1)));
						indxLetztZwsp = rand;
						rand++;
						if (rand <= rtLst[i].Count - 1)
							sstand = (rtLst[i][rand].Quer - rtLst[i][rand - 1].Quer).AbstandRunden();
					}
					else if ((rtLst[i][rand].Quer - rtLst[i][rand - 1].Quer).AbstandRunden() != sstand)
					{
						// f only stops the bucket index from being added twice here; other
						// branches may still add duplicates, which Distinct_ removes later.
						if (f) //nur bei noch nicht geschehenen anderen einzeln-einfügen.
							indexe.Add(i);
						f = false;
						lostab.Add(rtLst[i].GetRange(indxLetztZwsp, CollectionExts.Count_minTOmax(indxLetztZwsp, rand - 1)));

						indxLetztZwsp = rand;
						rand++;
						if (rand <= rtLst[i].Count - 1)
							sstand = (rtLst[i][rand].Quer - rtLst[i][rand - 1].Quer).AbstandRunden();
					}
					else if (rand == rtLst[i].Count - 1)
					{
						schritt4 = false;
						if (indxLetztZwsp > -1 && indxLetztZwsp < rtLst[i].Count)
						{
							f = false;
							lostab.Add(rtLst[i].GetRange(indxLetztZwsp, CollectionExts.Count_minTOmax(indxLetztZwsp, rtLst[i].Count - 1)));
							indexe.Add(i);
						}
					}
					else
						rand++;
				} while (schritt4);
			}
		}
		// With a single candidate nothing is regrouped, and its original bucket stays in the
		// result. Candidates are grouped by diameter and keep their endliste order.
		if (endliste.Count > 1)
			foreach (var e2e in endliste.GroupBy(static e => e.Item2.Dmsr))
			{
				var staebeInJ = e2e.ToList();
				List<OrthoStab>? randliste = null;
				var schritt4 = true;
				var rand = 0;
				var indxLetztZwsp = 0;
				double sstand = 0;
				if (staebeInJ.Count == 1)
				{
					indexe.AddRange(staebeInJ.Select(static i => i.Item1));
					randliste = [];
					randliste.AddRange(staebeInJ.Select(static i => i.Item2));
					lostab.Add(randliste);
				}
				else
				{
					sstand = (staebeInJ[1].Item2.Quer - staebeInJ[0].Item2.Quer).AbstandRunden();
					// selb and selbMax are the signed angles between the Pmin points and between
					// the Pmax points of the first two rods. A run continues only while later
					// neighbours repeat both angles exactly.
					var selb = staebeInJ[0].Item2.Pmin().Vorzbehafteter_0bisPI_WinkelZu(staebeInJ[1].Item2.Pmin());
					var selbMax = staebeInJ[0].Item2.Pmax().Vorzbehafteter_0bisPI_WinkelZu(staebeInJ[1].Item2.Pmax());
					rand = 2;
					randliste = [];
					bool isBereitGeleert = false;
					do
					{
						// A zero gap means two rods share the same Quer; each is emitted as a
						// group of its own before the scan moves on.
						if (sstand == 0)
						{
							for (int k = 0; k < 2; k++)
							{
								var einervalt = staebeInJ.GetRange(indxLetztZwsp + k, 1);
								indexe.AddRange(einervalt.Select(static i => i.Item1));
								lostab.Add([.. einervalt.Select(static i => i.Item2)]);
							}

							if (rand > staebeInJ.Count - 1)
								break;
							else
							{
								isBereitGeleert = true;
								if (rand == 2)
								{
									indxLetztZwsp = rand;
									rand++;
								}
								else
								{
									indxLetztZwsp = rand + 1;
									rand += 2;
								}
								if (indxLetztZwsp >= staebeInJ.Count)
									break;
								else if (rand == staebeInJ.Count || indxLetztZwsp == staebeInJ.Count - 1)
								{
									var einerklrt = staebeInJ.GetRange(indxLetztZwsp, 1);
									indexe.AddRange(einerklrt.Select(static i => i.Item1));
									lostab.Add([.. einerklrt.Select(static i => i.Item2)]);
									break;
								}
								sstand = (staebeInJ[rand].Item2.Quer - staebeInJ[rand - 1].Item2.Quer).AbstandRunden();
							}
						}
						else
						{
							if (rand > staebeInJ.Count - 1)
							{
								var gestl = staebeInJ.GetRange(indxLetztZwsp, CollectionExts.Count_minTOmax(indxLetztZwsp, rand - 1));
								indexe.AddRange(gestl.Select(static e => e.Item1));
								lostab.Add([.. gestl.Select(static i => i.Item2)]);
								break;
							}
							// A neighbour that does not overlap closes off the previous rod as a
							// group of one.
							if (staebeInJ[rand - 1].Item2.NichtUebergreift(staebeInJ[rand].Item2))
							{
								indexe.Add(staebeInJ[rand - 1].Item1);
								lostab.Add([staebeInJ[rand - 1].Item2]);
								indxLetztZwsp = rand;
								rand++;
							}
							else
							{
								var ssent = (staebeInJ[rand].Item2.Quer - staebeInJ[rand - 1].Item2.Quer).AbstandRunden();
								if (ssent != sstand)
								{
									var einersaft = staebeInJ.GetRange(indxLetztZwsp, CollectionExts.Count_minTOmax(indxLetztZwsp, rand - 1));
									indexe.AddRange(einersaft.Select(static e => e.Item1));
									lostab.Add([.. einersaft.Select(static i => i.Item2)]);

									indxLetztZwsp = rand;
									rand++;

									if (rand == staebeInJ.Count)
									{
										indexe.Add(staebeInJ[rand - 1].Item1);
										randliste = [staebeInJ[rand - 1].Item2];
										lostab.Add(randliste);
										break;
									}

									sstand = (staebeInJ[rand].Item2.Quer - staebeInJ[rand - 1].Item2.Quer).AbstandRunden();
									isBereitGeleert = true;
								}
								else
								{
									if (isBereitGeleert)
									{
										// After a cut, the next pair sets new reference angles for
										// the run that follows.
										selb = staebeInJ[rand - 1].Item2.Pmin().Vorzbehafteter_0bisPI_WinkelZu(staebeInJ[rand].Item2.Pmin());
										selbMax = staebeInJ[rand - 1].Item2.Pmax().Vorzbehafteter_0bisPI_WinkelZu(staebeInJ[rand].Item2.Pmax());

										randliste = [];
										isBereitGeleert = false;

										if (rand == staebeInJ.Count - 1)
										{
											var einereng = staebeInJ.GetRange(rand - 1, 2);
											indexe.AddRange(einereng.Select(static i => i.Item1));
											lostab.Add([.. einereng.Select(static i => i.Item2)]);

											schritt4 = false;
											schritt4 = false;
										}
									}
									else
									{
										var selb1 = staebeInJ[rand - 1].Item2.Pmin().Vorzbehafteter_0bisPI_WinkelZu(staebeInJ[rand].Item2.Pmin());
										var selbMax1 = staebeInJ[rand - 1].Item2.Pmax().Vorzbehafteter_0bisPI_WinkelZu(staebeInJ[rand].Item2.Pmax());

										// Exact double equality, so the run stops at any
										// difference in the angles, however small.
										if (selb1 == selb && selbMax1 == selbMax)
											randliste.Add(staebeInJ[rand].Item2);
										else
										{
											var einersperr = staebeInJ.GetRange(indxLetztZwsp, CollectionExts.Count_minTOmax(indxLetztZwsp, rand - 1));
											indexe.AddRange(einersperr.Select(static i => i.Item1));
											lostab.Add([.. einersperr.Select(static i => i.Item2)]);

											indxLetztZwsp = rand;
											rand++;
											isBereitGeleert = true;
											continue;
										}

										if (rand == staebeInJ.Count - 1)
										{
											var indxlz = isBereitGeleert ? 1 : 0;
											var einleer = staebeInJ.GetRange(indxLetztZwsp, CollectionExts.Count_minTOmax(indxLetztZwsp, rand - indxlz));
											indexe.AddRange(einleer.Select(static i => i.Item1));
											lostab.Add([.. einleer.Select(static i => i.Item2)]);

											schritt4 = false;
										}
									}
									if (rand == staebeInJ.Count - 1)
										schritt4 = false;
									else
										rand++;
								}
							}
						}
					} while (schritt4);
				}
			}

		// Duplicates must go, since removing the same index twice would drop a different bucket.
		// Sort(indexe, true) sets the order of removal, which decides whether earlier removals
		// shift later indices; the new runs are then appended after the surviving buckets.
		indexe.Distinct_();
		CollectionExts.Sort(indexe, true);
		foreach (var ist in indexe)
			rtLst.RemoveAt(ist);
		rtLst.AddRange(lostab);
		return rtLst;
	}
	/// <summary>
	/// Fewer than three rods come back unchanged as one group, the same list instance. The input
	/// must already be in Quer order.
	/// </summary>
	internal static List<List<OrthoStab>> GruppenBeiAbstandLuecke(this List<OrthoStab> staebeSortiertInQuer)
	{
		if (staebeSortiertInQuer.Count < 3)
			return [staebeSortiertInQuer];
		List<OrthoStab> bewehungsgruppenmitglieder;
		List<List<OrthoStab>> rtLst = [];
		var toleranz = Flaechenbew.StababstToleranz;

		for (int i = 1; i < staebeSortiertInQuer.Count; i++)
		{
			bewehungsgruppenmitglieder = [];
			// A group's reference spacing is the gap of its first pair, rounded to the configured
			// decimals. Later gaps may differ from it by at most StababstToleranz.
			var dorthinMaxDifferenzGemessen = Math.Round(staebeSortiertInQuer[i].Quer - staebeSortiertInQuer[i - 1].Quer, BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast);

			bewehungsgruppenmitglieder.Add(staebeSortiertInQuer[i - 1]);
			bewehungsgruppenmitglieder.Add(staebeSortiertInQuer[i]);
			// Example: Quer 0, 100, 200, 400 makes [0, 100, 200] and stops at i = 3. Since that is
			// the last index, [400] is added alone. When i stops earlier, the outer i++ starts the
			// next pair with the first rod left over.
			for (i++; i < staebeSortiertInQuer.Count && Math.Abs(staebeSortiertInQuer[i].Quer - staebeSortiertInQuer[i - 1].Quer - dorthinMaxDifferenzGemessen) <= toleranz; i++)
				bewehungsgruppenmitglieder.Add(staebeSortiertInQuer[i]);
			if (bewehungsgruppenmitglieder.Count > 0)
				rtLst.Add(bewehungsgruppenmitglieder);
			if (i == staebeSortiertInQuer.Count - 1)
			{
				rtLst.Add([staebeSortiertInQuer[i]]);
				break;
			}
		}
		return rtLst;
	}
	internal static Index NaechsterQuerversetzterIndex(Gruppierung<bool, OrthoStab> inventar, Index gruppenanfangsrand, bool laengsmaszengleichheitPriorisieren = true)
	{
		// The rounding error allowed at the spacing decimals is the least Quer step that counts as
		// a real offset.
		var rundungstoleranz = (Nullbereichsobergrenze<double>)(double)Genauigkeitsdaten.MaxEinmaligeRundungsdifferenzMitNachkommastellen(BamGlo.Einstell.StababstandGenakt.AnzNkommast);
		var anfangsstab = inventar.Mitglieder[(int)gruppenanfangsrand];
		var laengsbereich = anfangsstab.Laengsbereich();
		var laengsgrenze = anfangsstab.Laengsgrenze128();
		// Only members after the start index are scanned, and they need not be sorted. The first
		// one that lies further along Quer than the tolerance and whose longitudinal range
		// intersects the start rod's range is returned.
		for (int i = (int)(gruppenanfangsrand + 1); i < inventar.Mitglieder.Count; i++)
		{
			var stab = inventar.Mitglieder[i];
			// In the first pass, only rods whose longitudinal bounds equal the start rod's within
			// LaengenmaszGenakt.AbsToleranz are considered.
			if (laengsmaszengleichheitPriorisieren)
			{
				var laengsgrenzeStab = stab.Laengsgrenze128();
				if (!SIMD.EqualsApprox(laengsgrenzeStab, laengsgrenze, BamGlo.Einstell.LaengenmaszGenakt.AbsToleranz))
					continue;
			}
			if (stab.Quer - anfangsstab.Quer > (double)rundungstoleranz && stab.Laengsbereich().SchnittmengeBestehtMit(laengsbereich))
				return (Index)i;
		}
		if (!laengsmaszengleichheitPriorisieren)
			return Index.DefaultUngueltig();
		// Retries once without the equal-bounds filter. That call has the flag false and cannot
		// recurse again, so it returns DefaultUngueltig if nothing is found.
		return NaechsterQuerversetzterIndex(inventar, gruppenanfangsrand, false);
	}
	#endregion
	#region 3. OrthoStäbe
	/// <summary>
	/// Collects the indices of rods collinear with the one at randStabIndx within tolerenz,
	/// skipping that index and any rod with the same Id. The reference index is appended last only
	/// if at least one was found, so [0, 5, 2] for index 2, or an empty list.
	/// </summary>
	internal static List<int> KollinearStabIndexe(this List<OrthoStab> staebe, int randStabIndx, ushort tolerenz)
	{
		List<int> indxe = [];
		var st = staebe[randStabIndx];
		for (int j = 0; j < staebe.Count; j++)
		{
			var st1 = staebe[j];
			if (randStabIndx != j && st.Id != st1.Id && st.IsKollinearMit(st1, tolerenz))
				indxe.Add(j);
		}
		if (indxe.Count > 0)
			indxe.Add(randStabIndx);
		return indxe;
	}
	public static void LaengsUrsprungsseiteWechseln(this List<OrthoStab> staebe, double deltaLaengs) => ((Span<OrthoStab>)CollectionsMarshal.AsSpan(staebe)).LaengsUrsprungsseiteWechseln(deltaLaengs);
	public static void LaengsUrsprungsseiteWechseln(this OrthoStab[] staebe, double deltaLaengs) => ((Span<OrthoStab>)staebe.AsSpan()).LaengsUrsprungsseiteWechseln(deltaLaengs);
	/// <summary>
	/// Mirrors each rod's longitudinal range about deltaLaengs while keeping its length. Example:
	/// delta 1000, Laengsmin 100 and Laengenpuffer 300 give a new range of 600..900 for the old
	/// 100..400.
	/// </summary>
	public static void LaengsUrsprungsseiteWechseln(this Span<OrthoStab> staebe, double deltaLaengs)
	{
		for (int i = 0; i < staebe.Length; i++)
		{
			var stb = staebe[i];
			stb.Laengsmin = deltaLaengs - stb.Laengsmin - stb.Laengenpuffer;
			// Laengsmax is derived from the new Laengsmin, so the old Laengsmax is never read.
			stb.Laengsmax = stb.Laengsmin + stb.Laengenpuffer;
		}
	}
	/// <summary>
	/// Counts the rods whose Markiert is set.
	/// </summary>
	public static int AnzahlDerMarkierten<T>(this IList<T> staebe) where T : IStab => staebe.Count(static e => e.Markiert);
	#endregion
	#region 4. Stäbe im Wirklängen-3D
	/// <summary>
	/// Same grouping as Gruppen_, on 3D rods. P0.Y serves as the cross coordinate and the X span
	/// from P0.X to P0.X + Laengenpuffer as the longitudinal range. Gaps are compared exactly,
	/// without rounding.
	/// </summary>
	public static List<List<Stab3D>> GruppenStabeAusTEC(this List<Stab3D> staebe, bool bereitsInP1YSortiert = true)
	{
		// Unsorted input is copied into a new list ordered by P0.Y, so the caller's list keeps its
		// order.
		if (!bereitsInP1YSortiert)
			staebe = staebe.OrderBy(static i => i.Axis.P0.Y).ToList();

		// True only if one rod's X range starts strictly beyond the end of the other's. Example:
		// 0..100 and 150..300 give true; 0..100 and 50..300 overlap and give false. Touching
		// ranges and equal end points also give false.
		bool DoesNotLap(Stab3D gd, Stab3D linie)
		{
			var linieRander = linie.Axis.P0.X + linie.Laengenpuffer;
			var gdRander = gd.Axis.P0.X + gd.Laengenpuffer;
			return linieRander < gdRander ? gdRander > linieRander && gdRander > linie.Axis.P0.X && gd.Axis.P0.X > linieRander && gd.Axis.P0.X > linie.Axis.P0.X
							: linieRander > gdRander ? linieRander > gdRander && linieRander > gd.Axis.P0.X && linie.Axis.P0.X > gdRander && linie.Axis.P0.X > gd.Axis.P0.X
							: false;
		}
		var dLst1 = staebe.GroupBy(IStab.LaengenpufferSelektor).ToList();
		var rtLst = new List<List<Stab3D>>();
		Func<Stab3D, float> dmsrSelektor = IStabdurchmesser.DmsrSelektor;
		for (int i = 0; i < dLst1.Count; i++)
			foreach (var f1e in dLst1[i].GroupBy(static e => e.Axis.P0.X).ToList())
				foreach (var dia in f1e.GroupBy(dmsrSelektor).ToList())
					rtLst.Add(dia.ToList());
		List<List<Stab3D>> lostab;
		List<int> indexe;
		List<Tuple<int, Stab3D>> endliste;
		lostab = [];
		indexe = [];
		endliste = [];
		foreach (var staebeInI in rtLst)
			if (staebeInI.Count == 1)
				endliste.Add(Tuple.Create(rtLst.IndexOf(staebeInI), staebeInI[0]));
			else if (staebeInI.Count == 2)
			{
				if (DoesNotLap(staebeInI[0], staebeInI[1]))
				{
					endliste.Add(Tuple.Create(rtLst.IndexOf(staebeInI), staebeInI[0]));
					endliste.Add(Tuple.Create(rtLst.IndexOf(staebeInI), staebeInI[1]));
				}
			}
			else
			{
				List<Stab3D>? randliste = null;
				var schritt4 = true;
				var rand = 0;
				var indxLetztZwsp = 0;
				var sstand = staebeInI[1].Axis.P0.Y - staebeInI[0].Axis.P0.Y;
				rand = 2;
				do
				{
					if (rand > staebeInI.Count - 1)
					{
						if (indxLetztZwsp > -1 && indxLetztZwsp < staebeInI.Count)
						{
							randliste = [];
							randliste.AddRange(staebeInI.GetRange(indxLetztZwsp, CollectionExts.Count_minTOmax(indxLetztZwsp, staebeInI.Count - 1)));
							lostab.Add(randliste);
							indexe.Add(rtLst.IndexOf(staebeInI));
						}
						break;
					}
					else if (DoesNotLap(staebeInI[rand - 1], staebeInI[rand]))
					{
						indexe.Add(rtLst.IndexOf(staebeInI));
						lostab.Add(staebeInI.GetRange(indxLetztZwsp, CollectionExts.Count_minTOmax(indxLetztZwsp, rand - 1)));
						indxLetztZwsp = rand++;
						if (rand <= staebeInI.Count - 1)
							sstand = staebeInI[rand].Axis.P0.Y - staebeInI[rand - 1].Axis.P0.Y;
					}
					else if (staebeInI[rand].Axis.P0.Y - staebeInI[rand - 1].Axis.P0.Y != sstand)
					{
						// A null randliste marks that this bucket index has not yet been added by
						// this branch.
						if (randliste is null) //nur bei noch nicht geschehenen anderen einzeln-einfügen.
							indexe.Add(rtLst.IndexOf(staebeInI));
						randliste = [];
						randliste.AddRange(staebeInI.GetRange(indxLetztZwsp, CollectionExts.Count_minTOmax(indxLetztZwsp, rand - 1)));
						lostab.Add(randliste);

						indxLetztZwsp = rand++;
						if (rand <= staebeInI.Count - 1)
							sstand = staebeInI[rand].Axis.P0.Y - staebeInI[rand - 1].Axis.P0.Y;
					}
					else if (rand == staebeInI.Count - 1)
					{
						schritt4 = false;
						if (indxLetztZwsp > -1 && indxLetztZwsp < staebeInI.Count)
						{
							randliste = [];
							randliste.AddRange(staebeInI.GetRange(indxLetztZwsp, CollectionExts.Count_minTOmax(indxLetztZwsp, staebeInI.Count - 1)));
							lostab.Add(randliste);
							indexe.Add(rtLst.IndexOf(staebeInI));
						}
					}
					else
						rand++;
				} while (schritt4);
			}
		if (endliste.Count > 1)
			foreach (var enda1 in endliste.GroupBy(static e => e.Item2.Dmsr).ToList())
			{
				// Unlike Gruppen_, each diameter group is re-sorted by P0.Y before the runs are
				// traced.
				var staebeInJ = enda1.OrderBy(static e => e.Item2.Axis.P0.Y).ToList();
				List<Stab3D>? randliste = null;
				var schritt4 = true;
				var rand = 0;
				var indxLetztZwsp = 0;
				double sstand = 0;
				double selb, selbMax;
				if (staebeInJ.Count == 1)
				{
					indexe.AddRange(staebeInJ.Select(static i => i.Item1));
					randliste = [];
					randliste.AddRange(staebeInJ.Select(static i => i.Item2));
					lostab.Add(randliste);
				}
				else
				{
					sstand = staebeInJ[1].Item2.Axis.P0.Y - staebeInJ[0].Item2.Axis.P0.Y;
					// The reference directions are taken with Winkel.Grad from the offsets between
					// the start points and between the end points (P0.X + Laengenpuffer) of the
					// first two rods. Later pairs must reproduce both exactly for the run to
					// continue.
					selb = Winkel.Grad(staebeInJ[1].Item2.Axis.P0.Y - staebeInJ[0].Item2.Axis.P0.Y, staebeInJ[1].Item2.Axis.P0.X - staebeInJ[0].Item2.Axis.P0.X);
					var selbMax1 = staebeInJ[1].Item2.Axis.P0.X + staebeInJ[1].Item2.Laengenpuffer;
					var selbMax2 = staebeInJ[0].Item2.Axis.P0.X + staebeInJ[0].Item2.Laengenpuffer;
					selbMax = Winkel.Grad(staebeInJ[1].Item2.Axis.P0.Y - staebeInJ[0].Item2.Axis.P0.Y, selbMax1 - selbMax2);
					rand = 2;
					randliste = [];
					bool isBereitGeleert = false;
					do
					{
						if (sstand == 0)
						{
							for (int k = 0; k < 2; k++)
							{
								var einervalt = staebeInJ.GetRange(indxLetztZwsp + k, 1);
								indexe.AddRange(einervalt.Select(static i => i.Item1));
								lostab.Add([.. einervalt.Select(static i => i.Item2)]);
							}

							if (rand > staebeInJ.Count - 1)
								break;
							else
							{
								isBereitGeleert = true;
								if (rand == 2)
								{
									indxLetztZwsp = rand;
									rand++;
								}
								else
								{
									indxLetztZwsp = rand + 1;
									rand += 2;
								}
								if (indxLetztZwsp >= staebeInJ.Count)
									break;
								else if (rand == staebeInJ.Count || indxLetztZwsp == staebeInJ.Count - 1)
								{
									var einerklrt = staebeInJ.GetRange(indxLetztZwsp, 1);
									indexe.AddRange(einerklrt.Select(static i => i.Item1));
									lostab.Add([.. einerklrt.Select(static i => i.Item2)]);
									break;
								}
								sstand = staebeInJ[rand].Item2.Axis.P0.Y - staebeInJ[rand - 1].Item2.Axis.P0.Y;
							}
						}
						else
						{
							if (rand > staebeInJ.Count - 1)
							{
								var gestl = staebeInJ.GetRange(indxLetztZwsp, CollectionExts.Count_minTOmax(indxLetztZwsp, rand - 1));
								indexe.AddRange(gestl.Select(static e => e.Item1));
								lostab.Add([.. gestl.Select(static i => i.Item2)]);
								break;
							}
							// A non-overlapping neighbour closes off the previous rod as a group
							// of one.
							if (DoesNotLap(staebeInJ[rand - 1].Item2, staebeInJ[rand].Item2))
							{
								indexe.Add(staebeInJ[rand - 1].Item1);
								lostab.Add([staebeInJ[rand - 1].Item2]);
								indxLetztZwsp = rand++;
							}
							else
							{
								var ssent = staebeInJ[rand].Item2.Axis.P0.Y - staebeInJ[rand - 1].Item2.Axis.P0.Y;
								if (ssent != sstand)
								{
									var einersaft = staebeInJ.GetRange(indxLetztZwsp, CollectionExts.Count_minTOmax(indxLetztZwsp, rand - 1));
									indexe.AddRange(einersaft.Select(static e => e.Item1));
									lostab.Add([.. einersaft.Select(static i => i.Item2)]);

									indxLetztZwsp = rand;
									rand++;

									if (rand == staebeInJ.Count)
									{
										indexe.Add(staebeInJ[rand - 1].Item1);
										randliste = [staebeInJ[rand - 1].Item2];
										lostab.Add(randliste);
										break;
									}

									sstand = staebeInJ[rand].Item2.Axis.P0.Y - staebeInJ[rand - 1].Item2.Axis.P0.Y;
									isBereitGeleert = true;
								}
								else
								{
									if (isBereitGeleert)
									{
										selb = Winkel.Grad(staebeInJ[rand].Item2.Axis.P0.Y - staebeInJ[rand - 1].Item2.Axis.P0.Y, (staebeInJ[rand].Item2.Axis.P0.X - staebeInJ[rand - 1].Item2.Axis.P0.X));
										var selbMax3 = staebeInJ[rand].Item2.Axis.P0.X + staebeInJ[rand].Item2.Laengenpuffer;
										var selbMax4 = staebeInJ[rand - 1].Item2.Axis.P0.X + staebeInJ[rand - 1].Item2.Laengenpuffer;
										selbMax = Winkel.Grad(staebeInJ[rand].Item2.Axis.P0.Y - staebeInJ[rand - 1].Item2.Axis.P0.Y, selbMax3 - selbMax4);
										randliste = [];
										isBereitGeleert = false;

										if (rand == staebeInJ.Count - 1)
										{
											var einereng = staebeInJ.GetRange(rand - 1, 2);
											indexe.AddRange(einereng.Select(static i => i.Item1));
											lostab.Add([.. einereng.Select(static i => i.Item2)]);

											schritt4 = false;
										}
									}
									else
									{
										double selb1, selbMax5;
										selb1 = Winkel.Grad(staebeInJ[rand].Item2.Axis.P0.Y - staebeInJ[rand - 1].Item2.Axis.P0.Y, (staebeInJ[rand].Item2.Axis.P0.X - staebeInJ[rand - 1].Item2.Axis.P0.X));
										var selbMax6 = staebeInJ[rand].Item2.Axis.P0.X + staebeInJ[rand].Item2.Laengenpuffer;
										var selbMax7 = staebeInJ[rand - 1].Item2.Axis.P0.X + staebeInJ[rand - 1].Item2.Laengenpuffer;
										selbMax5 = Winkel.Grad(staebeInJ[rand].Item2.Axis.P0.Y - staebeInJ[rand - 1].Item2.Axis.P0.Y, selbMax6 - selbMax7);

										// Exact comparison of the two directions, as in Gruppen_.
										if (selb1 == selb && selbMax5 == selbMax)
											randliste.Add(staebeInJ[rand].Item2);
										else
										{
											var einersperr = staebeInJ.GetRange(indxLetztZwsp, CollectionExts.Count_minTOmax(indxLetztZwsp, rand - 1));
											indexe.AddRange(einersperr.Select(static i => i.Item1));
											lostab.Add([.. einersperr.Select(static i => i.Item2)]);

											indxLetztZwsp = rand;
											rand++;
											isBereitGeleert = true;
											continue;
										}

										if (rand == staebeInJ.Count - 1)
										{
											var indxlz = isBereitGeleert ? 1 : 0;
											var einleer = staebeInJ.GetRange(indxLetztZwsp, CollectionExts.Count_minTOmax(indxLetztZwsp, rand - indxlz));
											indexe.AddRange(einleer.Select(static i => i.Item1));
											lostab.Add([.. einleer.Select(static i => i.Item2)]);

											schritt4 = false;
										}
									}
									if (rand == staebeInJ.Count - 1)
										schritt4 = false;
									else
										rand++;
								}
							}
						}
					} while (schritt4);
				}
			}
		// As in Gruppen_: replaced buckets are removed, duplicates first, and the new runs are
		// appended.
		indexe.Distinct_();
		CollectionExts.Sort(indexe, true);
		foreach (var ist in indexe)
			rtLst.RemoveAt(ist);
		rtLst.AddRange(lostab);
		return rtLst;
	}
	/// <summary>
	/// Setzt von einem <see cref="Stab3D"/> die Koordinaten ausgehend vom Ort der Platzierung, auch zur jeweiligen Platzierung nach Stabverteilungsrichtung und Stabrichtung, vorbehaltlich <see cref="Stab3D.Laengenpuffer"/>.
	///	<para><paramref name="entfernungErmittler"/> Erster <see langword="double"/>-Wert divergiert vom zweiten im Falle einer Versetzung.</para>
	/// </summary>
	public static void SetzePlatzierung<T>(this List<T> staebe, Func<T, (double horOffsetAusMitte, double vertiOffsetAusMitte)> entfernungErmittler, in Bewehrungsplatzierung pos) where T : Stab3D => staebe.AsSpan().SetzePlatzierung(entfernungErmittler, pos);
	/// <param name="entfernungErmittler"><inheritdoc cref="SetzePlatzierung{T}(List{T}, Func{T, (double, double)}, in Bewehrungsplatzierung)"/></param>
	public static void SetzePlatzierung<T>(this Span<T> staebe, Func<T, (double horOffsetAusMitte, double vertiOffsetAusMitte)> entfernungErmittler, in Bewehrungsplatzierung placement) where T : Stab3D
	{
		// An invalid placement leaves every rod untouched.
		if (placement.IsUngueltig())
			return;
		foreach (var s in staebe)
		{
			// The offsets come from the caller for each rod: the first is applied along the
			// distribution direction, the second along the rod direction.
			var tpl = entfernungErmittler(s);
			// Starting at Ort, the rod's start point is moved first by the horizontal offset along
			// StabverteilungsrichtungEV, then by the vertical offset along StabrichtungEV.
			var stVneu = placement.Ort.NaechsterInEinheitsrichtung(placement.StabverteilungsrichtungEV, tpl.horOffsetAusMitte);
			// The new axis runs from that start point for Laengenpuffer along the rod direction;
			// the old axis is replaced.
			var neuerP0 = stVneu.NaechsterInEinheitsrichtung(placement.StabrichtungEV, tpl.vertiOffsetAusMitte);
			(s as Stab3D).Axis = new(neuerP0, neuerP0.NaechsterInEinheitsrichtung(placement.StabrichtungEV, s.Laengenpuffer));
		}
	}
	/// <summary>
	/// Bounding rectangle in X and Y of all P0 and P1 points, each axis made by joining the ranges
	/// found over the two endpoint selectors.
	/// </summary>
	public static Rechteck Rahmen<T>(this Span<T> staebe) where T : Stab3D
	{
		var koord = Punkte_.Koordinatengrenze(staebe, Stab3D.P0XSelektor, Stab3D.P1XSelektor);
		var koordX = Grenzwerte<double>.Vereinigungsmenge(koord.Item1, koord.Item2);
		var koord1 = Punkte_.Koordinatengrenze(staebe, Stab3D.P0YSelektor, Stab3D.P1YSelektor);
		var koordY = Grenzwerte<double>.Vereinigungsmenge(koord1.Item1, koord1.Item2);
		return new(koordX.Min, koordX.Max, koordY.Min, koordY.Max);
	}
	#endregion
	#region 5. `Stabmaszen`

	/// <summary>
	/// Exact equality on the diameter; returns -1 if no entry matches.
	/// </summary>
	public static Index ErsterPositionVom(this IList<Stabmaszen> positionen, double stabdurchmesser)
	{
		for (int i = 0; i < positionen.Count; i++)
			if (positionen[i].Dmsr == stabdurchmesser)
				return i;
		return -1;
	}
	public static void MassenNeuberechnen(this Span<Stabmaszen> staebe, (float exp, double konst) gleichungParams)
	{
		foreach (ref var st in staebe)
		{
			ref var sar = ref st;
			var cnd1 = sar;
			// with produces a modified copy holding the mass from Rundstahlmasz.Masse for this
			// diameter, length and equation parameters.
			cnd1 = cnd1 with { Masse = Rundstahlmasz.Masse(st.Dmsr, st.Laenge, gleichungParams) };
			// Writing the copy back through the ref is what stores the new mass in the span.
			sar = cnd1;
		}
	}
	/// <summary>
	/// Adds up the stored lengths and masses; an empty span gives zero for both.
	/// </summary>
	public static Massenbezug<double> Gesamt(this ReadOnlySpan<Stabmaszen> staebe)
	{
		double gesamtlaenge = 0, gesamtgewicht = 0;
		foreach (var st in staebe)
		{
			gesamtlaenge += st.Laenge;
			gesamtgewicht += st.Masse;
		}
		return new(gesamtgewicht, gesamtlaenge);
	}
	/// <summary>
	/// Returns the mass total and passes the length total out through gesamtlaenge.
	/// </summary>
	public static double Gesamtmasse(this List<Stabmaszen> staebe, out double gesamtlaenge)
	{
		var rv = staebe.AsReadOnlySpan().Gesamt();
		gesamtlaenge = rv.Linealmasz;
		return rv.Masse;
	}
	public static void EinheitenUmrechnen(this Span<Stabplatzierung> staebe, MehrpraezisionsZahl<double, float> faktor)
	{
		// The ref loop variable makes EinheitenUmrechnen act on the span's element rather than on
		// a copy.
		foreach (ref var stabkoordinaten in staebe)
			stabkoordinaten.EinheitenUmrechnen(faktor);
	}
	#endregion
}
