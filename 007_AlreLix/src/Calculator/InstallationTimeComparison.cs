/*
 * Turns a map of diameter to mass into per-diameter rows that put the Bar and Melmeren effort
 * results side by side. The efforts come from the chosen effort set. Each input key becomes a
 * table key: imperial keys are converted through a helper, and metric keys are rounded to an
 * integer. The two efforts are then looked up and multiplied by the mass. The finished rows are
 * sorted by diameter, and a view model exposes one row's values for binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlreLix.Helpers;
using AlreLix.ViewModels;

namespace AlreLix.Calculator
{
    /// <summary>
    /// Holds one result row per input key: the diameter number, the mass, and the rounded products
    /// for each system.
    /// </summary>
    public record InstallationComparisonResult(int Durchmesser, double MasseT, double StundenBar, double StundenMelmeren)
    {
        /// <summary>
        /// Positive when Melmeren needs fewer hours, negative when it needs more. Example: 12.20
        /// minus 2.00 gives 10.20.
        /// </summary>
        public double Ersparnis => StundenBar - StundenMelmeren;
    }
    public static class InstallationTimeComparison
    {
        public static List<InstallationComparisonResult> CompareInstallationTimes(
            Dictionary<decimal, double> steelQuantities,
            EffortValueSetViewModel selectedSet)
        {
            if (selectedSet == null)
                throw new ArgumentNullException(nameof(selectedSet), "No set selected.");

            var results = new List<InstallationComparisonResult>();
            // ToDictionary throws if the selected set contains the same diameter twice.
            var barAufwandswerte = selectedSet.Values.ToDictionary(v => v.Diameter, v => v.BarEffort);
            var melmerenAufwandswerte = selectedSet.Values.ToDictionary(v => v.Diameter, v => v.MelmerenEffort);

            foreach (var (key, massT) in steelQuantities)
            {
                // Math.Round on a decimal rounds halves to even by default, so 12.5 becomes 12 and
                // 13.5 becomes 14.
                var diameterNumber = key.IsImperial()
                    ? key.InchToRebarNumber()
                    : (int)Math.Round(key, 0);

                // Unlike InstallationTimeCalculator, an unknown diameter does not throw here. It
                // gets an effort of 0, so its row shows 0.00 hours.
                var barAufwand = barAufwandswerte.TryGetValue(diameterNumber, out var barVal) ? barVal : 0.0;
                var melmerenAufwand = melmerenAufwandswerte.TryGetValue(diameterNumber, out var melmerenVal) ? melmerenVal : 0.0;

                // Rounding happens per row. For example, 2.5 t × 4.22 = 10.55, so later sums of
                // these rows add already-rounded values.
                var stundenBar = Math.Round(massT * barAufwand, 2);
                var stundenMelmeren = Math.Round(massT * melmerenAufwand, 2);

                results.Add(new InstallationComparisonResult(diameterNumber, massT, stundenBar, stundenMelmeren));
            }

            // If two input keys map to the same diameter number, both rows are kept. Their
            // relative order is preserved because OrderBy is stable.
            return results.OrderBy(r => r.Durchmesser).ToList();
        }
    }

    public class InstallationComparisonResultViewModel
    {
        private readonly InstallationComparisonResult _result;
        private readonly Melmeren.LaengeneinheitStufe? _laengeneinheit;

        public InstallationComparisonResultViewModel(
            InstallationComparisonResult result,
            Melmeren.LaengeneinheitStufe? laengeneinheit)
        {
            _result = result;
            _laengeneinheit = laengeneinheit;
        }

        /// <summary>
        /// These properties pass the record's values straight through.
        /// </summary>
        public int Durchmesser => _result.Durchmesser;
        public double MasseT => _result.MasseT;
        public double StundenBar => _result.StundenBar;
        public double StundenMelmeren => _result.StundenMelmeren;
        public double Ersparnis => _result.Ersparnis;
    }
}
