/*
 * Runs the drawing commands that the command line dispatches by name, plus the command methods
 * themselves. Execute looks a name up in the Commands table through CmdMgr.Suche. It wraps the
 * matching method in one undo group, applies that entry's object-snap and ortho settings,
 * optionally shows a wait cursor, and then restores ortho. Each command method takes the active
 * vdDocument and returns a bool that Execute passes back through success. Most of them prompt the
 * user through the document, edit figures, layers or extended properties such as "E" and "xaxis",
 * and read shared state through Gl, BamGlo and LagenMgr.Lage(), which gives the active Lage.
 */
using Melmeren;
using RebarGroup;
using SharedVDraw;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MiviTro.Geometry;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace ZalbeVel
{
    partial class CmdFuncsMgr
    {
        public const bool BefehlGefundenAberAusfuehrungNichtVollendet = true;

        /// <summary>
        /// Hands the command text to the MDI parent's command line through PostExecuteCommand
        /// instead of running it through Execute.
        /// </summary>
        public static void PostExecute(string cmd)
        {
            Gl.MdiParent.CommandLine.PostExecuteCommand(cmd);
        }

        [Anwendungskontext("13.08.2025 15:17 : Falls eine Funktion hier implementiert ist, soll success auf true gesetzt sein, ansonsten wird eine Default-Implementierung, falls vorhanden, immer noch ausgeführt.")]
        public static void Execute(string commandname,bool isDefaultImplemented,ref bool success)
        {
            if(isDefaultImplemented)
            {
                // success is assigned inside the condition before the question is asked, so "new"
                // reports true even when the user answers No. The && stops the dialog from
                // appearing for any other name. Button2 makes No the preselected answer.
                if((success = commandname.Equals("new",StringComparison.OrdinalIgnoreCase)) && MsgBox.Ask(Melmeren.BamSprache.Uebersetzung(1856,"Neues Zeichnungsdokument erstellen")+"?","CADFile.vdcl", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)==DialogResult.Yes)
                {
                    OpenCAD(Gl.AktuelleBamlayerphase, default(Lage2CharsEN), true);
                }
            }
            else
            {
                // When nothing matches, the returned entry has a null Method, and control falls
                // through to the "3pArc" case below.
                var cmdFunc = CmdMgr.Suche(Commands, commandname, true);
                if(cmdFunc.Method!=null)
                {
                    vdDocument doc = Gl.Doc();
                    // The modified flag is captured before the command runs, so the focuscmd
                    // branch further down can tell whether the drawing was clean beforehand.
                    bool wasModified = doc.IsModified;
                    // The begin/end pair groups every change the command makes into one undo step.
                    // The "end" call below must follow the method call.
                    doc.CommandAction.Undo("begin");
                    // NONE leaves the snap settings as they are. DISABLE also clears the snap
                    // check state in the main window, and the snap mode is not restored
                    // afterwards.
                    if (cmdFunc.Osnap != OsnapMode.NONE)
                    {
                        SetOsMode(cmdFunc.Osnap);
                        if(cmdFunc.Osnap==OsnapMode.DISABLE)
                        {
                            Gl.MdiParent.SetzeObjektfangshakenstatusAus();
                        }
                    }
                    // Both the document ortho mode and the Enabled state of the main window's
                    // ortho control are saved, so they can be put back after a command that
                    // overrides ortho.
                    var orthoStatus = (doc.OrthoMode, Gl.MdiParent.ortho.Enabled);
                    if(cmdFunc.Ortho.HasValue)
                    {
                        SetOrthoMode(cmdFunc.Ortho.Value);
                    }
                    if (cmdFunc.ShowWaitCursor)
                    {
                        using (new WaitCursor())
                        {
                            success=cmdFunc.Method(doc);
                        }
                    }
                    else
                    {
                        success = cmdFunc.Method(doc);
                    }
                    // Ortho is restored only when the entry changed it, which uses the tuple
                    // captured before the call.
                    if(cmdFunc.Ortho.HasValue)
                    {
                        SetOrthoMode(orthoStatus.Item1, orthoStatus.Item2);
                    }
                    doc.CommandAction.Undo("end");
                    // For focuscmd on a drawing that was unmodified before the call, the modified
                    // flag is cleared again. Running that command therefore does not leave the
                    // drawing marked as changed.
                    if(!wasModified)
                    {
                        if(commandname=="focuscmd")
                        {
                            doc.IsModified = false;
                        }
                    }
                }
                else
                if (commandname == "3pArc")
                {
                    Gl.Doc().CommandAction.CmdArc("3p", null, null, null);
                    success = true;
                }
            }
        }
        internal static bool MTextueberschreibungenAufheben(vdDocument doc)
        {
            return CmdMgr.MTextueberschreibungenAufheben(doc, Gl.MdiParent);
        }
        /// <summary>
        /// Copies a selection in place and returns only the copies. MarkEntsCount records the
        /// entity count first, so GetNewlyCreated can return what was added after it. Only the
        /// layer of the first selected figure is examined, so oldsel must hold at least one item.
        /// </summary>
        private static vdSelection CopyObjectsFromOtherLage(vdSelection oldsel)
        {
            gPoint zero = new(0, 0);
            Gl.Doc().MarkEntsCount();
            vdLayer oldsellayer = oldsel[0].Layer;
            bool lockmod = oldsellayer.Lock;

            // When that layer is locked, SetzeWaehlbarkeit(false, ...) is called before the copy
            // and SetzeWaehlbarkeit(true, ...) after it, in that order.
            if (lockmod)
            {
                LayerMgr.SetzeWaehlbarkeit(false, oldsellayer);
            }

            // Base point and target point are both the origin, so the copies have zero
            // displacement from the originals.
            Gl.Doc().CommandAction.CmdCopy(oldsel, zero, zero);

            if (lockmod)
            {
                LayerMgr.SetzeWaehlbarkeit(true, oldsellayer);
            }

            return Gl.Doc().GetNewlyCreated();
        }

        /// <summary>
        /// Every path returns true, including cancelled selection and cancelled distance input, so
        /// Execute reports success in each case.
        /// </summary>
        private static bool DoUserOffset(vdDocument doc)
        {
            var fig = doc.Benutzerauswahl(SprachenMgr.WaehlenSieDasObjekt);

            if (fig == null)
            {
                return true;
            }

            double off = Bauteil.BenutzerBewehrungsfeldoffset(doc, BamSprache.Uebersetzung(260, "Offset Abstand") + ": ");

            // A NaN offset is treated as cancelled input.
            if (double.IsNaN(off))
            {
                return true;
            }

            // Comparing the last entity before and after CmdOffset is how the method detects that
            // the offset actually created a figure. If nothing was created, both references are
            // equal and no layer change happens.
            vdFigure LastVorher = doc.LastEntity();

            doc.CommandAction.CmdOffset(fig, off, "USER");

            vdFigure LastNachher = doc.LastEntity();

            if (LastNachher != LastVorher)
            {
                // The new figure is moved to the active layer. If its current layer is locked,
                // that layer gets SetzeWaehlbarkeit(false) before the move and
                // SetzeWaehlbarkeit(true) after it.
                bool li = LastNachher.Layer.Lock;

                vdLayer l = LastNachher.Layer;

                if (li) LayerMgr.SetzeWaehlbarkeit(false,l);

                LastNachher.Layer = doc.ActiveLayer;

                if (li) LayerMgr.SetzeWaehlbarkeit(true, l);

                LastNachher.Update();
                doc.Redraw(true);


            }
            return true;

        }

        /// <summary>
        /// Places a row of copies of a picked line or polyline along a unit direction. The user
        /// supplies either an offset with a copy count, or a total length that
        /// Sollstoss.Verteilungslayout turns into a start offset, a spacing and a count. All paths
        /// return true, including rejected input.
        /// </summary>
        private static bool UmrissteilerVerlegen(vdDocument doc)
        {
            // CmdCopy displaces the copy from quelle by zielpunkt minus griffpunkt, and that
            // difference comes from the offset passed here. The returned point becomes the next
            // base point for the caller.
            gPoint KopiePlazieren(vdFigure quelle, Vector verlegerichtung, gPoint griffpunkt, double offset)
            {
                gPoint zielpunkt = VDrawExtensions.NaechsterInEinheitsrichtung(griffpunkt, verlegerichtung, offset);
                quelle.Document.CommandAction.CmdCopy(quelle, griffpunkt, zielpunkt);
                return zielpunkt;
            }

            string befehlsname = BamSprache.Uebersetzung(176, "Sollstoß");
            string grundtitel = befehlsname + " | " + BamSprache.Uebersetzung(338, "Elementgrenze");

            vdFigure ein = doc.Benutzerauswahl(grundtitel + " → " + SprachenMgr.WaehlenSieDasObjekt);
            if (ein == null)
            {
                MsgBox.Stop(SprachenMgr.KeinObjektAusgewaehlt(), grundtitel);
                return true;
            }

            Vector einheitlichernormaleinheitsvektor;
            gPoint startPunctum;

            switch (ein)
            {
                // For a line, the direction is the line's perpendicular vector normalised, and the
                // row starts at StartPoint.
                case vdLine vdline:

                    einheitlichernormaleinheitsvektor =
                        ObnoRio_.ToVector(vdline.ToLinie()
                            .PerpendikularVektor(false)
                            .Normiert());
                    startPunctum = vdline.StartPoint;
                    break;


                case vdPolyline vdpol:

                    // A polyline is accepted only when DefineGeom_Sollstoss returns a non-null
                    // result for the active Lage. SollstossUebergreifungsrichtung then supplies
                    // the direction, and futu.Start indexes the start vertex.
                    if (ObnoRio_.DefineGeom_Sollstoss(vdpol, (int)LagenMgr.Lage(), false, Bool.True) != null)
                    {
                        einheitlichernormaleinheitsvektor = SollstossUebergreifungsrichtung(vdpol, out var futu, true);

                        startPunctum = vdpol.VertexList[(int)futu.Start];
                        break;
                    }

                    MsgBox.Stop(SprachenMgr.FalschesObjektAusgewaehlt("!"), grundtitel);
                    return true;

                default:
                    MsgBox.Stop(SprachenMgr.FalschesObjektAusgewaehlt("!"), grundtitel);
                    return true;
            }


            LaengeneinheitStufe stufe = doc.IsInImperialUnits() ? LaengeneinheitStufe.Imperial : LaengeneinheitStufe.Metrisch;


            // Lines never get the total-length question, because the && short-circuits. UseOffset
            // is true when the user answers Yes to entering a total length instead of an offset.
            bool UseOffset = ((ein is vdLine) == false)
                && MsgBox.Ask(Melmeren.BamSprache.Uebersetzung(1888, "Möchten Sie anstelle eines Offsets die Gesamtlänge des Bereichs eingeben?"), befehlsname, MessageBoxButtons.YesNo)
                                == DialogResult.Yes;



            string  eingabethema = UseOffset ?
                                BamSprache.Uebersetzung(1890, "Bereichslänge")
                              : BamSprache.Uebersetzung(260, "Offset Abstand");

            // Kenner is the sign prefix shown in the prompt, and Beschreibung lists the allowed
            // sign characters. Total-length mode accepts only "+", while offset mode accepts "+"
            // or "-", so the row can run either way along the direction.
            var verlegeabstand = 
                UseOffset ? new Melmeren.Beschreibungssatz<char>('+', "+"): new Melmeren.Beschreibungssatz<char>('±', "+-");

            double eingabewert = doc.GetBenutzerZahl<double>("", verlegeabstand.Kenner + " " + eingabethema + " [" + Melmeren.Einheiten.Bezeichnung(stufe) + "]");


            // The input is rejected when it is NaN or when its SignSymbol is not among the allowed
            // characters. In total-length mode this applies to a negative entry whenever
            // SignSymbol yields "-".
            if (double.IsNaN(eingabewert) || verlegeabstand.Beschreibung.Contains(eingabewert.SignSymbol()) == false)
            {
                MsgBox.InformError(SprachenMgr.Eingabefehler, eingabethema);
                return true;
            }

            vdFigure vorlagenzeichnung = ein;



            // Herumnudeln wegen Kopienanzahl
            int anzgewz;
            // In total-length mode the number of copies is the division-point count minus one. A
            // non-zero start offset places one copy first, and that copy becomes the template for
            // the rest. When the end overhang is within 0.001 of zero as well, one copy fewer is
            // made.
            if (UseOffset)
            {
                float uebergreifungslaenge = doc.BenutzerUebergreifungslaenge(stufe);
                var üLänge = new Melmeren.WertvorzeichenAngabe<double>(uebergreifungslaenge, true);
                var sgmt = Melmeren.Sollstoss.Verteilungslayout(eingabewert, üLänge, Gl.AktuellesBauteil.MaxTeppichbreite);

                anzgewz = sgmt.AnzahlTeilungsstellen - 1;

                if (sgmt.Startoffset != 0)
                {
                    // Math.CopySign keeps the magnitude of Startoffset and takes the sign of the
                    // overlap factor. For example, Startoffset 0.3 with factor -1 gives -0.3.
                    startPunctum = KopiePlazieren(ein, einheitlichernormaleinheitsvektor, startPunctum, Math.CopySign(sgmt.Startoffset, (int)üLänge.Faktor));
                    vorlagenzeichnung = ein.Document.LastEntity();

                    if (sgmt.Endueberhang.EqualsApprox(0, 0.001))
                    {
                        anzgewz--;
                    }
                }
                // From here on eingabewert holds the signed spacing rather than the typed total
                // length.
                eingabewert = Math.CopySign(sgmt.Verlegeabstand, (int)üLänge.Faktor);
            }
            else
            {
                string anzahlecden = BamSprache.Uebersetzung(881, "Kopienzahl");
                anzgewz = doc.GetBenutzerGanzzahl("", anzahlecden + ":");

                // Offset mode refuses a count of zero or less. In total-length mode a count of
                // zero or less simply makes the loop below run no times.
                if (anzgewz <= 0)
                {
                    MsgBox.InformError(SprachenMgr.Eingabefehler, anzahlecden);
                    return true;
                }
            }


            int zerotwo = 0;
            // The post-increment runs the body with zerotwo set to 1 through anzgewz. Each copy is
            // displaced from vorlagenzeichnung by eingabewert × zerotwo, so with spacing 2 and
            // three copies the offsets are 2, 4 and 6. The moving base point does not change these
            // displacements.
            while (zerotwo++ < anzgewz)
            {
                startPunctum = KopiePlazieren(vorlagenzeichnung, einheitlichernormaleinheitsvektor, startPunctum, eingabewert * zerotwo);
            }

            return true;
        }

        /// <summary>
        /// Returns true when the selection is empty and false when the file read fails. Otherwise
        /// it opens ZugehoerigkeitsDlg modally on the selected groups.
        /// </summary>
        private static bool SgrpnZugehoerigkeitBearbeiten(vdDocument doc)
        {
            vdSelection stabgruppenauswahl = StabgruppeMgr.Benutzerauswahlen(true, null, doc);

            if (VDrawExtensions.IsNullOrEmpty(stabgruppenauswahl))
            {
                return true;
            }

            if (!BauaufsichtsebenendateilesenSicherstellen())
            {
                return false;
            }

            new ZugehoerigkeitsDlg { SelectedItems = stabgruppenauswahl }.ShowDialog();
            return true;
        }

        /// <summary>
        /// Unlike most commands here, this one returns false when no block is picked.
        /// </summary>
        private static bool Teppichdialog(vdDocument doc)
        {
            vdInsert teppichblock = TeppichMgr.BenutzerTeppichblockauswahl(out gPoint auswahlpunkt, SprachenMgr.WaehlenSieDasElement_, false);

            if (teppichblock == null)
            {
                return false;
            }

            vdFigurenmodifikation.Modify(teppichblock, auswahlpunkt, false);
            return true;
        }

        /// <summary>
        /// Merges a second element into the first by rewriting the "E" property of every Stabgruppe
        /// belonging to the second element to the first element's number. Missing "E" values read
        /// as 0. The Lage is taken from the first element.
        /// </summary>
        private static bool DoUnion(vdDocument doc)
        {
            vdInsert erstesElement = TeppichMgr.BenutzerTeppichblockauswahl(BamSprache.Uebersetzung(295, "Wählen Sie das erste Element (Position wird übernommen):"), false);

            if (erstesElement == null)
            {
                return true;
            }

            vdInsert zweitesElement = TeppichMgr.BenutzerTeppichblockauswahl(BamSprache.Uebersetzung(297, "Wählen Sie das zweite Element:"), false);

            if (zweitesElement == null)
            {
                return true;
            }

            int elementnummer = erstesElement.GetXPropInt("E", 0);
            LageDE lage = vdPolyExts.LageIndex(erstesElement);
            vdSelection zuVerschiebendeStabgruppen = StabgruppeMgr.GetStabgruppen(lage, zweitesElement.GetXPropInt("E", 0), false);

            if (VDrawExtensions.IsNullOrEmpty(zuVerschiebendeStabgruppen))
            {
                return true;
            }

            Stabgruppe vorhandeneStabgruppe = StabgruppeMgr.GetAnyStabgruppe(lage, elementnummer);

            // The rotation check compares only the first group being moved with one existing group
            // of the target element. If the target has no groups, the merge proceeds without any
            // check.
            if (vorhandeneStabgruppe != null
                && zuVerschiebendeStabgruppen[0] is Stabgruppe ersteNeueStabgruppe
                && !Winkel.AreEquivalentRad(VDrawExtensions.DrehwinkelRadXYEbene(vorhandeneStabgruppe.ECSMatrix),
                                            VDrawExtensions.DrehwinkelRadXYEbene(ersteNeueStabgruppe.ECSMatrix)))
            {
                MsgBox.Inform(BamSprache.Uebersetzung(1788), BamSprache.Uebersetzung(1321, "MELMEREN-Elemente zusammenlegen"));
                return true;
            }

            foreach (Stabgruppe stabgruppe in zuVerschiebendeStabgruppen)
            {
                stabgruppe.SetXPropInt("E", elementnummer);
            }

            // The refresh runs for the active Lage.
            UpdateBewehrungsobjekte(doc);
            return true;
        }

        /// <summary>
        /// A figure counts as invalid when its bounding box is NaN. Setting Deleted flags the
        /// figure without removing it from entities, so the index loop keeps a stable count. The
        /// number of flagged figures chooses which message is shown.
        /// </summary>
        internal static bool LoescheUngueltigenFiguren(vdDocument doc)
        {
            vdEntities entities = doc.ActiveLayOut.Entities;
            int geloeschteAnzahl = 0;
            string grundtitel = BamSprache.Uebersetzung(1180, "Ungültiger Wert!") + " → " + BamSprache.Uebersetzung(582, "Löschen");

            for (int index = 0; index < entities.Count; index++)
            {
                vdFigure fig = entities[index];

                if (fig != null && fig.BoundingBox.IsNaN)
                {
                    fig.Deleted = true;
                    geloeschteAnzahl++;
                }
            }

            if (geloeschteAnzahl > 0)
            {
                doc.Redraw(true);
                MsgBox.Inform($"{SprachenMgr.VorgangErfolgreichAbgeschlossen}{Environment.NewLine}{Environment.NewLine}({nameof(LoescheUngueltigenFiguren)})", grundtitel);
            }
            else
            {
                MsgBox.Inform(SprachenMgr.VorgangAbgeschlossen(""), grundtitel);
            }

            return true;
        }

        /// <summary>
        /// This entry point passes isCrossing true, while ShowRegion(vdDocument) passes false.
        /// </summary>
        private static bool ShowRegionPlus(vdDocument doc)
        {
            return ShowRegion(doc, true);
        }

        private static bool ShowRegion(vdDocument quelle)
        {
            return ShowRegion(quelle, false);
        }

        /// <summary>
        /// Shows the region covered by a picked element in a separate view window. The bounding box
        /// of the last selection is used as a window on the active layout, and every object found
        /// there is cloned into the view's document. The first selected figure must have an "E"
        /// property; -1 is used as the marker for a missing value.
        /// </summary>
        private static bool ShowRegion(vdDocument quelle, bool isCrossing)
        {
            ElementRegionView ansichtsfenster = new ElementRegionView();

            quelle.Prompt(BamSprache.Uebersetzung(1242, "Wählen Sie die Polylinie:"));
            bool ausgewaehlt = quelle.CommandAction.CmdSelect("USER");
            // Passing null clears the prompt after the selection ends, whether or not anything was
            // picked.
            quelle.Prompt(null);

            if (!ausgewaehlt)
            {
                MessageBox.Show(SprachenMgr.KeinObjektAusgewaehlt());
                return false;
            }

            vdSelection auswahl = quelle.Selections.Last;

            if (auswahl[0].GetXPropInt("E", -1) == -1)
            {
                MessageBox.Show(BamSprache.Uebersetzung(1349, "Das war kein Element!"));
                return false;
            }

            Box bereich = auswahl.GetBoundingBox();

            if (bereich == null)
            {
                MessageBox.Show(BamSprache.Uebersetzung(1349, "Das war kein Element!"));
                return false;
            }

            SelectedObjectArray gefundeneObjekte = quelle.ActiveLayOut.GetTransformedSelectedObjects(bereich.TogPoints(), isCrossing);

            ansichtsfenster.Show();

            vdDocument ziel = ansichtsfenster.vdScElementView.BaseControl.ActiveDocument;

            foreach (SelectedObject gefunden in gefundeneObjekte)
            {
                // Stabgruppe owners of a found object are cloned with the source document, so a
                // group nested in a block is copied as well.
                for (int index = 0; index < gefunden.Owners.Count; index++)
                {
                    if (gefunden.Owners[index].Entity is Stabgruppe stabgruppe)
                    {
                        ziel.ActiveLayOut.Entities.AddItem(stabgruppe.Clone(quelle));
                    }
                }

                vdFigure kopie = gefunden.SelectedEntity.Entity.Clone(null) as vdFigure;
                // Composing the inverse of the clone's own ECS with the found object's
                // object-to-world matrix places the copy by the transform recorded for that object
                // in the source selection. Owner transforms are included in that matrix.
                kopie.Transformby(kopie.ECSMatrix.GetInvertion() * gefunden.SelectedEntity.ObjectToWorldMatrix);
                ziel.ActiveLayOut.Entities.AddItem(kopie);
                ziel.ActiveLayOut.Entities.ChangeOrder(kopie, true);
            }

            ziel.ShowHatches = false;
            ziel.Redraw(true);
            // Zooms the view to a window spanned by the Left/Top and Right/Bottom corners of the
            // source box.
            ziel.CommandAction.Zoom("w", new gPoint(bereich.Left, bereich.Top), new gPoint(bereich.Right, bereich.Bottom));
            return true;
        }

        /// <summary>
        /// Copies the selected elements, together with their Stabgruppe objects in the active Lage,
        /// into a new view window. Only vdInsert figures that TeppichMgr.IsBamElement accepts are
        /// counted. The window is shown before the count is known, so it stays open when the "not
        /// an element" message appears.
        /// </summary>
        private static bool TeppicheImAnsichtsfensterAnzeigen(vdDocument quelle)
        {
            vdSelection auswahl = quelle.GetBenutzerauswahlen(SprachenMgr.MELMEREN_Element + ", " + SprachenMgr.WaehlenSieDieObjekte);

            if (VDrawExtensions.IsNullOrEmpty(auswahl))
            {
                MsgBox.Inform(SprachenMgr.KeinObjektAusgewaehlt(), SprachenMgr.MELMEREN_Element);
                return true;
            }

            ElementRegionView ansichtsfenster = new ElementRegionView();
            ansichtsfenster.Show();

            int elementanzahl = 0;
            vdDocument ziel = ansichtsfenster.vdScElementView.BaseControl.ActiveDocument;
            LageDE lage = LagenMgr.Lage();

            foreach (vdFigure fig in auswahl)
            {
                if (fig is vdInsert teppichblock && TeppichMgr.IsBamElement(teppichblock, out int elementnummer))
                {
                    elementanzahl++;

                    foreach (Stabgruppe stabgruppe in StabgruppeMgr.GetStabgruppen(lage, elementnummer, false))
                    {
                        ziel.ActiveLayOut.Entities.AddItem(stabgruppe.Clone(quelle));
                    }

                    vdFigure kopie = fig.Clone(null) as vdFigure;
                    // The clone's own ECS is undone and the source figure's ECS applied, so the
                    // copy takes the source figure's transform.
                    kopie.Transformby(kopie.ECSMatrix.GetInvertion() * fig.ECSMatrix);
                    ziel.ActiveLayOut.Entities.AddItem(kopie);
                }
            }

            if (elementanzahl == 0)
            {
                MessageBox.Show(BamSprache.Uebersetzung(1349, "Das war kein Element!"));
                return true;
            }

            ziel.ShowHatches = false;
            PreSettings.AnwendenIm(ziel);
            ziel.Redraw(true);

            // The zoom box covers the whole selection, including figures that were not copied.
            Box bereich = auswahl.GetBoundingBox();
            ziel.CommandAction.Zoom("w", new gPoint(bereich.Left, bereich.Top), new gPoint(bereich.Right, bereich.Bottom));
            return true;
        }

        private static bool LoescheBewehrungsobjekte(vdDocument doc)
        {
            LayerMgr.LoescheBewehrungsobjekte(LagenMgr.Lage(), doc);
            return true;
        }

        private static bool BauaufsichtsebenendateilesenSicherstellen()
        {
            // The && stops ReadFile from being called when there is no project.
            return BamGlo.Projekt != null && ObnoRio_.ReadFile(BamGlo.Bauteil, default(Bool3states));
        }

        internal static bool UpdateBewehrungsobjekte(vdDocument doc)
        {
            return UpdateBewehrungsobjekte(doc, LagenMgr.Lage());
        }

#region ⸺ Bewehrung ⸺

        /// <summary>
        /// Stores base reinforcement data and a lap length as extended data on a polygon the user
        /// picks. Invalid or NaN input leads to a question; if the user answers Yes, the stored
        /// data is overwritten with an empty record and lap length 0.
        /// </summary>
        internal static bool SetzeGrundbewehrungsdatenFuerBFU(vdDocument doc)
        {
            var pztitel = BamSprache.Uebersetzung(746, "Außenumriss");
            string grundtitel = pztitel + " " + BamSprache.Uebersetzung(849, "Grundbewehrung");

            var polygon = doc.GetBenutzerPolygonzug(pztitel);

            if (polygon.Value.GetType() == typeof(OneOf.Types.None))
            {
                MsgBox.Inform(BamSprache.Uebersetzung(1521, "Kein Objekt ausgewählt"), grundtitel);
                return true;
            }

            // The negated NachBerechnung flag of the current component's Grundbew entry for the
            // active Lage is passed to the input routine.
            bool stossNichtNachberechnen = !Gl.AktuellesBauteil.Grundbew[(int)LagenMgr.Lage()].Stosslaenge.NachBerechnung;
            var bewehrungsdaten = doc.BenutzerBewehrungsangabe(stossNichtNachberechnen,out float stosslaenge, out _);
            var fig = polygon.Value as vdFigure;
            bool ojb = true;

            if (bewehrungsdaten.IsUngueltigOrNaN() )
            {
                if (MsgBox.Ask(SprachenMgr.Eingabefehler + "!" + Environment.NewLine + Environment.NewLine + BamSprache.Uebersetzung(1325, "Bewehrung komplett löschen"), grundtitel) != DialogResult.Yes)
                {
                    return true;
                }

                bewehrungsdaten = new();
                stosslaenge =.0f;
                // ojb false switches the final message from the success text to the plain
                // completion text.
                ojb = false;
            }
            fig.SetXProp(bewehrungsdaten, stosslaenge);

            MsgBox.Inform(ojb ? SprachenMgr.VorgangErfolgreichAbgeschlossen : SprachenMgr.VorgangAbgeschlossen(""), grundtitel);

            return true;
        }

        /// <summary>
        /// Stores an angle under the "xaxis" property of a picked polygon. Input that is NaN or
        /// lies outside the -360 to 360 bounds, checked with Miteinschliesst, leads to a question.
        /// If the user answers Yes, NaN is stored in place of an angle.
        /// </summary>
        internal static bool SetzeXachseFuerBFU(vdDocument doc)
        {
            const string xAXISGRADTITEL = "X-Achse zur auto. MELMEREN Generierung";
            var pztitel = BamSprache.Uebersetzung(746, "Außenumriss");
            string xAXISGRADTITEL2 = BamSprache.Uebersetzung(79, xAXISGRADTITEL);
            string grundtitel = pztitel + " " + xAXISGRADTITEL2;

            var polygon = doc.GetBenutzerPolygonzug(pztitel);

            if (polygon.Value.GetType() == typeof(OneOf.Types.None))
            {
                MsgBox.Inform(SprachenMgr.KeinObjektAusgewaehlt(), grundtitel);
                return true;
            }

            Grenzwerte<double> winkelbereich = new(-360, 360);
            float xgrad = doc.GetBenutzerZahl<float>(winkelbereich.Bereichsatz("°", " ... "),xAXISGRADTITEL2);
            var fig = polygon.Value as vdFigure;
            bool ojb = true;
            if (float.IsNaN(xgrad) || winkelbereich.Miteinschliesst(xgrad)==false)
            {
                if (MsgBox.Ask(SprachenMgr.Eingabefehler + "!" + Environment.NewLine + Environment.NewLine + BamSprache.Uebersetzung(582, "Löschen"), grundtitel) != DialogResult.Yes)
                {
                    return true;
                }
                xgrad = float.NaN;
                ojb = false;
            }
            fig.SetXPropZahl("xaxis", xgrad);


            MsgBox.Inform(ojb ? SprachenMgr.VorgangErfolgreichAbgeschlossen : SprachenMgr.VorgangAbgeschlossen(""), grundtitel);

            return true;
        }

        /// <summary>
        /// Builds the field outlines for the active Lage. It needs a floor plan and a confirmed
        /// source query, then resets the component's Stabfelder entry for that Lage. It takes the
        /// fields over from the chosen source Lage, moves each one to the BewF layer with a
        /// tooltip, and synchronises and draws the rod fields only when UmrissChecksOK reports no
        /// fault.
        /// </summary>
        internal static bool BewFUmrGenerieren(vdDocument doc)
        {
            string grundtitel = SprachenMgr.Bewehrungsfeldumriss;
            if (doc.GetGrundriss(false) == null)
            {
                MsgBox.Inform(SprachenMgr.ZeichnenSieZuerstDenGrundriss("!"), grundtitel);
                return true;
            }

            LageDE activeLage = LagenMgr.Lage();

            int activeLageInt = (int)activeLage;


            if (BewehrungsquelleAbfragen(doc, activeLage, out var benutzerauswahl, out LageDE QuellLage) != DialogResult.OK) return true;

            var bewflayer = LayerMgr.Get(Bamlayerkenner.BewF, LagenMgr.BewehrungsLagen2CharENStr(activeLage).AsSpan(), doc, true);

            // The reset creates a new Stabfeldfamilien or empties Stabfamilien. It runs before the
            // takeover, so it also applies when BewehrungsfelderUebernehmen later returns null.
            if (BamGlo.Bauteil.Stabfelder[activeLageInt] == null)
            {
                BamGlo.Bauteil.Stabfelder[activeLageInt] = new Stabfeldfamilien();
            }
            else
            {
                BamGlo.Bauteil.Stabfelder[activeLageInt].Stabfamilien = new List<List<OrthoStab>>();
            }

            using (vdSelection bewufs = BewehrungsfelderUebernehmen(doc, activeLage, benutzerauswahl, QuellLage, bewflayer))
            {
                if (bewufs == null) return true;

                foreach (vdFigure bf in bewufs)
                {
                    var nl = bf.Layer;
                    bool li = nl.Lock;

                    // A locked source layer is unlocked for the layer change and locked again
                    // afterwards. This is done by setting Lock directly, unlike the
                    // SetzeWaehlbarkeit calls used by the other commands.
                    if (li)
                    {
                        nl.Lock = false;
                    }
                    
                    bf.Layer = bewflayer;
                    bf.ToolTip = grundtitel;

                    if (li)
                    {
                        nl.Lock = true;
                    }


                }

                if (!Enum_.IsFehlerhaft(UmrissChecksOK(Bamlayerkenner.BewF, activeLage, (false, false, Bool.True), true)))
                {
                    // The synchronisation is given eReactor.eAfterBewFuOffset and the document
                    // from Gl.Doc() rather than the doc parameter.
                    StabfelderSynchronisieren_Zeichnen(eReactor.eAfterBewFuOffset, Gl.Doc(), false, false, false);
                }

                doc.Redraw(true);



                return true;
            }
        }


#endregion
    }
}
