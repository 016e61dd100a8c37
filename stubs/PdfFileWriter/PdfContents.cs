// Stands in for the PdfFileWriter library's PdfContents, TextJustify, PaintOp and PdfRectangle (only
// what SollaVik's label maker calls). Drawing goes to a PDFsharp XGraphics of the page.
using System.Drawing;
using PdfSharp.Drawing;

namespace PdfFileWriter;

public enum TextJustify { Left, Center, Right }

public enum PaintOp { Fill, Stroke }

/// <summary>A rectangle in points, origin bottom left.</summary>
public class PdfRectangle(double left, double bottom, double right, double top)
{
	public double Left { get; } = left;
	public double Bottom { get; } = bottom;
	public double Right { get; } = right;
	public double Top { get; } = top;
	public double Width => Right - Left;
	public double Height => Top - Bottom;
}

/// <summary>
/// What is drawn on a page. Positions are in points from the bottom left corner (PDF's own
/// direction); they are turned into PDFsharp's top-down coordinates here.
/// </summary>
public class PdfContents
{
	private readonly XGraphics Grafik;
	private readonly double Seitenhoehe;
	private readonly Stack<XGraphicsState> Zustaende = new();
	private XColor Strichfarbe = XColors.Black, Fuellfarbe = XColors.Black;
	private double Linienbreite = 1;

	public PdfContents(PdfPage page)
	{
		Grafik = page.Grafik;
		Seitenhoehe = page.Hoehe;
	}

	public void SaveGraphicsState() => Zustaende.Push(Grafik.Save());

	public void RestoreGraphicsState() => Grafik.Restore(Zustaende.Pop());

	/// <summary>Moves the origin by x to the right and y upwards.</summary>
	public void Translate(double x, double y) => Grafik.TranslateTransform(x, -y);

	public void SetColorStroking(Color color) => Strichfarbe = XColor.FromArgb(color.ToArgb());

	public void SetColorNonStroking(Color color) => Fuellfarbe = XColor.FromArgb(color.ToArgb());

	public void SetLineWidth(double width) => Linienbreite = width;

	public void DrawLine(double x1, double y1, double x2, double y2)
		=> Grafik.DrawLine(new XPen(Strichfarbe, Linienbreite), x1, Seitenhoehe - y1, x2, Seitenhoehe - y2);

	public void DrawRectangle(double x, double y, double width, double height, PaintOp paint)
	{
		if(paint == PaintOp.Fill) Grafik.DrawRectangle(new XSolidBrush(Fuellfarbe), x, Seitenhoehe - y - height, width, height);
		else Grafik.DrawRectangle(new XPen(Strichfarbe, Linienbreite), x, Seitenhoehe - y - height, width, height);
	}

	/// <summary>(x, y) is the image's bottom left corner.</summary>
	public void DrawImage(PdfImage image, double x, double y, double width, double height)
		=> Grafik.DrawImage(image.Bild, x, Seitenhoehe - y - height, width, height);

	/// <summary>The height follows from the width and the image's aspect ratio.</summary>
	public void DrawImage(PdfImage image, double x, double y, double width)
		=> DrawImage(image, x, y, width, width * image.HeightPix / image.WidthPix);

	/// <summary>
	/// Draws the text with its baseline at y; x is its left end, centre or right end as justify
	/// says. Returns the text width. The letters are filled only: PDFsharp's core build draws no
	/// text outlines, so an outline width (the label maker always passes 0) is not drawn.
	/// </summary>
	public double DrawText(PdfFont font, double fontSize, double posX, double posY, TextJustify justify, double outlineWidth
		, Color strokingColor, Color nonStrokingColor, string text)
	{
		if(string.IsNullOrEmpty(text)) return 0;
		XFont schrift = font.Schrift(fontSize);
		double breite = Grafik.MeasureString(text, schrift).Width;
		XStringFormat format = justify switch
		{
			TextJustify.Center => XStringFormats.BaseLineCenter,
			TextJustify.Right => XStringFormats.BaseLineRight,
			_ => XStringFormats.BaseLineLeft,
		};
		Grafik.DrawString(text, schrift, new XSolidBrush(XColor.FromArgb(nonStrokingColor.ToArgb())), new XPoint(posX, Seitenhoehe - posY), format);
		return breite;
	}
}
