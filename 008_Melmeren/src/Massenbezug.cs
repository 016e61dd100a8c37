/*
 * Pairs a mass with a length-like value of type T, as used for the per-diameter rows.
 */
namespace Melmeren;

using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Auto)]
public readonly record struct Massenbezug<T>
{
    public readonly double Masse;
    [Anwendungskontext("OneOf")]
    public readonly T Linealmasz;
    
    public const byte
        DefaultungueltigeMasse = default;

    public Massenbezug(double masse, in T linealmasz)
    {
        Masse = masse;
        Linealmasz = linealmasz;
    }

    /// <summary>
    /// Any mass at or below 0 counts as invalid, e.g. 0.0 or -1.5.
    /// </summary>
    public static bool UngueltigeMasse(double masse) => masse <= DefaultungueltigeMasse;
}
