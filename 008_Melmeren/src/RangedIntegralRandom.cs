/*
 * Random subclass whose parameterless Next and NextInt64 draw from the stored Range instead of the
 * full span.
 */
using System;

namespace Melmeren
{
    internal class RangedIntegralRandom : Random
    {
        public Grenzwerte<int> Range;

        public RangedIntegralRandom(in Grenzwerte<int> range) => Range = range;

        /// <summary>
        /// Min is inclusive and Max exclusive, so a Range of 1 to 7 yields 1 through 6.
        /// </summary>
        public override int Next() => Next(Range.Min, Range.Max);   
        public override long NextInt64() => NextInt64(Range.Min, Range.Max);
    }
}
