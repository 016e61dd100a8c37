namespace Melmeren;

public partial class BamStabgruppe
{
    /// <summary>
    /// From the two edge bars in the global system, the first being the one whose start lies nearer to
    /// <paramref name="ursprungsseite"/> (see the <see cref="Trapez"/> constructor of the same parameters).
    /// </summary>
    public BamStabgruppe(ref Linie randstabGKS, ref Linie randstabGKS_, ref Punkt ursprungsseite, float dmsr, ushort stabanzahl, int id, bool manZuf)
        : base(randstabGKS, randstabGKS_, in ursprungsseite, id)
    {
        Dmsr = dmsr;
        Stabanzahl = stabanzahl;
        ManZuf = manZuf;
    }
}
