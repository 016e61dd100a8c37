namespace Melmeren;

public readonly partial record struct Rundstahlmasz
{
    /// <summary>The diameter in mm; a diameter given in inches is converted.</summary>
    public float DmsrInMM() => BarDiameterIsInInch(Dmsr) ? Dmsr * 25.4f : Dmsr;
}
