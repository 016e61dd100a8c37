/*
 * Configures the Eurocode 2 base with fourteen UNI EN diameters and four steels, and sets
 * MaxStabdmsrFuerLieferungInRingen to 25.
 */
namespace Melmeren;
internal class UNI_EN : Eurocode2
{
  public UNI_EN() : base(Norm.Ec2_ITA, new float[] { 8, 10, 12, 14, 16, 18, 20, 22, 24, 25, 26, 28, 30, 32 }.AsReadOnlyArray(),
    Betonguete, new Materialguete<short>[] { ("B450C", 450), ("B500B", 500), ("B500C", 500), ("B550B", 550) }.AsReadOnlyArray())
  { }

  public override float MaxStabdmsrFuerLieferungInRingen => 25f;
}
