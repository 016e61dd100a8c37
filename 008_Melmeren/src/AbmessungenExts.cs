using System.Numerics;

namespace Melmeren;

public static class AbmessungenExts
{
    extension<T>(Abmessungen<T>) where T : INumber<T>
    {
        /// <summary>The smallest size enclosing both (the larger width and the larger length).</summary>
        public static Abmessungen<T> Umschlag(ref Abmessungen<T> a, ref Abmessungen<T> b) => new(T.Max(a.Breite, b.Breite), T.Max(a.Laenge, b.Laenge));
    }
}
