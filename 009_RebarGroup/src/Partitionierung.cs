namespace RebarGroup;

/// <summary>Kennt die Begrenzung, die einen Wert schrittweise um die Bereichsbreite in den Bereich zurückholt (statt ihn abzuschneiden).</summary>
internal readonly struct Partitionierung;

internal static class Begrenzungen
{
	/// <summary>
	/// Holt <paramref name="wert"/> in Schritten der Bereichsbreite (<paramref name="max"/> − <paramref name="min"/> + 1)
	/// in [<paramref name="min"/>, <paramref name="max"/>]: bei 0..19 wird 20 zu 0 und 27 zu 7.
	/// </summary>
	internal static int Clamp_StepwiseDelta(this int wert, int min, int max, Partitionierung _)
	{
		int breite = max - min + 1;
		int rest = (wert - min) % breite;
		return min + (rest < 0 ? rest + breite : rest);
	}
}
