/*
 * Menu and toolbar handlers of the main MDI window; most forward to the active drawing document's
 * command actions or to manager, import and export helpers. The interactive handlers follow one
 * pattern: prompt the user, run a selection, check it, apply a geometric operation, add the
 * resulting polylines to the active layout's entities and redraw. The hole-merging and splitting
 * handlers share a pipeline: an outer outline and its holes go with the layer index from
 * LagenMgr.Lage() into BamPlattenzerlegung.AnSchlitzGeteilteUnikursalen, and each returned point
 * list becomes a polyline. Long exports show the busy window around the work and then report the
 * result. Gl.LoadIFC_Clicked is set only around drawing IFC data.
 */
#pragma warning disable CS0612, CS0618

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using Melmeren;
using ZalreTix;
using BamIfc;
using BamRED;
using SollaVik;
using OneOf.Types;
using SharedVDraw;
using MiviTro.Professional.Constants;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace ZalbeVel
{

    public sealed partial class ParentMDI : GenericForm
    {
        #region [Ehemalige Designer Code]
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected  override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose call; base.Dispose runs
            // on both paths.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion
        private void button4_Click(object sender, EventArgs e)
        {
            // The bool result of the local function is ignored; every path in it returns true.
            LochZuAussenumrissIntegrieren(Gl.Doc());

            #region bool LochZuAussenumrissIntegrieren(vdDocument doc)
            // Merges the selected hole polylines into a chosen outer outline: each hole is closed
            // and turned into a polygon, the outline and holes are split along slits into
            // single-path areas, and the new closed polylines replace the outline and the
            // selection. Cancelling also returns true.
            bool LochZuAussenumrissIntegrieren(vdDocument doc)
            {
                var caption = Melmeren.BamSprache.Uebersetzung(15, "Löecher eliminieren");
                var ZielObjekt = Melmeren.BamSprache.Uebersetzung(1242, "Wählen Sie die Polylinie:");

                // The prompt joins the translated hole label with the polyline request.
                var poliSelection = doc.SelektPolylinen(Melmeren.BamSprache.Uebersetzung(205, "Loch") + " → " + ZielObjekt);
                // A null or empty selection ends with a notice, and nothing in the drawing
                // changes.
                if (poliSelection.IsNullOrEmpty())
                {
                    MsgBox.Inform(SprachenMgr.KeinObjektAusgewaehlt(), caption);
                    return true;
                }

                // The pick is either a polyline (T0) or another figure (T1) converted with
                // AsPolyline. A null or None value, or a conversion giving null, cancels with the
                // same notice as an empty selection.
                if (doc.GetBenutzerPolygonzug(SprachenMgr.Objektname_Pfeil_WaehlenSieDasObjekt(Melmeren.BamSprache.Uebersetzung(746, "Außenumriss")))
                    is not { Value: not null and not None } sel
                    || 
                    ( sel.IsT0
                      ? sel.AsT0
                      : sel.AsT1?.AsPolyline()
                    ) is not { } aussenumriss
                    )
                {
                    MsgBox.Inform(SprachenMgr.KeinObjektAusgewaehlt(), caption);
                    return true;
                };
                // Sized to the selection, since at most every selected polyline becomes a hole.
                var normalloecher = new List<Polygon>(poliSelection.Count);
                var aussenumriss2 = aussenumriss.ToBewehrungsfeld();
                var sll = (int)LagenMgr.Lage();
                // Fixed to true, so zerlegungsorient comes from ToBool(false), and the splitter is
                // called with the section-layer flag set.
                var ZeichnungInSchnittlage = true;
                var zerlegungsorient = Logikstatus_.ToBool(!ZeichnungInSchnittlage);

                foreach (vdPolyline pl in poliSelection)
                {
                    // The outline may be part of the hole selection too; the reference comparison
                    // keeps it out of the hole list.
                    if (pl != aussenumriss)
                    {
                        // Runs before ToPolygon, so the polygon is built from the adjusted
                        // polyline.
                        pl.GeschlossenseinSichergestellt();
                        var polygon = pl.ToPolygon();
                        polygon.SetZerlegungsorient(zerlegungsorient, true);
                        normalloecher.Add(polygon);
                    }
                }

                // Returns one point list per resulting area. Each becomes its own closed polyline
                // below.
                var neueEinzelFlächen = BamPlattenzerlegung.AnSchlitzGeteilteUnikursalen(sll, aussenumriss2, normalloecher, ZeichnungInSchnittlage);


                // With zero areas nothing is added or deleted and no success message appears, but
                // the selection is still disposed.
                if (neueEinzelFlächen.Count > 0)
                {
                    foreach (var punkteliste in neueEinzelFlächen)
                    {
                        var pl = punkteliste.ToPolyline(doc, VdConstPlineFlag.PlFlagCLOSE);
                        doc.ActiveLayOut.Entities.Add(pl);
                    }
                    // The originals are marked deleted only after every new polyline has been
                    // added.
                    aussenumriss.Deleted = true;
                    poliSelection.SetDeleted(true, Bool._false);
                    doc.Redraw(true);


                    MsgBox.Inform(SprachenMgr.VorgangErfolgreichAbgeschlossen, caption);
                }
                poliSelection.Dispose();
                return true;
            }
            #endregion
        }

        /// <summary>
        /// Takes the first reinforcement outline of the current layer, so at least one outline must
        /// exist for that layer. It splits the outline at slits, then each area at cusps, then each
        /// piece into monotone polygons, and draws every monotone polygon as a polyline.
        /// </summary>
        private void butnTestPDF_Click(object sender, EventArgs e)
        {
            var lage = LagenMgr.Lage();
            var bew = BamGlo.Bauteil.Bewehrungsumrisse[(int)lage][0];
            // The orientation flag is reset and every edge is forced to a line before splitting,
            // so the splitter receives only straight edges.
            bew.SetZerlegungsorient(Bool._false);
            bew.Aussenumriss.JedeKanteAlsLinieErzwingen();
            var einzelflächen = BamPlattenzerlegung.AnSchlitzGeteilteUnikursalen((int)lage, bew.Aussenumriss, bew.Normalloecher, true);
            bool imUhrzeigersinn = false;
            List<Polygon> entschärfteEinzelflächen = [];
            List<Polygon> monotoneFlächen = [];
            List<Polygon> cuspsGeteilteFlächen = [];
            List<Polygon> gelbeFlächen = [];
            foreach (var punkte in einzelflächen)
            {
                // Both lists are recreated per area. cuspsGeteilteFlächen then holds only this
                // area's pieces when it is appended, and each call's yellow areas are dropped.
                cuspsGeteilteFlächen = [];
                gelbeFlächen = [];
                BamTeppich_.AnCuspsTeilen(new(punkte), imUhrzeigersinn, ref cuspsGeteilteFlächen, ref gelbeFlächen);
                entschärfteEinzelflächen.AddRange(cuspsGeteilteFlächen);
            }
            // Reset once, so during the monotone step the yellow list grows across all pieces,
            // like monotoneFlächen.
            gelbeFlächen = [];
            foreach (var teil in entschärfteEinzelflächen)
            {
                BamPlattenzerlegung.MonotonePolysFertigen(teil, ref gelbeFlächen, ref monotoneFlächen, imUhrzeigersinn, (int)lage);
            }
            var doc = Gl.Doc();
            foreach (var item in monotoneFlächen)
            {
                // The polylines are built from the node points without a close flag.
                doc.ActiveLayOut.Entities.Add(new vdPolyline(doc, item.Knoten.TogPoints()));
            }
            doc.Redraw(true);
        }

        private void button1_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Sets the target splice for the component and rotates the layer's first outline with its
        /// axis matrix w. It then cuts the outline along the layer's first splice (main direction
        /// X, parameter 500), rotates each part back with the inverse of w and adds it as a closed
        /// polyline. Exceptions are reported, and parts added before a failure stay in the drawing.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            var lage = LagenMgr.Lage();
            var bl = (int)lage;
            var doc = Gl.Doc();

            try
            {
                var bauteil = BamGlo.Bauteil;
                ObnoRio_.SetzeSollstoss(bauteil, doc, lage);

                var bew = bauteil.Bewehrungsumrisse[bl][0];
                var w = bew.Aussenumriss.AchsenMatrixGKSzuLSKS(bl);
                // The pivot is passed by ref and starts as the default point.
                var drehpunkt = default(Punkt3D);
                bew.DrehenUm(ref w, ref drehpunkt);
                var stoss = bauteil.Stoesse[bl][0];

                stoss.SetzeInklination_Buffer();

                // The splice path and its overlap pointer are transformed against the same outline
                // before cutting, so they match the already rotated outline.
                Sollstoss.GKSzuLSKS(stoss.Stossstreckenzug, ref stoss.UebergreifungszeigerImGUZS, bew.Aussenumriss, bl);


                var teile = stoss.Teile(new BamBewehrungsfeldfamilie(bew.Aussenumriss) { Normalloecher = bew.Normalloecher }, Hauptrichtung.X, bl, 500);
                // The inverse matrix undoes the rotation by w on each part.
                var w2 = w.Kehrmatrix();
                foreach (var teil in teile)
                {
                    var polygon = teil.Umriss;
                    // Reset for every part because DrehenUm takes the pivot by ref.
                    drehpunkt = default;
                    polygon.DrehenUm(ref w2, ref drehpunkt);
                    var poly = teil.Umriss.ToPolyline(doc, VdConstPlineFlag.PlFlagCLOSE);
                    doc.ActiveLayOut.Entities.Add(poly);

                }
            }
            catch (Exception ex)
            {
                MsgBox.GgfMelden(ex);
            }
        }



        private void button2_Click(object sender, EventArgs e)
        {
        }

        private void xsiEinWeg_Click(object sender, EventArgs e)
        {
        }



        /// <summary>
        /// Lets the user select figures, then reads the previous selection set and sorts it into
        /// polylines and circles; all other figure types are dropped. If no selection set exists, a
        /// message appears and both lists come back empty.
        /// </summary>
        internal static System.Collections.Generic.List<vdPolyline> PolylineSelection(vdDocument doc, out List<vdCircle> kreisList)
        {
            doc.Prompt(SprachenMgr.WaehlenSieDieObjekte);
            doc.CommandAction.CmdSelect("USER");
            doc.Prompt(null);
            // The select command leaves its result in this named set; using disposes it when the
            // method returns.
            using var selection = doc.Selections.FindName("VDRAW_PREVIOUS_SELSET");
            List<vdPolyline> polyList = [];
            kreisList = [];
            if (selection is null)
            {
                MessageBox.Show(Melmeren.BamSprache.Uebersetzung(1521, "Kein Objekt ausgewählt"));
                return polyList;
            }
            if (selection.Count > 0)
                foreach (vdFigure fig in selection)
                {
                    if (fig is vdPolyline pl)
                    {
                        polyList.Add(pl);
                    }
                    else if (fig is vdCircle kreis)
                    {
                        kreisList.Add(kreis);
                    }
                }
            // Capacities are trimmed to the counts, so the returned lists hold no spare slots.
            kreisList.Capacity = kreisList.Count;
            polyList.Capacity = polyList.Count;
            return polyList;
        }

        /// <summary>
        /// Replaces every closed polyline that has vertices with a circle centred at pl.Mitte().
        /// Its diameter is the X extent length, so a length of 10 gives radius 5. Pen color and
        /// layer are copied, and the polyline is marked deleted. With user true, the passed
        /// collection is replaced by a fresh selection.
        /// </summary>
        internal static void PolygonInKreisUmwandeln(vdEntities polygone, bool user = true)
        {
            var doc = Gl.Doc();
            if (user) polygone = doc.EntitysSelection();

            if (polygone.IsNullOrEmpty()) return;
            // The same list is passed to AusdehnungInX for every polyline.
            var kreisParameter = new List<double>();


            foreach (vdFigure obj in polygone)
            {
                if (obj is vdPolyline pl && pl.VertexList.Count > 0 && pl.HatGeschlosseneEndenflag())
                {
                    var kreis = new vdCircle(doc, pl.Mitte(),
                        AusdehnungInX(pl, kreisParameter).Laenge() / 2) { PenColor = obj.PenColor, Layer = obj.Layer };
                    doc.ActiveLayOut.Entities.Add(kreis);
                    pl.Deleted = true;
                }
            }
            // The success message appears even when no polyline qualified.
            MsgBox.Inform(SprachenMgr.VorgangErfolgreichAbgeschlossen, Melmeren.BamSprache.Uebersetzung(1655, "Polygon in Kreis umwandeln"));
        }




        /// <summary>
        /// Each dimension command gets "USER" for its inputs, so the points are taken
        /// interactively.
        /// </summary>
        private void DimAngle_Click(object sender, EventArgs e) => Gl.VD.VDctrl.ActiveDocument.CommandAction.CmdDim(VdConstDimType.dim_Angular3P, "USER", "USER", 0);
        private void DimArc_Click(object sender, EventArgs e) => Gl.VD.VDctrl.ActiveDocument.CommandAction.CmdDimArc("USER", "USER", "USER");
        private void DimDiameter_Click(object sender, EventArgs e) => Gl.VD.VDctrl.ActiveDocument.CommandAction.CmdDim(VdConstDimType.dim_Diameter, "USER", "USER", 0);
        /// <summary>
        /// Only the polyline dimension is wrapped; its errors are reported with an auto-dimension
        /// caption.
        /// </summary>
        private void DimAuto_Click(object sender, EventArgs e)
        {
            try
            {
                Gl.VD.VDctrl.ActiveDocument.CommandAction.CmdDimPolyline("USER", "USER");
            }
            catch (Exception ex)
            {
                MsgBox.GgfMelden(ex, "Auto. " + Melmeren.BamSprache.Uebersetzung(1876, "Maßlinen"));
            }
        }

        private void DimRadius_Click(object sender, EventArgs e) => Gl.VD.VDctrl.ActiveDocument.CommandAction.CmdDim(VdConstDimType.dim_Radial, "USER", "USER", 0);



        private void Cad_join_Click(object sender, EventArgs e) => Gl.VD.VDctrl.ActiveDocument.CommandAction.CmdJoin("USER");

        private void Aufteilen_Click(object sender, EventArgs e) => Gl.VD.VDctrl.ActiveDocument.CommandAction.CmdDivide("USER", "USER");

        /// <summary>
        /// Posted as a named command to the command manager rather than called directly.
        /// </summary>
        private void tsBtnPolyIntegrieren_Click(object sender, EventArgs e) => CmdFuncsMgr.PostExecute("mergeHole");



        /// <summary>
        /// Reports the winding of the first figure in the last selection. Cancelled selections and
        /// non-polylines each end with their own message.
        /// </summary>
        public static void DrehsinnZeigen()
        {
            var doc = Gl.VD.VDctrl.ActiveDocument;
            doc.Prompt("Polygon:");
            var s = doc.CommandAction.CmdSelect("USER");
            doc.Prompt(null);
            if (!s)
            {
                MessageBox.Show(Melmeren.BamSprache.Uebersetzung(1521, "Kein Objekt ausgewählt"));
                return;
            }

            // Only the first figure of the last selection is looked at.
            var pl = doc.Selections.Last[0] as vdPolyline;
            if (pl is null)
            {
                MessageBox.Show("Polygon = null");
                return;
            }

            if (pl.IsClockwise())
                MessageBox.Show(Melmeren.BamSprache.Uebersetzung(1564, "Polygon im Uhrzeigersinn."));
            else
                MessageBox.Show(Melmeren.BamSprache.Uebersetzung(1565, "Polygon im Gegenuhrzeigersinn."));
        }

        private void tsBtnFilter_Click(object sender, EventArgs e) => new FilterDlg().Show();



        private void ClearBlock_Click(object sender, EventArgs e) => Gl.VD.VDctrl.ActiveDocument.ForceDeleteBlock();

        private void BlockErstellen_Click(object sender, EventArgs e) => Gl.VD.VDctrl.ActiveDocument.CommandAction.CmdMakeBlock("USER", "USER", "USER");

        /// <summary>
        /// Keeps the XProperties of layer 0 across a block insert. They are snapshotted before the
        /// dialog, and missing ones are re-added only if the dialog succeeded and the entity count
        /// changed.
        /// </summary>
        private void InsertBlock_Click(object sender, EventArgs e)
        {
            var doc = Gl.Doc();
            var anzahl = doc.Entitaetenanzahl();
            // Copied into a list first, so later changes to the layer do not alter the snapshot;
            // without layer 0 it is empty.
            var xprop = (doc.Layer_0()?.XProperties.ToList()).AsSpan();
            var ergebnis = doc.CommandAction.CmdInsertBlockDialog();
            if (!ergebnis || doc.Entitaetenanzahl() == anzahl) return;
            doc.Layer_0()!.XProperties.AddFallsnichtvorhanden(xprop);
        }




        private void SendToFront_Click(object sender, EventArgs e) => Gl.VD.VDctrl.ActiveDocument.ZeichnungsreihenfolgeNachVorne();



        private void SentToBack_Click(object sender, EventArgs e) => Gl.VD.VDctrl.ActiveDocument.ZeichnungsreihenfolgeNachHinten();



        private void Extra_DropDownOpening(object sender, EventArgs e)
        {
            // Model area 0 leaves every item's enabled state as it is.
            if (Gl.AktuelleBamlayerphase.Modellbereich == 0) return; //immer anzeigen

            int DB = (int)Gl.AktuelleBamlayerphase.Modellbereich;
            // Each drop-down item must be a ToolStripMenuItem with a non-null Tag; the tag string
            // picks whether the item is enabled for the model area.
            foreach (ToolStripMenuItem Extraknopf in Extra.DropDownItems)
            {
                Extraknopf.Enabled = VDrawModellbereich.FunktionsschaltflaecheEinzublenden(DB, Extraknopf.Tag.ToString());
            }
        }


        private void NBBtabellePDFexport_Click(object sender, EventArgs e) => PlotMgr.NBBtabellePDF_Plotten(Gl.Doc());



        /// <summary>
        /// Reverses the vertex order of the first selected polyline, with the same selection checks
        /// and messages as DrehsinnZeigen.
        /// </summary>
        internal static void PolyReverse()
        {
            var doc = Gl.VD.VDctrl.ActiveDocument;
            doc.Prompt("Polygon >> " + SprachenMgr.WaehlenSieDasObjekt);
            var s = doc.CommandAction.CmdSelect("USER");
            doc.Prompt(null);
            if (!s)
            {
                MessageBox.Show("Polygon: " + Melmeren.BamSprache.Uebersetzung(1521, "Kein Objekt ausgewählt"));
                return;
            }

            var pl = doc.Selections.Last[0] as vdPolyline;
            if (pl is null)
            {
                MessageBox.Show("Polygon = null");
                return;
            }

            pl.Reverse();
        }

        private void BewPdfZusammenstellen_Click(object sender, EventArgs e) => PlotMgr.DefaultPDFseitenZusammenstellen();



        /// <summary>
        /// Closes the drop-down only while the mouse flag is set, then clears the flag.
        /// </summary>
        internal void ExtraClosing()
        {
            if (MouseInExtra)
            {
                Extra.DropDown.Close();
                MouseInExtra = false;
            }
        }

        private void exportShapes_Click(object sender, EventArgs e)
        {
            Export.PolyLinien();
        }

        private void importShapes_Click(object sender, EventArgs e)
        {
            Import.PolyLinien();
        }

        private void polyDrehsinn_Click(object sender, EventArgs e)
        {
            DrehsinnZeigen();
        }

        private void noDimUpdate_Click(object sender, EventArgs e)
        {
            noDimUpdate.Checked = !noDimUpdate.Checked;
        }

        private void importBargrp_Click(object sender, EventArgs e)
        {
            Import.Stabgruppen();
        }

        private void exportBargrp_Click(object sender, EventArgs e)
        {
            Export.Stabgruppen();
        }


        private void sgrpnZuTepGruppen_Click(object sender, EventArgs e) => StabgruppeMgr.InTeppicheGruppieren(Gl.Doc());



        private void NBBtoPXML_Click(object sender, EventArgs e) => Export.NBBzuPXML();


        private void loadIFC_Click(object sender, EventArgs e) // Laden einer IFC Datei über das Menü
        {
            // Without loaded IFC data the handler informs and does not touch the flag.
            if (Gl.IfcDaten is null)
            {
                MsgBox.Inform("IFC = null", SprachenMgr.IFCladen);
                return;
            }
            // The flag is true only while IfcDatenZeichnen() runs and is cleared again after a caught exception
            // too.
            Gl.LoadIFC_Clicked = true;
            try
            {
                IfcDatenZeichnen();
            }
            catch (Exception ex)
            {
                MsgBox.GgfMelden(ex, SprachenMgr.IFCladen);
            }
            Gl.LoadIFC_Clicked = false;
        }

        private void switchEinbau_Click(object sender, EventArgs e)
        {
            switchEinbau.Checked = !switchEinbau.Checked;
        }

        private void ignoreEinbau_Click(object sender, EventArgs e)
        {
            ignoreEinbau.Checked = !ignoreEinbau.Checked;
        }

        private void loadBTs_Click(object sender, EventArgs e)
        {
            CmdFuncsMgr.VorhLagenbewehrungenLaden(Gl.Doc());
        }

        private void poly2Circle_Click(object sender, EventArgs e)
        {
            PolygonInKreisUmwandeln(null);
        }

        private void CAD_bandMove_MouseDown(object sender, MouseEventArgs e)
        {
            // Needs a right click with exactly Alt held; Alt with Shift does not match.
            if (e.Button == MouseButtons.Right && Control.ModifierKeys == Keys.Alt)
            {
                // A null block means the user cancelled, so nothing is modified.
                var einbauTeilblock = TeppichMgr.BenutzerTeppichblockauswahl(out var einfuegepunkt);
                if (einbauTeilblock is null) return;
                vdFigurenmodifikation.Modify(einbauTeilblock, einfuegepunkt, true);

            }
        }

        /// <summary>
        /// Lets the user pick a folder, converts its TEC files to PXML while the busy window shows,
        /// and then shows either the success note with the producibility warning or a plain
        /// completion note.
        /// </summary>
        private void tsBtnTec2Pxml_Click(object sender, EventArgs e)
        {
            var verzeichnis = WinExplorer.BenutzerOrdnerpfadauswahl();
            if (String_.IsNullOrEmpty(verzeichnis)) return;
            if (String_.IsNullOrEmpty(verzeichnis)) return;
            Gl.Besetztstatusfenster.Anzeigen("TEC → PXML: " + SprachenMgr.BitteWarten_Auslassungspunkte);
            // The busy window is hidden only after the conversion returns.
            var erfolgreich = Export.SchreibPxmlAusTEC(Import.GetTecDateien(verzeichnis).AsSpan());
            Gl.Besetztstatusfenster.Verbergen();
            if (erfolgreich)
                MessageBox.Show(
                        Melmeren.BamSprache.Uebersetzung(1625, "Vorgang erfolgreich abgeschlossen") + System.Environment.NewLine +
                        Melmeren.BamSprache.Uebersetzung(1659, "Bitte prüfen Sie vor der Produktion unbedingt die Herstellbarkeit der PXML Dateien über PTS!"), Melmeren.BamSprache.Uebersetzung(1370, "Info TEC → PXML: "),
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information
                );

            else
                MessageBox.Show(Melmeren.BamSprache.Uebersetzung(1629, "Vorgang abgeschlossen"));
        }

        private void tsBtnZipBauteilMitPrj_Click(object sender, EventArgs e) => Export.BauteilordnerUndProjektdateiInZIP();



        /// <summary>
        /// Builds a delivery-note PDF from the machine files of a chosen folder; an empty result
        /// gives the plain completion message, otherwise the file path is reported.
        /// </summary>
        private void tsBtnLieferschein_Click(object sender, EventArgs e)
        {
            var verzeichnis = WinExplorer.BenutzerOrdnerpfadauswahl(Melmeren.BamSprache.Uebersetzung(1710, "Wählen Sie zuerst das Verzeichnis der Maschinendateien!"));
            if (String_.IsNullOrEmpty(verzeichnis)) return;
            var Lieferschein = Melmeren.BamSprache.Uebersetzung(1095, "Lieferschein");
            Gl.Besetztstatusfenster.Anzeigen(Lieferschein + ": " + SprachenMgr.BitteWarten_Auslassungspunkte);
            var pdf = Export.Lieferschein(Melmeren.BamProduktion.Maschinendateien(verzeichnis).AsSpan());
            Gl.Besetztstatusfenster.Verbergen();
            MsgBox.Inform(pdf.IsEmpty ? SprachenMgr.VorgangAbgeschlossen() : MsgBox.DateivorgangErfolgreichAbgeschlossenSatz(pdf.Pfad), Lieferschein);


        }

#pragma warning disable MjUuMDkuMjAyNSAwNzozOQ // the toolbar button is the evaluation entry of this feature
        /// <summary>
        /// The handler passes a null document, which GeradenAusIfcExtrahieren does not read.
        /// </summary>
        private void tsBtnGeradenAusIfcExtrahieren_Click(object sender, EventArgs e) => GeradenAusIfcExtrahieren(null);
#pragma warning restore MjUuMDkuMjAyNSAwNzozOQ

        /// <summary>
        /// Marked experimental, so every caller has to suppress this diagnostic, as the handler
        /// above does. The method asks for an IFC file, separates its reinforcement and always
        /// returns true.
        /// </summary>
        [Experimental("MjUuMDkuMjAyNSAwNzozOQ")]
        internal static bool GeradenAusIfcExtrahieren(vdDocument? doc)
        {
            var ifcDateipfad = Melmeren.WinExplorer.BenutzerDateipfadauswahl("IFC (*.ifc)|*.ifc", Melmeren.BamSprache.Uebersetzung(1650, "Quelle auswählen") + ":");
            var caption = "IFC Import";
            var msg = ExtractIFC.SepariereBewehrungNachMelmerenEignung(ifcDateipfad);
            // A default message means the separation succeeded; anything else is shown as an
            // error.
            if (msg != default)
                MsgBox.InformError(ObnoRio_.Meldung(msg), caption);
            else
                MsgBox.Inform(SprachenMgr.VorgangAbgeschlossen(), caption);
            return true;
        }

        private void tsBtnBamRED_Click(object sender, EventArgs e)
        {
            new Redform(PreSettings.SetzeDunkelmodus).Show();
        }
        private void tsBtnEtikettendruck_Click(object sender, EventArgs e)
        {
            new Etikettform().Show();
        }

        private void tsBtnExportIFC_Click(object sender, EventArgs e)
        {

            var forms = new ExportIfcDlg();
            forms.Show();
        }
        /// <summary>
        /// Without a tree node, the user picks a folder that must pass the project-folder check,
        /// and the path to its Project.prj is built. With a node, the path stays null and the first
        /// argument is true only for nodes below the root level.
        /// </summary>
        private void tsBtnHochladenAufBamAPP_Click(object sender, EventArgs e)
        {
            var node = Navigationsbaum.SelectedNode;
            string dateipfadProjectprj = null!;
            if (node is null)
            {
                // Identity returns the translated label and also writes it to projektordner, which
                // the not-found message uses.
                var projektNeu = WinExplorer.lBenutzerOrdnerpfadauswahl((string verzeichnis) => Project.IsGueltigerProjektordnerZalbeVel(verzeichnis), ErweiterungenBCL.Identity(Melmeren.BamSprache.Uebersetzung(1458, "Projektordner"), out var projektordner));
                if (String_.IsNullOrEmpty(projektNeu))
                {
                    MsgBox.Inform(projektordner + " " + Melmeren.BamSprache.Uebersetzung(616, "nicht gefunden. Bitte Eingabe ändern!"), "Upload ⭲ BamAPP");
                    return;
                }
                // Built only for a chosen folder; the uploader then receives false as its first
                // argument.
                dateipfadProjectprj = System.IO.Path.Combine(projektNeu, "Project.prj");
            }
            BamAPPmgmt.BaudateienUploadschnittstelle(node != null && node.Level > 0, dateipfadProjectprj);
        }
    }

}
