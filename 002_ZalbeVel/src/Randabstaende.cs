using ZalbeVel;

namespace ZalbeVel
{
    /// <summary>
    /// Immutable page margins (Links, Rechts, Unten, Oben).
    /// Supports multiplication with float and value equality.
    /// </summary>
    public readonly record struct Randabstaende(float Links, float Rechts, float Unten, float Oben)
    {
        /// <summary>
        /// Creates uniform margins (same on all four sides).
        /// </summary>
        public Randabstaende(float margin)
            : this(margin, margin, margin, margin) { }

        /// <summary>
        /// Scales all margins by a factor.
        /// </summary>
        public static Randabstaende operator *(in Randabstaende r, float faktor)
            => new(r.Links * faktor, r.Rechts * faktor, r.Unten * faktor, r.Oben * faktor);
    }
}
