namespace Melmeren;

public static partial class String_
{
	/// <summary>Length of <see cref="Mengenkomponente{TEinzel, TAnzahl}.Anzahl" /> values of <see cref="Mengenkomponente{TEinzel, TAnzahl}.Einzel" /> characters each, with a separator of <paramref name="trennzeichenlaenge" /> between them: 4 values of 1 with 1 give 7.</summary>
	public static int Laenge_ZeichengetrennteWerte(Mengenkomponente<int, int> werte, int trennzeichenlaenge)
	{
		int anzahl = werte.Anzahl.Wert;
		return anzahl <= 0 ? 0 : anzahl * werte.Einzel + (anzahl - 1) * trennzeichenlaenge;
	}
}
