/*
 * Helpers for Punkt_Index collections and generic sorted spans. They classify the movement between
 * two nodes, optionally on rounded points, and scan a span sorted by one coordinate across the
 * contiguous run of elements that share the value of the first or last element.
 */
namespace Melmeren;
public static partial class Punkte_
{
	#region 18.09.24
	/// <summary>
	/// Rounds both nodes to dezimal places before classifying; inXSI selects the axis.
	/// </summary>
	internal static Koordinatenbewegung Richtung(this Span<Punkt_Index> Knoten, int iStart, int iEnd, byte dezimal, bool inXSI)
	{
		var StartPt = Knoten[iStart].P.Gerundet(dezimal);
		var EndPt = Knoten[iEnd].P.Gerundet(dezimal);
		return StartPt.KoordbewegungZu(EndPt, inXSI);
	}
	internal static Koordinatenbewegung Richtung(this IList<Punkt_Index> Knoten, int iStart, int iEnd, byte dezimal, bool inXSI)
	{
		var StartPt = Knoten[iStart].P.Gerundet(dezimal);
		var EndPt = Knoten[iEnd].P.Gerundet(dezimal);
		return StartPt.KoordbewegungZu(EndPt, inXSI);
	}
	internal static Koordinatenbewegung Richtung(this Span<Punkt_Index> Knoten, int iStart, int iEnd, bool inXSI)
		=> Knoten[iStart].P.KoordbewegungZu(Knoten[iEnd].P, inXSI);
	internal static Koordinatenbewegung Richtung(this List<Punkt_Index> Knoten, int iStart, int iEnd, bool inXSI)
		=> Knoten[iStart].P.KoordbewegungZu(Knoten[iEnd].P, inXSI);
	#endregion
	#region 4.4.24
	/// <summary>
	/// Takes the first or last element, then walks the indices IndexeAb yields from its neighbour
	/// and stops at the first element whose A coordinate differs. This relies on the span being
	/// sorted by A, so equal values are contiguous. Within that run it keeps the smallest B, and
	/// the strict comparison keeps the earliest element on ties.
	/// </summary>
	[Obsolete]
	internal static T EinerMitMindersterKoordB_BeiGleicherKoordA<T>(this Span<T> nodesSortiertInKoordA, Func<T, double> koordAselector, Func<T, double> koordBselector, bool abLetzte)
	{
		int StartingIndex = abLetzte ? nodesSortiertInKoordA.LastIndex() : 0;
		var indexe = nodesSortiertInKoordA.IndexeAb((abLetzte ? StartingIndex - 1 : StartingIndex + 1), !abLetzte);
		var einpunkt = nodesSortiertInKoordA[StartingIndex];
		double einwert = koordAselector(einpunkt);
		double SmallestCoordB = koordBselector(einpunkt);
		foreach (var item in indexe)
		{
			if (koordAselector(nodesSortiertInKoordA[item]) != einwert)
			{ break; }

			if (koordBselector(nodesSortiertInKoordA[item]) < SmallestCoordB)
			{
				einpunkt = nodesSortiertInKoordA[item];
				SmallestCoordB = koordBselector(einpunkt);
			}
		}
		return einpunkt;
	}
	/// <summary>
	/// Forwards the Selekt methods of the selector structs as delegates to the Func overload.
	/// </summary>
	[Obsolete]
	internal static T EinerMitGroessterKoordB_BeiGleicherKoordA<T, F1, F2>(this Span<T> nodesSortiertInKoordA, F1 koordAselector, F2 koordBselector, bool abLetzte) where T : struct
		 where F1 : ISelektor<T, double>
		 where F2 : ISelektor<T, double>
		=> nodesSortiertInKoordA.EinerMitGroessterKoordB_BeiGleicherKoordA(koordAselector.Selekt, koordBselector.Selekt, abLetzte);
	/// <summary>
	/// Mirrors the minimum search above but keeps the largest B within the run of equal A values,
	/// again keeping the earliest element on ties.
	/// </summary>
	[Obsolete]
	internal static T EinerMitGroessterKoordB_BeiGleicherKoordA<T>(this Span<T> nodesSortiertInKoordA, Func<T, double> koordAselector, Func<T, double> koordBselector, bool abLetzte)
	{
		int StartingIndex = abLetzte ? nodesSortiertInKoordA.LastIndex() : 0;
		var indexe = nodesSortiertInKoordA.IndexeAb((abLetzte ? StartingIndex - 1 : StartingIndex + 1), !abLetzte);
		var einpunkt = nodesSortiertInKoordA[StartingIndex];
		double einwert = koordAselector(einpunkt);
		double LargestCoordB = koordBselector(einpunkt);
		foreach (var item in indexe)
		{
			var Element = nodesSortiertInKoordA[item];
			if (koordAselector(Element) != einwert)
			{ break; }

			if (koordBselector(Element) > LargestCoordB)
			{
				einpunkt = Element;
				LargestCoordB = koordBselector(einpunkt);
			}
		}
		return einpunkt;
	}
	/// <summary>
	/// Returns the last index of the run of equal coordinate values that starts at startIndex,
	/// going forward or backward. The comparison is exact, so values that differ only by rounding
	/// end the run. Example: keys [1,2,2,2,5] from index 1 forward give 3, and from index 3
	/// backward give 1.
	/// </summary>
	internal static int IndexLastSameKoord<T>(this Span<T> punkteSortiertInKoord, Func<T, double> koordSelektor, int startIndex, bool vorwarts = true)
	{
		int rv = startIndex;
		double xStart = koordSelektor(punkteSortiertInKoord[startIndex]);
		if (vorwarts)
		{
			for (int i = startIndex + 1; i < punkteSortiertInKoord.Length; i++)
			{
				if (koordSelektor(punkteSortiertInKoord[i]) != xStart)
				{ break; }
				rv++;
			}
		}
		else
		{
			for (int i = startIndex - 1; i > -1; i--)
			{
				if (koordSelektor(punkteSortiertInKoord[i]) != xStart)
				{ break; }
				rv--;
			}
		}
		return rv;
	}
	#endregion
}
