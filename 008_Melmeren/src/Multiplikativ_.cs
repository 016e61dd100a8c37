using System.Numerics;

namespace Melmeren;

/// <summary>Prüfungen multiplikativer Faktoren.</summary>
public static class Multiplikativ_
{
    /// <summary>Ein Faktor ist ungültig, wenn er nicht endlich oder nicht positiv ist (auch der Standardwert 0).</summary>
    public static bool Ungueltig<T>(T faktor) where T : IFloatingPointIeee754<T> => !T.IsFinite(faktor) || faktor <= T.Zero;
}
