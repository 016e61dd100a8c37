/*
 * Configures the Eurocode 2 base with the UNE EN diameters, the inherited concrete grades and four
 * steels, defaulting to the 8 mm bar.
 */
using System;

namespace Melmeren;
internal class UNE_EN : Eurocode2
{
  public UNE_EN() : base(Norm.Ec2_ESP, new float[] { 6, 8, 10, 12, 14, 16, 20, 25, 32, 40 }.AsReadOnlyArray(),
    Betonguete, new Materialguete<short>[] { ("B 400 S", 400), ("B 400 SD", 400), ("B 500 S", 500), ("B 500 SD", 500) }.AsReadOnlyArray())
  { }

  public override Index DefaultStabdmsrIndex => 1;
}
