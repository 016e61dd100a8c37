using System.Drawing;

namespace MProgUtils
{
    /// <summary>
    /// Maße einer Schrift auf einer Zeichenfläche; SvgRenderRect braucht die Unterlänge, um
    /// Textrahmen ohne Unterlängen zu bemessen.
    /// </summary>
    public sealed class FontInfo
    {
        /// <summary>Unterlänge der Schrift in Pixeln der Zeichenfläche.</summary>
        public float DescentPixels { get; }

        public FontInfo(Graphics gr, Font font)
        {
            // The em height in device pixels, scaled by the family's design units.
            float emPixel = font.SizeInPoints * gr.DpiY / 72f;
            FontFamily familie = font.FontFamily;
            DescentPixels = emPixel * familie.GetCellDescent(font.Style) / familie.GetEmHeight(font.Style);
        }
    }
}
