/*
 * Extension helpers for System.Numerics.Vector2: conversion to a System.Drawing PointF, and
 * counterclockwise rotation by an angle in radians.
 */
using System.Drawing;
using System.Numerics;

using static System.MathF;

namespace Melmeren;

public static class VektorenExts
{
    [Ermittlung("Windows.Foundation.VectorExtensions.ToPoint")]
    public static PointF Koordinatenpunkt(this Vector2 v) => new(v.X, v.Y);
    /// <summary>
    /// counterclockwise
    /// </summary>
    /// <param name="radwinkel">(rad)</param>
    /// <seealso cref="Polygon.Rotate(float)"/>
    public static Vector2 RotateBy(this Vector2 v, float radwinkel)
    {
        // Standard 2D rotation: (1, 0) turned by π/2 gives about (0, 1), with float rounding
        // leaving a tiny X.
        var (s, c) = SinCos(radwinkel);
        return new(c * v.X - s * v.Y, s * v.X + c * v.Y);
    }
}
