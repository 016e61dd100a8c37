// Stands in for iText's iText.Kernel.Pdf PdfDocument, PdfReader and PdfWriter (only what ZalbeVel's
// PlotMgr calls to merge PDFs into one). PDFsharp 6.2.4 reads, copies and writes the pages.
using PdfSharp.Pdf.IO;

namespace iText.Kernel.Pdf;

/// <summary>A PDF file to read pages from.</summary>
public class PdfReader(string filename)
{
	internal string Dateipfad { get; } = filename;
}

/// <summary>A PDF file to write; it is written when its PdfDocument is disposed.</summary>
public class PdfWriter(string filename)
{
	internal string Dateipfad { get; } = filename;
}

/// <summary>A document opened either for reading (PdfReader) or for writing (PdfWriter).</summary>
public class PdfDocument : IDisposable
{
	private readonly PdfSharp.Pdf.PdfDocument Dokument;
	private readonly string Zielpfad;

	public PdfDocument(PdfReader reader) => Dokument = PdfSharp.Pdf.IO.PdfReader.Open(reader.Dateipfad, PdfDocumentOpenMode.Import);

	public PdfDocument(PdfWriter writer)
	{
		Dokument = new PdfSharp.Pdf.PdfDocument();
		Zielpfad = writer.Dateipfad;
	}

	public int GetNumberOfPages() => Dokument.PageCount;

	/// <summary>Appends pages pageFrom to pageTo (1-based, inclusive) to the end of toDocument.</summary>
	public void CopyPagesTo(int pageFrom, int pageTo, PdfDocument toDocument)
	{
		for(int i = pageFrom; i <= pageTo; i++)
			toDocument.Dokument.AddPage(Dokument.Pages[i - 1]);
	}

	/// <summary>A document for writing is saved to its file here.</summary>
	public void Dispose()
	{
		if(Zielpfad != null) Dokument.Save(Zielpfad);
		Dokument.Dispose();
	}
}
