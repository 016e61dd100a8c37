/*
 * Sends the drawing's page frames to printers or PDF files. Plotbereiche collects the frame
 * polylines for a layer and plan kind and turns each one into a vdPrint through Plotbereich, which
 * picks the paper, orientation and fit-to-page scale. Plotten takes these pages through print
 * dialogs and prints them. DefaultPDF_Plotten exports them as one multi-page PDF in the component
 * folder, and DefaultPDFseitenZusammenstellen repeats that for each layer node and can merge the
 * results. Both print paths first call UnHatch to hide NGB polylines and hollow solid fills, then
 * call ReHatch afterwards with the same two selections to restore them and relock layers.
 */
using Melmeren;
using RenderFormats;
using SharedVDraw;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MiviTro.Geometry;
using MiviTro.Professional.Constants;
using MiviTro.Professional.Dialogs;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Render;
using Microsoft.CodeAnalysis;
using iText.Kernel.Pdf;
#nullable enable

namespace ZalbeVel
{
	internal class PlotMgr
	{

		#region Druckvorgänge

		/// <summary>
		/// 170823
		/// 
		/// </summary>
		internal static bool Plotten(vdDocument doc)
		{
			// Runs before any frames are read, so a missing plan date is written and the drawing
			// redrawn before output.
			StempeldatumKontrollieren();

			string plotterentryname;
			string paperentryname;
			// Gives phase-specific keys such as "Printer_PR" and "Paper_PR". The printer and paper
			// stored under them on layer 0 by an earlier run become the defaults for every frame.
			plotterentryname = Eintragsnamen(out paperentryname);

			string mbtitel = BamSprache.Uebersetzung(407, "Drucken");

			Lage2CharsEN lage = LagenMgr.Lage2CharsEN_Aus();
			
			// In the Production phase only the current layer's frames are taken. Otherwise the
			// default content makes Plotbereiche fall back to the plan layout.
			vdPrint[] Printwindows
				= Plotbereiche(doc, out bool zeigeDruckendialogWegenBereichsnichtvorhandensein, out _,
								Gl.AktuelleBamlayerphase == Bamlayerkenner.Production ? LagenMgr.Kenner(lage, Bamlayerkenner.Production) : default,
								Gl.GetLayer0XPropStr(plotterentryname),
								Gl.GetLayer0XPropStr(paperentryname));

			// Plotbereiche returns null when no frame exists. The method still returns true, so
			// the caller sees the command as handled.
			if(Printwindows.IsNullOrEmpty())
			{
				MsgBox.Stop(SprachenMgr.PlanbereichKonnteNichtFestgestelltWerden_(), mbtitel);
				return true;
			}

			ReadOnlySpan<Druckformate> verschiedeneSeitenformate
				= Printwindows
				.SelectDistinct(p => (Druckformate)(p.paperSize, p.PrintScale))
				.AsReadOnlySpan();
			// Three pages of the same paper and scale ask whether to show all dialogs. Two pages
			// with different formats show every dialog without asking. A single page gives false.
			bool alle_anzeigen = verschiedeneSeitenformate.Length > 1
				|| (Printwindows.Length > 1 // es gibt mehr als eine Seite
							&& MsgBox.Ask($"{BamSprache.Uebersetzung(1652, "Auswahlvorschau")} & {BamSprache.Uebersetzung(586, "Druckereinrichtung")}: {BamSprache.Uebersetzung(537, "Alles zeigen")} ({BamSprache._Pages(Printwindows.Length)})?",
															mbtitel, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes);

			int zaehl = 1;

			bool imperiale = doc.IsInImperialUnits();

			var flags = (vdPrintDlg.vdPrintInitialFlags)((imperiale ? 8 : 0) | 16);

			PrinterScale? _skalierung = null;

			string? _papier = null;

			using vdSelection Zeichnungsinhalte = new vdSelection();
			using vdSelection Hervorhebung = new vdSelection();

			foreach(vdPrint printwindow in Printwindows)
			{
				#region Unterbrechung(en)

				Gl.Besetztstatusfenster.Verbergen();

				#endregion

				#region Druckdialog anzeigen

				// The first page always gets a dialog. A confirmed printer and paper are stored
				// under the phase keys, and its scale and paper name are kept for the silent
				// pages. Cancelling ends the run only when the other pages get no dialog of their
				// own.
				if(zaehl == 1)
				{

					if(printwindow.DialogPreview(flags))
					{
						Gl.SetLayer0XPropStr(plotterentryname, printwindow.PrinterName);

						Gl.SetLayer0XPropStr(paperentryname, printwindow.GetPaper().Identity(out _papier));

						printwindow.TryGetPrintScale(out _skalierung);
					}
					else
					{
						if(alle_anzeigen == false)
						{
							return true;
						}
					}
				}
				else
				{
					// Each page gets its own dialog, with the frame's paper preselected.
					// Cancelling skips only this page.
					if(alle_anzeigen)
					{
						string _papier_aus_druckbereich = printwindow.GetPaper();
						if(!_papier_aus_druckbereich.IsNullOrEmpty())
						{
							printwindow.SelectPaper(_papier_aus_druckbereich);
						}

						if(printwindow.DialogPreview(flags))
						{
							//Skalierung soll nicht zwischengespeichert werden (2018-02)
						}
						else
						{
							continue;
						}
					}
					else
					{
						// Silent pages are only touched when the frame lacks a scale or a paper.
						// They then take the printer, scale and paper confirmed in the first
						// dialog.
						if(printwindow.PrintScale == null || printwindow.GetPaper().IsNullOrEmpty())
						{
							printwindow.PrinterName = Gl.GetLayer0XPropStr(plotterentryname);

							if(_skalierung != null)
							{
								printwindow.PrintScale = _skalierung;
							}

							printwindow.SelectPaper(_papier);
						}
					}
				}
				var f = $"\nPrinting page {zaehl} ";

				#endregion

				#region Druckvorgang einleiten

				Gl.Besetztstatusfenster.Anzeigen(f);
				doc.Print(f);
				// Both selections are reused for every page, so they are emptied before UnHatch
				// refills them. ReHatch then restores just what this page changed.
				Zeichnungsinhalte.RemoveAll();
				Hervorhebung.RemoveAll();
				UnHatch(doc, Zeichnungsinhalte, Hervorhebung);
				printwindow.PrintOut();
				ReHatch(doc, Zeichnungsinhalte, Hervorhebung);

				#endregion

				zaehl++;
			}

			Gl.Besetztstatusfenster.Verbergen();
			return true;
		}

		/// <summary>
		/// 200831
		/// </summary>
		internal static bool DefaultPDF_Plotten(vdDocument doc)
		{
			if(Gl.AktuellesBauteil.Typ.HasFlag_(MelmerenArten.Wand) && LayerMgr.IsFuerBauplanzusammenstellung(Gl.AktuelleBamlayerphase))
			{
				// The question is only asked for walls in a plan-compilation phase while
				// cross-direction objects are switched off. Answering Yes switches them on before
				// the frames are read.
				if(!(LagenMgr.QuerrichtungsBewehrungsobjekteIsEingeschaltet(LagenMgr.Lage())) && MsgBox.Ask(BamSprache.Uebersetzung(1848, "For plan output according to the standard installation sequence, both layers of a panel side should be shown on one plan."), "MELMEREN WALL®", 4, MessageBoxButtons.YesNo, DialogResult.Yes, MessageBoxIcon.Question, Gl.Besetztstatusfenster) == DialogResult.Yes)
				{
					_ = CmdFuncsMgr.QuerrichtungBewehrungsobjekteSchalten(doc, Bool.Yes);
				}
			}

			var lage = LagenMgr.Lage2CharsEN_Aus();

			// Uses no explicit plan, opens the file afterwards, reports errors and overwrites an
			// existing file.
			return DefaultPDF_Plotten(doc, default, out _, out _, Gl.AktuelleBamlayerphase == Bamlayerkenner.Production ? LagenMgr.Kenner(lage, Bamlayerkenner.Production) : default);
		}

		/// <summary>
		/// 190829
		/// </summary>
		internal static bool DefaultPDF_Plotten(vdDocument doc,
								Optional<AbgeleiteterPlan> plan,
								out string? dateipfad,
								out Bool3states isMassentabellenfall,
								Lagelayerkenner<Lage2CharsEN> layout = default,
								bool dateioeffnen = true,
								Optional<LageDE> lage = default,
								bool fehlerMelden = true,
								Bool dateiGgfUeberschreiben = Bool.Yes,
								string? zielordnerpfad = null)
		{
			StempeldatumKontrollieren();
			dateipfad = null;

			// The "*.pdf" printer name makes Plotbereiche set the PDF paper name on each page.
			vdPrint[] Printwindows = Plotbereiche(doc, out bool zeigeDruckendialogWegenBereichsnichtvorhandensein, out isMassentabellenfall, layout, "*.pdf", null, fehlerMelden);

			if(Printwindows.IsNullOrEmpty())
			{
				// Only when no frame exists outside a compilation is the interactive "print"
				// command posted instead.
				if(zeigeDruckendialogWegenBereichsnichtvorhandensein)
				{
					CmdFuncsMgr.PostExecute("print");
				}

				return false;
			}

			// Without a caller-given plan, frames marked as a quantity table choose plan value 2
			// and the others 0. An unknown state leaves the plan unset.
			if(!plan.HasValue && isMassentabellenfall != Bool3states.unknown)
			{
				plan = (AbgeleiteterPlan)(isMassentabellenfall == Bool3states.Yes ? 2 : 0);
			}


			using vdSelection filledPolylines = new vdSelection();
			using vdSelection ngbPolylines = new vdSelection();

			// Hatching is removed before the path is prepared, so the early return below must
			// restore it first.
			UnHatch(doc, filledPolylines, ngbPolylines);

			if(ZieldateipfadVorbereiten(out dateipfad, plan.Value, lage, dateiGgfUeberschreiben, zielordnerpfad)
				is Vorgangssteuerung.Stop_1)
			{
				ReHatch(doc, filledPolylines, ngbPolylines);
				return false;
			}

			bool erfolg = false;

			using(PdfRender renderFormat = new PdfRender(doc.FileProperties.PDFExportProperties.HasFlag_((vdFileProperties.PDFExportPropertiesFlags)4), true)) // retrieves necessary export properties
			{
				erfolg = PrinterRender.ExportMultiPagePDF(renderFormat, doc, Printwindows, dateipfad);
			}

			ReHatch(doc, filledPolylines, ngbPolylines);

			// The page objects are disposed here, so the array cannot be reused after this call.
			Printwindows.DisposeItems();

			// True only when the export succeeded and, if requested, the file opened.
			return erfolg && (!dateioeffnen || dateipfad.DateiOeffnen());
		}

		/// <summary>
		/// Exports one PDF for each layer node in installation order. It then either opens each
		/// file or merges them into one component PDF and deletes the parts. It does nothing in
		/// phases without a plan-compilation node.
		/// </summary>
		public static void DefaultPDFseitenZusammenstellen()
		{
			// Copies every page of each file, in list order, into a new PDF at the component path.
			// Returns false without writing when the old file cannot be deleted.
			bool PDFdateienZusammenfuegen(List<string> dateipfade, AbgeleiteterPlan plan)
			{
				string dateipfad = Export.ZieldateipfadImBauteil(".pdf", EnumflagAll._0, true, plan);

				if(!dateipfad.DeleteFile().GgfMelden(false))
				{
					return false;
				}

				using(var endausgabe = new PdfDocument(new PdfWriter(dateipfad)))
				{
					foreach(string datei in dateipfade)
					{
						using(var kopie = new PdfDocument(new PdfReader(datei)))
						{
							kopie.CopyPagesTo(1, kopie.GetNumberOfPages(), endausgabe);
						}
					}
				}

				return dateipfad.DateiOeffnen();
			}

			Bamlayerkenner phase = Gl.AktuelleBamlayerphase;
			vdDocument doc = Gl.Doc();

			if(LayerMgr.IsFuerPlanzusammenstellungKnoten(phase) == false)
			{
				return;
			}

			// The short-circuit asks only when cross-direction objects are off. Wall plans count
			// only if they are on already, or the user agrees and switching succeeds.
			bool wandplaene = Gl.AktuellesBauteil.Typ.HasFlag_(MelmerenArten.Wand) && LayerMgr.IsFuerBauplanzusammenstellung(Gl.AktuelleBamlayerphase) && (LagenMgr.QuerrichtungsBewehrungsobjekteIsEingeschaltet(LagenMgr.Lage()) || (MsgBox.Ask(BamSprache.Uebersetzung(1848, "For plan output according to the standard installation sequence, both layers of a panel side should be shown on one plan."), "MELMEREN WALL®", 4, MessageBoxButtons.YesNo, DialogResult.Yes, MessageBoxIcon.Question, Gl.Besetztstatusfenster) == DialogResult.Yes && CmdFuncsMgr.QuerrichtungBewehrungsobjekteSchalten(doc, Bool.Yes)));

			// Index of the phase child under each layer node: RollOut 4, Overview 5, any other
			// phase 6.
			int phasenkenner = phase == Bamlayerkenner.RollOut ? 4 : phase == Bamlayerkenner.Overview ? 5 : 6;

			Bool3states isMassentabellenfall = 0;

			TreeNode[] knoten = BaumansichtMgr.LagenknotenInEinbaureihenfolge(out TreeNode elternknoten, out var lagen);
			if(knoten.IsNullOrEmpty() == false)
			{
				var dateipfade = new List<string>(knoten.Length);
				bool einzeldateien = MsgBox.Ask(BamSprache.Uebersetzung(1887, "Möchten Sie statt einer einzigen PDF mehrere Einzeldateien erstellen?"), String_.HintenanstellenFallsbesetzt(SprachenMgr.BamPlanartname(phase, ""), " → ") + BamSprache.Uebersetzung(678, "Alle Pläne drucken"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes;
				// Parts that will be merged go to the temp folder. Single files use the default
				// folder (null).
				string? zielpfad = (einzeldateien ? null : Path.GetTempPath());

				for(int i = 0; i < knoten.Length; i++)
				{
					// Wall plans skip odd indexes. With six nodes, only 0, 2 and 4 are exported.
					if(wandplaene && Zahlen_.IsUngerade(i))
					{
						continue;
					}

					TreeNode node = knoten[i];
					// Selects this layer's phase node before export. The layer from lagen[i] is
					// passed on below so the file name matches it.
					Gl.MdiParent.Navigationsbaum.SelectedNode = node.Nodes[phasenkenner];
					BaumansichtMgr.KnotenauswaehlenErzwingen = true;

					LageDE lage = lagen[i];

					// No auto-open, no error messages and no overwrite, so an existing name is
					// adjusted rather than deleted.
					if(DefaultPDF_Plotten(doc, default, out string? dateipfad, out Bool3states massentabellenfall, phase == Bamlayerkenner.Production ? LagenMgr.Kenner(lage.ToLage2CharsEN(), Bamlayerkenner.Production) : default, false, lage, false, Bool.No, zielpfad))
					{
						dateipfade.Add(dateipfad!);

						// The merged file's plan kind comes from the first successful export whose
						// state is not the zero value.
						if(isMassentabellenfall == 0)
						{
							isMassentabellenfall = massentabellenfall;
						}
					}
				}

				// Returns the tree selection to the parent's phase node after the loop.
				Gl.MdiParent.Navigationsbaum.SelectedNode = elternknoten.Nodes[phasenkenner];
				if(dateipfade.Count > 0)
				{
					if(einzeldateien)
					{
						foreach(string datei in dateipfade)
						{
							datei.DateiOeffnen();
						}
					}
					else
					{
						// The part files are deleted after merging, whatever the merge returned.
						_ = PDFdateienZusammenfuegen(dateipfade, (AbgeleiteterPlan)(isMassentabellenfall == Bool3states.Yes ? 2 : 0));
						foreach(string datei in dateipfade)
						{
							_ = datei.DeleteFile();
						}
					}
				}
			}
		}

		/// <summary>
		/// Unlocks temporarily locked layers, then checks each polyline. NGB-phase ones are hidden
		/// and collected. Others with a solid fill are collected and set to hollow. Always returns
		/// true, and ReHatch must follow with the same selections.
		/// </summary>
		internal static bool UnHatch(vdDocument doc, vdSelection filledplis, vdSelection NGBplis)
		{
			LayerMgr.UnLockTemp(doc);
			foreach(var vdpl in doc.GetPlines())
			{
				Bamlayerkenner bamlayer = (Bamlayerkenner)LayerMgr.Bamtecphasename(vdpl);
				if(bamlayer == Bamlayerkenner.NGB)
				{
					vdpl.visibility = vdFigure.VisibilityEnum.Invisible;
					NGBplis.Add(vdpl);
				}
				else
				{
					if(vdpl.HatchProperties != null && vdpl.HatchProperties.FillMode == VdConstFill.VdFillModeSolid)
					{
						filledplis.Add(vdpl);
						vdpl.HatchProperties.FillMode = VdConstFill.VdFillModeHollow;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Restores solid fill, recreating hatch properties if they were removed, and sets the fill
		/// color to the pen color. Hidden NGB polylines are made visible, then temporarily unlocked
		/// layers are relocked.
		/// </summary>
		internal static bool ReHatch(vdDocument b, vdSelection filledplis, vdSelection NGBplis)
		{
			foreach(vdPolyline item in filledplis)
			{
				if(item.HatchProperties == null)
				{
					item.HatchProperties = new vdHatchProperties();
				}
				item.HatchProperties.FillMode = VdConstFill.VdFillModeSolid;
				item.HatchProperties.FillColor = item.PenColor;
			}
			foreach(vdPolyline m in NGBplis)
			{
				m.visibility = vdFigure.VisibilityEnum.Visible;
			}
			LayerMgr.ReLockTemp();
			return true;
		}

		/// <summary>
		/// A null or empty name returns false without asking the printer. Otherwise it returns
		/// whether the printer accepted the paper.
		/// </summary>
		static bool TryPaper(vdPrint printer, string? papername)
		{
			if(papername.IsNullOrEmpty())
			{
				return false;
			}
			return printer.SelectPaper(papername);
		}

		/// <summary>
		/// Builds one page from the model printer. Paper is chosen as the comments below describe.
		/// It is then set to 600 dpi, true color, zero margins, fit-to-page scale and centered, and
		/// registered before being returned.
		/// </summary>
		static vdPrint Plotbereich(Box rahmen, vdDocument doc, [Optional, DefaultParameterValue("*.pdf")] string printernameOrPDFkenner, Beschreibungssatz<Papierformat> paper, string vdPaperName = "")
		{
			vdPrint pwindow = new vdPrint(doc.Model.Printer);

			if(!printernameOrPDFkenner.IsNullOrEmpty())
			{
				pwindow.PrinterName = printernameOrPDFkenner;
			}

			// Paper order: explicit MiviTro name, then the format's normal name, then its
			// description, then the printer default.
			if(vdPaperName != string.Empty)
			{
				pwindow.SelectPaper(vdPaperName);
			}
			else if(!TryPaper(pwindow, paper.Kenner.NormalSchreibname()) && !TryPaper(pwindow, paper.Beschreibung))
			{
				TryPaper(pwindow, "PRINTER-DEFAULT");
			}

			pwindow.AutoUpdate = true;
			pwindow.Resolution = 600;

			gPoint ll = rahmen.Min;
			gPoint ur = rahmen.Max;

			// The corners are mapped to view space, so width and height below are measured as the
			// frame appears in the view.
			ll = doc.World2ViewMatrix.Transform(ll);
			ur = doc.World2ViewMatrix.Transform(ur);

			Box poly_p = new Box(ll, ur);

			// A frame 420 wide and 297 high in view space gives landscape. Equal sides give
			// portrait.
			pwindow.LandScape = poly_p.Width > poly_p.Height;
			pwindow.PrintWindow = new Box(poly_p);
			pwindow.margins = new MARGINS(0, 0, 0, 0);
			pwindow.PrintScaleToFit();

			pwindow.ColorPalette = vdRender.ColorDisplay.TrueColor;

			pwindow.CenterDrawingToPaper();

			pwindow.Register();
			return pwindow;
		}


		/// <summary>
		/// Returns one page per frame polyline of the layer and plan kind, or null when there is
		/// none. It also reports whether a quantity table is involved.
		/// </summary>
		internal static vdPrint[] Plotbereiche(vdDocument doc,
											out bool zeigeDruckendialogWegenBereichsnichtvorhandensein,
											out Bool3states isMassentabellenfall,
											Lagelayerkenner<Lage2CharsEN> inhalt = default,
											string printernameOrPDFkenner = "*.pdf",
											string? papername = null,
											bool fehlerMelden = true)
		{
			// Default or "none" content falls back to the plan layout layer.
			if(inhalt.Layer.IsDefaultOrKeine())
			{
				inhalt = inhalt.MitNeuem(Bamlayerkenner.Planlayout);
			}

			AbgeleiteterPlan plan = inhalt.Layer.AbgeleiteteAusgabe();

			// Any plan other than Nicht is a compilation. It always uses A3, and missing frames
			// never ask for the print-dialog fallback.
			bool istZusammenstellung = plan != AbgeleiteterPlan.Nicht;

			zeigeDruckendialogWegenBereichsnichtvorhandensein = false;
			// Starts at Yes when quantity tables have focus, otherwise unknown. A frame carrying
			// Use = "Masse" can set it to Yes below.
			isMassentabellenfall = Gl.MassentabellenImFokusCAD ? Bool3states.Yes : Bool3states.unknown;

			using vdSelection pbox_selection = doc.Seitenrahmen((inhalt.Lage, plan));
			if(pbox_selection.Count == 0)
			{
				if(fehlerMelden)
				{
					MsgBox.Stop(SprachenMgr.PlanbereichKonnteNichtFestgestelltWerden_(), "Plan layout");
				}

				zeigeDruckendialogWegenBereichsnichtvorhandensein = !istZusammenstellung;
				// Returns null rather than an empty array, so callers test with IsNullOrEmpty.
				return null!;
			}

			// Outside a compilation, the paper format comes from the current component.
			Papierformat pwindow_papersize = istZusammenstellung ? Papierformat.A3 : Gl.AktuellesBauteil.Papier.Item2;

			Beschreibungssatz<Papierformat> papier = new Beschreibungssatz<Papierformat>(pwindow_papersize, papername);

			vdPrint[] vdprints = new vdPrint[pbox_selection.Count];
			// The MiviTro paper name is set only for PDF output. Printers select paper by name
			// instead.
			string vdPaperName = printernameOrPDFkenner == "*.pdf" ? pwindow_papersize.VdrawPrintPdfPaperFormat() : string.Empty;
			for(int i = 0; i < pbox_selection.Count; i++)
			{
				var pbox = pbox_selection[i] as vdPolyline;

				if(isMassentabellenfall == 0 && pbox.GetXPropStr("Use", "") == "Masse")
				{
					isMassentabellenfall = Bool3states.Yes;
				}

				// Pages follow the selection's order, each sized from its frame's bounding box.
				vdprints[i] = Plotbereich(pbox!.BoundingBox, doc, printernameOrPDFkenner, papier, vdPaperName);
			}
			return vdprints;
		}

		/// <summary>
		/// Acts only while no PlanDatum is stored. It writes today's date as day/month/year without
		/// leading zeros, updates the layer protection, then redraws. Later calls change nothing.
		/// </summary>
		internal static void StempeldatumKontrollieren()
		{
			if(Gl.GetLayer0XPropStr(Gl.Layer0XPropKey("PlanDatum"), "") == "")
			{
				Gl.SetLayer0XPropStr(Gl.Layer0XPropKey("PlanDatum"), $"{DateTime.Now:d/M/yyyy}");
				PlanlayoutMgr.LayerschutzstatusVerwalten(Gl.AktuelleBamlayerphase, true, Bool.Yes);
				Gl.Doc().Redraw(true);
			}
		}

		/// <summary>
		/// Production gives "Printer_PR" and "Paper_PR". RollOut gives "_RO", while Overview and
		/// Wandmattenanschlag share "_OV". Any other phase gives plain "Printer" and "Paper".
		/// </summary>
		internal static string Eintragsnamen(out string druckpapiername)
		{
			var suffix = "";

			var sp = LayerMgr.Bamtecphasename();
			if(sp.SequenceEqual(Bamlayerkenner.RollOut.StringValue.AsSpan()))
			{
				suffix = "_RO";
			}
			else if(sp.SequenceEqual(Bamlayerkenner.Production.StringValue.AsSpan()))
			{
				suffix = "_PR";
			}
			else if(sp.SequenceEqual(Bamlayerkenner.Overview.StringValue.AsSpan()))
			{
				suffix = "_OV";
			}
			else if(sp.SequenceEqual(Bamlayerkenner.Wandmattenanschlag.StringValue.AsSpan()))
			{
				suffix = "_OV";
			}

			druckpapiername = "Paper" + suffix;
			return "Printer" + suffix;
		}


		/// <summary>
		/// Builds the PDF path from the component folder and layer, using the current layer if none
		/// is given. Without overwrite the name is adjusted when taken. With overwrite the old file
		/// is deleted, and Stop_1 is returned when deletion fails.
		/// </summary>
		internal static Vorgangssteuerung ZieldateipfadVorbereiten(out string? dateipfad, AbgeleiteterPlan plan, Optional<LageDE> lage, Bool dateiGgfUeberschreiben, string? zielordnerpfad)
		{
			dateipfad = Export.ZieldateipfadImBauteil(".pdf", lage.HasValue ? lage.Value : LagenMgr.Lage(), true, plan, zielordnerpfad);

			if(dateiGgfUeberschreiben == 0)
			{
				SystempfadMgr.DateinameAnpassenWennVorhanden(ref dateipfad);
			}
			else if(!dateipfad.DeleteFile().GgfMelden(false))
			{
				return (Vorgangssteuerung.Stop_1);
			}
			return (Vorgangssteuerung.Los_0);
		}

		/// <summary>
		/// Concatenates all pages of the files, in list order, into a new PDF at the component
		/// path. The input files are not deleted here.
		/// </summary>
		internal static bool PDFdateienZusammenfuehren(List<string> dateipfade, AbgeleiteterPlan plan)
		{
			string dateipfad = Export.ZieldateipfadImBauteil(".pdf", EnumflagAll._0, true, plan);

			if(!dateipfad.DeleteFile().GgfMelden(false))
			{
				return false;
			}

			using(var endausgabe = new PdfDocument(new PdfWriter(dateipfad)))
			{
				foreach(string datei in dateipfade)
				{
					using(var kopie = new PdfDocument(new PdfReader(datei)))
					{
						kopie.CopyPagesTo(1, kopie.GetNumberOfPages(), endausgabe);
					}
				}
			}

			return dateipfad.DateiOeffnen();
		}
		/// <summary>
		/// The additional-reinforcement (NBB) table of the current layer, as drawn in the model, on an
		/// A4 PDF page in the layer's output folder, which is then opened. False when the layer has no
		/// table or the file cannot be written.
		/// </summary>
		internal static bool NBBtabellePDF_Plotten(vdDocument doc)
		{
			string titel = SprachenMgr.Zusatzbewehrung() + " → PDF";
			LageDE lage = LagenMgr.Lage();
			// Layers "none" and "all" have no table. Other layers index the table names at their
			// value minus one, so layer 1 uses entry 0.
			vdInsert? tabelle = lage.IsKeineOrAlle() ? null
				: doc.Blocks.FindName_(LagenMgr.EinzelBewehrungslagenTabellennamenNBB[(int)lage - 1])?.Inserts().FirstOrDefault();
			if(tabelle == null)
			{
				MsgBox.Stop(BamSprache.Uebersetzung(1646, "Objekt nicht gefunden"), titel);
				return false;
			}
			string dateipfad = Export.ZieldateipfadImBauteil(" NBB.pdf", lage, true);
			if(!dateipfad.DeleteFile().GgfMelden(false))
			{
				return false;
			}
			// One A4 page cut to the table insert's bounding box, with orientation taken from its
			// shape.
			vdPrint[] seiten = [Plotbereich(tabelle.BoundingBox, doc, "*.pdf", new Beschreibungssatz<Papierformat>(Papierformat.A4, null), Papierformat.A4.VdrawPrintPdfPaperFormat())];
			bool erfolg;
			using(var renderFormat = new PdfRender(false, true))
			{
				erfolg = PrinterRender.ExportMultiPagePDF(renderFormat, doc, seiten, dateipfad);
			}
			seiten.DisposeItems();
			return erfolg && dateipfad.DateiOeffnen();
		}

		/// <summary>
		/// //mit PDF // 2019-09
		/// </summary>
		/// <returns></returns>
		internal static bool PDFmitDateiauswahlAusgeben(vdPrint[] printWindows, vdDocument doc, bool dateioeffnen = true)
		{
			StempeldatumKontrollieren();
			string? filepath = WinExplorer.BenutzerDateispeicherpfadauswahl("PDF (*.pdf)|*.pdf", BamSprache.Uebersetzung(987, "Speichern"), "");
			bool erfolg = false;
			using(var renderFormat = new PdfRender(false, true))
			{
				erfolg = PrinterRender.ExportMultiPagePDF(renderFormat, doc, printWindows, filepath);
			}
			// Disposes the caller's page objects, so the array cannot be used after this call.
			printWindows.DisposeItems();

			return erfolg && (!dateioeffnen || filepath.DateiOeffnen());
		}
		#endregion


	}
}
