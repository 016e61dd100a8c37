/*
 * Switches the main MDI window between a CAD model toolset and a dialog toolset, responds to the
 * navigation tree and the command line, opens or creates projects and components, and turns most
 * toolbar clicks into named commands. Nearly every drawing button only passes a command string to
 * CmdFuncsMgr.PostExecute. Three of them (rectp, docopy, domove) first store that string in
 * CommandnameOfLastClickedButton. Project and component actions read or write their file through
 * Project or Bauteil, and only then does BaumansichtMgr add the node to the tree. Before a
 * component is created or the tree is reloaded, pending dialog changes are saved through
 * Sicherungsmgr so the folders on disk match the tree.
 */
#region
using Melmeren;

using System;
using System.IO;
using System.Windows.Forms;

using MiviTro.Geometry;
#endregion

namespace ZalbeVel
{
	/// <summary>Der Cad-Mitte.</summary>
	public sealed partial class ParentMDI : GenericForm
	{
		#region Methoden
		/// <summary>
		/// With zielzustand ein, the model toolbars are shown and the dialog toolbar is hidden, but
		/// only if ModellbereichTools is hidden or zielzustandErzwingen is set;
		/// ModellbereichToolset2 keeps whatever visibility it has. Any other state shows the dialog
		/// toolbar and hides both model toolsets and the CAD controls, under the same
		/// visible-or-forced test. The phase argument is used only on the second path.
		/// </summary>
		internal void SymbolleistenAufSichtbarkeitUmschalten(Melmeren.Schaltzustand zielzustand, bool zielzustandErzwingen = false, Bamlayerkenner phase = default)
		{
			if (zielzustand == Melmeren.Schaltzustand.ein)
			{
				if (!this.ModellbereichTools.Visible || zielzustandErzwingen)
				{
					DialogbereichTools.Visible = false;
					// This always evaluates to true after the line above, so the two toolbars
					// never end up visible together.
					ModellbereichTools.Visible = !DialogbereichTools.Visible;
					CoordDisplay.Visible = Befehlszeile.Visible = ortho.Visible = otrack.Visible = Fill.Visible = EinstellungOsnap.Visible = true;
				}

				// The current phase is read on every ein call, including when the block above was
				// skipped, so the carpet toggle button always follows the active phase.
				Bamlayerkenner aktphase = (Bamlayerkenner)LayerMgr.Bamtecphasename();
				TeppichbewehrungsblockSichtbarkeitsschalter.Visible = LayerMgr.IsTeppicherstellungsBaumknoten(aktphase);

				// The early return means the phase argument plays no part when switching on.
				return;
			}
			if (!DialogbereichTools.Visible || zielzustandErzwingen)
			{
				DialogbereichTools.Visible = true;
				ModellbereichTools.Visible = ModellbereichToolset2.Visible = !DialogbereichTools.Visible;
				CoordDisplay.Visible = Befehlszeile.Visible = ortho.Visible = otrack.Visible = Fill.Visible = EinstellungOsnap.Visible = false;
				TeppichbewehrungsblockSichtbarkeitsschalter.Visible = false;
			}
			// Visibility tags are applied for a non-empty phase even when the dialog toolbar was
			// already visible and nothing was forced, so a new phase still updates which of its
			// buttons show.
			if (!LayerMgr.IsNullOrEmpty(phase))
			{
				VDrawModellbereich.SichtbarkeitstagsAnwenden(Gl.MdiParent.DialogbereichTools, phase);
			}
		}
		#endregion
		#region EventHandlers
		/// <summary>
		/// Forwarding the cancel args lets BaumansichtMgr refuse the selection change by setting
		/// e.Cancel.
		/// </summary>
		private void Navigationsbaum_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			BaumansichtMgr.Event_BeforeSelect(sender, e);
		}

		/// <summary>
		/// Starts at the selected node and walks up through its parents to the nearest project or
		/// component node, then opens the folder of the path stored in that node's Tag. A subfolder
		/// for the current Lage is opened only when one applies and exists.
		/// </summary>
		private void knotenverzeichnisOeffnen_Click(object sender, EventArgs e)
		{
			// Der Ordner wird von diesem Baumknoten aus ermittelt.

			int knotenIndexProjekt = 0;
			// Level 0 is the project node and level 1 is the knotenIndexBT node. For example, a
			// node selected at level 3 climbs to level 2 and then stops at level 1.
			int knotenIndexBT = 1;
			TreeNode node = this.Navigationsbaum.SelectedNode;

			string p = null;
			// After the loop, node refers to the matching ancestor, or to null when none was
			// found; the Lage check below relies on that matching node.
			for (; node is not null; node = node.Parent)
			{
				if (node.Level == knotenIndexProjekt || node.Level == knotenIndexBT)
				{
					// Nodes at levels 0 and 1 must carry a Tag whose string form is a path. A null
					// Tag would throw here.
					p = node.Tag.ToString();
					break;
				}
			}
			// No match in the ancestor chain leaves p null, and nothing is opened.
			if (String_.IsNullOrEmpty(p))
				return;

			// Only the folder part of the path is kept; the second output of Split is discarded.
			SystempfadMgr.Split(p.AsSpan(), out var ordner, out _);

			// Im ersten Fall wird der Kontextmenüeintrag betätigt, im zweiten der Sonderbutton im DialogbereichTools.
			var l = sender == this.kontextmenuBauteilverzeichnisOeffnen ? LageDE.Alle : LagenMgr.Lage();

			string ordnerteilsystempfad;
			// A Lage subfolder is tried only when all three hold: the Lage is concrete (neither
			// none nor all), the matched node is a component node, and the selected node itself is
			// a Lage node. Because the context menu passes LageDE.Alle, that route always opens
			// the base folder.
			if (!BamLage.IsKeineOrAlle(l)
				&& node.Level == knotenIndexBT && BaumansichtMgr.IsLageKnoten_(this.Navigationsbaum.SelectedNode))
			{
				// The subfolder name comes from the numeric value of the Lage.
				ordnerteilsystempfad = SystempfadMgr.Combine(ordner, BamLage.OrdnernameDeGr((int)l).AsSpan());

				// A missing subfolder is reset to null so that the call below falls back to the
				// base folder instead of failing.
				if (!Directory.Exists(ordnerteilsystempfad))
					ordnerteilsystempfad = null;
			}
			else
			{
				ordnerteilsystempfad = null;
			}

			// The null-coalescing operator picks the Lage subfolder when one was found, and
			// otherwise the folder of the node's path.
			Melmeren.WinExplorer.OrdnerOeffnenTask(ordnerteilsystempfad ?? ordner.ToString());
		}

		private void menuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			var selectednode = this.Navigationsbaum.SelectedNode;
		}

		/// <summary>Enter an die Befehlszeile senden.</summary>
		public void SimulateEnter()
		{
			// The message is addressed to the handle of the command line's user text box, with the
			// Enter key code as wParam and a zero lParam.
			MiviTro.WinMessages.MessageManager.MSG message = new()
			{
				hwnd = Befehlszeile.UserText.Handle,
				lParam = IntPtr.Zero,
				message = 256
				,
				wParam = (int)System.Windows.Forms.Keys.Enter
			};
			// Translation runs before dispatch, in the same order as a normal message loop.
			MiviTro.WinMessages.MessageManager.TranslateMessage(ref message);
			MiviTro.WinMessages.MessageManager.DispatchMessage(ref message);
		}

		private void BefehlszeileUserTextbox_MouseDown(object sender, MouseEventArgs e)
		{
			// A right click in the user text box sends the same Enter message that SimulateEnter
			// builds.
			if (e.Button == MouseButtons.Right)
			{
				// Rechtsklicksimulation.

				// Enter in der Befehlszeile simulieren.
				MiviTro.WinMessages.MessageManager.MSG message = new()
				{
					hwnd = Befehlszeile.UserText.Handle,
					lParam = IntPtr.Zero,
					message = 256
					,
					wParam = (int)System.Windows.Forms.Keys.Enter
				};
				MiviTro.WinMessages.MessageManager.TranslateMessage(ref message);
				MiviTro.WinMessages.MessageManager.DispatchMessage(ref message);
			}
		}

		private void Befehlszeile_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				this.SimulateEnter();
			}
		}

		private void Befehlszeile_KeyDown(object sender, KeyEventArgs e)
		{
			bool keyProcessed = false;
			// keyProcessed starts as false and only CmdFuncsMgr can set it. Keys it does not claim
			// therefore stay unhandled and reach the default key processing.
			CmdFuncsMgr.HandleKeyDown(e, ref keyProcessed, false);
			e.Handled = keyProcessed;
		}

		private void Befehlszeile_UserTextEnterPressed(object sender, MiviTro.Professional.vdCommandLine.UserTextEnterPressedEventArgs e)
		{
			// The text typed before Enter is buffered in BefehlszeileneingabePuffer. It is read
			// through the CommandLine property, not through Befehlszeile.
			BefehlszeileneingabePuffer = this.CommandLine.UserTextString;
		}

		/// <summary>Lässt den Benutzer eine Projektdatei auswählen und liest sie ein; fügt das Projekt anschließend der Baumansicht hinzu.</summary>
		private void TB_openProj_Click(object sender, System.EventArgs e)
		{
			// The file dialog is limited to .prj files. A null result means the user cancelled,
			// and the method stops.
			var p = WinExplorer.BenutzerDateipfadauswahl(
				  "PRJ (*.prj)|*.prj"
				, BamSprache.Uebersetzung(1164, "Projektdatei Öffnen"));

			if (p is null)
				return;

			// The return value is not checked, so loading goes on whatever this call decides.
			Melmeren.WinExplorer.OneDriveSpeicherortAbraten(p);

			Project projekt = new();
			// ReadFile returns an error code together with the XML document. The CAD version check
			// runs only when reading succeeded, and its result is discarded.
			var (fehlerCode, xmlDok) = projekt.ReadFile(p);

			if (fehlerCode == FileMgmtErrorCode.None)
				_ = Project.CadVersionCheckOk(xmlDok);

			// The project node is added whatever fehlerCode says. Its display folder name is built
			// from Bez and Vollname, and the directory of the chosen file is passed as the last
			// argument.
			BaumansichtMgr.AddProjectNode(
												p,
												projekt.ErstelleOrdnername(projekt.Bez, projekt.Vollname),
												true,
												Path.GetDirectoryName(p));
		}

		/// <summary>Erzeugt ein neues Projekt; fügt es anschließend der Baumansicht hinzu.</summary>
		private void TB_newProj_Click(object sender, System.EventArgs e)
		{
			// Es ist für das neue Projekt ein Stammordner auszuwählen.
			using (ZalbeVel.Dialogs.SystempfadDlg db = new(Melmeren.Bauaufsichtsebene.Stammordner))
			{
				// Cancelling the root-folder dialog creates no project.
				if (db.ShowDialog() == DialogResult.Cancel)
					return;

				// An existing directory typed by the user becomes the new root folder. Otherwise
				// the stored root is checked, and an invalid root aborts creation.
				if (Directory.Exists(db.tbRootDir.Text))
				{
					PreSettings.StammordnerpfadUpdaten(db.tbRootDir.Text, true, Melmeren.Bool.falsch);
				}
				else if (PreSettings.StammordnerpfadKontrolliert(true).IsFehlerhaft())
					return;

				// The new project gets the translated default name for "Neu".
				Project projekt = new(BamSprache.Uebersetzung(1176, "Neu"), true);

				// The project file is written first, so that DateipfadXML points to an existing
				// file when the node is added.
				projekt.WriteFile(null, "");
				BaumansichtMgr.AddProjectNode(projekt.DateipfadXML(), projekt.Ordnername, true);
			}
		}

		/// <summary>Erzeugt ein neues Bauteil im Bauteildialog; fügt es anschließend der Baumansicht <b>im Projekt</b> hinzu.</summary>
		public void TB_newBt_Click(object sender, EventArgs e)
		{
			// The steps run in this order: stop if the tree is empty; save pending dialog changes;
			// then look up the project node. Because && binds tighter than ||, the save runs when
			// the active dialog has changed and is not the project dialog, or whenever Gl.VD is
			// active.
			if (this.Navigationsbaum.Nodes.Count == 0)
			{
				MsgBox.Stop(BamSprache.Uebersetzung(1165, "Es muss vorher ein neues Projekt erstellt werden!"), BamSprache.Uebersetzung(1369, "Neues Bauteil"));
				return;
			}

			// Geänderte Daten im aktiven Dialog abspeichern, damit sich (im Ordner des Projekts) keine verschiedenen Anzahlen neuer Bauteile ergeben.
			if (HasActiveChanged() && Aktiv != Gl.ProjectDlg || Aktiv == Gl.VD)
				Sicherungsmgr.Dialogdatenspeichern(aktiveGenericFormChanged: Melmeren.Bool3states.keine, ggfGlobalPrjOrBauteilDateiLesen: true, CADsichern: Melmeren.Bool3states.keine);

			var projektknoten = BaumansichtMgr.Projektknoten();

			// No project node found means no component is created. The save above has already run
			// by this point.
			if (projektknoten is null)
			{
				MsgBox.Stop(BamSprache.Uebersetzung(1166, "Wählen Sie zuerst das Projekt!"), BamSprache.Uebersetzung(1369, "Neues Bauteil"));
				return;
			}

			// Neues Bauteil erstellen.
			var bt = new Bauteil(SprachenMgr.Bauteil());

			// BamGlo.Bauteil is set to the new component's folder before its XML file is written
			// or copied.
			BamGlo.Bauteil = new BamBauteil(bt.Ordnerpfad());

			// When a template XML exists, it is copied to the component's file path and read back.
			// Otherwise the component writes a fresh file.
			if (File.Exists(PreSettings.BauteilXmlVorlagepfad))
			{
				// Das Bauteil aus vorhandener XML-Vorlage laden.
				var bauteilDateipfad = bt.DateipfadXML();

				XmlMgr.CopyXML(PreSettings.BauteilXmlVorlagepfad, bauteilDateipfad);
				_ = bt.ReadFile(bauteilDateipfad);
			}
			else
			{
				// Die am Projektknoten liegenden Eigenschaften beibehalten.
				bt.VorgangVomNeuenBauteilButton = true;
				// VorgangVomNeuenBauteilButton is true only for the duration of this WriteFile
				// call and is reset immediately afterwards.
				bt.WriteFile();
				bt.VorgangVomNeuenBauteilButton = false;
			}

			// The component node is placed under the project node found above and selected.
			BaumansichtMgr.BauteilknotenHinzufuegenIm(projektknoten, bt, selectnode: true);
		}

		private void SyncBaumstruktur_Click(object sender, EventArgs e)
		{
			// Geänderte Daten im aktiven Dialog abspeichern, damit sich keine Ordner doppelt bilden.
			if (Aktiv != null)
			{
				// Unlike new-component creation, this save also stores the CAD data (CADsichern
				// ja) before the tree is rebuilt.
				if (HasActiveChanged() || Aktiv == Gl.VD)
				{
					Sicherungsmgr.Dialogdatenspeichern(aktiveGenericFormChanged: Melmeren.Bool3states.keine, ggfGlobalPrjOrBauteilDateiLesen: true, CADsichern: Melmeren.Bool3states.ja);
				}
			}

			// The tree is reloaded even when no dialog is active.
			BaumansichtMgr.BaumstrukturNeuladen();
		}

		/// <summary>Zeigt den Voreinstellungendialog an.</summary>
		private void TB_settings_Click(object sender, EventArgs e)
		{
			// Konfiguration im ParentMDI aktualisieren.
			if (new ZalbeVel.VoreinstellungenDlg().ShowDialog() == DialogResult.OK)
			{
				// The layer protection state is refreshed only when settings were confirmed with
				// OK. Redraw runs only when a document exists.
				PlanlayoutMgr.LayerschutzstatusVerwalten(Gl.AktuelleBamlayerphase, false, Melmeren.Bool.wahr);
				Gl.Doc()?.Redraw(true);
			}

		}
		private void toolStripDropDownButton1_Click(object sender, EventArgs e)
		{

		}
		/// <summary>Zeigt den Infodialog an.</summary>
		private void TB_info_Click(object sender, EventArgs e)
		{
			// The info dialog is modal and receives an empty string.
			new ZalbeVel.InfoDlg("").ShowDialog();
		}

		/// <summary>Bietet dem Benutzer an, das Handbuch (über <see cref="PreSettings.Language"/>) im Webbrowser aufzurufen.</summary>
		private void btnHilfe_Click(object sender, EventArgs e)
		{
			string v;
			// The question is chosen directly by language rather than through BamSprache: German
			// gets the German text and every other language gets English. The same test chooses
			// which document link is opened.
			if (PreSettings.Language == Melmeren.Sprache.Deutsch)
				v = "Handbuch herunterladen?";
			else
				v = "Download Handbook?";

			if (MsgBox.Ask(v, BamSprache.Uebersetzung(85, "Hilfe"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
				WebLinkMgmt.LinkOeffnen(PreSettings.Language == Melmeren.Sprache.Deutsch
					? "https://www.hersteller.example/wp-content/uploads/2019/10/ZalbeVel-Doc/DE-ZalbeVel-Quick-Start.pdf"
					: "https://www.hersteller.example/wp-content/uploads/2019/10/ZalbeVel-Doc/EN-ZalbeVel-Quick-Start.pdf");
		}

		private void TB_web_Click(object sender, EventArgs e)
		{
			WebLinkMgmt.LinkOeffnen("https://www.hersteller.example");
		}

		/// <summary>Startet das Fernwartungstool TeamViewerQS.</summary>
		private void TB_Teamviewer_Click_1(object sender, EventArgs e)
		{
			// The support tool is expected in the application's startup folder. A missing file
			// shows an error message and nothing is started.
			var TVQSsysdateipfad = Path.Combine(System.Windows.Forms.Application.StartupPath, "TeamViewerQS.exe");

			if (!File.Exists(TVQSsysdateipfad))
			{
				MsgBox.DateiNichtGefunden(TVQSsysdateipfad, "TeamViewerQS.exe", System.Windows.Forms.MessageBoxIcon.Error);
				return;
			}

			SystempfadMgr.DateiAusfuehren(TVQSsysdateipfad, System.Diagnostics.ProcessWindowStyle.Normal, true);
		}
		/// <summary>
		/// ExitAusVerlassenBtn is set before Close, so it is already true while the form closes.
		/// Application.Exit then ends the message loop.
		/// </summary>
		private void TB_exit_Click(object sender, System.EventArgs e)
		{
			ExitAusVerlassenBtn = true;

			this.Close();

			System.Windows.Forms.Application.Exit();
		}

		/// <summary>Wechselt in der Baumansicht an das Element davor.</summary>
		private void TB_back_Click(object sender, System.EventArgs e)
		{
			BaumansichtMgr.AufVorherigenKnoten();
		}

		/// <summary>Wechselt in der Baumansicht an das Element danach.</summary>
		private void TB_next_Click(object sender, System.EventArgs e)
		{
			BaumansichtMgr.AufNaechstenKnoten();
		}

		/// <summary>Erhält das Control, welches die Eigenschaften verwaltet.</summary>
		public vdPropertyGrid.vdPropertyGrid EigenschaftenDLG => vdPropertyGrid1;

		#region Unterfensterbaumknöpfe (nur zum Buttondesign)

		/// <summary>
		/// The handlers from here on mostly post one fixed command name to CmdFuncsMgr.PostExecute.
		/// The exceptions are noted where they occur.
		/// </summary>
		private void Linie2P_Click(object sender, EventArgs e)

		{

			CmdFuncsMgr.PostExecute("line");

		}
		private void Bogen3P_Click(object sender, System.EventArgs e)

		{
			CmdFuncsMgr.PostExecute("3pArc");
		}
		private void Rechteck2P_Click(object sender, System.EventArgs e)
		{
			// Only this button and the copy and move buttons record their command name in
			// CommandnameOfLastClickedButton before posting it.
			this.CommandnameOfLastClickedButton = "rectp";
			CmdFuncsMgr.PostExecute("rectp");
		}

		private void Kreismitte_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("circle");

		}

		private void Cad_back_Click(object sender, System.EventArgs e)
		{

			BaumansichtMgr.AufVorherigenKnoten();
		}

		private void Cad_offset_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("groffsete");
		}
		private void bewFUmrErstellen_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("groffset");
		}
		private void kanteVersetzen_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("offsetedge");
		}
		private void StabgruppeZeichnen_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("bar");
		}

		private void StabgruppeTeilen_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("cutdiv");
		}

		private void StabgruppeUnterbrechen_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("breakdiv");
		}

		private void StabgruppenstaebeTeilen_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("cutbar");
		}
		private void tsBtnSgIn2Distr_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("bgto2distr");
		}
		private void tsBtnLochInSgrp_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("holeinbg");
		}

		private void tsbTepBreiteTeilen_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("cutelembars");
		}


		private void StabgruppestaebeStrecken_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("stretchbar");
		}

		private void StabgruppenstaebeStrecken_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("stretchbgsbars");
		}

		private void StabgruppenStrecken_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("stretchdiv");
		}

		private void tsBtnSgrpnKombinieren_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("bgcombi");
		}
		private void CAD_MasseKg_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("bgmass");
		}
		private void CAD_AsValue_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("bgas");
		}

		private void tsBtnSgrpInRefZentrieren_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("centralizebar");
		}
		private void tsBtnAlignBargroup_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("alignbg");
		}



		private void Cad_baraddC_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("syncreinf");
		}

		private void CAD_Imptec_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("imptec");
		}

		private void Next_Click(object sender, System.EventArgs e)
		{
			// Event_BeforeSelect is called with null args to check whether leaving the current
			// node is allowed. BeforeSelecteventDeaktiviert is true only while AufNaechstenKnoten
			// runs, and is reset right after. TB_next_Click moves without this check.
			if (BaumansichtMgr.Event_BeforeSelect(sender, null))
			{
				BaumansichtMgr.BeforeSelecteventDeaktiviert = true;
				BaumansichtMgr.AufNaechstenKnoten();
				BaumansichtMgr.BeforeSelecteventDeaktiviert = false;
			}
		}

		private void Cad_sync_mono_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("domono");
		}

		private void tsBtnSetzeBewFUmrGrundbew_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("basicreinfonoutline");
		}
		private void tsBtnSetzeBewFUmrXachse_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("xaxisonoutline");
		}

		private void Layerdialog_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("layerdlg");
		}

		private void Cad_undo_Click(object sender, System.EventArgs e)
		{
			// Undo is called directly, while redo is posted as a command string.
			CmdFuncsMgr.Undo();
		}
		private void Cad_redo_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("redo");
		}

		private void Kopieren_Click(object sender, EventArgs e)
		{
			this.CommandnameOfLastClickedButton = "docopy";
			CmdFuncsMgr.PostExecute("docopy");
		}

		private void Verschieben_Click(object sender, EventArgs e)
		{
			this.CommandnameOfLastClickedButton = "domove";
			CmdFuncsMgr.PostExecute("domove");
		}

		private void Cad_extend_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("doextend");
		}
		private void Cad_trim_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("dotrim");
		}
		private void Spiegeln_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("mirrormy");
		}
		private void Loeschen_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("erase");
		}
		private void Explodieren_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("explode");
		}

		private void Cad_dim_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("dim");
		}

		private void Cad_dimhor_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("dimhor");
		}
		private void CAD_dimhor_Click_1(object sender, EventArgs e)
		{ CmdFuncsMgr.PostExecute("dimhor"); }

		private void CAD_dimver_Click(object sender, EventArgs e)
		{ CmdFuncsMgr.PostExecute("dimver"); }
		private void MasslinieV_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("dimver");
		}
		private void MasslinieH_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("dimhor");
		}
		private void Masslinie_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("dim");
		}

		private void Einzelzeilentext_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("mytext");
		}
		private void Hilfsobjektschalter_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("hobj");
		}

		private void Drehen_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("rotatemy");
		}

		private void CAD_ExportDXF_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("dxf");
		}

		private void Cad_Asdxf_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("seltoasreq");
		}
		private void Cad_import_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("dodetimport");
		}
		private void Cad_DetImport_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("dodetimport");
		}
		private void Cad_stamp_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("dostamp");
		}
		private void Cad_PicImport_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("dopicimport");
		}
		private void pdfbildImport_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("pdfimageimport");
		}
		private void interactivePdfImport_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("pdfimport");
		}



		private void Cad_Aspdf_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("asreqpdf");
		}

		private void Cad_AsDxfImport_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("asreqcad");
		}

		private void Checken_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("check");
		}

		private void Cad_props_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("doprops");
		}

		private void KoordEdit_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("doptedit");

		}
		private void Cad_convert_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("doconvert");
		}
		private void CAD_stoss_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("dostoss");
		}
		private void Cad_trg_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("dotgr");
		}

		private void tsBtnImportTGRorStoss_Click(object sender, System.EventArgs e)
		{
			// The import is called directly instead of being posted as a command.
			Import.SollstossOrTGR();
		}

		private void tsBtnTGRorStossVersetzen_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("offsetttgrorstoss");
		}


		private void CAD_addTeppich_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("neuerteppich");
		}


		private void CAD_tepDlg_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("dotepdlg");
		}
		private void tsBtnRenumberElems_Click(object sender, System.EventArgs e)
		{
			// The dialog is opened non-modally, with false as its argument.
			new TeppichDlg(false).Show();
		}

		private void CAD_bandMove_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("bver");
		}

		private void CAD_bandMove2_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("dobandmove2");
		}


		private void CAD_checkTep_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("checkelem");
		}

		private void CAD_changeRoll_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("dorollchange");
		}
		private void BandlytZentrieren_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("centerbandlyt");
		}

		private void Cad_sync_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("doteppich");
		}


		private void ZoomW_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("ZoomW");
		}

		private void ZoomA_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("ZoomE");
		}

		private void Entfernung_Click(object sender, EventArgs e)
		{

			CmdFuncsMgr.PostExecute("mydist");
		}

		private void PolyliniePte_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("polyline");
		}
		private void Cad_scale_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("scale");
		}
		private void Papierdrucker_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("mprint");
		}

		private void Cad_Prodplan_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("prodplan");
		}
		private void PDFdrucker_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("pdfprint");
		}

		private void KopierenInZwischenablage_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("clipcopym");
		}

		private void ZwischenablageinhaltEinfuegen_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("clippastem");
		}

		/// <summary>Fusioniert beim Betätigen die Bewehrung zweier Lagen zu einer Lage, wenn die Bedingungen erfüllt sind.</summary>
		private void ZweiOrthoBewehrungslagen_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("twoinone");
		}

		/// <summary>Setzt den Schaltzustand des Buttons <see cref="ZweiOrthoBewehrungslagen"/> nach der Sichtbarkeit der Querrichtungsbewehrung in der Lage von <paramref name="aufrufbereich"/>.</summary>
		/// <param name="aufrufbereich">Der zu betrachtende Lagebereich.</param>
		/// <param name="fallsUnsichtbar">Bei <see cref="Melmeren.Vorgangssteuerung.erzwingen"/> wird bei unsichtbarem Button kein Ergebnis ermittelt.</param>
		/// <returns>Abfrageergebnis zum Anzeigemodus im Aufrufdokument. Ohne Wert kann kein belastbares Ergebnis angegeben werden.</returns>
		internal Microsoft.CodeAnalysis.Optional<Melmeren.Schaltzustand> ZweiOrthoBewehrungslagenAnzeigemodusDarstellen(in Lagelayerkenner<LageDE> aufrufbereich, Melmeren.Vorgangssteuerung fallsUnsichtbar = Melmeren.Vorgangssteuerung.erzwingen)
		{
			// Returns an Optional with no value when no reliable answer exists. That happens when
			// the Lage is Alle, when the button is hidden and fallsUnsichtbar is erzwingen, when
			// there is no document or active layer name, or when the function button should not be
			// shown for this layer. Otherwise the transverse reinforcement state sets the button's
			// Checked flag and is returned as ein or aus. For example, a visible button on a shown
			// layer with the transverse objects switched on becomes checked, and the method
			// returns ein.
			LageDE l = aufrufbereich.Lage;

			if (l == LageDE.Alle)
				return default;

			var b = ZweiOrthoBewehrungslagen;

			// With any fallsUnsichtbar value other than erzwingen, a hidden button is still
			// evaluated and its Checked flag updated.
			if (!b.Visible && fallsUnsichtbar == Melmeren.Vorgangssteuerung.erzwingen)
				return default;

			var doc = Gl.Doc();

			// A missing document, a missing active layer, or a null layer name all produce the
			// empty result.
			if ((doc?.ActiveLayer?.Name) == null) return default;

			// The layer id is passed as an int, together with the button's Tag as a string, or
			// null when Tag is null.
			if ( !VDrawModellbereich.FunktionsschaltflaecheEinzublenden((int)aufrufbereich.Layer.Id, (b.Tag)?.ToString()))
				return default;

			// Checked is set only on this path, so every early return leaves the button's checked
			// state unchanged.
			bool istEingeschaltet = LagenMgr.QuerrichtungsBewehrungsobjekteIsEingeschaltet(l);

			b.Checked = istEingeschaltet;

			return istEingeschaltet ? Melmeren.Schaltzustand.ein : Melmeren.Schaltzustand.aus;
		}

		#region Verwalten > Vormontageplan
		private void WandmattenVormontageplan_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("matpasmplan");
		}
		private void WandmattenvormontageplanDrucken_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("matpasmplanprint");
		}
		#endregion

		private void tsBtnPlanlytFuerLageLokalisieren_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("localiselyttolayer");
		}
		private void Cad_tables_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("tables");
		}
		private void Cad_tablesExcel_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("tablesXcel");
		}

		private void BauteilPXML_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("btpxml");
		}

		private void tsBtnZipMachineFiles_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("zipmachinefiles");
		}

		private void cad_ExcelDataPerElem_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("tablesXcelPerElem");
		}

		private void CAD_erabars_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("erabars");
		}

		private void CAD_ViewTeppichRegion_Click(object sender, System.EventArgs e)
		{
			CmdFuncsMgr.PostExecute("showelem");
		}
		private void CAD_ViewRegionPlus_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("showregionplus");
		}
		/// <summary>Sichert den aktuellen Dialog</summary>
		private void Speichern_Click(object sender, EventArgs e)
		{
			// Saves the active dialog, including CAD data, without changing the active form's
			// changed flag.
			Sicherungsmgr.Dialogdatenspeichern(aktiveGenericFormChanged: Melmeren.Bool3states.keine, ggfGlobalPrjOrBauteilDateiLesen: true, CADsichern: Melmeren.Bool3states.ja);
		}

		private void CAD_Union_Click(object sender, EventArgs e)
		{
			CmdFuncsMgr.PostExecute("bamunion");
		}

		private void OsMod_Click(object sender, EventArgs e)
		{
			// The osnap toggle is passed null instead of the clicked item.
			CmdFuncsMgr.OsnapClicked(null);

		}
		private void EinstellungOsnap_MouseEnter(object sender, EventArgs e)
		{
			// MouseIn is set before the closing helper runs, so entering the button closes its
			// drop-down. Leaving sets MouseIn false, which makes the same call do nothing.
			MouseIn = true;
			EinstellungOsnapClosing();

		}
		private void EinstellungOsnap_MouseLeave(object sender, EventArgs e)
		{
			MouseIn = false;
			EinstellungOsnapClosing();

		}
		private void EinstellungOsnap_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{

		}
		private void EinstellungOsnapClosing()
		{
			if (MouseIn)
			{
				this.EinstellungOsnap.DropDown.Close();
			}
		}
		private void OsnapEnd_Click(object sender, System.EventArgs e)
		{
			// Each osnap item passes itself and its mode. A sender that is not a ToolStripMenuItem
			// arrives as null.
			SetzeObjektfangshakenstatus(sender as ToolStripMenuItem, OsnapMode.END);
		}



		private void OsnapPep_Click(object sender, EventArgs e)
		{
			SetzeObjektfangshakenstatus(sender as ToolStripMenuItem, OsnapMode.PER);
		}

		private void OsnapInter_Click(object sender, EventArgs e)
		{
			SetzeObjektfangshakenstatus(sender as ToolStripMenuItem, OsnapMode.INTERS);
		}

		private void OsnapMid_Click(object sender, System.EventArgs e)
		{
			SetzeObjektfangshakenstatus(sender as ToolStripMenuItem, OsnapMode.MID);
		}

		private void OsnapCen_Click(object sender, System.EventArgs e)
		{
			SetzeObjektfangshakenstatus(sender as ToolStripMenuItem, OsnapMode.CEN);
		}


		#endregion

		#endregion
	}
}
