/*
 * Configures the Eurocode 2 base with the NF EN diameters and steels, defaulting to B500B and the
 * 8 mm bar, and sets MaxStabdmsrFuerLieferungInRingen to 25.
 */
using System;

namespace Melmeren;
internal class NF_EN : Eurocode2
{
  public NF_EN() : base(Norm.Ec2_FRA, new float[] { 6, 8, 10, 12, 14, 16, 20, 25, 32, 40, 50 }.AsReadOnlyArray(),
    Betonguete, new Materialguete<short>[] { ("B450B", 450), ("B450C", 450), ("B500A", 500), ("B500B", 500) }.AsReadOnlyArray())
  { }

  public override Index DefaultStahlgueteIndex => 3;
  public override Index DefaultStabdmsrIndex => 1;
  public override float MaxStabdmsrFuerLieferungInRingen => 25f;
}
