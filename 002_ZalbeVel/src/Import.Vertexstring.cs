using System.Globalization;

using MiviTro.Geometry;

namespace ZalbeVel
{
    internal partial class Import
    {
        /// <summary>
        /// Vertex from a .poly point text "x,y[,z[,bulge]]" (invariant numbers); null when it does
        /// not hold at least two numbers.
        /// </summary>
        internal static Vertex? ParseVertexstring(ReadOnlySpan<char> text, char trenner)
        {
            Span<double> werte = stackalloc double[4];
            int n = 0;
            foreach (var teil in text.Split(trenner))
            {
                if (n == werte.Length || !double.TryParse(text[teil].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out werte[n])) return null;
                n++;
            }
            return n < 2 ? null : new Vertex(werte[0], werte[1], werte[2], werte[3]);
        }
    }
}
