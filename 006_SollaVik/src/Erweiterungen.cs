/*
 * Extension helpers for PdfFileWriter contents and label layouts. DrawTextT and DrawImageT take
 * positions (and, for images, a width) in the caller's units, pass them through MmToPoint and
 * forward them to DrawText and DrawImage. The two predicates group the Etikettenlayout values
 * treated as A4 quarter height.
 */
using System.Drawing;
using Melmeren; // Producttypes...
using PdfFileWriter;

namespace SollaVik
{
	internal static class Erweiterungen
	{
		public static double DrawTextT(this PdfContents conti, PdfFont Font, double FontSize, double PosX, double PosY, TextJustify Justify, double OutlineWidth, Color StrokingColor, Color NonStokingColor, string Text)
		{
			Punkt p = (PosX, PosY).MmToPoint();
			return conti.DrawText(Font, FontSize, p.X, p.Y, Justify, OutlineWidth, StrokingColor, NonStokingColor, Text);
		}
		public static void DrawImageT(this PdfContents conti, PdfImage imi, double PosX, double PosY, double width)
		{
			Punkt p = (PosX, PosY).MmToPoint();
			conti.DrawImage(imi, p.X, p.Y, width.MmToPoint());
		}
		public static bool HoeheIsA4viertel(this Etikettenlayout layout) => layout==Etikettenlayout.eA4Hoehenviertel_Breite2tlg || layout == Etikettenlayout.eA4Hoehenviertel_Breite2tlg_2QR || layout == Etikettenlayout.eA4Hoehenviertel;
		/// <summary>
		/// Same set as HoeheIsA4viertel except eA4Hoehenviertel_Breite2tlg_2QR, so the right-hand
		/// column can hold producer text only when no second QR code is drawn.
		/// </summary>
		public static bool HoeheIsA4viertelOhne2QR(this Etikettenlayout layout) => layout==Etikettenlayout.eA4Hoehenviertel_Breite2tlg || layout == Etikettenlayout.eA4Hoehenviertel;
	}//E-klas
}//Nsp
