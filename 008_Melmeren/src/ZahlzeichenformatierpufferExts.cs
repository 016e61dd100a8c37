namespace Melmeren;

public static class ZahlzeichenformatierpufferExts
{
    /// <summary>
    /// Die Zahlen mit Format und Provider des Puffers, durch <paramref name="trenner"/> getrennt, in dessen Puffer geschrieben
    /// (in einen neuen, wenn er zu kurz ist).
    /// </summary>
    public static ReadOnlySpan<char> DSV(this in Zahlzeichenformatierpuffer zzp, ReadOnlySpan<char> trenner, ReadOnlySpan<int> werte)
    {
        var puffer = zzp.Puffer;
        int i = 0;
        for (int w = 0; w < werte.Length; w++)
        {
            if (w > 0)
            {
                if (puffer.Length < i + trenner.Length) puffer = Vergroessert(puffer, i, trenner.Length);
                trenner.CopyTo(puffer[i..]);
                i += trenner.Length;
            }
            int geschrieben;
            while (!werte[w].TryFormat(puffer[i..], out geschrieben, zzp.Format, zzp.Provider))
                puffer = Vergroessert(puffer, i, 11);
            i += geschrieben;
        }
        return puffer[..i];

        static Span<char> Vergroessert(Span<char> alt, int belegt, int mehr)
        {
            var neu = new char[Math.Max(alt.Length * 2, belegt + mehr)];
            alt[..belegt].CopyTo(neu);
            return neu;
        }
    }
}
