/*
 * Configures the Eurocode 2 base with the NS EN diameters, its own six concrete grades and three
 * 500 MPa steels, defaulting to the 8 mm bar.
 */
using System;

namespace Melmeren;
internal class NS_EN : Eurocode2
{
  public NS_EN() : base(Norm.Ec2_NOR, new float[] { 6, 8, 10, 12, 14, 16, 20, 25, 32 }.AsReadOnlyArray(),
    new Materialguete<byte>[] { ("C20/25", 20), ("C25/30", 25), ("C30/37", 30), ("C35/45", 35), ("C45/55", 45), ("C55/67", 55) }.AsReadOnlyArray(),
    new Materialguete<short>[] { ("B500NA", 500), ("B500NB", 500), ("B500NC", 500) }.AsReadOnlyArray())
  { }

  public override Index DefaultStabdmsrIndex => 1;
}
