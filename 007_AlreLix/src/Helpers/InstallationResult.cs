/*
 * Result row for one diameter. The constructor rounds mass and hours to two decimals, so 30.004
 * becomes 30, but values set through the init accessors are not rounded.
 */
namespace AlreLix.Helpers
{
    public class InstallationResult
    {
        public int Durchmesser { get; init; }
        public double MasseKg { get; init; }
        public double Stunden { get; init; }

        public InstallationResult(int durchmesser, double masseKg, double stunden)
        {
            Durchmesser = durchmesser;
            MasseKg = Math.Round(masseKg, 2);
            Stunden = Math.Round(stunden, 2);
        }
    }
}
