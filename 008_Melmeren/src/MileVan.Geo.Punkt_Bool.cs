/*
 * Helpers for Punkt_Bool: copying, finding a point by position, converting to Punkt_Index with
 * list positions as indices, and reducing a list either by point or by Markiert.
 */
namespace Melmeren;
public static partial class Punkte_
{
	#region Punkt_Bool
	public static Punkt_Bool Clone(this Punkt_Bool pb) => new(pb.P, pb.Markiert);
	internal static int IndexOf(this IList<Punkt_Bool> pb, in Punkt pt)
	{
		for (int i = 0; i < pb.Count; i++)
		{
			if (pt.Equals(pb[i].P))
				return i;
		}
		return -1;
	}
	internal static void ToPunktIndex(this IList<Punkt_Bool> pbList, ref Span<Punkt_Index> container)
	{
		for (int i = 0; i < pbList.Count; i++)
		{
			container[i] = pbList[i].P.ToPunkt_Index(i);
		}
	}

	/// <summary>
	/// true groups by Markiert, so at most two elements remain: the first element of each flag
	/// value, in order of first appearance.
	/// </summary>
	internal static IEnumerable<Punkt_Bool> DistinctBy(this List<Punkt_Bool> pi, bool boolean)
	{
		if (!boolean)
		{
			return pi.GroupBy(e => e.P)
				.Select(group => group.First());
		}
		else
		{
			return pi.GroupBy(e => e.Markiert)
				.Select(group => group.First());
		}
	}
	#endregion

}
