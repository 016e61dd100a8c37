using System.Numerics;
using Melmeren;
using PdfFileWriter;

namespace SollaVik;

/// <summary>Millimetres to PDF points, and image proportions, for drawing the labels.</summary>
internal static class PdfEinheiten
{
	public static double MmToPoint(this double mm) => Einheiten.MmToPoint(mm);

	public static Punkt MmToPoint(this (double X, double Y) mm) => new(Einheiten.MmToPoint(mm.X), Einheiten.MmToPoint(mm.Y));

	/// <summary>Width divided by height.</summary>
	public static T Seitenverhaeltnis<T>(this PdfImage bild) where T : INumber<T> => T.CreateChecked(bild.WidthPix) / T.CreateChecked(bild.HeightPix);
}
