/*
 * Exposes vdPolyExts.SollstossXprop_TooltipSetzen as an extension method on vdPolyline and
 * forwards the call unchanged.
 */
using MiviTro.Professional.vdFigures;

namespace ZalbeVel;

internal static class Sollstossextensions
{
    /// <inheritdoc cref="vdPolyExts.SollstossXprop_TooltipSetzen(vdPolyline)"/>
    internal static void SollstossXprop_TooltipSetzen(this vdPolyline gesamtstosszug) => vdPolyExts.SollstossXprop_TooltipSetzen(gesamtstosszug);
}
