/*
 * BamNBB keeps one NichtBamBewEinerLage per layer in a Lagencontainer. The default constructor
 * creates layers 1 to 4, each with the same stabgroup capacity. The other constructor loads a
 * single layer from a file. The static members forward path and name building to
 * NichtBamBewEinerLage.
 */
using System.Numerics;

#nullable enable
namespace Melmeren
{
    [ImperialeEinheitZulässig("06.12.2025 10:42 : " +
                              "Da NBB vom Teppich unabhängig ist und da NBB kaum irgendeines Kriterium erfüllen sollte."
        )]
    public sealed class BamNBB : Lagencontainer<NichtBamBewEinerLage>
    {
        public const short MinStablaenge = 300;

        public BamNBB(int anzStabgrpnProLage = 0) :
            base(new NichtBamBewEinerLage(1, anzStabgrpnProLage),
                new NichtBamBewEinerLage(2, anzStabgrpnProLage),
                new NichtBamBewEinerLage(3, anzStabgrpnProLage),
                new NichtBamBewEinerLage(4, anzStabgrpnProLage))
        { }
        /// <summary>
        /// Only layer iLage is assigned and read from dateipfad.
        /// </summary>
        public BamNBB(int iLage, string dateipfad) =>
            this[iLage] = new NichtBamBewEinerLage(iLage, dateipfad);
        public static string Dateipfad(int iLage, string bauteilOrdnerPfad, Versionszahl version = default) =>
            NichtBamBewEinerLage.Dateipfad(iLage, bauteilOrdnerPfad, version);
        public static string Dateiname(int iLage, Versionszahl version = default) =>
            NichtBamBewEinerLage.Dateiname(iLage, version);
    }
}
