/*
 * Scales, recolours and flattens System.Drawing images, and converts sizes between a 96-DPI base
 * and a given DPI. Each image method returns a new bitmap and leaves its input undisposed, except
 * UmgefaerbtUnterSchwellenwert when disposeQuelle is true. The Image overload of that method uses
 * this to dispose only its own copy. The DPI helpers chain: SkalierenDPI multiplies by
 * SkalierfaktorDPI, and EffektivesAbrundeckenradius caps that result by the frame.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using OneOf;
using static System.MathF;
namespace Melmeren;
public static class GrafikMgr
{
   /// <summary>
   /// Reference DPI at which the scale factor is 1.
   /// </summary>
   public const byte BasisDPI = 96;

   public static Bitmap Angepasstes(this Image                 image,              // Original,
               int                                             width,              // Auf welche Gesamtbreite der Ausgabebereich skaliert wird,
               CompositingMode               compositingMode    = CompositingMode.SourceCopy,              // Beeinflusst, wie die Farbe des Quellbilds in das Zielbild gezeichnet wird. SourceOver = echte Transparenz, SourceCopy = Hintergrund ignoriert;
               CompositingQuality            compositingQuality = CompositingQuality.HighQuality,          // Welche Algorithmen werden bei der Zusammenfügung von Überlappungen verwendet? Qualität oder Geschwindigkeit?
               InterpolationMode             interpolationMode  = InterpolationMode.HighQualityBicubic,    // Berechnung der "Mittelwerte" zweier oder mehr Pixel. Insbesondere wichtig bei runden Illustrationen.
               SmoothingMode                 smoothingMode      = SmoothingMode.HighQuality,               // Zusätzliche Kantenglättung runder Konturen?
               PixelOffsetMode               pixelOffsetMode    = PixelOffsetMode.HighQuality,             // Optimierung der Linienführung beim Austausch von Farbinformationen zwischen gleichen Pixeln.
               WrapMode                      _wrapMode          = WrapMode.TileFlipXY                      // Farbmodifizierung bei Mehrfachskalierung. TileFlipX/Y sorgt für "Verspiegelung" beim Übergang zur nächsten Kachel.
               )
   {
       // The height keeps the aspect ratio, rounded: an 800×600 image scaled to width 400 gives
       // 400·600/800 = 300.
       int height = (int)Math.Round((double)(width * image.Height) / image.Width);
       Rectangle rectangle = new(0, 0, width, height);
       var resultBitmap = new Bitmap(width, height);
       // Copying the source resolution keeps the result's DPI metadata equal to the original's.
       resultBitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
       using var g = Graphics.FromImage(resultBitmap);
       {
           g.CompositingMode    = compositingMode;
           g.CompositingQuality = compositingQuality;
           g.InterpolationMode  = interpolationMode;
           g.SmoothingMode      = smoothingMode;
           g.PixelOffsetMode    = pixelOffsetMode;
           // The wrap mode decides how pixels beyond the source edge are sampled during
           // interpolation, which affects the border of the scaled image.
           using var wrapMode = new ImageAttributes();
           {
               wrapMode.SetWrapMode(_wrapMode);
               g.DrawImage(image, rectangle, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
           }
       }
       return resultBitmap;
   }

   /// <summary>
   /// WrapMode unnötig.
   /// </summary>
   public static Image Angepasstes(this Image image, int width)
   {
       int height = (int)Math.Round((double)(width * image.Height) / image.Width);
       return new Bitmap(image, new Size(width, height));
   }

   /// <summary>
   /// Each side is truncated, not rounded: factor 0.5 on a 101-pixel width gives 50.
   /// </summary>
   public static Image Skaliertes(this Image image, float faktor) => new Bitmap(image, new Size((int)(faktor * image.Width), (int)(faktor * image.Height)));

   public static Bitmap MadeNonTransparent(this Bitmap bitmap, in Color background)
   {
       // 24bpp RGB has no alpha channel, so the result cannot hold transparency.
       var result = new Bitmap(bitmap.Size.Width, bitmap.Size.Height, PixelFormat.Format24bppRgb);
       using (Graphics graph = Graphics.FromImage(result))
       {
           graph.Clear(background);
           // SourceOver blends the source over the cleared background, so transparent and partly
           // transparent pixels take on that colour.
           graph.CompositingMode = CompositingMode.SourceOver;
           graph.DrawImage(bitmap, 0, 0);
       }
       return result;
   }

   /// <param name="quelle">Quelle</param>
   /// <param name="helligkeitsschwelle">Wert oder alle RGB-Komponenten jedes Pixels müssen &lt;255</param>
   /// <param name="neue">Zielfarbe, für die unter Beibehaltung der Quellenalpha umgerechnet wird</param>
   public static Bitmap UmgefaerbtUnterSchwellenwert(this Bitmap quelle, OneOf<RechtsoffenIntervall01stelle<float>, byte> helligkeitsschwelle, in Color neue, bool disposeQuelle = false)
   {
       // TryPickT0 reports which form the threshold has. The loop uses only the matching out
       // value.
       bool isFloat = helligkeitsschwelle.TryPickT0(out RechtsoffenIntervall01stelle<float> schwellenwert, out byte ganzzahligerSchwellenwert);
       Bitmap result = new(quelle.Width, quelle.Height);
           // GetPixel and SetPixel are called for each pixel, so the cost grows with width times
           // height.
           for(int x = 0; x < quelle.Width; x++)
           for (int y = 0; y < quelle.Height; y++)
           {
               Color quellpixel = quelle.GetPixel(x, y);
               // Fully transparent pixels are written as Color.Transparent whatever their RGB
               // values.
               if (quellpixel.A is 0)
               {
                   result.SetPixel(x, y, Color.Transparent);
                   continue;
               }
               // A float threshold compares HSL brightness in 0..1. A byte threshold requires all
               // three channels to be strictly below it, so with 100 a pixel (99,99,100) stays
               // unchanged.
               if (isFloat ? quellpixel.GetBrightness() < schwellenwert.Wert : (quellpixel.R < ganzzahligerSchwellenwert && quellpixel.G < ganzzahligerSchwellenwert && quellpixel.B < ganzzahligerSchwellenwert))
               {
                   // The new colour's RGB is combined with the source alpha, so partly transparent
                   // pixels keep their transparency.
                   result.SetPixel(x, y, Color.FromArgb(quellpixel.A, neue));
                   continue;
               }
               result.SetPixel(x, y, quellpixel);
           }
       if (disposeQuelle) quelle.Dispose();
       return result;
   }

   /// <inheritdoc cref="UmgefaerbtUnterSchwellenwert(Bitmap,OneOf{RechtsoffenIntervall01stelle{float},byte},in Color,bool)"/>
   public static Bitmap UmgefaerbtUnterSchwellenwert(this Image quelle, OneOf<RechtsoffenIntervall01stelle<float>, byte> helligkeitsschwelle, in Color neue)
        => UmgefaerbtUnterSchwellenwert(new Bitmap(quelle), helligkeitsschwelle, in neue, true);

   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   public static float SkalierfaktorDPI(int dpi) => dpi/((float)BasisDPI);
   /// <summary>
   /// Example: 144 DPI gives factor 1.5, so 10 scales to 15. MathF.Round rounds exact halves to
   /// even.
   /// </summary>
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   public static int   SkalierenDPI(int value, int dpi) => (int)Round(value * SkalierfaktorDPI(dpi));

   /// <summary>
   /// The DPI-scaled radius is capped at half the shorter side: a 40×20 frame with radius 8 at 192
   /// DPI gives min(16, 10) = 10.
   /// </summary>
   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   public static int  EffektivesAbrundeckenradius(this Size rahmen, int eckenradius, int dpi) => Math.Min(SkalierenDPI(eckenradius, dpi), Math.Min(rahmen.Width,  rahmen.Height)/2);

   /// <summary>
   /// 1920/20 and 1080/11.25 both come to 96 pixels per inch, equal to BasisDPI.
   /// </summary>
   public static class GaengigsteBildschirm
   {
      public const short BreitePx = 1920;
      public const short HoehePx  = 1080;
      internal const float BreiteZoll = 20.0f;
      internal const float HoeheZoll  = 11.25f;
   }
}
