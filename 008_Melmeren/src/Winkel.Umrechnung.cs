using System.Numerics;

namespace Melmeren;

public static partial class Winkel
{
    /// <summary>Grad in Bogenmaß, z.B. 180 → π.</summary>
    public static T GradInRad<T>(this T grad) where T : IFloatingPointIeee754<T> => grad * T.Pi / T.CreateChecked(180);

    /// <summary>Bogenmaß in Grad, z.B. π → 180.</summary>
    public static T RadInGrad<T>(this T rad) where T : IFloatingPointIeee754<T> => rad * T.CreateChecked(180) / T.Pi;
}
