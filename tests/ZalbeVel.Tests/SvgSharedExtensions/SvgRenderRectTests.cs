/*
 * Draws a small preview from two SvgRenderRect layers in one 200 × 100 SvgDocument, then
 * rasterises it and probes single pixels. Both layers are bound to the same PictureBox, whose
 * height the flip of y uses. A template added with a prefix must stay findable by its original ID.
 */
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Svg;
using SvgSharedExtensions;
using Xunit;

namespace ZalbeVel.Tests.SvgVorschau;

public class SvgRenderRectTests
{
    [Fact]
    public void TeppichvorschauWirdAlsBitmapGezeichnet()
    {
        using var feld = new PictureBox { Width = 200, Height = 100 };
        var staebe = new SvgRenderRect(feld);
        var symbole = new SvgRenderRect(feld);
        var vorschau = new SvgDocument { Width = 200, Height = 100 };
        vorschau.Children.Add(staebe);
        vorschau.Children.Add(symbole);

        // Zwei Stäbe und ein Band; y zählt von unten (Xform spiegelt um die Feldhöhe).
        staebe.SetColors(Color.Black, Color.White, 4);
        // Bars 4 wide at x 20 and 60, so pixel (20, 50) is black and (40, 50) between them is not.
        staebe.Line(20, 10, 20, 90);
        staebe.Line(60, 10, 60, 90);
        staebe.SetColors(Color.Blue, Color.Blue, 1);
        // The band spans x 100..180 and y 40..60, so pixel (140, 50) lies inside it.
        staebe.Path(new PointF(100, 40), new PointF(180, 40), new PointF(180, 60), new PointF(100, 60), 0);
        staebe.TextV2("E1", Color.Red, new PointF(120, 80));

        // Rollsymbol aus einer Vorlage: die IDs bekommen den Präfix und sind so wieder auffindbar.
        using var vorlage = new MemoryStream(Encoding.UTF8.GetBytes(
            "<svg xmlns=\"http://www.w3.org/2000/svg\"><line id=\"lastbar\" x1=\"0\" y1=\"0\" x2=\"0\" y2=\"10\" stroke=\"green\"/></svg>"));
        symbole.AddChildren(vorlage, (150f, 5f), 1f, "+7");
        // The lookup by "+", "7" and the template ID finds the prefixed line.
        Assert.IsType<SvgLine>(symbole.FindChildById("+", "7", "lastbar"));

        // The bitmap takes the document's size of 200 × 100.
        using var bild = vorschau.Draw();
        Assert.Equal((200, 100), (bild.Width, bild.Height));
        Assert.Equal(Color.Black.ToArgb(), bild.GetPixel(20, 50).ToArgb());
        Assert.Equal(Color.Blue.ToArgb(), bild.GetPixel(140, 50).ToArgb());
        Assert.NotEqual(Color.Black.ToArgb(), bild.GetPixel(40, 50).ToArgb());
    }
}
