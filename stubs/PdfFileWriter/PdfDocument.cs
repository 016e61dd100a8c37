// Stands in for the PdfFileWriter library's PdfDocument, PdfPage and PdfInfo (only what SollaVik's
// label maker calls). PDFsharp 6.2.4 builds and writes the PDF.
using PdfSharp.Drawing;

namespace PdfFileWriter;

/// <summary>A PDF file being written. Coordinates and sizes are in points, origin bottom left.</summary>
public class PdfDocument
{
	internal readonly PdfSharp.Pdf.PdfDocument Dokument = new();
	internal readonly List<PdfPage> Seiten = [];
	private readonly FileStream Ausgabe;

	/// <summary>The file is opened here, so a bad or locked path fails at once.</summary>
	public PdfDocument(string fileName)
	{
		Ausgabe = new FileStream(fileName, FileMode.Create, FileAccess.Write);
	}

	/// <summary>Writes all pages to the file given to the constructor and closes it.</summary>
	public void CreateFile()
	{
		// A PDF needs at least one page.
		if(Seiten.Count == 0) new PdfPage(this, 595.28, 841.89);
		foreach(var seite in Seiten) seite.Abschliessen();
		using(Ausgabe) Dokument.Save(Ausgabe, false);
	}
}

/// <summary>A page of the document, in the given size in points.</summary>
public class PdfPage
{
	internal readonly PdfSharp.Pdf.PdfPage Seite;
	private XGraphics grafik;

	public PdfPage(PdfDocument document, double width, double height)
	{
		Seite = document.Dokument.AddPage();
		Seite.Width = XUnit.FromPoint(width);
		Seite.Height = XUnit.FromPoint(height);
		document.Seiten.Add(this);
	}

	internal double Hoehe => Seite.Height.Point;

	internal XGraphics Grafik => grafik ??= XGraphics.FromPdfPage(Seite);

	internal void Abschliessen()
	{
		grafik?.Dispose();
		grafik = null;
	}
}

/// <summary>The document's information dictionary.</summary>
public class PdfInfo
{
	private readonly PdfSharp.Pdf.PdfDocumentInformation Info;

	private PdfInfo(PdfDocument document) => Info = document.Dokument.Info;

	public static PdfInfo CreatePdfInfo(PdfDocument document) => new(document);

	public void Title(string title) => Info.Title = title;
	public void Author(string author) => Info.Author = author;
	public void Keywords(string keywords) => Info.Keywords = keywords;
	public void Subject(string subject) => Info.Subject = subject;
}
