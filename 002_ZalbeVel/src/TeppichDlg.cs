/*
 * A Windows Forms dialog that works on the elements (BamTeppich) of one layer and opens in one of
 * two modes, chosen by the constructor. The figure constructor shows the edit tab. Load fills the
 * controls from the insert's extended properties, the numeric offset control redraws the band
 * offset while the user types, and OK writes the number, offset, band status and roll-symbol
 * eccentricity back through UpdateAll in one undo scope. The parameterless constructor shows the
 * renumbering tab instead. There, four mutually exclusive checkboxes or a two-element swap decide
 * how OK renumbers every element of the layer. Both paths end in the static Update, which rewrites
 * the element's files and draws a new block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Melmeren;
using BamRED;
using RebarGroup;
using SharedVDraw;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace ZalbeVel
{/// <summary>
/// Dialog Klasse für Teppicheigenschaften
/// </summary>
public partial class TeppichDlg : vdFigDatenDlg
{
	/// <summary>
	/// Pairs each renumbering checkbox with its own CheckedChanged handler, so
	/// UmnummerierungControlSchalter can detach the handler, change the box in code and reattach it
	/// without the handler running.
	/// </summary>
	private readonly (CheckBox, EventHandler)[] UmnummerierungCheckBoxes;
	/// <summary>
	/// Set only by the parameterless constructor. OKbutton_Click checks it to choose renumbering
	/// over saving a single element.
	/// </summary>
	private readonly bool                       DlgInUmnummerierungStatus;
	/// <summary>
	/// Filled by either selection button and disposed in Dispose. A non-empty value is needed for
	/// renumbering by selection.
	/// </summary>
	private          vdSelection?              TepsZumUmnummerieren;
	/// <summary>
	/// The two inserts picked for a number swap. It is reset to default whenever any numbering
	/// option gets checked, so a swap can only run while all four options are unchecked.
	/// </summary>
	private (vdInsert, vdInsert)                 ZuTauschendeTeppiche;
	/// <summary>
	/// Numbers already used on the layer, read in Load. OK rejects a new number found here unless
	/// it equals EingangsLfdNr.
	/// </summary>
	public           int[]                      BesetzteLfdNr;
	private readonly LageDE                     AktuelleLage;
	/// <summary>
	/// The insert being edited. After each live offset redraw it is replaced by the block found
	/// under EingangsLfdNr, so UpdateAll later marks the newest insert as deleted.
	/// </summary>
	private          vdInsert                   InsObj;
	/// <summary>
	/// Element model loaded in Load. While it is null, UpdateAll does nothing.
	/// </summary>
	internal         BamTeppich                 AktTep;
	private          string                     AktTepPath;
	/// <summary>
	/// Number read from the insert's "E" property in Load. It is used to detect a number change and
	/// to find the redrawn block again.
	/// </summary>
	private          int                        EingangsLfdNr;
	/// <summary>
	/// Decimal places used for every offset rounding, read once from the length settings.
	/// </summary>
	private readonly static byte                BandoffsetNkommastellen = Melmeren.BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast;
	/// <summary>
	/// Offset stored in the insert's "Band" property when the dialog opened. UpdateAll compares
	/// against it, so a live redraw does not stop the model from being updated on OK.
	/// </summary>
	private          float                      EingangsBandOffset1;
	/// <summary>
	/// Band status when the dialog opened, after an invalid stored value has been replaced by the
	/// element's default.
	/// </summary>
	internal         string                     EingangsBandStatus;
	/// <summary>
	/// Offset bounds. Angabe is compared with the rounded float offset, and Konversum is what Clamp
	/// receives together with the control's decimal value. The imperial constructor rebuilds both
	/// bounds in inches.
	/// </summary>
	private readonly MehrpraezisionsZahl<float, decimal> MaxBandoffset = new(Bandoffset.ErstesInnenextreme.Max, BandoffsetFLTzuDCM);
	private readonly MehrpraezisionsZahl<float, decimal> MinBandoffset = new(Bandoffset.ErstesInnenextreme.Min, BandoffsetFLTzuDCM);
	private          bool                       bandstatesPossiblyChanged;
	private readonly bool                       Imperial;
	/// <summary>
	/// Last offset applied live. It starts at 0, and a ValueChanged event that rounds to this value
	/// does nothing.
	/// </summary>
	private          float                      previousBandOffset1;
	/// <summary>
	/// Stays false until the first ValueChanged event, which only sets the flag. Setting the
	/// control's initial value, as AfterInitFields does, therefore triggers no redraw.
	/// </summary>
	private          bool                       jetztGeoffnet;

	private IContainer? components = null;
	private AbrundbareTaste OKbutton;
	private SuperControls.SuperCombo gesbew;
	private SuperControls.SuperCombo superCombo1;
	private Label label1;
	private Label lbEinbaulageindex;
	private SuperControls.SuperCombo offset;
	private Label label2;
	private SuperControls.SuperCombo eta;
	private SuperControls.SuperCombo xsi;
	private Label label3;
	private Label label4;
	private Label lbBandoffsetUnit;
	private CheckBox cbBandstatus;
	private Kartenpanel gbBands;
	private CheckBox cbBand3;
	private CheckBox cbBand1;
	private CheckBox cbBand10;
	private CheckBox cbBand9;
	private CheckBox cbBand8;
	private CheckBox cbBand7;
	private CheckBox cbBand6;
	private CheckBox cbBand5;
	private CheckBox cbBand4;
	private Label labelElemOrt;
	internal CheckBox cbBand2;
	internal SuperControls.SuperCombo lfdntr;
	internal NumericUpDown numUpDownOffset;
	private CheckBox cbManualOffset;
	private AbrundbareTaste btnSelectToRenumber;
	private CheckBox cbRenumber;
	private CheckBox cbRenumberSelection;
	private CheckBox cbNrGap;
	private GroupBox gbLuekeInNr;
	private Label label6;
	private AbrundbareBox tbNrGapVon;
	private Label label5;
	private AbrundbareBox tbNrGapBis;
	private GroupBox gbRenumberSelection;
	private Label label7;
	private AbrundbareBox tboxAnfangsnr;
	private TabControl tabControl1;
	private TabPage tpTepBearbeiten;
	private TabPage tpTepsUmnummerieren;
	private GroupBox gbRenumberAccElemWidth;
	private CheckBox cbAbsteigend;
	private CheckBox cbRenumberAccElemWidth;
	private CheckBox cbBand12;
	private CheckBox cbBand11;
	private CheckBox cbReplaceExistingLfdNr;
	private Label label8;
	internal SuperControls.SuperCombo tbRollsymEccentricity;
	private Label label9;
	private AbrundbareTaste btnZumLfdnrnTauschenAuswaehlen;
	private Label lbZuTauschendeLfdnrn;

	/// <summary>
	/// Conversion options given to both offset bounds: a false flag and the offset decimal-place
	/// count. A new tuple is built on each access.
	/// </summary>
	private static (bool, Microsoft.CodeAnalysis.Optional<byte>) BandoffsetFLTzuDCM => new(false, BandoffsetNkommastellen);

	/// <summary>
	/// Computed once: translated caption plus a check mark, used as the band-status checkbox text
	/// in Load.
	/// </summary>
	private static string AktiveBaenderTitel { get; } = BamSprache.Uebersetzung(1749, "Aktive Bänder") + " (✓)";

	/// <summary>
	/// Konstruktor der Klasse
	/// </summary>
	/// <param name="einenTepBearbeiten"></param>
	public TeppichDlg(bool einenTepBearbeiten = false)
	{
		// With einenTepBearbeiten the dialog closes and returns before InitializeComponent, so
		// none of the controls or fields below get set.
		if (einenTepBearbeiten)
		{
			Close();
			return;
		}

		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();
		// In dark mode a tab colour manager is attached to tabControl1 and not kept in a field.
		// Otherwise the tab headers get the standard header painter.
		if (PreSettings.SetzeDunkelmodus)
			#pragma warning disable CA1806, IDISP001 // "new" ignoriert Ergebnisrueckgabewert
			new TabfarbmodusMgr(tabControl1);
			#pragma warning restore CA1806, IDISP001
		else
			tabControl1.KartenkopfZeichnerBereiten();

		// Layer fixed at construction. Every renumbering action in this dialog works on this
		// layer.
		AktuelleLage = LagenMgr.Lage();
		Imperial     = Gl.AktuellesProjekt.UsingImperialSystem();

		tpTepBearbeiten.Enabled        = false;
		tabControl1.SelectedTab        = tpTepsUmnummerieren;
		SprachenMgr.TranslateForm(this);

		// This constructor is the only place that sets the flag, so OK renumbers instead of
		// editing.
		DlgInUmnummerierungStatus    =  true;
		UmnummerierungCheckBoxes = [
									   (cbRenumber, cbRenumber_CheckedChanged),
									   (cbRenumberAccElemWidth, cbRenumberAccElemWidth_CheckedChanged),
									   (cbRenumberSelection, cbRenumberSelection_CheckedChanged),
									   (cbNrGap, cbNrGap_CheckedChanged)
								   ];

		// The start number defaults to one above the component's number offset for this layer's
		// installation index. For example, an offset of 100 proposes 101.
		tboxAnfangsnr.Text = new LaufendeNr<int>(1 + Gl.AktuellesBauteil.OffsetAufTeppichnummer[Gl.AktuellesBauteil.EinbauLageIndex(AktuelleLage)]).ToString();
		// Both relevant options are unchecked here, so the start number box begins disabled.
		SetzeAnfangsnummereingabefeldInteraktionsbereitschaft();
	}
	public TeppichDlg(vdPrimary fig, string? dir = null, string? caption = null) : base(fig, "Stamp", dir, caption)
	{
		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();
		if (PreSettings.SetzeDunkelmodus)
			#pragma warning disable CA1806, IDISP001 // "new" ignoriert Ergebnisrueckgabewert
			new TabfarbmodusMgr(tabControl1);
			#pragma warning restore CA1806, IDISP001
		else
			tabControl1.KartenkopfZeichnerBereiten();

		// Replaces the designer range "10;1540" with the range built from the band offset
		// extremes.
		offset.NumericRange = Bandoffset.ErstesInnenextreme_Semikolongetrennt;
		AktuelleLage     = LagenMgr.Lage();
		Imperial         = Gl.AktuellesProjekt.UsingImperialSystem();
		tpTepsUmnummerieren.Enabled = false;
		tabControl1.SelectedTab     = tpTepBearbeiten;
		if (Imperial)
		{
			// 0.0393700787401575 is 1/25.4, the millimetre-to-inch ratio. The designer step of 50
			// mm becomes Math.Round(1.9685) = 2 inches.
			numUpDownOffset.Increment = (int)Math.Round(numUpDownOffset.Increment * 0.0393700787401575m);
			// Readonly bounds may be reassigned here, in the constructor. After this, the range
			// checks in numUpDownOffset_ValueChanged compare inch values.
			var temp = MaxBandoffset.Angabe * Einheiten.FLT_FactorMmToIn;
			            var temp1 = MinBandoffset.Angabe * Einheiten.FLT_FactorMmToIn;
			MaxBandoffset = new(temp, BandoffsetFLTzuDCM);
			            MinBandoffset = new(temp1, BandoffsetFLTzuDCM);
			// Load overwrites this unit label later with "   [in.]" or "[mm]".
			lbBandoffsetUnit.Text = $"[{Einheiten.Bezeichnung(LaengeneinheitStufe.ZOLL)}]:";
		}
		else
			lbBandoffsetUnit.Text = $"[{Einheiten.Bezeichnung(LaengeneinheitStufe.MILLIMETER)}]:";

		// Speichere das vdInsert objekt direkt
		InsObj = (vdInsert)Figure;
	}

	/// <summary>
	/// Runs after the base class has filled the fields. It re-parses the offset text, as feet-inch
	/// fractions in imperial mode and as a plain number otherwise, rounds it to the configured
	/// decimals, and writes it back both as English-format text and as the numeric control value.
	/// For example, 12.3456 with 2 decimals gives 12.35. If parsing fails, both controls keep their
	/// values.
	/// </summary>
	public override void AfterInitFields(vdPrimary fig)
	{
		string offsetstr = offset.SText;
		if (Imperial ? FootInchFractionSys.TryParseTotalInch(offsetstr, out double temp) : Zahlen_.TryParse(offsetstr, out temp))
		{
				offset.SText = Zahlen_.ToStringEN(Math.Round(temp, BandoffsetNkommastellen));
				numUpDownOffset.Value = Math.Round((decimal)temp,BandoffsetNkommastellen);
		}
	}

	#region Events
	/// <summary>
	/// Behandler für das Laden des Dialog
	/// Es muss initialisiert werden
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void TeppichDlg_Load(object sender, EventArgs e)
	{
		// For a figure that is not a vdFigure nothing is loaded, and SubLoad is skipped as well.
		if (Figure is not vdFigure figMember) return;

		// The layer comes from the figure's own layer name here, not from AktuelleLage.
		var LyNm = LagenMgr.Lage(figMember.Layer.Name);

		EingangsLfdNr  = figMember.GetXPropInt("E");
		EingangsBandOffset1   = InsObj.GetXPropFLT("Band");

		// Used-number list for the duplicate check in OKbutton_Click, read from layer-0 extended
		// properties.
		BesetzteLfdNr = TeppichMgr.LfdNrn.AusLayer0Xprop(LyNm);


		cbBandstatus.Text = AktiveBaenderTitel;
		gbBands.Text      = SprachenMgr.Baender;

		Text = $"{SprachenMgr.Element} ({BamLage.ToLage2CharsEN(LyNm)})";

		lbEinbaulageindex.Text = Gl.AktuellesBauteil.Einbaulage(LyNm).Absolutsatz(".");

		lbBandoffsetUnit.Text = Imperial ? "   [in.]" : "[mm]";
			// The element stays null if the lookup fails. The controls then keep their defaults,
			// but SubLoad still runs.
			AktTep                       = TeppichMgr.GetBamTeppich(figMember as vdInsert, -1, LyNm);
			if (AktTep is not null)
			{
					AktTepPath = AktTep.Schreibdateipfad;
				xsi.SText            = Zahlen_.ToStringEN(AktTep.Ort.X);
				eta.SText            = Zahlen_.ToStringEN(AktTep.Ort.Y);
					tbRollsymEccentricity.SText = Zahlen_.ToStringEN(AktTep.RollsymbolachsenMittenabweichungsanteil.Wert);
				int bstanz              = AktTep.BandAnzahl();

				EingangsBandStatus = figMember.GetXPropStr("BandStatus");
				// An invalid stored status is replaced by the element's default active-band
				// combination, which also becomes the comparison value for UpdateAll.
				if (Bandstelledaten.Schaltungszustand.ChSV_Ungueltig(EingangsBandStatus)) EingangsBandStatus = AktTep.DefaultAktivBandstatuskombi();


				{
					// Each band checkbox holds its 1-based band number in Tag. Boxes above the
					// band count are disabled. Band n reads the status character at index 2(n-1),
					// and a missing character or any character other than '0' means checked. For
					// example, with 3 bands band 2 reads index 2, and band 4 is disabled.
					foreach (var cb in gbBands.Controls.OfType<CheckBox>())
					{
						var index = int.Parse((string)cb.Tag) - 1;
						if (index >= bstanz)
							cb.Enabled = false;
						else
						{
							index *= 2;
							cb.Checked = index >= EingangsBandStatus.Length || EingangsBandStatus[index] != '0';
						}
					}
				}
			}
			SubLoad();
	}
	/// <summary>
	/// Behandler für den OK Button Click
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void OKbutton_Click(object sender, EventArgs e)
	{

		// Renumbering mode ignores the edit controls entirely.
		if (DlgInUmnummerierungStatus)
		{
			TeppicheUmnummerieren();
		}
		else
		{
			#region Doppelte Lfd.Nr. abfangen
			int neueTeppichLfdNr = lfdntr.GetInt();

			// Keeping the number the element opened with is allowed even though it is in
			// BesetzteLfdNr.
			if (EingangsLfdNr != neueTeppichLfdNr && BesetzteLfdNr.Contains(neueTeppichLfdNr))
			{
				MsgBox.Show($"{BamSprache.Uebersetzung(1198, $"Die Positon {neueTeppichLfdNr} ist schon vergeben!", true, [new Zeichenfolge(neueTeppichLfdNr.ToString())])}", neueTeppichLfdNr);
				// Setting DialogResult to None overrides the OK button's DialogResult, and the
				// return skips Close, so the dialog stays open for correction.
				DialogResult = DialogResult.None;
				return;
			}
			#endregion
			// The offset comes from the text combo when Manual is checked and from the numeric
			// control otherwise, then it is rounded.
			var newOffset = Bandoffset.Runden(cbManualOffset.Checked ? offset.GetFLT() : (float)numUpDownOffset.Value);

			UebertrageAlleSupercombodatenAnFigur();
			// A value that does not parse or lies outside ±0.5 becomes NaN, which UpdateAll treats
			// as "leave unchanged".
			if (!RollsymEccentricityProportionOK(out float newRollsymEccentricity)) newRollsymEccentricity = float.NaN;
			UpdateAll(neueTeppichLfdNr, newOffset, BandstatusAusKontrollkaestchen(), newRollsymEccentricity);
		}
		Close();
	}
	/// <summary>
	/// Saves the window layout under FormText whenever the form closes, in either mode.
	/// </summary>
	private void TeppichDlg_FormClosing(object sender, FormClosingEventArgs e)
	{
		RegMgr.LayoutSpeichern(this, FormText);
	}

	#endregion
	/// <summary>
	/// Every change happens inside one undo scope. The rod group selection sgrpn is shared by the
	/// offset and eccentricity setters, so the layer is searched at most once for them. Changes run
	/// in this order: roll-direction reversal when the figure's "Rnow" is set, offset,
	/// eccentricity, band status, and finally a rebuild when anything changed.
	/// </summary>
	private void UpdateAll(int neueTeppichLfdNr, float neuesBandoffset, string neuerBandStatus, float rollsymMittenabweichung = float.NaN)
	{
		if (AktTep is null) return;
		var doc = InsObj.Document;
		var LyNm = LagenMgr.Lage(InsObj);
		vdSelection? sgrpn = null;
		using ( doc.Rueckgaengigverlauf() )
		{
				var besonderheiteBeiZeichnungsaktualisierung = false;
			if (Figure.GetXPropBool("Rnow"))
					besonderheiteBeiZeichnungsaktualisierung = TeppichMgr.RollrichtungUmkehren(AktTep, doc, LyNm);

				// Compares with the offset from opening time, so the model gets the new offset
				// even when the live control already redrew it.
				if (EingangsBandOffset1 != neuesBandoffset)
			{
				SetzeNeuesOffset(AktTep, neuesBandoffset, Imperial,LyNm, ref sgrpn, EingangsLfdNr);
				besonderheiteBeiZeichnungsaktualisierung = true;
			}
			// NaN skips this block, and an equal value skips it as well.
			if ( !float.IsNaN(rollsymMittenabweichung) && AktTep.RollsymbolachsenMittenabweichungsanteil.Wert != rollsymMittenabweichung )
					{
						SetzeRollsymbolachsenMittenabweichungAnSgrpn(AktTep, rollsymMittenabweichung, LyNm, ref sgrpn, EingangsLfdNr);
						besonderheiteBeiZeichnungsaktualisierung = true;
					}
			if (EingangsBandStatus != neuerBandStatus)
			{
				AktTep.BandstatusChSV = neuerBandStatus;
				besonderheiteBeiZeichnungsaktualisierung = true;
			}

			// Any change, including a number change alone, rebuilds the element through Update,
			// which draws a new block. The element's current insert (the one the dialog was opened
			// on, or the one a band offset change redrew) is then marked deleted.
			if (besonderheiteBeiZeichnungsaktualisierung || neueTeppichLfdNr != EingangsLfdNr)
			{
				besonderheiteBeiZeichnungsaktualisierung = true;
				// sgrpn is not passed on, so when the number changed, Update looks up the rod
				// groups under the old number itself.
				Update(AktTep, EingangsLfdNr, neueTeppichLfdNr, doc, LyNm);
				InsObj.Deleted = true;
				doc.Redraw(true);
			}
		}
	}
	/// <summary>
	/// When the number changes, Update deletes the old file if loeschen equals 0, updates the
	/// number registry only if Lfdnraendern is verified, sets the number, rebuilds the name, and
	/// rewrites "E" and the tooltip on each rod group. With an unchanged number, Lfdnraendern is
	/// forced to true so the layer-0 properties are still written. It then checks the element,
	/// writes all files and draws a new block with fresh contour styles.
	/// </summary>
	private static Teppichgrafikkonturstile Update(BamTeppich teppich, int bisherigeLfdNr, int neueLfdNr, vdDocument doc, LageDE lage, vdSelection? sgrpn = null, (Bool loeschen, TruePremise Lfdnraendern) zurLfdnrAenderung = default)
	{
			if (neueLfdNr != bisherigeLfdNr)
			{
					if (zurLfdnrAenderung.loeschen == 0) teppich.DateiLoeschen(true);
				if (zurLfdnrAenderung.Lfdnraendern.Verifiziert()) TeppichMgr.LfdNrn.Aendern(bisherigeLfdNr, lage, neueLfdNr);
				teppich.LfdNr = neueLfdNr;

				teppich.Bezeichnung(true);  // Dateinamen setzen

					// Groups are fetched under the old number, because "E" still holds it at this
					// point.
					sgrpn ??= StabgruppeMgr.GetStabgruppen(lage, bisherigeLfdNr, false);
				foreach (Stabgruppe item in sgrpn)
				{
					item.SetXPropInt("E", neueLfdNr);
					StabgruppeMgr.SetToolTip(item);  // Alten ToolTip löschen und neuen Mit sGN setzen
				}
			}
			else zurLfdnrAenderung.Lfdnraendern = TruePremise.istWahr;

		OrthoStab[] staebe;
		OrthoBand[] baender;

		// The rods, bands and value computed here feed the block drawing below.
		teppich.Check(out staebe, out baender, out double kennwert, false);
		teppich.SchreibeAlleDateien();
		Teppichgrafikkonturstile konturstile = new(doc);
		TeppichMgr.Teppichbewehrungsblock(doc, teppich, konturstile, null, 1.0, false, staebe, baender, kennwert);

		if (zurLfdnrAenderung.Lfdnraendern.Verifiziert()) TeppichMgr.LfdNrn.UndBezeichnungenAnLayer0XpropsSpeichern(lage);
		return konturstile;
	}
	/// <summary>
	/// In imperial mode the model offset is converted to millimetres and rounded, while the rod
	/// groups receive the unconverted input value. For example, 2 in becomes 50.8 mm before
	/// rounding. The sentinel -1234567890 means "use the element's own number".
	/// </summary>
	private static void SetzeNeuesOffset(BamTeppich tep, float newBandoffsetInDrawingUnit, bool imperial, LageDE lage, ref vdSelection? sgrpn, int lfdNr = -123_45_67_890)
	{
		var newBandoffsetDU = imperial ? Bandoffset.Runden(newBandoffsetInDrawingUnit * Einheiten.FLT_FactorInToMm) : newBandoffsetInDrawingUnit;
		if (lfdNr == -123_45_67_890) lfdNr = tep.LfdNr;
		tep.Bandoffset0     = tep.Bandoffset0.NeuesMit(newBandoffsetDU);
		SetzeNeuesOffsetAnSgrpn(newBandoffsetInDrawingUnit, lage, ref sgrpn, lfdNr);
	}

	/// <summary>
	/// Fetches the layer's rod groups for lfdNr only when the caller passed none, then sets "tOffs"
	/// on each. The ref parameter hands the fetched selection back so the caller can reuse it.
	/// </summary>
	internal static void SetzeNeuesOffsetAnSgrpn(float newBandoffsetInDrawingUnit, LageDE lage, ref vdSelection? sgrpn, int lfdNr)
	{
		sgrpn ??= StabgruppeMgr.GetStabgruppen(lage, lfdNr);
		foreach (Stabgruppe sg in sgrpn) sg.SetXPropFLT("tOffs",  newBandoffsetInDrawingUnit); 
	}

	/// <summary>
	/// Sets the model value, then writes "rollsymEccentric" on each rod group, fetching the groups
	/// only if none were passed in.
	/// </summary>
	internal static void SetzeRollsymbolachsenMittenabweichungAnSgrpn(BamTeppich tep, float rsymMittenabweichung, LageDE lage, ref vdSelection? sgrpn, int lfdNr)
	{
		tep.RollsymbolachsenMittenabweichungsanteil = new VorzeichensintervallStelle<float>(rsymMittenabweichung);
		sgrpn ??= StabgruppeMgr.GetStabgruppen(lage, lfdNr);
		foreach (Stabgruppe sg in sgrpn) sg.SetXPropZahl("rollsymEccentric",  rsymMittenabweichung); 
	}

	/// <summary>
	/// Checking the box shows the band panel and, when an element is loaded, draws a red rectangle
	/// turned like the element's rod group, plus a magenta circle marking the origin. Both are
	/// drawn through CreateGraphics, so the next repaint erases them. Unchecking invalidates the
	/// form to clear them.
	/// </summary>
	private void cbBandstilllegung_CheckedChanged(object sender, EventArgs e)
	{
		if(cbBandstatus.Checked )
		{
			gbBands.Visible      = true;
			labelElemOrt.Visible = true;

			bandstatesPossiblyChanged = true;
			if (AktTep is not null)
			{
				using var pen1 = new Pen(Color.Red, 3);
				using var pen2 = new Pen(Color.Magenta);
				// With the designer width of 157, the square's side is 77 pixels.
				var gbBandDim = gbBands.Width - 80;

				// Draw rectange....
				Stabgruppe? anysg = StabgruppeMgr.GetAnyStabgruppe(AktuelleLage,AktTep.LfdNr);
				// Without a rod group the square is drawn unrotated. The supplement angle adapts
				// the rotation to screen coordinates, where Y points down.
				var dreh = anysg is not null ? VDrawExtensions.DrehwinkelRadXYEbene(anysg.ECSMatrix) : 0;
				dreh = Winkel.Supplementwinkel(dreh); // danach von MiviTro-Koordinaten ins letztendliche Zielkoordinatensystem umformen (Y-Richtung: Form up -> nach unten zeigend)

				// Centre point: 20 px right of the panel plus half its width, at the panel's
				// vertical middle. With designer values this is (170 + 20 + 78.5, (203 + 350) / 2)
				// = (268.5, 276.5).
				Punkt ortPt = new (gbBands.Right + 20 + gbBands.Width * 0.5, (gbBands.Top + gbBands.Bottom) * 0.5);
				OrientRechteck gbBandRect = new (ref ortPt, gbBandDim, gbBandDim, (float)dreh);
				// Drawing....
				tpTepBearbeiten.CreateGraphics().DrawPolygon(pen1, gbBandRect.Knoten().ToPointF());
				(Vektor richtungA, Vektor richtungB) = gbBandRect.Richtungsvektoren_EV();
				// The circle centre lies one rectangle height from the insertion point along the
				// first direction. Its radius is side/15, about 5.1 px.
				var mgptOrt = gbBandRect.Einfuegept.NaechsterInEinheitsrichtung(ref richtungA, gbBandRect.Hoehe);
				tpTepBearbeiten.CreateGraphics().DrawClosedCurve(pen2, new Kreisbogen(gbBandDim / 15d, ref mgptOrt).Segmente(true, 0).ToPointF());
			}
		}
		else
		{
			Invalidate();
			gbBands.Visible      = false;
			labelElemOrt.Visible = false;
		}
		// This parameterless call resolves to Control.Update, which paints invalidated regions at
		// once. It is not the static element Update.
		Update();
	}

	/// <summary>
	/// A value that rounds to something new and lies within the bounds is applied to the drawing at
	/// once. The insert is then looked up again by layer and opening number, because the redraw
	/// replaces the block, and the offset text is kept in sync. A value out of bounds is clamped
	/// with the handler detached, so setting the clamped value does not re-enter this method.
	/// </summary>
	private void numUpDownOffset_ValueChanged(object sender, EventArgs e)
	{
		if (!jetztGeoffnet)
		{
			jetztGeoffnet = true;
			return;
		}
		var newOffset = Bandoffset.Runden((float)numUpDownOffset.Value);
		if (newOffset == previousBandOffset1) return;
		if (newOffset <= MaxBandoffset.Angabe && newOffset >= MinBandoffset.Angabe)
		{
			TeppichMgr.ModifyBand(InsObj, newOffset, AktTep, AktTepPath);
			InsObj = TeppichMgr.FindBlock(LagenMgr.Lage(InsObj), EingangsLfdNr);
			previousBandOffset1 = newOffset;
			offset.SText  = Zahlen_.ToStringEN(newOffset);
		}
		else
		{
			numUpDownValChangEventWeg();
			numUpDownOffset.Value = Zahlen_.Clamp(numUpDownOffset.Value, MinBandoffset.Konversum, MaxBandoffset.Konversum);
			numUpDownValChangEventEin();
		}
	}
		/// <summary>
		/// Removal works because a new delegate for the same instance method compares equal to the
		/// registered one.
		/// </summary>
		private void numUpDownValChangEventWeg()
		{
				numUpDownOffset.ValueChanged -= new EventHandler(numUpDownOffset_ValueChanged);
		}
		private void numUpDownValChangEventEin()
		{
				numUpDownOffset.ValueChanged += new EventHandler(numUpDownOffset_ValueChanged);
		}

	/// <summary>
	/// Only one offset input is enabled at a time, and OK reads exactly the one enabled here.
	/// </summary>
	private void cbOffset_CheckedChanged(object sender, EventArgs e)
	{
		offset.Enabled            = cbManualOffset.Checked;
		numUpDownOffset.Enabled   = !cbManualOffset.Checked;
	}

	/// <summary>
	/// The range matches the combo's designer NumericRange of "-0.5;0.5".
	/// </summary>
	private  bool RollsymEccentricityProportionOK(out float ecc) => Zahlen_.TryParse(tbRollsymEccentricity.StringBzwComboboxText(), out ecc) && Zahlen_.IsZwischenT(ecc, -0.5f, 0.5f);
	#region Umnummerieren

	/// <summary>
	/// Unchecking only re-enables the swap button. Checking clears the other three options and
	/// disables the listed group boxes.
	/// </summary>
	private void cbRenumber_CheckedChanged(object sender, EventArgs e)
	{
		SetzeAnfangsnummereingabefeldInteraktionsbereitschaft();
		if (!cbRenumber.Checked)
		{
			btnZumLfdnrnTauschenAuswaehlen.Enabled = true;
			return;
		}

		UmnummerierungControlSchalter(!cbRenumber.Checked, cbRenumber, gbLuekeInNr, gbRenumberSelection, gbRenumberAccElemWidth);
	}

	/// <summary>
	/// The descending option inside the width group box is usable only while this box is checked.
	/// </summary>
	private void cbRenumberAccElemWidth_CheckedChanged(object sender, EventArgs e)
	{
		gbRenumberAccElemWidth.Enabled = cbRenumberAccElemWidth.Checked;
		if (!cbRenumberAccElemWidth.Checked)
		{
			btnZumLfdnrnTauschenAuswaehlen.Enabled = true;
			return;
		}
		UmnummerierungControlSchalter(!cbRenumberAccElemWidth.Checked, cbRenumberAccElemWidth, gbLuekeInNr, gbRenumberSelection);
	}

	/// <summary>
	/// Also updates the start number box, which depends on this option and on plain renumbering.
	/// </summary>
	private void cbRenumberSelection_CheckedChanged(object sender, EventArgs e)
	{
		gbRenumberSelection.Enabled = cbRenumberSelection.Checked;
		SetzeAnfangsnummereingabefeldInteraktionsbereitschaft();
			if (!cbRenumberSelection.Checked)
		{
				btnZumLfdnrnTauschenAuswaehlen.Enabled = true;
			return;
		}

		UmnummerierungControlSchalter(!cbRenumberSelection.Checked, cbRenumberSelection, gbLuekeInNr, gbRenumberAccElemWidth);
	}

	/// <summary>
	/// The From/To gap fields are usable only while this box is checked.
	/// </summary>
	private void cbNrGap_CheckedChanged(object sender, EventArgs e)
	{
		gbLuekeInNr.Enabled = cbNrGap.Checked;

		if (!cbNrGap.Checked)
		{
			btnZumLfdnrnTauschenAuswaehlen.Enabled = true;
			return;
		}
		UmnummerierungControlSchalter(!cbNrGap.Checked, cbNrGap, gbRenumberSelection, gbRenumberAccElemWidth);
	}

	/// <summary>
	/// A valid start number is needed before selecting. The prompt asks for elements in the wanted
	/// order, which then drives the numbering. Focus returns to the dialog afterwards.
	/// </summary>
	private void btnSelectToRenumber_Click(object sender, EventArgs e)
	{
		if (!AnfangsnummereingabeOK(true)) return;
		TepsZumUmnummerieren = Gl.Doc().GetBenutzerauswahlen(BamSprache.Uebersetzung(1400, "Elemente in der gewünschten Reihenfolge auswählen"));
		Focus();
	}

	/// <summary>
	/// Asks for up to two inserts. Only exactly two with valid "E" numbers are stored, shown as "a
	/// ↔ b". With any other count nothing changes and an earlier pair stays stored.
	/// </summary>
	private void btnZumLfdnrnTauschenAuswaehlen_Click(object sender, EventArgs e)
	{
		// lege eine Benutzerauswahl an. Es dürfen maximal (und so auch gewünscht) 2 Elemente ausgewählt werden
		var selection = Gl.Doc().Benutzerauswahlen<vdInsert>(Anzahl<int>.NewUnchecked(2), "Wählen Sie die Elemente:");
		// prüfe zunächst, ob genau 2 Elemente erwischt wurden und ob diese dann vielleicht auch gültige Lfd. Nrn. haben
		var ungueltige = false;
		if (selection.Count == 2)
		{
			ReadOnlySpan<vdFigure> span1 = selection.AsSpan(); // Span erzeugen
			Span<LaufendeNr<int>> LfdNrn = [new LaufendeNr<int>(span1[0].GetXPropInt("E")), new LaufendeNr<int>(span1[1].GetXPropInt("E"))];

			// prüfe anschließend die LfdNrn auf ihre Gültigkeit
			foreach (var lnr in LfdNrn)
				if (lnr.Ungueltig())
				{
					ungueltige = true;
					break;
				}

			// wenn die LfdNrn alle gültig sind, weisen wir jetzt die Elemente zu, damit sie später erstellt werden können...
			if (!ungueltige)
			{
				TepsZumUmnummerieren                      = selection;
				ZuTauschendeTeppiche                      = (span1[0] as vdInsert, span1[1] as vdInsert);
				lbZuTauschendeLfdnrn.Text                 = $"{LfdNrn[0]}{" \u2194 "}{LfdNrn[1]}";
			}
		}

		// Falls ungueltige LfdNrn dabei waren, Auswahl zuruecksetzen
		if (ungueltige)
		{
			// An invalid pick is discarded, and the label falls back to the bare arrow.
			selection.Dispose();
			ZuTauschendeTeppiche                      = default;
			lbZuTauschendeLfdnrn.Text                 = "\u2194";
		}

		Focus();
	}

	/// <summary>
	/// Assigns the enabled state and returns it.
	/// </summary>
	private bool SetzeAnfangsnummereingabefeldInteraktionsbereitschaft() => tboxAnfangsnr.Enabled = cbRenumber.Checked || cbRenumberSelection.Checked;

	/// <summary>
	/// The start number is valid only if it parses to a valid element number. Otherwise, when
	/// fehlermelden is set, the user is told and the box gets focus.
	/// </summary>
	private bool AnfangsnummereingabeOK(bool fehlermelden = true)
	{
		if (LaufendeNr<int>.IsValid(Teppichbezeichnung.ParseFuerLfdNr(tboxAnfangsnr.Text.AsSpan())))
			return true;
		if (fehlermelden)
		{
			MsgBox.Inform(SprachenMgr.Uebersetze("Fehlende Eingabe!"), BamSprache.Uebersetzung(1778, "Anfangsnummer"));
			tboxAnfangsnr.Focus();
		}

		return false;
	}

	/// <summary>
	/// Identity both returns the parsed value for the validity check and hands it out as
	/// laufendeNummer, so the text is parsed only once.
	/// </summary>
	private LaufendeNr<int> AnfangsnummereingabeOr(LaufendeNr<int> defaultreturn) // Rückgabe wenn unfug im Eingabefeld
	{
		return LaufendeNr<int>.IsValid(ErweiterungenBCL.Identity(Teppichbezeichnung.ParseFuerLfdNr(tboxAnfangsnr.Text.AsSpan()), out int laufendeNummer)) ? (LaufendeNr<int>)laufendeNummer : defaultreturn;
	}

	/// <summary>
	/// Steuert die Controls für die Checkboxen der Nummerierung, so das sich nur eine Option auswählen lässt
	/// </summary>
	/// <param name="uncheckCheckBoxes"></param>
	/// <param name="ausnahme"></param>
	/// <param name="toBeDisabled"></param>
	private void UmnummerierungControlSchalter(bool uncheckCheckBoxes, CheckBox ausnahme, params Control[] toBeDisabled)
	{
			// The gap group box follows its checkbox before the others change.
			gbLuekeInNr.Enabled = cbNrGap.Checked;

		var checkednumberingoptionexists = false;
		// Every box except ausnahme is set with its handler detached, so the handlers do not
		// recurse. The "checked" flag is gathered from all four boxes after the change.
		foreach (var (cb, eh) in UmnummerierungCheckBoxes)
		{
			if (cb != ausnahme)
			{
				cb.CheckedChanged -= eh;
				cb.Checked        =  uncheckCheckBoxes;
				cb.CheckedChanged += eh;
			}

			checkednumberingoptionexists |= cb.Checked;
		}

		// The swap stays possible only while no option is checked. Disabling it clears the stored
		// pair.
		btnZumLfdnrnTauschenAuswaehlen.Enabled = !checkednumberingoptionexists;
		if(!btnZumLfdnrnTauschenAuswaehlen.Enabled)  ZuTauschendeTeppiche = default;

		foreach (var cntr in toBeDisabled) cntr.Enabled = false;
	}

	/// <summary>
	/// Accepts only digit and control keys such as Backspace.
	/// </summary>
	private void tbNrGapVon_KeyPress(object sender, KeyPressEventArgs e) => e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar); // Nur Ziffern zulassen	

	private void tbNrGapBis_KeyPress(object sender, KeyPressEventArgs e) => e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar); // Nur Ziffern zulassen

	/// <summary>
	/// Führt die im Dialog gewählte Umnummerierung der Teppiche der aktuellen Lage aus
	/// </summary>
	private void TeppicheUmnummerieren()
	{
		// On a count mismatch the helper has already informed the user and returned null. `using`
		// disposes the rod groups when this method ends. The options are tried in this order:
		// plain, by width, swap, by selection, gap.
		using var sgrpn = TeppichstabgruppenvorbereitungZurUmnummerierung(AktuelleLage, out UniqueList<int> alleUrsprungLfdNrn, out Span<BamTeppich> teppiche);
		if (sgrpn.IsNullOrEmpty()) return;

		Func<int, bool>? filter     = null;
		int[]            neueLfdNrn = Array.Empty<int>();
		if (cbRenumber.Checked)
		{
			// Consecutive numbers from the start number, or 1 as fallback, one for each original
			// number. For example, start 5 with three elements gives 5, 6, 7.
			neueLfdNrn = Zahlen_.Range(AnfangsnummereingabeOr((LaufendeNr<int>)1).Wert, alleUrsprungLfdNrn.Count, 1);
			filter     = Delegaten.TruePredikat_<int>;
		}
		else if (cbRenumberAccElemWidth.Checked)
			filter = NeueLfdNrnNachElementbreite(in alleUrsprungLfdNrn, teppiche, out neueLfdNrn);
		else
		{
			// The swap runs only when no option is checked (button enabled) and both inserts are
			// set. It then replaces the general renumbering.
			if (btnZumLfdnrnTauschenAuswaehlen.Enabled && !Itemsgruppen.HasNull(ZuTauschendeTeppiche))
			{
				LfdNrnTauschen(in ZuTauschendeTeppiche, sgrpn, teppiche, AktuelleLage);
				return;
			}

			if (cbRenumberSelection.Checked)
				filter = NeueLfdNrnNachAuswahl(alleUrsprungLfdNrn, out neueLfdNrn);
			else if (cbNrGap.Checked)
				(alleUrsprungLfdNrn, filter) = NeueLfdNrnNachLuecke(alleUrsprungLfdNrn, out neueLfdNrn);
			else
				return;
		}

		Umnummerieren(Gl.Doc(), AktuelleLage, sgrpn, alleUrsprungLfdNrn, teppiche, filter, neueLfdNrn, true);
	}

	/// <summary>
	/// Hilfsfunktion die vorbereitend für alle Umnummerierungsaktionen ist.
	/// Es werden die Stabgruppen der Lage geholt und nach gültigen Teppichelementnummern gefiltert
	/// </summary>
	/// <param name="lage"></param>
	/// <param name="alleUrsprungLfdNrn"></param>
	/// <param name="teppiche"></param>
	/// <param name="defaultreturn"></param>
	/// <returns>die nach gültigen Teppichelementnummern gefilterten Stabgruppen. Passt die Anzahl der Teppiche nicht zu den Nummern, wird der im defaultreturn übergebene Rückgabewert (standardmäßig null) zurückgegeben</returns>
	internal static vdSelection? TeppichstabgruppenvorbereitungZurUmnummerierung(LageDE lage, out UniqueList<int> alleUrsprungLfdNrn, out Span<BamTeppich> teppiche, vdSelection? defaultreturn = null)
	{
			// Rod groups with an invalid "E" are dropped first. The element count must equal the
			// number of unique original numbers, or the groups are disposed and defaultreturn is
			// returned.
			var sgrpn = StabgruppeMgr.GetStabgruppenNachLayer(lage, false);
			SelectionExtensions.RemoveItems(sgrpn, sg => !LaufendeNr<int>.IsValid(sg.GetXPropInt("E")));
			alleUrsprungLfdNrn = TeppichMgr.LfdNrn.AusStabgruppenXProps(lage, sgrpn, true);
			teppiche = TeppichMgr.GetTeppiche(lage).AsSpan();
			if (teppiche.Length is var teppichcount &&teppichcount != alleUrsprungLfdNrn.Count)
			{
				MsgBox.Inform(BamSprache.Uebersetzung(1324)+"!", BamSprache.Uebersetzung(633));
				sgrpn.Dispose();
				return defaultreturn;
			}

			// After sorting, element i matches the i-th original number, which the width
			// renumbering relies on.
			CollectionExts.SortBy(teppiche, ATeppichdaten.LfdNrSelektor<BamTeppich>, CollectionExts.AsSpan<int>(alleUrsprungLfdNrn));  // immer teppiche als sortierziel wählen, damit die Nummerierung immer stimmt.
			return    sgrpn;
	}

	/// <summary>
	/// Pairs each original number with its element's width. A missing element gets an extreme width
	/// so it sorts last in either direction. The widths are sorted, and the ascending original
	/// numbers are handed out in width order. For example, numbers [3,1,2] with widths [2,5,1],
	/// descending, give [2,1,3].
	/// </summary>
	private Func<int, bool> NeueLfdNrnNachElementbreite(in UniqueList<int> alleUrsprungLfdNrn, ReadOnlySpan<BamTeppich> teppiche, out int[] neueLfdNrn)
	{
		var    breiten       = new (double Breite, Melmeren.Index Stelle)[alleUrsprungLfdNrn.Count];
		double ersatzbreite  = cbAbsteigend.Checked ? double.MinValue : double.MaxValue;
		for (int i = 0; i < alleUrsprungLfdNrn.Count; i++)
		{
			BamTeppich? teppich = CollectionExts.FirstBy(teppiche, ATeppichdaten.LfdNrSelektor<BamTeppich>, alleUrsprungLfdNrn[i], null);
			breiten[i] = (teppich is null ? ersatzbreite : teppich.Breite(), new Melmeren.Index(i));
		}

		CollectionExts.SortBy(breiten, Delegaten.Item1Selektor<double, Melmeren.Index>, cbAbsteigend.Checked);
		List<int> sortierteLfdNrn = CollectionExts.CloneValueTypes<int>(alleUrsprungLfdNrn);
		sortierteLfdNrn.Sort();

		neueLfdNrn = new int[alleUrsprungLfdNrn.Count];
		for (int i = 0; i < breiten.Length; i++)
			neueLfdNrn[(int)breiten[i].Stelle] = sortierteLfdNrn[i];

		return Delegaten.TruePredikat_<int>;
	}

	/// <summary>
	/// Runs only with a non-empty selection and a Yes answer. Otherwise it returns an empty array.
	/// The start number defaults to one above the last original number in list order.
	/// </summary>
	private Func<int, bool> NeueLfdNrnNachAuswahl(UniqueList<int> alleUrsprungLfdNrn, out int[] neueLfdNrn)
	{
		neueLfdNrn = Array.Empty<int>();
		if (!TepsZumUmnummerieren.IsNullOrEmpty()
		    && MsgBox.Ask(BamSprache.Uebersetzung(614, "Neu durchnummerieren je nach Auswahl") + ". " + SprachenMgr.Weiter("?"),
		                  BamSprache.Uebersetzung(633, " Elemente umnummerieren"),
		                  MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
		{
			UniqueList<int> ausgewaehlteLfdNrn = TeppichMgr.LfdNrn.AusXprops(TepsZumUmnummerieren, false);
			neueLfdNrn = alleUrsprungLfdNrn.ToArray();
			int anfangsnummer = (int)AnfangsnummereingabeOr(new LaufendeNr<int>(CollectionExts.Last<int>(alleUrsprungLfdNrn.AsSpan()) + 1));
			LfdNrnUmnummerieren(ref neueLfdNrn, ausgewaehlteLfdNrn, (anfangsnummer, cbReplaceExistingLfdNr.Checked));
		}

		return Delegaten.TruePredikat_<int>;
	}

	/// <summary>
	/// The new numbers are the old pair reversed, (a,b) becoming (b,a). One pass over the rod
	/// groups collects each side's groups and deletes that element's file on the first match. Then,
	/// in one undo scope, each side with an element and groups is rebuilt with its own groups, and
	/// its insert is marked deleted. The layer-0 properties are saved once for the full element
	/// list.
	/// </summary>
	internal static void LfdNrnTauschen(in (vdInsert, vdInsert) zuTauschendeTeppiche, vdSelection stabgruppenquelle, ReadOnlySpan<BamTeppich> teppichequelle, LageDE lage)
	{
		if (Itemsgruppen.HasNull(zuTauschendeTeppiche)) return;

		var             teppichInserts  = Itemsgruppen.ToArray2(zuTauschendeTeppiche);
		LaufendeNr<int> ersteLfdNr      = new(teppichInserts[0].GetXPropInt("E"));
		LaufendeNr<int> zweiteLfdNr     = new(teppichInserts[1].GetXPropInt("E"));
		var             bisherigeLfdNrn = _Inlinesammlungsausdruecke.Create2(ref ersteLfdNr, ref zweiteLfdNr);
		var             neueLfdNrn      = bisherigeLfdNrn;
		CollectionExts.Reverse(ref neueLfdNrn);

		InlineArray2<(BamTeppich? Teppich, vdSelection? Stabgruppen)> zuordnung = default;
		foreach (vdFigure sg in stabgruppenquelle)
		{
			int lfdNr = sg.GetXPropInt("E");
			for (int t = 0; t < bisherigeLfdNrn.Length; t++)
			{
				LaufendeNr<int> bisherige = bisherigeLfdNrn[t];
				if ((LaufendeNr<int>)lfdNr == bisherige)
				{
					ref var eintrag = ref zuordnung[t];
					if (eintrag.Teppich is null)
					{
						eintrag.Teppich = CollectionExts.FirstBy(teppichequelle, ATeppichdaten.LfdNrSelektor<BamTeppich>, bisherige.Wert, null);
						eintrag.Teppich.DateiLoeschen(true);
					}

					eintrag.Stabgruppen ??= new vdSelection();
					eintrag.Stabgruppen.Add(sg);
					break;
				}
			}
		}

		vdDocument doc       = Gl.Doc();
		bool       geaendert = false;
		using (doc.Rueckgaengigverlauf())
		{
			for (int t = 0; t < bisherigeLfdNrn.Length; t++)
			{
				var (teppich, stabgruppen) = zuordnung[t];
				if (teppich is not null && !stabgruppen.IsNullOrEmpty())
				{
					// Index t refers to the same side in the numbers, the assignment and
					// teppichInserts, since the old numbers were read from the inserts in that
					// order.
					Update(teppich, (int)bisherigeLfdNrn[t], (int)neueLfdNrn[t], doc, lage, stabgruppen, (Bool.True, TruePremise.istWahr));
					stabgruppen.Dispose();
					teppichInserts[t].Deleted = true;
					geaendert = true;
				}
			}

			if (geaendert)
			{
				TeppichMgr.LfdNrn.UndBezeichnungenAnLayer0XpropsSpeichern(lage, teppichequelle);
				doc.Redraw(true);
			}
		}
	}

	/// <summary>
	/// Both bounds must be valid with a positive length. Only numbers from Min upward are kept, and
	/// they move to consecutive numbers starting at Max+1. For example, originals 1 to 6 ascending
	/// with gap 3 to 5 keep 3, 4, 5, 6 and give 6, 7, 8, 9. The narrowed list replaces the caller's
	/// list.
	/// </summary>
	private (UniqueList<int>, Func<int, bool>?) NeueLfdNrnNachLuecke(UniqueList<int> _alleUrsprungLfdNrn, out int[] neueLfdNrn)
	{
		Func<int, bool>? filter         = null;
		UniqueList<int>  ursprungLfdNrn = _alleUrsprungLfdNrn;
		neueLfdNrn = Array.Empty<int>();
		var inklusiverLuekenbereich = Grenzwerte<int>.New_Checked(Teppichbezeichnung.ParseFuerLfdNr(tbNrGapVon.Text.AsSpan()), Teppichbezeichnung.ParseFuerLfdNr(tbNrGapBis.Text.AsSpan()));
		if (LaufendeNr<int>.IsValid(inklusiverLuekenbereich.Min) && LaufendeNr<int>.IsValid(inklusiverLuekenbereich.Max) && inklusiverLuekenbereich.Laenge() > 0)
		{
			ursprungLfdNrn = CollectionExts.Where_<UniqueList<int>, int>(ursprungLfdNrn, lfdNr => lfdNr >= inklusiverLuekenbereich.Min);
			if (ursprungLfdNrn.Count > 0)
			{
				neueLfdNrn = Zahlen_.Range(inklusiverLuekenbereich.Max + 1, ursprungLfdNrn.Count, 1);
				// The filter selects old numbers at or above the first kept entry.
				filter     = alteLfdNr => alteLfdNr >= ursprungLfdNrn[0];
			}
		}

		return (ursprungLfdNrn, filter);
	}
	#endregion

	/// <summary>
	/// Also disposes any selection still held from the selection buttons.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			components?.Dispose();
			TepsZumUmnummerieren?.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Designer layout that also registers every event handler used above. The band boxes carry
	/// Tags "1" to "12" for Load, and the XmlAdresse values match the property keys "Band", "E" and
	/// "rollsymEccentric" used elsewhere in this class.
	/// </summary>
	private void InitializeComponent()
	{
		ComponentResourceManager resources = new ComponentResourceManager(typeof(TeppichDlg));
		OKbutton = new AbrundbareTaste();
		eta = new SuperControls.SuperCombo();
		label2 = new Label();
		offset = new SuperControls.SuperCombo();
		lbEinbaulageindex = new Label();
		lfdntr = new SuperControls.SuperCombo();
		label1 = new Label();
		superCombo1 = new SuperControls.SuperCombo();
		gesbew = new SuperControls.SuperCombo();
		xsi = new SuperControls.SuperCombo();
		label3 = new Label();
		label4 = new Label();
		lbBandoffsetUnit = new Label();
		cbBandstatus = new CheckBox();
		gbBands = new Kartenpanel();
		cbBand12 = new CheckBox();
		cbBand11 = new CheckBox();
		cbBand10 = new CheckBox();
		cbBand9 = new CheckBox();
		cbBand8 = new CheckBox();
		cbBand7 = new CheckBox();
		cbBand6 = new CheckBox();
		cbBand5 = new CheckBox();
		cbBand4 = new CheckBox();
		cbBand3 = new CheckBox();
		cbBand2 = new CheckBox();
		cbBand1 = new CheckBox();
		labelElemOrt = new Label();
		numUpDownOffset = new NumericUpDown();
		cbManualOffset = new CheckBox();
		cbRenumberSelection = new CheckBox();
		gbRenumberSelection = new GroupBox();
		cbReplaceExistingLfdNr = new CheckBox();
		btnSelectToRenumber = new AbrundbareTaste();
		label7 = new Label();
		tboxAnfangsnr = new AbrundbareBox();
		cbRenumber = new CheckBox();
		cbNrGap = new CheckBox();
		gbLuekeInNr = new GroupBox();
		label6 = new Label();
		tbNrGapVon = new AbrundbareBox();
		label5 = new Label();
		tbNrGapBis = new AbrundbareBox();
		tabControl1 = new TabControl();
		tpTepBearbeiten = new TabPage();
		label9 = new Label();
		label8 = new Label();
		tbRollsymEccentricity = new SuperControls.SuperCombo();
		tpTepsUmnummerieren = new TabPage();
		gbRenumberAccElemWidth = new GroupBox();
		cbAbsteigend = new CheckBox();
		cbRenumberAccElemWidth = new CheckBox();
		btnZumLfdnrnTauschenAuswaehlen = new AbrundbareTaste();
		lbZuTauschendeLfdnrn = new Label();
		gbBands.SuspendLayout();
		((ISupportInitialize)numUpDownOffset).BeginInit();
		gbRenumberSelection.SuspendLayout();
		gbLuekeInNr.SuspendLayout();
		tabControl1.SuspendLayout();
		tpTepBearbeiten.SuspendLayout();
		tpTepsUmnummerieren.SuspendLayout();
		gbRenumberAccElemWidth.SuspendLayout();
		SuspendLayout();
		// 
		// OKbutton
		// 
		OKbutton.DialogResult = DialogResult.OK;
		OKbutton.Eckenradius = 15;
		OKbutton.FlatStyle = FlatStyle.Flat;
		OKbutton.Location = new Point(16, 406);
		OKbutton.Margin = new Padding(4, 3, 4, 3);
		OKbutton.Name = "OKbutton";
		OKbutton.Rahmendicke = 1;
		OKbutton.Size = new Size(86, 28);
		OKbutton.TabIndex = 22;
		OKbutton.Text = "OK";
		OKbutton.UseVisualStyleBackColor = true;
		OKbutton.Click += new EventHandler(OKbutton_Click);
		// 
		// eta
		// 
		eta.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		eta.DropDownStyle = ComboBoxStyle.Simple;
		eta.EingabefehlerVerbergen = false;
		eta.EmptyInputOK = Bool.False;
		eta.Enabled = false;
		eta.FactorImperialToSI = null;
		eta.FehlerAufgetreten = false;
		eta.HatSuchtaste = false;
		eta.Input = SuperControls.InputTyp.Double;
		eta.Location = new Point(292, 6);
		eta.Margin = new Padding(5, 3, 5, 3);
		eta.Name = "eta";
		eta.NumericRange = "";
		eta.Padding = new Padding(1, 1, 0, 0);
		eta.Size = new Size(94, 24);
		eta.SText = "";
		eta.TabIndex = 31;
		eta.Tag = "SKIP";
		eta.XmlAdresse = "ETA";
		// 
		// label2
		// 
		label2.AutoSize = true;
		label2.Location = new Point(13, 73);
		label2.Margin = new Padding(4, 0, 4, 0);
		label2.Name = "label2";
		label2.Size = new Size(97, 15);
		label2.TabIndex = 30;
		label2.Text = "Erstes Bandoffset";
		// 
		// offset
		// 
		offset.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		offset.DropDownStyle = ComboBoxStyle.Simple;
		offset.EingabefehlerVerbergen = false;
		offset.EmptyInputOK = Bool.False;
		offset.Enabled = false;
		offset.FactorImperialToSI = "25.4";
		offset.FehlerAufgetreten = false;
		offset.HatSuchtaste = false;
		offset.Input = SuperControls.InputTyp.Double;
		offset.Location = new Point(246, 70);
		offset.Margin = new Padding(5, 3, 5, 3);
		offset.Name = "offset";
		offset.NumericRange = "10;1540";
		offset.Padding = new Padding(1, 1, 0, 0);
		offset.Size = new Size(54, 24);
		offset.SText = "";
		offset.TabIndex = 29;
		offset.XmlAdresse = "Band";
		// 
		// lbEinbaulageindex
		// 
		lbEinbaulageindex.AutoSize = true;
		lbEinbaulageindex.Location = new Point(221, 107);
		lbEinbaulageindex.Margin = new Padding(4, 0, 4, 0);
		lbEinbaulageindex.Name = "lbEinbaulageindex";
		lbEinbaulageindex.Size = new Size(16, 15);
		lbEinbaulageindex.TabIndex = 28;
		lbEinbaulageindex.Text = "2.";
		// 
		// lfdntr
		// 
		lfdntr.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		lfdntr.DropDownStyle = ComboBoxStyle.Simple;
		lfdntr.EingabefehlerVerbergen = false;
		lfdntr.EmptyInputOK = Bool.False;
		lfdntr.FactorImperialToSI = null;
		lfdntr.FehlerAufgetreten = false;
		lfdntr.HatSuchtaste = false;
		lfdntr.Input = SuperControls.InputTyp.Int;
		lfdntr.Location = new Point(246, 104);
		lfdntr.Margin = new Padding(5, 3, 5, 3);
		lfdntr.Name = "lfdntr";
		lfdntr.NumericRange = "1;2147483647";
		lfdntr.Padding = new Padding(1, 1, 0, 0);
		lfdntr.Size = new Size(54, 24);
		lfdntr.SText = "";
		lfdntr.TabIndex = 26;
		lfdntr.XmlAdresse = "E";
		// 
		// label1
		// 
		label1.AutoSize = true;
		label1.Location = new Point(13, 107);
		label1.Margin = new Padding(4, 0, 4, 0);
		label1.Name = "label1";
		label1.Size = new Size(69, 15);
		label1.TabIndex = 25;
		label1.Text = "Element Nr.";
		// 
		// superCombo1
		// 
		superCombo1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		superCombo1.DropDownStyle = ComboBoxStyle.Simple;
		superCombo1.EingabefehlerVerbergen = false;
		superCombo1.EmptyInputOK = Bool.False;
		superCombo1.FactorImperialToSI = null;
		superCombo1.FehlerAufgetreten = false;
		superCombo1.HatSuchtaste = false;
		superCombo1.Input = SuperControls.InputTyp.Text;
		superCombo1.Location = new Point(8, 41);
		superCombo1.Margin = new Padding(5, 3, 5, 3);
		superCombo1.Name = "superCombo1";
		superCombo1.NumericRange = "";
		superCombo1.Padding = new Padding(1, 1, 0, 0);
		superCombo1.Size = new Size(164, 24);
		superCombo1.SText = "Rollrichtung ändern";
		superCombo1.TabIndex = 24;
		superCombo1.Visible = false;
		superCombo1.XmlAdresse = null;
		// 
		// gesbew
		// 
		gesbew.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		gesbew.DropDownStyle = ComboBoxStyle.Simple;
		gesbew.EingabefehlerVerbergen = false;
		gesbew.EmptyInputOK = Bool.False;
		gesbew.Enabled = false;
		gesbew.FactorImperialToSI = null;
		gesbew.FehlerAufgetreten = false;
		gesbew.HatSuchtaste = false;
		gesbew.Input = SuperControls.InputTyp.Text;
		gesbew.Location = new Point(8, 6);
		gesbew.Margin = new Padding(5, 3, 5, 3);
		gesbew.Name = "gesbew";
		gesbew.NumericRange = "";
		gesbew.Padding = new Padding(1, 1, 0, 0);
		gesbew.Size = new Size(58, 24);
		gesbew.SText = "Plus";
		gesbew.TabIndex = 21;
		gesbew.XmlAdresse = "plus";
		// 
		// xsi
		// 
		xsi.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		xsi.DropDownStyle = ComboBoxStyle.Simple;
		xsi.EingabefehlerVerbergen = false;
		xsi.EmptyInputOK = Bool.False;
		xsi.Enabled = false;
		xsi.FactorImperialToSI = null;
		xsi.FehlerAufgetreten = false;
		xsi.HatSuchtaste = false;
		xsi.Input = SuperControls.InputTyp.Double;
		xsi.Location = new Point(113, 6);
		xsi.Margin = new Padding(5, 3, 5, 3);
		xsi.Name = "xsi";
		xsi.NumericRange = "";
		xsi.Padding = new Padding(1, 1, 0, 0);
		xsi.Size = new Size(94, 24);
		xsi.SText = "";
		xsi.TabIndex = 32;
		xsi.Tag = "SKIP";
		xsi.XmlAdresse = "XSI";
		// 
		// label3
		// 
		label3.AutoSize = true;
		label3.Enabled = false;
		label3.Location = new Point(75, 9);
		label3.Margin = new Padding(4, 0, 4, 0);
		label3.Name = "label3";
		label3.Size = new Size(26, 15);
		label3.TabIndex = 33;
		label3.Text = "XSI:";
		// 
		// label4
		// 
		label4.AutoSize = true;
		label4.Enabled = false;
		label4.Location = new Point(246, 9);
		label4.Margin = new Padding(4, 0, 4, 0);
		label4.Name = "label4";
		label4.Size = new Size(30, 15);
		label4.TabIndex = 34;
		label4.Text = "ETA:";
		// 
		// lbBandoffsetUnit
		// 
		lbBandoffsetUnit.AutoSize = true;
		lbBandoffsetUnit.Location = new Point(198, 73);
		lbBandoffsetUnit.Margin = new Padding(4, 0, 4, 0);
		lbBandoffsetUnit.Name = "lbBandoffsetUnit";
		lbBandoffsetUnit.Size = new Size(37, 15);
		lbBandoffsetUnit.TabIndex = 35;
		lbBandoffsetUnit.Text = "[mm]";
		// 
		// cbBandstatus
		// 
		cbBandstatus.AutoSize = true;
		cbBandstatus.Location = new Point(13, 177);
		cbBandstatus.Margin = new Padding(4, 3, 4, 3);
		cbBandstatus.Name = "cbBandstatus";
		cbBandstatus.Size = new Size(99, 19);
		cbBandstatus.TabIndex = 36;
		cbBandstatus.Text = "Aktive Bänder";
		cbBandstatus.UseVisualStyleBackColor = true;
		cbBandstatus.CheckedChanged += new EventHandler(cbBandstilllegung_CheckedChanged);
		// 
		// gbBands
		// 
		gbBands.Controls.Add(cbBand12);
		gbBands.Controls.Add(cbBand11);
		gbBands.Controls.Add(cbBand10);
		gbBands.Controls.Add(cbBand9);
		gbBands.Controls.Add(cbBand8);
		gbBands.Controls.Add(cbBand7);
		gbBands.Controls.Add(cbBand6);
		gbBands.Controls.Add(cbBand5);
		gbBands.Controls.Add(cbBand4);
		gbBands.Controls.Add(cbBand3);
		gbBands.Controls.Add(cbBand2);
		gbBands.Controls.Add(cbBand1);
		gbBands.Eckenradius = 20;
		gbBands.KopfzeileInnenabstand = 16;
		gbBands.Kopfzeilenhoehe = 25;
		gbBands.Location = new Point(13, 203);
		gbBands.Margin = new Padding(4, 3, 4, 3);
		gbBands.Name = "gbBands";
		gbBands.Padding = new Padding(4, 3, 4, 3);
		gbBands.Rahmendicke = 1;
		gbBands.Size = new Size(157, 147);
		gbBands.TabIndex = 37;
		gbBands.Text = "Bänder";
		gbBands.Visible = false;
		// 
		// cbBand12
		// 
		cbBand12.AutoSize = true;
		cbBand12.Location = new Point(119, 110);
		cbBand12.Margin = new Padding(4, 3, 4, 3);
		cbBand12.Name = "cbBand12";
		cbBand12.Size = new Size(41, 19);
		cbBand12.TabIndex = 48;
		cbBand12.Tag = "12";
		cbBand12.Text = "12.";
		cbBand12.UseVisualStyleBackColor = true;
		// 
		// cbBand11
		// 
		cbBand11.AutoSize = true;
		cbBand11.Location = new Point(62, 110);
		cbBand11.Margin = new Padding(4, 3, 4, 3);
		cbBand11.Name = "cbBand11";
		cbBand11.Size = new Size(41, 19);
		cbBand11.TabIndex = 47;
		cbBand11.Tag = "11";
		cbBand11.Text = "11.";
		cbBand11.UseVisualStyleBackColor = true;
		// 
		// cbBand10
		// 
		cbBand10.AutoSize = true;
		cbBand10.Location = new Point(7, 112);
		cbBand10.Margin = new Padding(4, 3, 4, 3);
		cbBand10.Name = "cbBand10";
		cbBand10.Size = new Size(41, 19);
		cbBand10.TabIndex = 46;
		cbBand10.Tag = "10";
		cbBand10.Text = "10.";
		cbBand10.UseVisualStyleBackColor = true;
		// 
		// cbBand9
		// 
		cbBand9.AutoSize = true;
		cbBand9.Location = new Point(119, 85);
		cbBand9.Margin = new Padding(4, 3, 4, 3);
		cbBand9.Name = "cbBand9";
		cbBand9.Size = new Size(35, 19);
		cbBand9.TabIndex = 45;
		cbBand9.Tag = "9";
		cbBand9.Text = "9.";
		cbBand9.UseVisualStyleBackColor = true;
		// 
		// cbBand8
		// 
		cbBand8.AutoSize = true;
		cbBand8.Location = new Point(62, 85);
		cbBand8.Margin = new Padding(4, 3, 4, 3);
		cbBand8.Name = "cbBand8";
		cbBand8.Size = new Size(35, 19);
		cbBand8.TabIndex = 44;
		cbBand8.Tag = "8";
		cbBand8.Text = "8.";
		cbBand8.UseVisualStyleBackColor = true;
		// 
		// cbBand7
		// 
		cbBand7.AutoSize = true;
		cbBand7.Location = new Point(7, 85);
		cbBand7.Margin = new Padding(4, 3, 4, 3);
		cbBand7.Name = "cbBand7";
		cbBand7.Size = new Size(35, 19);
		cbBand7.TabIndex = 43;
		cbBand7.Tag = "7";
		cbBand7.Text = "7.";
		cbBand7.UseVisualStyleBackColor = true;
		// 
		// cbBand6
		// 
		cbBand6.AutoSize = true;
		cbBand6.Location = new Point(119, 59);
		cbBand6.Margin = new Padding(4, 3, 4, 3);
		cbBand6.Name = "cbBand6";
		cbBand6.Size = new Size(35, 19);
		cbBand6.TabIndex = 42;
		cbBand6.Tag = "6";
		cbBand6.Text = "6.";
		cbBand6.UseVisualStyleBackColor = true;
		// 
		// cbBand5
		// 
		cbBand5.AutoSize = true;
		cbBand5.Location = new Point(62, 59);
		cbBand5.Margin = new Padding(4, 3, 4, 3);
		cbBand5.Name = "cbBand5";
		cbBand5.Size = new Size(35, 19);
		cbBand5.TabIndex = 41;
		cbBand5.Tag = "5";
		cbBand5.Text = "5.";
		cbBand5.UseVisualStyleBackColor = true;
		// 
		// cbBand4
		// 
		cbBand4.AutoSize = true;
		cbBand4.Location = new Point(7, 59);
		cbBand4.Margin = new Padding(4, 3, 4, 3);
		cbBand4.Name = "cbBand4";
		cbBand4.Size = new Size(35, 19);
		cbBand4.TabIndex = 40;
		cbBand4.Tag = "4";
		cbBand4.Text = "4.";
		cbBand4.UseVisualStyleBackColor = true;
		// 
		// cbBand3
		// 
		cbBand3.AutoSize = true;
		cbBand3.Location = new Point(119, 32);
		cbBand3.Margin = new Padding(4, 3, 4, 3);
		cbBand3.Name = "cbBand3";
		cbBand3.Size = new Size(35, 19);
		cbBand3.TabIndex = 39;
		cbBand3.Tag = "3";
		cbBand3.Text = "3.";
		cbBand3.UseVisualStyleBackColor = true;
		// 
		// cbBand2
		// 
		cbBand2.AutoSize = true;
		cbBand2.Location = new Point(62, 32);
		cbBand2.Margin = new Padding(4, 3, 4, 3);
		cbBand2.Name = "cbBand2";
		cbBand2.Size = new Size(35, 19);
		cbBand2.TabIndex = 38;
		cbBand2.Tag = "2";
		cbBand2.Text = "2.";
		cbBand2.UseVisualStyleBackColor = true;
		// 
		// cbBand1
		// 
		cbBand1.AutoSize = true;
		cbBand1.Location = new Point(7, 32);
		cbBand1.Margin = new Padding(4, 3, 4, 3);
		cbBand1.Name = "cbBand1";
		cbBand1.Size = new Size(35, 19);
		cbBand1.TabIndex = 37;
		cbBand1.Tag = "1";
		cbBand1.Text = "1.";
		cbBand1.UseVisualStyleBackColor = true;
		// 
		// labelElemOrt
		// 
		labelElemOrt.AutoSize = true;
		labelElemOrt.Location = new Point(191, 203);
		labelElemOrt.Margin = new Padding(4, 0, 4, 0);
		labelElemOrt.Name = "labelElemOrt";
		labelElemOrt.Size = new Size(71, 15);
		labelElemOrt.TabIndex = 38;
		labelElemOrt.Text = "Ursprungort";
		labelElemOrt.Visible = false;
		// 
		// numUpDownOffset
		// 
		numUpDownOffset.DecimalPlaces = 3;
		numUpDownOffset.Increment = new decimal(new int[] { 50, 0, 0, 0 });
		numUpDownOffset.Location = new Point(309, 70);
		numUpDownOffset.Margin = new Padding(4, 3, 4, 3);
		numUpDownOffset.Maximum = new decimal(new int[] { 32767, 0, 0, 0 });
		numUpDownOffset.Minimum = new decimal(new int[] { 32768, 0, 0, int.MinValue });
		numUpDownOffset.Name = "numUpDownOffset";
		numUpDownOffset.Size = new Size(77, 23);
		numUpDownOffset.TabIndex = 39;
		numUpDownOffset.ValueChanged += new EventHandler(numUpDownOffset_ValueChanged);
		// 
		// cbManualOffset
		// 
		cbManualOffset.AutoSize = true;
		cbManualOffset.Location = new Point(267, 51);
		cbManualOffset.Margin = new Padding(4, 3, 4, 3);
		cbManualOffset.Name = "cbManualOffset";
		cbManualOffset.Size = new Size(69, 19);
		cbManualOffset.TabIndex = 40;
		cbManualOffset.Text = "Manuell";
		cbManualOffset.UseVisualStyleBackColor = true;
		cbManualOffset.CheckedChanged += new EventHandler(cbOffset_CheckedChanged);
		// 
		// cbRenumberSelection
		// 
		cbRenumberSelection.AutoSize = true;
		cbRenumberSelection.Location = new Point(7, 40);
		cbRenumberSelection.Margin = new Padding(4, 3, 4, 3);
		cbRenumberSelection.Name = "cbRenumberSelection";
		cbRenumberSelection.Size = new Size(243, 19);
		cbRenumberSelection.TabIndex = 37;
		cbRenumberSelection.Text = "Neu durchnummerieren je nach Auswahl";
		cbRenumberSelection.UseVisualStyleBackColor = true;
		cbRenumberSelection.CheckedChanged += new EventHandler(cbRenumberSelection_CheckedChanged);
		// 
		// gbRenumberSelection
		// 
		gbRenumberSelection.Controls.Add(cbReplaceExistingLfdNr);
		gbRenumberSelection.Controls.Add(btnSelectToRenumber);
		gbRenumberSelection.Enabled = false;
		gbRenumberSelection.Location = new Point(7, 56);
		gbRenumberSelection.Name = "gbRenumberSelection";
		gbRenumberSelection.Size = new Size(388, 51);
		gbRenumberSelection.TabIndex = 41;
		gbRenumberSelection.TabStop = false;
		// 
		// cbReplaceExistingLfdNr
		// 
		cbReplaceExistingLfdNr.AutoSize = true;
		cbReplaceExistingLfdNr.Location = new Point(131, 20);
		cbReplaceExistingLfdNr.Margin = new Padding(4, 3, 4, 3);
		cbReplaceExistingLfdNr.Name = "cbReplaceExistingLfdNr";
		cbReplaceExistingLfdNr.Size = new Size(162, 19);
		cbReplaceExistingLfdNr.TabIndex = 44;
		cbReplaceExistingLfdNr.Text = "Die Vorhandenen ersetzen";
		cbReplaceExistingLfdNr.UseVisualStyleBackColor = true;
		// 
		// btnSelectToRenumber
		// 
		btnSelectToRenumber.DialogResult = DialogResult.None;
		btnSelectToRenumber.Eckenradius = 15;
		btnSelectToRenumber.FlatStyle = FlatStyle.Flat;
		btnSelectToRenumber.Location = new Point(6, 18);
		btnSelectToRenumber.Margin = new Padding(4, 3, 4, 3);
		btnSelectToRenumber.Name = "btnSelectToRenumber";
		btnSelectToRenumber.Rahmendicke = 1;
		btnSelectToRenumber.Size = new Size(115, 23);
		btnSelectToRenumber.TabIndex = 24;
		btnSelectToRenumber.Text = "Auswählen";
		btnSelectToRenumber.UseVisualStyleBackColor = true;
		btnSelectToRenumber.Click += new EventHandler(btnSelectToRenumber_Click);
		// 
		// label7
		// 
		label7.AutoSize = true;
		label7.Location = new Point(276, 9);
		label7.Margin = new Padding(4, 0, 4, 0);
		label7.Name = "label7";
		label7.Size = new Size(97, 15);
		label7.TabIndex = 28;
		label7.Text = "Anfangsnummer";
		// 
		// tboxAnfangsnr
		// 
		tboxAnfangsnr.BackColor = Color.Transparent;
		tboxAnfangsnr.Eckenradius = 15;
		tboxAnfangsnr.Location = new Point(217, 6);
		tboxAnfangsnr.Name = "tboxAnfangsnr";
		tboxAnfangsnr.Size = new Size(52, 23);
		tboxAnfangsnr.TabIndex = 1;
		// 
		// cbRenumber
		// 
		cbRenumber.AutoSize = true;
		cbRenumber.Location = new Point(7, 6);
		cbRenumber.Margin = new Padding(4, 3, 4, 3);
		cbRenumber.Name = "cbRenumber";
		cbRenumber.Size = new Size(154, 19);
		cbRenumber.TabIndex = 40;
		cbRenumber.Text = "Neu durchnummerieren";
		cbRenumber.UseVisualStyleBackColor = true;
		cbRenumber.CheckedChanged += new EventHandler(cbRenumber_CheckedChanged);
		// 
		// cbNrGap
		// 
		cbNrGap.AutoSize = true;
		cbNrGap.Location = new Point(7, 257);
		cbNrGap.Margin = new Padding(4, 3, 4, 3);
		cbNrGap.Name = "cbNrGap";
		cbNrGap.Size = new Size(217, 19);
		cbNrGap.TabIndex = 38;
		cbNrGap.Text = "Lücke zwischen Nummern erzeugen";
		cbNrGap.UseVisualStyleBackColor = true;
		cbNrGap.CheckedChanged += new EventHandler(cbNrGap_CheckedChanged);
		// 
		// gbLuekeInNr
		// 
		gbLuekeInNr.Controls.Add(label6);
		gbLuekeInNr.Controls.Add(tbNrGapVon);
		gbLuekeInNr.Controls.Add(label5);
		gbLuekeInNr.Controls.Add(tbNrGapBis);
		gbLuekeInNr.Enabled = false;
		gbLuekeInNr.Location = new Point(7, 273);
		gbLuekeInNr.Name = "gbLuekeInNr";
		gbLuekeInNr.Size = new Size(388, 76);
		gbLuekeInNr.TabIndex = 0;
		gbLuekeInNr.TabStop = false;
		// 
		// label6
		// 
		label6.AutoSize = true;
		label6.Location = new Point(79, 19);
		label6.Margin = new Padding(4, 0, 4, 0);
		label6.Name = "label6";
		label6.Size = new Size(22, 15);
		label6.TabIndex = 28;
		label6.Text = "Bis";
		// 
		// tbNrGapVon
		// 
		tbNrGapVon.BackColor = Color.Transparent;
		tbNrGapVon.Eckenradius = 15;
		tbNrGapVon.Location = new Point(6, 37);
		tbNrGapVon.Name = "tbNrGapVon";
		tbNrGapVon.Size = new Size(52, 23);
		tbNrGapVon.TabIndex = 0;
		tbNrGapVon.KeyPress += new KeyPressEventHandler(tbNrGapVon_KeyPress);
		// 
		// label5
		// 
		label5.AutoSize = true;
		label5.Location = new Point(6, 19);
		label5.Margin = new Padding(4, 0, 4, 0);
		label5.Name = "label5";
		label5.Size = new Size(27, 15);
		label5.TabIndex = 26;
		label5.Text = "Von";
		// 
		// tbNrGapBis
		// 
		tbNrGapBis.BackColor = Color.Transparent;
		tbNrGapBis.Eckenradius = 15;
		tbNrGapBis.Location = new Point(79, 37);
		tbNrGapBis.Name = "tbNrGapBis";
		tbNrGapBis.Size = new Size(52, 23);
		tbNrGapBis.TabIndex = 1;
		tbNrGapBis.KeyPress += new KeyPressEventHandler(tbNrGapBis_KeyPress);
		// 
		// tabControl1
		// 
		tabControl1.Appearance = TabAppearance.FlatButtons;
		tabControl1.Controls.Add(tpTepBearbeiten);
		tabControl1.Controls.Add(tpTepsUmnummerieren);
		tabControl1.Location = new Point(12, 12);
		tabControl1.Name = "tabControl1";
		tabControl1.SelectedIndex = 0;
		tabControl1.Size = new Size(411, 388);
		tabControl1.TabIndex = 43;
		// 
		// tpTepBearbeiten
		// 
		tpTepBearbeiten.Controls.Add(label9);
		tpTepBearbeiten.Controls.Add(label8);
		tpTepBearbeiten.Controls.Add(tbRollsymEccentricity);
		tpTepBearbeiten.Controls.Add(gesbew);
		tpTepBearbeiten.Controls.Add(superCombo1);
		tpTepBearbeiten.Controls.Add(label3);
		tpTepBearbeiten.Controls.Add(cbManualOffset);
		tpTepBearbeiten.Controls.Add(xsi);
		tpTepBearbeiten.Controls.Add(label1);
		tpTepBearbeiten.Controls.Add(label4);
		tpTepBearbeiten.Controls.Add(numUpDownOffset);
		tpTepBearbeiten.Controls.Add(eta);
		tpTepBearbeiten.Controls.Add(lfdntr);
		tpTepBearbeiten.Controls.Add(lbBandoffsetUnit);
		tpTepBearbeiten.Controls.Add(labelElemOrt);
		tpTepBearbeiten.Controls.Add(label2);
		tpTepBearbeiten.Controls.Add(lbEinbaulageindex);
		tpTepBearbeiten.Controls.Add(cbBandstatus);
		tpTepBearbeiten.Controls.Add(gbBands);
		tpTepBearbeiten.Controls.Add(offset);
		tpTepBearbeiten.Location = new Point(4, 27);
		tpTepBearbeiten.Name = "tpTepBearbeiten";
		tpTepBearbeiten.Padding = new Padding(3);
		tpTepBearbeiten.Size = new Size(403, 357);
		tpTepBearbeiten.TabIndex = 0;
		tpTepBearbeiten.Text = "Element bearbeiten";
		tpTepBearbeiten.UseVisualStyleBackColor = true;
		// 
		// label9
		// 
		label9.AutoSize = true;
		label9.Location = new Point(217, 141);
		label9.Margin = new Padding(4, 0, 4, 0);
		label9.Name = "label9";
		label9.Size = new Size(21, 15);
		label9.TabIndex = 43;
		label9.Text = "[:] ";
		// 
		// label8
		// 
		label8.AutoSize = true;
		label8.Location = new Point(13, 141);
		label8.Margin = new Padding(4, 0, 4, 0);
		label8.Name = "label8";
		label8.Size = new Size(140, 15);
		label8.TabIndex = 41;
		label8.Text = "Rollsymbol Verschiebung";
		// 
		// tbRollsymEccentricity
		// 
		tbRollsymEccentricity.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		tbRollsymEccentricity.DropDownStyle = ComboBoxStyle.Simple;
		tbRollsymEccentricity.EingabefehlerVerbergen = false;
		tbRollsymEccentricity.EmptyInputOK = Bool.False;
		tbRollsymEccentricity.FactorImperialToSI = null;
		tbRollsymEccentricity.FehlerAufgetreten = false;
		tbRollsymEccentricity.HatSuchtaste = false;
		tbRollsymEccentricity.Input = SuperControls.InputTyp.Double;
		tbRollsymEccentricity.Location = new Point(246, 138);
		tbRollsymEccentricity.Margin = new Padding(5, 3, 5, 3);
		tbRollsymEccentricity.Name = "tbRollsymEccentricity";
		tbRollsymEccentricity.NumericRange = "-0.5;0.5";
		tbRollsymEccentricity.Padding = new Padding(1, 1, 0, 0);
		tbRollsymEccentricity.Size = new Size(54, 24);
		tbRollsymEccentricity.SText = "";
		tbRollsymEccentricity.TabIndex = 42;
		tbRollsymEccentricity.XmlAdresse = "rollsymEccentric";
		// 
		// tpTepsUmnummerieren
		// 
		tpTepsUmnummerieren.Controls.Add(lbZuTauschendeLfdnrn);
		tpTepsUmnummerieren.Controls.Add(btnZumLfdnrnTauschenAuswaehlen);
		tpTepsUmnummerieren.Controls.Add(gbRenumberAccElemWidth);
		tpTepsUmnummerieren.Controls.Add(label7);
		tpTepsUmnummerieren.Controls.Add(cbRenumberAccElemWidth);
		tpTepsUmnummerieren.Controls.Add(cbNrGap);
		tpTepsUmnummerieren.Controls.Add(tboxAnfangsnr);
		tpTepsUmnummerieren.Controls.Add(cbRenumberSelection);
		tpTepsUmnummerieren.Controls.Add(cbRenumber);
		tpTepsUmnummerieren.Controls.Add(gbRenumberSelection);
		tpTepsUmnummerieren.Controls.Add(gbLuekeInNr);
		tpTepsUmnummerieren.Location = new Point(4, 27);
		tpTepsUmnummerieren.Name = "tpTepsUmnummerieren";
		tpTepsUmnummerieren.Padding = new Padding(3);
		tpTepsUmnummerieren.Size = new Size(403, 357);
		tpTepsUmnummerieren.TabIndex = 1;
		tpTepsUmnummerieren.Text = "Elemente umnummerieren";
		tpTepsUmnummerieren.UseVisualStyleBackColor = true;
		// 
		// gbRenumberAccElemWidth
		// 
		gbRenumberAccElemWidth.Controls.Add(cbAbsteigend);
		gbRenumberAccElemWidth.Enabled = false;
		gbRenumberAccElemWidth.Location = new Point(7, 189);
		gbRenumberAccElemWidth.Name = "gbRenumberAccElemWidth";
		gbRenumberAccElemWidth.Size = new Size(388, 45);
		gbRenumberAccElemWidth.TabIndex = 43;
		gbRenumberAccElemWidth.TabStop = false;
		// 
		// cbAbsteigend
		// 
		cbAbsteigend.AutoSize = true;
		cbAbsteigend.Checked = true;
		cbAbsteigend.CheckState = CheckState.Checked;
		cbAbsteigend.Location = new Point(6, 18);
		cbAbsteigend.Margin = new Padding(4, 3, 4, 3);
		cbAbsteigend.Name = "cbAbsteigend";
		cbAbsteigend.Size = new Size(86, 19);
		cbAbsteigend.TabIndex = 43;
		cbAbsteigend.Text = "Absteigend";
		cbAbsteigend.UseVisualStyleBackColor = true;
		// 
		// cbRenumberAccElemWidth
		// 
		cbRenumberAccElemWidth.AutoSize = true;
		cbRenumberAccElemWidth.Location = new Point(7, 174);
		cbRenumberAccElemWidth.Margin = new Padding(4, 3, 4, 3);
		cbRenumberAccElemWidth.Name = "cbRenumberAccElemWidth";
		cbRenumberAccElemWidth.Size = new Size(271, 19);
		cbRenumberAccElemWidth.TabIndex = 42;
		cbRenumberAccElemWidth.Text = "Neu durchnummerieren je nach Elementbreite";
		cbRenumberAccElemWidth.UseVisualStyleBackColor = true;
		cbRenumberAccElemWidth.CheckedChanged += new EventHandler(cbRenumberAccElemWidth_CheckedChanged);
		// 
		// btnZumLfdnrnTauschenAuswaehlen
		// 
		btnZumLfdnrnTauschenAuswaehlen.DialogResult = DialogResult.None;
		btnZumLfdnrnTauschenAuswaehlen.Eckenradius = 15;
		btnZumLfdnrnTauschenAuswaehlen.FlatStyle = FlatStyle.Flat;
		btnZumLfdnrnTauschenAuswaehlen.Location = new Point(7, 129);
		btnZumLfdnrnTauschenAuswaehlen.Margin = new Padding(4, 3, 4, 3);
		btnZumLfdnrnTauschenAuswaehlen.Name = "btnZumLfdnrnTauschenAuswaehlen";
		btnZumLfdnrnTauschenAuswaehlen.Rahmendicke = 1;
		btnZumLfdnrnTauschenAuswaehlen.Size = new Size(217, 23);
		btnZumLfdnrnTauschenAuswaehlen.TabIndex = 44;
		btnZumLfdnrnTauschenAuswaehlen.Text = "Zum Tauschen auswählen";
		btnZumLfdnrnTauschenAuswaehlen.UseVisualStyleBackColor = true;
		btnZumLfdnrnTauschenAuswaehlen.Click += new EventHandler(btnZumLfdnrnTauschenAuswaehlen_Click);
		// 
		// lbZuTauschendeLfdnrn
		// 
		lbZuTauschendeLfdnrn.AutoSize = true;
		lbZuTauschendeLfdnrn.Location = new Point(230, 133);
		lbZuTauschendeLfdnrn.Margin = new Padding(4, 0, 4, 0);
		lbZuTauschendeLfdnrn.Name = "lbZuTauschendeLfdnrn";
		lbZuTauschendeLfdnrn.Size = new Size(17, 15);
		lbZuTauschendeLfdnrn.TabIndex = 45;
		lbZuTauschendeLfdnrn.Text = "\u2194";
		// 
		// TeppichDlg
		// 
		AcceptButton = OKbutton;
		AutoScaleDimensions = new SizeF(7F, 15F);
		AutoScaleMode = AutoScaleMode.Font;
		AutoSize = true;
		ClientSize = new Size(436, 440);
		Controls.Add(tabControl1);
		Controls.Add(OKbutton);
		Icon = (Icon)resources.GetObject("$this.Icon");
		Margin = new Padding(4, 3, 4, 3);
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "TeppichDlg";
		Text = "MELMEREN Element Dialog";
		FormClosing += new FormClosingEventHandler(TeppichDlg_FormClosing);
		Load += new EventHandler(TeppichDlg_Load);
		gbBands.ResumeLayout(false);
		gbBands.PerformLayout();
		((ISupportInitialize)numUpDownOffset).EndInit();
		gbRenumberSelection.ResumeLayout(false);
		gbRenumberSelection.PerformLayout();
		gbLuekeInNr.ResumeLayout(false);
		gbLuekeInNr.PerformLayout();
		tabControl1.ResumeLayout(false);
		tpTepBearbeiten.ResumeLayout(false);
		tpTepBearbeiten.PerformLayout();
		tpTepsUmnummerieren.ResumeLayout(false);
		tpTepsUmnummerieren.PerformLayout();
		gbRenumberAccElemWidth.ResumeLayout(false);
		gbRenumberAccElemWidth.PerformLayout();
		ResumeLayout(false);
	}
}
}
