namespace AlreLix.Helpers
{
    /// <summary>
    /// Static helper to determine efficiency level from a percentage value:
    ///   >= 60% → High
    ///   50-60% → Medium
    ///   below 50% → Low
    /// </summary>
    public static class EfficiencyHelper
    {
        /// <summary>
        /// Returns the efficiency level for a given percentage value.
        /// </summary>
        public static EfficiencyLevel GetLevel(double percent)
        {
            // Boundaries are inclusive: exactly 60 is High and exactly 50 is Medium.
            if (percent >= 60) return EfficiencyLevel.High;
            if (percent >= 50) return EfficiencyLevel.Medium;
            return EfficiencyLevel.Low;
        }
    }
}
