// Stands in for the PdfFileWriter library's PdfFont (only what SollaVik's label maker calls). The
// font file is found as Windows lists it by name and handed straight to PDFsharp, which embeds it;
// PDFsharp's process-wide font resolver is left to the other parts that set one.
using System.Drawing;
using Microsoft.Win32;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace PdfFileWriter;

public class PdfFont
{
	private readonly XGlyphTypeface Schnitt;
	private readonly XStyleSimulations Simulation;
	private readonly Dictionary<double, XFont> Groessen = [];

	/// <summary>
	/// A style without a file of its own takes the family's regular file, made bold or italic by
	/// PDFsharp. Where Windows lacks Arial (as under Wine), its metric twin Liberation Sans is
	/// taken. A family with no file at all fails here.
	/// </summary>
	private PdfFont(string familie, FontStyle stil)
	{
		if(Datei(familie, "") == null && familie.Equals("Arial", StringComparison.OrdinalIgnoreCase)) familie = "Liberation Sans";
		string stilname = (stil.HasFlag(FontStyle.Bold) ? " Bold" : "") + (stil.HasFlag(FontStyle.Italic) ? " Italic" : "");
		string datei = Datei(familie, stilname);
		if(datei == null)
		{
			datei = Datei(familie, "") ?? throw new ArgumentException($"No font file found for the family '{familie}'.");
			Simulation = (stil.HasFlag(FontStyle.Bold) ? XStyleSimulations.BoldSimulation : 0) | (stil.HasFlag(FontStyle.Italic) ? XStyleSimulations.ItalicSimulation : 0);
		}
		Schnitt = new XGlyphTypeface(XFontSource.GetOrCreateFrom(File.ReadAllBytes(datei)));
	}

	/// <summary>PDFsharp always embeds the (subset of the) font, so embed is taken as given.</summary>
	public static PdfFont CreatePdfFont(PdfDocument document, string fontFamilyName, FontStyle fontStyle, bool embed = true)
		=> new(fontFamilyName, fontStyle);

	internal XFont Schrift(double groesse)
	{
		if(!Groessen.TryGetValue(groesse, out var schrift))
			Groessen[groesse] = schrift = new XFont(Schnitt, groesse, new XPdfFontOptions(PdfFontEncoding.Unicode), Simulation);
		return schrift;
	}

	/// <summary>
	/// The font file of a family and style as Windows lists it in its registry ("Arial Bold
	/// (TrueType)" = arialbd.ttf, a name in the fonts folder or a full path), or null.
	/// </summary>
	private static string Datei(string familie, string stil)
	{
		using RegistryKey schriften = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Fonts");
		if(schriften?.GetValue($"{familie}{stil} (TrueType)") is not string datei) return null;
		datei = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), datei);
		return File.Exists(datei) ? datei : null;
	}
}
