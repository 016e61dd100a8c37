/*
 * Helper routines for the reinforcement-layer commands. They ask where a layer's reinforcement
 * fields should come from, then regenerate or copy them. They read and sync project and component
 * data and prepare layer folders and layers. They switch the laying order, persist and redraw
 * non-BAM bar groups, and build and report generation problems. They also add overlap pointers to
 * target joints, draw band lines and compute readable text angles. Several methods share
 * `BamGlo.Bauteil` and create it lazily when it is null. The outputs of `BewehrungsquelleAbfragen`
 * feed `BewehrungsfelderUebernehmen`, and the `fazitIstFehler` from `Problemmeldungstext` is meant
 * for `ProblemMelden`.
 */
#nullable disable warnings

using Melmeren;

using ZalreTix;

using LinkDotNet.StringBuilder;

using Microsoft.CodeAnalysis;


using RebarGroup;

using SharedVDraw;

using System.Runtime.CompilerServices;

using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Serialize;
using MiviTro.Professional.vdPrimaries;

using static Melmeren.Bool3states;
using static Melmeren.BamGlo;
using static Melmeren.Logikstatus_;
using static Melmeren.MsgBox;
using static Melmeren.SystempfadMgr;
using static SharedVDraw.VDrawExtensions;

namespace ZalbeVel {
	internal partial class CmdFuncsMgr {

		#region PlanlayoutMgr

		/// <summary>Fragt, ob die Bewehrung von einer anderen Plandatei kopiert oder aktualisiert werden soll (falls nicht schon vorhanden in dieser Plandatei).
		/// Falls nein: Offsetangabe abfragen. Gibt Dialog-Ergebnis zurück.</summary>
		/// <param name="doc"></param>
		/// <param name="aktuelleLage"></param>
		/// <param name="eingabe">Eingabeoffset des Dialogs</param>
		/// <param name="kopierquelle">gültig bei Result OK, sonst Undef</param>
		internal static DialogResult BewehrungsquelleAbfragen(
				vdDocument doc,
				LageDE aktuelleLage,
				out Optional<(float, bool)> eingabe,
				out LageDE kopierquelle
			) {
			// Marks which single layers the dialog may offer as copy sources, one bool per layer
			// code.
			Lagenstruktur<bool> vorhandenOderUnvollstaendig = new();
			foreach (LageDE lage in LagenMgr.EinzelBewehrungslagenDE) {
				// A layer counts only if it differs from the current one and the document returns
				// reinforcement fields for it, so a layer can never be offered as a copy source
				// for itself.
				vorhandenOderUnvollstaendig[(int)lage] = lage != aktuelleLage && doc.GetBewFU(lage, true) != null;
			}
			BewFUDlg dlg = new(vorhandenOderUnvollstaendig);
			dlg.ShowDialog();
			DialogResult ergebnis = dlg.DialogResult;
			// The offset is read for every dialog result, not only OK, so callers must check the
			// result before using it.
			eingabe = dlg.Eingabeoffset();
			// Undef unless OK; BewehrungsfelderUebernehmen treats Undef as "regenerate from grid filter".
			kopierquelle = ergebnis == DialogResult.OK ? dlg.Kopierquelle() : LageDE.Undef;
			return ergebnis;
		}

		/// <summary>
		/// Replaces the content of `currlayer` either by regenerating from the grid filter
		/// (`copyfrom` is Undef) or by copying another layer's field contours, and returns the new
		/// selection or null when generation fails.
		/// </summary>
		internal static vdSelection BewehrungsfelderUebernehmen(
					vdDocument doc,
					LageDE aktuelleLage,
					Optional<(float, bool)> eingabe,
					LageDE copyfrom,
					vdLayer currlayer) {
			vdSelection result;
			if (copyfrom == LageDE.Undef) { //Rasterfilterbasierte Neugenerierung

				// The component is created lazily from the current component folder, as in
				// `ProjektUndBauteilLesen`, so generation works even if data has not been read
				// yet.
				if (BamGlo.Bauteil == null) {
					BamGlo.Bauteil = new BamBauteil(Gl.AktuellesBauteil.Ordnerpfad());
				}
				// `eingabe.Value` is read here, so this branch expects the dialog offset to be
				// present.
				result = ObnoRio_.GenerateBewFU(BamGlo.Bauteil, aktuelleLage, doc, eingabe.Value);
				if (result == null) return null;
				// Erases only after generation, so an exception or a null result (failed checks) in
				// GenerateBewFU leaves the old layer content in place.
				doc.CommandAction.CmdErase(doc.GetObjects(currlayer.Name.ToZeichenfolge()));
				// Generated figures are added to the document one by one after the old content has
				// been erased.
				foreach (vdFigure item in result) {
					doc.AddEntity(item);
				}

			} else { //Übertragung von anderer Lage

				// In the copy branch the layer is cleared first, before any contours are copied.
				doc.CommandAction.CmdErase(doc.GetObjects(currlayer.Name.ToZeichenfolge()));
				result = CopyObjectsFromOtherLage(doc.GetContours(Bamlayerkenner.BewF, copyfrom, true));
			}
			return result;
		}

		/// <summary>Kopiert die Figur vom Griffpunkt um den Offset in Verlegerichtung und gibt den neuen Griffpunkt zurück.</summary>
		internal static gPoint FigurVersetztKopieren(vdFigure quelle, Vector verlegerichtung, gPoint griffpt, double offset) {
			// The new grip point lies `offset` along `verlegerichtung`; for example, from (0,0)
			// with direction (1,0) and offset 50 it is (50,0). The copy is then moved by
			// griffpt→neuergrifpt.
			gPoint neuergrifpt = griffpt.NaechsterInEinheitsrichtung(verlegerichtung, offset);
			quelle.Document.CommandAction.CmdCopy(quelle, griffpt, neuergrifpt);
			return neuergrifpt;
		}

		#endregion



		/// <summary>Liest Projekt- und Bauteildaten ein und gleicht sie mit der Bibliothek ab.</summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static Vorgangssteuerung ProjektUndBauteilLesen() {
			// The project file is read and synced before the component, so the component sync
			// below sees current project data.
			Gl.AktuellesProjekt.ReadFile();
			ObnoRio_.SyncData(Projekt, Gl.AktuellesProjekt);
			if (BamGlo.Bauteil == null) {
				BamGlo.Bauteil = new BamBauteil(Gl.AktuellesBauteil.Ordnerpfad());
			}
			// A failed component read stops the process as UserCancel before any sync of component
			// data takes place.
			if (!ObnoRio_.ReadFile(BamGlo.Bauteil, default(Bool3states))) {
				return Vorgangssteuerung.UserCancel;
			}
			ObnoRio_.SyncDataOk(BamGlo.Bauteil, Gl.AktuellesBauteil, Gl.AktuellesProjekt, Bool.True, false);
			return Vorgangssteuerung.OK;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static DirectoryInfo LagenordnerSicherstellen(LageDE lage) {
			// Resolves the folder path for the given layer of the current component.
			String lagenverzeichnispfad = Gl.AktuellesBauteil.Lagenordnerpfad(lage);
			Exception? fo;
			DirectoryInfo? lagenordner = OrdnerexistenzSicherstellen(lagenverzeichnispfad, false, out fo).Value;
			// If the existence check yields no directory, the folder is created directly, so
			// callers always receive a DirectoryInfo unless creation throws.
			lagenordner ??= Directory.CreateDirectory(lagenverzeichnispfad);
			// Any exception from the existence check is passed on to `GgfMelden` together with the
			// layer-folder label, after the folder has been obtained.
			fo.GgfMelden(SprachenMgr.Lagenordner);
			return lagenordner;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static (vdLayer RandLayer, vdLayer ErrorLayer) RandUndFehlerlayerAuftauen(LageDE lage) {
			// Both the block border layer and the error layer of the given layer are unfrozen, so
			// their content becomes visible again; the pair is returned for further use.
			vdLayer randLayer = LayerMgr.Get(Bamlayerkenner.BAMBlock, lage);
			vdLayer fehlerLayer = LayerMgr.Get(Bamlayerkenner.Error, lage);
			randLayer.Frozen = false;
			fehlerLayer.Frozen = false;
			return (randLayer,fehlerLayer);
		}

		/// <summary>Bewehrungslage wird durch andere Lage ersetzt.</summary>
		/// <returns>false bei Cancel</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static bool EinbaureihenfolgeWechseln(in LageDE lage, List<(BamTeppich, vdSelection)> teppiche) {
			// The cross layer is the partner whose direction string fills both placeholders of
			// message 1621.
			LageDE quer = lage.QuerRichtung();
			Zeichenfolge querstring = new(LagenMgr.LageRichtString(quer));
			string titel = BamSprache.Uebersetzung(1618, "Einbaureihenfolge wechseln");
			DialogResult antwort = MessageBox.Show(
					Gl.Besetztstatusfenster,
					BamSprache.Uebersetzung(1621, querstring, querstring),
					titel,
					MessageBoxButtons.YesNoCancel,
					MessageBoxIcon.Question
				);
			// Yes swaps the order, No returns true with nothing changed, and Cancel unchecks the
			// order switch and returns false.
			if (antwort == DialogResult.Yes) {
				// Without carpets nothing is reversed, although Yes still returns true.
				if (teppiche.Count > 0) {
					Int32 lagencode = (Int32)lage;
					// The outermost flag is reversed on the basic reinforcement of this layer,
					// with the whole `Grundbew` array passed by ref so the call can adjust the
					// partner entry as well.
					BamGlo.Bauteil.Grundbew[lagencode].GanzaussenUmkehren(ref BamGlo.Bauteil.Grundbew);

					// Verlegerichtung muss "richtig" sein, auch in IFC-Bemassung:
					Gl.AktuellesBauteil.SetGanzAussen(
						BamGlo.Bauteil.Grundbew[lagencode].Ganzaussen,
						(Lage2CharsEN)lage,
						true
					);

					// For IFC sources with reinforcement data, the same reversal is applied to the
					// IFC copy, passing the cross layer's `Grundbew` by ref.
					if (Enum_.IsIFC(Gl.AktuellesBauteil.BewQuelle) &&
						!Gl.IfcDaten.IsNullOrEmptyBisBewehrungen()) {
						Gl.IfcDaten.Bewehrungen[lagencode].Grundbew.GanzaussenUmkehren(ref Gl.IfcDaten.Bewehrungen[(int)quer].Grundbew);
					}
					
					// After the swap, the cross layer's carpets are renamed and every carpet of
					// this layer gets a fresh label.
					QuerlageteppicheUmbenennen(quer);

					for (Int32 i = 0; i < teppiche.Count; i++) {
						(BamTeppich tep, _) = teppiche[i];
						tep.Bezeichnung(true);
					}
				}
			} else if (antwort == DialogResult.Cancel) {
				Gl.MdiParent.switchEinbau.Checked = false;
				return false;
			}
			return true;
		}

		#region IaN

		/// <summary>
		/// Disposes both bar-group selections and the selection of each carpet tuple; the
		/// `BamTeppich` objects themselves are not disposed.
		/// </summary>
		private static void SelektionenFreigeben(ref vdSelection alleSgrpn, ref vdSelection nbbSgrpn, List<(BamTeppich, vdSelection)> teppiche) {
			alleSgrpn.Dispose();
			nbbSgrpn.Dispose();
			foreach ((BamTeppich _,vdSelection i) in teppiche) {
				i.Dispose();
			}
		}

		/// <summary>
		/// Key selector that orders or groups carpet/selection pairs by the carpet's running
		/// number.
		/// </summary>
		internal static int LfdNrSelektor(
				(BamTeppich, vdSelection) e
			) {
			return e.Item1.LfdNr;
		}

		/// <summary>Stabgruppen werden zu NBB.Stabgruppen, nachdem sie VDraw-Entitäten waren.</summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static void NBBStabgruppenUebernehmen(
			Int32 iLage,
			vdSelection nbb
		) {
			// The per-layer non-BAM entry is created with room for the selection's count on first
			// use; otherwise it is checked and its collections are cleared so old groups do not
			// survive.
			if (BamGlo.Bauteil.NBB[iLage] == null) {
				BamGlo.Bauteil.NBB[iLage] = new NichtBamBewEinerLage(iLage, nbb.Count);
			} else {
				BamGlo.Bauteil.NBB[iLage].AufNullKontrollieren();
				BamGlo.Bauteil.NBB[iLage].ClearCollections();
			}
			NichtBamBewEinerLage nBBProjNchKlnst = BamGlo.Bauteil.NBB[iLage]!;
			// One four-point buffer is reused for all groups and cleared before each group fills
			// it with its outer nodes.
			gPoints aussenknoten = new(4);
			try {
				foreach (Stabgruppe sg in nbb) {
					StabgruppeMgr.SetToolTip(sg);
					aussenknoten.RemoveAll();
					sg.Aussenknoten(aussenknoten, false);
					BamStabgruppe bamStabgrp = Stabgruppe.BamStabgrp(
						aussenknoten,
						Stabgruppe.IsVert(),
						sg.Dmsr(),
						sg.Manzuf(),
						sg.Stababstand(150d),
						true,
						sg.Zusatzbeschriftung(),
						sg.Verlegungskategorie()
					);
					Linie ersteLinie = sg.Linie(0, true);
					// The cross-direction inclination is the first line's inclination minus π/2; a
					// first line at π/2 gives 0.
					bamStabgrp.QuerrichtungsInklination = ersteLinie.InklinationRad() - Math.PI / 2;
					bamStabgrp.Offset = sg.ECSMatrix.Offset.ToPunkt();
					// Groups that collapse to a point are skipped and are not stored.
					if (!bamStabgrp.IsPunkt()) {
						nBBProjNchKlnst.Stabgruppen.Add(bamStabgrp);
					}
				}
				// With at least one group, the data is written and the table is regenerated for
				// the laying plan number; with none, an existing data file is deleted so no stale
				// groups are read later.
				if (nBBProjNchKlnst.Stabgruppen.Count > 0) {
					nBBProjNchKlnst.Dateischreiben(null);
					nBBProjNchKlnst.Tabellengenerierung(
						Gl.AktuellesBauteil.Plannr((LageDE)iLage, BamBauplantyp.Verlege)
					);
				} else if (File.Exists(nBBProjNchKlnst.Dateipfad().Identity(out String fileName))) {
					File.Delete(fileName);
				}
			} finally {
				// The node buffer is released even when conversion throws.
				aussenknoten.Dispose();
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static String Problemmeldungstext(TeppicheProbleme bericht, LageDE lage, out Bool3states fazitIstFehler) {
			// The stack buffer is sized exactly for each message plus its double newline; two
			// messages of 10 and 5 chars with a 4-char separator need 2·4+15=23 chars.
			ValueStringBuilder sbStabzugaben = new(stackalloc char[bericht.Fallmeldungen.Count * String_.NewLine_x2.Length + bericht.Fallmeldungen.SumBy(e => e.Item3.Length)]);
			try {
				foreach ((_,_,String meldung) in bericht.Fallmeldungen) {
					sbStabzugaben.Append(String_.NewLine_x2);
					sbStabzugaben.Append(meldung);
				}

				// Default means "no problem"; ProblemMelden then records Production as both stages and shows
				// no message.
				fazitIstFehler = default;
				String fazit = String.Empty;
				// A message is built only if some stage is problematic; a faulty stage turns the
				// result into True and adds the error preamble, otherwise the result is False and
				// the preamble stays empty.
				if (bericht.Stufen.Any(Enum_.IsProblematisch)) {
					String zusatz = String.Empty;
					if (bericht.Stufen.Any(Enum_.IsFehlerhaft)) {
						zusatz = SprachenMgr.EsSindFehlerEntdecktWorden_usw;
						fazitIstFehler = True;
					} else {
						fazitIstFehler = False;
					}
					// The text is the preamble, a newline, the translated list of affected running
					// numbers, and then all case messages.
					fazit = $"{zusatz}{Environment.NewLine}{BamSprache.Uebersetzung(
						287, $"Die betroffenen Elemente sind: {bericht.LfdNrnBettrofenerTeps}.",
						true,
						new Zeichenfolge(bericht.LfdNrnBettrofenerTeps)
					)}{sbStabzugaben.AsSpan()}";
				}

				// The traverse handling for overlong carpets runs in every case, whether problems
				// were found or not.
				PlanlayoutMgr.TraverseVerwalten(
					lage,
					bericht.UeberlangeTeppiche_BezeichnungsChSV);

				return fazit;
			} finally {
				// The builder is disposed in `finally`, so a pooled buffer is returned even if
				// translation or traverse handling throws.
				sbStabzugaben.Dispose();
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static void StabgruppentooltipsSetzen(vdSelection alleSgrpn) {
			foreach (Stabgruppe sb in alleSgrpn) {
				Int32 lfdNr = sb.ElemLfdNr();
				// Only groups with a positive element running number get a tooltip; the rest keep
				// theirs.
				if (lfdNr > 0) {
					VDrawExts.SetTooltip(sb, StabgruppeMgr.ToolTipTxt(sb, lfdNr));
				}
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static void ProblemMelden(LageDE lage, String meldung, Bool3states problemIstFehler) {
			// Error records Zerlegung/Production, a warning records Production/Zerlegung, and no
			// problem records Production twice as the last problem-free stages.
			if (problemIstFehler.IsTrue()) {
				Gl.SetzeZuletztProblemfreieStufe(
					lage,
					VDrawModellbereich.Baumknotenfolge.Zerlegung,
					VDrawModellbereich.Baumknotenfolge.Production,
					true);
				// The busy window is hidden while the message box is open and shown again
				// afterwards.
				Gl.Besetztstatusfenster.Verbergen();
				meldung.InformError(BamSprache.Fehler_);
				Gl.Besetztstatusfenster.Anzeigen(null);

			} else if (problemIstFehler != default) {
				Gl.SetzeZuletztProblemfreieStufe(
					lage,
					VDrawModellbereich.Baumknotenfolge.Production,
					VDrawModellbereich.Baumknotenfolge.Zerlegung,
					true);
				Gl.Besetztstatusfenster.Verbergen();
				MessageBox.Show(meldung, BamSprache.Warnung_, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				Gl.Besetztstatusfenster.Anzeigen(null);
			} else {
				Gl.SetzeZuletztProblemfreieStufe(
					lage,
					VDrawModellbereich.Baumknotenfolge.Production,
					VDrawModellbereich.Baumknotenfolge.Production,
					true);
			}
		}

		#endregion IaN

		#region IbN

		/// <summary>
		/// Extends a target-joint polyline by an overlap pointer at each end, shows it, and lets
		/// the user reverse the overlap direction.
		/// </summary>
		internal static void SollstossUebergreifungenAnfuegen(vdPolyline stossstrecken) {
			vdDocument doc = stossstrecken.Document;
			Boolean imperial = doc.IsInImperialUnits();
			// The overlap length is 400 drawing units in metric drawings; in imperial drawings it
			// is converted with the mm-to-inch factor.
			Double ueberl = 400; if (imperial) { ueberl *= Einheiten.FactorMmToIn; }
			Vertex vtxAnfang = stossstrecken.VertexList[0];
			Vertexes vertexes = stossstrecken.VertexList;
			Vertex vtxStossendknoten = vertexes[vertexes.Count - 1];
			Linie stoss;
			Punkt AB_AnfKn = vtxAnfang.ToPunkt();
			{
				Punkt recht = stossstrecken.VertexList[1].ToPunkt();
				// The joint line runs from the first to the second vertex, so the polyline needs
				// at least two vertices.
				stoss = AB_AnfKn.LinieZu(ref recht, -1);
			}
			Punkt stossende = vtxStossendknoten.ToPunkt();
			var (anfang, ende) = Sollstoss.UebergreifungszeigerKnotenbeitrag(ref stoss, ref stossende, true, ueberl);
			vdPolyline pl = stossstrecken;
			// The start pointer goes before the first vertex and the end pointer after the last,
			// which adds two vertices in total.
			pl.VertexList.InsertAt(0, anfang.ToVertex());
			pl.VertexList.Add(ende.ToVertex());
			pl.Update();
			// The drawing is redrawn before the question, so the user sees the current overlap
			// direction.
			doc.Redraw(true);

			String frage = $"{BamSprache.Uebersetzung(1831, "Übergreifungsrichtung umkehren")}?";
			if (frage.Ask(BamSprache.Uebersetzung(176, "SollStoß"), System.Windows.Forms.MessageBoxButtons.YesNo,
					System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) == DialogResult.Yes) {
				SollstossUebergreifungsrichtungUmkehren(pl, true);
				doc.Redraw(true);
			} else {
				pl.SollstossXprop_TooltipSetzen();
			}
		}

		#endregion IbN

		#region Fuellung

		/// <summary>
		/// Draws `MaxBandanzahl` band lines of length `teppichlaenge` along the distribution
		/// direction, each shifted by `bandabstandweg`, and returns them as a selection.
		/// </summary>
		internal static vdSelection BandlinienZeichnen(vdDocument doc, gPoint ersteBandlageGKS, Vector stabverteilungsrichtEV, Double teppichlaenge, Vector bandabstandweg) {

			// A copy of the start point is advanced, so the caller's point stays unchanged.
			gPoint bandlag = ersteBandlageGKS.CloneP();
			using Vector bandvktr = stabverteilungsrichtEV * teppichlaenge;

			Int32 maxBandanzahl = BamGlo.Einstell.BamMaschine.MaxBandanzahl;
			vdSelection bandSelLines = new();
			UnsafeAccess.vdSelectionArray(bandSelLines).EnsureCapacity(maxBandanzahl);
			for (Int32 i = 0; i < maxBandanzahl; i++) {
				vdLine bandline = new(bandlag, bandlag + bandvktr);
				doc.AddEntity(bandline);
				// The first band gets color index 7 and all others get 2; with three bands
				// starting at (0,0) and a step of (0,100), the lines start at y = 0, 100 and 200.
				bandline.PenColor.ColorIndex = (Int16)(i == 0 ? 7 : 2);
				bandline.LineWeight = VdConstLineWeight.LW_50;
				bandSelLines.Add(bandline);
				bandlag += bandabstandweg;
			}
			bandlag.Dispose();
			return bandSelLines;
		}
		#endregion

		#region Stabgruppe

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static vdLine Stabgruppendiagonale(
				BamStabgruppe zg,
				in Matrix4x4 transMatrix,
				out gPoint diagonaltextStartpt,
				out Double diagonaltextwinkel
			) {
			// The text starts at the diagonal's end point when the readable-direction helper
			// prefers it, otherwise at the start point.
			vdLine diagonale = StabgruppeMgr.Diagonale(zg, transMatrix);
			Punkt diagonaleStart = diagonale.StartPoint.ToPunkt();
			Punkt diagonaleEnde = diagonale.EndPoint.ToPunkt();
			Vektor nebenrichtung = default;
			Boolean holtStartpunktMoeglichst = default;
			Vektor querRichtung092 = Textlayoutmgr.AnsatzQuadranteingangsvorschubInIInIV.LesbareRichtungEV(
				ref diagonaleStart,
				ref diagonaleEnde,
				out nebenrichtung, out holtStartpunktMoeglichst);
			diagonaltextStartpt = holtStartpunktMoeglichst ? diagonale.EndPoint : diagonale.StartPoint;
			diagonaltextwinkel = querRichtung092.Angle2DDirection();
			return diagonale;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static Double Stabtextwinkel(
			BamStabgruppe zg,
			Int32 stabindex,
			Matrix mat,
			out Boolean txtReversed
			) {
			Double angl;
			Vektor nebenrichtung = default;
			txtReversed = default;
			using (vdLine stab = StabgruppeMgr.Stablinie(zg, stabindex, out angl, mat)) {
				Punkt stabStartPt = stab.StartPoint.ToPunkt();
				Punkt stabEndPt = stab.EndPoint.ToPunkt();
				// The angle returned by `Stablinie` is overwritten by the readable direction of
				// the same bar; the temporary line is disposed afterwards.
				angl =
					Textlayoutmgr.AnsatzQuadranteingangsvorschubInIInIV.LesbareRichtungEV(
					ref stabStartPt,
					ref stabEndPt,
					out nebenrichtung, out txtReversed).Angle2DDirection();
			}
			return angl;
		}
		#endregion

		#region HolePlanAnzuzeigendeLageDaten

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static Vorgangssteuerung TeppicheGenerieren(
				Int32 iLage,
				Stabfeldfamilien mono,
				Int32 teppichnummerVersatzzahl,
				out List<BamTeppich> teppiche,
				out String problembenachrichtigung
			) {
			Vorgangssteuerung steuerung = Vorgangssteuerung.OK;
			// If the global length accuracy has zero absolute tolerance, it is set to 0.1 with the
			// same decimal count during generation and restored when the `using` ends.
			Genauigkeitsdaten tgtGenauigkeit = new((HexadezNumSys)BamGlo.Einstell.LaengenmaszGenakt.AnzNkommast, 0.1);
			Genauigkeitsdaten oriGenauigkeit = BamGlo.Einstell.LaengenmaszGenakt;
			using var tgtGenauigkeitGesetzt = new Temporalmutation<Genauigkeitsdaten>(
				ref BamGlo.Einstell.LaengenmaszGenakt,
				oriGenauigkeit.AbsToleranz == 0 ? tgtGenauigkeit : oriGenauigkeit
				);
			problembenachrichtigung = null;
			teppiche = new List<BamTeppich>();
			try {
				teppiche = BamGlo.Bauteil.GenTeppiche(iLage, mono, teppichnummerVersatzzahl, out problembenachrichtigung);
			} catch (Exception er) {
				String debuggerDetailInfofuerEntwickler = "GenTeppiche EXCEPTION: " + er.Message;
				BamGlo.Einsatzmgr.SchreibeLog("F", "CmdFuncsMgr", "GenTeppiche", debuggerDetailInfofuerEntwickler.AsSpan());
				debuggerDetailInfofuerEntwickler.InformError(null);
				steuerung = Vorgangssteuerung.UserCancel;
			}
			return steuerung;
		}

		internal static Vorgangssteuerung GenerierungsergebnisMelden(UmrissCheckbericht bericht, String generierungsmeldung, List<BamTeppich> teppiche) {
			// A faulty contour check cancels the process, while an empty result only produces a
			// warning and still returns OK.
			if (bericht.IsFehler()) {
				bericht.Text.InformError($"GenTeppiche {BamSprache.Fehler_}");
				return Vorgangssteuerung.UserCancel;
			} else if (teppiche.Count == 0) {
				String zerlegung_LieferteKEinTeppich = BamSprache.Uebersetzung(1116, "Zerlegung lieferte kein Element.");
				// A non-empty generation message is appended under the "no element" text.
				if (!generierungsmeldung.IsNullOrEmpty()) {
					zerlegung_LieferteKEinTeppich = $"{zerlegung_LieferteKEinTeppich}{Environment.NewLine}{generierungsmeldung}";
				}
				zerlegung_LieferteKEinTeppich.Warn(null);
			}
			return Vorgangssteuerung.OK;
		}

		#endregion HolePlanAnzuzeigendeLageDaten

		internal static void NBBStabgruppenZeichnen(LageDE lage, Int32 iLage, Boolean imperial) {
			NichtBamBewEinerLage nBBProjNchKlnst = BamGlo.Bauteil.NBB[iLage];
			if (nBBProjNchKlnst.Stabgruppen.Count > 0) {
				vdLayer sgvLayer = LayerMgr.Get(Bamlayerkenner.BarGroupsA, lage);
				foreach (BamStabgruppe sg in nBBProjNchKlnst.Stabgruppen) {
					// In imperial drawings each stored group is scaled in place before drawing, so
					// the stored groups are changed.
					if (imperial) {
						sg.Skalieren(Einheiten.FactorMmToIn);
					}
					// Point-like groups are not drawn, and the table is generated only when groups
					// exist.
					if (!sg.IsPunkt()) {
						StabgruppeMgr.NeueNBB(sg, sgvLayer);
					}
				}
				nBBProjNchKlnst.Tabellengenerierung(
					Gl.AktuellesBauteil.Plannr(lage, BamBauplantyp.Verlege)
				);
			}
		}

		#region GedrehteTeppichBezifferung

		/// <summary>Verschiebt die Polylinien in der Zeichnungsreihenfolge nach hinten.</summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static void NachHintenVerschieben(
				List<vdPolyline> polylinien,
				vdDocument doc
				) {
			// Polylines are moved back in list order, so later entries end up further back in the
			// drawing order.
			foreach (vdPolyline pl in polylinien) {
				doc.ZeichnungsreihenfolgeNachHinten(pl);
			}
		}

		#endregion GedrehteTeppichBezifferung

	}
}
