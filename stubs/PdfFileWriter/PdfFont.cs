// Stands in for the PdfFileWriter library's PdfFont (only what SollaVik's label maker calls). The
// font file is taken from Windows through GDI, as the system knows the font by name, and handed to
// PDFsharp, which embeds it.
using System.Drawing;
using System.Runtime.InteropServices;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace PdfFileWriter;

public class PdfFont
{
	private readonly string Familie;
	private readonly XFontStyleEx Stil;
	private readonly Dictionary<double, XFont> Groessen = [];

	static PdfFont()
	{
		GlobalFontSettings.FontResolver ??= new GdiSchriftaufloeser();
	}

	private PdfFont(string familie, XFontStyleEx stil)
	{
		Familie = familie;
		Stil = stil;
	}

	/// <summary>PDFsharp always embeds the (subset of the) font, so embed is taken as given.</summary>
	public static PdfFont CreatePdfFont(PdfDocument document, string fontFamilyName, FontStyle fontStyle, bool embed = true)
		=> new(fontFamilyName, (XFontStyleEx)(int)fontStyle);

	internal XFont Schrift(double groesse)
	{
		if(!Groessen.TryGetValue(groesse, out var schrift))
			Groessen[groesse] = schrift = new XFont(Familie, groesse, Stil, new XPdfFontOptions(PdfFontEncoding.Unicode));
		return schrift;
	}
}

/// <summary>Gives PDFsharp the font file that GDI selects for a family name, weight and slant.</summary>
internal sealed class GdiSchriftaufloeser : IFontResolver
{
	public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
		=> new($"{familyName}|{(bold ? 700 : 400)}|{(italic ? 1 : 0)}");

	public byte[] GetFont(string faceName)
	{
		string[] teile = faceName.Split('|');
		IntPtr schrift = CreateFontW(0, 0, 0, 0, int.Parse(teile[1]), uint.Parse(teile[2]), 0, 0, 1 /*DEFAULT_CHARSET*/, 0, 0, 0, 0, teile[0]);
		IntPtr dc = CreateCompatibleDC(IntPtr.Zero);
		try
		{
			SelectObject(dc, schrift);
			uint laenge = GetFontData(dc, 0, 0, null, 0);
			if(laenge == uint.MaxValue) return null;
			var daten = new byte[laenge];
			GetFontData(dc, 0, 0, daten, laenge);
			return daten;
		}
		finally
		{
			DeleteDC(dc);
			DeleteObject(schrift);
		}
	}

	[DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
	private static extern IntPtr CreateFontW(int height, int width, int escapement, int orientation, int weight, uint italic, uint underline
		, uint strikeOut, uint charSet, uint outPrecision, uint clipPrecision, uint quality, uint pitchAndFamily, string faceName);
	[DllImport("gdi32.dll")] private static extern IntPtr CreateCompatibleDC(IntPtr dc);
	[DllImport("gdi32.dll")] private static extern IntPtr SelectObject(IntPtr dc, IntPtr objekt);
	[DllImport("gdi32.dll")] private static extern uint GetFontData(IntPtr dc, uint table, uint offset, byte[] buffer, uint length);
	[DllImport("gdi32.dll")] private static extern bool DeleteDC(IntPtr dc);
	[DllImport("gdi32.dll")] private static extern bool DeleteObject(IntPtr objekt);
}
