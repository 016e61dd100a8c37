/*
 * Builds a PDF of labels. The constructor opens the PdfDocument and sets up metadata, fonts and
 * registry settings. AddLabel or AddLabelA4Hoehenviertel then read a TEC or PXML file and render
 * one label per Buenddaten entry of every product, and CreatePdf writes the file. ErrCode is the
 * shared failure state: once the constructor fails it is 1, and the add and create calls return it
 * without doing any work. Text set through OverrideTexts takes precedence over file data, and the
 * private drawing helpers pass their layout values to each other in an Etikettkontext held by ref.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Intrinsics;
using System.Windows.Forms;
using OneOf;
using Melmeren;
using static Melmeren.BamSprache; // Uebersetzung
using static Melmeren.String_;
using PdfFileWriter;
using static SollaVik.Erweiterungen;

namespace SollaVik
{
	public partial class LabelMaker
	{
		public LabelMaker(string filename, WinRegistrySpeicherort registrynode, string BamTAGversion = "", (string logo1dateiname, string logo2dateiname) logodateinamen = default)
		{
			Registrynode = registrynode;
			// If the document cannot be created, the constructor returns early, so fonts, metadata
			// and registry settings stay unset; ErrCode 1 is what keeps later calls from using
			// them.
			try
			{
				DocumentPDF = new PdfDocument(filename);
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message);
				ErrCode = 1;
				return;
			}
			ErrCode = 0;
			// User logos are looked up here until SetLogoPath replaces the folder.
			Logosordnerpfad = Application.StartupPath;      // Standardlogopfad
			PdfInfo info = PdfInfo.CreatePdfInfo(DocumentPDF); // Optional Metadaten
			info.Title("SollaVik" + BamTAGversion);
			info.Author("Musterfirma AG");
			info.Keywords("MELMEREN Reinforcement");
			info.Subject("MELMEREN Label");
			NormalFont = PdfFont.CreatePdfFont(DocumentPDF, "Arial", FontStyle.Regular, true);
			BoldFont = PdfFont.CreatePdfFont(DocumentPDF, "Arial", FontStyle.Bold, true);
			DateipfadPDF = filename;
			// Ten override slots, in the order of the OverrideTexts parameters: 0 to 4 producer
			// data, 5 project number, 6 site, 7 component name, 8 component number, 9 full project
			// name. A null slot means the file data is used.
			BenutzerTextueberschreibungen = new string[10];
			// A null file name in the tuple keeps the default "1.bmp" or "2.bmp".
			if(logodateinamen.logo1dateiname != null) DateinameLogo1 = logodateinamen.logo1dateiname;
			if(logodateinamen.logo2dateiname != null) DateinameLogo2 = logodateinamen.logo2dateiname;
			EinstellungsProduzenteninfosAnwenden = Registrynode.Eintragswert<int>("FixedPr", false) == 1;
			// The registry value is a percentage: a stored 80 gives a factor of 0.8, and a stored
			// 0 is passed through ErsatzFallsGleich(0, 100) so it gives 1.0.
			ProduzententextSchriftgroesseFaktor = Registrynode.Eintragswert<int>("Tx1Fact", false).ErsatzFallsGleich(0, 100)/100.0;
		}//Ktor endet

		public bool IsFileError()
		{
			return ErrCode == 1;
		}

		/*
		*	Wenn das Bild nicht standartmäßig im Ausführungsordner sein
		*	soll, muss man den Bildspeicherort angeben. (z.B. "C://Daten//Bilder//")
		*   Ist auch der Pfad nicht richtig, werden defaultmäßig Dateinamen angenommen
		*/

		private readonly PdfDocument DocumentPDF;
		private readonly PdfFont NormalFont;
		private readonly PdfFont BoldFont;
		private readonly String DateipfadPDF;
		private readonly string[] BenutzerTextueberschreibungen;
		private String Logosordnerpfad;
		/// <summary>
		/// 0 means no error, 1 means the PDF could not be created, and 2 means AddLabel was given a
		/// file path that does not exist.
		/// </summary>
		private int ErrCode;
		private readonly WinRegistrySpeicherort Registrynode;
		private readonly bool EinstellungsProduzenteninfosAnwenden;
		private readonly double ProduzententextSchriftgroesseFaktor;

		public const double Titel_WertWortabstandAufAttereretikett = 18;
		public const byte TeppichbezRichtmaxzeichenanzahl = 14;
		public static PdfContents gl_cont;
		private const String BasisdateinameLogo1 = "1";
		private const String BasisdateinameLogo2 = "2";
		internal const String DefaultDateinameLogo1 = BasisdateinameLogo1+".bmp";
		internal const String DefaultDateinameLogo2 = BasisdateinameLogo2+".bmp";
		private const float Einzelrandsproportion = 0.1f;

		/// <summary>
		/// Proportions for the quarter-height split format: each label is a quarter of the A4
		/// height, and its width is split into a first section of 0.6 and a second section of 0.4.
		/// </summary>
		internal static class A4aequivHoehenviertelTrennformat
		{
			internal const float A4Hoehenfaktor = 1f/4;
			internal const float TrennformatErstabschnittsproportion =  0.6f;
			internal const float TrennformatZweitabschnittsproportion = 1f-TrennformatErstabschnittsproportion;
			internal const float TrennformatZweitabschnittsSchreibintervallstelle = 0.62f; // Hübsche Stelle zwischen 0.6 und,
			// der 1.0-Rändern des Zweitabschnitts, um noch in die komfortablere Hälfte des Zweitabschnitts zu gelangen
		} // nested class

		private String DateinameLogo1 = DefaultDateinameLogo1;
		private String DateinameLogo2 = DefaultDateinameLogo2;

		/// <summary>
		/// Returns false without drawing when the file is missing. The image height in mm is
		/// converted and multiplied by bildskalierfaktor, and the width follows from the image's
		/// aspect ratio. A double argument is a writing-area width in points: the image is centred
		/// horizontally in it, 10 points up. A Punkt argument is an absolute position in mm.
		/// </summary>
		private bool BildEinfuegen(bool isBenutzerlogo, string bilddateiname, PdfDocument doc, PdfContents contents
			, double bildhoeheMM, OneOf<double, Punkt> schreibbereichsbreitePT_oder_OrtMM, double bildskalierfaktor = 1)
		{
			// Liefert, ob der Bilddateiname am Logopfad gefunden wurde.
			String Imgpathwithfilename = Path.Join(isBenutzerlogo
				? Logosordnerpfad
				: Application.StartupPath, bilddateiname);
			if(!File.Exists(Imgpathwithfilename)) return false;
			var img1 = new PdfImage(doc) {Resolution = 96, ImageQuality = 50}; // doc
			img1.LoadImage(Imgpathwithfilename);
			// The graphics state is saved so that the Translate below applies only to this image;
			// RestoreGraphicsState undoes it before the next drawing call.
			contents.SaveGraphicsState(); // contents
			double skalierteBildlaenge = (bildhoeheMM.MmToPoint()) * bildskalierfaktor; // hoehe
			var bilddimens = Abmessungen<double>.AusLaenge(new Faktor<double>(img1.Seitenverhaeltnis<double>()), skalierteBildlaenge);
			Vector128<double> offsetPositionen;
			if(schreibbereichsbreitePT_oder_OrtMM.IsT0)
			{
				offsetPositionen = Vector128.Create(bilddimens.LinkskoordBeimZentriertIm(schreibbereichsbreitePT_oder_OrtMM.AsT0)
					, 10);
			}
			else
			{
				Punkt offsetpont = schreibbereichsbreitePT_oder_OrtMM.AsT1;
				Vector128<double> OS = offsetpont.AsVector128();
				offsetPositionen = Einheiten.MmToPoint(ref OS);
			}

			contents.Translate(offsetPositionen[0],offsetPositionen[1]);
			PdfRectangle imageSize = img1.ImageSizePosition(bilddimens.Breite, bilddimens.AliasHoehe, ContentAlignment.MiddleCenter);
			contents.DrawImage(img1, imageSize.Left, imageSize.Bottom, imageSize.Width, imageSize.Height);
			contents.RestoreGraphicsState();
			return true;
		}

		public void SetLogoPath(string path)
		{
			// Trailing backslashes are removed before the folder is checked. When the folder does
			// not exist, the path is still kept, but the logo file names stay as they were.
			Logosordnerpfad = path.TrimEnd('\\');
			if(Directory.Exists(Logosordnerpfad))
			{
				var (logo1dateiname, logo2dateiname) = Logodateinamen(Logosordnerpfad);
				if(logo1dateiname != null) DateinameLogo1 = logo1dateiname;
				if(logo2dateiname != null) DateinameLogo2 = logo2dateiname;
			}
		}

		/// <summary>
		/// Null arguments leave the existing slot unchanged, so a value set once cannot be cleared
		/// with null; an empty string still counts as an override.
		/// </summary>
		public void OverrideTexts(string Hersteller_name, string Hersteller_str, string Hersteller_PLZ, string Hersteller_tel, string Hersteller_fax
			, string ProjNr = null, string Baustelle = null, string Bauteilbez = null, string BauteilNr = null, string Projektvollname = null)
		{
			string[] e = BenutzerTextueberschreibungen;
			if(Hersteller_name != null) e[0] = Hersteller_name;
			if(Hersteller_str != null) e[1] = Hersteller_str;
			if(Hersteller_PLZ != null) e[2] = Hersteller_PLZ;
			if(Hersteller_tel != null) e[3] = Hersteller_tel;
			if(Hersteller_fax != null) e[4] = Hersteller_fax;
			if(ProjNr != null) e[5] = ProjNr;
			if(Baustelle != null) e[6] = Baustelle;
			if(Bauteilbez != null) e[7] = Bauteilbez;
			if(BauteilNr != null) e[8] = BauteilNr;
			if(Projektvollname != null) e[9] = Projektvollname;
		}//M


		/// <summary>
		/// Producer lines in the order name, street, postcode and town, phone, fax, each taken from
		/// override slots 0 to 4 when set.
		/// </summary>
		internal string[] Produzenteninfos(Kontaktdaten produzent)
		{
			string[] ret = new string[5];
			string[] restt = BenutzerTextueberschreibungen;
			ret[0] = restt[0] ?? produzent.Vollnamen();
			ret[1] = restt[1] ?? produzent.Strasse;
			ret[2] = restt[2] ?? produzent.PLZ_Ort(' ');
			ret[3] = restt[3] ?? produzent.Telefon;
			ret[4] = restt[4] ?? produzent.Fax;
			return ret;
		}//M

		/// <summary>
		/// Returns null when there is no label or its Bez is null or empty. The encoded text is
		/// Bez, a space, then override slot 5 if set, otherwise the component's Projektbez. Error
		/// correction level H is used.
		/// </summary>
		private PdfImage DoQr(Teppich carp)
		{
			if(carp==null) return null;
			if(carp.Bez == null) return null;
			if(carp.Bez.Length == 0) return null;
			var qr = new QREncoder { ErrorCorrection = ErrorCorrection.H, ModuleSize = 1, QuietZone = 4 };
			string qrtext = carp.Bez+" ";
			qrtext += BenutzerTextueberschreibungen[5]??carp.Bauteil.Projektbez;
			qr.Encode(qrtext);
			var img = new PdfImage(DocumentPDF);
			img.LoadImage(qr);
			return img;
		}//M

		public int AddLabel(string tecpath)
		{
			// Options are filled before the ErrCode check and are passed by ref into every
			// PerEtikett call for this file.
			Etikettoptionen optionen;
			optionen.Maker = this;
			optionen.wQRCode = true;
			if(ErrCode !=0) return ErrCode;
			if(!File.Exists(tecpath))
			{
				MessageBox.Show($"Path does not exist '{tecpath}'");
				return ErrCode = 2;
			} // dateiprüfung

			// The out flag is named isTEC in ReadXMLorTEC, so Ispxml ends up true for files that
			// are not TEC. One Teppich object is reused and refilled for every label.
			var productlist = ReadXMLorTEC(tecpath, out var isPXML, out var bt);
			// Etikettenobjekt
			var carp = new Teppich { Ispxml = (!isPXML) };
			foreach(var product in productlist)
			{
				// produkt ist im Produkt zusammengefasstes Etikett des Teppichs (Buenddatum).
				for(int carpi = 0; carpi < product.Buenddaten.Count; carpi++)
				{
					carp.UebernehmeDatenAus(product, carpi, nurProduktesDaten: true, bt);
					PerEtikett(carp, ref optionen);
				}//FOR
			}//FOR

			// Also returns 0 when reading failed, because ReadXMLorTEC then yields an empty list
			// and no label is added.
			return 0;
		}//M

		public int AddLabelA4Hoehenviertel(string tecpath, FiniteArithFolge<int> etikettenindexProBlattseite)
		{
			if(ErrCode !=0) return ErrCode;
			if(!File.Exists(tecpath))
			{
				MessageBox.Show($"Path does not exist '{tecpath}'");
				// This path returns 1 without setting ErrCode, so later calls on the same instance
				// are not blocked by it.
				return 1;
			} // dateiprüfung

			var productlist = ReadXMLorTEC(tecpath, out var isPXML, out var bt);
			// Etikettenobjekt
			var carp = new Teppich { Ispxml = (!isPXML) };
			foreach(var product in productlist)
			{
				// produkt ist im Produkt zusammengefasstes Etikett des Teppichs (Buenddatum).
				for(int carpi = 0; carpi < product.Buenddaten.Count; carpi++)
				{
					carp.UebernehmeDatenAus(product, carpi, nurProduktesDaten: true, bt);
					// Stand gives the label's slot on the current sheet side; Next advances the
					// arithmetic sequence after each label, so consecutive labels fill consecutive
					// slots.
					PerEtikettTrennformat4Hoehenviertel(carp, (Melmeren.Index)etikettenindexProBlattseite.Stand);
					etikettenindexProBlattseite.Next();
				}//FOR
			}//FOR

			return 0;
		}//M

		/// <summary>
		/// Returns length and mass unit stages together with conversion factors for the label
		/// values. The metric case uses factor 1 for both, so values pass through unchanged.
		/// </summary>
		private static (LaengeneinheitStufe digits, double digitsvorfaktor, MasseneinheitStufe weightdigits, float gewichtsvorfaktor) Zieleinheiten(bool isimperial)
		{
			if(isimperial)
			{
				LaengeneinheitStufe digits = (LaengeneinheitStufe)(-3);
				return (digits, 0.0032808398950131233, (MasseneinheitStufe)(-2), 2.2046227F);
			}
			else
				return ((LaengeneinheitStufe)1, 1, (MasseneinheitStufe)2, 1);
		}//M Zieleinheiten

		public int CreatePdf(bool startpdfreader = true)
		{
			if(ErrCode !=0) return ErrCode;
			// Writes the whole document to DateipfadPDF; any labels added after this call are not
			// part of the written file.
			DocumentPDF.CreateFile();
			if(startpdfreader) SystempfadMgr.DateiAusfuehren(DateipfadPDF);
			return ErrCode;
		}//M

		/// <summary>
		/// Lädt pxml ODER tec datei
		/// </summary>
		public static List<ProductPXML> ReadXMLorTEC(string filepath, out bool isTEC, out BauteilDaten bauteil)
		{
			Aufgabenbericht res;
			List<ProductPXML> productlist;
			// The out flag is assigned inside the condition, so it is set before either branch
			// runs.
			if(isTEC = BamProduktion.DateipfadIsTEC(filepath))
			{
				//MelmeRen ebenfalls
				res = MelmeRen.Dateilesen(filepath, out List<Stab3D> stabdaten, out Teppichdaten tdata, out _, out bauteil);
				// A TEC file holds a single label set, so it is wrapped as one ProductPXML with a
				// single Teppichdaten and a single Stab3D list, letting callers loop over both
				// formats the same way.
				productlist = [
					new ProductPXML([tdata], [stabdaten], [])
				];
			}
			else res = BamPXML.Dateilesen(filepath, out productlist, out bauteil);
			// datei einlesen
			if(res.IsFehler())
			{
				Melmeren.MsgBox.FehlerfallMelden(res);
				// After an error has been reported, callers get an empty list instead of partial
				// data.
				productlist = [];
			}//IF(ZZEh)

			return productlist;
		}//M

		private static string VerhaeltnistextLB_() => Uebersetzung(1700, "L/B") + ": ";

		/// <summary>
		/// Flags are checked in a fixed order: a label carrying both ezFire and ezWall gets the
		/// ezFire image. A label with none of the three flags gets the default image with height
		/// 26.
		/// </summary>
		private static string BamteclogoDateiname(Teppich carp, out int bildhoehe)
		{
			bildhoehe = 26;
			string dateiname = "MelmeRen_int2.jpg";
			if(carp.MelmerenType.HasFlag(MelmerenArten.ezFire))
			{
				dateiname = "MelmeRen-RED.jpg";
				bildhoehe = 22;
			}
			else if(carp.MelmerenType.HasFlag(MelmerenArten.ezWall))
			{
				dateiname = "melmeren wall2.jpg";
				bildhoehe = 20;
			}
			else if(carp.MelmerenType.HasFlag(MelmerenArten.ezDynamic))
			{
				dateiname = "MELMEREN DYN.jpg";
				bildhoehe = 23;
			}//IF2
			return dateiname;
		}

		private struct Etikettoptionen
		{
			public LabelMaker Maker;
			public bool wQRCode;
		}

		private struct Etikettkontext
		{
			public string projvollname;
			public PdfContents conti;
			public double papierrandMM;
			public double space;
			public double yOffset;
			public string projektnr;
			public Teppich carp;
			public Etikettenlayout etikettenlayout;
			public PdfFont normalschriftart;
			public bool isimperial;
			public Abmessungen<double> papiergroesseMM;
		}

		private void ZeichneProjektangaben(FiniteArithFolge<double> zeilengruppeA, ref Etikettkontext e)
		{
			// Long project names shrink the font: a 40-character name gives 30/40 = 0.75, so 12 pt
			// becomes 9 pt. An empty name gives 30/0 = infinity in double arithmetic, and Math.Min
			// returns 1.
			var scale7 = Math.Min(1.0, 30.0/e.projvollname.Length);
			 // Projektnummer
			 e.conti.DrawTextT(NormalFont, 10, e.papierrandMM
				, zeilengruppeA.Stand*e.space+e.yOffset, TextJustify.Left, 0, Color.Black, Color.Black
				, Uebersetzung(22, "Projekt-Nr."));
			e.conti.DrawTextT(BoldFont, 12, e.papierrandMM+Titel_WertWortabstandAufAttereretikett
				, zeilengruppeA.Stand*e.space+e.yOffset, TextJustify.Left, 0, Color.Black, Color.Black, e.projektnr);
			// Projekt
			zeilengruppeA.Next();
			e.conti.DrawTextT(NormalFont, 10, e.papierrandMM
				, zeilengruppeA.Stand*e.space+e.yOffset, TextJustify.Left, 0, Color.Black, Color.Black
				, Uebersetzung(333, "Projekt"));
			e.conti.DrawTextT(BoldFont, 12*scale7, e.papierrandMM+Titel_WertWortabstandAufAttereretikett
				, zeilengruppeA.Stand*e.space+e.yOffset, TextJustify.Left, 0, Color.Black, Color.Black, e.projvollname);
			// The component line, and the row it uses, appears only when override slot 8 or the
			// component's Vollname is non-empty.
			if(!string.IsNullOrEmpty(BenutzerTextueberschreibungen[8] ?? e.carp.Bauteil.Vollname))
			{
				// Bauteil
				zeilengruppeA.Next();
				e.conti.DrawTextT(NormalFont, 10, e.papierrandMM
				, zeilengruppeA.Stand*e.space+e.yOffset, TextJustify.Left, 0, Color.Black, Color.Black
				, Uebersetzung(1406, "Bauteil"));
				e.conti.DrawTextT(BoldFont, 12, e.papierrandMM+Titel_WertWortabstandAufAttereretikett
				, zeilengruppeA.Stand*e.space+e.yOffset, TextJustify.Left, 0, Color.Black, Color.Black
				, BenutzerTextueberschreibungen[8] ?? e.carp.Bauteil.Vollname);
			}//IF(zzBen)
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		private void ZeichneRechteSpalte(in Abmessungen<double> papierMM, PdfContents conti, double yOffset
			, FiniteArithFolge<double> zeilengruppeA, double space, string projektnr
			, string projvollname, FiniteArithFolge<double> zeilengruppeB, ref Etikettkontext e)
		{
			// Fortlaufend mit Zeilengruppe
			var scale7 = Math.Min(1.0, 30.0/projvollname.Length); // 30 ist Produktsbezeichnung Religth, allg. max. 30 Zeichen.
			double produzentenscale = 1;
			// Row group A is reset and moved two rows down, so this column starts in the third
			// row. Example: a sheet 210 mm wide puts the column at 0.62 × 210 = 130.2.
			zeilengruppeA.Zuruecksetzen();
			zeilengruppeA.Next(2);
			// Rechte Spalte bei 62% wegen A4viertel
			const double startposXanteil_ = 0.62f;
			double erstmaligeTextstartX = startposXanteil_*papierMM.Breite;
			Beschreibungssatz<string> bezeitem7133 = new Beschreibungssatz<string>(Uebersetzung(22, "Projekt-Nr."), projektnr);

			string produzententeilSti = projvollname;
			Beschreibungssatz<string> bez_prod_tuple_710 = bezeitem7133;
			// Producer data replaces the project number only for the quarter-height layouts
			// without a second QR code, and only when the FixedPr registry value is 1. In that
			// case the registry font factor applies, and name shrinking is switched off.
			var produzentenderLieferant = Erweiterungen.HoeheIsA4viertelOhne2QR(e.etikettenlayout) && EinstellungsProduzenteninfosAnwenden;
			var carrotstuff = BenutzerTextueberschreibungen[0];
			if(produzentenderLieferant)
			{
				string[] restt = Produzenteninfos(e.carp.Adressen.Produzent);
				// The two-part-width layout keeps the project-number row and puts the street in
				// the lower line. The other layout shows the producer name without a label,
				// followed by the street and the postcode and town.
				if(e.etikettenlayout == Etikettenlayout.eA4Hoehenviertel_Breite2tlg)
					carrotstuff = restt[1];
				else
				{
					bez_prod_tuple_710 = new Beschreibungssatz<string>(null, restt[0]);
					(produzententeilSti, carrotstuff) = (restt[1], restt[2]);
				}//IF(ZZhoeviertel_2tlg)R
				produzentenscale = ProduzententextSchriftgroesseFaktor;
				scale7 = 1;
			}//F(zzBienenviertel)
			bool mitKenner = true;
			if(!IsNullOrEmpty(bez_prod_tuple_710.Kenner))
				conti.DrawTextT(NormalFont, 10, erstmaligeTextstartX
				, zeilengruppeA.Stand * space + yOffset, TextJustify.Left, 0, Color.Black, Color.Black
				, bez_prod_tuple_710.Kenner);
			else mitKenner = false;
			// The value's X offset is scaled by AsBinaryNum(mitKenner), so it changes depending on
			// whether a label text was drawn in front of it.
			conti.DrawTextT(BoldFont, 12*produzentenscale, erstmaligeTextstartX+Titel_WertWortabstandAufAttereretikett*Logikstatus_.AsBinaryNum(mitKenner)
				, zeilengruppeA.Stand * space + yOffset, TextJustify.Left, 0, Color.Black, Color.Black
				, bez_prod_tuple_710.Beschreibung);

			conti.DrawTextT(BoldFont, 12*produzentenscale*scale7, erstmaligeTextstartX
				, zeilengruppeB.Stand * space + yOffset, TextJustify.Left, 0, Color.Black, Color.Black
				, produzententeilSti);
			if(!IsNullOrEmpty(carrotstuff))
			{
				// Next moves row group B down one row for this extra line. The line is skipped
				// when its text is null or empty.
				conti.DrawTextT(e.normalschriftart, 12*produzentenscale, erstmaligeTextstartX
					, zeilengruppeB.Next() * space + yOffset, TextJustify.Left, 0, Color.Black, Color.Black
					, carrotstuff);
			}//f
		}

		private static void ZeichneProduktUndMasse(FiniteArithFolge<double> zeilengruppe, ref Etikettkontext e)
		{
			// Produktbezeichnung und Masse
			Produktangaben(e.carp, e.isimperial, out string produktbez, out string produktmas7);
			// The sequence is reset first, so product and mass always take the first two rows of
			// this group, whatever earlier calls did with it.
			zeilengruppe.Zuruecksetzen();
			e.conti.DrawTextT(e.normalschriftart, 12, e.papierrandMM
				, zeilengruppe.Stand * e.space + e.yOffset, TextJustify.Left, 0, Color.Black, Color.Black
				, produktbez);
			e.conti.DrawTextT(e.normalschriftart, 12, e.papierrandMM
				, zeilengruppe.Next() * e.space + e.yOffset, TextJustify.Left, 0, Color.Black, Color.Black
				, Uebersetzung(795, "Masse") + ": " + produktmas7);
		}//M

		private void LogosEinfuegen(Etikettenlayout layout, ref Etikettkontext e)
		{
			// Melmeren-Logo einfügen
			double abstandsmass7 = 0.75*e.space+e.yOffset;
			// The user logo is placed at the left margin and shifted by logspace. Its scale comes
			// from SkalierungZumEckenrueckschieben(17, 1), and BildEinfuegen's return value is
			// ignored, so a missing logo file leaves the area blank.
			const float logspace = 1;
			// Benutzerlogo links
			BildEinfuegen(isBenutzerlogo: true, DateinameLogo1, DocumentPDF, e.conti, 17
				, new Punkt(e.papierrandMM, abstandsmass7+logspace)
				, (double)Rechteck.SkalierungZumEckenrueckschieben(17, logspace));

			// Hoehenviertel ohne logo in anderen Spalten
			string bamteclogodateinamemom_ = BamteclogoDateiname(e.carp, out int bildhoehe);
			// The middle copy of the logo at 0.35 of the width is left out for the plain
			// quarter-height layout. The copy at 0.68 of the width is drawn in every layout.
			if(layout != Etikettenlayout.eA4Hoehenviertel)
				BildEinfuegen(isBenutzerlogo: false, bamteclogodateinamemom_, DocumentPDF, e.conti, 17, new Punkt(0.35*e.papiergroesseMM.Breite, abstandsmass7));

			BildEinfuegen(isBenutzerlogo: false, bamteclogodateinamemom_, DocumentPDF, e.conti, 17, new Punkt(0.68*e.papiergroesseMM.Breite, abstandsmass7));
		}// M

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		private void QrCodesEinfuegen(Teppich carp, in Abmessungen<double> PaperSize, PdfContents conti, double yOffset
		, Etikettenlayout layout, double space)
		{
			// QR-Code einfügen
			var img = DoQr(carp);
			// No QR code is drawn when DoQr returns null, for example when the label has no Bez.
			// The same image object is drawn a second time for the 2QR layout, at 0.70 of the
			// width and scaled to 0.54 of the row spacing.
			if(img != null)
			{
				conti.DrawImageT(img, .40*PaperSize.Breite, 4.5+yOffset, 33
				);
				if(layout == Etikettenlayout.eA4Hoehenviertel_Breite2tlg_2QR)
				{
					conti.DrawImageT(img, .70*PaperSize.Breite, 14+yOffset, .54*space);
				}//IF(2QR)
			}//F(IM_)n
		}//M

		private void BezeichnungZeichnen(ref Etikettkontext e)
		{
			// The font scale is derived from Bez length against a maximum of 14 characters, so
			// longer designations get a smaller size than 22 pt. The text is drawn left-aligned at
			// the margin and again centred at 0.78 of the page width.
			double TextscaleBez = Textlayoutmgr.SchriftbreitenskalierfaktorFuer(e.carp.Bez.Length, (TeppichbezRichtmaxzeichenanzahl, Extremum.Max));
			// Bezeichnung
			e.conti.DrawTextT(BoldFont, TextscaleBez*22, e.papierrandMM
				, 0.1f*e.space+e.yOffset, TextJustify.Left, 0, Color.Black, Color.Black, e.carp.Bez);
			// ... und 2mal im Bauteil:
			e.conti.DrawTextT(BoldFont, TextscaleBez*22
				, 0.78*e.papiergroesseMM.Breite, 8+e.yOffset, TextJustify.Center, 0, Color.Black, Color.Black, e.carp.Bez);
		}// M
	}
}
