/*
 * Extension helpers for collections of Punkt, Punkt_Index and Punkt3D. They compute extents in one
 * or two coordinates, centroids, neighbour choice on closed polylines, movement classification
 * between nodes, conversions between point types, in-place scaling, rounding and translation, the
 * farthest projection onto a line, and polyline length. Array and list overloads mostly turn the
 * collection into a span and forward to one span implementation. The two-selector
 * Koordinatengrenze, Faktorisieren_Runden and Streckenzuglaenge take a Vector256 path for longer
 * inputs when the hardware accelerates it, then finish the leftover elements in a scalar loop.
 * Scaling, rounding and translation write straight back into the caller's storage.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;

namespace Melmeren;
public static partial class Punkte_
{
	#region Überladungen Ymax_Ymin bzw. Xmax_Xmin 28.11.24 11:49
	/// <summary>
	/// Die geringste y-Differenz bzw.die geringste x-Differenz liefert die Information, ob alle Punkte liegend sind ODER hochformatig.
	/// Je nachdem wie hoch die Liste ist, bzw. die Punkte verteiltt sind. Da die zwei vorhandenen Extensions zur Gesamtbreite- bzw. Gesamthöhe von Punktlisten, bekannt waren.
	/// </summary>
	/// <param name="punkte"></param>
	/// <returns></returns>
	///



	internal static unsafe double Ymax_Ymin(this Punkt[] punkte) =>
		punkte.Koordinatengrenze(&Punkt.YKoordSelektor, 0).Laenge();
	/// <summary>
	/// Every Ymax_Ymin and Xmax_Xmin overload passes a function pointer to the static coordinate
	/// selector and a default of 0, so an empty collection hands the bounds (0, 0) to Laenge
	/// instead of NaN bounds.
	/// </summary>
	internal static unsafe double Ymax_Ymin(this List<Punkt> punkte) =>
		punkte.AsSpan().Koordinatengrenze(&Punkt.YKoordSelektor, 0).Laenge();
	internal static unsafe double Ymax_Ymin(this List<Punkt_Index> punkte) =>
		punkte.AsSpan().Koordinatengrenze(&Punkt_Index.YKoordSelektor, 0).Laenge();
	internal static unsafe double Ymax_Ymin(this Punkt_Index[] punkte) =>
		punkte.AsSpan().Koordinatengrenze(&Punkt_Index.YKoordSelektor, 0).Laenge();

	internal static unsafe double Xmax_Xmin(this Punkt[] punkte) =>
		punkte.Koordinatengrenze(&Punkt.XKoordSelektor, 0).Laenge();
	internal static unsafe double Xmax_Xmin(this List<Punkt> punkte) =>
		punkte.AsSpan().Koordinatengrenze(&Punkt.XKoordSelektor, 0).Laenge();
	internal static unsafe double Xmax_Xmin(this List<Punkt_Index> punkte) =>
		punkte.AsSpan().Koordinatengrenze(&Punkt_Index.XKoordSelektor, 0).Laenge();
	internal static unsafe double Xmax_Xmin(this Punkt_Index[] punkte) =>
		punkte.AsSpan().Koordinatengrenze(&Punkt_Index.XKoordSelektor, 0).Laenge();
	#endregion
	#region Koordinatengrenze
	/// <summary>
	/// A delegate* function pointer needs no delegate object; this overload forwards to the
	/// read-only span overload with the same pointer.
	/// </summary>
	public static unsafe Grenzwerte<double> Koordinatengrenze<T>(this Span<T> span, delegate*<T, double> koordSelektor, double defaultwert = double.NaN) =>
		span.AsReadOnly().Koordinatengrenze(koordSelektor, defaultwert);

	/// <summary>
	/// Delegate-based variant that forwards to the read-only span implementation below.
	/// </summary>
	public static (Grenzwerte<double>, Grenzwerte<double>) Koordinatengrenze<T>(this Span<T> span, Func<T, double> koordASelektor, Func<T, double> koordBSelektor, double defaultwert = double.NaN) =>
		span.AsReadOnly().Koordinatengrenze(koordASelektor, koordBSelektor, defaultwert);

	/// <summary>
	/// Finds the minimum and maximum of two coordinates in one pass and returns (A bounds, B
	/// bounds); an empty span returns defaultwert for all four values.
	/// </summary>
	public static (Grenzwerte<double>, Grenzwerte<double>) Koordinatengrenze<T>(this ReadOnlySpan<T> span, Func<T, double> koordASelektor, Func<T, double> koordBSelektor, double defaultwert = double.NaN)
	{
		if (span.Length == 0)
		{
			return
				(
					new(defaultwert, defaultwert),
					new(defaultwert, defaultwert)
				);
		}
		// Seeding min and max from the first element lets the scalar loop use else-if, because a
		// value below min can never also be above max.
		var min = koordASelektor(span[0]);
		var max = min;
		var minB = koordBSelektor(span[0]);
		var maxB = minB;
		
		
		int iStart = 0;
		int restCount = span.Length;
		// The vector path needs at least 16 elements and covers indices 0 to 4*(Length/4)-1 in
		// blocks of four; the scalar loop then takes the remaining Length%4 elements. Example:
		// Length 18 gives iStart 4, blocks 0-3 through 12-15, and restCount 2 for indices 16 and
		// 17.
		if (Vector256.IsHardwareAccelerated && span.Length > 15)
		{
			iStart = span.Length / 4;
			restCount = span.Length - iStart * 4;
			// temp is the last index of the current block, so span[temp-3] to span[temp] is the
			// block; the first block seeds both the min and max vectors.
			int temp = 3;
			var vektormin = Vector256.Create(koordASelektor(span[temp - 3]), koordASelektor(span[temp - 2]), koordASelektor(span[temp - 1]), koordASelektor(span[temp]));
			var vektormax = vektormin;
			
			var vektorminB = Vector256.Create(koordBSelektor(span[temp - 3]), koordBSelektor(span[temp - 2]), koordBSelektor(span[temp - 1]), koordBSelektor(span[temp]));
			var vektormaxB = vektorminB;
			temp += 4;
			// The loop runs while the block's last index is inside the span, which gives exactly
			// the full blocks.
			for (; temp < span.Length; temp += 4)
			{
				var vektor = Vector256.Create(koordASelektor(span[temp - 3]), koordASelektor(span[temp - 2]), koordASelektor(span[temp - 1]), koordASelektor(span[temp]));
				vektormin = Vector256.Min(vektormin, vektor);
				vektormax = Vector256.Max(vektormax, vektor);
				
				var vektorB = Vector256.Create(koordBSelektor(span[temp - 3]), koordBSelektor(span[temp - 2]), koordBSelektor(span[temp - 1]), koordBSelektor(span[temp]));
				vektorminB = Vector256.Min(vektorminB, vektorB);
				vektormaxB = Vector256.Max(vektormaxB, vektorB);
			}
			// Each reduction folds the upper and lower halves into two lanes and then takes their
			// scalar min or max; this replaces the seed from span[0], which is already part of the
			// first block.
			var kleinsterVM = Vector128.Min(Vector256.GetLower(vektormin), Vector256.GetUpper(vektormin));
			min =    // minimum am Ende
				kleinsterVM.Min();
			var grsterVM = Vector128.Max(Vector256.GetLower(vektormax), Vector256.GetUpper(vektormax));
			max =
				grsterVM.Max();

			var minBtemp = Vector128.Min(Vector256.GetLower(vektorminB), Vector256.GetUpper(vektorminB));
			minB =
				minBtemp.Min();
			var maxBtemp = Vector128.Max(Vector256.GetLower(vektormaxB), Vector256.GetUpper(vektormaxB));
			maxB =
				maxBtemp.Max();
		}
		// Without acceleration, or with 15 or fewer elements, iStart stays 0 and this loop scans
		// the whole span; re-reading span[0] leaves the seed unchanged.
		if (restCount > 0)
		{
			for (int i = iStart * 4; i < span.Length; i++)
			{
				var temp = koordASelektor(span[i]);
				if (temp < min)
				{
					min = temp;
				}
				else if (temp > max)
				{
					max = temp;
				}
				
				var tempB = koordBSelektor(span[i]);
				if (tempB < minB)
				{
					minB = tempB;
				}
				else if (tempB > maxB)
				{
					maxB = tempB;
				}
			}
		}
		return (new(min, max), new(minB, maxB));
	}
	/// <summary>
	/// Packs both bounds into a Rechteck in the order x min, x max, y min, y max; an empty span
	/// gives all four as defaultwert.
	/// </summary>
	internal static Rechteck KoordinatengrenzeXY<T>(this Span<T> span, Func<T, double> koordXSelektor, Func<T, double> koordYSelektor, double defaultwert = double.NaN) where T : struct
	{
		var (x, y) = span.Koordinatengrenze(koordXSelektor, koordYSelektor, defaultwert);
		return new(x.Min, x.Max, y.Min, y.Max);
	}
	#endregion

	#region Schwerpunkt bzw. Mitte
	public static Punkt Mitte(this Punkt[] polygon)
		=> polygon.AsSpan().Mitte();
	/// <summary>
	/// Arithmetic mean of the points. Unsafe.Add reads without bounds checks, so the loop bound is
	/// the only range guard. An empty span divides 0 by 0 and yields NaN for both coordinates.
	/// </summary>
	public static Punkt Mitte(this Span<Punkt> polygon)
	{
		double summeX = 0;
		double summeY = 0;
		ref var referenzpunkt = ref MemoryMarshal.GetReference(polygon);
		for (int i = 0; i < polygon.Length; i++)
		{
			ref var punkt = ref Unsafe.Add(ref referenzpunkt, i);
			summeX += punkt.X;
			summeY += punkt.Y;
		}
		return new Punkt(summeX / polygon.Length, summeY / polygon.Length);
	}

	#endregion
	/// <summary>
	/// Walks the array cyclically, counting elements equal to punkt1 or punkt2; after two such hits
	/// it returns the next element matching neither and sets erfolgreich to true. ctr limits the
	/// walk to Length+2 steps; after that the default point comes back with erfolgreich false.
	/// Example: [A,B,C,D] with D and A finds A at 0 and D at 3, wraps, skips A and returns B.
	/// </summary>
	internal static Punkt NextPolyPointAfter2Points(this Punkt[] poly, Punkt punkt1, Punkt punkt2, out bool erfolgreich)
	{
		short n = -1;
		short ctr = 0;
		short _2punktetrefferctr = 0;
		erfolgreich = false;
		while (ctr <= poly.Length + 1)
		{
			n++;
			if (_2punktetrefferctr == 2)
			{
				// Once both hits are found, n is still wrapped at the end of the array.
				if (poly[n].Equals(punkt1) || poly[n].Equals(punkt2))
				{
					ctr++;
					if (n == poly.Length - 1)
					{ n = -1; }
				}
				else
				{
					erfolgreich = true;
					return poly[n];
				}
			}
			else
			{
				if (poly[n].Equals(punkt1) || poly[n].Equals(punkt2))
				{
					_2punktetrefferctr++;
				}
				ctr++;
				// After the last index n becomes -1, so the increment at the top of the loop wraps
				// it to 0.
				if (n == poly.Length - 1)
				{ n = -1; }
			}
		}
		erfolgreich = false;
		return new();
	}
	/// <summary>
	/// Returns the neighbour index toward a smaller or equal X; the Y variant below does the same
	/// on Y.
	/// </summary>
	internal static int NextIndexLinksOrEben(this Punkt[] polylinie, int iStart)
		=> polylinie.NextIndexKoordminOrEben(iStart, polylinie.Next(iStart, false).X, polylinie[iStart].X, polylinie.Next(iStart, true).X);
	internal static int NextIndexUntenOrEben(this Punkt[] polylinie, int iStart)
		=>polylinie.NextIndexKoordminOrEben(iStart, polylinie.Next(iStart, false).Y, polylinie[iStart].Y, polylinie.Next(iStart, true).Y);
	/// <summary>
	/// Order of preference: the neighbour reached with true if its coordinate is smaller, then the
	/// one reached with false if smaller, then the same two on equality. When both neighbours are
	/// larger, IsImUZS decides, and false picks the false-direction neighbour. Example: before 5,
	/// start 3, after 1 returns the true-direction index; before 3, start 3, after 4 returns the
	/// false-direction index.
	/// </summary>
	private static int NextIndexKoordminOrEben(this Punkt[] polylinie, int iStart, double koorddavor, double startkoord, double koorddanach)
	{
		if (koorddanach < startkoord)
		{
			return polylinie.NextIndex(iStart, true);
		}
		else if (koorddavor < startkoord)
		{
			return polylinie.NextIndex(iStart, false);
		}
		else if (koorddanach == startkoord)
		{
			return polylinie.NextIndex(iStart, true);
		}
		else if (koorddavor == startkoord)
		{
			return polylinie.NextIndex(iStart, false);
		}
		else
		{
			if (!polylinie.IsImUZS())
				return polylinie.NextIndex(iStart, false);
			return polylinie.NextIndex(iStart, true);
		}
	}

	/// <summary>
	/// nextIndex 0 counts as forward only when coming from the last index, which is a wrap;
	/// otherwise the two indices are compared. Example with length 5: 4 to 0 gives true, 2 to 0
	/// false, 2 to 3 true.
	/// </summary>
	internal static bool IndexLaufenVorwarts(this Punkt[] punkte, int startIndex, int nextIndex)
	{
		if (nextIndex == 0 && startIndex != punkte.Length - 1)
		{
			return false;
		}
		else if (nextIndex == 0 && startIndex == punkte.Length - 1)
		{
			return true;
		}
		else
		{
			return nextIndex > startIndex;
		}
	}

	#region Koordbewegung 16.10.2022 08:40
	/// <summary>
	/// Classifies the movement from node iStart to node iEnd along the given main direction; the
	/// tolerance object is passed on to KoordbewegungZu.
	/// </summary>
	internal static Koordinatenbewegung Koordbewegung(this IList<Punkt> Knoten, int iStart, int iEnd, Hauptrichtung koord, TasksunguenstigeToleranz<double> bewegungVerhinderer)
	{
		var StartPt = Knoten[iStart];
		var EndPt = Knoten[iEnd];
		return StartPt.KoordbewegungZu(EndPt, koord, bewegungVerhinderer);
	}
	/// <summary>
	/// Rounds both nodes to dezimal places first, so the classification is made on rounded
	/// coordinates rather than raw ones.
	/// </summary>
	internal static Koordinatenbewegung Koordbewegung(this IList<Punkt> Knoten, int iStart, int iEnd, Hauptrichtung koord, byte dezimal)
	{
		var StartPt = Knoten[iStart].Gerundet(dezimal);
		var EndPt = Knoten[iEnd].Gerundet(dezimal);
		return StartPt.KoordbewegungZu(EndPt, koord);
	}
	internal static Koordinatenbewegung Koordbewegung<T>(this IList<T> Knoten, int iStart, int iEnd, Hauptrichtung koord, byte dezimal, Func<T, Punkt> punktSelektor)
	{
		var StartPt = punktSelektor(Knoten[iStart]).Gerundet(dezimal);
		var EndPt = punktSelektor(Knoten[iEnd]).Gerundet(dezimal);
		return StartPt.KoordbewegungZu(EndPt, koord);
	}
	/// <summary>
	/// Same work as the IList overload with tolerance, but koord comes before the indices; argument
	/// order selects which overload is called.
	/// </summary>
	internal static Koordinatenbewegung Koordbewegung(this List<Punkt> Knoten, Hauptrichtung koord, int iStart, int iEnd, TasksunguenstigeToleranz<double> bewegungVerhinderer)
	{
		var StartPt = Knoten[iStart];
		var EndPt = Knoten[iEnd];
		return StartPt.KoordbewegungZu(EndPt, koord, bewegungVerhinderer);
	}
	internal static Koordinatenbewegung Koordbewegung(this IList<Punkt> Knoten, int iStart, int iEnd, Hauptrichtung koord)
	{
		var StartPt = Knoten[iStart];
		var EndPt = Knoten[iEnd];
		return StartPt.KoordbewegungZu(EndPt, koord);
	}
	internal static Koordinatenbewegung Koordbewegung<T>(this IList<T> Knoten, int iStart, int iEnd, Hauptrichtung koord, Func<T, Punkt> punktSelektor)
	{
		var StartPt = punktSelektor(Knoten[iStart]);
		var EndPt = punktSelektor(Knoten[iEnd]);
		return StartPt.KoordbewegungZu(EndPt, koord);
	}
	internal static Koordinatenbewegung Koordbewegung<T>(this ReadOnlySpan<T> Knoten, int iStart, int iEnd, Hauptrichtung koord, Func<T, Punkt> punktSelektor)
	{
		var StartPt = punktSelektor(Knoten[iStart]);
		var EndPt = punktSelektor(Knoten[iEnd]);
		return StartPt.KoordbewegungZu(EndPt, koord);
	}
	/// <summary>
	/// Here the start is a given point rather than a node, and a bool chooses the axis instead of
	/// Hauptrichtung.
	/// </summary>
	internal static Koordinatenbewegung Koordbewegung(this Punkt[] Knoten, Punkt startPt, int iEnd, bool inXSI)
		=> startPt.KoordbewegungZu(Knoten[iEnd], inXSI);
	internal static Koordinatenbewegung Koordbewegung(this Span<Punkt> Knoten, Hauptrichtung koord, int iStart, int iEnd, TasksunguenstigeToleranz<double> bewegungVerhinderer)
	=> Knoten[iStart].KoordbewegungZu(Knoten[iEnd], koord, bewegungVerhinderer);
	#endregion


	/// <summary>
	/// Classifies a whole index path: each consecutive pair of indices is classified in XSI or ETA,
	/// and the results are combined with Plus onto a Konstante seed. The seed is removed again
	/// unless some segment was itself Konstante, so Konstante survives only when it actually
	/// occurred; the same removal happens when fewer than two indices are given.
	/// </summary>
	internal static Koordinatenbewegung Koordbewegungen(this Punkt[] Knoten, List<Index> polylineIndizesInKnoten, bool inXSI, TasksunguenstigeToleranz<double> bewegungVerhinderer)
	{
		var Ergebnis = Koordinatenbewegung.Konstante;
		bool eswaraberewasgelaufen = false;
		#region Switch
		// ElementAtOrDefault yields the default for an empty list, and the loop then does not run.
		var ersterIndex = (int)polylineIndizesInKnoten.ElementAtOrDefault(0);
		var Koord = (inXSI) ? Hauptrichtung.XSI : Hauptrichtung.ETA;
		for (int i = 1; i < polylineIndizesInKnoten.Count; i++)
		{
			var zweiterIndex = (int)polylineIndizesInKnoten[i];
			var Ergebnis1d = Koordbewegung(Knoten, ersterIndex, zweiterIndex, Koord, bewegungVerhinderer);
			if (Ergebnis1d == Koordinatenbewegung.Konstante)
			{
				eswaraberewasgelaufen = true;
			}
			Ergebnis = Ergebnis.Plus(Ergebnis1d);
			ersterIndex = zweiterIndex;
		}
		#endregion

		if (!eswaraberewasgelaufen)
		{ Ergebnis = Ergebnis.Entferne(Koordinatenbewegung.Konstante); }
		return Ergebnis;
	}
	internal static Koordinatenbewegung Koordbewegungen(this Punkt[] polyline, Hauptrichtung koord)
		=> Koordbewegungen(polyline, koord, Delegaten.Identity);
	#region Stellt fest ob Richtung von links nach rechts ist Xmin bis Xmax, bzw. von unten nach oben, für die Richtung Reihenfolge X->Y

	/// <summary>
	/// Starts from Undef, adds each per-segment movement not yet present, and stops early once
	/// HasFlagSet reports the combination of Konstante, Auf and Ab; the Undef seed is removed
	/// before returning.
	/// </summary>
	internal static Koordinatenbewegung Koordbewegungen<T>(IList<T> polyline, Hauptrichtung koord, Func<T, Punkt> punktSelektor)
	{
		Koordinatenbewegung ergebnis = Koordinatenbewegung.Undef;
		#region bisher
		for (int i = 1; i < polyline.Count && !ergebnis.HasFlagSet(Koordinatenbewegung.Konstante | Koordinatenbewegung.Auf | Koordinatenbewegung.Ab); i++)
		{
			var ergebnis1d = Koordbewegung(polyline, i-1, i, koord, punktSelektor);
			if (!ergebnis.HasFlag_(ergebnis1d))
			{
				ergebnis = ergebnis.Plus(ergebnis1d);
			}
		}
		ergebnis = ergebnis.Entferne(Koordinatenbewegung.Undef);
		return ergebnis;
		#endregion
	}
	#endregion

	/// <summary>
	/// Linear scan comparing at the precision given by dezimal; the span overload below uses an
	/// absolute tolerance through IndexOf instead.
	/// </summary>
	internal static bool Contains(this IList<Punkt> punkte, in Punkt pt, HexadezNumSys dezimal)
	{
		for (int i = 0; i < punkte.Count; i++)
		{
			if (punkte[i].Equals(pt, dezimal))
			{ return true; }
		}
		return false;
	}
	internal static bool Contains(this ReadOnlySpan<Punkt> punkte, in Punkt pt, double absToleranz)
	{
		var indexof = punkte.IndexOf(pt, absToleranz);
		return indexof > -1;
	}

	#region 2D->3D
	public static Punkt3D[] ToPunkt3D(this Punkt[] punkte)
	{
		var h = new Punkt3D[punkte.Length];
		for (int i = 0; i < punkte.Length; i++)
		{
			h[i] = punkte[i].ToPunkt3D();
		}
		return h;
	}
	/// <summary>
	/// Fixed four-element conversion in which every point gets the same z.
	/// </summary>
	public static InlineSammlung4<Punkt3D> ToPunkt3D(this InlineSammlung4<Punkt> punkte, double z = 0)
		=> [punkte[0].ToPunkt3D(z), punkte[1].ToPunkt3D(z), punkte[2].ToPunkt3D(z), punkte[3].ToPunkt3D(z)];
	#endregion
	#region Punkt -> Punkt_Index
	internal static Punkt_Bool[] ToPunkt_Bool(this Punkt[] punkte, bool marked)
	{
		var temp1 = new Punkt_Bool[punkte.Length];
		for (int i = 0; i < punkte.Length; i++)
		{
			temp1[i] = punkte[i].ToPunkt_Bool(marked);
		}
		return temp1;
	}
	internal static Punkt_Index[] ToPunkt_Index(this Punkt[] punkte)
	{
		var temp1 = new Punkt_Index[punkte.Length];
		var temp = temp1.AsSpan();
		punkte.AsSpan().ToPunkt_Index(ref temp);
		return temp1;
	}
	internal static Punkt_Index[] ToPunkt_Index(this List<Punkt> punkte)
	{
		var temp1 = new Punkt_Index[punkte.Count];
		var temp = temp1.AsSpan();
		punkte.AsSpan().ToPunkt_Index(ref temp);
		return temp1;
	}
	/// <summary>
	/// Subtracting the increment beforehand lets the compound assignment produce parameterindex for
	/// the first element. Example: parameterindex 10 with increment 2 gives 10, 12, 14. container
	/// must hold at least punkte.Length elements, otherwise the indexer throws.
	/// </summary>
	internal static void ToPunkt_Index(this Span<Punkt> punkte, ref Span<Punkt_Index> container, int parameterindex = 0, int parameterindexIkrement = 1)
	{
		parameterindex -= parameterindexIkrement;
		for (int i = 0; i < punkte.Length; i++)
		{
			container[i] = new(punkte[i], parameterindex += parameterindexIkrement);
		}
	}
	internal static void ToPunkt_Index(this Punkt[] punkte, ref Span<Punkt_Index> container, int parameterindex = 0, int parameterindexIkrement = 1)
		=> punkte.AsSpan().ToPunkt_Index(ref container,parameterindex,parameterindexIkrement);
	internal static void ToPunkt_Index(this List<Punkt> punkte, ref Span<Punkt_Index> container, int parameterindex = 0, int parameterindexIkrement = 1)
		=> punkte.AsSpan().ToPunkt_Index(ref container, parameterindex, parameterindexIkrement);
	/// <summary>
	/// The index is the position in the span, and Markiert is dropped.
	/// </summary>
	internal static void ToPunkt_Index(this Span<Punkt_Bool> punkte, ref Span<Punkt_Index> container)
	{
		for (int i = 0; i < punkte.Length; i++)
		{
			container[i] = punkte[i].P.ToPunkt_Index(i);
		}
	}
	internal static void ToPunkt_Index(this List<Punkt_Bool> punkte, ref Span<Punkt_Index> container)
		=>punkte.AsSpan().ToPunkt_Index(ref container);
	#endregion
	#region NachUntenVerschiebenBis Überladungen
	public static void NachUntenVerschiebenBis(this Span<Punkt> punkte, int index, bool dirIndexPlus)
		=> punkte.ShiftDownTill(index, dirIndexPlus);
	public static void NachUntenVerschiebenBis(this Punkt[] punkte, int index, bool dirIndexPlus)
		=> punkte.ShiftDownTill(index, dirIndexPlus);
	public static void NachUntenVerschiebenBis(this List<Punkt> punkte, int index, bool dirIndexPlus)
		=> punkte.ShiftDownTill(index, dirIndexPlus);

	#endregion
	#region Ymin_Ymax_Oberkante bzw.Xmin_Xmax_Linkeste
	/// <summary>
	/// Compares Y of the neighbours on both sides of index: True when the one reached with true
	/// lies higher, Contra when it lies lower, Undef when equal; the array overload below is
	/// identical.
	/// </summary>
	internal static Bool3states IndexPlus1IsOben(this List<Punkt> punkte, int index)
	{
		var PlusEins = punkte[punkte.NextIndex(index, true)].Y;
		var Minus = punkte[punkte.NextIndex(index, false)].Y;
		if (PlusEins > Minus)
		{ return Bool3states.True; }
		if (PlusEins < Minus)
		{ return Bool3states.Contra; }
		return Bool3states.Undef;
	}

	internal static Bool3states IndexPlusOberhalbMinus(this Punkt[] punkte, int index)
	{
		var PlusEins = punkte[punkte.NextIndex(index, true)].Y;
		var Minus = punkte[punkte.NextIndex(index, false)].Y;
		if (PlusEins > Minus)
		{ return Bool3states.True; }
		if (PlusEins < Minus)
		{ return Bool3states.Contra; }
		return Bool3states.Undef;
	}
	#endregion
	public static void KoordinatenSkalieren(this Punkt[] punkte, double faktor, byte dezimal = 3)
		=>punkte.AsSpan().KoordinatenSkalieren(faktor, dezimal);
	public static void KoordinatenSkalieren(this List<Punkt> punkte, double faktor, byte dezimal = 3)
		=> punkte.AsSpan().KoordinatenSkalieren(faktor, dezimal);
	/// <summary>
	/// With dezimal 0 the whole-number rounding path is used; otherwise each coordinate is scaled
	/// and rounded with Math.Round to dezimal places. Example: (1.23456, 2) with faktor 10 and
	/// dezimal 3 becomes (12.346, 20).
	/// </summary>
	public static void KoordinatenSkalieren(this Span<Punkt> punkte, double faktor, byte dezimal = 3)
	{
		if (dezimal == 0)
		{
			punkte.Faktorisieren_Runden(faktor);
			return;
		}
		foreach (ref var punkt in punkte)
		{
			punkt = new(Math.Round(punkt.X * faktor, dezimal), Math.Round(punkt.Y * faktor, dezimal));
		}
	}
	/// <summary>
	/// Replaces the list contents with the distinct points under the tolerance comparer, keeping
	/// the first occurrence of each in the original order.
	/// </summary>
	internal static void Distinkt(this List<Punkt> punkte, double toleranz)
	{
		var verschieden = punkte.Distinct(CircaGleichheit<Punkt, double>.Punktrechner(toleranz)).ToList();
		punkte.Clear();
		punkte.AddRange(verschieden);
	}
	#region Runden und Vektorisierung
	/// <summary>
	/// dezimal 0 reuses the scaling path with factor 1, so the points are rounded to whole numbers.
	/// </summary>
	public static void Runden(this Span<Punkt> punkte, byte dezimal)
	{
		if (dezimal == 0)
		{
			punkte.Faktorisieren_Runden(1);
			return;
		}
		foreach (ref var punkt in punkte)
		{
			punkt = punkt.Gerundet(dezimal);
		}
	}
	/// <summary>
	/// Multiplies each point by faktor and rounds to whole numbers, in place.
	/// </summary>
	private static void Faktorisieren_Runden(this Span<Punkt> punkte, double faktor)
	{
		// The default covers the whole span, so without the vector path the tail loop processes
		// every point.
		Indexoffset h = new(0, punkte.Length);
		// The vector path packs two points as (X1, Y1, X2, Y2) into one Vector256 and handles the
		// pairs (0,1), (2,3) and so on; GesamtCountAnteil then sets h so the tail loop starts
		// after the vector part.
		if (punkte.Length > 7 && Vector256.IsHardwareAccelerated)
		{
			for (int i = 1; i < punkte.Length; i += 2)
			{
				ref var _1 = ref punkte[i - 1];
				ref var _2 = ref punkte[i];
				var vektor = Vector256.Round(Vector256.Create(_1.X, _1.Y, _2.X, _2.Y)*faktor);
				Punkt temp1 = vektor.GetLower().AsPunkt();
				Punkt temp2 = vektor.GetUpper().AsPunkt();
				_1 = temp1;
				_2 = temp2;
			}
			SIMD.GesamtCountAnteil<Punkt>(punkte, 2, 0, out h);
		}
		for (int i = (int)h.Start; i < punkte.Length; i++)  //restliche
		{
			ref var punkt = ref punkte[i];
			punkt = Vector128.Round(punkt.AsVector128() * faktor).AsPunkt();
		}
	}
	#endregion
	#region AmWeitenstenProjektionAuf
	/// <summary>
	/// Projects each point onto the line and keeps the projection farthest from the reference end,
	/// which is P0 when messstartpunktP1 is true and P1 otherwise. Squared distances are compared
	/// and one square root is taken at the end. If no projection succeeds, the default point is
	/// returned with NaN. Example: squared distances 9 and 16 give the second projection with Weite
	/// 4.
	/// </summary>
	public static (Punkt Ergebnispunkt, double Weite) AmWeitenstenProjektionAuf(this IList<Punkt> punkte, in Linie linie, bool messstartpunktP1)
	{
		(Punkt Ergebnispunkt, double Weite) retVal = new(new(), double.NaN);
		var messPo = (messstartpunktP1) ? linie.P0 : linie.P1;
		for (int i = 0; i < punkte.Count; i++)
		{
			Punkt auf = punkte[i];
			var Project = auf.ProjektionAuf(linie, out var erfolgreich);
			if (erfolgreich)
			{
				var abstandsquadrat = messPo.AbstandsquadratZum(Project);
				if (double.IsNaN(retVal.Weite) || abstandsquadrat > retVal.Weite)
				{
					retVal = (Project, (abstandsquadrat));
				}
			}
		}
		if (!double.IsNaN(retVal.Weite))
			return retVal.NeuerItem2(Math.Sqrt(retVal.Weite));
		return retVal;
	}
	#endregion
	#region 3D->2D => Sonderfall!
	/// <summary>
	/// Def. 3d->2d => Sonderfall!
	/// </summary>
	/// <param name="pts"></param>
	/// <returns></returns>
	public static List<Punkt> ToPunkt(this List<Punkt3D> pts) => pts.AsSpan().ToPunktList();
	/// <summary>
	/// EnsureCount raises the count to pts.Length, so the span over the list covers every slot that
	/// ToPunkt writes.
	/// </summary>
	public static List<Punkt> ToPunktList(this Span<Punkt3D> pts)
	{
		var temp1 = new List<Punkt>(pts.Length);
		temp1.EnsureCount(pts.Length);
		var temp = temp1.AsSpan();
		pts.ToPunkt(ref temp);
		return temp1;
	}
	public static Punkt[] ToPunktArray(this List<Punkt3D> pts) => pts.AsSpan().ToPunktArray();
	public static Punkt[] ToPunktArray(this Span<Punkt3D> pts)
	{
		var temp1 = new Punkt[pts.Length];
		var temp = temp1.AsSpan();
		pts.ToPunkt(ref temp);
		return temp1;
	}
	/// <summary>
	/// If the supplied buffer is too short, the ref parameter is replaced by a new array, and the
	/// caller's span then refers to that array instead of its own storage.
	/// </summary>
	public static void ToPunkt(this Span<Punkt3D> pts, ref Span<Punkt> speicherpool)
	{
		if (speicherpool.Length < pts.Length)
			speicherpool = new Punkt[pts.Length];
		for (int i = 0; i < pts.Length; i++)
		{
			speicherpool[i] = pts[i].ToPunkt();
		}
	}
	public static Punkt[] ToPunkt(this Punkt3D[] pts) => pts.AsSpan().ToPunktArray();
	#endregion
	#region 3D CENTOID
	public static Punkt3D Mitte(this List<Punkt3D> polygon)
		=> polygon.AsSpan().Mitte();
	/// <summary>
	/// Mean of all three coordinates; an empty span yields NaN components.
	/// </summary>
	public static Punkt3D Mitte(this Span<Punkt3D> polygon)
	{
		double summeX = 0;
		double summeY = 0;
		double summeZ = 0;
		foreach (ref var item in polygon)
		{
			summeX += item.X;
			summeY += item.Y;
			summeZ += item.Z;
		}
		return new Punkt3D(summeX / polygon.Length, summeY / polygon.Length, summeZ / polygon.Length);
	}
	#endregion
	#region StreckenlaengeGesamt
	public static double Gesamtstreckenlaenge(this List<Punkt3D> points) => points.AsSpan().Gesamtstreckenlaenge();
	/// <summary>
	/// Sums the distances between consecutive points; 0 or 1 points give 0. Example: (0,0,0),
	/// (3,4,0), (3,4,12) gives 5 + 12 = 17.
	/// </summary>
	public static double Gesamtstreckenlaenge(this Span<Punkt3D> points, Streckenzugende endenbedingung = Streckenzugende.Offen)
	{
			double LL = 0;
		if (points.Length == 0) return LL;


		ref var referenzpunkt = ref MemoryMarshal.GetReference(points);
			ref var p = ref referenzpunkt;
		if (points.Length == 1)
			{
				return 0;
			}


			for (int i = 1; i < points.Length; i++)
			{
				ref var q = ref Unsafe.Add(ref referenzpunkt, i);
				LL += p.AbstandZum(q);
				// Moving the ref forward makes each end point the start of the next segment.
				p = ref q;
			}
			return LL;
	}
	#endregion
	/// <summary>
	/// Translates every point in place by the components of delta.
	/// </summary>
	public static void VerschiebenUm(this Span<Punkt3D> pts, in Punkt3D delta)
	{
		(var xd, var yd, var zd) = delta.Tripel();
		foreach (ref var item in pts)
		{
			item = item.VerschobenUm(xd, yd, zd);
		}
	}

	/// <summary>
	/// Length of the polyline, plus the closing segment from the last point back to the first when
	/// endenbedingung is Geschlossen.
	/// </summary>
	internal static double Streckenzuglaenge(Span<Punkt3D> points, Streckenzugende endenbedingung = Streckenzugende.Offen)
	{
		if (points.Length == 0)
			return 0;
		ref var referenz = ref points[0];
		double LL = 0;

		int last4 = 0, rest4 = points.Length;
		// The vector path, used from 16 points up, puts four consecutive squared segment lengths
		// in each Vector256 and takes their roots in one step. Blocks run up to index 4*last4,
		// where last4 = (Length-1)/4. Example: 19 points give last4 4, so the vector part covers
		// points 0 to 16 and the scalar loop adds the segments to 17 and 18.
		if (Vector256.IsHardwareAccelerated && points.Length > 15)
		{
			last4 = points.LastIndex() / 4;
			rest4 = points.LastIndex() - (last4 * 4);
			int begin = 4;
			int temp = begin - 4;
			var vA = referenz; //Vektor0
			var vB = points[temp + 1];
			var vC = points[temp + 2];
			var vD = points[temp + 3];
			// vE is a ref to the fifth point of the block, which becomes the first point of the
			// next block, so no segment is skipped or counted twice.
			ref var vE = ref points[temp + 4]; //5er Punktvektor
			var ve1 = Vector256.Sqrt(Vector256.Create(vA.AbstandsquadratZum(vB), vB.AbstandsquadratZum(vC), vC.AbstandsquadratZum(vD), vD.AbstandsquadratZum(vE)));
			for (int i = begin; i + 4 < points.Length; i += 4)
			{
				var vB_ = vE;     //temp - 1
				var vC_ = points[i + 1]; //temp
				var vD_ = points[i + 2];   //temp + 1
				var vE_ = points[i + 3];   //temp +2
				vE = ref points[i + 4]; //5er Punktvektor
				ve1 += Vector256.Sqrt(Vector256.Create(vB_.AbstandsquadratZum(vC_), vC_.AbstandsquadratZum(vD_), vD_.AbstandsquadratZum(vE_), vE_.AbstandsquadratZum(vE)));
			}
			LL += ve1.Sum();
			// Moving referenz to the last vector point lets the scalar loop continue from there.
			referenz = ref vE;
		}
		if (rest4 > 0)
		{
			// Without the vector path last4 is 0, so this loop starts at 1 with referenz on
			// points[0] and covers the whole polyline.
			for (int i = (last4 * 4) + 1; i < points.Length; i++)
			{
				ref var p = ref points[i];
				LL += referenz.AbstandZum(p);
				referenz = ref p;
			}
		}
		if (endenbedingung == Streckenzugende.Geschlossen)
			LL += points.Last().AbstandZum(points[0]);
		return LL;
	}
}
