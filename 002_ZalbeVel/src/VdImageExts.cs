using System.Drawing;
using System.Drawing.Imaging;

using Melmeren;

using MiviTro.Geometry;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;

namespace ZalbeVel;

internal static class VdImageExts
{
    /// <summary>
    /// Lets the user crop the (unrotated) image to the window of two picked corners, written as a
    /// PNG next to its file, and with <paramref name="kalibrieren"/> scale it so that the distance of
    /// two picked points gets the length typed in. False when the user cancels a step.
    /// </summary>
    internal static bool Ausschneiden_Kalibrieren(this vdImage img, vdDocument doc, bool kalibrieren)
    {
        var ecke = doc.GetPoint(BamSprache.Uebersetzung(1240, "Zeigen Sie den ersten Punkt des Bereiches:"));
        var gegenecke = ecke == null ? null : doc.GetPoint(BamSprache.Uebersetzung(1241, "Zeigen Sie den zweiten Punkt:"));
        if (gegenecke == null) return false;
        var diagonale = new Vector(ecke, gegenecke);
        var quelle = img.ImageDefinition?.FileName;
        if (String_.IsNullOrEmpty(quelle) || !File.Exists(quelle)) return false;
        double s = img.ImageScale;
        // Pixel rows count from the top, drawing y from the bottom.
        var links = Math.Min(ecke.x, ecke.x + diagonale.x);
        var unten = Math.Min(ecke.y, ecke.y + diagonale.y);
        var pixel = Rectangle.Intersect(new Rectangle(0, 0, img.Width, img.Height), Rectangle.Round(new RectangleF(
            (float)((links - img.InsertionPoint.x) / s), (float)(img.Height - (unten - img.InsertionPoint.y) / s - Math.Abs(diagonale.y) / s),
            (float)(Math.Abs(diagonale.x) / s), (float)(Math.Abs(diagonale.y) / s))));
        if (pixel.Width <= 0 || pixel.Height <= 0) return false;
        var ziel = Path.Combine(Path.GetDirectoryName(quelle)!, Path.GetFileNameWithoutExtension(quelle) + "_crop.png");
        using (var bild = new Bitmap(quelle))
        using (var ausschnitt = bild.Clone(pixel, bild.PixelFormat))
            ausschnitt.Save(ziel, ImageFormat.Png);
        var def = new vdImageDef { FileName = ziel };
        doc.Images.Add(def);
        img.ImageDefinition = def;
        img.InsertionPoint = new gPoint(img.InsertionPoint.x + pixel.Left * s, img.InsertionPoint.y + (img.Height - pixel.Bottom) * s);
        img.Width = pixel.Width;
        img.Height = pixel.Height;
        img.Update();
        if (!kalibrieren) return true;

        var p1 = doc.GetPoint(BamSprache.Uebersetzung(1240, "Zeigen Sie den ersten Punkt des Bereiches:"));
        var p2 = p1 == null ? null : doc.GetPoint(BamSprache.Uebersetzung(1241, "Zeigen Sie den zweiten Punkt:"));
        if (p2 == null || p1.Distance2D(p2) == 0) return false;
        double soll = doc.Benutzerdistanz(BamSprache.Uebersetzung(1358, "Wert"));
        if (!(soll > 0)) return false;
        double faktor = soll / p1.Distance2D(p2);
        img.ImageScale *= faktor;
        img.InsertionPoint = new gPoint(p1.x + (img.InsertionPoint.x - p1.x) * faktor, p1.y + (img.InsertionPoint.y - p1.y) * faktor);
        img.Update();
        return true;
    }
}
