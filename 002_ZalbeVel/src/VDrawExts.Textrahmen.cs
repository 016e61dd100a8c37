using Melmeren;
using SharedVDraw;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdPrimaries;

namespace ZalbeVel;

public static partial class VDrawExts
{
    /// <summary>
    /// The text's box turned with the text: the width runs along <see cref="IvdText.Rotation"/> from the box corner left
    /// below the text, the height across it.
    /// </summary>
    public static OrientRechteck OrientBegrenzungsrahmen<T>(this T txt) where T : IvdText
    {
        var fig = (vdFigure)(object)txt;
        double drehung = txt.Rotation;
        // The box of the unturned text, measured about the same insertion point.
        txt.Rotation = 0;
        var box = fig.BoundingBox;
        txt.Rotation = drehung;
        Punkt ep = txt.InsertionPoint.ToPunkt();
        double dx = box.Left - ep.X, dy = box.Bottom - ep.Y;
        var (sin, cos) = Math.SinCos(drehung);
        Punkt eckeLinksUnten = new(ep.X + dx * cos - dy * sin, ep.Y + dx * sin + dy * cos);
        return new OrientRechteck(in eckeLinksUnten, box.Width, box.Height, drehung);
    }
}
