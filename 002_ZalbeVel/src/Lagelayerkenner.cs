/*
 * Pairs a location value with its text and a layer identifier, while letting a string-based caller
 * skip a later string allocation.
 */
using Melmeren;

namespace ZalbeVel
{
    /// <summary>
    /// Verbindet einen Lagekenner (bestehend aus verbal lesbarem Bezeichner und optionalem, implementierungsspezifischem Enumerationslagekenner)
    /// mit einem typkonsistenten Layerkenner
    /// </summary>
    /// <typeparam name="TLage"></typeparam>
    internal readonly ref struct Lagelayerkenner<TLage>
        where TLage : ISpanFormattable, allows ref struct
    {
        /// <summary>
        /// This is non-null only when the instance was built from a string, and then LagezeichenStr
        /// returns it directly.
        /// </summary>
        private readonly string? Lagezeichenpuffer;

        public Lagelayerkenner
        (
            TLage lagekenner,
            ReadOnlySpan<char> lagekennerString,
            Bamlayerkenner layerkenner)
        {
            Lagezeichenpuffer = null;
            Lage = lagekenner;
            Lagezeichen = lagekennerString;
            Layer = layerkenner;
        }
        internal Lagelayerkenner(TLage lagekenner, string lagekennerString, Bamlayerkenner layerkenner)
            : this(lagekenner, lagekennerString.AsSpan(), layerkenner)
            => Lagezeichenpuffer = lagekennerString;

        public readonly TLage Lage;
        public readonly Bamlayerkenner Layer;
        public readonly ReadOnlySpan<char> Lagezeichen;

        /// <summary>
        /// Span-built instances allocate a new string on every call.
        /// </summary>
        public string LagezeichenStr()
            => Lagezeichenpuffer ?? Lagezeichen.ToString();

        /// <summary>
        /// Goes through the span constructor, so the copy keeps the text but stores no string, and
        /// LagezeichenStr will allocate.
        /// </summary>
        public Lagelayerkenner<TLage> MitNeuem(Bamlayerkenner layerkenner)
            => new(this.Lage, this.Lagezeichen, layerkenner);
    }
}
