using Melmeren;

namespace RebarGroup;

internal static class ParallelenExts
{
	extension(GleichorientierteParallelen)
	{
		/// <summary>
		/// Ob die beiden gleich gerichteten Stäbe ein Parallelogramm (oder einen Stab bzw. Punkt) aufspannen:
		/// ihre Anfangs- und Endpunkte sind bis auf <paramref name="toleranz"/> um denselben Vektor versetzt.
		/// </summary>
		public static bool IsParallelogramm(ref Linie stab0, ref Linie stabn, TasksguenstigeToleranz<double> toleranz)
		{
			double dx = (stabn.P1.X - stab0.P1.X) - (stabn.P0.X - stab0.P0.X);
			double dy = (stabn.P1.Y - stab0.P1.Y) - (stabn.P0.Y - stab0.P0.Y);
			return System.Math.Sqrt(dx * dx + dy * dy) <= toleranz.Tolerance;
		}
	}
}
