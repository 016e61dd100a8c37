/*
 * Computes a total by multiplying each diameter's mass by that diameter's effort value and adding
 * the products. Four static tables supply effort values: two keyed by millimetre diameter, and two
 * keyed by the integers 3–18 for the inch variant.
 */
using System;
using System.Collections.Generic;

namespace AlreLix.Calculator
{
    public static class InstallationTimeCalculator
    {
        public static double CalculateTotalInstallationTime(
            Dictionary<int, double> steelQuantities,
            Dictionary<int, double> installationEffortValues)
        {
            // An empty quantity dictionary skips the loop and returns 0.
            double totalInstallationTime = 0;
            foreach (var kvp in steelQuantities)
            {
                int diameter = kvp.Key;
                double massT = kvp.Value;
                // A diameter missing from the effort table aborts the whole sum with an exception
                // instead of counting as zero.
                if (!installationEffortValues.TryGetValue(diameter, out double effortPerTon))
                    throw new ArgumentException($"Kein Aufwandswert für Durchmesser {diameter} hinterlegt.");
                // Example: 2 t at 12 mm gives 2 × 9.34 = 18.68; adding 1 t at 20 mm (4.22) gives
                // 22.90.
                totalInstallationTime += massT * effortPerTon;
            }
            return totalInstallationTime;
        }

        /// <summary>
        /// The 26, 30 and 36 mm entries all share 3.53.
        /// </summary>
        public static readonly Dictionary<int, double> BarInstallationEffortValuesMm = new()
        {
            {8, 15.88 },
            {10, 12.2 },
            {12, 9.34 },
            {14, 7.42 },
            {16, 6.08 },
            {20, 4.22 },
            {26, 3.53 },
            {30, 3.53 },
            {36, 3.53 }
        };
        public static readonly Dictionary<int, double> MelmerenInstallationEffortValuesMm = new()
        {
            {8, 1.5 },
            {10, 1 },
            {12, 1 },
            {14, 1 },
            {16, 1 },
            {20, 1 },
            {26, 1 },
            {30, 1 },
            {36, 1 }
        };
        /// <summary>
        /// The inch-table values from key 3 onward repeat the millimetre values from 10 mm onward,
        /// and every key from 8 upward uses 3.53.
        /// </summary>
        public static readonly Dictionary<int, double> BarInstallationEffortValuesInch = new()
        {
            {3, 12.2 },
            {4, 9.34 },
            {5, 7.42 },
            {6, 6.08 },
            {7, 4.22 },
            {8, 3.53 },
            {9, 3.53 },
            {10, 3.53 },
            {11, 3.53 },
            {14, 3.53 },
            {18, 3.53 }
        };
        public static readonly Dictionary<int, double> MelmerenInstallationEffortValuesInch = new()
        {
            {3, 1 },
            {4, 1 },
            {5, 1 },
            {6, 1 },
            {7, 1 },
            {8, 1 },
            {9, 1 },
            {10, 1 },
            {11, 1 },
            {14, 1 },
            {18, 1 }
        };
    }
}
