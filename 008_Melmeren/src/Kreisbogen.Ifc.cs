namespace Melmeren;

public readonly partial struct Kreisbogen
{
    /// <summary>Bogen von <paramref name="start"/> über <paramref name="zwischenliegend"/> nach <paramref name="ende"/> (Umkreis, kein Vollkreis).</summary>
    public Kreisbogen(in Punkt start, in Punkt zwischenliegend, in Punkt ende) : this(start, zwischenliegend, ende, false, 1E-06) { }
}
