/*
 * Draws IFC import data into the current vdDocument and styles the application's tool strips.
 * IfcDatenZeichnen is the entry point. It first checks that the current component's BewQuelle
 * marks IFC. It then picks a drawing routine by Gl.AktuelleBamlayerphase: grid axes with label
 * bubbles, component outlines with their openings, or reinforcement bar groups. All routines read
 * the shared Gl.IfcDaten and index its Bewehrungen by the LageDE value cast to int. The nested
 * renderer rounds dropdown regions and borders by a TernaryNumSys level and paints checked toggle
 * buttons black.
 */
using ZalreTix;
using Melmeren;
using Microsoft.CodeAnalysis;
using SharedVDraw;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MiviTro.Generics;
using MiviTro.Geometry;
using MiviTro.Professional.Actions.TrackModeActionObject;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Serialize;
using RebarGroup;
using ToolStripMenuItem = System.Windows.Forms.ToolStripMenuItem;

namespace ZalbeVel
{
	public sealed partial class ParentMDI : GenericForm
	{

		/// <summary>
		/// Light green, RGB 128/255/128.
		/// </summary>
		public static Color TastenfunktionAktivstatusFarbe { get; } = Color.FromArgb(128, 255, 128);

		/// <summary>
		/// A new renderer is always installed. The walk over nested items runs only for a rounding
		/// level above Null, so passing Null gives the plain professional look with no recursion.
		/// </summary>
		internal static void ToolstripRendererZuweisen(ToolStrip ts, TernaryNumSys setzeAbrunder = TernaryNumSys.Eins)
		{
			ts.Renderer = new ToolstripRenderer(setzeAbrunder);
			if (setzeAbrunder <= TernaryNumSys.Null) { return; }
			UntereintraegeDurchlaufen(ts.Items);
		}

		/// <summary>
		/// Recurses depth-first into every item that owns dropdown items. A ToolStripMenuItem is
		/// handled by the first branch and skips the second through continue; other
		/// ToolStripDropDownItem types reach the second branch.
		/// </summary>
		internal static void UntereintraegeDurchlaufen(ToolStripItemCollection toolstripItems)
		{
			foreach (ToolStripItem item in toolstripItems)
			{
				if (item is ToolStripMenuItem menuItem && menuItem.HasDropDownItems)
				{
					if (menuItem.HasDropDownItems)
					{
						UntereintraegeDurchlaufen(menuItem.DropDown.Items);
					}
					continue;
				}

				if (item is ToolStripDropDownItem dropDownItem && dropDownItem.HasDropDownItems)
				{
					if (dropDownItem.HasDropDownItems)
					{
						UntereintraegeDurchlaufen(dropDownItem.DropDown.Items);
					}
				}
			}
		}

		/// <summary>
		/// Looks in the application folder for a language-specific resource file named from
		/// PreSettings.Language. If that file does not exist, it falls back to the generic
		/// vdres.txt, then installs the result as the global dictionary.
		/// </summary>
		internal static void VdWoerterbuchLaden()
		{
			ReadOnlySpan<char> anwendungsordner = Program.Anwendungsordnerpfad.AsSpan();
			string sprachdatei = SystempfadMgr.Combine(anwendungsordner, $"vdres{PreSettings.Language}.txt".AsSpan());
			GlobalizedDictionary.Dictionary = new GlobalizedDictionary(File.Exists(sprachdatei) ? sprachdatei : SystempfadMgr.Combine(anwendungsordner, "vdres.txt".AsSpan()));
		}

		private class ToolstripRenderer: ToolStripProfessionalRenderer
		{

			/// <summary>
			/// Rounding level: Null keeps the default border drawing, any higher level clips
			/// dropdowns to a rounded region, and Zwei also draws a rounded border one unit wide.
			/// </summary>
			public readonly TernaryNumSys AbgerundetesDropdownHintergrundBisRand;

			public ToolstripRenderer(TernaryNumSys umfeldabrundungsstufe = TernaryNumSys.Null)
			{
				this.AbgerundetesDropdownHintergrundBisRand = umfeldabrundungsstufe;
			}

			protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
			{
                if (e.ToolStrip is ToolStripDropDown dropDownStreifen && this.AbgerundetesDropdownHintergrundBisRand > TernaryNumSys.Null)
				{
					// The region is built only on the first border paint where none exists yet, so
					// later repaints reuse it.
					if (dropDownStreifen.Region is null)
                    {
						ParentMDI.ToolstripDropdownRegionsabrunder(dropDownStreifen, EventArgs.Empty);
                    }
					if (this.AbgerundetesDropdownHintergrundBisRand == TernaryNumSys.Zwei)
					{
						ParentMDI.ToolstripDropdownRandabrunder(dropDownStreifen, e.Graphics, 1);
					}
				}
				else { base.OnRenderToolStripBorder(e); }
            }

			protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
			{
				// Only toggle buttons (CheckOnClick) in their checked state get a solid black fill
				// over the whole item, from the item's own origin. Every other button keeps the
				// base background.
				if (e.Item is ToolStripButton butt && butt.CheckOnClick && butt.Checked)
				{
					e.Graphics.FillRectangle(Brushes.Black, new Rectangle(Point.Empty, e.Item.Size));
				}
				else { base.OnRenderButtonBackground(e); }
			}

		}

		internal static void IfcDatenZeichnen()
		{
			// Only components whose reinforcement source is IFC may be drawn; otherwise the user
			// is told and nothing changes.
			if (!Enum_.IsIFC(Gl.AktuellesBauteil.BewQuelle))
			{
				MsgBox.Inform("IFC not active", SprachenMgr.IFCladen);
				return;
			}

			var vondiesererLage = LagenMgr.Lage();
			// The layer enum value doubles as the index into Gl.IfcDaten.Bewehrungen.
			int j = (int)vondiesererLage;

			vdDocument document = Gl.Doc();

			// Dispatches by current layer phase; a phase not listed here draws nothing.
			if (Gl.AktuelleBamlayerphase == Bamlayerkenner.Prep)
			{
				IfcRasterZeichnen(document);
			}
			else if (Gl.AktuelleBamlayerphase == Bamlayerkenner.Grundriss)
			{
				IfcBauteilumrisseZeichnen(document);
			}
			else if (Gl.AktuelleBamlayerphase == Bamlayerkenner.BewF)
			{
				// In the BewF phase this method only checks that bar families exist for the layer;
				// the drawing itself is delegated to CmdFuncsMgr.
				if (Gl.IfcDaten.Bewehrungen[j].Eisen.Stabfamilien.IsNullOrEmpty())
				{
					MsgBox.Inform(SprachenMgr.IFCDatenDieserLageIsLeer(), SprachenMgr.IFCladen);
				}
				else
				{
					CmdFuncsMgr.BewFUmrGenerieren(document);
				}
			}
			else if (Gl.AktuelleBamlayerphase == Bamlayerkenner.Manual)
			{
				IfcBewehrungZeichnen(vondiesererLage, document);
			}
		}

		internal static void IfcRasterZeichnen(vdDocument doc)
		{
			if (Gl.IfcDaten.Raster.IsNullOrEmpty())
			{
				MsgBox.Inform(BamSprache.Uebersetzung(748, "Raster") + " → " + SprachenMgr.ObjektNichtGefunden(), SprachenMgr.IFCladen);

				return;
			}

			// In imperial documents the label height of 8 layout units is divided by the
			// inch-to-millimetre factor before it is converted to model size; metric documents
			// keep factor 1.
			double inchumrechungsfaktor = !doc.IsInImperialUnits() ? 1 : 1/Einheiten.FactorInToMm;
			double textzeichenhoehe = Planlayout.LayoutmaszToModellmasz(8*inchumrechungsfaktor, 50d);

			foreach (var rasterlinieAchs in Gl.IfcDaten.Raster)
			{
				vdLine rastralinie = ObnoRio_.TOvdLine(rasterlinieAchs.Kenner, doc);
				doc.AddEntity(rastralinie);

				bool quellschriftleserechts;
				Vektor textrichtEV;

				rastralinie.Vector(true);

				// Pairs the single label height with the count that Anzahl() returns for the axis
				// description.
				Mengenkomponente<double,Int32> vorkommenvielfach = new(textzeichenhoehe,rasterlinieAchs.Beschreibung.Anzahl());

				// One rotation is computed per axis and shared by both labels, so both read the
				// same way.
				double textdrehung = LesbareTextdrehung(rasterlinieAchs.Kenner, out quellschriftleserechts, out textrichtEV);

				// Each axis gets a label at both of its end nodes.
				RastertextEinfuegen(doc,in rasterlinieAchs,BinaryNumSys.Default_1,vorkommenvielfach,textdrehung);
				RastertextEinfuegen(doc,in rasterlinieAchs,BinaryNumSys.Primaer_2 ,vorkommenvielfach,textdrehung);
			}

			// Redraws once after all axes rather than once per axis.
			doc.Redraw(true);
		}

		internal static double LesbareTextdrehung(in Linie linie, out bool schreibrichtungUmgekehrt, out Vektor textrichtEV)
		{
			Vektor hilfsvektor = default;
			// The helper vector output is discarded. Only the readable unit direction and the
			// reversed-writing flag are kept, and the angle of that direction becomes the text
			// rotation.
			textrichtEV = Textlayoutmgr.AnsatzQuadranteingangsvorschubInIInIV.LesbareRichtungEV(in linie.P0, in linie.P1, out hilfsvektor, out schreibrichtungUmgekehrt);
			return ObnoRioExts.Angle2DDirection(textrichtEV);
		}

		internal static MiviTro.Professional.vdFigures.vdText RastertextEinfuegen(vdDocument doc,in Beschreibungssatz<Linie> achse,BinaryNumSys einfuegeknoten,Mengenkomponente<double,Int32> zeichenfolgengroesse,double textdrehwinkel)
		{

			// Creates the label at the chosen end node using the single height from the size pair,
			// then measures its oriented bounding rectangle.
			vdText raster = doc.CommandActionCmdText(achse.Beschreibung,achse.Kenner[einfuegeknoten].TOgPoint(),zeichenfolgengroesse.Einzel,textdrehwinkel);
			OrientRechteck szkPlan_TextRechteck = raster.OrientBegrenzungsrahmen();
			// When a shift is needed, the label moves along the normalised axis direction by
			// exactly the text width, signed by Enum_.NonzeroSign of the end node. The rectangle
			// is then measured again so the bubble follows the moved text.
			if (TextrahmenVersetzenNoetig(achse,einfuegeknoten,in szkPlan_TextRechteck))
			{
				Punkt compro = raster.InsertionPoint.ToPunkt();
				compro = compro.NaechsterInEinheitsrichtung(achse.Kenner.ToVektor().Normiert(),Enum_.NonzeroSign(einfuegeknoten)*szkPlan_TextRechteck.Breite);
				ObnoRio_.Neusetzen(raster.InsertionPoint,compro);
				raster.Update();
				szkPlan_TextRechteck = raster.OrientBegrenzungsrahmen();
			}
			// The bubble is the rectangle's circumscribed circle enlarged by factor 1.1, so its
			// ring stays 10 percent clear of the text corners.
			doc.AddEntity(ObnoRio_.ToArc(szkPlan_TextRechteck.Umkreis(new Faktor<double>(1.1)),doc));
			return raster;
		}

		 internal static bool TextrahmenVersetzenNoetig(in Beschreibungssatz<Linie> achse,BinaryNumSys bezugsknoten,in OrientRechteck textrahmen)
		{
			// Taken by reference so the node is not copied; the opposite end is reached through
			// Enum_.Flipped.
			ref Punkt raiblintstell = ref achse.Kenner[bezugsknoten];
			Punkt textmitte = textrahmen.Mittelpunkt();

			// Measures the angle at the reference node between the text centre and the opposite
			// end node. ComparesTo then checks it against a right angle (π/2) with a tolerance of
			// 1E-6, and the result decides whether RastertextEinfuegen moves the label.
			return ErweiterungenBCL.ComparesTo(Winkel.Messen(ref raiblintstell,ref textmitte,ref achse.Kenner[Enum_.Flipped(bezugsknoten)],Extremum.MinimumErste),Math.PI/2,Vorzeichen.Negativ,new TasksunguenstigeToleranz<double>(1E-6));
		}


		internal static void IfcBauteilumrisseZeichnen(vdDocument doc)
		{
			// A null data object or an empty component list aborts before anything is erased.
			if (Gl.IfcDaten is null || Gl.IfcDaten.Bauteile.IsNullOrEmpty())
			{
				MessageBox.Show(SprachenMgr.IFCDatenDieserLageIsLeer());
				return;
			}

			// Lösche Grundriss-Konturen
			vdSelection firstEntity_Selection = doc.GetContours(Bamlayerkenner.Grundriss,Melmeren.LageDE.O,false,"vdPolyline");

			// Existing polyline contours on the Grundriss layer are erased first, so repeated
			// imports do not stack outlines.
			doc.CommandAction.CmdErase(firstEntity_Selection);
			foreach (Bauteilkoerper bauteilkoerper in Gl.IfcDaten.Bauteile)
			{
				// Außenring
				vdPolyline outer_vd_shape = new();
				outer_vd_shape.VertexList.AddRange(ObnoRioExts.TogPoints(bauteilkoerper.Aussenumriss.Knoten));
				// An outline whose last node differs from its first gets the first node appended.
				// For example, a square given as 4 nodes becomes 5 vertices; without this the
				// closing edge would be missing.
				if (!bauteilkoerper.Aussenumriss.Knoten.First().Equals(bauteilkoerper.Aussenumriss.Knoten.Last()))
				{
					// VertexList automatisch schließen, sonst fehlt eine Kante
					outer_vd_shape.VertexList.Add(bauteilkoerper.Aussenumriss.Knoten.First().TOgPoint());
				}

				doc.AddEntity(outer_vd_shape);
				// Redraws after each outer outline is added.
				doc.Redraw(true);

				// Aussparungen
				List<Polygon> polyRaender = new List<Polygon>(bauteilkoerper.Durchbrueche);
				List<Aussparung> inlayedPolyZwingen = bauteilkoerper.Aussparungen;
				if (inlayedPolyZwingen != null && inlayedPolyZwingen.Count > 0)
				{
					foreach (Melmeren.Polygon polyAbzug in inlayedPolyZwingen)
					{
						polyRaender.Add(polyAbzug);
					}
				}

				if (polyRaender.Count > 0)
				{
					foreach (Melmeren.Polygon poly in polyRaender)
					{
						var shape = new vdPolyline();
						shape.VertexList.AddRange(ObnoRioExts.TogPoints(poly.Knoten));

						// An open hole outline is closed by repeating its first vertex, including
						// that vertex's bulge; GeschlossenseinSichergestellt is then applied to
						// the shape.
						if (!poly.Knoten[0].Equals(poly.Knoten.Last()))
						{
							shape.VertexList.Add(((gPoint)shape.VertexList[0]).x,((gPoint)shape.VertexList[0]).y,((gPoint)shape.VertexList[0]).z,
								shape.VertexList[0].Bulge);

							// VertexList automatisch schließen, sonst fehlt eine Kante
							shape.GeschlossenseinSichergestellt();
						}

						doc.AddEntity(shape);
					}
				}
			}

			// The selection is disposed only after all new outlines have been added.
			firstEntity_Selection?.Dispose();
			doc.Redraw(true);
		}



		internal static void IfcBewehrungZeichnen(LageDE lage,vdDocument doc)
		{
			string tsInfoname = SprachenMgr.IFCladen;
			int j = (int)lage;

            // Asks whether this slab side's layers should be swapped. The extra checkbox answer,
            // returned in kommulierenIst, says whether bar grouping should be optimised.
            DialogResult ds = Meldungsbox.Ask(BamSprache.Uebersetzung(456,"Bewehrungslagen dieser Plattenseite tauschen?"),tsInfoname," + "+BamSprache.Uebersetzung(1789,"Stabgruppierung optimieren")+"?",out bool kommulierenIst);
			// Lage wird getauscht verwendet
			if (ds == DialogResult.Cancel) { return; }
			// Cancel aborts. Yes reads the data of the transverse layer given by
			// BamLage.QuerRichtung, and No reads the layer itself.
			int lageImBauteil = ds == DialogResult.Yes ? BamLage.QuerRichtung(j) : j;

			if (Gl.IfcDaten.Bewehrungen == null || Gl.IfcDaten.Bewehrungen[lageImBauteil] == null)
			{
				MsgBox.Inform(SprachenMgr.IFCDatenDieserLageIsLeer(),tsInfoname);
				return;
			}

			if (Gl.IfcDaten.Bewehrungen[lageImBauteil].Eisen is null || Gl.IfcDaten.Bewehrungen[lageImBauteil].Eisen.Stabgruppen.Count == 0)
			{
				MessageBox.Show(SprachenMgr.IFCDatenDieserLageIsLeer());
				return;
			}

			// Offers to delete the existing reinforcement of this layer; the default button is No,
			// so pressing Enter keeps it.
			if (MsgBox.Ask(SprachenMgr.AktuellerStand + ": " + BamSprache.Uebersetzung(1325,"Bewehrung komplett löschen"),tsInfoname,4,MessageBoxButtons.YesNo,MessageBoxDefaultButton.Button2,MessageBoxIcon.Question,null) == DialogResult.Yes)
			{
				LayerMgr.LoescheBewehrungsobjekte(lage,doc);
			}

			Optional<VdConstLineWeight> lineweight_n = Gl.AktuellesBauteil.Stablinienstaerke();


			using (new WaitCursor())
			{
				List<BamStabgruppe> stabgruppen = Gl.IfcDaten.Bewehrungen[lageImBauteil].Eisen.Stabgruppen;
				// Combining works on a clone, so the stored IFC bar groups stay unchanged for
				// later calls.
				if (kommulierenIst)
				{
					stabgruppen = Melmeren.CollectionExts.Clone(stabgruppen);
					BamStabgruppe_.EinStabVorkommenKombinieren(stabgruppen);
				}

				// The target layer uses the original index j, not the possibly swapped data index,
				// so swapped data is drawn into the current layer.
				vdLayer bewLayer_ = LayerMgr.Get(Bamlayerkenner.BarGroupsA,(LageDE)j);
				foreach (BamStabgruppe sg in stabgruppen)
				{
					// Each group is placed with the orientation matrix of its trapezoid shape.
					Stabgruppe.Create(doc,sg,bewLayer_,lineweight_n,0,((Trapez)sg).Orientierungsmatrix().ToMatrix(),"",TernaryNumSys.Null);
				}
				bewLayer_.Dispose();
				
			}

			// Reinforcement objects are refreshed after the wait cursor has been released.
			CmdFuncsMgr.UpdateBewehrungsobjekte(doc);
		}
	}
}
