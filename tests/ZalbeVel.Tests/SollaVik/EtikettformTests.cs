using System.Runtime.InteropServices;
using System.Windows.Forms;
using Melmeren;
using Microsoft.Win32;
using SollaVik;
using UglyToad.PdfPig;
using Xunit;
using ZalbeVel.Tests.Melmeren;

namespace ZalbeVel.Tests.Etiketten;

/// <summary>
/// The label maker's jobs through Etikettform's tool bar, as SollaVik opens it behind its licence
/// check: pick a folder of machine files, then make the labels of all of them.
/// </summary>
[Collection(nameof(Programmzustand))]
public class EtikettformTests
{
	[Fact]
	public void OrdnerMitZweiMaschinendateienGibtEinePdfMitZweiEtiketten()
	{
		Programmzustand.Herstellen();
		string ordner = NeuerOrdner();
		Maschinendatei(ordner, "A1", "Alpha Bau AG", "POS-101");
		Maschinendatei(ordner, "B2", "Beta Beton GmbH", "POS-202");

		AlleEtikettenDesOrdners(ordner);

		string pdf = Assert.Single(Directory.GetFiles(ordner, "*.pdf"));
		using var dokument = PdfDocument.Open(pdf);
		var seiten = dokument.GetPages().Select(s => string.Concat(s.Letters.Select(b => b.Value)).Replace(" ", "")).ToList();
		Assert.Equal(2, seiten.Count);
		Assert.Single(seiten, s => s.Contains("AlphaBauAG") && s.Contains("POS-101"));
		Assert.Single(seiten, s => s.Contains("BetaBetonGmbH") && s.Contains("POS-202"));
	}

	[Fact]
	public void PxmlDateiFuelltProduzentUndProjekt()
	{
		Programmzustand.Herstellen();
		string ordner = NeuerOrdner();
		Maschinendatei(ordner, "A1", "Ostmatten AG", "POS-101", Maschinendateiformat.PXML);

		var felder = AlleEtikettenDesOrdners(ordner, Maschinendateiformat.PXML);

		Assert.Equal(("Ostmatten AG", "Sporthalle Ost"), felder);
		using var dokument = PdfDocument.Open(Assert.Single(Directory.GetFiles(ordner, "*.pdf")));
		Assert.Contains("OstmattenAG", string.Concat(Assert.Single(dokument.GetPages()).Letters.Select(b => b.Value)).Replace(" ", ""));
	}

	[Fact]
	public void OrdnerOhneMaschinendateienGibtKeinePdf()
	{
		Programmzustand.Herstellen();
		string ordner = NeuerOrdner();

		AlleEtikettenDesOrdners(ordner);

		Assert.Empty(Directory.GetFiles(ordner, "*.pdf"));
	}

	private static string NeuerOrdner() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "SollaVik" + Guid.NewGuid().ToString("N"))).FullName;

	/// <summary>A TEC (or PXML) file of one mat with one bar, written by the suite's own writer.</summary>
	private static void Maschinendatei(string ordner, string name, string produzent, string position, Maschinendateiformat format = Maschinendateiformat.TEC)
	{
		var bauteil = new BauteilDaten("Decke", 240, "D1", MelmerenArten.Plate, new Baubeteiligtenkontaktinfo(""), "Prüfer") { Projektbez = "PRJ-7", Projektvollname = "Sporthalle Ost" };
		bauteil.Addr.Produzent.Name1 = produzent;
		var teppich = new Teppichdaten(4)
		{
			Bez = position, LfdNr = 1, NennstabrichtungGR = Hauptrichtung.XSI, Breite = 2350, Laenge = 5200, Gesamtmasse = 480,
			Stahlguetebez = "B500B", Placement = new Bewehrungsplatzierung(new Punkt3D(0, 0, 0), 0, 1, 0, 1, 0, 0),
		};
		List<Stab3D> staebe = [new(10, new Linie3D(0, 0, 0, 5200, 0, 0), 1, laenge_Buffer: 5200)];
		Assert.True((format == Maschinendateiformat.TEC
			? MelmeRen.Dateischreiben(teppich, format, bauteil, staebe, Path.Combine(ordner, name + MelmeRen.Dateiendung))
			: BamPXML.DateiSchreibe(teppich, bauteil, 0, staebe.AsSpan(), Path.Combine(ordner, name + ".pxml"))).IsProblemlos());
	}

	/// <summary>
	/// Open (the folder picker shows the last folder, which is confirmed) and then all labels, with
	/// the standard layout, of the files of <paramref name="format"/>; message boxes are confirmed with OK.
	/// Gives the producer's first line (Tx1) and the project's name (Tx10) as the form filled them.
	/// </summary>
	private static (string, string) AlleEtikettenDesOrdners(string ordner, Maschinendateiformat format = Maschinendateiformat.TEC)
	{
		(string, string) felder = default;
		using (var tag = Registry.CurrentUser.CreateSubKey(@"Software\MELMEREN\Tag"))
		{
			tag.SetValue("lastFolder", ordner);
			tag.SetValue("LayoutIndex", 0);
			tag.SetValue("FixedPr", 0);
			tag.SetValue("PaperStd", 0);
		}
		Exception fehler = null;
		var ui = new Thread(() =>
		{
			try
			{
				using var form = new Etikettform();
				form.Show();
				using var bestaetiger = new System.Windows.Forms.Timer { Interval = 200 };
				bestaetiger.Tick += (_, _) => DialogeBestaetigen();
				bestaetiger.Start();
				var leiste = (ToolStrip)form.Controls["Tstrip"];
				((ToolStripComboBox)leiste.Items["tsComboMaschinendateityp"]).SelectedItem = format;
				leiste.Items["Open"].PerformClick();
				leiste.Items["alllabel"].PerformClick();
				felder = (form.Controls.Find("Tx1", true)[0].Text, form.Controls.Find("Tx10", true)[0].Text);
			}
			catch (Exception e) { fehler = e; }
		}) { IsBackground = true };
		ui.SetApartmentState(ApartmentState.STA);
		ui.Start();
		Assert.True(ui.Join(TimeSpan.FromSeconds(120)), "the label window did not finish");
		Assert.Null(fehler);
		return felder;
	}

	/// <summary>Presses OK in every dialog the calling thread shows.</summary>
	private static void DialogeBestaetigen()
	{
		EnumThreadWindows(GetCurrentThreadId(), (fenster, _) =>
		{
			var klasse = new System.Text.StringBuilder(16);
			GetClassName(fenster, klasse, klasse.Capacity);
			if (klasse.ToString() == "#32770" && IsWindowVisible(fenster)) PostMessage(fenster, 0x0111 /*WM_COMMAND*/, 1 /*IDOK*/, 0);
			return true;
		}, 0);
	}

	private delegate bool FensterRueckruf(nint fenster, nint parameter);
	[DllImport("user32.dll")] private static extern bool EnumThreadWindows(uint thread, FensterRueckruf rueckruf, nint parameter);
	[DllImport("kernel32.dll")] private static extern uint GetCurrentThreadId();
	[DllImport("user32.dll", CharSet = CharSet.Unicode)] private static extern int GetClassName(nint fenster, System.Text.StringBuilder klasse, int laenge);
	[DllImport("user32.dll")] private static extern bool IsWindowVisible(nint fenster);
	[DllImport("user32.dll")] private static extern bool PostMessage(nint fenster, uint nachricht, nint w, nint l);
}
