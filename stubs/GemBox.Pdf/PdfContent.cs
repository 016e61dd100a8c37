// Stands in for GemBox.Pdf.Content (only the members ZalbeVel calls): a page's content elements,
// here the page's images as PdfPig finds them, and saving an image as a JPEG file.
using System.Drawing;
using System.Drawing.Imaging;

namespace GemBox.Pdf.Content;

public enum PdfContentElementType { Image }

public class PdfContent
{
	internal PdfContent(UglyToad.PdfPig.Content.Page seite) => Elements = new PdfContentElementCollection(seite);

	public PdfContentElementCollection Elements { get; }
}

public class PdfContentElementCollection
{
	private readonly UglyToad.PdfPig.Content.Page Seite;

	internal PdfContentElementCollection(UglyToad.PdfPig.Content.Page seite) => Seite = seite;

	/// <summary>The page's images in content order.</summary>
	public IEnumerable<PdfContentElement> All() => Seite.GetImages().Select(b => new PdfImageContent(b));
}

public abstract class PdfContentElement
{
	public abstract PdfContentElementType ElementType { get; }
}

public sealed class PdfImageContent : PdfContentElement
{
	private readonly UglyToad.PdfPig.Content.IPdfImage Bild;

	internal PdfImageContent(UglyToad.PdfPig.Content.IPdfImage bild) => Bild = bild;

	public override PdfContentElementType ElementType => PdfContentElementType.Image;

	/// <summary>
	/// Decodes the image (PdfPig's PNG, or the stored bytes where they are a JPEG already) and writes
	/// it in the options' format.
	/// </summary>
	public void Save(string path, GemBox.Pdf.ImageSaveOptions options)
	{
		byte[] daten = Bild.TryGetPng(out var png) ? png : Bild.RawMemory.ToArray();
		using var bitmap = new Bitmap(new MemoryStream(daten));
		bitmap.Save(path, ImageFormat.Jpeg);
	}
}
