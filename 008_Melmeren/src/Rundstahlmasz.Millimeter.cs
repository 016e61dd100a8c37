namespace Melmeren;

public readonly partial record struct Rundstahlmasz
{
    /// <summary>The diameter in mm; a diameter given in inches is converted.</summary>
    public float DmsrInMM() => BarDiameterIsInInch(Dmsr) ? Dmsr * Einheiten.FLT_FactorInToMm : Dmsr;
}
