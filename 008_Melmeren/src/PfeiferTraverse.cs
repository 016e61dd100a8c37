/*
 * Collects fixed size, length and angle limits as constants, with lengths in millimetres where the
 * comments state it. It has no methods.
 */
using static Melmeren.Mathe_;
namespace Melmeren;

using static System.MathF;

public static class PfeiferTraverse
{
    public const short  VernuenftigeBauhoehe = 300, 
                        MaxBauhoeheBeiKettenverlaengerungen = 3500,
                        MinArbeitslaenge = 4000,
                        StbArbeitslaenge = 6000,
                        MaxArbeitslaenge = 16000;

    /// <summary>
    /// In radians, PI/4 is 45° and PI/30 is 6°.
    /// </summary>
    internal const float
                        MaxKettengehaengewinkel = (float)PI/4,  MaxSchraeglagewinkel = (float)PI/30,
                        MaxKettengehaengehoehe  = 2000, MaxKettengehaengelaenge  = MaxKettengehaengehoehe * Sqrt2; // Alle Angaben in mm.

    public const double Anschlagkettenlaenge = 1200;

    public const short  MinKettentiefevorsprung = 309,
                        MinAbstandTraverse_Last = 299;

    private const byte MinAbstandZwischenBenachbartenKoerperWaehrendTransport = 3 * 30; // der Sicherheitshandschuh
    
    /// <summary>
    /// Im Verwaltungsblatt als zulässige Hoehendifferenz  angegeben.
    /// </summary>
    private const short ZulSchraeglageHoehendifferenz = 209;
}
