/*
 * Immutable pair of one imperial and one metric value; MetrischSelektor returns the metric half
 * for numeric types.
 */
using System.Numerics;

namespace Melmeren
{
    public readonly struct WertInEinheitenpaar<T>
    {
        public readonly T Imperial;
        public readonly T Metrisch;

        public WertInEinheitenpaar(T imperial, T metrisch)
        {
            Imperial = imperial;
            Metrisch = metrisch;
        }
        public static Ty MetrischSelektor<Ty>(WertInEinheitenpaar<Ty> instanz) where Ty: INumber<Ty> => instanz.Metrisch;
    }

}
