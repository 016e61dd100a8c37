namespace Melmeren;

public static class Matrix4x4Exts
{
    extension(Matrix4x4)
    {
        /// <summary>
        /// Largest deviation a length of <paramref name="laenge"/> can pick up from rounding when both
        /// end nodes are carried from a local into the global coordinate system (a few units in the
        /// last place per multiply-add of the 4×4 transform, for both nodes).
        /// </summary>
        public static double VernuenfigeAbsMaxMaschinengenauigkeitsbedingteAbweichungAusTransformationEinesKnotenpaarsVonLKSzuGKS(double laenge)
            => 16 * (Math.BitIncrement(Math.Abs(laenge)) - Math.Abs(laenge));
    }
}
