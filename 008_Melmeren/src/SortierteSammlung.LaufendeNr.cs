namespace Melmeren;

public static partial class SortierteSammlung
{
    /// <summary>Die erste laufende Nummer ab <paramref name="startLfdNr"/>, die in den aufsteigend sortierten <paramref name="besetzteLfdNrn"/> fehlt.</summary>
    public static int NaechsteFreieLaufendeNr(List<int> besetzteLfdNrn, int startLfdNr)
    {
        int nr = startLfdNr;
        foreach (var besetzt in besetzteLfdNrn)
        {
            if (besetzt < nr) continue;
            if (besetzt > nr) break;
            nr++;
        }
        return nr;
    }
}
