// Stands in for GemBox.Pdf (only the members ZalbeVel calls): ComponentInfo, PdfDocument with its
// pages, ImageSaveOptions. PdfPig 0.1.16 reads the PDF.
using GemBox.Pdf.Content;

namespace GemBox.Pdf;

/// <summary>Takes the licence key call; the stand-in needs no key.</summary>
public static class ComponentInfo
{
	public static void SetLicense(string serialKey) { }
}

public enum ImageSaveFormat { Jpeg }

public class ImageSaveOptions(ImageSaveFormat format)
{
	public ImageSaveFormat Format { get; } = format;
	public int PageCount { get; set; } = 1;
}

/// <summary>A PDF opened for reading.</summary>
public sealed class PdfDocument : IDisposable
{
	private readonly UglyToad.PdfPig.PdfDocument Dokument;

	private PdfDocument(string path) => Dokument = UglyToad.PdfPig.PdfDocument.Open(path);

	public static PdfDocument Load(string path) => new(path);

	public IEnumerable<PdfPage> Pages => Dokument.GetPages().Select(s => new PdfPage(s));

	public void Dispose() => Dokument.Dispose();
}

public class PdfPage
{
	internal PdfPage(UglyToad.PdfPig.Content.Page seite) => Content = new PdfContent(seite);

	public PdfContent Content { get; }
}
