using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeren;
using SuperControls;
using MiviTro.Professional.vdCommandLine;

namespace ZalbeVel;

/// <summary>
/// Start, Ende und Zustände des Hauptfensters: Konstruktoren, Laden (Bibliotheksstart mit
/// Lizenzprüfung, dann die Projektbäume), Schließen und die übrigen von InitializeComponent
/// verdrahteten Ereignisbehandler.
/// </summary>
public sealed partial class ParentMDI
{
	/// <summary>Der beim Programmstart übergebene Pfad einer Project.prj (Doppelklick); ohne Argument nicht zugewiesen.</summary>
	internal EinmaligerSetter<string> ZumStartenDoppelklickterProjektdateipfad;

	/// <summary>Der zuletzt in der Befehlszeile mit Enter bestätigte Text.</summary>
	internal string BefehlszeileneingabePuffer = string.Empty;

	/// <summary>Von rectp, docopy und domove gesetzt; die Leertaste im Zeichenfenster wiederholt diesen Befehl.</summary>
	internal string CommandnameOfLastClickedButton = string.Empty;

	private bool MouseIn;
	private bool MouseInExtra;
	private bool ExitAusVerlassenBtn;

	/// <summary>Erst nach erfolgreichem <see cref="Gl.Initialize"/> gesetzt; vorher wird beim Schließen nichts gesichert.</summary>
	private bool gestartet;

	public ParentMDI()
	{
		InitializeComponent();

		// Die Befehlszeile führt jeden gesendeten oder getippten Befehl über CmdFuncsMgr.Execute aus.
		Befehlszeile.CommandExecute += CmdFuncsMgr.Execute;
		Befehlszeile.UserTextEnterPressed += Befehlszeile_UserTextEnterPressed;
		Befehlszeile.KeyDown += Befehlszeile_KeyDown;
		Befehlszeile.MouseDown += Befehlszeile_MouseDown;
		Befehlszeile.UserText.MouseDown += BefehlszeileUserTextbox_MouseDown;
	}

	/// <param name="zumStartenDoppelklickterProjektdateipfad">Die Projektdatei, mit der das Programm geöffnet wurde.</param>
	public ParentMDI(string zumStartenDoppelklickterProjektdateipfad) : this()
	{
		// The one allowed assignment; the struct has no usable constructor.
		ZumStartenDoppelklickterProjektdateipfad.Wert = zumStartenDoppelklickterProjektdateipfad;
	}

	/// <summary>Die Befehlszeile, an die <see cref="CmdFuncsMgr.PostExecute"/> die Befehle sendet.</summary>
	internal vdCommandLine CommandLine => Befehlszeile;

	private void ParentMDI_Load(object sender, EventArgs e)
	{
		// Bibliothek, Einstellungen und Lizenz; ohne gültige Lizenz endet das Programm hier.
		if (!Gl.Initialize(this))
		{
			Close();
			return;
		}
		gestartet = true;

		VdWoerterbuchLaden();
		foreach (var leiste in (ReadOnlySpan<ToolStrip>)[menuStrip, DialogbereichTools, ModellbereichTools, ModellbereichToolset2])
			ToolstripRendererZuweisen(leiste);

		// Bis ein Zeichnungsknoten gewählt ist, gelten die Dialogsymbolleisten.
		SymbolleistenAufSichtbarkeitUmschalten(Schaltzustand.Aus, true);

		BaumansichtMgr.ProjektbaeumeAufbauen();
		BaumansichtMgr.ZustandWiederherstellen();
		if (Navigationsbaum.SelectedNode is null && Navigationsbaum.Nodes.Count > 0)
			Navigationsbaum.SelectedNode = Navigationsbaum.Nodes[0];
	}

	private void MdiFrame_FormClosing(object sender, FormClosingEventArgs e)
	{
		if (!gestartet)
			return;

		VdDocumentExts.mdiFrmClosing = true;
		// Daten des aktiven Dialogs bzw. die Zeichnung sichern, dann den Zustand der Baumansicht merken.
		Sicherungsmgr.Dialogdatenspeichern(aktiveGenericFormChanged: Bool3states.keine, ggfGlobalPrjOrBauteilDateiLesen: false, CADsichern: Bool3states.keine);
		BaumansichtMgr.ZustandInRegistrySpeichern();
	}

	private void MdiFrame_FormClosed(object sender, FormClosedEventArgs e)
	{
		Gl.Besetztstatusfenster?.Close();
	}

	private void Navigationsbaum_AfterSelect(object sender, TreeViewEventArgs e)
	{
		BaumansichtMgr.Event_AfterSelect(sender, e);
	}

	private void voreinstellungenToolStripMenuItem_Click(object sender, EventArgs e) => TB_settings_Click(sender, e);

	#region Druckereinrichtung
	/// <summary>Drucker für die Fertigungspläne (Eintrag "_PR" an Layer 0, siehe <see cref="PlotMgr.Eintragsnamen"/>).</summary>
	private void PrintSetupF_Click(object sender, EventArgs e) => DruckereinrichtungSpeichern("_PR");

	/// <summary>Drucker für Rollout- und Übersichtspläne (Einträge "_RO" und "_OV").</summary>
	private void PrintSetupR_Click(object sender, EventArgs e) => DruckereinrichtungSpeichern("_RO", "_OV");

	private static void DruckereinrichtungSpeichern(params ReadOnlySpan<string> eintragssuffixe)
	{
		if (Gl.Doc() is null)
			return;

		using var druckdialog = new PrintDialog { UseEXDialog = true };
		if (druckdialog.ShowDialog() != DialogResult.OK)
			return;

		foreach (var suffix in eintragssuffixe)
		{
			Gl.SetLayer0XPropStr("Printer" + suffix, druckdialog.PrinterSettings.PrinterName);
			Gl.SetLayer0XPropStr("Paper" + suffix, druckdialog.PrinterSettings.DefaultPageSettings.PaperSize.PaperName);
		}
	}
	#endregion

	#region Andocken der Dialogsymbolleiste (Kontextmenü tbContext)
	private void topToolStripMenuItem_Click(object sender, EventArgs e) => SymbolleisteAndocken(DockStyle.Top);
	private void bottomToolStripMenuItem_Click(object sender, EventArgs e) => SymbolleisteAndocken(DockStyle.Bottom);
	private void leftToolStripMenuItem_Click(object sender, EventArgs e) => SymbolleisteAndocken(DockStyle.Left);
	private void rightToolStripMenuItem_Click(object sender, EventArgs e) => SymbolleisteAndocken(DockStyle.Right);

	private void SymbolleisteAndocken(DockStyle seite)
	{
		if (tbContext.SourceControl is ToolStrip leiste)
			leiste.Dock = seite;
	}
	#endregion

	/// <summary>Macht die Symbolleisten des Hauptfensters wieder bedienbar.</summary>
	internal void TastenberuehrbarkeitUmschalten()
	{
		foreach (var leiste in (ReadOnlySpan<ToolStrip>)[menuStrip, DialogbereichTools, ModellbereichTools, ModellbereichToolset2, status])
			leiste.Enabled = true;
	}

	/// <summary>Die im XML des gewählten Bauteils (globs.phase) gespeicherte Bearbeitungsphase.</summary>
	internal int DefaultEinbauIndex()
		=> BaumansichtMgr.Bauteilknoten() is { } knoten
			? new Bauteil(new Zeichenfolge(knoten.Tag.ToString())).DateiSchreibPhase
			: 0;

	/// <summary>Meldet eine ungültige Eingabe mit ihrem zulässigen Bereich und führt bei Bedarf zum Feld.</summary>
	internal static void SteuerelementenangelegenheitHinweisen(SuperCombo feld, double min, double max, bool fokussieren)
	{
		var meldung = BamSprache.Uebersetzung(1180, "Ungültiger Wert!");
		if (min < max)
			meldung += Environment.NewLine + $"{min} … {max}";
		MsgBox.InformError(meldung, feld.Name);

		if (!fokussieren)
			return;
		if (feld.GetParentTab() is { } reiter)
			reiter.SelectedTab = feld.GetParentTabPage();
		feld.Focus();
	}

	/// <summary>Durchmesser eines als Polygon gezeichneten Kreises: die Ausdehnung seiner Knoten in x-Richtung.</summary>
	/// <param name="knotenX">Puffer für die x-Koordinaten, wird für jedes Polygon neu gefüllt.</param>
	private static Grenzwerte<double> AusdehnungInX(MiviTro.Professional.vdFigures.vdPolyline polygon, List<double> knotenX)
	{
		knotenX.Clear();
		foreach (MiviTro.Geometry.gPoint knoten in polygon.VertexList)
			knotenX.Add(knoten.x);
		return new Grenzwerte<double>(knotenX.Min(), knotenX.Max());
	}
}
