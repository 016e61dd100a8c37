using System.Runtime.Intrinsics;

namespace Melmeren;

/// <summary>
/// Erweiterungsmethodenklasse <i>Mengen_</i> für Mengeneinheiten.
/// </summary>
public static partial class Mengen_
{
	#region ERWEITERUNGS-METHODEN
	
	#region KLASSE: 'Massenbezug<>'


	#region Methoden

	/// <summary>
	/// Vergleicht zwei Massenbezüge näherungsweise innerhalb absoluter Toleranzen für Masse und Linealmaß.
	/// </summary>
	/// <param name="mbp">Dieser Massenbezug.</param>
	/// <param name="anderer">Der andere Massenbezug.</param>
	/// <param name="absToleranz">Absolute Toleranzen für Masse und Linealmaß.</param>
	/// <returns>Gemäß Rückgabetypangabe.</returns>
	public static bool EqualsApprox(this Massenbezug<Punkt> mbp, in Massenbezug<Punkt> anderer, (double masseAbsTol, double masezAbsTol) absToleranz)
	{
		return mbp.Masse.EqualsApprox(anderer.Masse, absToleranz: absToleranz.masseAbsTol) &&
			   mbp.Linealmasz.Equals(anderer.Linealmasz, absToleranz: absToleranz.masezAbsTol);
	}

	/// <summary>
	/// Massengewichteter Schwerpunkt der gegebenen Punkte.
	/// </summary>
	/// <param name="mbs">
	///	  Aufzählung der zu wichtenden Punkten mit / in den jeweils zugehörigen Bezugsmassen und Bezugslineamaßen.
	/// </param>
	/// <returns>
	///     Gesamtmasse und Schwerpunkt; bei leerer Aufzählung oder Gesamtmasse 0 die Masse 0 mit einem ungültigen Punkt.
	/// </returns>
	public static Massenbezug<Punkt> Schwerpunkt
		(params ReadOnlySpan<Massenbezug<Punkt>> mbs)
	{
		// An empty span gives the same result as a total mass of 0: mass 0 with an invalid point.
		if (mbs.IsEmpty)
		{
			return new(0d, Punkt.DefaultUngueltig);
		}
		else
		{			
			double dlingasso = 0d;
			Vector128<double> kalibriorum = Vector128<double>.Zero;
			foreach (var mkl in mbs)
			{
				// Accumulates mass times position for both lanes in one fused step. Example: mass
				// 1 at x=0 and mass 3 at x=4 give a sum of 12 and a total of 4, so the centroid is
				// x=3.
				kalibriorum = Vector128.FusedMultiplyAdd(Vector128.Create(mkl.Masse),
					mkl.Linealmasz.AsVector128(), kalibriorum);
				dlingasso += mkl.Masse;
			}

			// This exact zero check guards the division below. A total of 0 from nonzero masses
			// also ends here.
			if (dlingasso == 0d)
			{
				return new(0d, Punkt.DefaultUngueltig);
			}
			else
			{
				double dlongundso = dlingasso;
				Punkt pomdukk = (kalibriorum / dlingasso).AsPunkt();

				return new(dlongundso, pomdukk);
			}
		}
	}
	#endregion

	#endregion KLASSE: 'Massenbezug<>'

	#endregion ERWEITERUNGS-METHODEN
}
