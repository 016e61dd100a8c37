/*
 * Wirkungsbereich returns ten times its argument, and Flaschendmsr holds three fixed byte limits.
 */
namespace Melmeren;
internal static class Innenruettler
{
   public static double Wirkungsbereich(double flaschendmsr) => 10*flaschendmsr;
   public static readonly IdealGrenzwerte<byte> Flaschendmsr = new(25, 45, 150);
}
