using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using Melmeren;
using PdfFileWriter;

namespace SollaVik
{
	public partial class LabelMaker
	{
		private static readonly string[] Logobilddateiendungen = [".bmp", ".png", ".jpg"];

		/// <summary>
		/// Rows of a label: text rows lie at whole multiples of height/Zeilenanzahl above its bottom.
		/// </summary>
		private const int Zeilenanzahl = 8;

		/// <summary>
		/// File names of logo 1 and logo 2 ("1" and "2" as BMP, PNG or JPG) in the folder; null for
		/// a logo that is not there.
		/// </summary>
		internal static (string logo1dateiname, string logo2dateiname) Logodateinamen(string ordnerpfad)
			=> (Logodateiname(ordnerpfad, BasisdateinameLogo1), Logodateiname(ordnerpfad, BasisdateinameLogo2));

		private static string Logodateiname(string ordnerpfad, string basisname)
			=> Logobilddateiendungen.Select(endung => basisname + endung).FirstOrDefault(name => File.Exists(Path.Join(ordnerpfad, name)));

		/// <summary>
		/// Product line (length/width) and mass of the label's mat in the target units.
		/// </summary>
		internal static void Produktangaben(Teppich carp, bool isimperial, out string produktbez, out string produktmas7)
		{
			var (laengeneinheit, laengenfaktor, masseneinheit, massenfaktor) = Zieleinheiten(isimperial);
			var inv = CultureInfo.InvariantCulture;
			produktbez = $"{VerhaeltnistextLB_()}{(carp.Laenge * laengenfaktor).ToString("0.##", inv)} / {(carp.Breite * laengenfaktor).ToString("0.##", inv)} {laengeneinheit.Bezeichnung()}";
			produktmas7 = $"{(carp.Gesamtmasse * massenfaktor).ToString("0.0", inv)} {masseneinheit.Bezeichnung()}";
		}

		/// <summary>
		/// One label on a page of its own, A6 of the chosen paper standard in landscape: designation,
		/// logos, project and product on the left, the producer on the right, the QR code unless the
		/// settings leave it out (SinglePage). DoFill colours the page by mat type.
		/// </summary>
		private void PerEtikett(Teppich carp, ref Etikettoptionen optionen)
		{
			var papierMM = A4aequivMM(.5f);
			if(papierMM.Breite < papierMM.Laenge) papierMM = papierMM.Ausgetauscht();
			gl_cont = new PdfContents(new PdfPage(DocumentPDF, papierMM.Breite.MmToPoint(), papierMM.Laenge.MmToPoint()));
			if(Registrynode.Eintragswert<int>("DoFill", false) == 1)
			{
				gl_cont.SetColorNonStroking(Hintergrundfarbe(carp));
				gl_cont.DrawRectangle(0, 0, papierMM.Breite.MmToPoint(), papierMM.Laenge.MmToPoint(), PaintOp.Fill);
			}
			var e = Etikettkontext_(carp, Etikettenlayout.Standard, papierMM, papierMM.Laenge, 0);
			var zeilengruppeA = new FiniteArithFolge<double>(5, 8, stackalloc double[4]);
			var zeilengruppeB = new FiniteArithFolge<double>(3, 6, stackalloc double[4]);
			BezeichnungZeichnen(ref e);
			LogosEinfuegen(Etikettenlayout.Standard, ref e);
			ZeichneProjektangaben(zeilengruppeA, ref e);
			ZeichneProduktUndMasse(zeilengruppeB, ref e);
			ZeichneProduzent(zeilengruppeA, ref e);
			optionen.wQRCode &= Registrynode.Eintragswert<int>("SinglePage", false) != 1;
			if(optionen.wQRCode) QrCodesEinfuegen(carp, papierMM, gl_cont, e.yOffset, Etikettenlayout.Standard, e.space);
		}

		/// <summary>
		/// One label in quarter <paramref name="platz" /> (0 at the top) of an A4-equivalent page;
		/// quarter 0 starts a new page. A cut line closes each quarter below and, in the layouts
		/// split across the width, separates the two parts.
		/// </summary>
		private void PerEtikettTrennformat4Hoehenviertel(Teppich carp, Melmeren.Index platz)
		{
			var layout = (Etikettenlayout)Registrynode.Eintragswert<int>("LayoutIndex", false);
			var papierMM = A4aequivMM(1f);
			double hoehe = papierMM.Laenge * A4aequivHoehenviertelTrennformat.A4Hoehenfaktor;
			if(platz.Wert == 0) gl_cont = new PdfContents(new PdfPage(DocumentPDF, papierMM.Breite.MmToPoint(), papierMM.Laenge.MmToPoint()));
			double yOffset = (3 - platz.Wert) * hoehe;
			gl_cont.SetColorStroking(Color.Gray);
			gl_cont.SetLineWidth(0.5);
			gl_cont.DrawLine(0, yOffset.MmToPoint(), papierMM.Breite.MmToPoint(), yOffset.MmToPoint());
			if(layout != Etikettenlayout.eA4Hoehenviertel)
			{
				double trennX = (A4aequivHoehenviertelTrennformat.TrennformatErstabschnittsproportion * papierMM.Breite).MmToPoint();
				gl_cont.DrawLine(trennX, yOffset.MmToPoint(), trennX, (yOffset + hoehe).MmToPoint());
			}
			var e = Etikettkontext_(carp, layout, papierMM, hoehe, yOffset);
			var zeilengruppeA = new FiniteArithFolge<double>(5, 8, stackalloc double[4]);
			var zeilengruppeB = new FiniteArithFolge<double>(3, 6, stackalloc double[4]);
			BezeichnungZeichnen(ref e);
			LogosEinfuegen(layout, ref e);
			ZeichneProjektangaben(zeilengruppeA, ref e);
			// The right column takes group B from its first row, so it comes before the product rows.
			ZeichneRechteSpalte(papierMM, gl_cont, yOffset, zeilengruppeA, e.space, e.projektnr, e.projvollname, zeilengruppeB, ref e);
			ZeichneProduktUndMasse(zeilengruppeB, ref e);
			QrCodesEinfuegen(carp, papierMM, gl_cont, yOffset, layout, e.space);
		}

		/// <summary>
		/// The A4-equivalent sheet of the paper standard chosen in the settings, scaled by the factor,
		/// in millimetres.
		/// </summary>
		private Abmessungen<double> A4aequivMM(float faktor)
		{
			var std = Papiergroesse.Papierstandards[Registrynode.Eintragswert<int>("PaperStd", false)];
			var pg = new Papiergroesse(std.A4Equiv(), (faktor, faktor));
			double zuMM = pg.Einheit.FaktorTo(LaengeneinheitStufe.mm);
			return new(pg.Breite * zuMM, pg.Hoehe * zuMM);
		}

		private Etikettkontext Etikettkontext_(Teppich carp, Etikettenlayout layout, in Abmessungen<double> papierMM, double etiketthoeheMM, double yOffsetMM)
		{
			Etikettkontext e;
			e.carp = carp;
			e.etikettenlayout = layout;
			e.papiergroesseMM = papierMM;
			e.conti = gl_cont;
			e.space = etiketthoeheMM / Zeilenanzahl;
			e.papierrandMM = Einzelrandsproportion * etiketthoeheMM / 2;
			e.yOffset = yOffsetMM;
			e.projektnr = BenutzerTextueberschreibungen[5] ?? carp.Bauteil.Projektbez;
			e.projvollname = BenutzerTextueberschreibungen[9] ?? carp.Bauteil.Projektvollname ?? "";
			e.normalschriftart = NormalFont;
			e.isimperial = Registrynode.Eintragswert<int>("IsImperial", false) == 1;
			return e;
		}

		/// <summary>The producer's lines in the right column, from the right column's first row down.</summary>
		private void ZeichneProduzent(FiniteArithFolge<double> zeilengruppeA, ref Etikettkontext e)
		{
			zeilengruppeA.Zuruecksetzen();
			zeilengruppeA.Next(2);
			double x = A4aequivHoehenviertelTrennformat.TrennformatZweitabschnittsSchreibintervallstelle * e.papiergroesseMM.Breite;
			double y = zeilengruppeA.Stand * e.space + e.yOffset;
			double schriftgroesse = 10 * ProduzententextSchriftgroesseFaktor;
			foreach(string zeile in Produzenteninfos(e.carp.Adressen.Produzent))
			{
				e.conti.DrawTextT(NormalFont, schriftgroesse, x, y, TextJustify.Left, 0, Color.Black, Color.Black, zeile);
				y -= Einheiten.PointToMm(1.2 * schriftgroesse);
			}
		}

		private static Color Hintergrundfarbe(Teppich carp)
			=> carp.MelmerenType.HasFlag(MelmerenArten.ezFire) ? Color.MistyRose
			: carp.MelmerenType.HasFlag(MelmerenArten.ezWall) ? Color.LightCyan
			: carp.MelmerenType.HasFlag(MelmerenArten.ezDynamic) ? Color.Honeydew
			: Color.LightYellow;
	}
}
