namespace Melmeren;

public partial class OrthoLinie
{
    /// <summary>Wie <see cref="OrthoLinie(in Linie)"/>; <paramref name="offsetGKS"/> ist der Anfangspunkt der Strecke im GKS.</summary>
    public OrthoLinie(in Linie linie, out Punkt offsetGKS) : this(in linie) => offsetGKS = linie.P0;
}

public partial class OrthoLinie
{
    /// <summary>Der Index der ersten der <paramref name="linien"/>, die diese Linie schneidet, samt Schnittpunkt; keiner, wenn sie keine schneidet.</summary>
    internal Microsoft.CodeAnalysis.Optional<Index> SchneidetEineVon(ReadOnlySpan<Linie> linien, out Punkt intersPt)
    {
        Linie selbst = ToLinie();
        for (int i = 0; i < linien.Length; i++)
            if (selbst.Schneidet(in linien[i], out intersPt)) return (Index)i;
        intersPt = default;
        return default;
    }
}
