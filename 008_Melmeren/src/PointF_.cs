using System;
using System.Drawing;
using System.Numerics;


namespace Melmeren;

/// <summary>
/// Statischer Teil.
/// </summary>
public static class PointF_
{
    /// <summary>
    /// X-Selektor
    /// </summary>
    /// <param name="instanz"></param>
    /// <returns></returns>
    public static float XSelektor(PointF instanz) => instanz.X;


    /// <summary>
    /// Y-Selektor
    /// </summary>
    /// <param name="instanz"></param>
    /// <returns></returns>
    public static float YSelektor(PointF instanz) => instanz.Y;


    /// <summary>
    /// Abstand.
    /// </summary>
    /// <param name="pf"></param>
    /// <param name="other"></param>
    /// <returns></returns>
    public static float AbstandZum(this PointF pf, PointF other)
        => MathF.Sqrt((Zahlen_.Quadrat(pf.X - other.X)) + (Zahlen_.Quadrat(pf.Y - other.Y)));


    /// <summary>
    /// Addieren mit neuer Instanz.
    /// </summary>
    /// <param name="pf"></param>
    /// <param name="delta"></param>
    /// <returns></returns>
    public static PointF Add(this PointF pf, PointF delta) => new PointF(pf.X + delta.X, pf.Y + delta.Y);



    /// <summary>
    /// Addieren ohne Verschiebung <see langword="this"/>.
    /// </summary>
    /// <param name="pf"></param>
    /// <param name="deltaX"></param>
    /// <param name="deltaY"></param>
    /// <returns></returns>
    public static PointF Add(this PointF pf, float deltaX, float deltaY) => Add(pf, new PointF(deltaX, deltaY));


    /// <summary>
    /// Addieren mit <see cref="Vector2"/>.
    /// </summary>
    /// <param name="pf"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public static PointF Add(this PointF pf, Vector2 v) => new PointF(pf.X + v.X, pf.Y + v.Y);


    /// <summary>
    /// Koordinatenpaar.
    /// </summary>
    /// <param name="pf"></param>
    /// <returns></returns>
    public static (float, float) Tuple(this PointF pf) => (pf.X, pf.Y);


    /// <summary>
    /// In <see cref="Punkt"/> wandeln.
    /// </summary>
    /// <param name="pf"></param>
    /// <returns></returns>
    public static Punkt ToPunkt(this PointF pf) => new Punkt(pf.X, pf.Y);


    /// <summary>
    /// Ortsvektor im Raum des Punktes.
    /// </summary>
    /// <param name="pf"></param>
    /// <returns></returns>
    public static Vector2 Ortsvektor(this PointF pf) => new Vector2(pf.X, pf.Y);

    /// <summary>
    /// Neue Instanz.
    /// </summary>
    /// <param name="pf"></param>
    /// <returns></returns>
    public static PointF WindowsGrafikkoordZuKartesisch(this PointF pf)
    {
        // PointF is a struct, so res is a copy and pf is left unchanged.
        var res = pf;
        // Only Y flips, turning the downward screen axis into an upward Cartesian one; for
        // example, (3, 5) becomes (3, -5). Applying the conversion twice restores the input.
        res.Y = -pf.Y;
        return res;
    }
}
