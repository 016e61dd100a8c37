using System.Collections.Concurrent;
using System.Numerics;
using static System.Net.Mime.MediaTypeNames;

namespace Melmeren;

/// <summary>
/// Funktionen aus der Welt der Infinitesimalanalysis.
/// </summary>
internal static class Infinitesimalrechnung
{
    /// <summary>
    /// Berechnet die Ableitung f'(x)
    /// </summary>
    public static double Ableitung(Func<double, double> f, double x, double h = 1e-6)
    => (f(x + h) - f(x - h)) / (2 * h);

    /// <summary>
    /// Central differences for orders zero to three; the error grows as the step shrinks, so the
    /// default step is larger than the single-order overload's.
    /// </summary>
    public static double Ableitung(Func<double, double> f, double x, QuaternaryNumSys ableitungsOrdnung, double schrittweite = 1e-4)
    {
        switch (ableitungsOrdnung)
        {
            case QuaternaryNumSys.N0:
                return f(x);

            case QuaternaryNumSys.N1:
                // 1. Ableitung: (f(x+h) - f(x-h)) / 2h
                return (f(x + schrittweite) - f(x - schrittweite)) / (2 * schrittweite);

            case QuaternaryNumSys.N2:
                // 2. Ableitung: (f(x+h) - 2f(x) + f(x-h)) / h^2
                return (f(x + schrittweite) - 2 * f(x) + f(x - schrittweite)) / (schrittweite * schrittweite);

            case QuaternaryNumSys.N3:
                // 3. Ableitung: Zentraler Differenzenquotient 3. Ordnung
                double h2 = 2 * schrittweite;
                // With h = 1e-4 the divisor is 2e-12, so rounding noise in f is magnified
                // strongly.
                return (f(x + h2) - 2 * f(x + schrittweite) + 2 * f(x - schrittweite) - f(x - h2)) / (2 * schrittweite * schrittweite * schrittweite);

            default:
                throw new ArgumentOutOfRangeException(nameof(ableitungsOrdnung), "Ungültige Ableitungsordnung im quaternären System.");
        }
    }
    /// <summary>
    /// Berechnet das Integral ∫f(x) dx von a bis b mittels Trapezregel.
    /// </summary>
    public static double Integral(Func<double, double> f, double a, double b, int intervalle = 1000)
    {
        // A zero interval count divides by zero, giving an infinite or NaN step; b < a gives a
        // negative step and a negated integral.
        double h = (b - a) / intervalle;
        // The endpoints carry half weight in the trapezoid rule; the loop adds the interior points
        // at full weight.
        double sum = 0.5 * (f(a) + f(b));

        for (int i = 1; i < intervalle; i++)
        {
            double x = a + i * h;
            sum += f(x);
        }

        return sum * h;
    }


}
