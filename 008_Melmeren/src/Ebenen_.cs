namespace Melmeren;

/// <summary>Hilfen zu Ebenenneigungen für die Maschinendateien.</summary>
internal static class Ebenen_
{
    /// <summary>
    /// Die Drehungen um die Achsen in Grad (0 bis unter 360), wie PXML sie als RotX, RotY und RotZ führt: um X die Neigung der Y-Achse,
    /// um Y die der X-Achse aus der XY-Ebene und um Z die Inklination der X-Achse in der XY-Ebene.
    /// </summary>
    internal static (float X, float Y, float Z) DrehungenUmAchsen(in Ebenenneigung<float> neigung)
    {
        static float Grad360(float winkel, bool inGrad)
        {
            float grad = (inGrad ? winkel : winkel * 180f / MathF.PI) % 360f;
            return grad < 0 ? grad + 360f : grad;
        }
        return (Grad360(neigung.YachseZuKartesischXY, neigung.InGrad), Grad360(neigung.XachseZuKartesischXY, neigung.InGrad),
                Grad360(neigung.InklXachseAufKartesischXY, neigung.InGrad));
    }
}
