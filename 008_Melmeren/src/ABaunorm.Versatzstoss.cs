/*
 * Computes the longitudinal distance between two staggered lap splices as the lap length times the
 * stagger factor, for any floating-point type. The extension method forwards to the static one;
 * for example, 0.5 × 1.3 gives 0.65.
 */
using System.Numerics;

namespace Melmeren;

public abstract partial class ABaunorm
{
    /// <summary>Längsabstand zweier versetzter Übergreifungsstöße: die Stoßlänge mal dem Versatzfaktor.</summary>
    public static T LaengsabstandZweierVersatzstosse<T>(T stosslaenge, float versatzfaktor) where T : IFloatingPoint<T>
        => stosslaenge * T.CreateChecked(versatzfaktor);
}

public static class Versatzstoesse_
{
    /// <inheritdoc cref="ABaunorm.LaengsabstandZweierVersatzstosse{T}(T, float)"/>
    public static T LaengsabstandZweierVersatzstosse<T>(this T stosslaenge, float versatzfaktor) where T : IFloatingPoint<T>
        => ABaunorm.LaengsabstandZweierVersatzstosse(stosslaenge, versatzfaktor);
}
