namespace Melmeren;

public readonly partial record struct Rundstahlmasz
{
    /// <summary>True for a diameter given in inches, i.e. a bar of the ASTM range (see <see cref="BarDiameterIsInInch" />).</summary>
    public static bool RebarIsASTM_Inch(float dmsr) => BarDiameterIsInInch(dmsr);
}
