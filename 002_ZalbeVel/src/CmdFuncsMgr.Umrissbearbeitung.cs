/*
 * Command handlers for the drawing editor: they regenerate reinforcement mats per layer, edit bar
 * groups, offset edges, reshape outline polylines, route keyboard shortcuts and manage text height
 * and helper mode. Most handlers take the active vdDocument, prompt the user step by step, end
 * early with true when a prompt is cancelled or empty, and finish with a redraw. The mat update
 * pulls bar groups from two layers, rebuilds every identified mat, then reports problems, writes
 * the component file, regenerates dimensions and saves. Text height and the helper-mode state
 * persist across calls through an XProperty on layer 0 and the switch's text direction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Melmeren;
using OneOf;
using SharedVDraw;
using MiviTro.Actions;
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.Dialogs;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdCommandLine;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using static Melmeren.BamSprache;
using Control = System.Windows.Forms.Control;

namespace ZalbeVel
{
	partial class CmdFuncsMgr
	{
		/// <summary>
		/// Rebuilds the mats of one layer; returns true when project reading is cancelled and false
		/// only when the requested change of installation order fails.
		/// </summary>
		internal static bool UpdateBewehrungsobjekte(vdDocument doc, LageDE lage)
		{
			using AnzeigefensterMehrwegwrapper wrap =
				new AnzeigefensterMehrwegwrapper(Gl.Besetztstatusfenster);

			if (ProjektUndBauteilLesen() == Vorgangssteuerung.Abbrechen)
				return true;

			// The enum's integer value is what the bundle-file deletion and the NBB transfer below
			// expect.
			int idx = (int) lage;
			var dir = LagenordnerSicherstellen(lage);
			var bdl = Gl.MdiParent;

			var barGrpLayer = LayerMgr.Get(Bamlayerkenner.BarGroups, lage, doc);
			var nonBarPlineLayer = LayerMgr.Get(Bamlayerkenner.BarGroupsA, lage, doc);

			var alleSgrpn = (
				doc.GetObjects(
					barGrpLayer.Name.ToZeichenfolge(),
					"Stabgruppe"));

			var nbbSgrpn = (
				doc.GetObjects(
					nonBarPlineLayer.Name.ToZeichenfolge(),
					"Stabgruppe"));

			// Only the output reinforcement layer is kept; it is emptied after the mats have been
			// redefined.
			var (_, outPutReinforcementLayer) = RandUndFehlerlayerAuftauen(lage);

			alleSgrpn.AddRange(nbbSgrpn, vdSelection.AddItemCheck.Nochecking);

			// Yields one (mat, bars) pair per identified mat and, through alleStaebe, every bar
			// found; the unit flag follows the document's imperial setting.
			var teppiche = IdentifizierteBewehrungsteppiche(
				lage,
				dir,
				alleSgrpn,
				out vdSelection alleStaebe,
				VdDocumentExts.IsInImperialUnits(doc));

			// When the order switch is requested and fails, the selections are released before the
			// false return, and no bundle files have been deleted yet.
			if (Gl.MdiParent.switchEinbau.Checked)
				if (!EinbaureihenfolgeWechseln(in lage, teppiche))
				{
					SelektionenFreigeben(ref alleSgrpn, ref nbbSgrpn, teppiche);
					return false;
				}

			// Dateien löschen
			BamGlo.Bauteil.BamBewehrungbundelndateienInLagenordnerstrukturLoeschen(idx, true, false);

			for (int i = 0; i < teppiche.Count; i++)
			{
				var (teppich, staebe) = teppiche[i];

				// Type and offset are copied from the current component before naming, so
				// Bezeichnung and Redefine see the current values.
				teppich.MelmerenType = BamGlo.Bauteil.Typ;
				teppich.OffsetLageEinbaurangstelle = BamGlo.Bauteil.OffsetAufLageneinbaureihenfolge;
				teppich.Bezeichnung(true);

				TeppichMgr.Redefine(
					teppich,
					staebe,
					lage);
			}

			NBBStabgruppenUebernehmen(idx, alleStaebe);

			// Ausgabebewehrungslayer aufräumen
			LayerMgr.LoescheObjekte(outPutReinforcementLayer);

			// The check receives the mat files found in the layer folder after redefinition; its
			// message and status go to ProblemMelden.
			string msg = Problemmeldungstext(
				Check_RedrawOutputReinf(doc, lage, dir.GetFiles(BamTeppich.DateiSuchmuster)),
				lage,
				out Bool3states status);

			StabgruppentooltipsSetzen(alleSgrpn);
			TeppichbewehrungsblockSichtbarkeitstasteUmschalten();
			ProblemMelden(lage, msg, status);

			ObnoRio_.WriteFile(BamGlo.Bauteil);

			// Dimensions are regenerated unless the noDimUpdate switch is checked.
			if (!bdl.noDimUpdate.Checked)
				DimensionMgr.Generieren(lage);
			
			if (!VdDocumentExts.mdiFrmClosing)
				VdDocumentExts.ImAbsturzmodus = false;

			Sicherungsmgr.SpeicherungBeiBedarfCAD();

			// The switch is cleared so the next update keeps the installation order unless the
			// user checks it again.
			bdl.switchEinbau.Checked = false;
			SelektionenFreigeben(ref alleSgrpn, ref nbbSgrpn, teppiche);

			return true;
		}
		/// <summary>
		/// Runs the single-layer update for every layer node; only allowed in the manual layer
		/// phase, and the per-layer results are ignored, so it always returns true.
		/// </summary>
		internal static bool UpdateBewehrungslagenobjekte(vdDocument doc)
		{
			if (Gl.AktuelleBamlayerphase != Bamlayerkenner.Manual)
			{
				Meldungsbox.BaumansichtsknotenUngleich(
					SprachenMgr.ManuelleNachbearbeitung,
					Uebersetzung(1324, "Aktualisieren"));

				return true;
			}

			var lagenknoten = BaumansichtMgr.Lagenknoten(out var bztk);

			if (lagenknoten.IsNullOrEmpty())
				return true;

			// Node 0 is skipped and node i is updated as layer (LageDE)i, e.g. the third node
			// becomes (LageDE)2.
			for (int i = 1; i < lagenknoten.Length; i++)
			{
				TreeNode k = lagenknoten[i];

				// Child node 3 of each layer node is selected and node selection forced before
				// each update; afterwards the component node's child 3 is selected again.
				Gl.MdiParent.Navigationsbaum.SelectedNode = k.Nodes[3];

				BaumansichtMgr.KnotenauswaehlenErzwingen = true;

				UpdateBewehrungsobjekte(doc, (LageDE) i);
			}

			Gl.MdiParent.Navigationsbaum.SelectedNode = bztk.Nodes[3];

			return true;
		}
		/// <summary>
		/// These handlers only forward to StabgruppeMgr; the document is passed on only for the
		/// alternating and hole-split operations.
		/// </summary>
		private static bool DoCutDiv(vdDocument doc)
			=> StabgruppeMgr.StabverteilungTeilen();
		private static bool DoCutBar(vdDocument doc)
			=> StabgruppeMgr.StaebeTeilen();
		private static bool CutElemBars(vdDocument doc)
			=> StabgruppeMgr.TeppichStaebeTeilen();
		private static bool SgrpInZweiAbwechselndeVerteilungen(vdDocument doc)
			=> StabgruppeMgr.AbwechselndeVerteilungen(doc);
		private static bool SgrpUnterteilenUmLoch(vdDocument doc)
			=> StabgruppeMgr.UnterteilenUmLoch(doc);
		private static bool DoStretchBar(vdDocument doc)
			=> StabgruppeMgr.StaebeDehnen();
		private static bool DoStretchDiv(vdDocument doc)
			=> StabgruppeMgr.StretchDiv();
		private static bool DoBargroupMass(vdDocument doc)
			=> StabgruppeMgr.Masse();
		private static bool DoBargroupAs(vdDocument doc)
			=> StabgruppeMgr.MaxBewehrungsmenge();
		private static bool StablageZentrieren(vdDocument doc)
			=> StabgruppeMgr.ErsteStabInAndererZentrieren();
		private static bool StabgruppeAusrichten(vdDocument doc)
			=> StabgruppeMgr.Ausrichten();
		/// <summary>
		/// Offsets a picked edge toward a chosen side: an arc yields a concentric circle, a line or
		/// polyline segment yields a parallel line extended at both ends.
		/// </summary>
		private static bool KanteVersetzen(vdDocument doc)
		{
			var auswahl = doc.Benutzerauswahl<
				vdPolyline, vdArc, vdLine, vdRect>(
					out var pikpt,
					Uebersetzung(1077, "Wählen Sie die Kante:"));

			// The four-way pick is peeled in order: polyline, then arc, then line versus
			// rectangle.
			vdCurve plG = auswahl.TryPickT0(
				out var pl,
				out var fig8) ? pl : null;

			vdArc argG = null;
			vdRect recG = null;

			if (plG == null)
			{
				if (!fig8.TryPickT0(
					out argG,
					out var fig3))
				{
					if (!fig3.TryPickT0(
						out var lineArg,
						out recG))
						plG = recG;
					else
						plG = lineArg;
				}
				else
					plG = argG;
			}

			if (plG == null)
				return true;

			// A rectangle is replaced by its polyline form so the segment lookup below applies to
			// it.
			if (recG != null)
				pl = recG.AsPolyline();

			// The pick point is snapped onto the polyline and the segment there becomes the edge;
			// a segment that is not a vdLine ends the command at the lineG check.
			if (pl != null)
				plG = pl.GetSegmentAtPoint(
					pikpt = pl.getClosestPointTo(pikpt));

			doc.GetVector(
				pikpt,
				out var seitenwahlLot,
				BamSprache.Side() + ":");

			if (seitenwahlLot == null)
				return true;

			double offsetAbstand = doc.GetBenutzerZahl<double>(
				"100",
				SprachenMgr.Uebersetzung(
					260,
					"Offset Abstand") + ":");

			// A cancelled entry (NaN) or a zero distance ends the command without drawing.
			if (double.IsNaN(offsetAbstand) || offsetAbstand == 0)
				return true;

			if (argG != null)
			{
				double radius = argG.Radius;

				// The radius grows when the side point lies outside the arc and shrinks when
				// inside: radius 500, side point 700 from the center, offset 100 gives 600; at 300
				// from the center it gives 400.
				radius += (argG.Center.Distance2D(seitenwahlLot) - radius).Sign(1) * offsetAbstand;

				vdCircle vdc = new vdCircle(doc, argG.Center, radius);

				doc.AddEntity(vdc);

				doc.Redraw(true);

				return true;
			}

			var lineG = plG as vdLine;

			if (lineG == null)
				return true;

			var p1_ = lineG.getStartPoint();
			var p2_ = lineG.getEndPoint();
			// lotfuss is the foot of the perpendicular from the side point onto the line; lot
			// points from it toward the chosen side, scaled by offsetAbstand.
			var lotfuss = seitenwahlLot.ProjectOnLine(p1_, p2_);

			using var lot = lotfuss
				.VectorTo(seitenwahlLot, true) * offsetAbstand;

			// The new line reaches 6000 units past each end: for (0,0)-(1000,0) with lot (0,100)
			// it runs from (-6000,100) to (7000,100).
			using var richtungEck2 = p1_
				.VectorTo(p2_, false)
				.Normalized() * 6000;

			var newG = new vdLine(
				doc,
				p1_ + lot - richtungEck2,
				p2_ + lot + richtungEck2);

			doc.AddEntity(newG);

			newG.PenColor.ColorIndex = 2;

			newG.Update();

			// lotfuss is not under using, so it is disposed here explicitly.
			lotfuss.Dispose();

			doc.Redraw(true);

			return true;
		}

		/// <summary>
		/// Recursively writes each distinct, non-empty, non-excluded item text once; menu items
		/// contribute Text, other items ToolTipText, separators nothing.
		/// </summary>
		private static void ExtractCollection(ToolStripItemCollection items, StreamWriter file, List<string> elements, string[] exclude)
		{
			foreach (ToolStripItem t in items)
			{
				if (!(t is ToolStripSeparator))
				{
					ToolStripMenuItem menuitem = t as ToolStripMenuItem;
					string el = menuitem != null ? t.Text : t.ToolTipText;
					bool print = el != "";

					for (int j = 0; j < exclude.Length; j++)
						if (exclude[j] == el)
						{
							print = false;
							break;
						}

					// elements is shared across the recursion, so a text already written in any
					// submenu is not written again.
					if (elements.IndexOf(el) != -1)
						print = false;

					if (print)
					{
						elements.Add(el);
						file.WriteLine(el);
					}

					// Submenus are searched even when the parent's own text was suppressed.
					if (menuitem != null && menuitem.HasDropDownItems)
						ExtractCollection(menuitem.DropDownItems, file, elements, exclude);
				}

			}
		}
		private static bool AufVDrawKommandozeileFokussieren(vdDocument doc)
			=> Gl.VD.VDctrl.Focus();
		/// <summary>
		/// Maps function keys and Ctrl shortcuts to commands, setting cancel when handled, then may
		/// forward the key to the command line.
		/// </summary>
		public static void HandleKeyDown(KeyEventArgs e, ref bool cancel, bool forward)
		{
			vdCommandLine commandline = Gl.MdiParent.CommandLine;

			if (e.KeyCode == Keys.F8)
			{
				OrthoClicked();

				cancel = true;
			}
			else if (e.KeyCode == Keys.F3)
			{
				OsnapClicked(null, false);

				Gl.Doc()?.Redraw(true);

				cancel = true;
			}
			else if (e.KeyCode == Keys.F5)
			{
				PostExecute("ZoomE");

				cancel = true;
			}
			else if (e.KeyCode == Keys.F6)
			{
				PostExecute("ZoomW");

				cancel = true;
			}
			else if (e.KeyCode == Keys.F9)
			{
				BaumansichtMgr.AufVorherigenKnoten();

				cancel = true;
			}
			else if (e.KeyCode == Keys.F10)
			{
				BaumansichtMgr.AufNaechstenKnoten();

				cancel = true;
			}
			else if (e.Control)
			{
				// Shift is only tested for A, so Ctrl+Shift+Z and Ctrl+Shift+Y also run undo and
				// redo.
				if (e.Shift && e.KeyCode == Keys.A)
				{
					commandline.ExecuteCommand("saveas");

					cancel = true;
				}
				else if (e.KeyCode == Keys.Z)
				{
					commandline.ExecuteCommand("undo");

					cancel = true;
				}
				else if (e.KeyCode == Keys.Y)
				{
					commandline.ExecuteCommand("redo");

					cancel = true;
				}
			}

			// Forwarding also happens for keys already handled above; it is skipped without a
			// document, when the active action refuses key events, when forward is false, when the
			// command line is hidden, or for Up and Down.
			if (Gl.Doc() == null)
				return;

			BaseAction doc_ActiveAction = Gl.Doc().ActiveLayOut.OverAllActiveAction;

			if (doc_ActiveAction != null && !doc_ActiveAction.SendKeyEvents)
				return;

			if (!forward)
				return;

			if (!commandline.Visible)
				return;

			if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
				return;

			// 256 is the Windows WM_KEYDOWN message; only the key code is supplied, with no
			// lParam.
			Message m = new Message
			{
				HWnd = commandline.Handle,
				Msg = 256,
				WParam = (IntPtr) e.KeyCode,
			};

			commandline.vdProcessKeyMessage(ref m);
		}

		/// <summary>
		/// Edits polyline vertices in a dialog; a single grip-selected object is used when it is a
		/// polyline, otherwise the user picks one.
		/// </summary>
		private static bool KnotenkoordImEditorBearbeiten(vdDocument doc)
		{
			using vdSelection selectedList = doc.GetGripSelection();

			var idx = selectedList.Count == 1 ? doc.GetGripSelection()[0] as vdPolyline :
				doc.GetBenutzerPolylinie(null);

			if (idx == null)
			{
				MsgBox.Inform(
					SprachenMgr.KeinObjektAusgewaehlt(),
					Uebersetzung(
						1376,
						"Koordinaten ändern"));

				return true;
			}

			// glnplI is assigned back to the polyline whenever the dialog does not end with OK.
			var glnplI = new Vertexes(
				idx.VertexList);

			// The dialog needs an active form; without one an error is shown and nothing changes.
			var sform = Form.ActiveForm;

			if (sform == null)
			{
				MsgBox.InformError(
					"ActiveForm = null.",
					Uebersetzung(
						1376,
						"Koordinaten ändern"));

				return true;
			}

			frmEditPointsDialog.ShowExpanded = true;

			sform.Show();

			var vertswrk = frmEditPointsDialog.Show(
				doc,
				glnplI,
				Gl.VD.VDctrl,
				idx,
				out var dialogResult);

			idx.VertexList = dialogResult == DialogResult.OK ?
				vertswrk :
				glnplI;

			idx.Update();

			doc.Redraw(true);

			return true;
		}

		/// <summary>
		/// Lets the user draw a rectangle, replaces it with an equivalent polyline and, in hole or
		/// ground-plan phase, runs the outline checks.
		/// </summary>
		private static bool RechteckAlsPolylinie(vdDocument doc)
		{
			if (!doc.CommandAction.CmdRect(
				"USER",
				"USER") ||

				doc.LastEntity() is not vdRect rct)
				return true;

			var ply = rct.AsPolyline();

			var lay = (Bamlayerkenner) LayerMgr.Bamtecphasename();

			// In the hole phase the new polyline is flagged as a hole for every single
			// reinforcement layer.
			if (lay == Bamlayerkenner.UeberrolLoch)
			{
				for (int i = 0; i < LagenMgr.EinzelBewehrungslagen2CharEN.Count; i++)
					XProperties.SetXPropBool(
						ply,
						XProperties2.LochLagenkey(
							LagenMgr.EinzelBewehrungslagen2CharEN[i].Item1),
						true);

				ply.Update();
			}

			doc.AddEntity(ply);

			if (
				lay == Bamlayerkenner.UeberrolLoch ||
				lay == Bamlayerkenner.Grundriss)
				UmrissChecksOK(
					lay,
					LagenMgr.Lage(),
					(true, true, Bool.True),
					true);

			rct.Deleted = true;

			doc.Redraw(true);

			return true;
		}

		/// <summary>
		/// Merges selected hole polylines into an outer outline, keeping the given edge distance,
		/// and replaces the outline with the merged closed polyline.
		/// </summary>
		private static bool LochZuAussenumrissIntegrieren(vdDocument doc)
		{
			string tt = Uebersetzung(15, "Loch und Umriss zusammenführen");
			string plw = Uebersetzung(1242, "Wählen Sie die Polylinie:");
			var loecher = doc.SelektPolylinen(Uebersetzung(205, "Loch") + " → " + plw);

			if (loecher.IsNullOrEmpty())
			{
				MsgBox.Inform(SprachenMgr.KeinObjektAusgewaehlt(), tt);

				return true;
			}

			var auswahl = doc.GetBenutzerPolygonzug(
				SprachenMgr.Objektname_Pfeil_WaehlenSieDasObjekt(
					Uebersetzung(746, "Außenumriss")));

			vdPolyline umriss = null;

			if (auswahl.Value != null && auswahl.Value is not OneOf.Types.None)
				umriss = auswahl.IsT0 ?
					auswahl.AsT0 :
					auswahl.AsT1?.AsPolyline();

			if (umriss == null)
			{
				MsgBox.Inform(SprachenMgr.KeinObjektAusgewaehlt(), tt);

				return true;
			}

			double randDefault = 200;

			// The 200 mm default is converted to inches and rounded up.
			if (VdDocumentExts.IsInImperialUnits(doc))
				randDefault = (Einheiten.FactorMmToIn * randDefault).Ceiling();

			double randabstand = doc.GetBenutzerZahl<double>(
				randDefault.ToStringEN(),
				Uebersetzung(
					1405,
					"Randabstand") +
				":");

			if (double.IsNaN(randabstand))
				return true;

			Polygon umrisspolygon = ObnoRio_.ToPolygon(umriss);
			Polygon ergebnis = null;
			int anzahl = 0;

			// Each successful merge becomes the outline for the next hole; a hole whose merge
			// returns null is skipped and kept.
			foreach (vdPolyline loch in loecher)
			{
				if (ReferenceEquals(loch, umriss))
					continue;

				vdPolyExts.GeschlossenseinSichergestellt(loch);

				var integriert = ObnoRio_.ToPolygon(loch).IntegrationZu(umrisspolygon, randabstand);

				if (integriert == null)
					continue;

				integriert.JedeKanteAlsLinieErzwingen();
				umrisspolygon = ergebnis = integriert;
				anzahl++;
				loch.Deleted = true;
			}

			// The outline is replaced only when at least one hole was merged.
			if (anzahl != 0 && ergebnis != null)
			{
				doc.ActiveLayOut.Entities.Add(
					ObnoRioExts.ToPolyline(ergebnis, doc, VdConstPlineFlag.PlFlagCLOSE));

				umriss.Deleted = true;

				doc.Redraw(true);
			}

			return true;
		}

		/// <summary>
		/// Aligns nearly axis-parallel edges of selected polylines, up to a maximum angle the user
		/// enters.
		/// </summary>
		private static bool KantenAchsparallelisieren(vdDocument doc)
		{
			string tt = Uebersetzung(1859, "Kanten achsig ausrichten");
			var kollektion = doc.SelektPolylinen(Uebersetzung(1242, "Wählen Sie die Polylinie:"));

			if (kollektion.IsNullOrEmpty())
			{
				MsgBox.Inform(SprachenMgr.KeinObjektAusgewaehlt(), tt);

				return true;
			}

			string glw = Uebersetzung(1809, "Winkel");
			var maxwertklasse = new IdealGrenzwerte<double>(0, Eurocode2.BemessungsberuecksichtigterGrundImperfektionswinkelGrad, 5);
			double maximalerWinkelInGrad = doc.GetBenutzerZahl<double>(maxwertklasse.Min_Ideal().Bereichsatz("> ", ", ", "≤ ", "°") + $" | → {maxwertklasse.Max}{"°"}",
				glw + "(" + Uebersetzung(1776, "Maximal") + "):");
			
			// Rejected when IsNaNOrNpositivN holds or the value is outside maxwertklasse; an
			// accepted value outside the recommended range needs a Yes confirmation.
			if (maximalerWinkelInGrad.IsNaNOrNpositivN() || !maxwertklasse.Miteinschliesst(maximalerWinkelInGrad, out var wertperLeitbereich))
			{
				MsgBox.InformError(
					glw + ": " + SprachenMgr.Eingabefehler,
					tt);
				
				return true;
			}
			else if (wertperLeitbereich == Bool3states.Not &&
				MsgBox.Bestaetigen(
					glw + ": " +
					Uebersetzung(1860, "Der Wert liegt aktuell außerhalb des empfohlenen Bereichs."),
					tt) != DialogResult.Yes)
			{
				return true;
			}

			var winkel = new Winkel<double>(
				maximalerWinkelInGrad, true).EinheitUmgekehrt();

			int anzahl_ausgerichteter_kanten = 0;

			foreach (vdPolyline kollektionselement in kollektion)
			{
				// AsBinaryNum adds 1 per polyline whose alignment reported true, so the counter
				// counts polylines, not edges.
				anzahl_ausgerichteter_kanten
					+= kollektionselement.KantenAchsigAusrichten(winkel.Wert, true).AsBinaryNum();
			}

			if (anzahl_ausgerichteter_kanten > 0)
			{
				doc.Redraw(true);
				MsgBox.Inform(SprachenMgr.VorgangErfolgreichAbgeschlossen, tt);
			}

			return true;
		}

		/// <summary>
		/// Splits a picked polygon along a picked line into closed polylines and deletes the
		/// original; both prompts run before either result is checked.
		/// </summary>
		internal static bool PolygonzugAufteilen(vdDocument doc)
		{
			string sel = SprachenMgr.KeinObjektAusgewaehlt();

			string split = Uebersetzung(1813, "Teilen");

			var pol = doc.BenutzerPolygon(null, out var vecPol);

			var pckln = doc.
				GetBenutzerfigur<vdLine>(
					Uebersetzung(1793,
						"Linie auswählen") +
					" → " +
					Uebersetzung(1745,
						"Schnittkante auswählen:"));

			if (pol == null ||
				pckln == null)
			{
				MsgBox.Inform(sel, split);

				return true;
			}

			var plsub = new Polygonschneider();
			var xcpnt = pol.Knoten;
			var bounds = pckln.ToLinie();
			var sections = plsub.Teile(xcpnt, ref bounds);

			// Fewer than two sections leaves the drawing unchanged.
			if (sections.IsNullOrNotEnough(2))
				return true;

			foreach (var seces in sections)
			{
				var pl = new Polygon(seces).ToPolyline(
					doc,
					VdConstPlineFlag.PlFlagCLOSE);

				doc.AddEntity(pl);
			}

			vecPol.Deleted = true;

			doc.Redraw(true);

			return true;
		}

		/// <summary>
		/// Unites a second figure into a reference polyline and deletes the second figure only when
		/// the union reports success.
		/// </summary>
		internal static bool PolygonzuegeVereinigen(vdDocument doc)
		{
			string sel = SprachenMgr.KeinObjektAusgewaehlt();

			string union = "Union | Vereinigen";

			var pckpl = doc.GetBenutzerPolylinie("1., " + SprachenMgr.Referenz() + ": " + SprachenMgr.PolylinieWaehlen());

			// The second prompt is shown only after a reference polyline was picked.
			var pckoth = pckpl == null ? null :
				doc.GetBenutzerPolygonzug("2.: " + SprachenMgr.PolylinieWaehlen()).Value as vdFigure;

			if (pckpl == null ||
				pckoth == null)
			{
				MsgBox.Inform(sel, union);

				return true;
			}

			if (!pckpl.Union(pckoth))
				return true;

			pckoth.Deleted = true;

			doc.Redraw(true);

			return true;
		}

		private static bool TextGgfMitVordefinierterHoehe(vdDocument doc)
		{	//Texteinfügepunkt generieren
			var pckpnt = doc.GetPoint(Uebersetzung(1092, "Einfügepunkt:"));

			if (pckpnt == null)
				return true;

			// Default height 500, or in imperial units 500 × 0.0393700787 = 19.685, rounded up to
			// 20; a value stored on layer 0 under Txthe overrides it.
			double hgtdim = 500;

			if (VdDocumentExts.IsInImperialUnits(doc))
				hgtdim = (0.0393700787 * hgtdim).Ceiling();

			double txthe = Gl.GetLayer0XPropDBL("Txthe", hgtdim);

			double txt = doc.GetBenutzerZahl<double>(
				txthe.ToStringEN(),
				Uebersetzung(
					1093,
					"Texthöhe") +
				":",
				txthe);
				
			if (double.IsNaN(txt))
				return true;

			// The entered height is stored before the text command, so the next call offers it as
			// default.
			Gl.SetLayer0XPropDBL("Txthe", txt);

			Gl.Doc().CommandAction.CmdText(null, pckpnt, txt, "USER");

			return true;
		}

		/// <summary>
		/// Switches helper mode off; horizontal text direction marks the off state, so a second
		/// call returns at once.
		/// </summary>
		public static void HelperModeOff()
		{
			var switch_ = Gl.MdiParent.Hilfsobjektschalter;

			if (switch_.TextDirection == ToolStripTextDirection.Horizontal)
				return;

			switch_.Image = ZalbeVel.Properties.Resources.HilfsobjektschalterModusAus;
			switch_.TextDirection = ToolStripTextDirection.Horizontal;
			switch_.ToolTipText = Melmeren.BamSprache.Uebersetzung(1374, "Hilfsobjekt-Modus EIN");

			var doc = Gl.Doc();
			// The helper layer is created if missing, so the active-layer comparison below always
			// has a layer to compare.
			var hohlhelp = LayerMgr.LayerexistenzSicherstellen(
				doc,
				"MELMEREN_Helper",
				((short) 5, new ListBis2<Verarbeitungsart>(default)));

			// If the helper layer is active, the current Melmeren layer is activated instead.
			if (ReferenceEquals(doc.ActiveLayer, hohlhelp))
				LayerMgr.Activate(LayerMgr.AktuellerBamlayer, false);
		}
	}
}
