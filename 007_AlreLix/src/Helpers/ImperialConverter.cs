/*
 * Maps bar diameters between millimetres, inches and US bar numbers for display.
 */
using System;
using System.Collections.Generic;

namespace AlreLix.Helpers
{
    public static class ImperialConverter
    {
        // Offizielles ASTM/US-Bewehrungsstäbe-Mapping
        private static readonly Dictionary<decimal, int> _inchToRebarNumber = new()
        {
            { 0.375m, 3 },
            { 0.500m, 4 },
            { 0.625m, 5 },
            { 0.750m, 6 },
            { 0.875m, 7 },
            { 1.000m, 8 },
            { 1.128m, 9 },
            { 1.270m, 10 },
            { 1.410m, 11 },
            { 1.693m, 14 },
            { 2.257m, 18 }
        };

        /// <summary>
        /// An exact key matches first. Any other value takes the number of the nearest key and is
        /// never rejected, so 0.63 gives 5 and even 10 gives 18.
        /// </summary>
        public static int InchToRebarNumber(this decimal inch)
        {
            if (_inchToRebarNumber.TryGetValue(inch, out var num))
                return num;

            // Toleranzbasierter Fallback
            return _inchToRebarNumber
                .MinBy(kv => Math.Abs(kv.Key - inch))
                .Value;
        }

        /// <summary>
        /// Values below 2 are treated as inches and everything else as millimetres, so 2 itself
        /// counts as metric.
        /// </summary>
        public static bool IsImperial(this decimal diameter) => diameter < 2;

        public static decimal MmToInch(decimal mm)
            => mm / 25.4m;

        public static int? MmToDisplayValue(int? diameterMm, bool isImperial)
        {
            if (diameterMm == null)
                return null;

            if (isImperial)
            {
                // For example, 16 mm is about 0.63 inch, which the nearest-key fallback turns into
                // bar number 5.
                decimal inch = MmToInch(diameterMm.Value);
                return InchToRebarNumber(inch);
            }

            return diameterMm;
        }
    }
}
