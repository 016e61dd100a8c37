namespace Melmeren;

public static class AuftragExts
{
    /// <summary>Derselbe Auftrag mit <paramref name="wert"/> als vorgegebenem Ausstattungswert.</summary>
    public static Auftrag<T> NeuMit<T>(this Auftrag<T> auftrag, ref T wert) => auftrag with { Austattung = auftrag.Austattung with { Wert = wert } };
}
