/*
 * Configures the Eurocode 2 base with the NBN EN bar diameters, the inherited Betonguete table and
 * four 500 MPa steels, defaulting to steel index 2 and the 8 mm bar.
 */
using System;

namespace Melmeren;
internal class NBN_EN : Eurocode2
{
  public NBN_EN() : base(Norm.Ec2_BEL, new float[] { 6, 8, 10, 12, 14, 16, 20, 25, 28, 32, 36, 40 }.AsReadOnlyArray(),
    Betonguete, new Materialguete<short>[] { ("B500A", 500), ("B500B", 500), ("BE500ES", 500), ("DE500BS", 500) }.AsReadOnlyArray())
  { }

  public override Index DefaultStahlgueteIndex => 2;
  public override Index DefaultStabdmsrIndex => 1;
}
