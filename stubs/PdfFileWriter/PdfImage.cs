// Stands in for the PdfFileWriter library's PdfImage, QREncoder and ErrorCorrection (only what
// SollaVik's label maker calls). QRCoder encodes the QR code; System.Drawing reads image files and
// PDFsharp embeds the result.
using System.Drawing;
using System.Drawing.Imaging;
using PdfSharp.Drawing;
using QRCoder;

namespace PdfFileWriter;

public enum ErrorCorrection { L, M, Q, H }

/// <summary>Encodes a text as a QR code; LoadImage of a PdfImage turns it into an image.</summary>
public class QREncoder
{
	public ErrorCorrection ErrorCorrection { get; set; } = ErrorCorrection.M;
	/// <summary>Pixels per module.</summary>
	public int ModuleSize { get; set; } = 2;
	/// <summary>White border in modules.</summary>
	public int QuietZone { get; set; } = 4;

	/// <summary>The code's modules without border, true for dark.</summary>
	internal bool[,] Module { get; private set; }

	public void Encode(string text)
	{
		using var generator = new QRCodeGenerator();
		using QRCodeData daten = generator.CreateQrCode(text, (QRCodeGenerator.ECCLevel)Enum.Parse(typeof(QRCodeGenerator.ECCLevel), ErrorCorrection.ToString()));
		// QRCoder's matrix carries a quiet zone of 4 modules; it is cut off here and QuietZone drawn instead.
		const int rand = 4;
		int n = daten.ModuleMatrix.Count - 2 * rand;
		Module = new bool[n, n];
		for(int z = 0; z < n; z++)
			for(int s = 0; s < n; s++)
				Module[z, s] = daten.ModuleMatrix[z + rand][s + rand];
	}
}

/// <summary>An image to draw on pages of the document.</summary>
public class PdfImage
{
	/// <summary>Pixels per inch the image is meant for; the image keeps its own pixels.</summary>
	public double Resolution { get; set; }
	/// <summary>JPEG quality (1 to 100) for photos; below 1 the image is stored losslessly.</summary>
	public int ImageQuality { get; set; } = -1;
	public int WidthPix { get; private set; }
	public int HeightPix { get; private set; }
	internal XImage Bild { get; private set; }
	private MemoryStream Daten;

	public PdfImage(PdfDocument document) { }

	public void LoadImage(string imageFileName)
	{
		using var bild = new Bitmap(imageFileName);
		Uebernehmen(bild, Image.IsAlphaPixelFormat(bild.PixelFormat) ? 0 : ImageQuality);
	}

	public void LoadImage(QREncoder qr)
	{
		int n = qr.Module.GetLength(0), m = qr.ModuleSize, rand = qr.QuietZone * m;
		using var bild = new Bitmap(n * m + 2 * rand, n * m + 2 * rand, PixelFormat.Format24bppRgb);
		using(var g = Graphics.FromImage(bild))
		{
			g.Clear(Color.White);
			for(int z = 0; z < n; z++)
				for(int s = 0; s < n; s++)
					if(qr.Module[z, s]) g.FillRectangle(Brushes.Black, rand + s * m, rand + z * m, m, m);
		}
		Uebernehmen(bild, 0);
		// Modules stay sharp edged when the small image is drawn large.
		Bild.Interpolate = false;
	}

	private void Uebernehmen(Bitmap bild, int jpegQualitaet)
	{
		WidthPix = bild.Width;
		HeightPix = bild.Height;
		Daten = new MemoryStream();
		if(jpegQualitaet > 0)
		{
			var parameter = new EncoderParameters(1);
			parameter.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)Math.Min(jpegQualitaet, 100));
			bild.Save(Daten, ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid), parameter);
		}
		else bild.Save(Daten, ImageFormat.Png);
		Daten.Position = 0;
		Bild = XImage.FromStream(Daten);
	}

	/// <summary>
	/// The largest rectangle of the image's aspect ratio that fits a box of width x height (box
	/// origin at 0,0, bottom left), placed in the box as alignment says.
	/// </summary>
	public PdfRectangle ImageSizePosition(double width, double height, ContentAlignment alignment)
	{
		double skala = Math.Min(width / WidthPix, height / HeightPix);
		double b = WidthPix * skala, h = HeightPix * skala;
		double links = alignment switch
		{
			ContentAlignment.TopLeft or ContentAlignment.MiddleLeft or ContentAlignment.BottomLeft => 0,
			ContentAlignment.TopRight or ContentAlignment.MiddleRight or ContentAlignment.BottomRight => width - b,
			_ => (width - b) / 2,
		};
		double unten = alignment switch
		{
			ContentAlignment.TopLeft or ContentAlignment.TopCenter or ContentAlignment.TopRight => height - h,
			ContentAlignment.BottomLeft or ContentAlignment.BottomCenter or ContentAlignment.BottomRight => 0,
			_ => (height - h) / 2,
		};
		return new PdfRectangle(links, unten, links + b, unten + h);
	}
}
